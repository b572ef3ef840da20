using System;
using System.Text;

namespace Dallatix.Core.Utilities
{
    internal class VisualBasicHelper
    {
        /// <summary>
        /// Converts an int ANSI value to a char.
        /// </summary>
        /// <param name="intByte">The int value to convert</param>
        /// <returns>The converted char</returns>
        public static string Chr(int intByte)
        {
            // Zero is accepted; only values outside 0 to 255 throw, since each must fit in one
            // byte.
            if (intByte < 0 || intByte > 255)
            {
                throw new ArgumentOutOfRangeException("intByte", intByte, "Must be between 1 and 255.");
            }
            else
            {
                byte[] b = new byte[] { (byte)intByte };
                // Decodes through code page 1252, so Chr(65) returns "A"; the result is always a
                // one-character string.
                return Encoding.GetEncoding(1252).GetString(b);
            }
        }

        /// <summary>
        /// Returns the Integer representing the character code corresponding to the character.
        /// </summary>
        /// <param name="pChar">Character.</param>
        public static int Asc(char pChar)
        {
            char[] charArr = new char[] { pChar };
            byte[] array = Encoding.GetEncoding(1252).GetBytes(charArr);
            return (int)array[0];
        }

        /// <summary>
        /// Returns the Integer representing the character code corresponding to the character.
        /// </summary>
        /// <param name="strChar">Character.</param>
        public static int Asc(string strChar)
        {
            // Only the first character is used; an empty string throws.
            return Asc(strChar.ToCharArray()[0]);
        }

        /// <summary>
        /// Determine if a string is Numeric
        /// Methods Checked:
        /// Double.TryParse
        /// </summary>
        /// <param name="testVar">String to Test</param>
        /// <returns>Returns true if string is numeric</returns>
        public static bool IsNumeric(string testVar)
        {
            double result;
            // Parsing follows the current culture, and null or empty input returns false.
            return double.TryParse(testVar, out result);
        }
    }
}
