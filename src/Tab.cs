/*
 * Named page holding a fixed set of components that are drawn together with the same focus and
 * offset. Child holds one more component set from outside; this Draw does not draw it.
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
    class Tab
    {
        string name;
        SpriteFont mainFont;
        List<Component> component = new List<Component>();
        Component child;

        public Component Child { get { return this.child; } set { this.child = value; } }

        public Tab(string name, SpriteFont mainFont, params Component[] comp)
        {
            this.name = name;
            this.mainFont = mainFont;

            // Argument order is the draw order, so later components cover earlier ones.
            foreach (Component c in comp)
                this.component.Add(c);
        }

        public string getName()
        {
            return name;
        }

        public void Draw(SpriteBatch spriteBatch, Component focusedComponent, Vector2 universalOffset)
        {
            // Null entries are allowed and skipped.
            foreach (Component c in component)
                if (c != null)
                    c.Draw(spriteBatch, focusedComponent, universalOffset);
        }
    }
}
