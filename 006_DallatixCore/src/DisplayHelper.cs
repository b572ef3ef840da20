/*
 * Converts flight times, money amounts, non-negative integers and times of day between numbers and
 * display text, each numeric helper pairing a ToFormattedString with a FromFormattedString. Flight
 * times are held as minutes and shown in the style chosen by Setting.FLIGHTTIME_FORMAT. The
 * time-of-day methods all parse through GetTimeOfDayComponents and work in minutes after midnight.
 * GetValidatedFormatted is the one place that range-checks hours and minutes, normalises
 * qualifiers and applies Setting.MINUTEGRANULARITY.
 */
using System;
using System.Linq;
using System.Globalization;
using Dallatix.Core.DataModels;
using System.Text.RegularExpressions;

namespace Dallatix.Core
{
	public static class FlightTimeHelper
	{
		public static string ToFormattedString(double pDouble)
		{
			return ToFormattedString(pDouble, false);
		}

		/* This is the numeric value expressed in minutes. */
		public static string ToFormattedString(double pDouble, bool pCalculateZeroValue)
		{
			string result = string.Empty;
			// Zero gives an empty string unless pCalculateZeroValue is set. A negative value is
			// formatted by its magnitude and the minus sign is added afterwards, so -90 in format
			// 1 gives "-1:30".
			if ((pDouble != 0) || (pCalculateZeroValue == true))
			{
				bool bIsNegative = false;
				if (pDouble < 0)
				{
					pDouble = -pDouble;
					bIsNegative = true;
				}
				switch (Setting.FLIGHTTIME_FORMAT)
				{
					case 1:
					case 2:
						// Rounds to the nearest whole minute. Format 1 always shows hours and
						// format 2 drops a zero hour, so 45 gives "0:45" or ":45".
						int totalMinutes = Convert.ToInt32(pDouble);
						int minutes = totalMinutes % 60;
						int hours = totalMinutes / 60;
						if ((hours > 0) || (Setting.FLIGHTTIME_FORMAT == 1))
						{
							result = hours.ToString();
						}
						result += ":" + minutes.ToString("00");
						break;

					case 3:
						double hoursAndDecimalsOfAnHour = pDouble / 60;
						result = hoursAndDecimalsOfAnHour.ToString("0.0", CultureInfo.InvariantCulture);
						break;

					case 4:
						hoursAndDecimalsOfAnHour = pDouble / 60;
						// The '#' mask drops a zero integer part, so 30 minutes gives ".5" here
						// but "0.5" in format 3. Format 7 does the same with two decimals.
						result = hoursAndDecimalsOfAnHour.ToString("#.0", CultureInfo.InvariantCulture);
						break;

					case 6:
						hoursAndDecimalsOfAnHour = pDouble / 60;
						result = hoursAndDecimalsOfAnHour.ToString("0.00", CultureInfo.InvariantCulture);
						break;

					case 7:
						result = (pDouble / 60).ToString("#.00", CultureInfo.InvariantCulture);
						break;

					case 5:
						result = pDouble.ToString("0", CultureInfo.InvariantCulture);
						break;
				}

				if (bIsNegative)
				{
					result = "-" + result;
				}
			}

			return result;
		}

