/*
 * Normalizes time strings of the form "HH:MM" with an optional word qualifier. The string is
 * parsed into hours, minutes and an upper-cased qualifier. The hour is corrected for AM and PM,
 * UTC aliases are mapped to the caller's label, and the minutes are snapped to a granularity. A
 * qualifier can then be stripped on request. Input that does not parse yields an empty string.
 */
using System;
using System.Text.RegularExpressions;

namespace ReportEngine
{
    /// <summary>
    /// Helper to format / convert a time string
    /// </summary>
    internal static class TimeOfDayHelper
    {
        public static string GetTimeOfDayValue(this string pTimeString, string utcFormat, int minuteGranularity, bool hideTimeType)
        {
            string returnValue = string.Empty;
            if (hideTimeType)
            {
                // Stripping happens after formatting, so the UTC label chosen by the caller is
                // removed too when it contains one of the stripped words.
                returnValue = RemoveTimeTypeQualifier(GetValidatedFormatted(pTimeString, utcFormat, minuteGranularity));
            }
            else
            {
                returnValue = GetValidatedFormatted(pTimeString, utcFormat, minuteGranularity);
            }
            return returnValue;
        }

        /// <summary>
        /// Removes each word as a case-insensitive substring anywhere in the text, in this order,
        /// then trims; for example, "02:30 PM" becomes "02:30".
        /// </summary>
        public static string RemoveTimeTypeQualifier(string v)
        {
            v = v.ReplaceCI("LOCAL", string.Empty);
            v = v.ReplaceCI("AM", string.Empty);
            v = v.ReplaceCI("PM", string.Empty);
            v = v.ReplaceCI("Z", string.Empty);
            v = v.ReplaceCI("UTC", string.Empty);
            v = v.ReplaceCI("GMT", string.Empty);
            return v.Trim();
        }

        public static string GetValidatedFormatted(string txtValue, string utcFormat, int minuteGranularity)
        {
            string formattedTime = string.Empty;

            string[] pieces = GetTimeOfDayComponents(txtValue);
            if (pieces != null)
            {
                // The regex guarantees two digits each, so parsing cannot fail. The hours
                // themselves are not range-checked.
                int hours = int.Parse(pieces[0]);
                int mins = int.Parse(pieces[1]);
                string type = pieces[2];

                // This applies only when the input already said AM or PM. For example, "13:05 AM"
                // becomes 1 PM and "00:10 PM" becomes 12 AM.
                if (type == "AM" || type == "PM")
                {
                    if (hours > 12)
                    {
                        hours -= 12;
                        type = "PM";
                    }

                    if (hours == 0)
                    {
                        hours = 12;
                        type = "AM";
                    }
                }
                else if (type == "LOCAL")
                {
                    //no-op - nothing to do - keep it as is
                }
                else if (type == "Z" || type == "UTC" || type == "GMT" || type == utcFormat)
                {
                    type = utcFormat;
                }
                else
                {
                    // Any other word, such as a time zone name, is dropped.
                    type = string.Empty;
                }

                // Convert.ToInt32 rounds to the nearest whole step. With granularity 5, 7 minutes
                // gives 1.4, then 1, then 5. 58 minutes gives 11.6, then 12, then 60, which drops
                // back to 55 because the hour is never carried. A granularity of 0 makes the
                // division infinite or NaN, and Convert.ToInt32 then throws.
                mins = (Convert.ToInt32(Convert.ToDouble(mins) / minuteGranularity) * minuteGranularity);
                if (mins >= 60)
                {
                    mins -= minuteGranularity;
                }
                // Trim removes the trailing space left when the qualifier is empty.
                formattedTime = String.Format("{0:00}:{1:00} {2}", hours, mins, type).Trim();
            }

            return formattedTime;
        }

        public static string[] GetTimeOfDayComponents(string txtValue)
        {
            string[] components = null;

            if (!string.IsNullOrEmpty(txtValue))
            {
                txtValue = txtValue.Trim();
                // Hours and minutes must have exactly two digits each, so "9:30" gives null. The
                // qualifier must be word characters after whitespace, so a qualifier containing
                // "+" also fails to match.
                Regex tmRegex = new Regex(@"^(\d{2}):(\d{2})(\s+(\w*))?$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
                Match tmMatch = tmRegex.Match(txtValue);

                if (tmMatch.Success)
                {
                    components = new string[]
                    {
                        tmMatch.Groups[1].Value,
                        tmMatch.Groups[2].Value,
                        tmMatch.Groups[4].Value.ToUpperInvariant()
                    };
                }
            }

            return components;
        }
    }
}
