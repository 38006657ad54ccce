/*
 * Drives the M2AF tab's message field, trial offer, friend list, mark-all button and send button
 * with pad presses, then checks the message, the marks and the logged output. Keyboard and dialog
 * replies are queued with Answer, or entered with Type, before the press that needs them. Output
 * returns the log written since it was last read, so tests read it once to clear it before the
 * press under test.
 */
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace M2AF.Tests
{
    /// <summary>
    /// Issue 3: the M2AF tab.
    /// </summary>
    [Collection("Game")]
    public class M2AFTabTests
    {
        GameFixture game;

        public M2AFTabTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void The_message_field_takes_the_typed_text_keeps_it_on_cancel_and_empties_on_X()
        {
            game.SignIn();
            // Down from the tab row focuses the message field.
            game.Press(Buttons.DPadDown);

            game.Type("Hello friends");
            Assert.Equal("Hello friends", game.Message());
            // The keyboard prompt states that an empty text stands for the default prefix.
            Assert.Contains("[Add Text] Enter your message.\nText (empty for \"M2AF: \")", game.Output());

            // A opens the keyboard again with no answer queued, and the text stays as it was.
            game.Press(Buttons.A);
            Assert.Equal("Hello friends", game.Message());

            // X empties the field.
            game.Press(Buttons.X);
            Assert.Equal("", game.Message());
        }

        [Fact]
        public void The_trial_field_offers_the_marketplace_which_sells_nothing()
        {
            game.SignIn(trial: true);
            game.Press(Buttons.DPadDown);
            // In trial mode the field starts with the fixed offer text.
            Assert.StartsWith("M2AF: Check out the indie app", game.Message());

            // Reply 0 to the purchase dialog leads on to the marketplace, and the game is still in
            // trial mode afterwards.
            game.Answer("0");
            game.Press(Buttons.A);
            string output = game.Output();
            Assert.Contains("[Purchase Game]", output);
            Assert.Contains("[Marketplace]", output);
            Assert.True(Guide.IsTrialMode);

            // Reply 1 closes the purchase dialog without the marketplace; X opens that dialog just
            // as A does.
            game.Answer("1");
            game.Press(Buttons.X);
            output = game.Output();
            Assert.Contains("[Purchase Game]", output);
            Assert.DoesNotContain("[Marketplace]", output);
        }

        [Fact]
        public void The_friend_list_locks_scrolls_toggles_unmarks_and_unlocks()
        {
            game.SignIn();
            FriendList list = game.Part<FriendList>("M2AF_friendList");
            game.Press(Buttons.DPadDown, Buttons.DPadRight);
            // The list shows each friend once, in AllFriends order, even if AllFriends repeats a
            // name.
            Assert.Equal(game.Get(() => GameHelper.AllFriends.Distinct().ToList()), game.Get(() => list.Friends.GetItems()));

            game.Press(Buttons.A);
            // A locks the list and swaps its instruction for the focused one.
            Assert.True(list.isLocked);
            Assert.Same(GameFixture.Field<ButtonInstruction>(list, "focusedInstruction"), list.Instruction);

            // A marks the first row; after moving down, ten frames let the scroll settle before A
            // marks the second row.
            game.Press(Buttons.A, Buttons.DPadDown);
            game.Frames(10);
            game.Press(Buttons.A);
            Assert.Equal(new[] { "Example Gamer", "Alice Wonder" }, game.Get(() => list.Friends.GetMarkedItems()));

            // Holding the left stick scrolls past 1.5 rows in ten frames while the list is still
            // locked.
            game.Hold(Buttons.LeftThumbstickDown, true);
            game.Frames(10);
            game.Hold(Buttons.LeftThumbstickDown, false);
            Assert.True(game.Get(() => GameFixture.Field<float>(list, "scrollPosition")) > 1.5f);

            game.Press(Buttons.X);
            Assert.Empty(game.Get(() => list.Friends.GetMarkedItems()));

            // B unlocks the list, so DPadLeft moves the focus back to the message field.
            game.Press(Buttons.B);
            Assert.False(list.isLocked);
            game.Press(Buttons.DPadLeft);
            Assert.Same(game.Part<Textfield>("M2AF_inputTextfield"), game.Focused);
        }

        [Fact]
        public void Mark_all_marks_every_friend_but_the_banned_ones()
        {
            game.SignIn();
            // Goes to Settings, locks the ban list, bans the first friend and unlocks; then goes
            // back to the M2AF tab and onto the mark-all button above the friend list.
            game.Press(Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadDown);
            game.Press(Buttons.A, Buttons.A, Buttons.B);
            game.Press(Buttons.DPadUp, Buttons.DPadLeft, Buttons.DPadLeft);
            game.Press(Buttons.DPadDown, Buttons.DPadRight, Buttons.DPadUp, Buttons.A);

            FriendList list = game.Part<FriendList>("M2AF_friendList");
            // Every friend but the first, the banned one, is marked.
            Assert.Equal(game.Get(() => GameHelper.AllFriends.Skip(1).ToList()), game.Get(() => list.Friends.GetMarkedItems()));
        }

        [Fact]
        public void Send_writes_the_message_to_exactly_the_marked_friends()
        {
            game.SignIn();
            game.Press(Buttons.DPadDown);
            game.Type("Hi all");
            // Types the message, locks the friend list, marks the first two friends, unlocks and
            // moves to the send button.
            game.Press(Buttons.DPadRight, Buttons.A, Buttons.A, Buttons.DPadDown);
            game.Frames(10);
            game.Press(Buttons.A, Buttons.B, Buttons.DPadLeft, Buttons.DPadDown);
            game.Output();

            game.Press(Buttons.A);
            // Recipients appear in list order, joined by a comma and a space, followed by the
            // text.
            Assert.Equal("[Message] To: Example Gamer, Alice Wonder\nHi all\n", game.Output());

            // X on the unlocked friend list clears all marks, so the next send has an empty
            // recipient list.
            game.Press(Buttons.DPadUp, Buttons.DPadRight, Buttons.X, Buttons.DPadLeft, Buttons.DPadDown, Buttons.A);
            Assert.Equal("[Message] To: \nHi all\n", game.Output());
        }

        [Fact]
        public void A_long_message_is_wrapped_to_the_field_and_sent_without_breaks_cut_at_255()
        {
            game.SignIn();
            // Seven 45-character sentences, trimmed to 314 characters, which is more than the 255
            // that are sent.
            string text = string.Concat(Enumerable.Repeat("The quick brown fox jumps over the lazy dog. ", 7)).Trim();
            game.Press(Buttons.DPadDown);
            game.Type(text);

            Textfield field = game.Part<Textfield>("M2AF_inputTextfield");
            // componentScale.X is the field's width; each shown line, measured in the main font at
            // the standard text size, must fit within it.
            float width = GameFixture.Field<Microsoft.Xna.Framework.Vector2>(field, "componentScale").X;
            string shown = game.Message();
            Assert.True(shown.Split('\n').Length > 3);
            Assert.All(shown.Split('\n'), line => Assert.True(game.Get(() => ViewHelper.textSize_standard_1 * ViewHelper.mainFont.MeasureString(line).X) < width));

            game.Press(Buttons.DPadDown);
            game.Output();
            game.Press(Buttons.A);
            // The sent text is the original without the wrap breaks, cut to its first 255
            // characters.
            Assert.Equal("[Message] To: \n" + text.Substring(0, 255) + "\n", game.Output());
        }
    }
}
