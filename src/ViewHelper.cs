/*
 * Holds the drawing settings shared by all components, such as fonts, screen size and text scales.
 * It also works out a component's color and border width from whether that component has focus.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System;

namespace M2AF
{
    class ViewHelper
    {
        public const int defaultEdgeWidth = 5;
        public static float backgroundScroll = (float)new Random().NextDouble();
        public static SpriteFont mainFont, controllerSpriteFont;
        public static Vector2 screenSize;
        public static float textSize_background, textSize_tabPrimary, textSize_tabSecondary, textSize_standard_1, textSize_standard_2;
        public static Texture2D blankTexture;
        public static List<DrawableList> backgroundDrawingComponents = new List<DrawableList>();

        public static Color getColor(Component focusedComponent, Component component)
        {
            // An unfocused component blends the foreground color halfway toward white when that
            // color is dark (RGB vector length below 0.5), and halfway toward black otherwise. For
            // example, a black foreground gives mid gray.
            return focusedComponent == component ? EasterEgg.GetForegroundColor() : Color.Lerp(EasterEgg.GetForegroundColor(), EasterEgg.GetForegroundColor().ToVector3().Length() < 0.5f ? Color.White : Color.Black, 0.5f);
        }
        public static int getEdgeWidth(Component focusedComponent, Component component)
        {
            // With highlighting on, the focused component's border is 7 +
            // 2·sin(750·backgroundScroll), which gives 5 to 9 after truncation. Otherwise the
            // border is 5.
            return focusedComponent == component && GameHelper.HilightCheckbox.IsChecked ? (int)(defaultEdgeWidth + 2 + 2 * Math.Sin(750 * backgroundScroll)) : defaultEdgeWidth;
        }
    }
}
