/*
 * Holds the data saved between sessions: the ban-list names, the groups and whether the selected
 * component is highlighted.
 */
using System.Collections.Generic;

namespace M2AF
{
    class SaveState
    {
        /// <summary>
        /// BanList.Save replaces the ban list as a whole, while groups only grow through AddGroup.
        /// </summary>
        List<string> banlist = new List<string>();
        List<Group> groups = new List<Group>();
        bool hilightSelectedComponent = true;

        public List<string> Banlist
        {
            get { return banlist; }
            set { banlist = value; }
        }

        public List<Group> Groups
        {
            get { return groups; }
        }

        public bool HilightSelectedComponent
        {
            get { return hilightSelectedComponent; }
            set { hilightSelectedComponent = value; }
        }

        public void AddGroup(Group group)
        {
            groups.Add(group);
        }
    }
}
