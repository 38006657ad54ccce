// Stand-in for Xbox LIVE's gamers (a sign-in service that is not to be had here). Controller One
// has the gamer of a plain profile file signed in; controllers Two to Four have nobody. Removing
// the file signs that gamer out.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; internal set; }
    }

    public class FriendGamer : Gamer
    {
    }

    public class SignedInGamerCollection
    {
        /// <summary>
        /// The profile file is read on each look-up, so a changed file signs in its new gamer.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return index == PlayerIndex.One ? SignedInGamer.FromProfile() : null; }
        }
    }

    public enum GamerPresenceMode
    {
        ScenarioMode
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        /// <summary>
        /// Raised once on the game thread, in GamerServicesComponent.Update, when the profile file
        /// of the gamer handed out last is removed.
        /// </summary>
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        /// <summary>
        /// The gamer that the last look-up on controller One handed out, until signed out.
        /// </summary>
        static SignedInGamer signedIn;

        List<FriendGamer> friends = new List<FriendGamer>();
        GamerProfile profile = new GamerProfile();
        GamerPresence presence = new GamerPresence();

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get; private set; }
        public bool IsGuest { get; private set; }

        public GamerPresence Presence
        {
            get { return presence; }
        }

        /// <summary>
        /// The setting M2AF_PROFILE names the profile file, else profile.txt beside the game.
        /// </summary>
        public static string ProfilePath
        {
            get { return Environment.GetEnvironmentVariable("M2AF_PROFILE") ?? Path.Combine(AppContext.BaseDirectory, "profile.txt"); }
        }

        /// <summary>
        /// One "key: value" a line: gamertag, live, guest, reputation, gamerscore, zone, and a
        /// friend line for each friend's gamertag. No file means nobody is signed in.
        /// </summary>
        internal static SignedInGamer FromProfile()
        {
            if (!File.Exists(ProfilePath))
                return null;

            SignedInGamer gamer = new SignedInGamer();
            gamer.PlayerIndex = PlayerIndex.One;
            foreach (string line in File.ReadAllLines(ProfilePath))
            {
                string[] pair = line.Split(new char[] { ':' }, 2);
                if (pair.Length < 2)
                    continue;
                string value = pair[1].Trim();
                switch (pair[0].Trim())
                {
                    case "gamertag": gamer.Gamertag = value; break;
                    case "live": gamer.IsSignedInToLive = value == "yes"; break;
                    case "guest": gamer.IsGuest = value == "yes"; break;
                    case "reputation": gamer.profile.Reputation = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                    case "gamerscore": gamer.profile.GamerScore = int.Parse(value); break;
                    case "zone": gamer.profile.GamerZone = value; break;
                    case "friend": gamer.friends.Add(new FriendGamer { Gamertag = value }); break;
                }
            }
            return signedIn = gamer;
        }

        internal static void Update()
        {
            SignedInGamer gamer = signedIn;
            if (gamer == null || File.Exists(ProfilePath))
                return;
            signedIn = null;
            if (SignedOut != null)
                SignedOut(null, new SignedOutEventArgs { Gamer = gamer });
        }

        public List<FriendGamer> GetFriends()
        {
            return new List<FriendGamer>(friends);
        }

        /// <summary>
        /// Ends on the game thread, in GamerServicesComponent.Update.
        /// </summary>
        public IAsyncResult BeginGetProfile(AsyncCallback callback, object state)
        {
            return Guide.Queue(null, callback, state, line => profile);
        }

        public GamerProfile EndGetProfile(IAsyncResult result)
        {
            return (GamerProfile)((GuideResult)result).Answer;
        }
    }
}
