/*
 * Shows every friend with a checkbox and lets the player mark recipients, keeping the marks in a
 * StatusCollection that Load rebuilds from GameHelper.AllFriends with nothing marked. Input works
 * in two steps: an A press locks the list and switches to the focused instruction, and after that
 * scrolling and A toggle the friend at Index; B unlocks it again. X clears every mark whether or
 * not the list is locked. Marks are not written out, since Save is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace M2AF
{
    internal class FriendList : DrawableList, IStorageClient
    {
        /// <summary>
        /// Null until Load runs, so List() returns null before then; Update reads friends.Count and
        /// so expects Load to have run first.
        /// </summary>
        protected StatusCollection friends;

        protected ButtonInstruction unfocusedInstruction;
        protected ButtonInstruction focusedInstruction;

        public StatusCollection Friends
        {
            get
            {
                return friends;
            }
        }

        public FriendList(GraphicsDevice device)
        {
            // The button glyph keys are paired by position with the label text.
            unfocusedInstruction = new ButtonInstruction(new string[]{ButtonInstruction.A, ButtonInstruction.X}, new string[]{"Select", "Unmark all"});
            focusedInstruction = new ButtonInstruction(new string[]{ButtonInstruction.A, ButtonInstruction.B, ButtonInstruction.X}, new string[]{"Toggle status", "Done", "Unmark all"}, false);

            //Position
            componentPosition = new Vector2(4.2f * ViewHelper.screenSize.X / 8, (2.2f * ViewHelper.screenSize.Y) / 6);
            // On a 1280x720 screen this gives a 448x336 box at (672, 264); the render target below
            // is 10 pixels smaller in each dimension, 438x326.
            componentScale = new Vector2(2.8f * ViewHelper.screenSize.X / 8, 2.8f * ViewHelper.screenSize.Y / 6);

            //Background
            background = new DrawableRectangle(Vector2.Zero, componentScale);

            useCheckbox = true;

            //Textures
            this.device = device;
            renderTarget = new RenderTarget2D(device, (int)componentScale.X - 10, (int)componentScale.Y - 10);

            //Can draw on background
            ViewHelper.backgroundDrawingComponents.Add(this);

            GameHelper.Subscribe(this);

            Instruction = unfocusedInstruction;
        }

        override protected List<string> List()
        {
            if (friends != null)
                return friends.GetItems();
            else
                return null;
        }

        override protected bool IsMarked(int index)
        {
            return Friends.IsMarked(index);
        }

        /// <summary>
        /// Each load discards earlier marks, and Index goes back to 0 so it stays in range of the
        /// new list.
        /// </summary>
        public void Load(SaveState saveState)
        {
            Index = 0;
            friends = new StatusCollection(GameHelper.AllFriends, false);
        }

        public void Save(SaveState saveState)
        {
        }

        public override void Update(GamePadHelper gamePadHelper)
        {
            if (gamePadHelper != null)
                if (friends.Count != 0)
                {
                    //Enable input from the user
                    if (isLocked)
                    {
                        Scrolling(gamePadHelper);

                        // This is checked before the lock below is set, so the press that first
                        // locks the list does not also toggle a friend.
                        if (gamePadHelper.IsButtonDown(Buttons.A))
                        {
                            //Toggle status
                            friends.Mark(Index);
                        }
                    }

                    //Unmark all
                    if (gamePadHelper.IsButtonDown(Buttons.X))
                    {
                        // This is not gated on isLocked, so X clears marks even while the list is
                        // unlocked.
                        friends.MarkAll(false, null);
                    }

                    //Enable user input
                    if (gamePadHelper.IsButtonDown(Buttons.A))
                    {
                        Instruction = focusedInstruction;
                        isLocked = true;
                    }

                    //Unlock user input
                    if (gamePadHelper.IsButtonDown(Buttons.B))
                    {
                        Instruction = unfocusedInstruction;
                        isLocked = false;
                    }
                }

            // Runs even when there is no pad or no friends.
            HandleScroll();
        }
    }
}
