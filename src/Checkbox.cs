/*
 * Provides one shared checkbox: a 40-pixel square outline that gets a marker sprite drawn on top
 * when marked. Initialize must load it from content before GetInstance returns anything but null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace M2AF
{
    class Checkbox : DrawableRectangle
    {
        static Checkbox instance;
        Texture2D checkboxMarker;
        public static void Initialize(ContentManager Content)
        {
            instance = new Checkbox(Content);
        }
        public static Checkbox GetInstance()
        {
            return instance;
        }

        private Checkbox(ContentManager Content) : base(Vector2.Zero, new Vector2(40))
        {
            this.checkboxMarker = Content.Load<Texture2D>(@"Sprite\list_checkbox");
        }
        public void Draw(SpriteBatch spriteBatch, Vector2 offset, Color color, bool marked)
        {
            base.Draw(spriteBatch, offset, color, ViewHelper.defaultEdgeWidth);
            // The marker is drawn unscaled and untinted with origin (5, 8), so it sits 5 pixels
            // left of and 8 pixels above the outline's offset.
            if (marked)
                spriteBatch.Draw(checkboxMarker, offset, null, Color.White, 0, new Vector2(5, 8), 1, SpriteEffects.None, 0);
        }
    }
}
