using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Dallatix.Core.DataModels;
using Vici.Core;

namespace Dallatix.Core
{
    /// <summary>
    /// Flight times are stored as minutes (a double). These helpers convert to and from the text
    /// form chosen by Setting.FLIGHTTIME_FORMAT.
    /// </summary>
    public static class FlightTimeHelper
    {
        public static string ToFormattedString(double pDouble)
        {
            return ToFormattedString(pDouble, false);
        }

        /// <summary>
        /// Zero yields an empty string unless pCalculateZeroValue is set. An unknown
        /// FLIGHTTIME_FORMAT yields an empty string, or a lone "-" for negative input.
        /// </summary>
        public static string ToFormattedString(double pDouble, bool pCalculateZeroValue)
        {
            string returnString = string.Empty;

            // returns empty string instead of "0", by default
            if (pDouble != 0 || pCalculateZeroValue)
            {
                bool isNegativeDouble = false;
                if (pDouble < 0)
                {
                    // Formatting works on the magnitude and the sign is prefixed at the end, so
                    // -90 minutes shows as "-1:30" rather than "-1:-30".
                    pDouble = -pDouble;
                    isNegativeDouble = true;
                }

                // depending on the user-selected value of the FLIGHTTIME_FORMAT setting
                switch (Setting.FLIGHTTIME_FORMAT)
                {
                    case 1: // hh:mm digital format (hours always shown, leading zeros dropped)

                    case 2: // h:mm digital format (hours omitted when zero)

                        // convert passed decimal number of minutes to whole hours and residual whole minutes, indicating the residual minutes in format mm with leading zeros, and hours to be whole number with possible leading zeros.
                        System.Int32 RowFlightTimeInt = Convert.ToInt32(pDouble);
                        Int32 FlightTimeMinsInt = RowFlightTimeInt % 60;
                        Int32 FlightTimeHoursInt = RowFlightTimeInt / 60;

                        // zero hours are only shown for the hh:mm format (1)
                        if (FlightTimeHoursInt > 0 || Setting.FLIGHTTIME_FORMAT == 1)
                        {
                            returnString = FlightTimeHoursInt.ToString();   // do not include leading zeros at least if is over 100 hours.
                        }
                        returnString = returnString + ":" + FlightTimeMinsInt.ToString("00");           // use leading zeros for the minutes field.
                        break;

                    case 3: // Decimal: 123.5 format - ie TENTHS of an hour
                        returnString = ((double)pDouble / 60.0).ToString("0.0", CultureInfo.InvariantCulture);
                        break;
                    case 4: // Decimal: 123.5 format - ie TENTHS of an hour, without a leading zero below one hour
                        // The "#" drops the leading zero: 30 minutes shows ".5" here and "0.5"
                        // with format 3.
                        returnString = ((double)pDouble / 60.0).ToString("#.0", CultureInfo.InvariantCulture);
                        break;
                    case 6: // Decimal: 123.50 format - ie HUNDREDTHS of an hour
                        returnString = ((double)pDouble / 60.0).ToString("0.00", CultureInfo.InvariantCulture);
                        break;
                    case 7: // Decimal: 123.50 format - ie HUNDREDTHS of an hour, without a leading zero below one hour
                        returnString = ((double)pDouble / 60.0).ToString("#.00", CultureInfo.InvariantCulture);
                        break;

                    case 5: // whole number of minutes
                        returnString = ((double)pDouble).ToString("0", CultureInfo.InvariantCulture);
                        break;
                }

                if (isNegativeDouble)
                {
                    returnString = "-" + returnString;
                }

            }

            return returnString;
        }

