/*
 * Wraps one controller's state for edge-triggered button checks and raw thumbstick reads. Each
 * query reads the live state, while previousGamePadState holds the snapshot taken by the
 * constructor or the last Update. Update runs once per frame after input handling; otherwise
 * presses are reported again or missed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace M2AF
{
    using Buttons = Microsoft.Xna.Framework.Input.Buttons;

    class GamePadHelper
    {
        PlayerIndex playerIndex;

        GamePadState previousGamePadState;

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        public GamePadState PreviousGamePadState
        {
            get { return previousGamePadState; }
        }

        public GamePadHelper(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
            // Taking a snapshot at construction means a button already held is not reported as a
            // new press.
            this.previousGamePadState = GamePad.GetState(playerIndex);
        }

        /// <summary>
        /// Returns true if the button has been pressed since the last update.
        /// </summary>
        public bool IsButtonDown(Buttons b)
        {
            // True only on the first frame of a press: down now and up in the last snapshot. A
            // held button returns false until it is released and pressed again.
            return GamePad.GetState(playerIndex).IsButtonDown(b) && previousGamePadState.IsButtonUp(b);
        }

        /// <summary>
        /// Gets the Y value of the left thumbstick.
        /// </summary>
        public float LeftStickY()
        {
            // Range -1 to 1, positive when pushed up.
            return GamePad.GetState(playerIndex).ThumbSticks.Left.Y;
        }
        public float RightStickY()
        {
            return GamePad.GetState(playerIndex).ThumbSticks.Right.Y;
        }

        public void Update()
        {
            previousGamePadState = GamePad.GetState(playerIndex);
        }
    }
}
