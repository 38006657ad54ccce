/*
 * A button that, on A, opens the system message composer with the Textfield's text and a list of
 * recipients. The constructor used chooses where the recipients come from: the marked friends of a
 * FriendList, or the members of the current group of a GroupList.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace M2AF
{
    internal class SendMessageButton : Button
    {
        Textfield message;
        FriendList friendlist;
        GroupList grouplist;

        /// <summary>
        /// Shared by all instances; GroupList switches the button between these two when entering
        /// and leaving its Sub state.
        /// </summary>
        public static ButtonInstruction Instruction_Send = new ButtonInstruction(new string[] { ButtonInstruction.A }, new string[] { "Send!" }), Instruction_SelectGroup = new ButtonInstruction(new string[] { ButtonInstruction.A }, new string[] { "Select group." });

        /// <summary>
        /// On a 1280x720 screen the button sits at (160, 516) and measures 480x120, with its label
        /// centred at half that size.
        /// </summary>
        public SendMessageButton(Textfield message, FriendList friendlist) : base(new Vector2(1 * ViewHelper.screenSize.X / 8, (4.3f * ViewHelper.screenSize.Y) / 6))
        {
            this.message = message;
            this.friendlist = friendlist;

            Vector2 scale = new Vector2(3 * ViewHelper.screenSize.X / 8, 0.7f * ViewHelper.screenSize.Y / 6);

            AddRectangle(Vector2.Zero, scale);
            AddText("Send!", scale / 2, Alignment.Middle, ViewHelper.textSize_standard_1);

            Instruction = Instruction_Send;
        }

        public SendMessageButton(Textfield message, GroupList grouplist): base(new Vector2(1 * ViewHelper.screenSize.X / 8, (4.3f * ViewHelper.screenSize.Y) / 6))
        {
            this.message = message;
            this.grouplist = grouplist;

            Vector2 scale = new Vector2(3 * ViewHelper.screenSize.X / 8, 0.7f * ViewHelper.screenSize.Y / 6);

            AddRectangle(Vector2.Zero, scale);
            AddText("Select group.", scale / 2, Alignment.Middle, ViewHelper.textSize_standard_1);

            Instruction = Instruction_SelectGroup;
        }

        /// <summary>
        /// friendlist is non-null only after the first constructor, so it picks the mode; in group
        /// mode nothing is sent unless the group list is in Sub and has groups.
        /// </summary>
        public override void Update(GamePadHelper gamePadHelper)
        {
            if (gamePadHelper != null)
            {
                if (gamePadHelper.IsButtonDown(Buttons.A))
                {
                    if (friendlist != null)
                    {
                        Guide.ShowComposeMessage(gamePadHelper.PlayerIndex, message.GetText(), GameHelper.ToGamers(friendlist.Friends.GetMarkedItems()));
                    }
                    else if (grouplist.GamersInGroup != null && grouplist.CurrentState == GroupList.State.Sub)
                    {
                        Guide.ShowComposeMessage(gamePadHelper.PlayerIndex, message.GetText(), GameHelper.ToGamers(grouplist.GamersInGroup));
                    }
                }
            }
        }
    }
}