        public static double FromFormattedString(string pFormattedString)
        {
            double returnDouble = 0;
            int totalMinutes = 0;
            // The groups are: 2 a bare integer, 3 h:mm with minutes 00-59, 4/5 decimal hours with
            // '.' or ',', 6 ":mm", 7/8 decimal fraction with no whole part. Any other text gives
            // 0.
            Regex pattern = new Regex("^((\\d+)|(\\d+:[0-5]\\d)|(\\d+\\.\\d+)|(\\d+,\\d+)|(:\\d+)|(\\.\\d+)|(,\\d+))$");
            Match match = pattern.Match(pFormattedString.Trim());
            if( match.Success )
            {
                if( match.Groups[2].Value != string.Empty
                &&  int.TryParse( match.Groups[2].Value, out totalMinutes ) )
                {
                    // How a bare integer is read depends on the setting: YES treats it as minutes;
                    // HOURSMINUTES reads 130 as 1h30 = 90; otherwise it is whole hours (2 becomes
                    // 120).
                    switch( Setting.ALLOWMINUTEENTRY )
                    {
                        case "YES":
                            // don't care
                            break;

                        case "HOURSMINUTES":
                            int minutes = totalMinutes % 100;
                            // With a last-two-digit value of 60 or more, such as 175, the number
                            // is left as plain minutes.
                            if (minutes < 60)
                            {
                                totalMinutes = ((totalMinutes / 100) * 60) + minutes;
                            }
                            break;

                        default:    // NO - must be all whole hours
                            totalMinutes = totalMinutes * 60;
                            break;
                    }

                }
                else if (match.Groups[3].Value != string.Empty )
                {
                    string[] timeParts = match.Groups[3].Value.Split(new char[] { ':' });
                    // The regex guarantees both parts are digits, but a very long hour part can
                    // still overflow int.Parse.
                    totalMinutes = (int.Parse(timeParts[0]) * 60) + int.Parse(timeParts[1]);
                }
                else if (match.Groups[4].Value != string.Empty)
                {
                    // Decimal hours: "1.5" gives 90 minutes.
                    returnDouble = double.Parse( match.Groups[4].Value, NumberStyles.Number, CultureInfo.InvariantCulture) * 60;
                }
                else if( match.Groups[5].Value != string.Empty )
                {
                    returnDouble = double.Parse( match.Groups[5].Value.Replace(",", "." ), NumberStyles.Number, CultureInfo.InvariantCulture) * 60;
                }
                else if( match.Groups[6].Value != string.Empty
                &&       int.TryParse( match.Groups[6].Value.TrimStart( new char[] {':'} ), out totalMinutes ) )
                {
                    // don't care
                }
                else if (match.Groups[7].Value != string.Empty)
                {
                    returnDouble = double.Parse("0" + match.Groups[7].Value, NumberStyles.Number, CultureInfo.InvariantCulture) * 60;
                }
                else if (match.Groups[8].Value != string.Empty)
                {
                    returnDouble = double.Parse("0" + match.Groups[8].Value.Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture) * 60;
                }
            }

            // Decimal branches set returnDouble; integer branches set totalMinutes. Decimal input
            // that parses to 0 also falls through harmlessly to 0 here.
            if (returnDouble == 0)
            {
                returnDouble = Convert.ToDouble(totalMinutes);
            }

            return returnDouble;
        }

        public static double FromFormattedStringAccordingToSetting(string pFormattedString)
        {
            // Round-trips through the display format so the value keeps only the precision the
            // user's format can show. For example, 95 minutes in tenths format becomes "1.6",
            // which reads back as 96.
            string formatted = ToFormattedString(FromFormattedString(pFormattedString));
            if (Setting.FLIGHTTIME_FORMAT == 5)
            {
                // whole minutes: the formatted text is already a number of minutes
                return formatted == string.Empty ? 0 : double.Parse(formatted, NumberStyles.Integer, CultureInfo.InvariantCulture);
            }
            return FromFormattedString(formatted);
        }

        /// <summary>
        /// Ignores any remaining number of minutes to return the number of full hours
        /// </summary>
        /// <param name="pMinutes"></param>
        /// <returns></returns>
        public static int MinutesToFullHours(double pMinutes)
        {
            // Uses floor, so negative minutes round toward more negative hours: -30 gives -1.
            int returnInt = Convert.ToInt32(Math.Floor(pMinutes / 60));
            return returnInt;
        }

        /// <summary>
        /// should be FAACAT___X rather than FAACATx___
        /// </summary>
        /// <param name="pFieldName"></param>
        /// <returns></returns>
        public static bool IsCategoryField(string pFieldName)
        {
            // Category fields are matched on the fixed "FAACAT___" prefix; a null name throws.
            return pFieldName.StartsWith("FAACAT___");
        }


        public static string GetSourceForFAACATUserSetting()
        {
            // get the user setting
            string sourceForFAACAT = Setting.SOURCE_FOR_FAACAT; // F = totalflighttime, B = blockduration, FB = totalflighttime, falling back to blockduration, BF = blockduration, falling back to totalflight time
            
            // but because FlightTimeHelper._may_ be used in the LogbookReports at a later stage having the dependency on whether or not the user is configured to log Block Duration is problematic. We will only proceed
            // if the LogbookConfiguration is configured to 'IsLoggingBlockDuration' ...
            if (sourceForFAACAT != "F" && !LogbookConfiguration.Instance.IsLoggingBlockDuration)
            {
                sourceForFAACAT = "F";
            }

            return sourceForFAACAT;
        }

