/*
 * Displays the current Message inside a box and lets the player edit it through the system
 * keyboard, with X clearing it. In trial mode both buttons instead open a message box that can
 * lead to the Marketplace, and Message supplies a fixed trial text. Keyboard and message-box
 * results arrive in callbacks, which write back to the shared Message. GetText gives
 * SendMessageButton a single-line copy capped at 255 characters, and Draw shrinks the text when it
 * would overflow the box.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Threading;

namespace M2AF
{
    /**The visual representation of the message you wnat to send*/
    internal class Textfield : Component
    {
        DrawableRectangle background;
        Message message;

        ButtonInstruction trialVersionInstruction;
        ButtonInstruction defaultInstruction;

        public Textfield(Message message)
        {
            trialVersionInstruction = new ButtonInstruction(new string[] { ButtonInstruction.A, ButtonInstruction.X }, new string[] { "Buy Game", "Buy Game" });
            defaultInstruction = new ButtonInstruction(new string[] { ButtonInstruction.A, ButtonInstruction.X }, new string[] { "Edit text", "Reset text" });

            //Position
            componentPosition = new Vector2(1 * ViewHelper.screenSize.X / 8, (2.2f * ViewHelper.screenSize.Y) / 6);
            componentScale = new Vector2(3 * ViewHelper.screenSize.X / 8, 2 * ViewHelper.screenSize.Y / 6);

            //Message
            this.message = message;

            //Backgound
            background = new DrawableRectangle(Vector2.Zero, componentScale);

            // The instruction is chosen once here; Update switches to the default instruction
            // after the game is bought.
            if (Guide.IsTrialMode)
                Instruction = trialVersionInstruction;
            else
                Instruction = defaultInstruction;
        }

        public override void Update(GamePadHelper gamePadHelper)
        {
            if(Instruction == trialVersionInstruction && !Guide.IsTrialMode)
                Instruction = defaultInstruction;
            if(Guide.IsTrialMode)
            {
                //Offer to open the marketplace
                if (gamePadHelper.IsButtonDown(Buttons.A) || gamePadHelper.IsButtonDown(Buttons.X))
                {
                    // The Guide cannot show a new dialog while another is visible, so the update
                    // thread sleeps in 100 ms steps until it closes.
                    while (Guide.IsVisible)
                        Thread.Sleep(100);

                    // The player index is passed as the async state so the callback can open the
                    // Marketplace for the same player; button 0 is "Open Marketplace".
                    Guide.BeginShowMessageBox(gamePadHelper.PlayerIndex, "Purchase Game", "Purchase the game to write messages.", new List<string>() { "Open Marketplace", "Back" }, 0, MessageBoxIcon.None, this.ShowMarketplace_Answer, gamePadHelper.PlayerIndex);
                }
            }
            else
            {
                if (gamePadHelper != null)
                {
                    if (gamePadHelper.IsButtonDown(Buttons.A))
                    {
                        // Line breaks added by TrimMessage are removed so the keyboard gets plain
                        // text, and anything over 256 characters is cut to its first 255.
                        string plainText = message.GetMessage().Replace("\n", "");
                        Guide.BeginShowKeyboardInput(gamePadHelper.PlayerIndex, "Add Text", "Enter your message.", (plainText.Length > 256) ? plainText.Substring(0, 255) : plainText, this.EndGetText, null);
                    }

                    if (gamePadHelper.IsButtonDown(Buttons.X))
                        message.Reset();
                }
            }
        }

        private void ShowMarketplace_Answer(IAsyncResult result)
        {
            // Null when the box is dismissed without a choice.
            int? answer = Guide.EndShowMessageBox(result);

            if (answer != null)
                if (answer.Value == 0)
                {
                    while (Guide.IsVisible)
                        Thread.Sleep(100);

                    Guide.ShowMarketplace((PlayerIndex)result.AsyncState);
                }
        }

        private void EndGetText(IAsyncResult result)
        {
            string input = Guide.EndShowKeyboardInput(result);
            if (input != null)
                if (!input.Equals(message.GetMessage()))
                {
                    // The new text is re-wrapped to the field's width before it is stored.
                    message.SetMessage(message.TrimMessage(input, componentScale.X));
                }
        }

        public string GetText()
        {
            string plainText = message.GetMessage().Replace("\n", "");
            // A message of exactly 256 characters also comes back as 255.
            return (plainText.Length >= 256) ? plainText.Substring(0, 255) : plainText;
        }

        public override void Draw(SpriteBatch spriteBatch, Component focusedComponent, Vector2 universalOffset)
        {
            background.Draw(spriteBatch, universalOffset + componentPosition, ViewHelper.getColor(focusedComponent, this), ViewHelper.getEdgeWidth(focusedComponent, this));
            // Text taller than 90% of the box is scaled so its height is exactly 90%. On a
            // 720-pixel screen the box is 240 high, so text measuring 300 unscaled is drawn at a
            // scale of 216/300 = 0.72.
            if (ViewHelper.textSize_standard_1 * ViewHelper.mainFont.MeasureString(message.GetMessage()).Y > 0.9f * componentScale.Y)
            {
                spriteBatch.DrawString(ViewHelper.mainFont, message.GetMessage(), universalOffset + componentPosition + new Vector2(20), EasterEgg.GetForegroundColor(), 0, Vector2.Zero, (0.9f * componentScale.Y)/ViewHelper.mainFont.MeasureString(message.GetMessage()).Y, SpriteEffects.None, 0);
            }
            else
                spriteBatch.DrawString(ViewHelper.mainFont, message.GetMessage(), universalOffset + componentPosition + new Vector2(20), EasterEgg.GetForegroundColor(), 0, Vector2.Zero, ViewHelper.textSize_standard_1, SpriteEffects.None, 0);
        }
    }
}
