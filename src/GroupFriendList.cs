using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace M2AF
{
    /// <summary>
    /// Read-only view of one group's members, shown when the group is opened from GroupList.
    /// </summary>
    internal class GroupFriendList : FriendList
    {
        Group group;
        
        public Group Group
        {
            get
            {
                return group;
            }
        }

        public RenderTarget2D RenderTarget
        {
            get
            {
                return renderTarget;
            }
        }

        public GroupFriendList(GraphicsDevice device, Group group) : base(device)
        {
            this.group = group;
            // Checkboxes are turned off after the base constructor has set them on, so members are
            // listed without marks.
            useCheckbox = false;
        }

        override protected List<string> List()
        {
            return group.Members;
        }

        public void Update(GamePadHelper gamePadHelper, GroupList groupList)
        {
            //Enable input from the user
            if (gamePadHelper != null)
            {
                ScrollingGroupList(gamePadHelper);

                //Exit
                if (gamePadHelper.IsButtonDown(Buttons.B))
                {
                    // Hands input back to the parent list, locked in Main as it was when the group
                    // was opened. GroupList sees this state change straight after the call.
                    groupList.isLocked = true;
                    groupList.CurrentState = GroupList.State.Main;
                }
            }

            HandleScroll();
        }
    }
}
