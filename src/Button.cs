/*
 * Base for static, non-scrolling widgets built from three lists of parts: images, text labels and
 * outlined rectangles. Subclasses fill these lists through the Add methods, usually in their
 * constructor. Draw walks the lists each frame in a fixed order (images, then rectangles, then
 * text), so text always lies on top. Each part stores a position relative to componentPosition,
 * and that position is shifted by the universalOffset passed to Draw, so moving the component
 * moves all its parts. Reset swaps in empty lists so the parts can be rebuilt.
 */
using System.Collections.Generic;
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

    abstract class Button : Component
    {
        /// <summary>
        /// Parts are drawn in insertion order within each list, so later entries cover earlier
        /// ones.
        /// </summary>
        protected List<Image> texture = new List<Image>();
        protected List<Text> text = new List<Text>();
        protected List<DrawableRectangle> rect = new List<DrawableRectangle>();

        public bool isAvailable = true;

        protected Button(Vector2 componentPosition)
        {
            this.componentPosition = componentPosition;
        }

        #region Functions
        /// <summary>
        /// The shorter overloads fill in defaults: a top-left origin, unit scale and a white tint,
        /// which leaves the texture's colours unchanged.
        /// </summary>
        public void AddImage(Texture2D texture, Vector2 position)
        {
            AddImage(texture, position, Vector2.Zero, Vector2.One);
        }

        public void AddImage(Texture2D texture, Vector2 position, Vector2 origin)
        {
            AddImage(texture, position, origin, Vector2.One, Color.White);
        }

        public void AddImage(Texture2D texture, Vector2 position, Vector2 origin, Vector2 scale)
        {
            AddImage(texture, position, origin, scale, Color.White);
        }

        public void AddImage(Texture2D texture, Vector2 position, Vector2 origin, Vector2 scale, Color tint)
        {
            this.texture.Add(new Image(texture, position, origin, scale, tint));
        }

        /// <summary>
        /// When useBackgroundColor is true the image is tinted with the current background colour
        /// instead of the tint, so it follows colour changes.
        /// </summary>
        public void AddImage(Texture2D texture, Vector2 position, Vector2 origin, Vector2 scale, bool useBackgroundColor)
        {
            this.texture.Add(new Image(texture, position, origin, scale, useBackgroundColor));
        }

        /// <summary>
        /// Text added without a colour keeps color null, and Draw resolves that to the current
        /// foreground colour each frame.
        /// </summary>
        public void AddText(string text, Vector2 position, Alignment alignment, float scale)
        {
            this.text.Add(new Text(text, position, alignment, scale));
        }

        public void AddText(string text, Vector2 position, Alignment alignment, float scale, Color color)
        {
            this.text.Add(new Text(text, position, alignment, scale, color));
        }

        /// <summary>
        /// Replaces the first label added; the list indexer throws ArgumentOutOfRangeException if
        /// no text has been added yet.
        /// </summary>
        public void SetText(string s)
        {
            text[0].text = s;
        }

        /// <summary>
        /// Places the rectangle at the component's own origin; scale is its width and height.
        /// </summary>
        public void AddRectangle(Vector2 scale)
        {
            AddRectangle(Vector2.Zero, scale);
        }

        public void AddRectangle(Vector2 position, Vector2 scale)
        {
            this.rect.Add(new DrawableRectangle(position, scale));
        }

        /// <summary>
        /// Assigns new lists rather than clearing the old ones; overrides call this to drop every
        /// part.
        /// </summary>
        public virtual void Reset()
        {
            texture = new List<Image>();
            text = new List<Text>();
            rect = new List<DrawableRectangle>();
        }
        #endregion

        public override void Draw(SpriteBatch spriteBatch, Component focusedComponent, Vector2 universalOffset)
        {
            for (int i = 0; i < texture.Count; i++)
            {
                // The colour is chosen on each frame, so an image flagged to follow the background
                // changes with it without being added again.
                spriteBatch.Draw(texture[i].texture, universalOffset + componentPosition + texture[i].position, null, texture[i].useBackgroundColor ? EasterEgg.GetBackgroundColor() : texture[i].tint, 0f, texture[i].origin, texture[i].scale,
                    SpriteEffects.None, 0f);
            }

            for (int i = 0; i < rect.Count; i++)
            {
                // ViewHelper picks the outline colour and width from the focused component and
                // this one, so the border shows focus.
                rect[i].Draw(spriteBatch, universalOffset + componentPosition, ViewHelper.getColor(focusedComponent, this), ViewHelper.getEdgeWidth(focusedComponent, this));
            }

            for (int i = 0; i < text.Count; i++)
            {
                // The default offset is half the measured size. The Y half is kept for every
                // alignment, so position marks the label's vertical centre.
                Vector2 offset = ViewHelper.mainFont.MeasureString(text[i].text) / 2;

                // Only X depends on alignment. For a label measuring 200 by 40 in font units, Left
                // gives origin (0, 20), Middle gives (100, 20) and Right gives (200, 20). Position
                // is therefore the left end, centre or right end of the line, and the scale is
                // applied around that origin.
                switch (text[i].alignment)
                {
                    case Alignment.Left:
                        offset.X = 0;
                        break;
                    case Alignment.Middle:
                        offset.X = ViewHelper.mainFont.MeasureString(text[i].text).X / 2;
                        break;
                    case Alignment.Right:
                        offset.X = ViewHelper.mainFont.MeasureString(text[i].text).X;
                        break;
                }

                // A null colour falls back to the foreground colour at draw time.
                spriteBatch.DrawString(ViewHelper.mainFont, text[i].text, universalOffset + componentPosition + text[i].position, text[i].color ?? EasterEgg.GetForegroundColor(),
                    0, offset, text[i].scale, SpriteEffects.None, 0);
            }
        }


        /// <summary>
        /// One texture placement. While useBackgroundColor is set, Draw ignores tint, which this
        /// constructor leaves white.
        /// </summary>
        protected class Image
        {
            public Texture2D texture;
            public Vector2 position;
            public Vector2 origin;
            public Vector2 scale;
            public Color tint;
            public bool useBackgroundColor = false;

            public Image(Texture2D texture, Vector2 position, Vector2 origin, Vector2 scale, Color tint)
            {
                this.texture = texture;
                this.position = position;
                this.origin = origin;
                this.scale = scale;
                this.tint = tint;
            }

            public Image(Texture2D texture, Vector2 position, Vector2 origin, Vector2 scale, bool useBackgroundColor)
            {
                this.texture = texture;
                this.position = position;
                this.origin = origin;
                this.scale = scale;
                this.tint = Color.White;
                this.useBackgroundColor = useBackgroundColor;
            }
        }

        /// <summary>
        /// One label; a null color means it follows the foreground colour.
        /// </summary>
        protected class Text
        {
            public string text;
            public Vector2 position;
            public Alignment alignment;
            public float scale;
            public Color? color;

            public Text(string text, Vector2 position, Alignment alignment, float scale)
                : this(text, position, alignment, scale, null)
            {
                
            }

            public Text(string text, Vector2 position, Alignment alignment, float scale, Color? color)
            {
                this.text = text;
                this.position = position;
                this.alignment = alignment;
                this.scale = scale;

                if(color.HasValue)
                    this.color = color.Value;
            }
        }
    }
}
