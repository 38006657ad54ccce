/*
 * Checks how focus moves across the tab row and the tab contents, the Credits tab, the reset done
 * by Back, and the music controls. Tab names and component state are read through game.Get. The
 * music checks read MusicController's static shuffle state to know which song should be active
 * after each trigger.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace M2AF.Tests
{
    /// <summary>
    /// Issue 7: tabs, focus, Credits, back to the start screen, and music.
    /// </summary>
    [Collection("Game")]
    public class NavigationTests
    {
        GameFixture game;

        public NavigationTests(GameFixture game)
        {
            this.game = game;
        }

        string Tab()
        {
            return game.Get(() => game.Tabs.CurrentTab.getName());
        }

        [Fact]
        public void The_tab_row_goes_round_both_ways_and_down_enters_the_tab()
        {
            game.SignIn();
            // While DPadRight is held the tab change is still animating, so TabTransition is set;
            // releasing the button lets it finish.
            game.Hold(Buttons.DPadRight, true);
            Assert.NotNull(game.Get(() => game.Tabs.TabTransition));
            game.Hold(Buttons.DPadRight, false);
            Assert.Equal("Groups", Tab());
            // The order is M2AF, Groups, Settings, Credits, and it wraps both ways.
            game.Press(Buttons.DPadRight, Buttons.DPadRight);
            Assert.Equal("Credits", Tab());
            game.Press(Buttons.DPadRight);
            Assert.Equal("M2AF", Tab());
            game.Press(Buttons.DPadLeft);
            Assert.Equal("Credits", Tab());
            // Down on Credits leaves the focus on the tab row.
            game.Press(Buttons.DPadDown);
            Assert.Same(game.Tabs, game.Focused);

            // From Credits, left goes to Settings and down to the ban list; right goes to the
            // highlight checkbox, and up returns to the tab row.
            game.Press(Buttons.DPadLeft, Buttons.DPadDown);
            Assert.Same(game.Part<BanList>("Settings_banList"), game.Focused);
            game.Press(Buttons.DPadRight);
            Assert.Same(game.Part<HilightCheckbox>("Settings_hilightCheckbox"), game.Focused);
            game.Press(Buttons.DPadUp);
            Assert.Same(game.Tabs, game.Focused);
        }

        [Fact]
        public void A_locked_list_keeps_the_focus_until_B()
        {
            game.SignIn();
            FriendList list = game.Part<FriendList>("M2AF_friendList");
            // Once A locks the friend list, left and up don't move the focus away.
            game.Press(Buttons.DPadDown, Buttons.DPadRight, Buttons.A, Buttons.DPadLeft, Buttons.DPadUp);
            Assert.Same(list, game.Focused);

            // B unlocks the list, and up then reaches the mark-all button.
            game.Press(Buttons.B, Buttons.DPadUp);
            Assert.Same(game.Part<MarkAllButton>("M2AF_markAllButton"), game.Focused);
        }

        [Fact]
        public void Credits_shows_its_texts_and_picture()
        {
            game.SignIn();
            game.Press(Buttons.DPadLeft);
            Credits credits = game.Part<Credits>("Credits");
            Assert.Equal("Credits", Tab());
            Assert.Equal(new[] { "Creator", "Alex 'Mr Sample' Doe", "Music", "Chris Example", "Website", "http://www.game-site.example", "From the creator of Fifteen (also on XBLIM)" }, game.Texts(credits));
            // texture is read as a sequence and must hold exactly one picture.
            Assert.Single(GameFixture.Field<IEnumerable>(credits, "texture").Cast<object>());
        }

        [Fact]
        public void Back_returns_to_the_start_screen_with_everything_reset_and_A_signs_in_again()
        {
            game.SignIn();
            game.Press(Buttons.DPadDown);
            game.Type("Bye");
            // Leaves a typed message and a marked friend behind, to check that Back clears both.
            game.Press(Buttons.DPadRight, Buttons.A, Buttons.A, Buttons.B);
            List<GroupFriendList> groups = game.Get(() => game.App.component_Groups_groupList.Groups.ToList());
            Assert.NotEmpty(groups);

            game.Press(Buttons.Back);
            // After Back, none of the earlier group friend lists is still among the background
            // drawing components.
            Assert.Empty(game.Get(() => groups.Intersect(ViewHelper.backgroundDrawingComponents.OfType<GroupFriendList>())));
            Assert.Null(game.Get(() => GameHelper.User));
            Assert.Same(game.Tabs, game.Focused);
            Assert.Equal("M2AF: ", game.Message());
            Assert.Empty(game.Get(() => game.App.component_Groups_groupList.Groups));
            Assert.Empty(game.Texts(game.App.gamercard));

            game.SignIn(keepSave: true);
            // Signing in again keeps the save but not the marks, and the gamercard shows the
            // gamer's name again.
            Assert.Empty(game.Get(() => game.Part<FriendList>("M2AF_friendList").Friends.GetMarkedItems()));
            Assert.Equal("Sample Player", game.Texts(game.App.gamercard)[0]);
        }

        [Fact]
        public void Back_on_the_start_screen_exits_the_game()
        {
            // Back on the start screen ends the game, and RunAlone reports 0 for that run.
            Assert.Equal(0, GameFixture.RunAlone("back"));
        }

        Song Track(int offset)
        {
            List<Song> tracks = GameFixture.Static<List<Song>>(typeof(MusicController), "tracks");
            List<int> order = GameFixture.Static<List<int>>(typeof(MusicController), "trackRandomIndex");
            int index = GameFixture.Static<int>(typeof(MusicController), "trackIndex");
            // Adding order.Count before the modulo keeps the index non-negative for a negative
            // offset: index 0, offset -1 and three tracks give (0 - 1 + 3) % 3 = 2.
            return tracks[order[(index + offset + order.Count) % order.Count]];
        }

        void Playing()
        {
            // Waits until a requested start has gone through and the player is actually playing.
            game.Until(() => MediaPlayer.State == MediaState.Playing && !GameFixture.Static<bool>(typeof(MusicController), "MusicStartIsRequested"));
        }

        [Fact]
        public void Music_shuffles_three_tracks_and_the_stick_and_triggers_of_any_pad_then_the_gamers_control_it()
        {
            game.SignOut();
            game.TrackStarted();
            // The shuffle order is a permutation of the three track indexes.
            Assert.Equal(new[] { 0, 1, 2 }, GameFixture.Static<List<int>>(typeof(MusicController), "trackRandomIndex").OrderBy(i => i));

            // While signed out, a stick click on the pad given as 1 stops the music, and a click
            // on the default pad starts it again.
            game.Hold(Buttons.RightStick, true, 1);
            game.Hold(Buttons.RightStick, false, 1);
            Assert.Equal(MediaState.Stopped, game.Get(() => MediaPlayer.State));
            game.Press(Buttons.RightStick);
            Playing();

            Song current = game.Get(() => Track(0));
            Song next = game.Get(() => Track(1));
            // The right trigger skips to the next track in shuffle order, and the left trigger
            // goes back to the one before.
            game.Press(Buttons.RightTrigger);
            Playing();
            Assert.Same(next, game.Get(() => MediaPlayer.Queue.ActiveSong));
            game.Press(Buttons.LeftTrigger);
            Playing();
            Assert.Same(current, game.Get(() => MediaPlayer.Queue.ActiveSong));

            // Once more than 3.5 seconds have played, the left trigger restarts the current track
            // instead of going back.
            game.Until(() => MediaPlayer.PlayPosition.TotalSeconds > 3.5);
            game.Press(Buttons.LeftTrigger);
            Playing();
            Assert.Same(current, game.Get(() => MediaPlayer.Queue.ActiveSong));
            Assert.True(game.Get(() => MediaPlayer.PlayPosition.TotalSeconds) < 3);

            // The track then ends on its own and the next one plays.
            game.Until(() => MediaPlayer.Queue.ActiveSong == next);

            game.SignIn(trial: true);
            // After signing in, the other pad's click no longer changes the music, while clicks on
            // the default pad stop and start it.
            game.Hold(Buttons.RightStick, true, 1);
            game.Hold(Buttons.RightStick, false, 1);
            Assert.Equal(MediaState.Playing, game.Get(() => MediaPlayer.State));
            game.Press(Buttons.RightStick);
            Assert.Equal(MediaState.Stopped, game.Get(() => MediaPlayer.State));
            game.Press(Buttons.RightStick);
            Playing();
        }
    }
}
