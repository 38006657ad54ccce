/*
 * Checks the Settings tab's ban list and highlight checkbox. It also checks how saving and loading
 * behave in trial mode, with missing friends, with unexpected save files and without a storage
 * device. Files are seeded into the save container before SignIn(keepSave: true) loads them.
 * SaveDone waits for a background save to end, and ReadSave reads back what was written.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace M2AF.Tests
{
    /// <summary>
    /// Issue 6: the Settings tab, saving and loading.
    /// </summary>
    [Collection("Game")]
    public class SettingsTests
    {
        GameFixture game;

        public SettingsTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void The_ban_list_ticks_unticks_saves_on_B_and_loads_back()
        {
            game.SignIn();
            BanList list = game.Part<BanList>("Settings_banList");
            // Right twice and down reach the ban list; A locks it and the next A marks the first
            // friend.
            game.Press(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadDown);
            game.Press(Buttons.A, Buttons.A, Buttons.DPadDown);
            game.Frames(10);
            game.Press(Buttons.A);
            Assert.Equal(new[] { "Example Gamer", "Alice Wonder" }, game.Get(() => list.Friends.GetMarkedItems()));
            // X clears every mark and A marks the row under the cursor, which is the second one.
            game.Press(Buttons.X, Buttons.A);

            game.Press(Buttons.B);
            game.SaveDone();
            Assert.False(list.isLocked);
            // B unlocks the list and saves, and the file lists the banned friends one per line.
            Assert.Equal("Alice Wonder\n", game.ReadSave("Banlist/list"));

            game.SignIn(keepSave: true);
            Assert.Equal(new[] { "Alice Wonder" }, game.Get(() => list.Friends.GetMarkedItems()));
        }

        /// <summary>
        /// The focused checkbox's border width over ten frames.
        /// </summary>
        int[] Edges(HilightCheckbox box)
        {
            // Samples one value per frame over ten frames, passing the checkbox both as the
            // component and as the focused one.
            return Enumerable.Range(0, 10).Select(i => { game.Frames(1); return game.Get(() => ViewHelper.getEdgeWidth(box, box)); }).ToArray();
        }

        [Fact]
        public void Highlight_toggles_saves_and_sets_the_focused_border()
        {
            game.SignIn();
            HilightCheckbox box = game.Part<HilightCheckbox>("Settings_hilightCheckbox");
            game.Press(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadRight);
            Assert.Same(box, game.Focused);
            Assert.True(box.IsChecked);
            // Highlighting is on by default, and the focused border grows past 5 in at least one
            // of the sampled frames.
            Assert.Contains(Edges(box), w => w > 5);

            game.Press(Buttons.A);
            game.SaveDone();
            Assert.False(box.IsChecked);
            // A turns highlighting off and saves 0; the border then stays at 5 in every sampled
            // frame.
            Assert.Equal("0\n", game.ReadSave("Settings/hilightSelectedComponent"));
            Assert.All(Edges(box), w => Assert.Equal(5, w));

            game.SignIn(keepSave: true);
            Assert.False(box.IsChecked);
        }

        [Fact]
        public void The_trial_version_saves_nothing()
        {
            game.SignIn(trial: true);
            game.Press(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadRight, Buttons.A);
            // In trial mode, toggling starts no save and no container folder is created.
            Assert.False(game.Get(() => GameHelper.IsSaving));
            Assert.False(Directory.Exists(game.Container));
        }

        [Fact]
        public void Loading_drops_a_friend_no_longer_on_the_list_and_saves_without_them()
        {
            // Seed takes pairs of file name and content: a ban list and two groups, each naming a
            // friend who is not on the friend list, plus the highlight setting.
            game.Seed("Banlist\\list", "Gone Friend\nAlice Wonder\n", "Settings\\hilightSelectedComponent", "1\n", "Clan", "Gone Friend\nBob Builder\n", "Team", "Lost Friend\nAlice Wonder\n");
            game.SignIn(keepSave: true);
            // One box: XNA's Guide refuses a second dialog while the first is visible.
            Assert.StartsWith(" Gone Friend is no longer on your Friend List", Assert.Single(game.Output().Split("[Friend Error]").Skip(1)));

            // After the load drops the missing friends, a save runs without them, and the group
            // present on a fresh sign-in is saved as well.
            game.SaveDone();
            Assert.Equal("Alice Wonder\n", game.ReadSave("Banlist/list"));
            Assert.Equal("Bob Builder\n", game.ReadSave("Clan"));
            Assert.Equal("Alice Wonder\n", game.ReadSave("Team"));
            Assert.Equal("Example Gamer\n", game.ReadSave("Best Friend and Creator Ever!"));
        }

        [Fact]
        public void A_damaged_save_is_replaced_by_a_fresh_one_and_the_game_goes_on()
        {
            game.Seed("Banlist\\list", "Carol Singer\n");
            game.SignIn(keepSave: true);
            // The second seed adds an extra file beside the ban list, plus a group.
            game.Seed("Banlist\\other", "", "Clan", "Bob Builder\n");
            game.SignIn(keepSave: true);
            // The whole save is replaced by a fresh one: no bans, no groups, an empty ban list
            // file, highlighting back at 1, and the seeded group file gone.
            Assert.Empty(game.Get(() => game.Part<BanList>("Settings_banList").Friends.GetMarkedItems()));
            Assert.Empty(game.Get(() => game.App.component_Groups_groupList.Groups));
            Assert.Equal("", game.ReadSave("Banlist/list"));
            Assert.Equal("1\n", game.ReadSave("Settings/hilightSelectedComponent"));
            Assert.False(File.Exists(Path.Combine(game.Container, "Clan")));

            // The game still works afterwards, because the friend list can be locked and marked.
            game.Press(Buttons.DPadDown, Buttons.DPadRight, Buttons.A, Buttons.A);
            Assert.Equal(new[] { "Example Gamer" }, game.Get(() => game.Part<FriendList>("M2AF_friendList").Friends.GetMarkedItems()));
        }

        [Fact]
        public void Removing_the_storage_device_asks_to_continue_unsaved_or_to_go_back()
        {
            game.SignIn();
            // Reply 0 to the disconnect dialog continues without saving, so later changes write
            // nothing and the gamer stays signed in.
            game.Answer("0");
            Directory.Delete(game.SaveFolder, true);
            game.Until(() => GameHelper.StorageDevice == null);
            Assert.Contains("[Storage Device] The Storage Device has been disconnected.", game.Output());
            game.Press(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadRight, Buttons.A);
            Assert.False(game.Get(() => GameHelper.IsSaving));
            Assert.False(Directory.Exists(game.SaveFolder));
            Assert.NotNull(game.Get(() => GameHelper.User));

            game.SignIn();
            // Reply 1 goes back, which signs the gamer out and returns the focus to the tab row.
            game.Answer("1");
            Directory.Delete(game.SaveFolder, true);
            game.Until(() => GameHelper.User == null);
            Assert.Same(game.Tabs, game.Focused);
        }

        [Fact]
        public void Without_a_storage_device_Select_Device_asks_again_and_Continue_goes_on_unsaved()
        {
            // An empty M2AF_STORAGE leaves no storage device to select.
            Environment.SetEnvironmentVariable("M2AF_STORAGE", "");
            try
            {
                // The two answers go to the two no-device dialogs: 1 selects a device, which asks
                // again, and 0 continues unsaved.
                game.SignIn(false, false, "1", "0");
                Assert.Equal(2, game.Output().Split("[Storage Device] No Storage Device has been selected.").Length - 1);
                game.Press(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadRight, Buttons.A);
                Assert.False(game.Get(() => GameHelper.IsSaving));
            }
            finally
            {
                // The variable is restored even when the test fails, because the other tests in
                // the collection save to SaveFolder.
                Environment.SetEnvironmentVariable("M2AF_STORAGE", game.SaveFolder);
            }
            // Nothing was written to the save folder.
            Assert.False(Directory.Exists(game.SaveFolder));
        }
    }
}
