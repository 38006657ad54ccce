/*
 * Shows every friend in a scrollable checkbox list where the player marks names to ban, and keeps
 * the marked set in the save state. Load rebuilds the collection from GameHelper.AllFriends and
 * re-marks the saved names, and Save writes the marked names back. Update works in two modes: A
 * focuses the list, after which scrolling, A and X act on the entries, and B leaves focus and asks
 * GameHelper for a save.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace M2AF
{
    class BanList : DrawableList, IStorageClient
    {
        StatusCollection friends;

        public StatusCollection Friends
        {
            get { return friends; }
        }

        ButtonInstruction unfocusedInstruction = new ButtonInstruction(new string[]{ ButtonInstruction.A }, new string[]{ "Select" });
        ButtonInstruction focusedInstruction = new ButtonInstruction(new string[] { ButtonInstruction.A, ButtonInstruction.B, ButtonInstruction.X },
            new string[] { "Toggle status", "Done", "Unmark all" }, false);

        public BanList(GraphicsDevice device)
        {
            // Layout is given in screen fractions; on a 1280x720 screen the list sits at (160,
            // 192) and measures 448x408.
            componentPosition = new Vector2(1 * ViewHelper.screenSize.X / 8, 1.6f * ViewHelper.screenSize.Y / 6);
            componentScale = new Vector2(2.8f * ViewHelper.screenSize.X / 8, 3.4f * ViewHelper.screenSize.Y / 6);
            background = new DrawableRectangle(Vector2.Zero, this.componentScale);
            this.useCheckbox = true;
            this.device = device;
            // The off-screen target is 10 pixels smaller than the component in each direction, so
            // 438x398 in the example above.
            renderTarget = new RenderTarget2D(device, (int)componentScale.X - 10, (int)componentScale.Y - 10);
            ViewHelper.backgroundDrawingComponents.Add(this);

            GameHelper.Subscribe(this);
            Instruction = unfocusedInstruction;
        }

        protected override List<string> List()
        {
            // friends stays null until Load runs, so before the first load there is no list to
            // show.
            if (friends != null) return friends.GetItems();
            return null;
        }

        protected override bool IsMarked(int index)
        {
            return Friends.IsMarked(index);
        }

        protected override int NumDisplayedFriends()
        {
            return 11;
        }

        public void Load(SaveState saveState)
        {
            // The cursor goes back to the top entry on every load.
            Index = 0;
            friends = new StatusCollection(GameHelper.AllFriends, false);
            // Names from the saved ban list are marked on the fresh collection built from all
            // friends.
            friends.Mark(saveState.Banlist, true);
        }

        public void Save(SaveState saveState)
        {
            saveState.Banlist = friends.GetMarkedItems();
        }

        public override void Update(GamePadHelper gamePadHelper)
        {
            if (gamePadHelper != null)
            {
                // This block is checked before the A handler below sets isLocked, so the press
                // that focuses the list does not also mark the entry under the cursor.
                if (isLocked)
                {
                    Scrolling(gamePadHelper);

                    if (gamePadHelper.IsButtonDown(Buttons.A))
                        friends.Mark(Index);

                    if (gamePadHelper.IsButtonDown(Buttons.X))
                        friends.MarkAll(false, null);
                }

                if (gamePadHelper.IsButtonDown(Buttons.A))
                {
                    Instruction = focusedInstruction;
                    isLocked = true;
                }

                // B is handled last, so if A and B arrive in the same update the list ends
                // unfocused; leaving focus also requests a save.
                if (gamePadHelper.IsButtonDown(Buttons.B))
                {
                    Instruction = unfocusedInstruction;
                    isLocked = false;
                    GameHelper.RequestSave();
                }
            }
            // Scroll handling runs even when no gamepad helper is passed.
            HandleScroll();
        }

        public override void Draw(SpriteBatch spriteBatch, Component focusedComponent, Vector2 universalOffset)
        {
            base.Draw(spriteBatch, focusedComponent, universalOffset);
            // The title's origin is the bottom of one text line and it is placed 10 pixels above
            // the component, so it sits just above the box, in the easter-egg foreground color.
            spriteBatch.DrawString(ViewHelper.mainFont, "Banlist",
                universalOffset + componentPosition + new Vector2(0, -10), EasterEgg.GetForegroundColor(), 0,
                new Vector2(0, ViewHelper.mainFont.LineSpacing), ViewHelper.textSize_standard_2, SpriteEffects.None, 0);
        }
    }
}
