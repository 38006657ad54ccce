/*
 * Checks that console commands typed as the message are answered in the message field, on the
 * shared GameFixture game. Each test seeds a save of group files, signs in keeping it and presses
 * down once; Typed then queues the text as the keyboard dialog's answer, presses A and reads the
 * field back. Renames and deletions are checked on disk once saving ends, and colours on the
 * EasterEgg. Exit runs in a process of its own, since it ends the game.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace M2AF.Tests
{
    /// <summary>
    /// Issue 4: console commands typed as the message.
    /// </summary>
    [Collection("Game")]
    public class ConsoleCommandTests
    {
        GameFixture game;

        /// <summary>
        /// xUnit hands every test in the "Game" collection the same fixture, so whatever one test
        /// leaves behind, the next one sees.
        /// </summary>
        public ConsoleCommandTests(GameFixture game)
        {
            this.game = game;
        }

        void SignInWithGroups()
        {
            // Seed takes name and content pairs, with '\' separating folders, so Banlist becomes a
            // folder holding list; dir later shows it as <DIR>.
            game.Seed("Banlist\\list", "Carol Singer\n", "Settings\\hilightSelectedComponent", "1\n", "Clan", "Alice Wonder\n", "Team", "Bob Builder\n");
            // keepSave must be true here, or SignIn deletes the save that was just seeded.
            game.SignIn(keepSave: true);
            game.Press(Buttons.DPadDown);
        }

        string Typed(string text)
        {
            game.Type(text);
            return game.Message();
        }

        [Fact]
        public void Commands_typed_as_the_message_answer_in_the_field()
        {
            SignInWithGroups();
            string[][] table =
            {
                new[] { "help", "For more information on a specific command" },
                new[] { "help color", "Sets the default console foreground" },
                new[] { "dir /?", "Displays a list of files" },
                new[] { "help print", "Prints a text file." },
                new[] { "cd /?", "Displays the name of or changes" },
                new[] { "help del", "Deletes file." },
                new[] { "rename /?", "Renames a file or files." },
                new[] { "help date", "Displays the date." },
                new[] { "time /?", "Displays the system time." },
                new[] { "help exit", "Quits the game" },
                new[] { "date", "The current date is: " + DateTime.Today.Year + "-" + DateTime.Today.Month + "-" + DateTime.Today.Day },
                new[] { "time", "The current time is: " },
                new[] { "hello there", "hello there" },
                new[] { "dir", "<DIR>.\n<DIR>..\n<DIR>Banlist\nBest Friend and Creator Ever!\nClan\nTeam\n3 File(s)\n3 Dir(s)" },
                new[] { "cd banlist", "<DIR>.\n<DIR>..\nlist\n1 File(s)\n2 Dir(s)" },
                new[] { "print list", "Carol Singer\n" },
            };
            // StartsWith, since answers such as help text or the time go on past the part that is
            // checked.
            foreach (string[] row in table)
                Assert.StartsWith(row[1], Typed(row[0]));

            Assert.Equal("Clan successfully renamed to Squad!", Typed("rename Clan,Squad"));
            // Waits until saving has ended, so the renamed file is on disk before it is read.
            game.SaveDone();
            Assert.Equal("Alice Wonder\n", game.ReadSave("Squad"));

            Assert.Equal("2 files successfully removed!", Typed("del Squad,Team"));
            game.SaveDone();
            Assert.Equal(new[] { "Best Friend and Creator Ever!" }, game.GroupNames());
            Assert.Equal(0, game.StrayGroupLists());
            Assert.Equal(new[] { "Best Friend and Creator Ever!" }, Directory.GetFiles(game.Container).Select(Path.GetFileName));

            Assert.Equal("color 1e", Typed("color 1e"));
            Assert.Equal(new[] { Color.DarkBlue, Color.Yellow }, game.Get(() => new[] { EasterEgg.GetBackgroundColor(), EasterEgg.GetForegroundColor() }));
            // Sets f0 again, leaving the shared game White on Black, which the other test asserts.
            Typed("color f0");
        }

        [Fact]
        public void Commands_that_do_not_apply_echo_the_input_and_change_nothing()
        {
            SignInWithGroups();
            Assert.Equal("print list", Typed("print list"));
            Assert.Equal("del Nobody,Nothing", Typed("del Nobody,Nothing"));
            // '/' is among the characters that StorageContainer refuses in a file name.
            Assert.Equal("rename Clan,Bad/Name", Typed("rename Clan,Bad/Name"));
            Assert.Equal(new[] { "Best Friend and Creator Ever!", "Clan", "Team" }, game.GroupNames());

            // A repeated digit and a non-hex digit both echo, and the colours stay White on Black.
            Assert.Equal("color 22", Typed("color 22"));
            Assert.Equal("color zf", Typed("color zf"));
            Assert.Equal(new[] { Color.White, Color.Black }, game.Get(() => new[] { EasterEgg.GetBackgroundColor(), EasterEgg.GetForegroundColor() }));
        }

        [Fact]
        public void Exit_quits_the_game()
        {
            // 0 means Main's game thread ended by itself within 20 seconds of typing exit.
            Assert.Equal(0, GameFixture.RunAlone("exit"));
        }
    }
}
