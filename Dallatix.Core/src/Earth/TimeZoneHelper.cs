using System;
using System.IO;
using CommonLibrary.Logging;
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;
using NodaTime;
using NodaTime.TimeZones;

namespace Dallatix.Core.Earth
{
    /// <summary>
    /// A helper class for timezone-specific things
    /// </summary>
    public class TimeZoneHelper
    {
        private static TimeZoneHelper mInstance;

        private IDateTimeZoneProvider mProvider;

        /// <summary>
        /// Lazy singleton without locking; concurrent first calls may each build a helper, and the
        /// last one wins.
        /// </summary>
        private static TimeZoneHelper Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new TimeZoneHelper();
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Drops the helper so the next call reloads the time zone database, for example after the
        /// data file changes.
        /// </summary>
        public static void ResetMemoization()
        {
            mInstance = null;
        }

        private TimeZoneHelper()
        {
            // First try loading a TZ database from RalreViaData
            try
            {
                // A bundled time zone file is preferred over the database built into NodaTime. Any
                // read or parse failure falls back to the built-in one. If both fail, every
                // conversion returns null.
                string tPath = RalreviaHelper.BinaryData.TZDB_NZD;
                if (tPath != string.Empty && File.Exists(tPath))
                {
                    using (MemoryStream tMemoryStream = new MemoryStream(File.ReadAllBytes(tPath)))
                    {
                        TzdbDateTimeZoneSource source = TzdbDateTimeZoneSource.FromStream(tMemoryStream);
                        this.mProvider = new DateTimeZoneCache(source);
                    }
                    DLogger.WriteLog("Loaded TZ database: " + this.mProvider.VersionId);
                }
            }
            catch (Exception)
            {
                mProvider = null;
            }

            // If that failed, use the built-in database
            if (mProvider == null)
            {
                try
                {
                    mProvider = DateTimeZoneProviders.Tzdb;
                    DLogger.WriteLog("Built-in TZ database: " + this.mProvider.VersionId);
                }
                catch (Exception)
                {
                    mProvider = null;
                }
            }
        }

        private static bool IsProviderLoaded
        {
            get
            {
                return Instance.mProvider != null;
            }
        }

