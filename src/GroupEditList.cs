/*
 * Edits one group's membership as a checkbox list of all friends, with the group's current members
 * marked by Load. GroupList calls UpdateEditlist each frame in its Edit state instead of Update,
 * which does nothing here, and acts on the returned UpdateResult. A toggles marks and X clears
 * them directly, while RB and Y only report a rename or delete request. B writes the marked
 * friends into the Group, which is the same object the matching GroupFriendList lists, and reports
 * that editing is done.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace M2AF
{
    /**Here you can edit a group - rename it, add/remove friends or delete it*/
    internal struct UpdateResult
    {
        /// <summary>
        /// In the shown code each result sets at most one flag; all false means nothing happened
        /// this frame.
        /// </summary>
        public bool goBack;
        public bool rename;
        public bool delete;

        public UpdateResult(bool goBack, bool rename, bool delete)
        {
            this.goBack = goBack;
            this.rename = rename;
            this.delete = delete;
        }
    }

    internal class GroupEditList : DrawableList, IStorageClient
    {
        StatusCollection friends;
        /// <summary>
        /// Shared with the GroupFriendList that GroupList creates for the same group, so members
        /// written here show up there.
        /// </summary>
        Group group;

        public StatusCollection Friends
        {
            get
            {
                return friends;
            }
            set
            {
                // GroupList sets this for a newly created group, replacing the collection with all
                // friends unmarked.
                friends = value;
            }
        }

        /// <summary>
        /// Exposed so GroupList.Draw can draw this list's render target in its Edit state.
        /// </summary>
        public RenderTarget2D RenderTarget
        {
            get
            {
                return renderTarget;
            }
        }

        public GroupEditList(GraphicsDevice device, Group group)
        {
            //Position
            componentPosition = new Vector2(4.2f * ViewHelper.screenSize.X / 8, (2.2f * ViewHelper.screenSize.Y) / 6);
            componentScale = new Vector2(2.8f * ViewHelper.screenSize.X / 8, 2.8f * ViewHelper.screenSize.Y / 6);

            //Background
            background = new DrawableRectangle(Vector2.Zero, componentScale);

            useCheckbox = true;
            
            this.group = group;

            //Textures
            this.device = device;
            renderTarget = new RenderTarget2D(device, (int)componentScale.X - 10, (int)componentScale.Y - 10);

            //Can draw on background
            ViewHelper.backgroundDrawingComponents.Add(this);

            GameHelper.Subscribe(this);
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
            return friends.IsMarked(index);
        }

        public void Load(SaveState saveState)
        {
            Index = 0;
            friends = new StatusCollection(GameHelper.AllFriends, false);
            // Members that are not in AllFriends have no entry and stay unmarked.
            friends.Mark(group.Members, true);
        }

        public void Save(SaveState saveState)
        {

        }

        public override void Update(GamePadHelper gamePadHelper)
        {

        }

        public UpdateResult UpdateEditlist(GamePadHelper gamePadHelper)
        {
            if (gamePadHelper != null)
            {
                Scrolling(gamePadHelper);

                //Toggle status
                if (gamePadHelper.IsButtonDown(Buttons.A))
                {
                    friends.Mark(Index);
                }

                //Unmark all
                if (gamePadHelper.IsButtonDown(Buttons.X))
                {
                    friends.MarkAll(false, null);
                }

                //Rename
                if (gamePadHelper.IsButtonDown(Buttons.RightShoulder))
                {
                    // Rename is checked before delete and save, so if several of these buttons are
                    // down in one frame only the first in this order is reported; marks changed
                    // above still take effect.
                    return new UpdateResult(false, true, false);
                }
                
                //Delete
                if (gamePadHelper.IsButtonDown(Buttons.Y))
                {
                    return new UpdateResult(false, false, true);
                }

                //Save
                if (gamePadHelper.IsButtonDown(Buttons.B))
                {
                    //Save the new group setting
                    group.Members = new List<string>();

                    // Membership is rebuilt from scratch, so former members that were not in
                    // AllFriends are dropped.
                    foreach (string gamer in friends.GetMarkedItems())
                        group.Add(gamer);

                    return new UpdateResult(true, false, false);
                }
            }

            // Skipped on frames that return early above.
            HandleScroll();

            //Nothing pressed
            return new UpdateResult(false, false, false);
        }
    }
}
