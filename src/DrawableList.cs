/*
 * Scrollable text list that renders its rows into an off-screen render target, then composites
 * that target inside a bordered background. Input calls Scrolling or ScrollingGroupList to set a
 * velocity or a snap target. HandleScroll then advances scrollPosition with damping, a bounce at
 * the ends and snapping, and DrawList redraws the target. All three share scrollPosition,
 * scrollVelocity and scrollSnap, and DrawList runs before Draw so the composited image is current.
 * Subclasses supply the rows, the visible count, device, renderTarget, background and optional
 * checkbox marks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace M2AF
{
    abstract class DrawableList : Component
    {
        protected GraphicsDevice device;
        protected RenderTarget2D renderTarget;
        protected DrawableRectangle background;
        protected bool useCheckbox = false;

        /// <summary>
        /// Row height in pixels: the scaled line spacing plus a 10-unit gap.
        /// </summary>
        float oneStep = ViewHelper.textSize_standard_2 * ViewHelper.mainFont.LineSpacing + 10;

        /// <summary>
        /// Fractional row index: the integer part is the top row and the fraction drives the
        /// sub-row offset.
        /// </summary>
        float scrollPosition = 0;
        float scrollVelocity = 0f;
        /// <summary>
        /// The row to stop at, set by the D-pad; it is null during free stick scrolling.
        /// </summary>
        float? scrollSnap = null;

        protected abstract List<string> List();
        protected int Index
        {
            get { return (int)scrollPosition; }
            set { scrollPosition = value; }
        }

        protected void StopScroll()
        {
            scrollVelocity = 0;
            scrollSnap = null;
        }

        public void ResetScrolling()
        {
            scrollPosition = scrollVelocity = 0;
        }

        protected virtual int NumDisplayedFriends()
        {
            return 9;
        }

        protected virtual bool IsMarked(int index)
        {
            return false;
        }

        /// <summary>
        /// Pushing the stick up gives a negative velocity, which moves toward row 0. A stick value
        /// of 0.15 gives 0.03, under the 0.04 cutoff, so small tilts stop the list. Larger tilts
        /// clear isDoneUpdate until HandleScroll sees the motion settle.
        /// </summary>
        public void Scrolling(GamePadHelper gamePadHelper)
        {
            if (gamePadHelper.LeftStickY() != 0)
            {
                scrollVelocity = 0.2f * -gamePadHelper.LeftStickY();
                
                if(Math.Abs(scrollVelocity) < 0.04f)
                    scrollVelocity = 0;
                else
                    isDoneUpdate = false;
            }

            // D-pad snapping needs at least one row; the stick branch above still runs on an empty
            // list.
            if (List().Count == 0)
                return;

            if (gamePadHelper.IsButtonDown(Buttons.DPadDown))
            {
                // Snaps one row below the current position, capped at the last row. From 2.0 the
                // target is 3.0, but with only 3 rows it stays at 2.
                scrollSnap = scrollPosition + 1;

                if (scrollSnap > List().Count - 1)
                    scrollSnap = List().Count - 1;
                scrollVelocity = 0.2f;
            }
            else if (gamePadHelper.IsButtonDown(Buttons.DPadUp))
            {
                // The target is clamped to row 0.
                scrollSnap = scrollPosition - 1;

                if (scrollSnap < 0)
                    scrollSnap = 0;
                    
                scrollVelocity = -0.2f;
            }
        }

        // This was added because some components displays a group list where scroll snap is unwanted.
        public void ScrollingGroupList(GamePadHelper gamePadHelper)
        {
            // Uses the same scaling and 0.04 cutoff as Scrolling, but reads the right stick and
            // has no D-pad handling.
            if (gamePadHelper.RightStickY() != 0)
            {
                scrollVelocity = 0.2f * -gamePadHelper.RightStickY();

                if (Math.Abs(scrollVelocity) < 0.04f)
                    scrollVelocity = 0;
                else
                    isDoneUpdate = false;
            }
        }

        /// <summary>
        /// Called once per frame. Velocity keeps 99.5% on each call, so a D-pad speed of 0.2 covers
        /// one row in six calls (0.199 + 0.198 + … passes 1 on the sixth).
        /// </summary>
        public void HandleScroll()
        {
            scrollVelocity *= 0.995f;

            scrollPosition += scrollVelocity;

            // Below 0.01 rows per call the motion ends and the component reports it is done
            // updating.
            if (Math.Abs(scrollVelocity) < 0.01f)
            {
                scrollVelocity = 0;
                isDoneUpdate = true;
            }
            
            // Hitting either end clamps the position and reverses the velocity at 80%, giving a
            // bounce. With 5 rows, a position of 5.2 becomes 4.99 and a velocity of 0.1 becomes
            // -0.08.
            if (scrollPosition < 0)
            {
                scrollPosition = 0f;
                scrollVelocity *= -0.8f;
            }
            else if (scrollPosition > List().Count)
            {
                scrollPosition = List().Count - 0.01f;
                scrollVelocity *= -0.8f;
            }

            // A snap is reached once the position passes the target in the direction of travel.
            // The position is then pinned to the exact row and motion stops, so D-pad moves land
            // on whole rows.
            if (scrollSnap != null && ((scrollVelocity < 0 && scrollPosition < scrollSnap.Value) || (scrollVelocity > 0 && scrollPosition > scrollSnap.Value)))
            {
                scrollPosition = scrollSnap.Value;
                scrollSnap = null;
                scrollVelocity = 0;
            }
        }

        public virtual void DrawList(SpriteBatch spriteBatch, Color color)
        {
            // Rows are drawn into renderTarget after clearing it to the background colour. Both
            // exit paths end the batch and restore the default target.
            device.SetRenderTarget(renderTarget);
            device.Clear(EasterEgg.GetBackgroundColor());

            spriteBatch.Begin();
            {
                if (List() != null)
                {
                    // i = -1 is the partly visible row above Index.
                    for (int i = -1; i < NumDisplayedFriends(); i++)
                    {
                        // At scrollPosition 3.25, Index is 3. Then i = -1 puts row 2 at -0.25
                        // steps and i = 0 puts row 3 at 0.75 steps, so rows slide up smoothly as
                        // the fraction grows.
                        float offset;

                        //If at top of list, go down by a single step, else go down by a fraction of the offset (portion of an element that has been moved when moving y steps).
                        if(Index == 0)
                        {
                            // At the top, i is bumped from -1 to 0, which avoids reading index -1.
                            // Positions between 0 and 1 are drawn without a fractional shift.
                            if(i < 0)
                                i = 0;

                            offset = i * oneStep;
                        }
                        else
                            offset = (-scrollPosition % 1 + (i + 1)) * oneStep;

                        // Stops at the end of the list, ending the batch and restoring the default
                        // target before returning, just as the normal exit does. An empty list
                        // returns here on the first row.
                        if (Index + (i) == List().Count)
                        {
                            spriteBatch.End();
                            device.SetRenderTarget(null);
                            return;
                        }

                        if (isLocked && i == 0)
                        {
                            // While the list is locked, a gold bar one row high is centred on the
                            // Index row's text line at 40 + offset.
                            spriteBatch.Draw(ViewHelper.blankTexture, new Rectangle(0, 40 + (int)offset - (int)oneStep / 2, renderTarget.Width, (int)oneStep), Color.Gold);
                        }

                        // An origin of half the line spacing vertically centres each row on 40 +
                        // offset, 30 units from the left.
                        spriteBatch.DrawString(ViewHelper.mainFont, List()[Index + (i)], new Vector2(30f, 40 + offset),
                            EasterEgg.GetForegroundColor(),
                            0, Vector2.UnitY * ViewHelper.mainFont.LineSpacing / 2, ViewHelper.textSize_standard_2, SpriteEffects.None, 0);

                        
                        if (useCheckbox)
                        {
                            // The checkbox sits two checkbox widths in from the background's right
                            // edge, and IsMarked is asked about the row's absolute index.
                            Checkbox.GetInstance().Draw(spriteBatch, new Vector2(background.GetScale().X - 2 * Checkbox.GetInstance().GetScale().X, 40 + offset - Checkbox.GetInstance().GetScale().Y / 2),
                            color, IsMarked(Index + (i)));
                        }
                    }
                }
            }
            spriteBatch.End();
            device.SetRenderTarget(null);
        }

        public override void Draw(SpriteBatch spriteBatch, Component focusedComponent, Vector2 universalOffset)
        {
            // Draws the background first, then the list image inset by 5 units, then the border on
            // top so rows cannot cover it.
            background.DrawBackground(spriteBatch, universalOffset + componentPosition);
            spriteBatch.Draw(renderTarget, universalOffset + componentPosition + new Vector2(5), Color.White);
            background.DrawBorder(spriteBatch, universalOffset + componentPosition, ViewHelper.getColor(focusedComponent, this), ViewHelper.getEdgeWidth(focusedComponent, this));
        }
    }
}
