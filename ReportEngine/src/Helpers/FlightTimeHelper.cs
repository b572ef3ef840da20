/*
 * Turns a duration held in minutes into display text in one of several numbered styles, and
 * classifies logbook field names. Formatting strips the sign, formats the magnitude and then
 * restores a leading minus. The hour and minute helpers reuse the h:mm style and split it at the
 * colon. The remaining methods match field names against fixed patterns: engine-class time fields
 * built from three token lists, and free-text names mapped to prefixed codes.
 */
using System;
using ReportEngine;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace ReportEngine.Helpers
{
    static class FlightTimeHelper
    {
        public static string ToFormattedString(this double value, int flightTimeFormat)
        {
            return ToFormattedString(value, flightTimeFormat, false);
        }
        
        /// <summary>
        /// Codes 1 and 2 give hours and minutes, 3, 4, 6 and 7 give decimal hours, and 5 gives
        /// whole minutes. A zero value yields an empty string unless calculateZeroValue is true.
        /// </summary>
        public static string ToFormattedString(double value, int flightTimeFormat, bool calculateZeroValue)
        {
            string s = string.Empty;
            if ((value != 0) | calculateZeroValue)
            {
                bool isNegative = false;
                if (value < 0)
                {
                    value = -value;
                    isNegative = true;
                }
                switch (flightTimeFormat)
                {
                    case 1:
                    case 2:
                        // Convert.ToInt32 rounds to the nearest whole minute, with halves going to
                        // the even number, so 89.5 becomes 90 and prints "1:30".
                        int mins = Convert.ToInt32(value);
                        int m = mins % 60;
                        int h = mins / 60;
                        // Code 1 always shows the hours, while code 2 drops zero hours. So 45
                        // prints "0:45" with code 1 and ":45" with code 2, and 125 prints "2:05"
                        // with either.
                        if ((h > 0) || (flightTimeFormat == 1))
                        {
                            s = h.ToString();
                        }
                        s = s + ":" + m.ToString("00");
                        break;
                    // Decimal hours: 45 minutes gives "0.8" with code 3, ".8" with code 4, "0.75"
                    // with code 6 and ".75" with code 7.
                    case 3:
                        s = ((double)((double)value / 60)).ToString("0.0", CultureInfo.InvariantCulture);
                        break;
                    case 4:
                        s = ((double)((double)value / 60)).ToString("#.0", CultureInfo.InvariantCulture);
                        break;
                    case 6:
                        s = ((double)((double)value / 60)).ToString("0.00", CultureInfo.InvariantCulture);
                        break;
                    case 7:
                        s = ((double)((double)value / 60)).ToString("#.00", CultureInfo.InvariantCulture);
                        break;
                    case 5:
                        s = value.ToString("0", CultureInfo.InvariantCulture);
                        break;
                }
                // A code the switch does not list leaves s empty, so a negative value then
                // produces just "-".
                if (isNegative)
                {
                    s = "-" + s;
                }
            }
            return s;
        }

        public static string ToHoursString(this double value)
        {
            // Example: -90 formats as "-1:30", so this returns "-1" and ToMinutesString returns
            // "30". A value of 0 formats as "", which makes both results empty.
            return ToFormattedString(value, 1).Split(':').FirstOrDefault();
        }

        public static string ToMinutesString(this double value)
        {
            return ToFormattedString(value, 1).Split(':').LastOrDefault();
        }

        public static bool IsRelatedToAircraftCharacteristics(string pFieldName)
        {
            bool isSingleEngineField = false;
            bool isMultiEngineField = false;
            ReportEngine.Helpers.FlightTimeHelper.MultiSingleEngine(pFieldName, ref isSingleEngineField, ref isMultiEngineField);
            return isSingleEngineField || isMultiEngineField;
        }

        /// <summary>
        /// Matches names made of D or N, then SE or ME, then one status; for example "DSEP1" is
        /// single-engine and "NMEPICUS" is multi-engine. The 24 combinations are compared exactly
        /// and case-sensitively. Both flags are reset first, so a name that does not match leaves
        /// them false.
        /// </summary>
        public static void MultiSingleEngine(string pFieldName, ref bool pIsSingleEngineField, ref bool pIsMultiEngineField)
        {
            pIsSingleEngineField = false;
            pIsMultiEngineField = false;
            string[] fClasses2 = new string[2] { "D", "N" };
            string[] fClasses3 = new string[2] { "SE", "ME" };
            string[] fStatuses2 = new string[6] { "DUAL", "P2", "PICUS", "COPILOT", "INCOMMAND", "P1" };
            for (int i = 0; i <= 1; i++)
            {
                for (int j = 0; j <= 1; j++)
                {
                    for (int k = fStatuses2.GetLowerBound(0); k <= fStatuses2.GetUpperBound(0); k++)
                    {
                        if (pFieldName == (fClasses2[i] + fClasses3[j] + fStatuses2[k]))
                        {
                            pIsSingleEngineField = j == 0;
                            pIsMultiEngineField = j == 1;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null is treated as empty. After upper-casing, everything except A-Z and digits is
        /// removed, so "Cross Country (50nm)" becomes "CROSSCOUNTRY50NM" and returns "FAATPF___P".
        /// Names not listed return "".
        /// </summary>
        public static string TPF_FOR(string pPlainTextName)
        {
            string s = string.Empty;
            Regex regex =new Regex("[^A-Z0-9]", RegexOptions.Compiled);
            switch (regex.Replace((pPlainTextName ?? string.Empty).ToUpperInvariant(), string.Empty))
            {
                case "DUAL":
                case "INSTRUCTION":
                    s = "F";
                    break;
                case "PIC":
                    s = "A";
                    break;
                case "SIC":
                    s = "B";
                    break;
                case "XC":
                case "CROSSCOUNTRY":
                    s = "C";
                    break;
                case "XC50NM":
                case "CROSSCOUNTRY50NM":
                    s = "P";
                    break;
                case "XCPART135":
                case "CROSSCOUNTRYPART135":
                    s = "Q";
                    break;
                case "SOLO":
                    s = "G";
                    break;
                case "FLIGHTINSTRUCTOR":
                case "ASFLIGHTINSTRUCTOR":
                case "INSTRUCTOR":
                    s = "D";
                    break;
                case "ASFLIGHTENGINEER":
                case "FLIGHTENGINEER":
                    s = "I";
                    break;
            }
            if (s != string.Empty)
            {
                s = "FAATPF___" + s;
            }
            return s;
        }

        /// <summary>
        /// Uses the culture-sensitive StartsWith overload and needs a non-null name.
        /// </summary>
        public static bool IsCategoryField(string fieldName)
        {
            return fieldName.StartsWith("FAACAT___");
        }
    }

}
