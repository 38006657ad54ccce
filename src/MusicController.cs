/*
 * Plays three background songs in a shuffled order and lets any controller switch the music on or
 * off, skip forward or go back. The order is drawn once, in the constructor, as a permutation
 * stored in trackRandomIndex, and trackIndex steps through it with wrap-around. Update must run
 * regularly: it starts the next song when one finishes and clears the start-requested flag once
 * the media player reports Playing. All state is static, so every instance shares it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace M2AF
{
    class MusicController
    {
        static Random random = new Random();
        /// <summary>
        /// The player's on/off choice. When false, Update does not start the next song.
        /// </summary>
        static bool BackgroundMusicIsPlaying = false;
        /// <summary>
        /// Set right after each MediaPlayer.Play call. It is cleared by Update once the state reads
        /// Playing, or when the game loses control of the media player. While it is set, Update
        /// does not advance and button input is ignored, so one request can't start two songs
        /// before the state changes.
        /// </summary>
        static bool MusicStartIsRequested = false;
        static List<Song> tracks = new List<Song>();
        static List<int> trackRandomIndex = new List<int>();
        /// <summary>
        /// Starts at -1 so the first advance lands on position 0 of the shuffled order.
        /// </summary>
        static int trackIndex = -1;
        static GamePadHelper[] gamePadHelpers = new GamePadHelper[] { new GamePadHelper(PlayerIndex.One), new GamePadHelper(PlayerIndex.Two), new GamePadHelper(PlayerIndex.Three), new GamePadHelper(PlayerIndex.Four) };

        public MusicController(ContentManager Content)
        {
            MediaPlayer.IsRepeating = false;
            int trackCount = 3;
            tracks = new List<Song>(trackCount);
            for (int i = 1; i <= trackCount; i++)
            {
                tracks.Add(Content.Load<Song>("Music\\track0" + i));
                // Draws again until an unused index comes up, which builds a permutation of 0..2.
                // For example, the draws 2, 2, 0, 1 give the order 2, 0, 1.
                int r;
                do
                    r = random.Next(trackCount);
                while (trackRandomIndex.Contains(r));
                trackRandomIndex.Add(r);
            }
            // Music starts only when the game owns the media player. Otherwise the player's own
            // music keeps going and BackgroundMusicIsPlaying stays false.
            if (MediaPlayer.GameHasControl)
            {
                BackgroundMusicIsPlaying = true;
                StartMusic();
            }
        }

        public void Update()
        {
            if (MediaPlayer.GameHasControl)
            {
                // A Stopped state while music is on means the last song ended, so the next song in
                // the shuffled order starts. For example, with order 2, 0, 1 and trackIndex 2, the
                // index wraps to 0 and tracks[2] plays.
                if (!MusicStartIsRequested && BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Stopped)
                {
                    trackIndex++;
                    if (trackIndex == trackRandomIndex.Count)
                        trackIndex = 0;
                    MediaPlayer.Play(tracks[trackRandomIndex[trackIndex]]);
                    MusicStartIsRequested = true;
                }
                if (BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Playing)
                {
                    MusicStartIsRequested = false;
                }
            }
            else
            {
                MusicStartIsRequested = false;
            }
        }

        /// <summary>
        /// The right stick toggles the music. The right trigger starts the music if it is off and
        /// stopped, or skips to the next song if one is playing. The left trigger does the same but
        /// goes back. Each check re-reads MusicStartIsRequested, so once one button starts a song,
        /// the checks after it in this call do nothing.
        /// </summary>
        public void Handle(GamePadHelper gamePadHelper)
        {
            if (MediaPlayer.GameHasControl && !MusicStartIsRequested && gamePadHelper.IsButtonDown(Buttons.RightStick))
            {
                BackgroundMusicIsPlaying = !BackgroundMusicIsPlaying;
                if (BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Stopped)
                {
                    StartMusic();
                }
                else if (!BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Playing)
                {
                    MediaPlayer.Stop();
                }
            }

            if (MediaPlayer.GameHasControl && !MusicStartIsRequested && gamePadHelper.IsButtonDown(Buttons.RightTrigger))
            {
                if (!BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Stopped)
                {
                    BackgroundMusicIsPlaying = true;
                    StartMusic();
                }
                else if (BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Playing)
                {
                    trackIndex++;
                    if (trackIndex == trackRandomIndex.Count)
                        trackIndex = 0;
                    MediaPlayer.Play(tracks[trackRandomIndex[trackIndex]]);
                    MusicStartIsRequested = true;
                }
            }

            if (MediaPlayer.GameHasControl && !MusicStartIsRequested && gamePadHelper.IsButtonDown(Buttons.LeftTrigger))
            {
                if (!BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Stopped)
                {
                    BackgroundMusicIsPlaying = true;
                    StartMusic();
                }
                else if (BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Playing)
                {
                    // Within the first three seconds of a song, the left trigger moves to the
                    // previous song. Later on it leaves trackIndex unchanged and replays the
                    // current song from the start. For example, trackIndex 0 at 1.5 s becomes -1,
                    // which wraps to 2.
                    if (MediaPlayer.PlayPosition.TotalSeconds < 3)
                        trackIndex--;
                    if (trackIndex < 0)
                        trackIndex += trackRandomIndex.Count;
                    MediaPlayer.Play(tracks[trackRandomIndex[trackIndex]]);
                    MusicStartIsRequested = true;
                }
            }

        }
        /// <summary>
        /// Does the same checks as Handle(GamePadHelper) for each of the four pads in order,
        /// calling each pad's Update after its checks. A song started by an earlier pad blocks the
        /// later pads in this call.
        /// </summary>
        public void Handle()
        {
            foreach (GamePadHelper gamePadHelper in gamePadHelpers)
            {
                if (MediaPlayer.GameHasControl && !MusicStartIsRequested && gamePadHelper.IsButtonDown(Buttons.RightStick))
                {
                    BackgroundMusicIsPlaying = !BackgroundMusicIsPlaying;
                    if (BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Stopped)
                    {
                        StartMusic();
                    }
                    else if (!BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Playing)
                    {
                        MediaPlayer.Stop();
                    }
                }

                if (MediaPlayer.GameHasControl && !MusicStartIsRequested && gamePadHelper.IsButtonDown(Buttons.RightTrigger))
                {
                    if (!BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Stopped)
                    {
                        BackgroundMusicIsPlaying = true;
                        StartMusic();
                    }
                    else if (BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Playing)
                    {
                        trackIndex++;
                        if (trackIndex == trackRandomIndex.Count)
                            trackIndex = 0;
                        MediaPlayer.Play(tracks[trackRandomIndex[trackIndex]]);
                        MusicStartIsRequested = true;
                    }
                }

                if (MediaPlayer.GameHasControl && !MusicStartIsRequested && gamePadHelper.IsButtonDown(Buttons.LeftTrigger))
                {
                    if (!BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Stopped)
                    {
                        BackgroundMusicIsPlaying = true;
                        StartMusic();
                    }
                    else if (BackgroundMusicIsPlaying && MediaPlayer.State == MediaState.Playing)
                    {
                        if (MediaPlayer.PlayPosition.TotalSeconds < 3)
                            trackIndex--;
                        if (trackIndex < 0)
                            trackIndex += trackRandomIndex.Count;
                        MediaPlayer.Play(tracks[trackRandomIndex[trackIndex]]);
                        MusicStartIsRequested = true;
                    }
                }
                gamePadHelper.Update();
            }
        }

        /// <summary>
        /// Advances one place in the shuffled order and plays that song. Used by the constructor
        /// and by any input that turns the music on.
        /// </summary>
        private void StartMusic()
        {
            trackIndex++;
            if (trackIndex == trackRandomIndex.Count)
                trackIndex = 0;
            MediaPlayer.Play(tracks[trackRandomIndex[trackIndex]]);
            MusicStartIsRequested = true;
        }
    }
}
