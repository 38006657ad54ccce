/*
 * Holds the player's groups of friends in three lists, groups, groupEditlists and groupNames,
 * which share one position per group, with Index choosing the current group. A state machine
 * decides what the component shows and which child gets input: Main scrolls the group names, Sub
 * hands input and drawing to the group's GroupFriendList, and Edit hands them to its
 * GroupEditList. Load rebuilds the lists from a SaveState and Save writes the groups back in list
 * order; creating, renaming, deleting or removing groups asks GameHelper for a save. Entering and
 * leaving Sub rewrites the SendMessageButton's text and instruction, so that button must be
 * assigned before the list gets input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;

namespace M2AF
{
    internal class GroupList : DrawableList, IStorageClient
    {
        /// <summary>
        /// Main lists group names, Sub shows the members of the group at Index, and Edit shows that
        /// group's checkbox editor.
        /// </summary>
        public enum State { Main, Edit, Sub };

        /// <summary>
        /// Every add and remove in this class touches all three lists at the same position, so an
        /// index valid for one is valid for all.
        /// </summary>
        List<GroupFriendList> groups;
        List<GroupEditList> groupEditlists;
        List<string> groupNames;

        State currentState;
        /// <summary>
        /// Set through the SendMessageButton property and read only when switching between Main and
        /// Sub.
        /// </summary>
        SendMessageButton sendMessageButton;

        ButtonInstruction Instruction_Unfocused;
        ButtonInstruction Instruction_Focused;
        ButtonInstruction Instruction_Sub;
        ButtonInstruction Instruction_EditGroup;

        public List<GroupFriendList> Groups
        {
            get
            {
                return groups;
            }
        }

        /// <summary>
        /// Null when there are no groups; otherwise it returns the members at Index whatever the
        /// state, so SendMessageButton checks CurrentState itself.
        /// </summary>
        public List<string> GamersInGroup
        {
            get
            {
                if (groups.Count == 0)
                    return null;

                return groups[Index].Group.Members;
            }
        }

        /// <summary>
        /// GroupFriendList sets this back to Main when B is pressed in Sub.
        /// </summary>
        public State CurrentState
        {
            get
            {
                return currentState;
            }
            set
            {
                currentState = value;
            }
        }

        public SendMessageButton SendMessageButton
        {
            set
            {
                sendMessageButton = value;
            }
        }

        public GroupList(GraphicsDevice device)
        {
            groups = new List<GroupFriendList>();
            groupEditlists = new List<GroupEditList>();
            groupNames = new List<string>();
            currentState = State.Main;

            Instruction_Unfocused = new ButtonInstruction(new string[] { ButtonInstruction.A }, new string[] { "Select" });
            Instruction_Focused = new ButtonInstruction(new string[] { ButtonInstruction.A, ButtonInstruction.B, ButtonInstruction.X, ButtonInstruction.Y }, new string[] { "Select group", "Back", "Edit group", "Create new group" }, false);
            Instruction_Sub = new ButtonInstruction(new string[] { ButtonInstruction.B, ButtonInstruction.RS }, new string[] { "Back", "Scroll List" });
            Instruction_EditGroup = new ButtonInstruction(new string[] { ButtonInstruction.A, ButtonInstruction.B, ButtonInstruction.X, ButtonInstruction.Y, ButtonInstruction.RB }, new string[] { "Toggle status", "Done", "Unmark all", "Delete group", "Change name" }, false);

            //Position
            componentPosition = new Vector2(4.2f * ViewHelper.screenSize.X / 8, (2.2f * ViewHelper.screenSize.Y) / 6);
            componentScale = new Vector2(2.8f * ViewHelper.screenSize.X / 8, 2.8f * ViewHelper.screenSize.Y / 6);

            //Background
            background = new DrawableRectangle(Vector2.Zero, componentScale);

            useCheckbox = false;

            //Textures
            this.device = device;
            renderTarget = new RenderTarget2D(device, (int)componentScale.X - 10, (int)componentScale.Y - 10);

            //Can draw on background
            ViewHelper.backgroundDrawingComponents.Add(this);

            GameHelper.Subscribe(this);

            Instruction = Instruction_Unfocused;
        }

        override protected List<string> List()
        {
            return groupNames;
        }

        //Save-/LoadState

        public void Load(SaveState saveState)
        {
            Index = 0;
            currentState = State.Main;
            // The old child lists are taken out of the subscriber and drawing registries before
            // the lists are cleared, so they do not stay registered after the reload.
            foreach (GroupFriendList gfl in groups)
            {
                GameHelper.Desubscribe(gfl);
                ViewHelper.backgroundDrawingComponents.Remove(gfl);
            }
            groups.Clear();

            foreach (GroupEditList gel in groupEditlists)
            {
                GameHelper.Desubscribe(gel);
                ViewHelper.backgroundDrawingComponents.Remove(gel);
            }
            groupEditlists.Clear();

            groupNames.Clear();
            // Each group gets a viewer and an editor built around the same Group object, so edits
            // made in one show in the other.
            foreach (Group g in saveState.Groups)
            {
                groupNames.Add(g.GroupName);
                //Draws the group with its friendlist
                groups.Add(new GroupFriendList(device, g));
                //Draws a checkedbox version of the friendlist to edit group members
                groupEditlists.Add(new GroupEditList(device, g));
            }
        }

        /// <summary>
        /// Groups are written in list order, which is also their Index order.
        /// </summary>
        public void Save(SaveState saveState)
        {
            foreach (GroupFriendList gfl in groups)
                saveState.AddGroup(gfl.Group);
        }

        /// <summary>
        /// Removes every group whose name is in filenames and returns how many were removed, or
        /// null when none matched.
        /// </summary>
        public int? RemoveGroup(List<string> filenames)
        {
            int removedFiles = 0;

            //Delete all selected groups
            for (int i = 0; i < groups.Count; i++)
            {
                if (filenames.Contains(groups[i].Group.GroupName))
                {
                    // groupNames mirrors each group's name, and any earlier group with the same
                    // name also matched and was already removed, so this index equals i.
                    int doomedIndex = groupNames.IndexOf(groups[i].Group.GroupName);
                    // Must run before the RemoveAt calls, because it looks the child lists up by
                    // index.
                    Unregister(doomedIndex);
                    groupNames.RemoveAt(doomedIndex);
                    groupEditlists.RemoveAt(doomedIndex);
                    groups.RemoveAt(doomedIndex);

                    // Keeps Index inside the shorter list: with three groups and Index 2, removing
                    // one leaves a count of 2 and Index becomes 1. Index 0 stays 0 even when no
                    // groups remain.
                    if (Index > 0)
                        if (Index == groups.Count)
                            Index -= 1;

                    // The next group has shifted into position i, so the loop looks at i again.
                    i--;
                    removedFiles++;
                }
            }

            if (removedFiles > 0)
            {
                GameHelper.RequestSave();

                return removedFiles;
            }
            else
                return null;
        }

        /// <summary>
        /// Takes the lists of the group at index out of the subscriber and background-drawing
        /// registries, as Load does, before the group is removed.
        /// </summary>
        private void Unregister(int index)
        {
            GameHelper.Desubscribe(groups[index]);
            ViewHelper.backgroundDrawingComponents.Remove(groups[index]);
            GameHelper.Desubscribe(groupEditlists[index]);
            ViewHelper.backgroundDrawingComponents.Remove(groupEditlists[index]);
        }

        /// <summary>
        /// Renames the first group whose name equals groupname and returns true; returns false when
        /// none matches or newName fails IsValidFilename. An empty newName passes, since
        /// IsValidFilename then has no characters to reject.
        /// </summary>
        public bool RenameGroup(string groupname, string newName)
        {
            foreach (GroupFriendList gfl in groups)
            {
                if (gfl.Group.GroupName == groupname && IsValidFilename(newName))
                {
                    int index = groupNames.IndexOf(groupname);
                    groupNames[index] = newName;
                    groups[index].Group.GroupName = newName;

                    GameHelper.RequestSave();

                    return true;
                }
            }

            return false;
        }

        public override void Update(GamePadHelper gamePadHelper)
        {
            switch (currentState)
            {
                case State.Main:
                    UpdateMainList(gamePadHelper);
                    break;
                case State.Sub:
                    //Update selected group
                    groups[Index].Update(gamePadHelper, this);
                    // The child may set currentState to Main during the call above when B is
                    // pressed, so this check restores the focused Main instruction and the
                    // button's group-selection text in the same frame.
                    if (currentState == State.Main)
                    {
                        Instruction = Instruction_Focused;
                        sendMessageButton.SetText("Select group.");
                        sendMessageButton.Instruction = SendMessageButton.Instruction_SelectGroup;
                    }
                    break;
                case State.Edit:
                    //Update selected editlist
                    UpdateResult ur = groupEditlists[Index].UpdateEditlist(gamePadHelper);

                    // GroupEditList has already written the marked friends into the shared Group,
                    // so only the state change and a save remain.
                    if (ur.goBack)
                    {
                        currentState = State.Main;
                        Instruction = Instruction_Focused;
                        GameHelper.RequestSave();
                    }

                    if (ur.rename)
                    {
                        // The state stays Edit; RenameGroupCallback applies the typed name later,
                        // to whatever group Index points at then.
                        Guide.BeginShowKeyboardInput(gamePadHelper.PlayerIndex, "Edit Name", "Enter the new group name.", groupNames[Index], RenameGroupCallback, null);
                    }

                    if (ur.delete)
                    {
                        // These are the same removal steps as in RemoveGroup, applied only to the
                        // edited group.
                        Unregister(Index);
                        groupNames.RemoveAt(Index);
                        groupEditlists.RemoveAt(Index);
                        groups.RemoveAt(Index);

                        if (Index > 0)
                            if (Index == groups.Count)
                                Index -= 1;

                        currentState = State.Main;
                        Instruction = Instruction_Focused;
                        GameHelper.RequestSave();
                    }
                    break;
            }
        }

        /// <summary>
        /// Uses the same lock scheme as FriendList: A locks, B unlocks, and the commands below work
        /// only while the list is locked.
        /// </summary>
        private void UpdateMainList(GamePadHelper gamePadHelper)
        {
            if (gamePadHelper != null)
            {
                //Enable input from the user
                if (isLocked)
                {
                    Scrolling(gamePadHelper);

                    if (gamePadHelper.IsButtonDown(Buttons.A) && groups.Count > 0)
                    {
                        StopScroll();
                        currentState = State.Sub;
                        isLocked = false;

                        Instruction = Instruction_Sub;
                        sendMessageButton.SetText("Send!");
                        sendMessageButton.Instruction = SendMessageButton.Instruction_Send;

                        // Returning here skips the A handling below, which would otherwise relock
                        // the list and restore the focused instruction in the same frame.
                        return;
                    }
                    if (gamePadHelper.IsButtonDown(Buttons.X) && groups.Count > 0)
                    {
                        StopScroll();
                        // isLocked stays true here, and DrawList passes it on to the edit list.
                        currentState = State.Edit;
                        Instruction = Instruction_EditGroup;

                        return;
                    }
                    // Not gated on groups.Count, so the first group can be created from an empty
                    // list.
                    if (gamePadHelper.IsButtonDown(Buttons.Y))
                    {
                        //Create new group and subscribe it
                        Group g = new Group("New Group");

                        groupNames.Add(g.GroupName);

                        groups.Add(new GroupFriendList(device, g));
                        groupEditlists.Add(new GroupEditList(device, g));

                        // The new group becomes the current one, so the keyboard below and its
                        // callback work on it.
                        Index = groups.Count - 1;
                        // Gives the new editor a collection of all friends, none marked, so it has
                        // something to show without a Load.
                        groupEditlists[Index].Friends = new StatusCollection(GameHelper.AllFriends);
                        
                        //Rename group
                        Guide.BeginShowKeyboardInput(gamePadHelper.PlayerIndex, "New Group", "Enter the new group name.", groupNames[Index], this.RenameGroupCallback, null);
                    }
                }

                //Enable user input
                if (gamePadHelper.IsButtonDown(Buttons.A))
                {
                    Instruction = Instruction_Focused;
                    isLocked = true;
                }

                //Unlock user input
                if (gamePadHelper.IsButtonDown(Buttons.B))
                {
                    Instruction = Instruction_Unfocused;
                    isLocked = false;
                }
            }

            HandleScroll();
        }

        /// <summary>
        /// Input is null when the keyboard is cancelled, and a name is applied only if it is valid,
        /// non-empty and different from the current one. The save is requested in every case, so a
        /// group created with Y is saved as "New Group" even if renaming is cancelled.
        /// </summary>
        private void RenameGroupCallback(IAsyncResult result)
        {
            string input = Guide.EndShowKeyboardInput(result);
            if (input != null)
                if (IsValidFilename(input))
                    if (input != "")
                        if (!input.Equals(groupNames[Index]))
                        {
                            groupNames[Index] = input;
                            groups[Index].Group.GroupName = input;
                        }

            GameHelper.RequestSave();
        }

        /// <summary>
        /// Characters in additionalChar are accepted outright and skip the checks below. Any other
        /// character fails if it is a path or separator character, a Unicode symbol, or missing
        /// from mainFont. For example, "Clan$" passes if the font has its letters, while "A+B"
        /// fails because '+' is a symbol. An empty string passes.
        /// </summary>
        private bool IsValidFilename(string filename)
        {
            char[] invalidPathChars = Path.GetInvalidPathChars();
            //null, \, /, :, *, ?, ", <, > and | cover Invalid Paths too and unidentified symbols.
            char[] additionalChar = { '$', '^', '~', '£', '¤', '¥', '×' };

            foreach (char character in filename)
            {
                if (additionalChar.Contains(character))
                    continue;

                if (invalidPathChars.Contains(character) || 
                    character == Path.AltDirectorySeparatorChar || 
                    character == Path.DirectorySeparatorChar || 
                    character == Path.PathSeparator || 
                    character == Path.VolumeSeparatorChar || 
                    Char.IsSymbol(character) || 
                    !ViewHelper.mainFont.Characters.Contains(character))
                    return false;
            }

            return true;
        }

        public void Reset()
        {
            // Loading an empty state also takes the old per-group lists out of the registries.
            Load(new SaveState());
        }

        /// <summary>
        /// In Edit, the editor is given this list's lock state before drawing, so it shows the same
        /// focus.
        /// </summary>
        public override void DrawList(SpriteBatch spriteBatch, Color color)
        {
            switch (currentState)
            {
                case State.Main:
                    base.DrawList(spriteBatch, color);
                    break;
                case State.Sub:
                    groups[Index].DrawList(spriteBatch, color);
                    break;
                case State.Edit:
                    groupEditlists[Index].isLocked = isLocked;
                    groupEditlists[Index].DrawList(spriteBatch, color);
                    break;
            }
        }

        /// <summary>
        /// Only the active state's render target is drawn, offset 5 pixels into the background;
        /// each target is 10 pixels smaller than the box, which leaves a 5-pixel margin on each
        /// side. For a group named Clan the header reads "Groups&gt;&gt;" in Main,
        /// "Groups&gt;&gt;Clan" in Sub and "Groups&gt;&gt;Clan(Edit)" in Edit, and its origin at
        /// one line height puts it just above the box.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, Component focusedComponent, Vector2 universalOffset)
        {
            background.DrawBackground(spriteBatch, universalOffset + componentPosition);
            switch (currentState)
            {
                case State.Main:
                    spriteBatch.Draw(renderTarget, universalOffset + componentPosition + new Vector2(5), Color.White);
                    break;
                case State.Sub:
                    spriteBatch.Draw(groups[Index].RenderTarget, universalOffset + componentPosition + new Vector2(5), Color.White);
                    break;
                case State.Edit:
                    spriteBatch.Draw(groupEditlists[Index].RenderTarget, universalOffset + componentPosition + new Vector2(5), Color.White);
                    break;
            }
            background.DrawBorder(spriteBatch, universalOffset + componentPosition, ViewHelper.getColor(focusedComponent, this), ViewHelper.getEdgeWidth(focusedComponent, this));
            spriteBatch.DrawString(ViewHelper.mainFont, "Groups>>" + (CurrentState == State.Sub ? groupNames[Index] : "") + (CurrentState == State.Edit ? groupNames[Index] + "(Edit)" : ""), universalOffset + componentPosition + new Vector2(0, -10), EasterEgg.GetForegroundColor(), 0, new Vector2(0, ViewHelper.mainFont.LineSpacing), ViewHelper.textSize_standard_2, SpriteEffects.None, 0);
        }
    }
}
