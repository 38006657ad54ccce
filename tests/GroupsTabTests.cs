/*
 * Drives the Groups tab through GameFixture with pad presses and keyboard answers, then checks the
 * group list's state, the group names, the sent message and the files in the save container. Each
 * keyboard answer is queued with Answer before the press that opens the dialog. Until and SaveDone
 * wait where scrolling or saving finishes over later frames. Signing in again with keepSave
 * reloads the groups from disk, which checks what was saved.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace M2AF.Tests
{
    /// <summary>
    /// Issue 5: the Groups tab.
    /// </summary>
    [Collection("Game")]
    public class GroupsTabTests
    {
        GameFixture game;
        GroupList list;

        public GroupsTabTests(GameFixture game)
        {
            this.game = game;
            list = game.Part<GroupList>("Groups_groupList");
        }

        /// <summary>
        /// From the tab row to the group list, locked, on the group at the given row.
        /// </summary>
        void OpenList(int row = 0)
        {
            // From the tab row, right moves to the Groups tab, down enters it and right reaches
            // the group list; A locks the list, so later DPadDown presses move the selection
            // instead of the focus.
            game.Press(Buttons.DPadRight, Buttons.DPadDown, Buttons.DPadRight, Buttons.A);
            for (int i = 0; i < row; i++)
                game.Press(Buttons.DPadDown);
            // Scrolling is animated over frames, so the test waits until scrollPosition lands
            // exactly on the target row, for example 1.0 for row 1.
            game.Until(() => GameFixture.Field<float>(list, "scrollPosition") == row);
        }

        [Fact]
        public void Y_creates_a_group_named_in_the_keyboard_and_saves_it()
        {
            game.SignIn();
            OpenList();

            // Each answer is queued before the Y press whose keyboard dialog takes it: a plain
            // name, an empty name and a name with a slash.
            game.Answer("Raid Team");
            game.Press(Buttons.Y);
            game.Answer("");
            game.Press(Buttons.Y);
            game.Answer("Bad/Name");
            game.Press(Buttons.Y);
            // This fourth Y has no answer queued, yet it still adds a group.
            game.Press(Buttons.Y);
            Assert.Contains("[New Group]", game.Output());
            // The empty answer, the slashed answer and the unanswered press all end up as "New
            // Group", after the group that exists on a fresh sign-in.
            Assert.Equal(new[] { "Best Friend and Creator Ever!", "Raid Team", "New Group", "New Group", "New Group" }, game.GroupNames());
            // There are five groups, and the selection follows the newest one to the last row,
            // index 4.
            Assert.Equal(4, game.Get(() => GameFixture.Field<float>(list, "scrollPosition")));

            game.SignIn(keepSave: true);
            // After reloading, the three equal names come back as one entry and the order is
            // alphabetical.
            Assert.Equal(new[] { "Best Friend and Creator Ever!", "New Group", "Raid Team" }, game.GroupNames());
        }

        [Fact]
        public void A_opens_a_group_whose_members_get_the_message_and_B_goes_back()
        {
            // Seeds a saved group file named Clan with two members, one per line; loaded in
            // alphabetical order it sits at row 1.
            game.Seed("Clan", "Alice Wonder\nBob Builder\n");
            game.SignIn(keepSave: true);
            SendMessageButton send = game.Part<SendMessageButton>("Groups_sendMessageButton");
            // Right and down reach the Groups tab's message field, where the text is typed; then
            // right, A and down lock the group list and select row 1.
            game.Press(Buttons.DPadRight, Buttons.DPadDown);
            game.Type("Raid tonight");
            game.Press(Buttons.DPadRight, Buttons.A, Buttons.DPadDown);
            game.Until(() => GameFixture.Field<float>(list, "scrollPosition") == 1);

            // A on a group enters the Sub state, and the send button's text changes from its
            // Main-state prompt to the send label.
            game.Press(Buttons.A);
            Assert.Equal(GroupList.State.Sub, list.CurrentState);
            Assert.Equal(new[] { "Send!" }, game.Texts(send));
            // Holding the right stick for five frames scrolls the opened group's own member list,
            // not the group list.
            game.Hold(Buttons.RightThumbstickDown, true);
            game.Frames(5);
            game.Hold(Buttons.RightThumbstickDown, false);
            Assert.True(game.Get(() => GameFixture.Field<float>(list.Groups[1], "scrollPosition")) > 0);

            game.Press(Buttons.DPadLeft, Buttons.DPadDown);
            // Output is read once to clear earlier log lines, so the next assertion sees only the
            // sent message.
            game.Output();
            game.Press(Buttons.A);
            // The message goes to the group's members in their saved order, names joined by a
            // comma and a space, followed by the text.
            Assert.Equal("[Message] To: Alice Wonder, Bob Builder\nRaid tonight\n", game.Output());

            // B leaves the group and restores the Main state and its prompt.
            game.Press(Buttons.DPadRight, Buttons.B);
            Assert.Equal(GroupList.State.Main, list.CurrentState);
            Assert.Equal(new[] { "Select group." }, game.Texts(send));
        }

        [Fact]
        public void X_edits_members_and_name_Y_deletes_the_last_group_and_saves()
        {
            game.Seed("Clan", "Alice Wonder\n");
            game.SignIn(keepSave: true);
            OpenList(1);

            game.Press(Buttons.X);
            // groupEditlists holds one edit list per group, so index 1 is the edit list of the
            // selected group.
            GroupEditList edit = GameFixture.Field<System.Collections.Generic.List<GroupEditList>>(list, "groupEditlists")[1];
            Assert.Equal(GroupList.State.Edit, list.CurrentState);
            // The edit list starts with the group's saved members marked; A marks the row under
            // the cursor, the first friend, and marked items come back in list order, not toggle
            // order.
            Assert.Equal(new[] { "Alice Wonder" }, game.Get(() => edit.Friends.GetMarkedItems()));
            game.Press(Buttons.A);
            Assert.Equal(new[] { "Example Gamer", "Alice Wonder" }, game.Get(() => edit.Friends.GetMarkedItems()));
            // X clears every mark and A then marks only the first row again, so the group ends up
            // with that one member.
            game.Press(Buttons.X, Buttons.A);

            game.Answer("Guild");
            // RightShoulder opens the rename keyboard, which takes the queued name.
            game.Press(Buttons.RightShoulder);
            Assert.Contains("[Edit Name]", game.Output());
            // Both the rename and leaving with B start saves, and each SaveDone waits for one of
            // them to finish before the next step.
            game.SaveDone();
            game.Press(Buttons.B);
            game.SaveDone();
            Assert.Equal(GroupList.State.Main, list.CurrentState);
            // The group file now carries the new name and holds one member per line.
            Assert.Equal("Example Gamer\n", game.ReadSave("Guild"));

            game.SignIn(keepSave: true);
            Assert.Equal(new[] { "Best Friend and Creator Ever!", "Guild" }, game.GroupNames());
            OpenList(1);
            // In the Edit state Y deletes the group, and a few frames let the removed components
            // go before the checks.
            game.Press(Buttons.X, Buttons.Y);
            game.SaveDone();
            game.Frames(3);
            Assert.Equal(new[] { "Best Friend and Creator Ever!" }, game.GroupNames());
            // Deleting leaves no orphaned group list components, moves the selection back to row 0
            // and removes the group's file.
            Assert.Equal(0, game.StrayGroupLists());
            Assert.Equal(0, game.Get(() => GameFixture.Field<float>(list, "scrollPosition")));
            Assert.False(File.Exists(Path.Combine(game.Container, "Guild")));
        }
    }
}
