// Stand-in for an Xbox LIVE gamer profile: the values come from the profile file, and the gamer
// picture is the blank gamerpicture.png beside the game.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerProfile
    {
        public float Reputation { get; internal set; }
        public int GamerScore { get; internal set; }
        public string GamerZone { get; internal set; }

        public Stream GetGamerPicture()
        {
            return new MemoryStream(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "gamerpicture.png")));
        }
    }
}
