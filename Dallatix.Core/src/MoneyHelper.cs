/*
 * Converts money amounts between doubles and invariant-culture text with two decimals. Zero
 * becomes empty text unless the caller asks for it.
 */
using System;
using System.Globalization;
using Vici.Core;

namespace Dallatix.Core
{
    public static class MoneyHelper
    {
        public static string ToFormattedString(double pDouble)
        {
            return ToFormattedString(pDouble, false);
        }

        public static string ToFormattedString(double pDouble, bool pCalculateZeroValue)
        {
            string returnString = string.Empty;

            if (pDouble != 0 || pCalculateZeroValue)
            {
                // "F2" with the invariant culture always writes a dot and two decimals, so 12.5
                // becomes "12.50".
                returnString = pDouble.ToString("F2", CultureInfo.InvariantCulture);
            }

            return returnString;
        }

        public static double FromFormattedString(string pFormattedString)
        {
            double returnDouble = 0;
            // Commas become dots, so "12,50" parses as 12.5. Text that fails to parse leaves 0,
            // because TryParse sets its out value to zero on failure.
            double.TryParse(pFormattedString.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out returnDouble);
            
            return returnDouble;
        }
    }
}
