/*
 * Renders a time-of-day string in one of two configured composite formats: one for UTC values and
 * one for local values. Each format comes from a fixed whitelist built by crossing four
 * hour/minute layouts with time-type suffixes. The factories validate both formats and read the
 * assumed time type from settings, and the instance keeps these three values for every later
 * Format call. Format parses the input through TimeOfDayHelper into minutes after midnight, then
 * picks UTC or local from the input's own suffix or from the fallback. It applies the matching
 * format, switching to a 12-hour clock when the local format ends in AM or A, and returns input it
 * cannot parse or has no format for trimmed but otherwise unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dallatix.Core.DataModels;

namespace Dallatix.Core
{
    public class TimeOfDayFormatter
    {
        /// <summary>
        /// Unknown is never produced by GetFallbackTimeType or chosen in Format, so only Utc and
        /// Local affect output.
        /// </summary>
        private enum TimeType
        {
            Unknown,
            Utc,
            Local,
        }

        /// <summary>
        /// {0} is hours and {1} is minutes, and D2 pads to two digits, so 9 hours 5 minutes gives
        /// "905", "9:05", "0905" and "09:05" in this order.
        /// </summary>
        private static readonly string[] TIME_ONLY_FORMAT_STRINGS =
        {
            "{0}{1:D2}",
            "{0}:{1:D2}",
            "{0:D2}{1:D2}",
            "{0:D2}:{1:D2}",
        };

        /// <summary>
        /// Suffixes are appended literally after a layout; the empty entry yields a format that
        /// shows no time type.
        /// </summary>
        private static readonly string[] UTC_TIME_TYPE_SPECIFIERS =
        {
            "",
            "Z",
            " Z",
            " UTC",
            " GMT",
            " ZULU",
        };

        /// <summary>
        /// The A and AM entries make Format use a 12-hour clock and swap the suffix to P or PM for
        /// afternoon values.
        /// </summary>
        private static readonly string[] LOCAL_TIME_TYPE_SPECIFIERS =
        {
            "",
            "L",
            " L",
            " LCL",
            " LOCAL",
            "A",
            " A",
            "AM",
            " AM",
        };

        /// <summary>
        /// Every layout is paired with every suffix, giving 4 × 6 = 24 UTC and 4 × 9 = 36 local
        /// entries; the flag marks entries built with the empty suffix.
        /// </summary>
        private static readonly (string, bool)[] UTC_TIME_FORMAT_VARIANTS = (from x in TIME_ONLY_FORMAT_STRINGS from y in UTC_TIME_TYPE_SPECIFIERS select (x + y, y == string.Empty)).ToArray();
        private static readonly (string, bool)[] LOCAL_TIME_FORMAT_VARIANTS = (from x in TIME_ONLY_FORMAT_STRINGS from y in LOCAL_TIME_TYPE_SPECIFIERS select (x + y, y == string.Empty)).ToArray();

        /// <summary>
        /// These are the lists the ValidOrDefault methods check against; matching is exact and
        /// case-sensitive, so a suffix of " UTC" is accepted but " utc" is not.
        /// </summary>
        public static readonly string[] UTC_TIME_FORMAT_STRINGS = (from x in UTC_TIME_FORMAT_VARIANTS select x.Item1).ToArray();
        public static readonly string[] LOCAL_TIME_FORMAT_STRINGS = (from x in LOCAL_TIME_FORMAT_VARIANTS select x.Item1).ToArray();

        /// <summary>
        /// Both defaults are the last layout, "{0:D2}:{1:D2}", so 13 hours 5 minutes renders as
        /// "13:05" with no suffix.
        /// </summary>
        public static readonly string DEFAULT_UTC_TIME_FORMAT_STRING_HIDE_TIME_TYPE = TIME_ONLY_FORMAT_STRINGS.Last();
        public static readonly string DEFAULT_LOCAL_TIME_FORMAT_STRING_HIDE_TIME_TYPE = TIME_ONLY_FORMAT_STRINGS.Last();

        /// <summary>
        /// This holds only the four bare layouts, because UTC and local contribute the same strings
        /// and the set collapses the duplicates.
        /// </summary>
        private static readonly HashSet<string> FORMAT_STRINGS_WITH_HIDDEN_TIME_TYPE = new HashSet<string>
        (
            (

                from x in UTC_TIME_FORMAT_VARIANTS
                where x.Item2 == true
                select x.Item1

            ).Concat
            (

                from x in LOCAL_TIME_FORMAT_VARIANTS
                where x.Item2 == true
                select x.Item1

            )
        );

        /// <summary>
        /// GetFor validates the setting values again, which leaves values that are already valid
        /// unchanged.
        /// </summary>
        public static TimeOfDayFormatter GetDefault()
        {
            string utc = ValidOrDefaultUtcTimeFormat(Setting.TIMEOFDAY_UTC_FORMAT);
            string local = ValidOrDefaultLocalTimeFormat(Setting.TIMEOFDAY_LOCAL_FORMAT);
            return GetFor(utc, local);
        }

        public static TimeOfDayFormatter GetFor(string pUtcTimeFormat, string pLocalTimeFormat)
        {
            string utc = ValidOrDefaultUtcTimeFormat(pUtcTimeFormat);
            string local = ValidOrDefaultLocalTimeFormat(pLocalTimeFormat);
            // The fallback is read once here, so an instance keeps the assumed type it was built
            // with.
            TimeType fallback = GetFallbackTimeType();
            return new TimeOfDayFormatter(utc, local, fallback);
        }

        /// <summary>
        /// Trims the input and turns null or anything not on the UTC list into "", which Format
        /// treats as leaving UTC values unformatted.
        /// </summary>
        public static string ValidOrDefaultUtcTimeFormat(string pInput)
        {
            string result = (pInput ?? string.Empty).Trim();
            if (result != string.Empty && !UTC_TIME_FORMAT_STRINGS.Contains(result))
            {
                result = string.Empty;
            }
            return result;
        }

        public static string ValidOrDefaultLocalTimeFormat(string pInput)
        {
            string result = (pInput ?? string.Empty).Trim();
            if (result != string.Empty && !LOCAL_TIME_FORMAT_STRINGS.Contains(result))
            {
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Returns true only for the four suffix-free layouts; blank or null input returns false
        /// without a lookup.
        /// </summary>
        public static bool IsHiddenTimeType(string pFormatString)
        {
            pFormatString = (pFormatString ?? string.Empty).Trim();
            if (pFormatString == string.Empty)
            {
                return false;
            }
            return FORMAT_STRINGS_WITH_HIDDEN_TIME_TYPE.Contains(pFormatString);
        }

        private readonly string mUtcTimeFormat;
        private readonly string mLocalTimeFormat;
        private readonly TimeType mFallbackTimeType;

        private TimeOfDayFormatter(string pUtcTimeFormat, string pLocalTimeFormat, TimeType pFallbackTimeType)
        {
            this.mUtcTimeFormat = pUtcTimeFormat;
            this.mLocalTimeFormat = pLocalTimeFormat;
            this.mFallbackTimeType = pFallbackTimeType;
        }

        /// <summary>
        /// If TIMETYPEASSUME is "UTC" it is replaced by UTCFORMAT, and a blank value falls through
        /// to UTCFORMAT. The first non-blank candidate means Utc only if it equals UTCFORMAT,
        /// otherwise Local. If both settings are blank, First throws InvalidOperationException.
        /// </summary>
        private static TimeType GetFallbackTimeType()
        {
            string stringZ = DataModels.Setting.UTCFORMAT;
            string TimeTypeAssume = DataModels.Setting.TIMETYPEASSUME;
            string fallback = (from s in new string[] { (TimeTypeAssume == "UTC" ? stringZ : TimeTypeAssume), stringZ } where !string.IsNullOrWhiteSpace(s) select s).First();
            if (fallback == stringZ)
            {
                return TimeType.Utc;
            }
            return TimeType.Local;
        }

        public string Format(string pValue)
        {
            string result = pValue?.Trim() ?? string.Empty;
            if (result != string.Empty)
            {
                if (mUtcTimeFormat != string.Empty || mLocalTimeFormat != string.Empty)
                {
                    // A result of -1 means the text is not "hh:mm" with an optional
                    // space-separated word, as with "9:05" or "13:35Z"; such input is returned
                    // trimmed.
                    int mams = TimeOfDayHelper.ConvertToMinutesAfterMidnight(result);
                    if (mams > -1)
                    {
                        int hours = mams / 60;
                        int minutes = mams % 60;

                        TimeType dataTimeType;
                        // The value's own suffix overrides the fallback, and UTC is tested first,
                        // so only values without a trailing Z, UTC or GMT reach the local test.
                        if (TimeOfDayHelper.HasUtcTimeQualifier(pValue))
                        {
                            dataTimeType = TimeType.Utc;
                        }
                        else if (TimeOfDayHelper.HasLocalTimeQualifier(pValue))
                        {
                            dataTimeType = TimeType.Local;
                        }
                        else
                        {
                            dataTimeType = mFallbackTimeType;
                        }

                        // When the detected type has no format configured, result keeps the
                        // trimmed input.
                        if (dataTimeType == TimeType.Utc && mUtcTimeFormat != string.Empty)
                        {
                            result = string.Format(mUtcTimeFormat, hours, minutes);
                        }
                        else if (dataTimeType == TimeType.Local && mLocalTimeFormat != string.Empty)
                        {
                            string AM = string.Empty;
                            string PM = string.Empty;

                            // The 12-hour clock is used only when the local format ends in AM or
                            // A, ignoring case; the whitelist layouts contain no letter A, so
                            // Replace below changes only the suffix.
                            if (mLocalTimeFormat.EndsWith("AM", StringComparison.InvariantCultureIgnoreCase))
                            {
                                AM = "AM";
                                PM = "PM";
                            }
                            else if (mLocalTimeFormat.EndsWith("A", StringComparison.InvariantCultureIgnoreCase))
                            {
                                AM = "A";
                                PM = "P";
                            }

                            if (PM != string.Empty)
                            {
                                // With format "{0:D2}:{1:D2} AM", 780 minutes gives 13 hours,
                                // which becomes 1 and renders as "01:00 PM". A value of 0 minutes
                                // gives hour 0, which becomes 12 and renders as "12:00 AM", and
                                // noon stays 12 with PM.
                                if (hours >= 12)
                                {
                                    if (hours > 12)
                                    {
                                        hours -= 12;
                                    }
                                    result = string.Format(mLocalTimeFormat.Replace(AM, PM), hours, minutes);
                                }
                                else
                                {
                                    if (hours == 0)
                                    {
                                        hours = 12;
                                    }
                                    result = string.Format(mLocalTimeFormat, hours, minutes);
                                }
                            }
                            else
                            {
                                // Local formats without an AM or A suffix keep the 24-hour value,
                                // so 13:00 with " LCL" renders as "13:00 LCL".
                                result = string.Format(mLocalTimeFormat, hours, minutes);
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
