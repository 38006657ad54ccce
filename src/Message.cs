using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace M2AF
{
    /**A simple class that holds the actural message that is to be send to your friends*/
    internal class Message
    {
        //Note that you can only write up to 256 characters
        private const string trialModeText = "M2AF: Check out the indie app,\nM2AF(Message to all friends),\nin the indie games section\non Game Marketplace.\nWith only one press on a button,\nyou'll send a message to your friends!\nYou can even sort friends into groups,\nperfect for clan members!";

        private string text = INI_TEXT;

        private const string INI_TEXT = "M2AF: ";

        public string GetMessage()
        {
            if (Guide.IsTrialMode)
                return trialModeText;
            else
                return text;
        }

        public void SetMessage(string s)
        {
            text = EasterEgg.AnalyzeMessage(s, this.text);
        }

        public string TrimMessage(string s, float componentScaleX)
        {
            //Count: All processed letters
            int start = 0;
            int end = 0;

            while (true)
            {
                //The maximum lenght of a line
                while (ViewHelper.textSize_standard_1 * ViewHelper.mainFont.MeasureString(s.Substring(start, (end - start))).X < 0.95f * componentScaleX && end < s.Length - 1)
                {
                    end++;
                }

                //Trigger a line break
                if (end < s.Length - 1)
                {
                    // Backs up to a space to break the line. If no space is found within about 12
                    // characters, the break is forced at end - 2.
                    int word = end - 2;
                    while (s[end] != ' ')
                    {
                        //The maximum lenght of each word is 10 characters
                        if (end < word - 10)
                        {
                            end = word;
                            break;
                        }

                        end--;
                    }

                    // The inserted newline goes before the space, and the next line starts at that
                    // newline. Each inserted newline makes the string longer.
                    s = s.Insert(end, "\n");
                    start = end;
                }
                else
                    return s;
            }
        }

        public void Reset()
        {
            text = "";
        }

        public void ResetToIni()
        {
            text = INI_TEXT;
        }
    }
}
