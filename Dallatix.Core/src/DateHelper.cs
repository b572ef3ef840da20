using System;
using System.Globalization;
using Vici.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core;

namespace Dallatix.Core {
    /// <summary>
    /// Date helpers; every method returns an empty string for a null date, and the parsers return
    /// null instead of throwing when the text does not match.
    /// </summary>
    public static class DateHelper {

        public const string DateVersionFormat = "yyyyMMddHH";           // This is very strict in the numbers of 'y'
                                                                        //  (always 4) 'M' (always 2), d ( 2), H (2 )
                                                                        //  'mm' would mean minute of an hour.
        public static string ToFormattedString(DateTime? pDate)
        {
            string returnString = string.Empty;

            // note 'M' must always be upper case in a date format for the System.DateTime.Format(...) / ToString(...) method.
            // also, 'HH' must be used for 24-hour clock (tt for a.m./p.m.); 'hh' is the 12-hour clock.
            // see http://msdn.microsoft.com/en-us/library/8kb3ddd4.aspx
            
            const string FORMAT_STRING = "d MMM yyyy";

            if (pDate.HasValue)
                returnString = pDate.Value.ToString(FORMAT_STRING);
            
            return returnString;
        }

        public static DateTime? FromFormattedString(string pFormattedString)
        {
            DateTime? returnDate = null;
            DateTime date;

            // Parses only the exact "d MMM yyyy" layout in the current culture, so "5 Mar 2021"
            // round-trips with ToFormattedString but "05/03/2021" gives null. A null argument
            // throws at Trim.
            if( DateTime.TryParseExact(pFormattedString.Trim(), "d MMM yyyy", null, System.Globalization.DateTimeStyles.None, out date ) )
                returnDate = date;

            return returnDate ;
        }

        public static string ToDisplayedString(DateTime? pDate)
        {
            string returnString = string.Empty;
            const string FORMAT_STRING = "ddd d MMM yyyy";
            if (pDate.HasValue)
            {
                returnString = pDate.Value.ToString(FORMAT_STRING);
            }
            return returnString;
        }

        public static DateTime? FromDisplayedString(string pFormattedString)
        {
            DateTime? returnDate = null;
            DateTime date;

            // Must mirror the format in ToDisplayedString; the day name has to agree with the date
            // or TryParseExact fails and null is returned.
            if (DateTime.TryParseExact(pFormattedString.Trim(), "ddd d MMM yyyy", null, System.Globalization.DateTimeStyles.None, out date))
                returnDate = date;

            return returnDate;
        }

        /// <summary>
        /// Returns a string formatted according to the given date format, or "dd MMM yyyy" when the format is empty
        /// </summary>
        /// <param name="pDate"></param>
        /// <param name="pDateFormat"></param>
        /// <returns></returns>
        public static string FormatDateForDisplay(this DateTime? pDate, string pDateFormat)
        {
            string returnString = string.Empty;

            if (pDate.HasValue)
            {
                // The user format is upper-cased first so that any casing of letters can be mapped
                // back below.
                string displayFormat = pDateFormat.ToUpperInvariant().Trim();
                if (displayFormat == string.Empty)
                {
                    displayFormat = "dd MMM yyyy";
                }
                else
                {
                    // After upper-casing, 'Y' and 'D' are lowered so year and day work, and 'M'
                    // stays month. Because 'm' can no longer occur, minutes cannot be requested:
                    // "dd/mm/yyyy" becomes "dd/MM/yyyy".
                    displayFormat = displayFormat.Replace('Y', 'y').Replace('m', 'M').Replace('D', 'd');
                }
                // Invariant culture keeps month names in English whatever the machine's locale.
                returnString = pDate.Value.ToString(displayFormat, CultureInfo.InvariantCulture );
            }

            return returnString;
        }

        public static string FormatDateForDisplay(this DateTime? pDate)
        {
            return FormatDateForDisplay(pDate, Setting.DATE_FORMAT);
        }
    }
}
