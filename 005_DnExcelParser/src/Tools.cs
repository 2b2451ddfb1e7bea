/*
 * Static helpers that turn Excel column letters into numbers, parse integer cell text with a
 * logged warning on bad input, and map the two-character sequence backslash-n to and from a real
 * newline.
 */
using System;
using System.Windows.Forms;
using AddInComponent;
using DnExcelParser.Properties;
using Pass.AddIn.Core;

namespace DnExcelParser
{
    internal class Tools
    {
        /// <summary>
        /// Reads the letters right to left as base 26 with digits 1 to 26, so A gives 1, Z gives 26
        /// and AB gives 2 + 1*26 = 28; any character below '@' returns 0 at once, and an empty
        /// string gives 0.
        /// </summary>
        public static int ConvertExcelColumnToInt(string column)
        {
            int number = 0;
            string col = column.ToUpper();
            for (int i = col.Length - 1; i >= 0; i--)
            {
                char c = col[i];
                int current = c - 'A' + 1;
                if (current < 0)
                {
                    return 0;
                }
                number += current * (int)Math.Pow(26, col.Length - (i + 1));
            }
            return number;
        }

        public static bool IsValidExcelColumn(string column, bool emptyallowed)
        {
            // allow empty strings?
            if (emptyallowed && column.Length == 0) return true;

            // Empty input that is not allowed fails here because it converts to 0, and more than
            // three letters also fails; either failure shows a message box before returning false.
            if (ConvertExcelColumnToInt(column) < 1 || column.Length > 3)
            {
                MessageBox.Show(string.Format(Resources.NoValidExcelColumn, column), Resources.ErrorTitle);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Empty text counts as 0 without logging; text that Convert.ToInt32 cannot parse is logged
        /// as a warning naming the cell and also yields 0, while an out-of-range number throws
        /// OverflowException, which is not caught here.
        /// </summary>
        public static int ConvertToInt(string str, string cell)
        {
            if (str.Length == 0)
            {
                return 0;
            }

            int i = 0;
            try
            {
                i = Convert.ToInt32(str);
            }
            catch (FormatException)
            {
                StaticApplicationTools.WriteLog(string.Format
                    (Resources.InvalidNumberInCell, str, cell), ATLogType.Warning);
            }
            return i;
        }

        public static string MapLineBreaks(string str)
        {
            str = str.Replace("\\n", "\n");
            return str;
        }

        public static string UnmapLineBreaks(string str, int numbreaks)
        {
            str = str.Replace("\n", "\\n");
            return str;
        }
    }
}
