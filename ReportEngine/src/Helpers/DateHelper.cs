/*
 * Formats a nullable date with a caller-supplied pattern in invariant culture, returning an empty
 * string when the date is null.
 */
using System;
using System.Globalization;

namespace ReportEngine.Helpers
{
    static class DateHelper
    {
        static public string FormatDateForDisplay(this DateTime? date, string dateFormat)
        {
            string s = string.Empty;
            if (date.HasValue)
            {
                // The pattern is upper-cased and then Y and D are lowered, so "dd/mm/yyyy" becomes
                // "dd/MM/yyyy". A blank pattern falls back to "dd MMM yyyy".
                dateFormat = dateFormat.ToUpperInvariant().Trim();
                if (dateFormat == string.Empty)
                {
                    dateFormat = "dd MMM yyyy";
                }
                else
                {
                    dateFormat = dateFormat.Replace('Y', 'y').Replace('m', 'M').Replace('D', 'd');
                }

                s = date.Value.ToString(dateFormat, CultureInfo.InvariantCulture);
            }
            return s;
        }
    }

}
