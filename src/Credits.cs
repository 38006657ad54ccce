/*
 * Static credits panel: the constructor lays out heading and entry lines plus one texture, and
 * Update does nothing, so the panel only draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace M2AF
{
    class Credits : Button
    {
        public Credits(ContentManager Content)
            : base(new Vector2(1.2f * ViewHelper.screenSize.X / 8, 1.6f * ViewHelper.screenSize.Y / 6))
        {
            // Rows step down by 75 units from the component origin. Headings use 1.6 times the
            // standard text size and entries 1.3 times. The line at Y 0 is added last but sits
            // above all of them.
            AddText("Creator", new Vector2(0f, 75f), Alignment.Left, 1.6f * ViewHelper.textSize_standard_2);
            AddText("Alex 'Mr Sample' Doe", new Vector2(0f, 150f), Alignment.Left, 1.3f * ViewHelper.textSize_standard_2);

            AddText("Music", new Vector2(0f, 225f), Alignment.Left, 1.6f * ViewHelper.textSize_standard_2);
            AddText("Chris Example", new Vector2(0f, 300f), Alignment.Left, 1.3f * ViewHelper.textSize_standard_2);

            AddText("Website", new Vector2(0f, 375f), Alignment.Left, 1.6f * ViewHelper.textSize_standard_2);
            AddText("http://www.game-site.example", new Vector2(0f, 450f), Alignment.Left, 1.3f * ViewHelper.textSize_standard_2);

            AddText("From the creator of Fifteen (also on XBLIM)", new Vector2(0f, 0f), Alignment.Left, 1.6f * ViewHelper.textSize_standard_2);

            Texture2D fifteen = Content.Load<Texture2D>(@"Sprite\credits_fifteen");
            // The origin is the texture's top-right corner, so the image's right edge sits six
            // eighths of the screen width past the component's X. It is drawn at 0.6 scale.
            AddImage(fifteen, new Vector2(6 * ViewHelper.screenSize.X / 8, 0.4f * ViewHelper.screenSize.Y / 6), new Vector2(fifteen.Width, 0f), new Vector2(0.6f));

        }

        public override void Update(GamePadHelper gamePadHelper)
        {
            // Do nothing.
        }
    }
}
