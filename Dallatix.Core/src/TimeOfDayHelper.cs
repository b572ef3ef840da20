/*
 * Parses and normalizes time-of-day strings of the form "hh:mm", optionally followed by a space
 * and a qualifier such as AM, PM, LOCAL, Z, UTC or GMT. GetTimeOfDayComponents is the shared
 * parser that minute conversion, validation and qualifier copying build on. GetValidatedFormatted
 * maps UTC synonyms to Setting.UTCFORMAT and applies the minute granularity. Durations are either
 * plain clock differences that wrap past midnight or, when a date and airports are known, UTC
 * spans derived from each airport's time zone. Two nested types carry a DateTime tagged UTC or
 * LOCAL, and a time string with a signed day offset.
 */
using System;
using System.Text.RegularExpressions;
using Dallatix.Core.DataModels;
using Dallatix.Core.Earth;

namespace Dallatix.Core
{
    public static class TimeOfDayHelper
    {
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

        public static string[] GetTimeOfDayComponents(string txtValue)
        {
            string[] result = null;

            if (!string.IsNullOrEmpty(txtValue))
            {
                txtValue = txtValue.Trim();
                // Each part needs exactly two digits, and a qualifier needs whitespace before it.
                // "07:05 pm" gives ["07","05","PM"], "07:05" gives an empty third entry, and
                // "7:05" or "07:05Z" give null. No range check is made, so "99:99" still splits.
                Regex rxCombined = new Regex(@"^(\d{2}):(\d{2})(\s+(\w*))?$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                Match m = rxCombined.Match(txtValue);
                if (m.Success)
                {
                    result = new string[]
                    {
                            m.Groups[1].Value,
                            m.Groups[2].Value,
                            m.Groups[4].Value.ToUpperInvariant(),
                    };
                }
            }

            return result;
        }

        /// <summary>
        /// Tests only the ending: Z, UTC or GMT in any case, optionally followed by whitespace,
        /// with no word boundary, so any text whose last letter is Z matches.
        /// </summary>
        private static readonly Regex rxIsUTC = new Regex(@".*((Z)|(UTC)|(GMT))\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public static int ConvertToMinutesAfterMidnight(string txtValue)
        {
            int mams = -1;
            string[] toc = GetTimeOfDayComponents(txtValue);
            if (toc != null)
            {
                int hour = int.Parse(toc[0]);
                int minute = int.Parse(toc[1]);
                string qualifier = toc[2];

                // An hour above 12 is read as afternoon and hour 0 as 12 AM, whichever of AM or PM
                // was written.
                if (qualifier == "AM" || qualifier == "PM")
                {
                    if (hour > 12) { hour -= 12; qualifier = "PM"; }
                    if (hour == 0) { hour = 12; qualifier = "AM"; }
                }

                // "07:00 PM" gives (7+12)*60 = 1140, and "12:10 AM" gives (12-12)*60+10 = 10.
                // "13:35 AM" becomes 1 PM and gives 815. LOCAL, UTC or no qualifier uses the hour
                // as is, so "25:00" gives 1500.
                mams = ((hour + (qualifier == "PM" && hour != 12 ? 12 : 0) - (qualifier == "AM" && hour == 12 ? 12 : 0)) * 60) + minute;
            }
            return mams;
        }

        /// <summary>
        /// Shifts by a whole day only for offsets of exactly -1 or +1, so previous-day values are
        /// negative: "22:00" with -1 gives 1320 - 1440 = -120. An unparseable time stays -1 without
        /// shifting.
        /// </summary>
        public static int ConvertToMinutesAfterMidnight(TimeOfDayWithDateOffset pTimeOfDayWithDateOffset)
        {
            int mams = ConvertToMinutesAfterMidnight(pTimeOfDayWithDateOffset.TimeOfDay);
            if (mams != -1)
            {
                if (pTimeOfDayWithDateOffset.DateOffset == -1)
                {
                    mams -= 1440;
                }
                else if (pTimeOfDayWithDateOffset.DateOffset == +1)
                {
                    mams += 1440;
                }
            }
            return mams;
        }

        /// <summary>
        /// Qualifiers only affect AM/PM hours here, so UTC and local times are compared as clock
        /// values. A finish earlier than the start counts as the next day: 23:00 to 01:00 gives
        /// (1440 - 1380) + 60 = 120. Equal times give 0, and either side failing to parse gives -1.
        /// </summary>
        public static int DifferenceMinutes(string startValue, string finishValue)
        {
            int result = -1;
            int val1 = ConvertToMinutesAfterMidnight(startValue);
            int val2 = ConvertToMinutesAfterMidnight(finishValue);
            if (val1 >= 0 && val2 >= 0)
            {
                if (val2 >= val1)
                {
                    result = val2 - val1;
                }
                else
                {
                    result = (1440 - val1) + val2;
                }
            }
            return result;
        }

        /// <summary>
        /// Prefers the UTC span derived from the airports' time zones when a date and both airports
        /// are given. It falls back to the clock difference when that span is unavailable or
        /// negative, for example when a time lacks an upper-case qualifier or an airport's TZID is
        /// 0.
        /// </summary>
        public static int DifferenceMinutes(DateTime? pDate, string pStartTimeOfDay, string pFinishTimeOfDay, Airport pStartAirport, Airport pFinishAirport)
        {
            int result = -1;
            if (pDate != null && pStartAirport != null && pFinishAirport != null)
            {
                DateTime[] dts = CalculateStartFinishUtcIfPossible(pDate.Value, pStartTimeOfDay, pFinishTimeOfDay, pStartAirport.ID, pFinishAirport.ID);
                if (dts != null && dts.Length == 2)
                {
                    result = (int)(dts[1] - dts[0]).TotalMinutes;
                }
            }
            if (result < 0)
            {
                result = DifferenceMinutes(pStartTimeOfDay, pFinishTimeOfDay);
            }
            return result;
        }

        /// <summary>
        /// Returns "" for text that does not split or has an hour above 23 or a minute above 59.
        /// Otherwise it rebuilds "hh:mm QUALIFIER" with two-digit parts.
        /// </summary>
        public static string GetValidatedFormatted(string txtValue)
        {
            string result = string.Empty;

            string[] toc = GetTimeOfDayComponents(txtValue);
            if (toc != null)
            {
                int hour = int.Parse(toc[0]);
                int minute = int.Parse(toc[1]);
                string qualifier = toc[2];

                if (hour > 23 || minute > 59)
                {
                    return result;
                }

                // LOCAL and AM/PM are kept; Z, UTC, GMT and the configured UTC marker all become
                // Setting.UTCFORMAT, and any other word is dropped.
                if (qualifier == "AM" || qualifier == "PM")
                {
                    if (hour > 12) { hour -= 12; qualifier = "PM"; }
                    if (hour == 0) { hour = 12; qualifier = "AM"; }
                }
                else if (qualifier == "LOCAL")
                {
                }
                else if (qualifier == "Z" || qualifier == "UTC" || qualifier == "GMT" || qualifier == Setting.UTCFORMAT)
                {
                    qualifier = Setting.UTCFORMAT;
                }
                else
                {
                    qualifier = string.Empty;
                }

                // Rounds to the nearest multiple of MINUTEGRANULARITY, and Convert.ToInt32 rounds
                // halves to even. With 5, minute 58 gives 11.6, then 12, then 60, which is pulled
                // back to 55 rather than carried into the hour. With 2, minute 5 gives 2.5, then
                // 2, then 4. A granularity of 0 makes Convert.ToInt32 throw OverflowException.
                int mg = Setting.MINUTEGRANULARITY;
                minute = Convert.ToInt32((double)minute / mg) * mg;
                if (minute >= 60) minute -= mg;

                // Trim drops the trailing space when the qualifier is empty, so hour 7 and minute
                // 5 give "07:05".
                result = string.Format("{0:00}:{1:00} {2}", hour, minute, qualifier).Trim();
            }

            return result;
        }

        public static string ConvertToSameTimeType(string pValue, string pReferenceValue)
        {
            return ConvertToSameTimeType(TimeOfDayHelper.ConvertToMinutesAfterMidnight(pValue), pReferenceValue);
        }

        public static string ConvertToSameTimeType(int valueMinutesAfterMidnight, string pReferenceValue)
        {
            // The bare form is what is returned when the reference gives no qualifier. A negative
            // value such as -1 formats as "00:-01", and 1440 or more gives an hour of 24 or
            // higher, so both validate to "".
            string txtValue = TimeOfDayHelper.GetValidatedFormatted(string.Format(@"{0:00}:{1:00}", valueMinutesAfterMidnight / 60, valueMinutesAfterMidnight % 60));

            string[] toc = GetTimeOfDayComponents(pReferenceValue);
            if (toc != null)
            {
                string qualifier = toc[2];
                if (valueMinutesAfterMidnight >= 0)
                {
                    // For an AM/PM reference, the half of the day comes from the value: with
                    // granularity 1, 810 minutes against "09:00 AM" becomes "13:30 PM", which
                    // GetValidatedFormatted turns into "01:30 PM". Other reference qualifiers are
                    // copied and then normalized there.
                    if (qualifier == "AM" || qualifier == "PM")
                    {
                        if (valueMinutesAfterMidnight < 720)
                        {
                            qualifier = "AM";  // 12 hours in minutes
                        }
                        else
                        {
                            qualifier = "PM";
                        }
                    }
                    txtValue = TimeOfDayHelper.GetValidatedFormatted(string.Format(@"{0:00}:{1:00} {2}", valueMinutesAfterMidnight / 60, valueMinutesAfterMidnight % 60, qualifier));
                }
            }
            return txtValue;
        }

        public static bool HasUtcTimeQualifier(string pString)
        {
            bool result = false;
            if (!string.IsNullOrWhiteSpace(pString))
            {
                result = TimeOfDayHelper.rxIsUTC.IsMatch(pString);
            }
            return result;
        }

        /// <summary>
        /// Only LOCAL, AM and PM endings count, in any case and after trimming; a bare trailing A
        /// or L does not.
        /// </summary>
        public static bool HasLocalTimeQualifier(string pString)
        {
            bool result = false;
            if (!string.IsNullOrWhiteSpace(pString))
            {
                string localTimeString = pString.Trim().ToUpperInvariant();
                result = localTimeString.EndsWith("LOCAL") || localTimeString.EndsWith("AM") || localTimeString.EndsWith("PM");
            }
            return result;
        }

        /// <summary>
        /// Parses only text that ends in a UTC marker and also has the "hh:mm QUALIFIER" shape, so
        /// "13:35Z" returns false and leaves result untouched. Null input makes Regex.IsMatch throw
        /// ArgumentNullException.
        /// </summary>
        public static bool TryConvertToMinutesAfterMidnightIfUTC(string pString, ref int result)
        {
            int mams = -1;
            if (rxIsUTC.IsMatch(pString))
            {
                mams = TimeOfDayHelper.ConvertToMinutesAfterMidnight(pString);
            }

            if (mams == -1)
            {
                return false;
            }

            result = mams;
            return true;
        }

        /// <summary>
        /// Either end failing validation returns "". Otherwise spaces and colons are removed and
        /// LOCAL is shortened, so "07:05 pm" to "13:35 local" gives "0705PM-1335L" with granularity
        /// 1.
        /// </summary>
        public static string GetFormattedRangeShort(string pFrom, string pTo)
        {
            string result = string.Empty;
            if (!string.IsNullOrWhiteSpace(pFrom) && !string.IsNullOrWhiteSpace(pTo))
            {
                pFrom = GetValidatedFormatted(pFrom);
                pTo = GetValidatedFormatted(pTo);

                if (pFrom != string.Empty && pTo != string.Empty)
                {
                    result = string.Format("{0}-{1}", pFrom, pTo).Trim().Replace(" ", string.Empty).Replace(":", string.Empty); // e.g. "13:35 LOCAL" -> "1335LOCAL"
                    result = result.Replace("LOCAL", "L");
                }
            }
            return result;
        }

        /// <summary>
        /// A value with no qualifier, or one that does not split, takes the assumed type, so it
        /// counts as hidden whenever that type is non-empty. An explicit qualifier is compared
        /// upper-cased but with no mapping of UTC synonyms.
        /// </summary>
        public static bool IsTimeTypeHidden(string txtValue)
        {
            string[] tc = GetTimeOfDayComponents(txtValue);
            string timeType = tc != null ? tc[2] : string.Empty;
            if (timeType == string.Empty)
            {
                timeType = Setting.TIMETYPEASSUME == "UTC" ? Setting.UTCFORMAT : Setting.TIMETYPEASSUME;
            }
            if (timeType == string.Empty) timeType = Setting.UTCFORMAT;
            return timeType == (Setting.TIMETYPEASSUME == "UTC" ? Setting.UTCFORMAT : Setting.TIMETYPEASSUME);
        }

        /// <summary>
        /// Immutable pairing of a DateTime with its UTC or LOCAL tag, produced by
        /// GetDateTimeWithType.
        /// </summary>
        public class DateTimeWithType
        {
            public DateTimeWithType(DateTime pValue, DateTimeType pType)
            {
                this.Value = pValue;
                this.Type = pType;
            }
            public readonly DateTime Value;
            public enum DateTimeType
            {
                UTC,
                LOCAL,
            };
            public readonly DateTimeType Type;
        }

        /// <summary>
        /// Each side must carry a recognized upper-case qualifier, or GetDateTimeWithType returns
        /// null and so does this method. UTC sides are used as is, and LOCAL sides are converted
        /// through their airport's TZID. A TZID of 0 leaves that side unconverted, which also makes
        /// the result null.
        /// </summary>
        public static DateTime[] CalculateStartFinishUtcIfPossible(DateTime pStartDate, DateTime pFinishDate, string pStartTimeOfDay, string pFinishTimeOfDay, int pStartAirportId, int pFinishAirportId)
        {
            DateTime[] result = null;
            DateTimeWithType startDT = GetDateTimeWithType(pStartDate, pStartTimeOfDay);
            DateTimeWithType finishDT = GetDateTimeWithType(pFinishDate, pFinishTimeOfDay);
            if (startDT != null && finishDT != null)
            {
                DateTime? startUTC = null;
                DateTime? finishUTC = null;
                int startTZID = 0;
                int finishTZID = 0;
                if (startDT.Type == DateTimeWithType.DateTimeType.UTC)
                {
                    startUTC = startDT.Value;
                }
                else
                {
                    startTZID = Airport.ListEntry.GetById(pStartAirportId).TZID;
                    if (startTZID != 0)
                    {
                        startUTC = TimeZoneHelper.GetUtcDateTimeForLocal(startDT.Value, startTZID);
                    }
                }

                if (finishDT.Type == DateTimeWithType.DateTimeType.UTC)
                {
                    finishUTC = finishDT.Value;
                }
                else
                {
                    finishTZID = Airport.ListEntry.GetById(pFinishAirportId).TZID;
                    if (finishTZID != 0)
                    {
                        finishUTC = TimeZoneHelper.GetUtcDateTimeForLocal(finishDT.Value, finishTZID);
                    }
                }

                if (startUTC != null && finishUTC != null)
                {
                    // test potential finish before start
                    if (startUTC.Value > finishUTC.Value)
                    {
                        // adjust finish to next day and try again
                        finishDT = GetDateTimeWithType(pFinishDate.AddDays(1), pFinishTimeOfDay);
                        // The retried finish has the same qualifier, and a local finish reuses
                        // finishTZID, which is non-zero here because finishUTC was set from it.
                        // Only one day is added.
                        if (finishDT.Type == DateTimeWithType.DateTimeType.UTC)
                        {
                            finishUTC = finishDT.Value;
                        }
                        else
                        {
                            if (finishTZID != 0)
                            {
                                finishUTC = TimeZoneHelper.GetUtcDateTimeForLocal(finishDT.Value, finishTZID);
                            }
                        }
                    }
                    // Start 23:30 Z and finish 01:10 Z on one date first put the finish before the
                    // start; the finish moves to the next day and the pair spans 100 minutes.
                    result = new DateTime[] { startUTC.Value, finishUTC.Value };
                }
            }
            return result;
        }
        /// <summary>
        /// Both ends use the same calendar date, and an earlier finish is moved to the next day by
        /// the overload above.
        /// </summary>
        public static DateTime[] CalculateStartFinishUtcIfPossible(DateTime pDate, string pStartTimeOfDay, string pFinishTimeOfDay, int pStartAirportId, int pFinishAirportId)
        {
            return CalculateStartFinishUtcIfPossible(pDate, pDate, pStartTimeOfDay, pFinishTimeOfDay, pStartAirportId, pFinishAirportId);
        }

        /// <summary>
        /// Unlike GetTimeOfDayComponents, this pattern is case-sensitive and the qualifier is not
        /// upper-cased. So "07:00 pm", "07:00 utc" and values with no qualifier all return null.
        /// </summary>
        public static DateTimeWithType GetDateTimeWithType(DateTime pDate, string pTimeOfDay)
        {
            DateTimeWithType result = null;
            Regex rxCombined = new Regex(@"^(\d{2}):(\d{2})(\s+(\w*))?$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
            Match m = rxCombined.Match(pTimeOfDay ?? string.Empty);
            if (m.Success)
            {
                int hour = 0;
                if (!int.TryParse(m.Groups[1].Value, out hour))
                {
                    hour = 0;
                }
                int minute = 0;
                if (!int.TryParse(m.Groups[2].Value, out minute))
                {
                    minute = 0;
                }
                string qualifier = m.Groups[4].Value;

                // AM/PM become a 24-hour LOCAL time: "12:30 AM" gives hour 0, and "07:00 PM" gives
                // 19. "13:00 AM" is read as 1 PM, giving 13, and hour 0 with AM stays 0.
                switch (qualifier)
                {
                    case "AM":
                    case "PM":
                        {
                            if (hour > 12) { hour -= 12; qualifier = "PM"; }
                            if (qualifier == "AM")
                            {
                                if (hour == 12)
                                {
                                    hour = 0;
                                }
                            }
                            else
                            {
                                if (hour != 12)
                                {
                                    hour += 12;
                                }
                            }
                            qualifier = "LOCAL";
                        }
                        break;
                    case "LOCAL":
                    case "Z":
                    case "UTC":
                    case "GMT":
                        break;
                    default:
                        qualifier = string.Empty;
                        break;
                }

                DateTime dt = DateTime.MinValue;
                // The DateTime constructor throws ArgumentOutOfRangeException for an hour above 23
                // or a minute above 59, and the MinValue marker turns that into a null result.
                try
                {
                    dt = new DateTime(pDate.Year, pDate.Month, pDate.Day, hour, minute, 0);
                }
                catch (Exception)
                {
                    dt = DateTime.MinValue;
                }
                if (dt != DateTime.MinValue && qualifier != string.Empty)
                {
                    if (qualifier == "LOCAL")
                    {
                        result = new TimeOfDayHelper.DateTimeWithType(dt, TimeOfDayHelper.DateTimeWithType.DateTimeType.LOCAL);
                    }
                    else
                    {
                        result = new TimeOfDayHelper.DateTimeWithType(dt, TimeOfDayHelper.DateTimeWithType.DateTimeType.UTC);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Equality, hashing and ToString use the stored text exactly as kept, so "01:15" and
        /// "01:15 LOCAL" are different values.
        /// </summary>
        public class TimeOfDayWithDateOffset : IEquatable<TimeOfDayWithDateOffset>
        {
            /// <summary>
            /// A single leading "-" or "+" sets the offset to -1 or +1 and is stripped, so "+01:15"
            /// gives TimeOfDay "01:15" with offset +1.
            /// </summary>
            public TimeOfDayWithDateOffset(string pTimeOfDayWithDateOffsetString)
            {
                pTimeOfDayWithDateOffsetString = (pTimeOfDayWithDateOffsetString ?? string.Empty).Trim();
                if (pTimeOfDayWithDateOffsetString.StartsWith("-"))
                {
                    this.mTimeOfDay = pTimeOfDayWithDateOffsetString.Substring(1, pTimeOfDayWithDateOffsetString.Length - 1);
                    this.mDateOffset = -1;
                }
                else if (pTimeOfDayWithDateOffsetString.StartsWith("+"))
                {
                    this.mTimeOfDay = pTimeOfDayWithDateOffsetString.Substring(1, pTimeOfDayWithDateOffsetString.Length - 1);
                    this.mDateOffset = +1;
                }
                else
                {
                    this.mTimeOfDay = pTimeOfDayWithDateOffsetString;
                    this.mDateOffset = 0;
                }
            }

            /// <summary>
            /// Clamps the offset by its sign, so 3 becomes +1 and -5 becomes -1.
            /// </summary>
            public TimeOfDayWithDateOffset(string pTimeOfDay, int pDateOffset)
            {
                this.mTimeOfDay = (pTimeOfDay ?? string.Empty).Trim();
                if (pDateOffset < 0)
                {
                    this.mDateOffset = -1;
                }
                else if (pDateOffset > 0)
                {
                    this.mDateOffset = +1;
                }
                else
                {
                    this.mDateOffset = 0;
                }
            }

            /// <summary>
            /// Reverses the string constructor, so "+01:15" round-trips; an empty time yields ""
            /// even when the offset is non-zero.
            /// </summary>
            public override string ToString()
            {
                string str = string.Empty;
                if (this.mTimeOfDay != string.Empty)
                {
                    str = string.Format("{0}{1}{2}", this.mDateOffset < 0 ? "-" : "", this.mDateOffset > 0 ? "+" : "", this.mTimeOfDay);
                }
                return str;
            }

            private int mDateOffset;
            public string TimeOfDay
            {
                get
                {
                    return this.mTimeOfDay;
                }
            }
            private string mTimeOfDay = string.Empty;
            /// <summary>
            /// The setter stores any value without clamping, while the minutes conversion shifts
            /// only for exactly -1 or +1. Changing it also changes GetHashCode.
            /// </summary>
            public int DateOffset
            {
                get
                {
                    return this.mDateOffset;
                }

                set
                {
                    this.mDateOffset = value;
                }
            }

            public bool Equals(TimeOfDayWithDateOffset other)
            {
                if (other == null)
                {
                    return false;
                }
                return this.mTimeOfDay == other.mTimeOfDay && this.mDateOffset == other.mDateOffset;
            }

            public override bool Equals(object obj)
            {
                return this.Equals(obj as TimeOfDayHelper.TimeOfDayWithDateOffset);
            }
            /// <summary>
            /// Built from the same two fields that Equals compares, so equal instances hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                return string.Format("{0}|{1}", this.mTimeOfDay, this.mDateOffset).GetHashCode();
            }

            /// <summary>
            /// Object.Equals treats two nulls as equal and one null as unequal; otherwise the
            /// Equals override above decides.
            /// </summary>
            public static bool operator ==(TimeOfDayWithDateOffset left, TimeOfDayWithDateOffset right)
            {
                return Object.Equals(left, right);
            }
            public static bool operator !=(TimeOfDayWithDateOffset left, TimeOfDayWithDateOffset right)
            {
                return !Object.Equals(left, right);
            }
        }
    }
}
