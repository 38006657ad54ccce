/*
 * Interprets text typed into a console-style prompt as mock command-line commands and returns the
 * text to show in its place. AnalyzeMessage walks a single else-if chain in which each help form
 * is tested before its command, so that "color /?" is not parsed as a color code. Commands read
 * and change the groups and the ban list through the App set via Program. COLOR changes the static
 * colors that other components, such as the ban list title, read through GetBackgroundColor and
 * GetForegroundColor.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using System;
namespace M2AF
{
    class EasterEgg
    {
        /// <summary>
        /// Output of "cd banlist"; PRINT only works when this is the text currently shown, which
        /// stands in for the current directory.
        /// </summary>
        const string cdString = "<DIR>.\n<DIR>..\nlist\n1 File(s)\n2 Dir(s)";

        /// <summary>
        /// s is the typed text and oldText the text currently shown. Command words match
        /// case-insensitively, while group names and print's file name are used as typed. TIME
        /// shows milliseconds divided by 10, so 457 ms prints as 45.
        /// </summary>
        public static string AnalyzeMessage(string s, string oldText)
        {
            // Bare "help" lists every command; the "help name" and "name /?" forms are caught by
            // IsHelpCommand in the branches below.
            if (s.ToLower() == "help")
                return "For more information on a specific command, \n  " +
                    "             type HELP command-name\nCD             Displays the name of or changes the current directory.\n" +
                    "COLOR          Sets the default console foreground \n               and background colors.\n" +
                    "DATE           Displays the date.\n" +
                    "DEL            Deletes one or more files.\n" +
                    "DIR            Displays a list of files and subdirectories in a directory.\n" +
                    "EXIT           Quits the game and returns to Game Library.\n" +
                    "HELP           Provides Help information for \n               these awesome easter egg commands.\n" +
                    "PRINT          Prints a text file.\n" +
                    "RENAME         Renames a file or files.\n" +
                    "TIME           Displays the system time.";
            else if (IsHelpCommand(s, "color"))
                return "Sets the default console foreground and background colors.\n\n" +
                    "COLOR [attr]\n\n" +
                    "  attr        Specifies color attribute of console output\n\n" +
                    "Color attributes are specified by TWO hex digits -- the first\n" +
                    "corresponds to the background; the second the foreground.  Each digit\n" +
                    "can be any of the following values:\n\n" +
                    "    0 = Black       8 = Gray      1 = Blue\n" +
                        "      9 = Light Blue      2 = Green       A = Light Green\n" +
                    "    3 = Aqua        B = Light Aqua      4 = Red\n" +
                        "       C = Light Red      5 = Purple      D = Light Purple\n" +
                    "    6 = Yellow      E = Light Yellow      7 = White\n" +
                        "     F = Bright White";
            else if (s.Length >= 8 && s.ToLower().Substring(0, 5) == "color")
            {
                // Characters 6 and 7 follow the five letters of "color" and one separator, so
                // "color 1f" gives "1" and "f".
                var hexCode1 = s[6].ToString().ToLower();
                var hexCode2 = s[7].ToString().ToLower();
                // Identical digits are ignored, since they would give text and background the same
                // color.
                if (hexCode1 != hexCode2)
                {
                    // The previous colors are kept so the change can be undone below.
                    var oldcolor1 = backgroundColor;
                    var oldcolor2 = foregroundColor;
                    // A digit outside 0-9 and a-f leaves that color as it was; "color 1f" sets a
                    // dark blue background and a white foreground.
                    if (hexCode1 == "0")
                        backgroundColor = Color.Black;
                    else if (hexCode1 == "1")
                        backgroundColor = Color.DarkBlue;
                    else if (hexCode1 == "2")
                        backgroundColor = Color.LimeGreen;
                    else if (hexCode1 == "3")
                        backgroundColor = Color.DarkCyan;
                    else if (hexCode1 == "4")
                        backgroundColor = Color.DarkRed;
                    else if (hexCode1 == "5")
                        backgroundColor = Color.DarkOrchid;
                    else if (hexCode1 == "6")
                        backgroundColor = Color.YellowGreen;
                    else if (hexCode1 == "7")
                        backgroundColor = Color.LightGray;
                    else if (hexCode1 == "8")
                        backgroundColor = Color.DarkGray;
                    else if (hexCode1 == "9")
                        backgroundColor = Color.Blue;
                    else if (hexCode1 == "a")
                        backgroundColor = Color.Lime;
                    else if (hexCode1 == "b")
                        backgroundColor = Color.Cyan;
                    else if (hexCode1 == "c")
                        backgroundColor = Color.Red;
                    else if (hexCode1 == "d")
                        backgroundColor = Color.Magenta;
                    else if (hexCode1 == "e")
                        backgroundColor = Color.Yellow;
                    else if (hexCode1 == "f")
                        backgroundColor = Color.White;

                    if (hexCode2 == "0")
                        foregroundColor = Color.Black;
                    else if (hexCode2 == "1")
                        foregroundColor = Color.DarkBlue;
                    else if (hexCode2 == "2")
                        foregroundColor = Color.LimeGreen;
                    else if (hexCode2 == "3")
                        foregroundColor = Color.DarkCyan;
                    else if (hexCode2 == "4")
                        foregroundColor = Color.DarkRed;
                    else if (hexCode2 == "5")
                        foregroundColor = Color.DarkOrchid;
                    else if (hexCode2 == "6")
                        foregroundColor = Color.YellowGreen;
                    else if (hexCode2 == "7")
                        foregroundColor = Color.LightGray;
                    else if (hexCode2 == "8")
                        foregroundColor = Color.DarkGray;
                    else if (hexCode2 == "9")
                        foregroundColor = Color.Blue;
                    else if (hexCode2 == "a")
                        foregroundColor = Color.Lime;
                    else if (hexCode2 == "b")
                        foregroundColor = Color.Cyan;
                    else if (hexCode2 == "c")
                        foregroundColor = Color.Red;
                    else if (hexCode2 == "d")
                        foregroundColor = Color.Magenta;
                    else if (hexCode2 == "e")
                        foregroundColor = Color.Yellow;
                    else if (hexCode2 == "f")
                        foregroundColor = Color.White;

                    // A partial change can still end with equal colors: "color 0z" while the
                    // foreground is black sets a black background and keeps the foreground, so
                    // both are restored.
                    if (foregroundColor == backgroundColor)
                    {
                        backgroundColor = oldcolor1;
                        foregroundColor = oldcolor2;
                    }
                }
                // The command text itself is returned, so the prompt keeps showing it.
                return s;
            }
            else if (IsHelpCommand(s, "dir"))
                return "Displays a list of files and \nsubdirectories in a directory.\n\n" +
                    "DIR [path][filename]\n\n" +
                    "              Specifies directory, and/or files to list.";
            else if (s.ToLower() == "dir")
            {
                // Fixed entries plus one line per group name; the file count is the number of
                // groups and the directory count is always 3.
                var result = "<DIR>.\n<DIR>..\n<DIR>Banlist\n";
                foreach (GroupFriendList groupFriendList in program.component_Groups_groupList.Groups)
                    result += groupFriendList.Group.GroupName + "\n";
                result += program.component_Groups_groupList.Groups.Count + " File(s)\n3 Dir(s)";
                return result;
            }
            else if (IsHelpCommand(s, "print"))
                return "Prints a text file.\n\nPRINT filename";
            else if (oldText == cdString && s.Length > 6 && s.ToLower().Substring(0, 5) == "print")
            {
                var result = "";
                // Only the text after the six-character "print " prefix is compared, and it must
                // be exactly "list"; the marked ban-list names are then returned one per line, and
                // any other name falls through to returning s.
                if (s.Remove(0, 6) == "list")
                {
                    foreach (var item in program.component_Settings_banList.Friends.GetMarkedItems())
                        result += item + "\n";
                    return result;
                }
            }
            else if (IsHelpCommand(s, "cd"))
                return "Displays the name of or changes \nthe current directory.";
            else if (s.ToLower() == "cd banlist")
                return cdString;
            else if (IsHelpCommand(s, "del"))
                return "Deletes file.\n\nDEL names\n" +
                    "  names\n                Specifies a list of one or more files \n" +
                    "                or directories. Split with commas.";
            else if (s.Length >= 4 && s.ToLower().Substring(0, 3) == "del")
            {
                // Strips "del " and splits on commas, so "del a,b" passes the names a and b to
                // RemoveGroup; the success message is shown only for a non-null result.
                var groups = s.Remove(0, 4).Split(',').ToList();
                if (groups.Count > 0)
                {
                    var removeCount = program.component_Groups_groupList.RemoveGroup(groups);
                    if (removeCount != null)
                        return removeCount + " files successfully removed!";
                }
            }
            else if (IsHelpCommand(s, "rename"))
                return "Renames a file or files.\n\nRENAME [drive:][path]filename1 filename2.\n\n" +
                    "Note that you cannot specify \n" +
                    "a new path for your destination file. \n Split with commas.";
            else if (s.Length >= 7 && s.ToLower().Substring(0, 6) == "rename")
            {
                // Expects "rename old,new": exactly two non-empty parts, with the success message
                // only when RenameGroup returns true.
                var groups = s.Remove(0, 7).Split(',');
                if (groups.Length == 2 && groups[0] != "" && groups[1] != "")
                {
                    if (program.component_Groups_groupList.RenameGroup(groups[0], groups[1]))
                        return groups[0] + " successfully renamed to " + groups[1] + "!";
                }
            }
            else if (IsHelpCommand(s, "date"))
                return "Displays the date.";
            else if (s.ToLower() == "date")
                return "The current date is: " + DateTime.Today.Year + "-" + DateTime.Today.Month + "-" + DateTime.Today.Day;
            else if (IsHelpCommand(s, "time"))
                return "Displays the system time.";
            else if (s.ToLower() == "time")
                return "The current time is: " + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second +
                    "," + DateTime.Now.Millisecond / 10;
            else if (IsHelpCommand(s, "exit"))
                return "Quits the game and returns to Game Library.";
            else if (s.ToLower() == "exit")
                program.Exit();

            // Reached for unmatched text, for a print, del or rename that does not succeed, and
            // after an exit request, so the input comes back unchanged.
            return s;
        }

        private static bool IsHelpCommand(string text, string command)
        {
            // Matches "help name" or "name /?" case-insensitively, so "COLOR /?" counts for
            // "color".
            return text.ToLower() == "help " + command || text.ToLower() == command + " /?";
        }

        public delegate Color GetColorDelegate();

        /// <summary>
        /// Must be set through Program before DIR, PRINT, DEL, RENAME or EXIT are used, because
        /// they call into it.
        /// </summary>
        static App program;

        /// <summary>
        /// The console starts with a white background and black text.
        /// </summary>
        static Color backgroundColor = Color.White;
        static Color foregroundColor = Color.Black;


        /// <summary>
        /// Each call returns the current static color, so a COLOR change shows on the next draw
        /// that invokes these delegates.
        /// </summary>
        public static GetColorDelegate GetBackgroundColor = new GetColorDelegate(getBackgroundColor);
        public static GetColorDelegate GetForegroundColor = new GetColorDelegate(getForegroundColor);

        static Color getBackgroundColor()
        {
            return backgroundColor;
        }
        static Color getForegroundColor()
        {
            return foregroundColor;
        }

        public static App Program
        {
            set { program = value; }
        }
    }
}
