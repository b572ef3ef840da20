/*
 * Parses date-picker text that exactly matches "dd MMM yyyy" under the invariant culture
 * (two-digit day, English month abbreviation, four-digit year), and returns null for null or
 * non-matching text.
 */
using Dallatix.Core;
using System;
using System.Globalization;

namespace Dallatix
{
    class DateHelper
    {
        public static DateTime? DateTimeFromDatePicker(string pDateValue)
        {
            DateTime? dateValue = null;
            var formattedDate = "dd MMM yyyy";
            DateTime date;
            if (DateTime.TryParseExact(pDateValue, formattedDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                dateValue = date;

            return dateValue;
        }
    }
}
