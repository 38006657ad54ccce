using Microsoft.Xna.Framework.Input;
using Xunit;

namespace M2AF.Tests
{
    /// <summary>
    /// Issue 2: M2AF builds, starts and signs in.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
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
        public void A_guest_gets_the_sign_in_prompt_and_stays_on_the_start_screen()
        {
            game.SignOut();
            System.IO.File.WriteAllText(game.Folder + "/profile.txt", game.Profile.Replace("guest: no", "guest: yes"));
            game.Output();

            game.Press(Buttons.A);
            game.Frames(5);

            Assert.Contains("[Sign In]", game.Output());
            Assert.Null(game.Get(() => GameHelper.User));
        }
    }
}
