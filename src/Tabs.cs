/*
 * Shows a row of tab headers and the page of the selected tab, and slides between pages when the
 * player moves left or right. Update changes the selected index and sets TabTransition to 1 or -1;
 * the value then shrinks each update until it is cleared. The two-argument Draw reads that value
 * to offset the headers and to draw the old and new pages side by side. The index arithmetic in
 * Update and Draw assumes exactly four tabs have been added.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace M2AF
{
    class Tabs : Component
    {
        List<Tab> tab = new List<Tab>();

        public Tabs()
        {
            // The headers start an eighth of the screen width in and a sixth of the height down.
            componentPosition = new Vector2(ViewHelper.screenSize.X / 8, ViewHelper.screenSize.Y / 6);

            Instruction = ButtonInstruction.Empty;
        }

        public Tab getTab(int index)
        {
            return tab[index];
        }
        public void addTab(Tab t)
        {
            tab.Add(t);
        }

        private int currentTab = 0;

        /// <summary>
        /// The setter stores the tab's position in the list, as found by IndexOf.
        /// </summary>
        public Tab CurrentTab { get { return tab[currentTab]; } set { currentTab = tab.IndexOf(value); } }
        public int CurrentTabIndex { get { return currentTab; } set { currentTab = value; } }

        public void Reset()
        {
            currentTab = 0;
            tabTransition = null;
        }

        private Nullable<float> tabTransition = null;

        public Nullable<float> TabTransition { get { return tabTransition; } set { tabTransition = value; } }

        Tab fadeInTab, fadeOutTab;

        /// <summary>
        /// Moving down from the tab row goes to the current tab's child.
        /// </summary>
        public override Component getDown()
        {
            return CurrentTab.Child;
        }
        public override void Update(GamePadHelper gamePadHelper)
        {
            if (gamePadHelper != null)
            {
                if (gamePadHelper.IsButtonDown(Buttons.DPadRight) || gamePadHelper.IsButtonDown(Buttons.LeftThumbstickRight))
                {
                    // Right moves to the next tab, wrapping from 3 to 0, and remembers both pages
                    // for the slide. isDoneUpdate stays false until the slide ends. If left is
                    // also pressed, the left branch below runs next and undoes the index change.
                    TabTransition = 1f;
                    fadeOutTab = CurrentTab;
                    CurrentTabIndex += 1;
                    if (CurrentTabIndex > 3)
                        CurrentTabIndex -= 4;
                    fadeInTab = CurrentTab;
                    isDoneUpdate = false;
                }
                if (gamePadHelper.IsButtonDown(Buttons.DPadLeft) || gamePadHelper.IsButtonDown(Buttons.LeftThumbstickLeft))
                {
                    TabTransition = -1f;
                    fadeOutTab = CurrentTab;
                    CurrentTabIndex -= 1;
                    if (CurrentTabIndex < 0)
                        CurrentTabIndex += 4;
                    fadeInTab = CurrentTab;
                    isDoneUpdate = false;
                }
            }
            if (TabTransition != null)
            {
                // Shrinks by a factor of 0.8 per update. Starting from ±1, it falls below 0.0001
                // after 42 updates (0.8^41 ≈ 1.06e-4, 0.8^42 ≈ 8.5e-5), and then the slide ends.
                TabTransition = TabTransition * 0.8f;
                if (Math.Abs((float)TabTransition) < 0.0001f)
                {
                    TabTransition = null;
                    fadeInTab = null;
                    fadeOutTab = null;
                    isDoneUpdate = true;
                }
            }
        }

        /// <summary>
        /// Draws nothing; Tabs is drawn through the two-argument overload.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, Component focusedComponent, Vector2 universalOffset)
        {

        }
        public void Draw(SpriteBatch spriteBatch, Component focusedComponent)
        {
            float x = 0.0f;
            // Headers shift by the transition value times the scaled width of the current tab's
            // name, so they slide back as the value shrinks.
            float padding = ViewHelper.mainFont.MeasureString(CurrentTab.getName()).X;
            for (int i = 0; i < 4; i++)
            {
                // Headers are drawn starting from the current tab, so it is always leftmost. For
                // example, with current tab 2 the order is 2, 3, 0, 1.
                int index = (i + CurrentTabIndex) % 4;
                float textSize = index == CurrentTabIndex ? ViewHelper.textSize_tabPrimary : ViewHelper.textSize_tabSecondary;
                Vector2 textSizeString = ViewHelper.mainFont.MeasureString(getTab(index).getName());
                spriteBatch.DrawString(ViewHelper.mainFont, getTab(index).getName(), componentPosition + new Vector2(x + TabTransition.GetValueOrDefault() * textSize * padding, 0), (index == CurrentTabIndex ? ViewHelper.getColor(focusedComponent, this) : Color.LightGray), 0, textSizeString.Y / 2 * Vector2.UnitY, textSize, SpriteEffects.None, 0);

                x += textSize * textSizeString.X;
            }
            if (TabTransition != null)
            {
                int direction = TabTransition > 0 ? 1 : -1;
                // transitionAmount grows from 0 to 1 as the slide runs. Going right (direction 1)
                // with an amount of 0.2, the new page sits at 1920 - 384 = 1536 and the old one at
                // -384. At an amount of 1 they reach 0 and -1920.
                float transitionAmount = 1 - Math.Abs((float)TabTransition);
                fadeInTab.Draw(spriteBatch, focusedComponent, new Vector2(direction * 1920 + (1920) * -direction * transitionAmount, 0));
                fadeOutTab.Draw(spriteBatch, focusedComponent, new Vector2((1920) * -direction * transitionAmount, 0));
            }
            else
                CurrentTab.Draw(spriteBatch, focusedComponent, Vector2.Zero);
        }
    }
}