		/* This is the return numeric value expressed in minutes. */
		public static double FromFormattedString(string pFormattedString)
		{
			double result = 0;
			int totalMinutes = 0;
			// Groups 2 to 8 hold, in order, a bare integer, h:mm, dot decimal hours, comma decimal
			// hours, :mm, and a dot or comma fraction of an hour. So "1:30", "1.5" and "1,5" each
			// give 90, and ".5" gives 30. Signs, inner spaces and minutes above 59 fail the match
			// and give 0.
			Regex rgxFT = new Regex(@"^((\d+)|(\d+:[0-5]\d)|(\d+\.\d+)|(\d+,\d+)|(:[0-5]\d)|(\.\d+)|(,\d+))$");
			Match m = rgxFT.Match(pFormattedString.Trim());
			if (m.Success)
			{
				if (m.Groups[2].Value != string.Empty)
				{
					// [#] only
					if (int.TryParse(m.Groups[2].Value, out totalMinutes) && !Setting.ALLOWMINUTEENTRY)
					{
						// A bare number counts as hours unless Setting.ALLOWMINUTEENTRY is set, so
						// "2" gives 120, or 2 with minute entry. A value too large for int gives
						// 0.
						totalMinutes *= 60;
					}

					result = Convert.ToDouble(totalMinutes);
				}
				else if (m.Groups[3].Value != string.Empty)
				{
					// [#:##]
					string[] components = m.Groups[3].Value.Split(new[] { ':' });
					totalMinutes = (int.Parse(components[0]) * 60) + int.Parse(components[1]);
					result = Convert.ToDouble(totalMinutes);
				}
				else if (m.Groups[4].Value != string.Empty)
				{
					// [#.#]
					result = double.Parse(m.Groups[4].Value, NumberStyles.Number, CultureInfo.InvariantCulture) * 60;
				}
				else if (m.Groups[5].Value != string.Empty)
				{
					// [#,#]
					result = double.Parse(m.Groups[5].Value.Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture) * 60;
				}
				else if (m.Groups[6].Value != string.Empty)
				{
					// [:##]
					int.TryParse(m.Groups[6].Value.Substring(1, 2), out totalMinutes);
					result = Convert.ToDouble(totalMinutes);
				}
				else if (m.Groups[7].Value != string.Empty)
				{
					// [.#]
					result = double.Parse("0" + m.Groups[7].Value, NumberStyles.Number, CultureInfo.InvariantCulture) * 60;
				}
				else if (m.Groups[8].Value != string.Empty)
				{
					// [,#]
					result = double.Parse("0" + m.Groups[8].Value.Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture) * 60;
				}
			}

			return result;
		}
	}

	public static class MoneyHelper
	{
		public static string ToFormattedString(double pDouble)
		{
			return ToFormattedString(pDouble, false);
		}

		public static string ToFormattedString(double pDouble, bool pCalculateZeroValue)
		{
			string result = string.Empty;

			if ((pDouble != 0) || (pCalculateZeroValue == true))
			{
				result = pDouble.ToString("F2", CultureInfo.InvariantCulture);
			}

			return result;
		}

		public static double FromFormattedString(string pFormattedString)
		{
			double result = 0;

			// Commas become dots, so "12,5" reads as 12.5. If parsing fails, result stays 0.
			double.TryParse(pFormattedString.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out result);

			return result;
		}
	}

	public static class PosIntegerHelper
	{
		public static string ToFormattedString(int pInteger)
		{
			return ToFormattedString(pInteger, false);
		}

		public static string ToFormattedString(int pInteger, bool pCalculateZeroValue)
		{
			string result = string.Empty;

			if ((pInteger > 0) || (pCalculateZeroValue == true))
			{
				result = pInteger.ToString();
			}

			return result;
		}

		public static int FromFormattedString(string pFormattedString)
		{
			int result = 0;

			// Unparseable text gives 0 and negatives are clamped to 0, so the result is never
			// negative.
			int.TryParse(pFormattedString.Trim(), out result);

			if (result < 0)
			{
				result = 0;
			}

			return result;
		}
	}

	public static class TimeOfDayHelper
	{
		public static string RemoveTimeTypeQualifier(string v)
		{
			// Each qualifier is removed wherever it occurs, in any case, not only at the end.
			string result = v.ReplaceCI("LOCAL", string.Empty);
			result = result.ReplaceCI("AM", string.Empty);
			result = result.ReplaceCI("PM", string.Empty);
			result = result.ReplaceCI("Z", string.Empty);
			result = result.ReplaceCI("UTC", string.Empty);
			result = result.ReplaceCI("GMT", string.Empty);
			return result.Trim();
		}

