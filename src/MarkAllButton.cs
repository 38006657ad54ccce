/*
 * Button that, on an A press, marks every friend in the linked friend list.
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

    class MarkAllButton : Button
    {
        FriendList friendlist;

        public MarkAllButton(FriendList friendlist)
            : base(new Vector2(4.2f * ViewHelper.screenSize.X / 8, 1.4f * ViewHelper.screenSize.Y / 6))
        {
            this.friendlist = friendlist;

            // The box is 2.8 eighths of the screen wide and 0.7 sixths high; on a 1280 by 720
            // screen that is 448 by 84.
            Vector2 scale = new Vector2(2.8f * ViewHelper.screenSize.X / 8, 0.7f * ViewHelper.screenSize.Y / 6);

            AddRectangle(Vector2.Zero, scale);
            // Middle alignment at scale / 2 centres the label in the box.
            AddText("Mark all!", scale / 2, Alignment.Middle, ViewHelper.textSize_standard_1);

            Instruction = new ButtonInstruction(new string[] { ButtonInstruction.A }, new string[] { "Mark all" });
        }

        public override void Update(GamePadHelper gamePadHelper)
        {
            if (gamePadHelper != null)
            {
                if (gamePadHelper.IsButtonDown(Buttons.A))
                {
                    if (friendlist != null)
                    {
                        // The ban list's currently marked items are passed along with the request.
                        friendlist.Friends.MarkAll(true, GameHelper.Banlist.Friends.GetMarkedItems());
                    }
                }
            }
        }
    }
}