        /// <summary>
        /// Values are in minutes. The FB and BF sources fall back only when the preferred value is
        /// exactly 0.
        /// </summary>
        public static int GetTimeForFAACAT(int totalFlightTime, int blockDuration, string sourceForFAACAT = "")
        {
            if (String.IsNullOrWhiteSpace(sourceForFAACAT))
            {
                sourceForFAACAT = GetSourceForFAACATUserSetting();
            }

            // Must stay in step with GetSourceForFAACATSql so in-memory totals match SQL totals.
            switch (sourceForFAACAT)
            {
                default:
                case "F":   // for safety - the user may have corrupted the file manually
                    return totalFlightTime;

                case "FB":  // Total Flight Time else Block Duration

                    if (totalFlightTime == 0)
                    {
                        return blockDuration;
                    }

                    return totalFlightTime;
                
                case "BF":  // Block Duration else Total Flight

                    if (blockDuration == 0)
                    {
                        return totalFlightTime;
                    }

                    return blockDuration;

                case "B":
                    return blockDuration;
            }
        }

        public static string GetSourceForFAACATSql(string sourceForFAACAT="")
        {
            string sourceSql = String.Empty;

            if (String.IsNullOrWhiteSpace(sourceForFAACAT))
            {
                sourceForFAACAT = GetSourceForFAACATUserSetting();
            }

            switch (sourceForFAACAT)
            {
                // Unknown values fall to the total-flight-time expression. NULL is treated as 0 to
                // match GetTimeForFAACAT.
                default:
                case "F":   // for safety - the user may have corrupted the file manually
                    sourceSql = "IFNULL(TOTALFLIGHTTIME,0)";
                    break;

                case "FB":  // Total Flight Time else Block Duration
                    sourceSql = "(CASE WHEN TOTALFLIGHTTIME IS NULL OR TOTALFLIGHTTIME=0 THEN IFNULL(BLOCKDURATION,0) ELSE TOTALFLIGHTTIME END)";
                    break;
                
                case "BF":  // Block Duration else Total Flight
                    sourceSql = "(CASE WHEN BLOCKDURATION IS NULL OR BLOCKDURATION=0 THEN IFNULL(TOTALFLIGHTTIME,0) ELSE BLOCKDURATION END)";
                    break;

                case "B":
                    sourceSql = "IFNULL(BLOCKDURATION,0)";
                    break;
            }

            return sourceSql;
        }

        /// <summary>
        /// Matches exact names built as day/night + SE/ME + position, e.g. "NMEP1" sets
        /// multi-engine. Other names leave both flags false.
        /// </summary>
        public static void MultiSingleEngine(string pFieldName, ref bool pIsSingleEngineField, ref bool pIsMultiEngineField)
        {
            pIsSingleEngineField = false;
            pIsMultiEngineField = false;
            string[] dayNight = { "D", "N" };
            string[] SE_ME = { "SE", "ME" };
            string[] positions = { "DUAL", "P2", "PICUS", "COPILOT", "INCOMMAND", "P1" };

            // loop thru the cross product to see if field string 'pFieldName' matches any of them
            for (int di = 0; di <= 1; di++)
            {
                for (int se_me_i = 0; se_me_i <= 1; se_me_i++)
                {
                    for (int pi = positions.GetLowerBound(0); pi <= positions.GetUpperBound(0); pi++)
                    {
                        if (pFieldName == dayNight[di] + SE_ME[se_me_i] + positions[pi])
                        {
                            // have found a match
                            pIsSingleEngineField = se_me_i == 0;
                            pIsMultiEngineField = se_me_i == 1;
                            return;
                        }
                    }
                }
            }
        }

        public static bool IsRelatedToAircraftCharacteristics(string pFieldName)
        {
            bool se = false;
            bool me = false;
            MultiSingleEngine(pFieldName, ref se, ref me);

            return (se || me);
        }

