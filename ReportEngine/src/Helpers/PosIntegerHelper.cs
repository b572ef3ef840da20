/*
 * Formats an integer only when it is positive. Zero and negative values give an empty string
 * unless calculateZeroValue is true, and the extension overload passes false.
 */
namespace ReportEngine.Helpers
{
    static class PosIntegerHelper
    {
        public static string ToFormattedString(this int integer)
        {
            return ToFormattedString(integer, false);
        }

        public static string ToFormattedString(int integer, bool calculateZeroValue)
        {
            string str = string.Empty;
            if ((integer > 0) || calculateZeroValue)
            {
                str = integer.ToString();
            }
            return str;
        }
    }

}