        /// <summary>
        /// Calculates a LOCAL DateTime for a given timezone based on UTC DateTime information
        /// </summary>
        /// <param name="pUtcDateTime">A UTC DateTime</param>
        /// <param name="pDateTimeZoneName">A timezone name from the IANA timezone database</param>
        /// <returns>A LOCAL DateTime which does not have a specified kind</returns>
        public static DateTime? GetLocalDateTimeForUtc(DateTime pUtcDateTime, string pDateTimeZoneName)
        {
            DateTime? tReturnDateTime = null;
            if (IsProviderLoaded)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(pDateTimeZoneName))
                    {
                        DateTimeZone tTimeZone = Instance.mProvider.GetZoneOrNull(pDateTimeZoneName);
                        if (tTimeZone != null)
                        {
                            // Seconds are kept but milliseconds are dropped, and the Kind of the
                            // input is ignored; the fields are taken as UTC.
                            tReturnDateTime = Instant.FromUtc(pUtcDateTime.Year, pUtcDateTime.Month, pUtcDateTime.Day, pUtcDateTime.Hour, pUtcDateTime.Minute, pUtcDateTime.Second).InZone(tTimeZone).ToDateTimeUnspecified();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return tReturnDateTime;
        }

        /// <summary>
        /// Calculates a LOCAL DateTime for a given timezone based on UTC DateTime information
        /// </summary>
        /// <param name="pUtcDateTime">A UTC DateTime</param>
        /// <param name="pTimeZoneId">A database Id for a timezone from the IANA timezone database</param>
        /// <returns>A LOCAL DateTime which does not have a specified kind</returns>
        public static DateTime? GetLocalDateTimeForUtc(DateTime pUtcDateTime, int pDateTimeZoneId)
        {
            return GetLocalDateTimeForUtc(pUtcDateTime, IanaTimeZone.GetTzNameForTzId(pDateTimeZoneId));
        }

        /// <summary>
        /// Calculates a UTC DateTime for a given timezone based on LOCAL DateTime information
        /// </summary>
        /// <param name="pLocalDateTime">A LOCAL DateTime</param>
        /// <param name="pDateTimeZoneId">A database Id for a timezone from the IANA timezone database</param>
        /// <returns>A UTC DateTime which does not have a specified kind</returns>
        public static DateTime? GetUtcDateTimeForLocal(DateTime pLocalDateTime, int pDateTimeZoneId)
        {
            return GetUtcDateTimeForLocal(pLocalDateTime, IanaTimeZone.GetTzNameForTzId(pDateTimeZoneId));
        }

        /// <summary>
        /// Calculates a UTC DateTime for a given timezone based on LOCAL DateTime information
        /// </summary>
        /// <param name="pLocalDateTime">A LOCAL DateTime</param>
        /// <param name="pDateTimeZoneName">A timezone name from the IANA timezone database</param>
        /// <returns>A UTC DateTime which does not have a specified kind</returns>
        public static DateTime? GetUtcDateTimeForLocal(DateTime pLocalDateTime, string pDateTimeZoneName)
        {
            DateTime? tReturnDateTime = null;
            if (IsProviderLoaded)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(pDateTimeZoneName))
                    {
                        DateTimeZone tTimeZone = Instance.mProvider.GetZoneOrNull(pDateTimeZoneName);
                        if (tTimeZone != null)
                        {
                            LocalDateTime tLocalDt = LocalDateTime.FromDateTime(pLocalDateTime);
                            // Leniently resolves ambiguous or skipped local times from DST
                            // changes: a skipped time moves forward, and an ambiguous one takes
                            // the earlier offset, instead of throwing.
                            tReturnDateTime = tTimeZone.AtLeniently(tLocalDt).ToDateTimeUtc();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return tReturnDateTime;
        }

        /// <summary>
        /// Calculates the UTC Offset (in milliseconds) for a given timezone and a UTC DateTime
        /// </summary>
        /// <param name="pUtcDateTime">A UTC DateTime</param>
        /// <param name="pTimeZoneId">A database Id for a timezone from the IANA timezone database</param>
        /// <returns>The offset in milliseconds</returns>
        public static int? GetUtcOffsetMillisecondsForUtc(DateTime pUtcDateTime, string pDateTimeZoneName)
        {
            int? tReturnOffsetMilliseconds = null;
            if (IsProviderLoaded)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(pDateTimeZoneName))
                    {
                        var tTimeZone = Instance.mProvider.GetZoneOrNull(pDateTimeZoneName);
                        if (tTimeZone != null)
                        {
                            var tInstant = Instant.FromUtc(pUtcDateTime.Year, pUtcDateTime.Month, pUtcDateTime.Day, pUtcDateTime.Hour, pUtcDateTime.Minute, pUtcDateTime.Second);
                            // Offset.Milliseconds is the whole offset in milliseconds. Example:
                            // UTC+5:30 gives 19800000.
                            tReturnOffsetMilliseconds = tTimeZone.GetUtcOffset(tInstant).Milliseconds;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return tReturnOffsetMilliseconds;
        }

        /// <summary>
        /// Calculates the UTC Offset (in milliseconds) for a given timezone and a UTC DateTime
        /// </summary>
        /// <param name="pUtcDateTime">A UTC DateTime</param>
        /// <param name="pTimeZoneId">A database Id for a timezone from the IANA timezone database</param>
        /// <returns>The offset in milliseconds</returns>
        public static int? GetUtcOffsetMillisecondsForUtc(DateTime pUtcDateTime, int pDateTimeZoneId)
        {
            return GetUtcOffsetMillisecondsForUtc(pUtcDateTime, IanaTimeZone.GetTzNameForTzId(pDateTimeZoneId));
        }

        /// <summary>
        /// Calculates the UTC Offset (in milliseconds) for a given timezone and a LOCAL DateTime
        /// </summary>
        /// <param name="pLocalDateTime">A LOCAL DateTime</param>
        /// <param name="pTimeZoneId">A database Id for a timezone from the IANA timezone database</param>
        /// <returns>The offset in milliseconds</returns>
        public static int? GetUtcOffsetMillisecondsForLocal(DateTime pLocalDateTime, string pDateTimeZoneId)
        {
            int? tReturnOffsetMilliseconds = null;
            if (IsProviderLoaded)
            {
                // Derives the offset by first converting local to UTC, so DST gaps and overlaps
                // resolve the same lenient way as GetUtcDateTimeForLocal.
                DateTime? tUtcDt = GetUtcDateTimeForLocal(pLocalDateTime, pDateTimeZoneId);
                if (tUtcDt.HasValue)
                {
                    tReturnOffsetMilliseconds = GetUtcOffsetMillisecondsForUtc(tUtcDt.Value, pDateTimeZoneId);
                }
            }
            return tReturnOffsetMilliseconds;
        }

        /// <summary>
        /// Calculates the UTC Offset (in milliseconds) for a given timezone and a LOCAL DateTime
        /// </summary>
        /// <param name="pLocalDateTime">A LOCAL DateTime</param>
        /// <param name="pTimeZoneId">A database Id for a timezone from the IANA timezone database</param>
        /// <returns>The offset in milliseconds</returns>
        public static int? GetUtcOffsetMillisecondsForLocal(DateTime pLocalDateTime, int pDateTimeZoneId)
        {
            return GetUtcOffsetMillisecondsForLocal(pLocalDateTime, IanaTimeZone.GetTzNameForTzId(pDateTimeZoneId));
        }

        /// <summary>
        /// Returns a Tuple with LocalDateTime, UTCDateTime and timezone description strings, from an Entry Date, an Entry Time string and a TimeZone database Id
        /// </summary>
        public static Tuple<DateTime?, DateTime?, String, String> GetLocalAndUtcTime(DateTime pDate, string pTimeString, int pTZId)
        {
            DateTime? tLocalDateTime = null;
            DateTime? tUTCDateTime = null;
            string tTitleSuffix = string.Empty;
            string tSubtitle = string.Empty;
            TimeOfDayHelper.DateTimeWithType tDateTimeWithType = TimeOfDayHelper.GetDateTimeWithType(pDate, pTimeString);
            if (tDateTimeWithType != null && tDateTimeWithType.Value != DateTime.MinValue)
            {
                if (tDateTimeWithType.Type == TimeOfDayHelper.DateTimeWithType.DateTimeType.LOCAL)
                {
                    tLocalDateTime = tDateTimeWithType.Value;
                    if (pTZId != 0)
                    {
                        tUTCDateTime = TimeZoneHelper.GetUtcDateTimeForLocal(tDateTimeWithType.Value, pTZId);
                        if (tUTCDateTime != null)
                        {
                            tTitleSuffix = "utc";
                            tSubtitle = CreateOffsetStringFromMilliseconds(TimeZoneHelper.GetUtcOffsetMillisecondsForLocal(tDateTimeWithType.Value, pTZId));
                        }
                    }
                }
                else
                {
                    if (pTZId != 0)
                    {
                        tLocalDateTime = TimeZoneHelper.GetLocalDateTimeForUtc(tDateTimeWithType.Value, pTZId);
                        if (tLocalDateTime != null)
                        {
                            tTitleSuffix = "local";
                            tSubtitle = CreateOffsetStringFromMilliseconds(TimeZoneHelper.GetUtcOffsetMillisecondsForUtc(tDateTimeWithType.Value, pTZId));
                        }
                    }

                    tUTCDateTime = tDateTimeWithType.Value;
                }
            }
            return new Tuple<DateTime?, DateTime?, String, String>(tLocalDateTime, tUTCDateTime, tTitleSuffix, tSubtitle);
        }

        public static string CreateOffsetStringFromMilliseconds(int? pOffset)
        {
            string tReturn = string.Empty;
            if (pOffset.HasValue)
            {
                int tMillis = pOffset.Value;
                string tSign = tMillis < 0 ? "-" : "+";
                // Integer division drops seconds. Example: -34200000 ms gives "-9:30", and
                // +3600000 gives "+1" with no minutes part. Zero gives "+0".
                int tMinutes = Math.Abs(tMillis) / 60000;
                int tHours = tMinutes / 60;
                int tMin = tMinutes % 60;
                tReturn = tSign + tHours.ToString() + (tMin != 0 ? ":" + tMin.ToString("00") : string.Empty);
            }
            return tReturn;
        }

    }
}
