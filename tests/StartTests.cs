/*
 * Tests that a profile's gamer is signed in, that a guest profile only gets the sign-in prompt,
 * and that deleting the profile file signs the gamer out. Every step goes through the shared
 * GameFixture, which drives the running game with controller input and reads back its state and
 * output.
 */
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace M2AF.Tests
{
    /// <summary>
    /// Issue 2: M2AF builds, starts and signs in.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        /// <summary>
        /// xUnit passes one fixture to every test in the "Game" collection, so each test sets up
        /// its own sign-in state first.
        /// </summary>
        GameFixture game;

        public StartTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void A_signs_in_the_profiles_gamer_and_shows_the_M2AF_tab_with_the_gamercard()
        {
            game.SignIn(trial: true);

            Assert.Equal("Sample Player", game.Get(() => GameHelper.User.Gamertag));
            Assert.Equal("M2AF", game.Get(() => game.Tabs.CurrentTab.getName()));
            Assert.Same(game.Tabs, game.Focused);
            Assert.Equal(new[] { "Sample Player", "Rep ", "Gamerscore ", "12345", "Zone ", "Recreation" }, game.Texts(game.App.gamercard));
        }

        [Fact]
        public void A_guest_gets_the_sign_in_prompt_once_a_press_and_stays_on_the_start_screen()
        {
            game.SignOut();
            // Switches the saved profile to a guest by flipping its guest flag.
            File.WriteAllText(game.Folder + "/profile.txt", game.Profile.Replace("guest: no", "guest: yes"));
            game.Output();

            game.AnswerAfterLettingGo(Buttons.A, "");
            game.Hold(Buttons.A, true);
            game.Frames(5);

            Assert.Single(Regex.Matches(game.Output(), @"\[Sign In\]"));
            Assert.Null(game.Get(() => GameHelper.User));
        }

        [Fact]
        public void Removing_the_profile_file_signs_the_gamer_out_to_the_start_screen_and_A_signs_in_again()
        {
            game.SignIn();
            game.Press(Buttons.DPadDown);
            File.Delete(game.Folder + "/profile.txt");
            game.Until(() => GameHelper.User == null);
            Assert.Same(game.Tabs, game.Focused);

            // Any controller controls the music again.
            game.TrackStarted();
            // Once signed out, one press and release of the right stick stops the playing track.
            game.Hold(Buttons.RightStick, true, 1);
            game.Hold(Buttons.RightStick, false, 1);
            Assert.Equal(MediaState.Stopped, game.Get(() => MediaPlayer.State));
            game.Hold(Buttons.RightStick, true, 1);
            game.Hold(Buttons.RightStick, false, 1);

            game.SignIn(keepSave: true);
            Assert.Equal("Sample Player", game.Get(() => GameHelper.User.Gamertag));
        }
    }
}
