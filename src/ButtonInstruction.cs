/*
 * Draws a row of on-screen button hints near the bottom of the screen, each one a controller glyph
 * followed by its label. A hint set is built from two arrays matched by index, one of glyph
 * characters and one of labels. The usual constructor adds a Back entry at the end, so every
 * screen gets one. Empty and Exit are fixed sets that hold only that Back entry.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace M2AF
{
    class ButtonInstruction
    {
        public static readonly ButtonInstruction Empty = new ButtonInstruction(new string[] { Back }, new string[] { "Back" }, false);
        public static readonly ButtonInstruction Exit = new ButtonInstruction(new string[] { Back }, new string[] { "Exit" }, false);

        /// <summary>
        /// Each constant is one character drawn with the controller sprite font, so its value
        /// selects a glyph rather than being shown as text.
        /// </summary>
        public const string X = "&", A = "'", Y = "(", B = ")", RB = "*", Back = "#";
        public const string RS = "\"";
        private List<string> buttonName;
        private List<string> functionName;

        /// <summary>
        /// Draw reads both lists with one shared index, so the two arrays are expected to have the
        /// same length. If either array is null, both lists stay null and Draw draws nothing.
        /// </summary>
        public ButtonInstruction(string[] buttonName, string[] functionName)
        {
            if (buttonName != null && functionName != null)
            {
                this.buttonName = buttonName.ToList();
                this.functionName = functionName.ToList();
                this.buttonName.Add(Back);
                this.functionName.Add("Back");
            }
        }
        /// <summary>
        /// The state argument only selects this overload. This overload keeps the arrays as given
        /// and adds no Back entry, so Empty and Exit each hold a single Back entry.
        /// </summary>
        public ButtonInstruction(string[] buttonName, string[] functionName, object state)
        {
            if (buttonName != null && functionName != null)
            {
                this.buttonName = buttonName.ToList();
                this.functionName = functionName.ToList();
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (buttonName != null && functionName != null)
            {
                for (int i = 0; i < buttonName.Count; i++)
                {
                    // Entries are spaced evenly across the width. For example, with three entries
                    // on a 1920-wide screen the spacing is 1920/4 = 480, so the labels are centred
                    // at x = 480, 960 and 1440, at 90% of the screen height.
                    Vector2 pos = new Vector2(ViewHelper.screenSize.X / (buttonName.Count + 1) * (i + 1), 0.90f * ViewHelper.screenSize.Y);
                    spriteBatch.DrawString(ViewHelper.mainFont, functionName[i], pos, EasterEgg.GetForegroundColor(), 0, ViewHelper.mainFont.MeasureString(functionName[i]) / 2f, ViewHelper.textSize_standard_1, SpriteEffects.None, 0);

                    float textSize = 0.5f;
                    if (buttonName[i] == RS)
                        textSize = 0.3f;
                    // The origin places the glyph to the left of its label. After scaling by
                    // textSize, the glyph's right edge lands at pos.X minus half the scaled label
                    // width, which is the label's left edge. Dividing by textSize cancels that
                    // scaling for the label offset. The RS glyph is drawn at scale 0.3 instead of
                    // 0.5.
                    spriteBatch.DrawString(ViewHelper.controllerSpriteFont, buttonName[i], pos, Color.White, 0, ViewHelper.controllerSpriteFont.MeasureString(buttonName[i]) / new Vector2(1, 2) + ViewHelper.textSize_standard_1 * new Vector2(ViewHelper.mainFont.MeasureString(functionName[i]).X / 2, 0) / textSize, textSize, SpriteEffects.None, 0);
                }
            }
        }
    }
}
