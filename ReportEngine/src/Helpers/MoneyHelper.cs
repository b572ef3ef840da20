/*
 * Formats an amount with exactly two decimals in invariant culture, so 3.456 becomes "3.46". Zero
 * gives an empty string unless calculateZeroValue is true, which the extension overload never
 * passes.
 */
using System.Globalization;

namespace ReportEngine.Helpers
{
    static class MoneyHelper
    {
        public static string ToFormattedString(this double value)
        {
            return ToFormattedString(value, false);
        }

        public static string ToFormattedString(double value, bool calculateZeroValue)
        {
            string s = string.Empty;
            if ((value != 0.0) | calculateZeroValue)
            {
                s = value.ToString("F2", CultureInfo.InvariantCulture);
            }
            return s;
        }
    }

}
