// Stand-in for Xbox LIVE's Guide (a sign-in and billing service that is not to be had here).
// Its dialogs are answered in the terminal that started the game, its outbox is standard
// output, its Marketplace sells nothing and its billing answer is "unpaid": trial mode.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning
    }

    public static class Guide
    {
        /// <summary>
        /// Operations begun and not yet ended; GamerServicesComponent ends them on the game
        /// thread, in the order they were begun.
        /// </summary>
        static List<GuideResult> pending = new List<GuideResult>();

        /// <summary>
        /// True while a dialog waits for its answer in the terminal.
        /// </summary>
        public static bool IsVisible
        {
            get { lock (pending) return pending.Exists(r => r.IsDialog); }
        }

        /// <summary>
        /// The game was not bought here, so it starts in trial mode; only a test's own call sets
        /// this to false, as XNA's Guide.SimulateTrialMode.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// Answered by a button's number; an empty line is the focused button, end of input or
        /// anything else dismisses the box (null).
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            List<string> names = buttons.ToList();
            string prompt = "[" + title + "] " + text;
            for (int i = 0; i < names.Count; i++)
                prompt += "\n  " + i + ": " + names[i];

            int chosen;
            return Queue(prompt + "\nButton (empty for " + focusButton + "): ", callback, state,
                line => line == "" ? focusButton : (int.TryParse(line, out chosen) && chosen >= 0 && chosen < names.Count ? chosen : (int?)null));
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((GuideResult)result).Answer;
        }

        /// <summary>
        /// Answered by the typed text; an empty line keeps the default text, end of input cancels
        /// (null).
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            return Queue("[" + title + "] " + description + "\nText (empty for \"" + defaultText + "\"): ", callback, state,
                line => line == "" ? defaultText : line);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((GuideResult)result).Answer;
        }

        /// <summary>
        /// Visible until a line closes it.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Queue("[Sign In] Profiles are not signed in here: controller One's gamer comes from " + SignedInGamer.ProfilePath + ", and needs an Xbox LIVE profile that is not a guest.\nPress Enter to close: ", null, null, line => null);
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("[Marketplace] M2AF cannot be bought here; the game stays in trial mode.");
        }

        /// <summary>
        /// The outbox: writes the recipients' gamertags and the text to standard output.
        /// </summary>
        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            Console.WriteLine("[Message] To: " + string.Join(", ", recipients.Select(g => g.Gamertag)));
            Console.WriteLine(text);
        }

        /// <summary>
        /// Begins an operation that the next GamerServicesComponent.Update ends; a non-null
        /// prompt makes it a dialog, answered by one line of standard input.
        /// </summary>
        internal static IAsyncResult Queue(string prompt, AsyncCallback callback, object state, Func<string, object> answer)
        {
            GuideResult result = new GuideResult(prompt != null, callback, state, answer);
            if (prompt != null)
                Console.WriteLine(prompt);
            lock (pending)
                pending.Add(result);
            return result;
        }

        internal static void Update()
        {
            List<GuideResult> ready;
            lock (pending)
                ready = new List<GuideResult>(pending);

            foreach (GuideResult result in ready)
            {
                string line = result.IsDialog ? Console.ReadLine() : null;
                lock (pending)
                    pending.Remove(result);
                result.Complete(line);
            }
        }
    }
}
