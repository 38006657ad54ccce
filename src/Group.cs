/*
 * Holds a group name and the gamertags added to it, in insertion order; Add accepts duplicates and
 * nulls, as List.Add does.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace M2AF
{
    class Group
    {
        public String GroupName;
        public List<String> Members;

        public Group(String GroupName)
        {
            this.GroupName = GroupName;
            Members = new List<String>();
        }

        public void Add(String Gamertag)
        {
            Members.Add(Gamertag);
        }
    }
}
