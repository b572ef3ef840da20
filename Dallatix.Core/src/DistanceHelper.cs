using System;

namespace Dallatix.Core
{
    /// <summary>Provides helper methods to calculate distance formats used within the distance lookup (in the log book)</summary>
    public static class DistanceHelper
    {
        /// <summary>Converts the provided value to the currently selected flight distance unit.</summary>
        /// <remarks>Default distance is usually NM.</remarks>
        public static string ToFormattedString(double pDouble, bool pDisplayUnits)
        {
            return ToFormattedString(pDouble, pDisplayUnits, false);
        }

        /// <summary>Converts the provided value to the currently selected flight distance unit.</summary>
        /// <remarks>Default distance is usually NM.</remarks>
        public static string ToFormattedString(double pDouble, bool pDisplayUnits, bool pCalculateZeroValue)
        {
            var value = string.Empty;

            // Zero gives an empty string unless pCalculateZeroValue is set, so tables can leave
            // zero distances blank.
            if (pDouble != 0 || pCalculateZeroValue)
            {
                // The input is taken as nautical miles. With KM, 10 NM × 1.852 gives "18.52". With
                // MI or SM, 10 × 1.1516 gives "11.52". Formatting uses the current culture's
                // decimal separator.
                switch (Dallatix.Core.DataModels.Setting.FLIGHTDISTANCEUNITS)
                {
                    case "KM":
                        value = (pDouble * 1.852).ToString("F2");
                        break;
                    case "CM":
                        value = (pDouble * 185200).ToString("F0");
                        break;
                    case "MI":
                    case "SM":
                        value = (pDouble * 1.1516).ToString("F2");
                        break;
                    case "EC":
                        value = (pDouble / 21623.43696).ToString("F4");
                        break;
                    case "IN":
                        value = (pDouble * 72960).ToString("F0");
                        break;
                    case "EM":
                        value = (pDouble / 207287.2525).ToString("F4");
                        break;
                    case "LS":
                        value = (pDouble / 161759.2914).ToString("F4");
                        break;
                    case "LY":
                        value = (pDouble / 5129385203000.0).ToString("F11");
                        break;
                    default:
                        // An unknown unit code shows the input unchanged with two decimals.
                        value = pDouble.ToString("F2");
                        break;
                }

                if (pDisplayUnits)
                {
                    // The unit code is lowercased and appended, as in "18.52 km".
                    value += " " + Dallatix.Core.DataModels.Setting.FLIGHTDISTANCEUNITS.ToLowerInvariant();
                }
            }

            return value;
        }

        /// <summary>Displays the integer value provided in a zero or blank format</summary>
        public static string ToFormattedString(int pValue, bool pShowZeroValue)
        {
            string value = string.Empty;

            // Zero gives an empty string unless pShowZeroValue is set.
            if (pValue != 0 || pShowZeroValue)
            {
                value = Convert.ToString(pValue);
            }

            return value;
        }
    }
}
