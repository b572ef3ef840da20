/*
 * Groups logbook flights whose duty start and finish times overlap into numbered duty periods,
 * writes each flight's period id back to the LOG table, and keeps the periods in a static
 * in-memory store saved as a Base64 JSON application setting. RecalculateDutyPeriods loads
 * ListEntry rows by SQL, and GetRecalculatedDutyPeriodsForFlights merges them on a
 * minutes-since-1900-01-01 scale. AuxDutyPeriodStorage then receives the periods and a flight
 * count for each. The store loads lazily on first Instance access, either from the saved setting
 * or by a full recalculation. Reset clears both memory and the setting, so the next access
 * rebuilds it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Vici.CoolStorage;
using CommonLibrary;
using CommonLibrary.Logging;
using Newtonsoft.Json;

namespace Dallatix.Core.DataModels.Auxiliary
{
    [Serializable()]
    public class DutyPeriod
    {
        /// <summary>
        /// Application-setting key under which the serialized store is saved and read back.
        /// </summary>
        private const string AuxDutyPeriodStorageSettingKey = "AuxDutyPeriodStorage";

        /// <summary>
        /// Zone markers treated as UTC; they match as case-sensitive substrings anywhere in the
        /// text.
        /// </summary>
        private const string UtcRegexSpecifier = "GMT|Z|UTC";

        public const int UndefinedDutyPeriodID = -1;

        #region Public properties

        public int ID { get; set; }

        /// <summary>
        /// Minutes since 1900-01-01 00:00, the scale produced by GetNumberOfMinutesSinceDate;
        /// FinishMinutes uses the same scale.
        /// </summary>
        public int StartMinutes { get; set; }

        public string DutyTimeStart
        {
            get {
                return GetTimeFromMinutesSince19000101(StartMinutes);
            }
        }

        public string DutyTimeFinish
        {
            get
            {
                return GetTimeFromMinutesSince19000101(FinishMinutes);
            }
        }

        public int FinishMinutes { get; set; }

        public string StartMinutesAsDateString
        {
            get
            {
                return GetDateFromMinutesSince19000101(StartMinutes);
            }
        }

        public string FinishMinutesAsDateString
        {
            get
            {
                return GetDateFromMinutesSince19000101(FinishMinutes);
            }
        }

        /// <summary>
        /// Finish minus start on the shared minute scale; e.g. start 600 and finish 1200 give 600.
        /// </summary>
        public int DurationMinutes
        {
            get
            {
                return FinishMinutes - StartMinutes;
            }
        }

        /// <summary>
        /// Selects the " Z" suffix in formatted times; set from whether both duty times of the base
        /// flight carry a UTC marker.
        /// </summary>
        public bool IsUtc { get; set; }

        /// <summary>
        /// "AM" or "PM" here switches the time text to a 12-hour clock.
        /// </summary>
        public string TimeType { get; set; }

        public bool IsSpanningSeveralFlights { get; set; }

        /// <summary>
        /// JsonProperty lets the private setter be filled when the store is read back from JSON;
        /// the value is incremented once per flight assigned to this period during recalculation.
        /// </summary>
        [JsonProperty]
        public int FlightsCount { get; private set; }

        public static bool UseSmartDutyTimeCalculation
        {
            get
            {
                // Both comparisons are exact and case-sensitive.
                return Setting.RECORDDUTYTIME.Equals("YES") || Setting.RECORDDUTYTIME.Equals("TIMEONLY");
            }
        }

        #endregion Public properties

        #region Constructors

        public DutyPeriod()
        { }

        /// <summary>
        /// FlightsCount starts at zero here and is filled only by the recalculation loop.
        /// </summary>
        public DutyPeriod(int dutyPeriodId, int start, int finish, string timeType, bool isUtc, bool spansSeveralFlights)
        {
            this.ID = dutyPeriodId;
            this.StartMinutes = start;
            this.FinishMinutes = finish;
            this.IsUtc = isUtc;
            this.TimeType = timeType;
            this.IsSpanningSeveralFlights = spansSeveralFlights;
        }

        #endregion Constructors

        #region Arhitecture...

        /// <summary>
        /// Reads back the same seven names that GetObjectData writes, so the two lists must stay in
        /// step.
        /// </summary>
        protected DutyPeriod(SerializationInfo info, StreamingContext context)
        {
            ID = info.GetInt32("ID");
            StartMinutes = info.GetInt32("StartMinutes");
            FinishMinutes = info.GetInt32("FinishMinutes");
            IsUtc = info.GetBoolean("IsUtc");
            TimeType = info.GetString("TimeType");
            IsSpanningSeveralFlights = info.GetBoolean("IsSpanningSeveralFlights");
            FlightsCount = info.GetInt32("FlightsCount");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ID", ID);
            info.AddValue("StartMinutes", StartMinutes);
            info.AddValue("FinishMinutes", FinishMinutes);
            info.AddValue("IsUtc", IsUtc);
            info.AddValue("TimeType", TimeType);
            info.AddValue("IsSpanningSeveralFlights", IsSpanningSeveralFlights);
            info.AddValue("FlightsCount", FlightsCount);
        }

        #endregion Arhitecture...

        #region Public methods

        public static int GetNumberOfMinutesSinceDate(string dateAsString)
        {
            // Strips GMT, Z, UTC or LOCAL markers so only the date and clock remain; e.g.
            // "1900-01-02 01:30 Z" becomes "1900-01-02 01:30", which parses to 1530 minutes (1440
            // for the day plus 90).
            dateAsString = timeSpecifierRegex.Replace(dateAsString, string.Empty).Trim();

            int result;

            DateTime date;
            // Only the 24-hour form or the 12-hour form with AM/PM parses, in invariant culture;
            // any other text yields 0 instead of an exception, so a bad value reads as the epoch
            // itself.
            if (DateTime.TryParseExact(dateAsString, new string[]{ "yyyy-MM-dd HH:mm", "yyyy-MM-dd hh:mm tt" }, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date))
                result = (int)(date - sinceDate).TotalMinutes;
            else
                result = 0;

            return result;
        }

        /// <summary>
        /// Formats a minute count as "yyyy-MM-dd HH:mm" and adds " Z" only for UTC periods, with no
        /// marker for local ones; 1530 gives "1900-01-02 01:30 Z" when IsUtc is set.
        /// </summary>
        private string GetDateFromMinutesSince19000101(int minutes)
        {
                return String.Format("{0:yyyy-MM-dd HH:mm}{1}", new DateTime(1900, 1, 1).AddMinutes(minutes), IsUtc ? " Z" : "");
        }

        /// <summary>
        /// Returns only the clock part. With an AM or PM TimeType it is 12-hour "hh:mm tt" text
        /// with no zone marker; otherwise it is 24-hour text ending in " Z" or " LOCAL". So 1530
        /// minutes gives "01:30 AM" or "01:30 Z".
        /// </summary>
        public string GetTimeFromMinutesSince19000101(int minutes)
        {
            DateTime time;

            if(TimeType == "AM" || TimeType == "PM")
            {
                time = new DateTime(1900, 1, 1);
                time = time.AddMinutes(minutes);
                return time.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            }
            else
            {
                string timeFormat = "{0:HH:mm}{1}";

                time = new DateTime(1900, 1, 1);
                return String.Format(timeFormat, time.AddMinutes(minutes), IsUtc ? " Z" : " LOCAL");
            }
        }

        /// <summary>
        /// Any text without GMT, Z or UTC counts as local, including an empty string.
        /// </summary>
        public static bool IsLocalTime(string testDateTime)
        {
            return !utcTimeSpecifierRegex.IsMatch(testDateTime);
        }

        /// <summary>
        /// Works on clones whose duty period id is 0, so the caller's original entries keep their
        /// values; the ref argument is swapped for the clone list at the end. Entries are visited
        /// in list order. Each entry with duty data pulls in every entry of the same UTC-ness whose
        /// range touches its own, widens its start and finish to cover them, and hands out ids
        /// counting up from nextNewDutyPeriodId. Entries without duty data get id 0.
        /// </summary>
        public static List<DutyPeriod> GetRecalculatedDutyPeriodsForFlights(ref List<DutyPeriod.ListEntry> dutyFlightsToProcess, int nextNewDutyPeriodId = 1)
        {
            StopWatchTimer timer = new CommonLibrary.StopWatchTimer();
            List<DutyPeriod> newDutyPeriods = new List<DutyPeriod>();

            var dutyFlightsCopy = (from item in dutyFlightsToProcess select item.CloneWithEmptyID()).ToList();
            dutyFlightsCopy.ForEach(baseItem =>
            {
                if (baseItem.HasDutyPeriod)
                {
                    int baseItemStartMinutes = baseItem.StartMinutes;
                    int baseItemFinishMinutes = baseItem.FinishMinutes;
                    bool baseItemIsValidUtcTime = baseItem.IsValidUtcTime;

                    // Two ranges match when the base start or base finish falls inside the other
                    // range (inclusive) or the base range covers it; UTC and local ranges are
                    // never merged. The base item matches itself whenever its start is not after
                    // its finish, so the count below is then at least one.
                    List<DutyPeriod.ListEntry> overlapedItems = (from item in dutyFlightsCopy select item)
                                                                .Where(item => 
                                                                {
                                                                        if (item.IsValidUtcTime != baseItemIsValidUtcTime)
                                                                            return false;
                                                                        else
                                                                        {
                                                                            return (!((baseItemStartMinutes < item.StartMinutes) || (baseItemStartMinutes > item.FinishMinutes))
                                                                                || (!((baseItemFinishMinutes < item.StartMinutes) || (baseItemFinishMinutes > item.FinishMinutes))
                                                                                || ((baseItemStartMinutes <= item.StartMinutes) && (!(baseItemFinishMinutes < item.FinishMinutes)))));
                                                                        }
                                                                    })
                                                                .ToList();

                    int startMinutes = baseItemStartMinutes;
                    int finishMinutes = baseItemFinishMinutes;
                    bool utcTime = baseItemIsValidUtcTime;

                    bool IsSpanningSeveralFlights = false;
                    bool extendingExistingDutyPeriod = false;

                    if (overlapedItems.Count > 0)
                    {
                        IsSpanningSeveralFlights = true;
                        // A base entry that already got an id during an earlier entry's pass
                        // counts as extending that period.
                        extendingExistingDutyPeriod = baseItem.DutyPeriodId > 0;

                        overlapedItems.ForEach(overlapingItem =>
                        {
                            var _startMinutes =  overlapingItem.StartMinutes;
                            if (startMinutes > _startMinutes)
                            {
                                startMinutes = _startMinutes;
                                extendingExistingDutyPeriod = true;
                            }

                            var _finishMinutes = overlapingItem.FinishMinutes;
                            if (finishMinutes < _finishMinutes)
                            {
                                finishMinutes = _finishMinutes;
                                extendingExistingDutyPeriod = true;
                            }

                            // When extending, the base adopts an id the overlapping entry already
                            // holds, or passes its own id (or the next new one) to it; otherwise
                            // the overlapping entry takes the next new id, which the period
                            // created below carries.
                            if (extendingExistingDutyPeriod)
                                if (overlapingItem.DutyPeriodId > 0)
                                    baseItem.DutyPeriodId = overlapingItem.DutyPeriodId;
                                else
                                    overlapingItem.DutyPeriodId = baseItem.DutyPeriodId > 0 ? baseItem.DutyPeriodId : nextNewDutyPeriodId;
                            else
                                overlapingItem.DutyPeriodId = nextNewDutyPeriodId;
                        });
                    }

                    // Example with local A [600,900] then B [850,1200]: A's pass gives A and B id
                    // 1 and creates period 1 spanning 600..1200; B's pass finds B already holding
                    // id 1, keeps it and only widens period 1, which stays 600..1200.
                    var dutyPeriod = newDutyPeriods.FirstOrDefault(dutyPeriodItem => (dutyPeriodItem.ID == baseItem.DutyPeriodId));

                    if (!extendingExistingDutyPeriod || dutyPeriod == null)
                    {
                        // A new period takes nextNewDutyPeriodId, and the counter advances only
                        // here.
                        var dp = new DutyPeriod(nextNewDutyPeriodId, startMinutes, finishMinutes, baseItem.TimeType, utcTime, IsSpanningSeveralFlights);
                        newDutyPeriods.Add(dp);

                        nextNewDutyPeriodId++;
                        return;
                    }
                    else
                    {
                        // Widens the existing period to the union of both ranges; it never
                        // shrinks.
                        var newStartMinutes = dutyPeriod.StartMinutes;
                        dutyPeriod.StartMinutes = (startMinutes < newStartMinutes) ? startMinutes : newStartMinutes;

                        var newFinishMinutes = dutyPeriod.FinishMinutes;
                        dutyPeriod.FinishMinutes = (finishMinutes > newFinishMinutes) ? finishMinutes : newFinishMinutes;
                    }
                }
                else
                    baseItem.DutyPeriodId = 0;
            });

            timer.Stop();
            timer.WriteToLog();

            // The caller's list now holds the clones with their new ids, which the database update
            // loop writes back.
            dutyFlightsToProcess = dutyFlightsCopy;

            return newDutyPeriods.ToList();
        }

        public static void RecalculateAllDutyPeriods()
        {
            RecalculateDutyPeriods();
        }

        public static void RecalculateDutyPeriodsForDate(Flight flight)
        {
            RecalculateDutyPeriods(flight);
        }

        /// <summary>
        /// Does nothing unless duty start/finish logging is enabled, or when the given flight has
        /// no duty data. After a recalculation the whole store is re-serialized and saved, so the
        /// setting matches memory.
        /// </summary>
        internal static void RecalculateDutyPeriods(Flight flight = null)
        {
            if (LogbookConfiguration.Instance.IsLoggingDutyStartFinish)
            {
                if (flight == null || new DutyPeriod.ListEntry(flight).HasDutyPeriod)
                {
                    DutyPeriod.ListEntry.RecalculateDutyPeriods(flight);
                    ApplicationData.Instance.SaveApplicationSetting(DutyPeriod.AuxDutyPeriodStorageSettingKey, DutyPeriod.AuxDutyPeriodStorage.Instance.GetSerializedAsBase64String());
                }
            }
        }

        #endregion Public methods

        #region Properties

        /// <summary>
        /// One LOG row's duty data with lazily computed, cached minute values; the SQL column
        /// aliases below match these property names.
        /// </summary>
        public class ListEntry
        {
            /// <summary>
            /// Set directly by the constructors, or parsed on the first read of FlightDate from
            /// FlightDateString.
            /// </summary>
            private DateTime? flightDate;  //FlightDate
            private int dutyPeriodId;      //DutyPeriodId

            /// <summary>
            /// Caches for the combined date-and-time texts; null means not built yet.
            /// </summary>
            private string dutyDateTimeStart;
            private string dutyDateTimeFinish;

            /// <summary>
            /// Selects rows with non-empty duty start, finish and flight date, with trimmed times
            /// and day offsets, ordered by flight date; {0} receives an extra AND filter or
            /// nothing.
            /// </summary>
            private const string sqlQueryFormatAll =
                    @"
                        SELECT
	                        XID,
	                        strftime('%Y-%m-%d', FlightDate) FlightDateString,
	                        DutyPeriodId,
	                        LTRIM(RTRIM(LOG.DutyTimeStart)) DutyTimeStart,
	                        LTRIM(RTRIM(LOG.DutyTimeFinish)) DutyTimeFinish,
	                        DUTYTIMESTART_DATEOFFSET DutyTimeStartOffset,
	                        DUTYTIMEFINISH_DATEOFFSET DutyTimeFinishOffset
                        FROM
	                        LOG
                        WHERE ((ifnull(DutyTimeStart, '') <> '' AND ifnull(DutyTimeFinish, '') <> '' AND ifnull(FlightDateString,'') <> '' AND ifnull(FlightDate, '') <> '')) {0}
                        ORDER BY
	                        FlightDate";

            /// <summary>
            /// Narrows to rows on the given day plus every row that shares a duty period id with a
            /// row on that day, so periods reaching into other days are rebuilt whole; {0} is the
            /// day as yyyy-MM-dd.
            /// </summary>
            private const string sqlQueryFormatWithFlightDateRange =
                          @"
                      AND (
	                        FlightDateString = '{0}'
	                        OR (
		                        XID IN (
			                        SELECT
				                        XID
			                        FROM
				                        LOG
			                        WHERE
				                        (
					                        DutyPeriodId IN (
						                        SELECT
							                        DutyPeriodID
						                        FROM
							                        LOG
						                        WHERE
							                        strftime('%Y-%m-%d', FlightDate) = '{0}'
					                        )
				                        )
		                        )
	                        )
                        )";

            /// <summary>
            /// Sentinel for minute values not yet computed.
            /// </summary>
            private const int TimeMinutesUndefinedValue = -1;

            #region Class methods

            /// <summary>
            /// With no flight, the whole log is rebuilt and ids restart at 1. With a flight, only
            /// that day's periods are rebuilt, and new ids begin above the current maximum in LOG
            /// so they don't collide with untouched periods. All database writes run inside one
            /// ReadCommitted transaction committed at the end.
            /// </summary>
            internal static void RecalculateDutyPeriods(Flight flight = null)
            {
                DateTime? flightDate = flight?.FLIGHTDATE;
                bool doForAllFlights = !flightDate.HasValue || !flightDate.HasValue;

                var dutyPeriodStart = doForAllFlights ? 1 : MaxDutyPeriodID + 1;

                // =================== STOPWATCH START (&Lap) =============================
                StopWatchTimer timer = new StopWatchTimer();
                timer.Start("RecalculateAllDutyPeriods()");

                // The store is recreated for a full run, which drops all stored periods, or when
                // no dictionary exists yet.
                if ( doForAllFlights || AuxDutyPeriodStorage.IsEmpty)
                    DutyPeriod.AuxDutyPeriodStorage.Init();

                using (var transaction = new Vici.CoolStorage.CSTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    timer.StartNewLap("CSDatabase.RunQuery<ListEntry>(GetSqlQuery(doForAllFlights, flightDate)).ToList()");

                    List<DutyPeriod.ListEntry> dutyFlights = Vici.CoolStorage.CSDatabase.RunQuery<DutyPeriod.ListEntry>(GetSqlQuery(doForAllFlights, flightDate)).ToList();

                    // Old ids of the selected rows, gathered before recalculation; for a single
                    // day they are removed from the store and cleared in LOG below.
                    HashSet<int> existingIds = null;
                    string whereFilter = string.Empty;

                    if (!doForAllFlights)
                    {
                        existingIds = new HashSet<int>();
                        foreach (var item in dutyFlights)
                            existingIds.Add(item.dutyPeriodId);
                    }

                    timer.StartNewLap("UPDATE LOG SET DUTYPERIODID = 0 ...");

                    // Rows lacking duty start, finish or date are left out of the query, so they
                    // get id 0 here.
                    CSDatabase.ExecuteNonQuery("UPDATE LOG SET DUTYPERIODID = 0 WHERE (ifnull(DutyTimeStart, '') == '' OR ifnull(DutyTimeFinish, '') == '' OR ifnull(FlightDate, '') == '')");

                    timer.StartNewLap("GetRecalculatedDutyPeriodsForFlights(ref dutyFlights);");

                    // ... the flights are modified and moved to new duty periods
                    List<DutyPeriod> newDutyPeriods = DutyPeriod.GetRecalculatedDutyPeriodsForFlights(ref dutyFlights, dutyPeriodStart);

                    // For a single day the reset below is limited to the old ids, so other days
                    // keep their periods; for a full run it covers every row.
                    if (!doForAllFlights)
                    {
                        foreach (var id in existingIds)
                            DutyPeriod.AuxDutyPeriodStorage.Instance.Container.Remove(id);

                        whereFilter = $" WHERE DUTYPERIODID IN ({ String.Join(", ", existingIds)})";
                    }

                    // Resets period ids on the affected rows to 0 before the loop below writes
                    // each selected row's new id.
                    CSDatabase.ExecuteNonQuery($"UPDATE LOG SET DUTYPERIODID = 0{whereFilter}");

                    // Add replaces any entry already stored under the same id.
                    foreach (var item in newDutyPeriods)
                        DutyPeriod.AuxDutyPeriodStorage.Add(item.ID, item);

                    timer.StartNewLap("foreach (var item in dutyFlights)");

                    // One parameter collection is reused for every row; only the values change per
                    // update.
                    CSParameterCollection parameters = new CSParameterCollection();
                    parameters.Add("@XId");
                    parameters.Add("@DutyPeriodId");

                    foreach (var item in dutyFlights)
                    {
                        parameters["@XId"].Value = item.XID;
                        parameters["@DutyPeriodId"].Value = item.DutyPeriodId;

                        CSDatabase.ExecuteNonQuery("UPDATE LOG SET DUTYPERIODID=@DutyPeriodId WHERE XID=@XId", parameters);

                        // Counts each flight against the stored period for its id.
                        DutyPeriod.AuxDutyPeriodStorage.Instance[item.DutyPeriodId].FlightsCount++;
                    }

                    timer.StartNewLap("transaction.Commit()");

                    transaction.Commit();
                }

                timer.Stop();
                timer.WriteToLog();
            }

            /// <summary>
            /// Highest period id currently in LOG, the base for new ids in a single-day run.
            /// </summary>
            private static int MaxDutyPeriodID
            {
                get {
                    return CSDatabase.GetScalar<int>("SELECT MAX(DutyPeriodID) FROM LOG");
                }
            }

            /// <summary>
            /// The filter is added only when a date is given and getAllFlights is false; the date
            /// is formatted yyyy-MM-dd and inserted into the SQL text.
            /// </summary>
            private static string GetSqlQuery(bool getAllFlights=true, DateTime? flightDate=null)
            {
                getAllFlights = getAllFlights && (!flightDate.HasValue || !flightDate.HasValue);
                return string.Format(sqlQueryFormatAll, getAllFlights ? string.Empty : string.Format(sqlQueryFormatWithFlightDateRange, string.Format("{0:yyyy-MM-dd}", flightDate)));
            }

            #endregion Class methods

            #region Properties

            public int XID { get; private set; }

            public string FlightDateString { get; private set; }

            /// <summary>
            /// Throws when no constructor set the date and FlightDateString is null or not in
            /// yyyy-MM-dd form.
            /// </summary>
            public DateTime? FlightDate
            {
                get
                {
                    if (!flightDate.HasValue)
                    {
                        flightDate = DateTime.ParseExact(this.FlightDateString, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    }
                    return flightDate;
                }
            }

            /// <summary>
            /// Setting 0 also clears both duty times and both offsets, so the entry no longer has
            /// duty data.
            /// </summary>
            public int DutyPeriodId
            {
                get
                {
                    return dutyPeriodId;
                }
                set
                {
                    if (value == 0)
                    {
                        this.DutyTimeStart = String.Empty;
                        this.DutyTimeFinish = String.Empty;

                        this.DutyTimeStartOffset = 0;
                        this.DutyTimeFinishOffset = 0;
                    }
                    dutyPeriodId = value;
                }
            }

            public string DutyTimeStart { get; private set; }
            public int DutyTimeStartOffset { get; private set; }
            public string DutyTimeFinish { get; private set; }
            public int DutyTimeFinishOffset { get; private set; }

            /// <summary>
            /// True when the entry has an id or any non-blank duty time.
            /// </summary>
            public bool HasDutyPeriod
            {
                get
                {
                    return (DutyPeriodId != 0 || !string.IsNullOrWhiteSpace(DutyTimeStart) || !string.IsNullOrWhiteSpace(DutyTimeFinish));
                }
            }

            /// <summary>
            /// UTC only when both start and finish carry a GMT, Z or UTC marker; a mix counts as
            /// local.
            /// </summary>
            public bool IsValidUtcTime
            {
                get { return !DutyPeriod.IsLocalTime(this.DutyTimeStart) && !DutyPeriod.IsLocalTime(this.DutyTimeFinish); }
            }

            /// <summary>
            /// Upper-cased, trimmed third component that TimeOfDayHelper returns for the start
            /// time, or empty when the helper returns null.
            /// </summary>
            public string TimeType
            {
                get
                {
                    var timeInfo = TimeOfDayHelper.GetTimeOfDayComponents(this.DutyTimeStart);
                    return timeInfo == null ? String.Empty : timeInfo[2].Trim().ToUpperInvariant();
                }
            }

            /// <summary>
            /// Flight date shifted by the start day offset, followed by the raw start text, built
            /// once; e.g. offset 1 and "23:30 Z" give the next day's date then "23:30 Z". Later
            /// changes to the time or offset do not refresh the cached text.
            /// </summary>
            public string DutyDateTimeStart
            {
                get
                {
                    if (this.dutyDateTimeStart == null)
                        this.dutyDateTimeStart = string.Format("{0:yyyy-MM-dd} {1}", this.FlightDate.Value.AddDays(this.DutyTimeStartOffset), this.DutyTimeStart);
                    return this.dutyDateTimeStart;
                }
            }

            public string DutyDateTimeFinish
            {
                get
                {
                    if (this.dutyDateTimeFinish == null)
                        this.dutyDateTimeFinish = string.Format("{0:yyyy-MM-dd} {1}", this.FlightDate.Value.AddDays(this.DutyTimeFinishOffset), this.DutyTimeFinish);
                    return this.dutyDateTimeFinish;
                }
            }

            private int startMinutes = TimeMinutesUndefinedValue;
            /// <summary>
            /// Parsed once from DutyDateTimeStart and cached; unparseable text gives 0, which is
            /// cached too.
            /// </summary>
            public int StartMinutes
            {
                get
                {
                    if (startMinutes == TimeMinutesUndefinedValue)
                        this.startMinutes = GetNumberOfMinutesSinceDate(this.DutyDateTimeStart);

                    return this.startMinutes;
                }
            }

            private int finishMinutes = TimeMinutesUndefinedValue;
            public int FinishMinutes
            {
                get
                {
                    if (finishMinutes == TimeMinutesUndefinedValue)
                    {
                        var _finishMinutes = GetNumberOfMinutesSinceDate(this.DutyDateTimeFinish);

                        // A finish earlier than the start is taken as the next day: start 1380
                        // (23:00) and finish 120 (02:00) with equal offsets become 1380 and 1560,
                        // a 180-minute duty. Only one day is ever added.
                        if (_finishMinutes < this.StartMinutes)
                            _finishMinutes = _finishMinutes + 1440;

                        this.finishMinutes = _finishMinutes;
                    }

                    return this.finishMinutes;
                }
            }

            #endregion Properties

            #region Constructors and Init

            public ListEntry()
            { }

            public ListEntry(int xid, DateTime? flightDate, int dutyPeriodId, string dutyTimeStart, int dutyTimeStartOffset, string dutyTimeFinish, int dutyTimeFinishOffset)
            {
                // The id is set first because assigning 0 clears the times and offsets; setting
                // them afterwards keeps the passed values.
                this.DutyPeriodId = dutyPeriodId;

                this.XID = xid;
                this.flightDate = flightDate;

                this.DutyTimeStart = dutyTimeStart;
                this.DutyTimeStartOffset = dutyTimeStartOffset;

                this.DutyTimeFinish = dutyTimeFinish;
                this.DutyTimeFinishOffset = dutyTimeFinishOffset;
            }

            /// <summary>
            /// The flight's ID becomes the XID.
            /// </summary>
            public ListEntry(Flight flight) : this(flight.ID, flight.FLIGHTDATE, flight.DUTYPERIODID, flight.DUTYTIMESTART, flight.DUTYTIMESTART_DATEOFFSET, flight.DUTYTIMEFINISH, flight.DUTYTIMEFINISH_DATEOFFSET)
            { }

            #endregion Constructors and Init

            #region Public methods

            /// <summary>
            /// Reading StartMinutes and FinishMinutes here computes and caches them; argument {9}
            /// is the id, shown second.
            /// </summary>
            public string ToStringWithSeparator(string separator = " | ")
            {
                var data = string.Format(
                        "XID: {1}{0}DutyPeriodID: {9}{0}" +
                        "FlightDate: {2:yyyy-MM-dd}{0}Start: {3}{0}StartMinutes: {4}{0}StartOffset: {5}{0}" +
                        "Finish: {6}{0}FinishMinutes: {7}{0}FinishOffset: {8}{0}",
                    separator,
                    this.XID,
                    this.FlightDate,
                    this.DutyTimeStart,
                    this.StartMinutes,
                    this.DutyTimeStartOffset,
                    this.DutyTimeFinish,
                    this.FinishMinutes,
                    this.DutyTimeFinishOffset,
                    this.DutyPeriodId);

                return data;
            }

            public override string ToString()
            {
                return this.ToStringWithSeparator("\n");
            }

            /// <summary>
            /// Passes FlightDate, so a date already parsed from FlightDateString carries over to
            /// the copy.
            /// </summary>
            public ListEntry Clone()
            {
                return new ListEntry(
                                this.XID,
                                this.FlightDate,
                                this.DutyPeriodId,
                                this.DutyTimeStart,
                                this.DutyTimeStartOffset,
                                this.DutyTimeFinish,
                                this.DutyTimeFinishOffset);
            }

            public ListEntry CloneWithEmptyID()
            {
                return this.CloneWithID(0);
            }

            /// <summary>
            /// Copies all duty data under the chosen id; id 0 still keeps the times, because the
            /// constructor sets the id before them.
            /// </summary>
            public ListEntry CloneWithID(int dutyPeriodId = 0)
            {
                 return new ListEntry(
                                this.XID,
                                this.FlightDate,
                                dutyPeriodId,
                                this.DutyTimeStart,
                                this.DutyTimeStartOffset,
                                this.DutyTimeFinish,
                                this.DutyTimeFinishOffset);
            }

            #endregion
        }
        #endregion Properties

        #region Private methods
        /// <summary>
        /// Matches any zone marker, including LOCAL, so it can be stripped before parsing.
        /// </summary>
        public static Regex timeSpecifierRegex = new Regex($"{UtcRegexSpecifier}|LOCAL", RegexOptions.CultureInvariant | RegexOptions.Compiled);

        /// <summary>
        /// Matches only the UTC markers and drives IsLocalTime.
        /// </summary>
        public static Regex utcTimeSpecifierRegex = new Regex($"{UtcRegexSpecifier}", RegexOptions.CultureInvariant | RegexOptions.Compiled);

        public enum UtcFormats { UTC, GMT, Z };

        private static readonly string[] utcFormats = Enum.GetNames(UtcFormats.GMT.GetType());

        /// <summary>
        /// Epoch of the minute scale; the formatting methods build from the same 1900-01-01 base.
        /// </summary>
        private static readonly DateTime sinceDate = new DateTime(1900, 1, 1);

        #endregion Private methods

        /// <summary>
        /// Process-wide store of the computed periods keyed by id. The dictionary and singleton are
        /// static, so constructing any instance replaces the shared dictionary with an empty one.
        /// </summary>
        [Serializable()]
        public class AuxDutyPeriodStorage : ISerializable
        {
            private static Dictionary<int, DutyPeriod> container;
            private static AuxDutyPeriodStorage instance;

            /// <summary>
            /// Optional hook run during a full rebuild; it is given the completion callback.
            /// </summary>
            public static Action<Action> RecalculateAllDutyPeriodsActivityIndicatorMethod { get; set; }
            /// <summary>
            /// Callback run once on the next Instance access and then cleared.
            /// </summary>
            public static Action OnDutyPeriodsWithActivityIndicatorInitCompleted { get; set; }

            /// <summary>
            /// Loads the store on first use, from the saved setting when present or otherwise by a
            /// full recalculation; both paths set instance as a side effect.
            /// </summary>
            public static AuxDutyPeriodStorage Instance
            {
                get
                {
                    if (instance == null)
                    {
                        string objAsSerializedString = ApplicationData.Instance.GetApplicationSetting(DutyPeriod.AuxDutyPeriodStorageSettingKey);

                        if (string.IsNullOrWhiteSpace(objAsSerializedString))
                            InitAndRecalculateDutyPeriods();
                        else
                            InitWithDeserializedBase64String(objAsSerializedString);                        
                    }

                    if (OnDutyPeriodsWithActivityIndicatorInitCompleted != null)
                    {
                        OnDutyPeriodsWithActivityIndicatorInitCompleted();
                        OnDutyPeriodsWithActivityIndicatorInitCompleted = null;
                    }
                    
                    return instance;
                }
                private set
                {
                    instance = value;
                }
            }

            /// <summary>
            /// Creates an empty store first so the recalculation can add to it, then lets the
            /// optional hook start with the completion callback before every period is recomputed.
            /// </summary>
            private static void InitAndRecalculateDutyPeriods()
            {
                Init();

                if (RecalculateAllDutyPeriodsActivityIndicatorMethod != null)
                    RecalculateAllDutyPeriodsActivityIndicatorMethod(OnDutyPeriodsWithActivityIndicatorInitCompleted);

                DutyPeriod.RecalculateAllDutyPeriods();
            }

            private AuxDutyPeriodStorage()
            {
                container = new Dictionary<int, DutyPeriod>();
            }

            internal Dictionary<int,DutyPeriod> Container
                { get { return container; } }

            /// <summary>
            /// On a missing id this logs the exception, calls Reset and returns a new empty
            /// DutyPeriod that is not stored.
            /// </summary>
            public DutyPeriod this[int dutyPeriodId]
            {
                get
                {
                    try
                    {
                        return container[dutyPeriodId];
                    }
                    catch (Exception ex)
                    {
                        DLogger.WriteLog(ex);
                        Reset();
                    }

                    return new DutyPeriod();
                }
            }

            #region Arhitecture...

            /// <summary>
            /// Reads the comma-separated key list, then each period saved under its key as text; an
            /// empty list gives an empty store.
            /// </summary>
            protected AuxDutyPeriodStorage(SerializationInfo info, StreamingContext context)
            {
                container = new Dictionary<int, DutyPeriod>();

                Type thisType = typeof(DutyPeriod);

                string csvKeys = info.GetString("keysCsv");

                if (!String.IsNullOrWhiteSpace(csvKeys))
                {
                    var keys = (
                                from item in csvKeys.Split(',')
                                select int.Parse(item)
                                ).ToList();

                    foreach (var key in keys)
                        container.Add(key, (DutyPeriod)info.GetValue(key.ToString(), thisType));
                }
            }

            /// <summary>
            /// Writes the keys as one CSV value plus one entry per key; values are read through
            /// Instance, which can trigger loading.
            /// </summary>
            public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                Type thisType = typeof(DutyPeriod);

                string csvKeys = String.Join(",", container.Keys);

                info.AddValue("keysCsv", csvKeys);

                foreach (var key in container.Keys)
                    info.AddValue(key.ToString(), Instance[key], thisType);
            }

            #endregion Arhitecture...

            #region Public methods

            /// <summary>
            /// Inserts, or replaces the stored period when the id is already present.
            /// </summary>
            public static void Add(int id, DutyPeriod dutyPeriod)
            {
                try
                {
                    container.Add(id, dutyPeriod);
                }
                catch
                {
                    container[id] = dutyPeriod;
                }
            }

            /// <summary>
            /// True only before any store has been constructed, since every constructor creates the
            /// dictionary.
            /// </summary>
            internal static bool IsEmpty
            { get { return (container == null); } }

            /// <summary>
            /// Replaces the singleton and, through the constructor, empties the shared dictionary.
            /// </summary>
            internal static void Init()
            {
                AuxDutyPeriodStorage.instance = new AuxDutyPeriodStorage();
            }

            /// <summary>
            /// Serializes the dictionary to JSON and encodes its UTF-8 bytes as Base64, the form
            /// saved in the application setting and read by InitWithDeserializedBase64String.
            /// </summary>
            public string GetSerializedAsBase64String()
            {
                // ^ =================== STOPWATCH START (& First Lap) =============================
                StopWatchTimer timer = new StopWatchTimer();
                timer.Start("GetSerializedAsBase64String");
                // ^ ================================================================================= 

                string json = JsonConvert.SerializeObject(container);

                var result = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));

                // v ================================= STOPWATCH END ======================================
                timer.Stop();
                timer.WriteToLog();
                // v ======================================================================================

                return result;
            }

            public static void InitWithDeserializedBase64String(string objAsSerializedString)
            {
                // ^ =================== STOPWATCH START (& First Lap) =============================
                StopWatchTimer timer = new StopWatchTimer();
                timer.Start("InitWithDeserializedBase64String");
                // ^ ================================================================================= 

                try
                {
                    string json = Encoding.UTF8.GetString(Convert.FromBase64String(objAsSerializedString));
                    // Read-only properties such as the formatted times are skipped on reading;
                    // FlightsCount is restored through its JsonProperty attribute.
                    var items = JsonConvert.DeserializeObject<Dictionary<int, DutyPeriod>>(json);

                    // Constructing the storage resets the shared dictionary, which the loop then
                    // fills.
                    var storage = new AuxDutyPeriodStorage();
                    foreach (var item in items)
                        container.Add(item.Key, item.Value);

                    Instance = storage;
                }
                catch (Exception ex)
                {
                    // Any decoding or parsing failure discards the saved value and rebuilds all
                    // periods.
                    CommonLibrary.Logging.DLogger.WriteLog(ex);
                    Reset();
                    InitAndRecalculateDutyPeriods();
                }

                // v ================================= STOPWATCH END ======================================
                timer.Stop();
                timer.WriteToLog();
                // v ======================================================================================
            }

            /// <summary>
            /// Clears the singleton and the saved setting, so the next Instance access recomputes
            /// everything.
            /// </summary>
            public static void Reset()
            {
                Instance = null; 
                ApplicationData.Instance.SaveApplicationSetting(DutyPeriod.AuxDutyPeriodStorageSettingKey, string.Empty);
            }

            #endregion Public methods
        }

        /// <summary>
        /// Dates carry " Z" only for UTC periods.
        /// </summary>
        public override string ToString()
        {
            return $"DutyPeriod Id:{ID}," +
                $" Duration:{DurationMinutes}" + $" {GetDateFromMinutesSince19000101(StartMinutes)}" + $" StartMinutes:{StartMinutes}," +
                $" {GetDateFromMinutesSince19000101(FinishMinutes)}" + $" FinishMinutes:{FinishMinutes}," +
                $" IsSpanningSeveralFlights:{IsSpanningSeveralFlights}, IsUtc:{IsUtc}";
        }
    }
}
