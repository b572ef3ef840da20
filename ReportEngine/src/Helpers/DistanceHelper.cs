/*
 * Formats a distance as text by scaling the input with a fixed factor chosen by unit code,
 * optionally appending that code in lower case. A zero value gives an empty string unless the
 * caller asks for it. The int overload applies the same blank-zero rule without any scaling.
 */
using System;
using ReportEngine;

namespace ReportEngine.Helpers
{
    static class DistanceHelper
    {
        /// <summary>
        /// The extension form passes calculateZeroValue as false, so a distance of 0 always comes
        /// back as an empty string.
        /// </summary>
        public static string ToFormattedString(this double value, bool displayUnits, string distanceUnits)
        {
            return ToFormattedString(value, displayUnits, distanceUnits, false);
        }

        public static string ToFormattedString(double value, bool displayUnits, string distanceUnits, bool calculateZeroValue)
        {
            string s = string.Empty;
            if ((value != 0) | calculateZeroValue)
            {
                // The match is exact and case-sensitive. "MI" and "SM" share one factor, and any
                // other code, null included, takes the default and is printed unscaled. Example:
                // 10 with "KM" gives "18.52", and "18.52 km" when displayUnits is true.
                switch (distanceUnits)
                {
                    case "KM":
                        // No format provider is passed, so the decimal separator follows the
                        // current culture.
                        s = (value * 1.852).ToString("F2");
                        break;
                    case "CM":
                        s = (value * 185200).ToString("F0");
                        break;
                    case "MI":
                    case "SM":
                        s = (value * 1.1516).ToString("F2");
                        break;
                    case "EC":
                        s = (value / 21623.43696).ToString("F4");
                        break;
                    case "IN":
                        s = (value * 72960).ToString("F0");
                        break;
                    case "EM":
                        s = (value / 207287.2525).ToString("F4");
                        break;
                    case "LS":
                        s = (value / 161759.2914).ToString("F4");
                        break;
                    case "LY":
                        s = (value / 5.129385203E+12).ToString("F11");
                        break;
                    default:
                        s = value.ToString("F2");
                        break;
                }
                if (displayUnits)
                {
                    // distanceUnits must be non-null here, because it is lower-cased whenever
                    // units are displayed.
                    s = s + " " + distanceUnits.ToLowerInvariant();
                }
            }
            return s;
        }

        public static string ToFormattedString(this int value, bool showZeroValue)
        {
            string s = string.Empty;
            // Only zero is blanked; negative integers are still written out.
            if ((value != 0) | showZeroValue)
            {
                s = Convert.ToString(value);
            }
            return s;
        }
    }

}