		public static string[] GetTimeOfDayComponents(string txtValue)
		{
			string[] result = null;
			if (string.IsNullOrEmpty(txtValue) == false)
			{
				txtValue = txtValue.Trim();
				// Both hours and minutes must have exactly two digits, and the hours and minutes
				// are not range-checked here. The result holds hours, minutes and the upper-cased
				// qualifier (empty if none), or is null when the text does not match.
				Regex rgxTimeOfDay = new Regex(@"^(\d{2}):(\d{2})(\s+(\w*))?$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
				Match m = rgxTimeOfDay.Match(txtValue);
				if (m.Success)
				{
					result = new[] { m.Groups[1].Value, m.Groups[2].Value, m.Groups[4].Value.ToUpperInvariant() };
				}
			}

			return result;
		}

		public static int ConvertToMinutesAfterMidnight(string txtValue)
		{
			int result = -1;

			string[] components = GetTimeOfDayComponents(txtValue);
			if (components != null)
			{
				int hours = int.Parse(components[0]);
				int minutes = int.Parse(components[1]);
				string timezone = components[2];

				if ((timezone == "AM") || (timezone == "PM"))
				{
					// Turn 13:45 into 01:45 PM
					if (hours > 12)
					{
						hours = hours - 12;
						timezone = "PM";
					}

					/* REMEMBER: 12 is acceptable, but 12-12 = 0 so it needs adjusting back to 12. */
					if (hours == 0)
					{
						hours = 12;
						timezone = "AM";
					}
				}

				// The AM/PM folding above turns 13:45 into 01:45 PM and 00 into 12 AM. PM then
				// adds 12 except at 12, and 12 AM subtracts 12: "01:30 PM" gives 810 and "00:10
				// PM" gives 10. Any other qualifier is read as 24-hour time.
				result = (((hours) +
							((timezone == "PM") && (hours != 12) ? 12 : 0) -
							((timezone == "AM") && (hours == 12) ? 12 : 0)) * 60) + minutes;
			}

			return result;
		}

		public static int DifferenceMinutes(string startValue, string finishValue)
		{
			int result = -1;

			int minutesAfterMidnightStart = ConvertToMinutesAfterMidnight(startValue);
			int minutesAfterMidnightFinish = ConvertToMinutesAfterMidnight(finishValue);

			if ((minutesAfterMidnightStart >= 0) && (minutesAfterMidnightFinish >= 0))
			{
				if (minutesAfterMidnightFinish >= minutesAfterMidnightStart)
				{
					result = minutesAfterMidnightFinish - minutesAfterMidnightStart;
				}
				else
				{
					// A finish before the start counts as the next day: 23:00 to 01:00 gives (1440
					// - 1380) + 60 = 120.
					result = ((24 * 60) - minutesAfterMidnightStart) + minutesAfterMidnightFinish;
				}
			}

			return result;
		}

		public static string GetValidatedFormatted(string txtValue)
		{
			string result = string.Empty;

			// Check for a valid value at edit time.

			string[] components = GetTimeOfDayComponents(txtValue);
			if (components != null)
			{
				int hours = int.Parse(components[0]);
				int minutes = int.Parse(components[1]);
				string timezone = components[2];

				// The range is checked before AM/PM folding, so "13:45 PM" passes and becomes
				// "01:45 PM".
				if ((hours > 23) || (minutes > 59))
				{
					return result;
				}

				if ((timezone == "AM") || (timezone == "PM"))
				{
					// Turn 13:45 into 01:45 PM
					if (hours > 12)
					{
						hours = hours - 12;
						timezone = "PM";
					}

					/* REMEMBER: 12 is acceptable, but 12-12 = 0 so it needs adjusting back to 12. */
					if (hours == 0)
					{
						hours = 12;
						timezone = "AM";
					}
				}
				else
				{
					// LOCAL is kept. Z, UTC, GMT and Setting.UTCFORMAT become Setting.UTCFORMAT,
					// and any other qualifier is dropped.
					if (timezone == "LOCAL")
					{
						; // ACCEPTABLE - This is the LOCAL time at the location
					}
					else if ((timezone == "Z") || (timezone == "UTC") || (timezone == "GMT") || (timezone == Setting.UTCFORMAT))
					{
						timezone = Setting.UTCFORMAT;
					}
					else
					{
						timezone = string.Empty;	// ENFORCE the global decision (already set by AM/PM above)
					}
				}

				// Enforce granularity
				int granularity = Setting.MINUTEGRANULARITY;
				// Rounds to the nearest multiple of the granularity. With 5, 57 gives 55, while 58
				// rounds to 60 and is pulled back to 55 because the hour is never carried.
				minutes = Convert.ToInt32((double)minutes / granularity) * granularity;
				if (minutes >= 60)
				{
					minutes -= granularity;
				}

				result = string.Format("{0:00}:{1:00} {2}", hours, minutes, timezone).Trim();
			}

			return result;
		}

		public static string ConvertToSameTimeType(string pValue, string pReferenceValue)
		{
			string result = pValue;
			string[] components = GetTimeOfDayComponents(pReferenceValue);
			if (components != null)
			{
				string proposedTimeZone = components[2];

				int minutesAfterMidnightValue = ConvertToMinutesAfterMidnight(pValue);
				if (minutesAfterMidnightValue >= 0)
				{
					// With an AM/PM reference, the value itself decides AM or PM. For example,
					// "14:30" against "09:00 AM" gives 870 minutes, then "14:30 PM", and
					// validation turns that into "02:30 PM". If either input fails to parse,
					// pValue is returned unchanged.
					if ((proposedTimeZone == "AM") || (proposedTimeZone == "PM"))
					{
						// Deduce from hours only.
						if (minutesAfterMidnightValue < (12 * 60))
						{
							proposedTimeZone = "AM";
						}
						else
						{
							proposedTimeZone = "PM";
						}
					}

					result = GetValidatedFormatted(string.Format("{0:00}:{1:00} {2}",
						minutesAfterMidnightValue / 60,
						minutesAfterMidnightValue % 60,
						proposedTimeZone));
				}
			}

			return result;
		}

		public static bool TryConvertToMinutesAfterMidnightIfUTC(string pString, ref int result)
		{
			int tempResult = -1;

			// Only text ending in Z, UTC or GMT (with optional trailing whitespace) is converted.
			// Otherwise false is returned and result is left unchanged.
			Regex rgxFT = new Regex(@".*((Z)|(UTC)|(GMT))\s*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
			if (rgxFT.IsMatch(pString))
			{
				tempResult = ConvertToMinutesAfterMidnight(pString);
			}

			if (tempResult == -1)
			{
				return false;
			}

			result = tempResult;
			return true;
		}

		public static string GetFormattedRangeShort(string pFrom, string pTo)
		{
			// this converts, for example, 20:00 - 22:00 into 2000-2200
			string result = string.Empty;

			if ((string.IsNullOrWhiteSpace(pFrom) == false) && (string.IsNullOrWhiteSpace(pTo) == false))
			{
				pFrom = GetValidatedFormatted(pFrom);
				pTo = GetValidatedFormatted(pTo);

				if ((pFrom != string.Empty) && (pTo != string.Empty))
				{
					// Spaces and colons are stripped after validation, so "08:00 LOCAL" to "09:30
					// LOCAL" gives "0800LOCAL-0930LOCAL", which is then shortened below to
					// "0800L-0930L".
					result = string.Format("{0}-{1}", pFrom, pTo).Trim().Replace(" ", string.Empty).Replace(":", string.Empty);
					// LOCAL is too long!
					result = result.Replace("LOCAL", "L");
				}
			}

			return result;
		}
	}
}
