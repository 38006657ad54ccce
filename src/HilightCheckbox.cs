/*
 * Toggle for the saved setting that highlights the selected component. It subscribes to GameHelper
 * at construction, so saved state arrives through Load and leaves through Save. Pressing A flips
 * the value and requests a save.
 */
using System;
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

    class HilightCheckbox : Component, IStorageClient
    {
        /// <summary>
        /// Stays false until Load runs.
        /// </summary>
        private bool isChecked;
        public bool IsChecked { get { return isChecked; } }

        public HilightCheckbox()
        {
            componentPosition = new Vector2(4.2f * ViewHelper.screenSize.X / 8, 1.6f * ViewHelper.screenSize.Y / 6);
            Instruction = new ButtonInstruction(new string[] { ButtonInstruction.A }, new string[] { "Toggle" });

            GameHelper.Subscribe(this);
        }

        public void Load(SaveState saveState)
        {
            isChecked = saveState.HilightSelectedComponent;
        }

        public void Save(SaveState saveState)
        {
            saveState.HilightSelectedComponent = isChecked;
        }

        public override void Update(GamePadHelper gamePadHelper)
        {
            // A null helper skips input handling.
            if (gamePadHelper != null)
            {
                if (gamePadHelper.IsButtonDown(Buttons.A))
                {
                    isChecked = !isChecked;

                    GameHelper.RequestSave();
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch, Component focusedComponent, Vector2 universalOffset)
        {
            Checkbox.GetInstance().Draw(spriteBatch, universalOffset + componentPosition, ViewHelper.getColor(focusedComponent, this), isChecked);
            // The label starts 50 units right of the checkbox and 10 units up.
            spriteBatch.DrawString(ViewHelper.mainFont, "Highlight selected component better.", universalOffset + componentPosition + new Vector2(50, -10), EasterEgg.GetForegroundColor(),
                0, new Vector2(), ViewHelper.textSize_standard_2, SpriteEffects.None, 0);
        }
    }
}