        public static string TPF_FOR(string pPlainTextName)
        {
            string returnString = string.Empty;

            // should be FAATPF___X rather than FAATPFx___
            //         FAATPF___F for "Dual" or "Instruction"
            //         FAATPF___D for flight instructor
            //         FAATPF___A for Pilot In Command.
            //         FAATPF___B for Copilot
            //         FAATPF___C for Cross-country (> 25nm and 25nm from departure aerodrome)
            //         FAATPF___P for Cross-country of more than 50nm
            //         FAATPF___Q for Cross-country when RPT CHARTER PAX operation IAW 135
            //         FAATPF___G for Solo
            //         FAATPF___I  for flight engineer

            Regex ignoreTheseCharacters = new Regex(@"[^A-Z0-9]", RegexOptions.Compiled); // in case heavens know who entered something like "P1-US" rather than "P1US"
            // Upper-cases and strips every character outside A-Z and 0-9, so "x/c 50nm" matches
            // "XC50NM". A null name gives an empty string.
            switch (ignoreTheseCharacters.Replace((pPlainTextName ?? string.Empty).ToUpperInvariant(), string.Empty))
            {
                case "DUAL":
                case "INSTRUCTION":
                    returnString = "F";
                    break;

                case "PIC":
                    returnString = "A";
                    break;

                case "SIC":
                    returnString = "B";
                    break;

                case "XC":
                case "CROSSCOUNTRY":
                    returnString = "C";
                    break;

                case "XC50NM":
                case "CROSSCOUNTRY50NM":
                    returnString = "P";
                    break;

                case "XCPART135":
                case "CROSSCOUNTRYPART135":
                    returnString = "Q";
                    break;

                case "SOLO":
                    returnString = "G";
                    break;

                case "FLIGHTINSTRUCTOR":
                case "ASFLIGHTINSTRUCTOR":
                case "INSTRUCTOR":
                    returnString = "D";
                    break;

                case "ASFLIGHTENGINEER":
                case "FLIGHTENGINEER":
                    returnString = "I";
                    break;

                default:
                    break;
            }

            if (returnString != string.Empty)
                returnString = "FAATPF___" + returnString;  // be careful if changing this - VAR FieldString, should be FAATPF___X rather than FAATPFx___
            // should be FAATPF___X rather than FAATPFx___

            return returnString;
        }

        /// <summary>
        /// Applies additional conventions for logging time in decimal formats.
        /// </summary>
        /// <param name="minutes"></param>
        /// <returns></returns>
        public static double AdjustMinutesForSpecialRules(double minutes)
        {
            // NaN is passed through so callers can detect it.
            if (Double.IsNaN(minutes))
            {
                return minutes;
            }
            
            int formatType = Setting.FLIGHTTIME_FORMAT;        
            double convertedMinutes=minutes;

            if (Setting.USE_USMILITARY_TIME_CALCULATION_RULES)
            {
                // Converts the decimal time to converted time as per US military rules (0.1 is 3-8 minutes and so on).
                if (formatType == 3 || formatType == 4 || formatType == 6 || formatType == 7)
                {
                    // get the remaining minutes.
                    int remainingMinutes = (int)(minutes % 60);

                    // get the whole hours
                    int wholeHours = (int)((minutes - remainingMinutes) / 60);

                    // wholeHours + tenths is a value in hours, so this multiplies back to minutes.
                    // For example, 100 minutes is 1h40, which falls in the 0.7 band: 1.7 * 60 =
                    // 102 minutes.
                    if (remainingMinutes >= 58)
                    {
                        convertedMinutes = wholeHours + 1;
                    }
                    else if (remainingMinutes >= (52))
                    {
                        convertedMinutes = wholeHours + 0.9;
                    }
                    else if (remainingMinutes >= (46))
                    {
                        convertedMinutes = wholeHours + 0.8;
                    }
                    else if (remainingMinutes >= (40))
                    {
                        convertedMinutes = wholeHours + 0.7;
                    }
                    else if (remainingMinutes >= (34))
                    {
                        convertedMinutes = wholeHours + 0.6;
                    }
                    else if (remainingMinutes >= 27)
                    {
                        convertedMinutes = wholeHours + 0.5;
                    }
                    else if (remainingMinutes >= 21)
                    {
                        convertedMinutes = wholeHours + 0.4;
                    }
                    else if (remainingMinutes >= 15)
                    {
                        convertedMinutes = wholeHours + 0.3;
                    }
                    else if (remainingMinutes >= 9)
                    {
                        convertedMinutes = wholeHours + 0.2;
                    }
                    else if (remainingMinutes >= 3)
                    {
                        convertedMinutes = wholeHours + 0.1;
                    }
                    else
                    {
                        convertedMinutes = wholeHours;
                    }

                    convertedMinutes = convertedMinutes * 60;
                } // check for decimal time.

            }

            return convertedMinutes;

        }

    }
}
