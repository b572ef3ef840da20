using System;
using System.Globalization;

namespace Dallatix.Core
{
	public static class DateHelper
	{
		public static string ToFormattedString(DateTime? pDate)
		{
			string result = string.Empty;

			if (pDate != null)
			{
				// we use "d MMM yyyy" principally because of the MMM mask element.
				// since this is a fixed-width element, we won't have problems with varying output and
				// widths of the complete string.

				result = ((DateTime)pDate).ToString("d MMM yyyy");
			}

			return result;
		}

		public static DateTime? FromFormattedString(string pFormattedString)
		{
			DateTime? result = null;
			DateTime dateTimeRead;

			// The null provider parses with the current culture, so month abbreviations must match
			// those ToFormattedString wrote under the same culture. A null argument throws at
			// Trim.
			if (DateTime.TryParseExact(pFormattedString.Trim(),
					"d MMM yyyy", null, DateTimeStyles.None, out dateTimeRead))
			{
				result = dateTimeRead;
			}

			return result;
		}
	}
}
