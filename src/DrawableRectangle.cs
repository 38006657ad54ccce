/*
 * Filled rectangle with a four-sided outline, drawn by stretching ViewHelper's blank texture. Draw
 * fills and then outlines. Both steps are public so a caller can draw content between them, as
 * DrawableList does with its list image. The fill always uses the current background colour.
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

    class DrawableRectangle
    {
        /// <summary>
        /// Offset from the owner's position; scale holds the width and height used to stretch the
        /// blank texture.
        /// </summary>
        protected Vector2 position;
        private Vector2 scale;

        public DrawableRectangle(Vector2 position, Vector2 scale)
        {
            this.position = position;
            this.scale = scale;
        }

        public Vector2 GetScale()
        {
            return scale;
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 offset, Color color, int edgeWidth)
        {
            DrawBackground(spriteBatch, offset);
            DrawBorder(spriteBatch, offset, color, edgeWidth);
        }

        public void DrawBackground(SpriteBatch spriteBatch, Vector2 offset)
        {
            spriteBatch.Draw(ViewHelper.blankTexture, offset + position, null, EasterEgg.GetBackgroundColor(), 0f, Vector2.Zero, scale,
                    SpriteEffects.None, 0f);
        }

        public void DrawBorder(SpriteBatch spriteBatch, Vector2 offset, Color color, int edgeWidth)
        {
            // The top and left strips start at the corner. The bottom and right strips are placed
            // at the far edge with an origin of UnitY or UnitX, which shifts them back by the
            // scaled origin so they stay inside the rectangle.
            spriteBatch.Draw(ViewHelper.blankTexture, offset + position, null, color, 0f, Vector2.Zero, new Vector2(scale.X, edgeWidth),
                SpriteEffects.None, 0f);
            spriteBatch.Draw(ViewHelper.blankTexture, offset + position + Vector2.UnitY * scale.Y, null, color, 0f, Vector2.UnitY, new Vector2(scale.X, edgeWidth),
                SpriteEffects.None, 0f);

            spriteBatch.Draw(ViewHelper.blankTexture, offset + position, null, color, 0f, Vector2.Zero, new Vector2(edgeWidth, scale.Y),
                SpriteEffects.None, 0f);
            spriteBatch.Draw(ViewHelper.blankTexture, offset + position + Vector2.UnitX * scale.X, null, color, 0f, Vector2.UnitX, new Vector2(edgeWidth, scale.Y),
                SpriteEffects.None, 0f);
        }
    }
}
