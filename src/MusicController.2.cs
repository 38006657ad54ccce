using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using System;

namespace M2AF
{
    /// <summary>
    /// Cycles six songs; Update starts the next song when playback stops while music is on.
    /// </summary>
    class MusicController
    {
        private Song[] Songs;
        private int Index = 0;

        private bool IsMusicOn = false;

        public MusicController(ContentManager Content)
        {
            Songs = new Song[6] { Content.Load<Song>(@"Music/opiuminmyfolgers_eldro_guitar"), 
                                    Content.Load<Song>(@"Music/opiuminmyfolgers_eldro_riddim"), 
                                    Content.Load<Song>(@"Music/opiuminmyfolgers_eldro_aceofspadesdrum"), 
                                    Content.Load<Song>(@"Music/opiuminmyfolgers_nexusplayer_drum"), 
                                    Content.Load<Song>(@"Music/trackExtreme_xbox360_game"), 
                                    Content.Load<Song>(@"Music/trackExtreme_xbox360_Menu")};
        }

        public void Update()
        {
            if (MediaPlayer.State == MediaState.Stopped && IsMusicOn)
            {
                NextSong();
            }
        }

        public void Handle(GamePadHelper gamePadHelper)
        {
            Handle(gamePadHelper.PlayerIndex);
        }

        public void Handle(PlayerIndex index = PlayerIndex.One)
        {
            // These checks read raw state, so a held button repeats every frame.
            if (GamePad.GetState(index).IsButtonDown(Buttons.LeftShoulder))
            {
                PreviousSong();
            }
            if (GamePad.GetState(index).IsButtonDown(Buttons.RightShoulder))
            {
                NextSong();
            }
            if (GamePad.GetState(index).IsButtonDown(Buttons.RightStick))
            {
                if (IsMusicOn)
                {
                    MediaPlayer.Stop();
                    IsMusicOn = false;
                }
                else
                {
                    PlaySong(Index);
                    IsMusicOn = true;
                }
            }
        }

        public void PlaySong(int Index)
        {
            MediaPlayer.Stop();
            this.Index = Index;

            // MediaPlayer.Play can throw ArgumentException; it is swallowed and IsMusicOn keeps
            // its previous value.
            try
            {
                MediaPlayer.Play(Songs[Index]);
                IsMusicOn = true;
            }
            catch (ArgumentException)
            {
            }
        }

        private void NextSong()
        {
            // Wraps from the last song to the first.
            if (++Index == Songs.Length)
                Index = 0;

            PlaySong(Index);
        }

        private void PreviousSong()
        {
            // Wraps from the first song to the last.
            if (--Index == -1)
                Index = Songs.Length - 1;

            PlaySong(Index);
        }
    }
}
