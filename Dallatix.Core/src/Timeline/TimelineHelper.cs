/*
 * Builds a date-ordered list of timeline events for a logbook, covering logged and scheduled
 * flights, duty periods, career milestones and medical certificates. GetTimelineEvents normalises
 * the requested type names. It passes flight and duty work to the nested
 * FlightAndDutyEventCalculator and milestone and medical work to GetMilestoneEvents and
 * GetMedicalEvents, then sorts the combined result by start date. The calculator folds the date
 * range into the flight filter and runs one SQL query whose columns depend on the logbook field
 * configuration. It caches route-via and airport lookups for the returned rows and turns each row
 * into range or point events with HTML bodies. GetColorForEvent, GetTextColorForEvent and
 * GetIconForEvent map an event type string to display attributes.
 */
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vici.Core;
using Vici.CoolStorage;

namespace Dallatix.Core.Timeline
{
    /// <summary>
    /// Static helper with no instance state of its own; the per-request state lives in the nested
    /// calculator.
    /// </summary>
    public class TimelineHelper
    {
        /// <summary>
        /// The five top-level type names that GetTimelineEvents recognises in its type list. The
        /// events it returns carry finer types such as FLIGHT_LOGGED, MILESTONE_START or
        /// MEDICAL_FINISH, which the colour and icon lookups below also accept.
        /// </summary>
        public static string[] EVENT_TYPES = new string[] { "FLIGHT_LOGGED", "FLIGHT_SCHEDULED", "DUTY", "MILESTONE", "MEDICAL" };

        /// <summary>
        /// Collects events whose dates fall in [pFromDate, pToDate): the lower bound is inclusive,
        /// the upper bound exclusive, and a null bound leaves that side open.
        /// pLogFieldSettingsDataTable and pBaseFilter only affect flight and duty events;
        /// milestones and medicals are filtered by date alone. A null or empty pEventTypes yields
        /// an empty list.
        /// </summary>
        public static List<TimelineEvent> GetTimelineEvents(FlightFieldConfiguration[] pLogFieldSettingsDataTable, FilterNode pBaseFilter, DateTime? pFromDate, DateTime? pToDate, IEnumerable<string> pEventTypes)
        {
            // Type names are trimmed and upper-cased, and null or blank entries are dropped, so "
            // duty " matches DUTY. Names outside the five known ones are ignored without error.
            // The same normalised set is handed to the calculator, which checks the same names.
            List<TimelineEvent> aOut = new List<TimelineEvent>();

            // Convert array of event types into set of event types.
            HashSet<string> aEventTypes = new HashSet<string>((pEventTypes ?? new List<string>())
                .Select(x => (x ?? string.Empty).Trim().ToUpperInvariant())
                .Where(x => x != string.Empty));

            // Add flights, if necessary.
            if (aEventTypes.Contains("FLIGHT_LOGGED") || aEventTypes.Contains("FLIGHT_SCHEDULED") || aEventTypes.Contains("DUTY"))
            {
                // One calculator covers all three flight-related types because they share a single
                // query; it decides per row which of them to emit. A request for DUTY may still
                // produce nothing if the logbook has no duty start and finish fields.
                FlightAndDutyEventCalculator aFlightAndDutyEventCalculator = new FlightAndDutyEventCalculator(pLogFieldSettingsDataTable, pBaseFilter, pFromDate, pToDate, aEventTypes);

                aOut.AddRange(aFlightAndDutyEventCalculator.GetEvents());
            }

            // Add milestones, if necessary.
            if (aEventTypes.Contains("MILESTONE"))
            {
                // Milestones and medicals ignore the field configuration and the base filter; they
                // read every record and filter by date in memory.
                aOut.AddRange(GetMilestoneEvents(pFromDate, pToDate));
            }

            // Add medicals, if necessary.
            if (aEventTypes.Contains("MEDICAL"))
            {
                aOut.AddRange(GetMedicalEvents(pFromDate, pToDate));
            }

            // OrderBy is a stable sort, so events with the same start date keep the order in which
            // they were added: flight and duty events first, then milestones, then medicals.
            return aOut.OrderBy(x => x.EventStartDate).ToList();
        }

        /// <summary>
        /// Holds the state for one flight-and-duty pass: the combined filter, which event kinds to
        /// emit, and lookup caches. GetEvents fills the caches before
        /// GetFlightDisplayNameComponents reads them, so GetEvents is the entry point and must run
        /// first.
        /// </summary>
        private class FlightAndDutyEventCalculator
        {
            /// <summary>
            /// Field settings in use: the caller's array, or the logbook-wide list when the caller
            /// passes null. GetEvents scans it for AIRPORT and ROUTEVIA fields.
            /// </summary>
            private FlightFieldConfiguration[] mLogFieldSettingsDataTable;
            /// <summary>
            /// Log fields derived from the settings once in the constructor. The constructor and
            /// GetDataTable test it by FieldName to decide which time columns exist before naming
            /// them in SQL.
            /// </summary>
            private List<LogFieldConfiguration> mLogbookConfiguration;

            /// <summary>
            /// Base filter ANDed with the date bounds; it stays null when neither a base filter nor
            /// any date is given.
            /// </summary>
            private FilterNode mFilter;
            private DateTime? mFromDate;
            private DateTime? mToDate;

            /// <summary>
            /// Per-kind switches set once in the constructor. mIncludeDuty additionally requires
            /// both duty time fields to be configured.
            /// </summary>
            private bool mIncludeFlightLogged;
            private bool mIncludeFlightScheduled;
            private bool mIncludeDuty;

            /// <summary>
            /// Copied from Setting when the calculator is built, so they hold the values current at
            /// construction.
            /// </summary>
            private string mUTCFORMAT;
            private int mMINUTEGRANULARITY;
            /// <summary>
            /// Holds exactly LOCAL or UTC once the constructor has run.
            /// </summary>
            private string mTimeTypeAssume;
            /// <summary>
            /// Duty events keyed by their start and finish minute, so several flights sharing one
            /// duty period produce a single duty event.
            /// </summary>
            private Dictionary<string, TimelineEvent> mDutyAccumulator;
            /// <summary>
            /// Route-via airport ids per flight XID, kept in ORDINAL order; only flights that have
            /// at least one via row get an entry.
            /// </summary>
            private Dictionary<int, int[]> mRouteViaCacheMap;
            /// <summary>
            /// Airport list entries by id for the airports referenced by the queried rows. Lookups
            /// that miss produce an empty name rather than an error.
            /// </summary>
            private Dictionary<int, Airport.ListEntry> mAirportCacheMap;
            /// <summary>
            /// Set during GetEvents when any field setting has type ROUTEVIA; while false, via
            /// airports are left out of the route text.
            /// </summary>
            private bool mIsLoggingRouteVia;

            /// <summary>
            /// Builds the combined filter and the kind switches. Example: with base filter F and
            /// both dates, the filter becomes (F AND date &gt;= from) AND date &lt; to; with only
            /// pToDate and no base filter, it is just date &lt; to. A null pEventTypes turns every
            /// kind off, so GetEvents returns an empty list without querying.
            /// </summary>
            public FlightAndDutyEventCalculator(FlightFieldConfiguration[] pLogFieldSettingsDataTable, FilterNode pBaseFilter, DateTime? pFromDate, DateTime? pToDate, HashSet<string> pEventTypes)
            {
                // A null settings array means the logbook-wide flight field configuration.
                if (pLogFieldSettingsDataTable == null)
                {
                    mLogFieldSettingsDataTable = LogbookConfiguration.Instance.FlightFieldConfigurationList;
                }
                else
                {
                    mLogFieldSettingsDataTable = pLogFieldSettingsDataTable;
                }

                // Derived once from whichever settings array was chosen above, so later FieldName
                // checks agree with that array.
                mLogbookConfiguration = Flight.GetLogFields(mLogFieldSettingsDataTable, false);

                mFromDate = pFromDate;
                mToDate = pToDate;

                mFilter = pBaseFilter;

                if (mFromDate.HasValue)
                {
                    // The lower bound uses GreaterOrEqual, matching the inclusive in-memory checks
                    // used for milestones and medicals.
                    FilterNode aFilterPart = new FlightDateComparisonNode(mFromDate.Value, FlightDateComparisonNode.ComparisonOperation.GreaterOrEqual);

                    if (mFilter == null)
                    {
                        mFilter = aFilterPart;
                    }
                    else
                    {
                        mFilter = mFilter.And(aFilterPart);
                    }
                }

                if (mToDate.HasValue)
                {
                    // The upper bound uses LessThan, so a flight dated exactly at pToDate is left
                    // out.
                    FilterNode aFilterPart = new FlightDateComparisonNode(mToDate.Value, FlightDateComparisonNode.ComparisonOperation.LessThan);

                    if (mFilter == null)
                    {
                        mFilter = aFilterPart;
                    }
                    else
                    {
                        mFilter = mFilter.And(aFilterPart);
                    }
                }

                if (pEventTypes != null)
                {
                    mIncludeFlightLogged = pEventTypes.Contains("FLIGHT_LOGGED");
                    mIncludeFlightScheduled = pEventTypes.Contains("FLIGHT_SCHEDULED");
                    if (pEventTypes.Contains("DUTY"))
                    {
                        // Duty is only emitted when the configuration has both DUTYTIMESTART and
                        // DUTYTIMEFINISH. Otherwise the duty columns are never selected and a DUTY
                        // request yields nothing.
                        mIncludeDuty = mLogbookConfiguration.Any(x => x.FieldName == "DUTYTIMESTART")
                            && mLogbookConfiguration.Any(x => x.FieldName == "DUTYTIMEFINISH");
                    }
                    else
                    {
                        mIncludeDuty = false;
                    }
                }
                else
                {
                    mIncludeFlightLogged = false;
                    mIncludeFlightScheduled = false;
                    mIncludeDuty = false;
                }

                mUTCFORMAT = Setting.UTCFORMAT;
                mMINUTEGRANULARITY = Setting.MINUTEGRANULARITY;
                // Example: a stored value of " local " becomes LOCAL and is kept; an empty value
                // or anything else, such as GMT, becomes UTC.
                mTimeTypeAssume = Setting.GetSettingValue("IMPORT_TIMETYPEASSUME", string.Empty).Trim().ToUpperInvariant();
                if (mTimeTypeAssume != "LOCAL")
                {
                    // Default the assumption to utc.
                    mTimeTypeAssume = "UTC";
                }

                // Created here and filled by GetEvents. It lives as long as the calculator, so
                // entries added during a pass remain in it.
                mDutyAccumulator = new Dictionary<string, TimelineEvent>();
            }

            /// <summary>
            /// Assembles and runs the single flight query. The column list always starts with XID,
            /// FLIGHTDATE, ACREG and the two airports. The time columns depend on the
            /// configuration: when a field is not configured, a constant placeholder column with
            /// the same name is selected instead, so GetEvents can read every name unconditionally.
            /// </summary>
            private CSGenericRecordList GetDataTable()
            {
                StringBuilder aSQL = new StringBuilder();
                aSQL.AppendLine("SELECT");
                aSQL.Append("LOG.XID, LOG.FLIGHTDATE, LOG.ACREG, LOG.DEPARTUREAIRPORT, LOG.ARRIVALAIRPORT");
                // Time columns are only needed for flight events. When only duty is requested they
                // are left out, and GetEvents does not read them on that path.
                if (mIncludeFlightLogged || mIncludeFlightScheduled)
                {
                    if (mLogbookConfiguration.Any(x => x.FieldName == "DEPARTURETIME")
                        && mLogbookConfiguration.Any(x => x.FieldName == "ARRIVALTIME"))
                    {
                        // IFNULL turns a database null time into an empty string before
                        // Convert.ToString and the time-of-day parsing see it.
                        aSQL.Append(", IFNULL(LOG.DEPARTURETIME,'') DEPARTURETIME, IFNULL(LOG.ARRIVALTIME,'') ARRIVALTIME, LOG.DEPARTURETIME_DATEOFFSET, LOG.ARRIVALTIME_DATEOFFSET");
                    }
                    else
                    {
                        // Placeholders with empty times and zero day offsets, so the row reads
                        // behave as if the fields were blank.
                        aSQL.Append(", '' DEPARTURETIME, '' ARRIVALTIME, 0 DEPARTURETIME_DATEOFFSET, 0 ARRIVALTIME_DATEOFFSET");
                    }

                    // Selected with the flight columns because GetFlightDisplayNameComponents
                    // reads it; a zero value produces no time text.
                    aSQL.Append(", LOG.TOTALFLIGHTTIME");

                    if (mLogbookConfiguration.Any(x => x.FieldName == "BLOCKTIMEOFF")
                        && mLogbookConfiguration.Any(x => x.FieldName == "BLOCKTIMEON"))
                    {
                        aSQL.Append(", LOG.BLOCKTIMEOFF, LOG.BLOCKTIMEON, LOG.BLOCKTIMEOFF_DATEOFFSET, LOG.BLOCKTIMEON_DATEOFFSET");
                    }
                    else
                    {
                        aSQL.Append(", '' BLOCKTIMEOFF, '' BLOCKTIMEON, 0 BLOCKTIMEOFF_DATEOFFSET, 0 BLOCKTIMEON_DATEOFFSET");
                    }

                    if (mLogbookConfiguration.Any(x => x.FieldName == "BLOCKDURATION"))
                    {
                        aSQL.Append(", LOG.BLOCKDURATION");
                    }
                    else
                    {
                        aSQL.Append(", 0 BLOCKDURATION");
                    }
                }
                if (mIncludeDuty)
                {
                    // Duty columns, selected only when the constructor confirmed both duty fields
                    // exist.
                    aSQL.Append(", LOG.DUTYTIMESTART, LOG.DUTYTIMEFINISH, LOG.DUTYTIMESTART_DATEOFFSET, LOG.DUTYTIMEFINISH_DATEOFFSET, LOG.DUTYDURATION");
                }

                // The record type decides FLIGHT_LOGGED versus FLIGHT_SCHEDULED in GetEvents.
                aSQL.Append(", LOG.RecordType");
                aSQL.AppendLine();

                // Build FilterEvaluator and Invoke query.
                FilterEvaluator aFilterEvaluator = new FilterEvaluator(mFilter);

                // The evaluator built from the combined filter supplies the text after the column
                // list; mFilter may be null here when no filter and no dates were given.
                aSQL.Append(aFilterEvaluator.GetFromWhere());
                aSQL.AppendLine();

                // Rows come back in the configured flight order. That order also decides which
                // row's XID a shared duty event keeps.
                aSQL.Append(Flight.ConfiguredOrderByClauseSql);
                aSQL.AppendLine();

                return CSDatabase.RunQuery(aSQL.ToString());
            }

            /// <summary>
            /// Runs the query once and builds the route-via and airport caches for the returned
            /// rows. It then walks the rows in query order, producing flight events directly and
            /// duty events through mDutyAccumulator. Flight events are appended row by row; duty
            /// events are appended after all rows.
            /// </summary>
            public List<TimelineEvent> GetEvents()
            {
                List<TimelineEvent> aOut = new List<TimelineEvent>();

                // The caches are only built inside this block, so GetFlightDisplayNameComponents
                // is only reachable after they exist.
                if (mIncludeFlightLogged || mIncludeFlightScheduled || mIncludeDuty)
                {
                    // Ask for the data table (doing this once will make sure that we're only doing it once).
                    CSGenericRecordList aDataTable = GetDataTable();

                    // Comma-separated XIDs of the queried flights, used to fetch only their
                    // route-via rows.
                    string aXIdCsv = string.Join(",", aDataTable.Select(x => x["XID"]));

                    // Build up a list of airports we're going to need, so that we can do a one-time lookup.
                    List<int> aAirportIds = new List<int>();
                    List<string> aAirportFieldConfigList = new List<string>();
                    // Scans the field settings. A ROUTEVIA field switches on route-via display,
                    // and each AIRPORT field's name is later read as a column of the result to
                    // collect airport ids.
                    for (int i = 0; i < mLogFieldSettingsDataTable.Length; i++)
                    {
                        FlightFieldConfiguration aLogFieldSetting = mLogFieldSettingsDataTable[i];

                        switch (aLogFieldSetting.TypeName)
                        {
                            case "AIRPORT":
                            case "ROUTEVIA":
                                {
                                    if (aLogFieldSetting.TypeName == "ROUTEVIA")
                                    {
                                        mIsLoggingRouteVia = true;
                                    }
                                    else if (aLogFieldSetting.TypeName == "AIRPORT")
                                    {
                                        aAirportFieldConfigList.Add(aLogFieldSetting.FieldName);
                                    }
                                    break;
                                }

                            default:
                                {
                                    // Ignore this type.
                                    break;
                                }
                        }
                    }

                    // Do a RouteVia lookup for those flights that are in the datatable.
                    CSGenericRecordList aRouteViaDataTable = CSDatabase.RunQuery("SELECT XID, AIRPORTID FROM ROUTEVIA WHERE XID IN (" + aXIdCsv + ") ORDER BY XID, ORDINAL");
                    // Groups via rows by flight; because the query orders by XID then ORDINAL,
                    // each array keeps the via sequence. Example: rows (7,12), (7,30), (9,12) give
                    // 7 -> [12,30] and 9 -> [12].
                    mRouteViaCacheMap = aRouteViaDataTable.GroupBy(record => Convert.ToInt32(record["XID"]), record => Convert.ToInt32(record["AIRPORTID"]), (xid, airportids) => new { XID = xid, AirportIDs = airportids })
                        .ToDictionary(x => x.XID, x => x.AirportIDs.ToArray<int>());

                    // Cache those Airports that are in the 'RouteVia'.
                    aAirportIds.AddRange(aRouteViaDataTable.Select(x => Convert.ToInt32(x["AIRPORTID"])));

                    // Via airports were added first, then the AIRPORT-field values. Ids may repeat
                    // across rows, and all of them go into one GetList call.
                    foreach (string aAirportFieldName in aAirportFieldConfigList)
                    {
                        // Reads each AIRPORT field's value from every row as an airport id.
                        aAirportIds.AddRange(aDataTable.Select(x => Convert.ToInt32(x[aAirportFieldName])));
                    }

                    // One lookup for all collected airport ids, placed in a dictionary keyed by
                    // AIRPORTID. GetFlightDisplayNameComponents depends on this being filled
                    // before it runs.
                    mAirportCacheMap = new Dictionary<int, Airport.ListEntry>(Airport.ListEntry.GetList(aAirportIds.ToArray()).ToDictionary(x => x.AIRPORTID, x => x));

                    // Process each flight record.
                    foreach (CSGenericRecord aDataRow in aDataTable)
                    {
                        // Rows without a flight date produce no flight or duty event, since every
                        // time is anchored to that date.
                        if (aDataRow["FLIGHTDATE"] != null)
                        {
                            DateTime aFlightDate = ObjectConverter.Convert<DateTime>(aDataRow["FLIGHTDATE"]);

                            DateTime? aFlightBrakeDate = null;
                            DateTime? aFlightFinishDate = null;
                            // A time of day becomes a full date by adding the row's day offset
                            // (applied with AddDays) and then the minutes after midnight to the
                            // flight date; offsets outside -1..1 are treated as 0. Example: flight
                            // date D with DEPARTURETIME 23:30 and offset -1 gives D-1 23:30; an
                            // offset of 3 is reset to 0 and gives D 23:30.
                            int aReducedMinutes;
                            int aExtendedMinutes;

                            if (mIncludeFlightLogged || mIncludeFlightScheduled)
                            {
                                // Flights.
                                // ...out brakes date.
                                DateTime? aFlightBrakeDateOut = null;
                                DateTime? aFlightFinishDateOut = null;
                                {
                                    // A negative minute count means the time could not be used,
                                    // and that side stays null.
                                    aReducedMinutes = TimeOfDayHelper.ConvertToMinutesAfterMidnight(TimeOfDayHelper.GetValidatedFormatted(Convert.ToString(aDataRow["DEPARTURETIME"])));
                                    if (aReducedMinutes >= 0)
                                    {
                                        aExtendedMinutes = Convert.ToInt32(aDataRow["DEPARTURETIME_DATEOFFSET"]);
                                        if (aExtendedMinutes < -1 || aExtendedMinutes > 1)
                                        {
                                            aExtendedMinutes = 0;
                                        }
                                        aFlightBrakeDateOut = aFlightDate.AddDays(aExtendedMinutes).AddMinutes(aReducedMinutes);
                                    }

                                    aReducedMinutes = TimeOfDayHelper.ConvertToMinutesAfterMidnight(TimeOfDayHelper.GetValidatedFormatted(Convert.ToString(aDataRow["ARRIVALTIME"])));
                                    if (aReducedMinutes >= 0)
                                    {
                                        aExtendedMinutes = Convert.ToInt32(aDataRow["ARRIVALTIME_DATEOFFSET"]);
                                        if (aExtendedMinutes < -1 || aExtendedMinutes > 1)
                                        {
                                            aExtendedMinutes = 0;
                                        }
                                        aFlightFinishDateOut = aFlightDate.AddDays(aExtendedMinutes).AddMinutes(aReducedMinutes);
                                    }
                                }

                                DateTime? aFlightBrakeDateIn = null;
                                DateTime? aFlightFinishDateIn = null;
                                {
                                    // Block off and block on form a second candidate pair
                                    // alongside departure and arrival; either pair may be missing
                                    // or half-filled.
                                    aReducedMinutes = TimeOfDayHelper.ConvertToMinutesAfterMidnight(TimeOfDayHelper.GetValidatedFormatted(Convert.ToString(aDataRow["BLOCKTIMEOFF"])));
                                    if (aReducedMinutes >= 0)
                                    {
                                        aExtendedMinutes = Convert.ToInt32(aDataRow["BLOCKTIMEOFF_DATEOFFSET"]);
                                        if (aExtendedMinutes < -1 || aExtendedMinutes > 1)
                                        {
                                            aExtendedMinutes = 0;
                                        }
                                        aFlightBrakeDateIn = aFlightDate.AddDays(aExtendedMinutes).AddMinutes(aReducedMinutes);
                                    }

                                    aReducedMinutes = TimeOfDayHelper.ConvertToMinutesAfterMidnight(TimeOfDayHelper.GetValidatedFormatted(Convert.ToString(aDataRow["BLOCKTIMEON"])));
                                    if (aReducedMinutes >= 0)
                                    {
                                        aExtendedMinutes = Convert.ToInt32(aDataRow["BLOCKTIMEON_DATEOFFSET"]);
                                        if (aExtendedMinutes < -1 || aExtendedMinutes > 1)
                                        {
                                            aExtendedMinutes = 0;
                                        }
                                        aFlightFinishDateIn = aFlightDate.AddDays(aExtendedMinutes).AddMinutes(aReducedMinutes);
                                    }
                                }

                                // ...which to use?
                                if (aFlightBrakeDateOut.HasValue && aFlightBrakeDateIn.HasValue)
                                {
                                    // Use the earliest.
                                    aFlightBrakeDate = aFlightBrakeDateOut.Value < aFlightBrakeDateIn.Value ? aFlightBrakeDateOut.Value : aFlightBrakeDateIn.Value;
                                }
                                else if (aFlightBrakeDateOut.HasValue)
                                {
                                    // With a single start candidate it is used as is. If neither
                                    // pair gave a start, the start stays null and the flight later
                                    // becomes a point event.
                                    aFlightBrakeDate = aFlightBrakeDateOut.Value;
                                }
                                else if (aFlightBrakeDateIn.HasValue)
                                {
                                    aFlightBrakeDate = aFlightBrakeDateIn.Value;
                                }

                                // ...finish date.
                                if (aFlightFinishDateOut.HasValue && aFlightFinishDateIn.HasValue)
                                {
                                    // When both pairs give a finish, the later one is kept; when
                                    // both give a start, the earlier one was kept above, so the
                                    // range spans both pairs. Example: departure 10:05 and block
                                    // off 09:55 give a start of 09:55; arrival 11:40 and block on
                                    // 11:50 give a finish of 11:50.
                                    aFlightFinishDate = aFlightFinishDateOut.Value > aFlightFinishDateIn.Value ? aFlightFinishDateOut.Value : aFlightFinishDateIn.Value;
                                }
                                else if (aFlightFinishDateOut.HasValue)
                                {
                                    aFlightFinishDate = aFlightFinishDateOut.Value;
                                }
                                else if (aFlightFinishDateIn.HasValue)
                                {
                                    aFlightFinishDate = aFlightFinishDateIn.Value;
                                }

                                // Now determine whether the finish date is greater than the start date, and increment by a date if it probably needs to wrap around to the next date.
                                // This may still produce a bad value, in which case we force to null to use the date alone.
                                if (aFlightBrakeDate.HasValue && aFlightFinishDate.HasValue)
                                {
                                    // A finish before the start is assumed to cross midnight and
                                    // is moved one day later; if it is still earlier, both are
                                    // cleared. Example on flight date D: start 23:30 and finish
                                    // 01:15 give a finish of D+1 01:15. Start D+1 10:00 (offset 1)
                                    // and finish D 09:00 give D+1 09:00, still earlier, so both
                                    // become null.
                                    if (aFlightBrakeDate > aFlightFinishDate)
                                    {
                                        aFlightFinishDate = aFlightFinishDate.Value.AddDays(1);
                                        if (aFlightBrakeDate > aFlightFinishDate)
                                        {
                                            aFlightBrakeDate = null;
                                            aFlightFinishDate = null;
                                        }
                                    }
                                }
                                else
                                {
                                    // A range needs both ends. With only one end, both are cleared
                                    // and the flight is shown as a point on its date.
                                    aFlightBrakeDate = null;
                                    aFlightFinishDate = null;
                                }

                                // Add the event.
                                Tuple<string, string, string, string, string> aFlightDisplayNameComponents = GetFlightDisplayNameComponents(aDataRow);

                                // FL or blank means logged and FS means scheduled. Any other code
                                // leaves FLIGHT, which neither switch below accepts, so such rows
                                // give no flight event.
                                string aRecordType = "FLIGHT";
                                // A missing record type converts to an empty string and therefore
                                // counts as logged.
                                switch (Convert.ToString(aDataRow["RECORDTYPE"]).Trim().ToUpperInvariant())
                                {
                                    case "FL":
                                    case "":
                                    {
                                        aRecordType = "FLIGHT_LOGGED";
                                        break;
                                    }
                                    case "FS":
                                    {
                                        aRecordType = "FLIGHT_SCHEDULED";
                                        break;
                                    }
                                }

                                if ((aRecordType == "FLIGHT_LOGGED" && mIncludeFlightLogged) || (aRecordType == "FLIGHT_SCHEDULED" && mIncludeFlightScheduled))
                                {
                                    // The heading is the joined registration, type and route,
                                    // prefixed with "Scheduled: " for scheduled flights. When
                                    // those are all empty it falls back to "Flight" or
                                    // "Scheduled". Any formatted total time is appended after a
                                    // space, with a colon after the fallback word. Example: no
                                    // aircraft or route with time T gives "Flight: T".
                                    string aFlightDisplayName = string.Empty;
                                    if (aFlightDisplayNameComponents.Item1 == string.Empty)
                                    {
                                        aFlightDisplayName = aRecordType == "FLIGHT_SCHEDULED" ? "Scheduled" : "Flight";
                                        if (aFlightDisplayNameComponents.Item5 != string.Empty)
                                        {
                                            aFlightDisplayName += ":";
                                        }
                                    }
                                    else
                                    {
                                        aFlightDisplayName = (aRecordType == "FLIGHT_SCHEDULED" ? "Scheduled: " : "") + aFlightDisplayNameComponents.Item1;
                                    }

                                    if (aFlightDisplayNameComponents.Item5 != string.Empty)
                                    {
                                        aFlightDisplayName = aFlightDisplayName + " " + aFlightDisplayNameComponents.Item5;
                                    }

                                    // Flights with a usable time range become range events;
                                    // otherwise they become point events on the flight date.
                                    if (aFlightBrakeDate.HasValue && aFlightFinishDate.HasValue)
                                    {
                                        // Each piece of the HTML body ends with a line break.
                                        // Optional pieces become empty strings and are filtered
                                        // out before joining, and inserted values are
                                        // HTML-encoded. The trailing empty element is always
                                        // removed by the filter.
                                        string aEventBody = string.Join("", new string[]
                                        {
                                            string.Format("<b>{0}</b><br />", (aRecordType == "FLIGHT_SCHEDULED" ? "Scheduled Flight" : "Flight"))
                                            , string.Format("{0} - {1}<br />", WebUtility.HtmlEncode(aFlightBrakeDate.Value.ToString("dd MMM yyyy HH:mm")), WebUtility.HtmlEncode(aFlightFinishDate.Value.ToString("dd MMM yyyy HH:mm")))
                                            , (aFlightDisplayNameComponents.Item2 != string.Empty || aFlightDisplayNameComponents.Item3 != string.Empty ? string.Format("<b>Aircraft:</b> {0}<br />", WebUtility.HtmlEncode(string.Join(" ", new string[] { aFlightDisplayNameComponents.Item2, aFlightDisplayNameComponents.Item3 }).Trim())) : string.Empty)
                                            , (aFlightDisplayNameComponents.Item4 != string.Empty ? string.Format("<b>Route:</b> {0}<br />", WebUtility.HtmlEncode(aFlightDisplayNameComponents.Item4)) : string.Empty)
                                            , (aFlightDisplayNameComponents.Item5 != string.Empty ? string.Format("<b>Total Flight Time:</b> {0}<br />", WebUtility.HtmlEncode(aFlightDisplayNameComponents.Item5)) : string.Empty)
                                            , string.Empty
                                        }.Where(x => x != string.Empty));

                                        // The id FLIGHT_<XID> is distinct per flight row. The
                                        // stored type is FLIGHT_LOGGED or FLIGHT_SCHEDULED, both
                                        // of which the colour and icon lookups accept.
                                        aOut.Add(new TimelineRangeEvent(string.Format("FLIGHT_{0}", Convert.ToInt32(aDataRow["XID"])), aRecordType, Convert.ToInt32(aDataRow["XID"]), aFlightBrakeDate.Value, aFlightFinishDate.Value, aFlightDisplayName, aEventBody, string.Empty, string.Empty));
                                    }
                                    else
                                    {
                                        string aEventBody = string.Join("", new string[]
                                        {
                                            string.Format("<b>{0}</b><br />", (aRecordType == "FLIGHT_SCHEDULED" ? "Scheduled Flight" : "Flight"))
                                            , string.Format("{0}<br />", WebUtility.HtmlEncode(aFlightDate.ToString("dd MMM yyyy")))
                                            , (aFlightDisplayNameComponents.Item2 != string.Empty || aFlightDisplayNameComponents.Item3 != string.Empty ? string.Format("<b>Aircraft:</b> {0}<br />", WebUtility.HtmlEncode(string.Join(" ", new string[] { aFlightDisplayNameComponents.Item2, aFlightDisplayNameComponents.Item3 }).Trim())) : string.Empty)
                                            , (aFlightDisplayNameComponents.Item4 != string.Empty ? string.Format("<b>Route:</b> {0}<br />", WebUtility.HtmlEncode(aFlightDisplayNameComponents.Item4)) : string.Empty)
                                            , (aFlightDisplayNameComponents.Item5 != string.Empty ? string.Format("<b>Total Flight Time:</b> {0}<br />", WebUtility.HtmlEncode(aFlightDisplayNameComponents.Item5)) : string.Empty)
                                            , string.Empty
                                        }.Where(x => x != string.Empty));

                                        // Point events use the flight date as held in the row, and
                                        // the body shows only the day.
                                        aOut.Add(new TimelinePointEvent(string.Format("FLIGHT_{0}", Convert.ToInt32(aDataRow["XID"])), aRecordType, Convert.ToInt32(aDataRow["XID"]), aFlightDate, aFlightDisplayName, aEventBody, string.Empty, string.Empty));
                                    }
                                }
                            }

                            // Duty uses the same offset and midnight rules as flights but only one
                            // pair of times. The shared variables are reset first so that flight
                            // times from the branch above never carry into duty.
                            if (mIncludeDuty)
                            {
                                // Duty.
                                aFlightBrakeDate = null;
                                aFlightFinishDate = null;

                                aReducedMinutes = TimeOfDayHelper.ConvertToMinutesAfterMidnight(TimeOfDayHelper.GetValidatedFormatted(Convert.ToString(aDataRow["DUTYTIMESTART"])));
                                if (aReducedMinutes >= 0)
                                {
                                    aExtendedMinutes = Convert.ToInt32(aDataRow["DUTYTIMESTART_DATEOFFSET"]);
                                    if (aExtendedMinutes < -1 || aExtendedMinutes > 1)
                                    {
                                        aExtendedMinutes = 0;
                                    }
                                    aFlightBrakeDate = aFlightDate.AddDays(aExtendedMinutes).AddMinutes(aReducedMinutes);
                                }

                                aReducedMinutes = TimeOfDayHelper.ConvertToMinutesAfterMidnight(TimeOfDayHelper.GetValidatedFormatted(Convert.ToString(aDataRow["DUTYTIMEFINISH"])));
                                if (aReducedMinutes >= 0)
                                {
                                    aExtendedMinutes = Convert.ToInt32(aDataRow["DUTYTIMEFINISH_DATEOFFSET"]);
                                    if (aExtendedMinutes < -1 || aExtendedMinutes > 1)
                                    {
                                        aExtendedMinutes = 0;
                                    }
                                    aFlightFinishDate = aFlightDate.AddDays(aExtendedMinutes).AddMinutes(aReducedMinutes);
                                }

                                // Now determine whether the finish date is greater than the start date, and increment by a date if it probably needs to wrap around to the next date.
                                // This may still produce a bad value, in which case we force to null to use the date alone.
                                if (aFlightBrakeDate.HasValue && aFlightFinishDate.HasValue)
                                {
                                    // Example: duty 22:00 to 06:00, both with offset 0 on date D,
                                    // becomes D 22:00 to D+1 06:00.
                                    if (aFlightBrakeDate > aFlightFinishDate)
                                    {
                                        aFlightFinishDate = aFlightFinishDate.Value.AddDays(1);
                                        if (aFlightBrakeDate > aFlightFinishDate)
                                        {
                                            aFlightBrakeDate = null;
                                            aFlightFinishDate = null;
                                        }
                                    }
                                }
                                else
                                {
                                    aFlightBrakeDate = null;
                                    aFlightFinishDate = null;
                                }

                                // Add the event.
                                if (aFlightBrakeDate.HasValue && aFlightFinishDate.HasValue)
                                {
                                    // The key covers both ends to the minute, in the form
                                    // yyyyMMddHHmm_yyyyMMddHHmm. A later row with the same key is
                                    // skipped, so the duty event keeps the XID of the first such
                                    // row in query order.
                                    string aAccumulatorKey = string.Format("{0}_{1}", aFlightBrakeDate.Value.ToString("yyyyMMddHHmm"), aFlightFinishDate.Value.ToString("yyyyMMddHHmm"));
                                    if (!mDutyAccumulator.ContainsKey(aAccumulatorKey))
                                    {
                                        // The heading shows times only; the body adds the full
                                        // dates, which matters when the duty crosses midnight.
                                        string aEventHeading = string.Format("Duty {0} - {1}", aFlightBrakeDate.Value.ToString("HH:mm"), aFlightFinishDate.Value.ToString("HH:mm"));

                                        string aEventBody = string.Join("", new string[]
                                        {
                                            "<b>Duty</b><br />"
                                            , string.Format("{0} - {1}<br />", WebUtility.HtmlEncode(aFlightBrakeDate.Value.ToString("dd MMM yyyy HH:mm")), WebUtility.HtmlEncode(aFlightFinishDate.Value.ToString("dd MMM yyyy HH:mm")))
                                            , string.Empty
                                        }.Where(x => x != string.Empty));

                                        // The id DUTY_<key> is distinct within the pass because
                                        // the dictionary holds each key once.
                                        mDutyAccumulator.Add(aAccumulatorKey, new TimelineRangeEvent(string.Format("DUTY_{0}", aAccumulatorKey), "DUTY", Convert.ToInt32(aDataRow["XID"]), aFlightBrakeDate.Value, aFlightFinishDate.Value, aEventHeading, aEventBody, string.Empty, string.Empty));
                                    }
                                }
                            }
                        }
                    }

                    // Pick up the duty accumulator.
                    if (mIncludeDuty)
                    {
                        // Duty events follow all flight events here. Their relative order comes
                        // from the dictionary, and the final sort in GetTimelineEvents orders them
                        // by date.
                        aOut.AddRange(mDutyAccumulator.Values);
                    }
                }

                // Empty when no kind is enabled, in which case the database is not queried.
                return aOut;
            }

            /// <summary>
            /// Builds the texts used in flight headings and bodies. Item1 is the registration,
            /// short type and route joined with spaces, with empty parts dropped. Item2 is the
            /// registration, Item3 the short type, Item4 the route and Item5 the formatted total
            /// flight time. A part this method finds nothing for is an empty string.
            /// </summary>
            private Tuple<string, string, string, string, string> GetFlightDisplayNameComponents(CSGenericRecord pDataRow)
            {
                int aACRegId = Convert.ToInt32(pDataRow["ACREG"]);
                string aAircraftRegistration = string.Empty;
                string aAircraftTypeShort = string.Empty;
                Aircraft.ListEntry aAircraft = Aircraft.ListEntry.GetById(aACRegId);
                // An ACREG of 0 means no aircraft, and an id with no list entry also leaves both
                // texts empty.
                if (aACRegId != 0 && aAircraft != null)
                {
                    aAircraftRegistration = aAircraft.REGISTRATION;
                    aAircraftTypeShort = aAircraft.DisplayACTypeNameShort;
                }

                string aAircraftRoute = string.Empty;
                List<string> aRouteParts = new List<string>();

                // Get routing.
                int aXId = Convert.ToInt32(pDataRow["XID"]);

                // The route is the departure airport, then any via airports in ordinal order, then
                // the arrival airport, joined by " - "; airports missing from the cache are
                // skipped. Example: departure A, vias B and C, arrival D gives "A - B - C - D";
                // with an unknown departure it gives "B - C - D".
                int aAirportId = Convert.ToInt32(pDataRow["DEPARTUREAIRPORT"]);
                string aRouteAirport = mAirportCacheMap.ContainsKey(aAirportId) ? mAirportCacheMap[aAirportId].DisplayNameShort : string.Empty;
                if (aRouteAirport != string.Empty)
                {
                    aRouteParts.Add(aRouteAirport);
                }

                // Via airports are shown only when a ROUTEVIA field is configured and this flight
                // has via rows.
                if (mIsLoggingRouteVia && mRouteViaCacheMap.ContainsKey(aXId))
                {
                    aRouteParts.AddRange(mRouteViaCacheMap[aXId].Select(item => mAirportCacheMap.ContainsKey(item) ? mAirportCacheMap[item].DisplayNameShort : string.Empty).Where(x => x != string.Empty).ToList());
                }

                aAirportId = Convert.ToInt32(pDataRow["ARRIVALAIRPORT"]);
                string aArrivalAirport = mAirportCacheMap.ContainsKey(aAirportId) ? mAirportCacheMap[aAirportId].DisplayNameShort : string.Empty;
                if (aArrivalAirport != string.Empty)
                {
                    aRouteParts.Add(aArrivalAirport);
                }

                if (aRouteParts.Count > 0)
                {
                    aAircraftRoute = string.Join(" - ", aRouteParts);
                }

                // Get total time.
                string aTotalFlightTime = (Convert.ToInt32(pDataRow["TOTALFLIGHTTIME"]) == 0 ? string.Empty : FlightTimeHelper.ToFormattedString(Convert.ToInt32(pDataRow["TOTALFLIGHTTIME"])));

                // A zero TOTALFLIGHTTIME gives Item5 as an empty string. That suppresses the time
                // in the heading and the Total Flight Time line in the body.
                return Tuple.Create<string, string, string, string, string>(
                    string.Join(" ", new string[] { aAircraftRegistration, aAircraftTypeShort, aAircraftRoute }.Where(x => x != string.Empty))
                    , aAircraftRegistration
                    , aAircraftTypeShort
                    , aAircraftRoute
                    , aTotalFlightTime
                );
            }
        }

        /// <summary>
        /// Loads every milestone and filters in memory. A milestone can give up to two point
        /// events, one for its received date and one for its expiry, each checked on its own
        /// against [pFromDate, pToDate). A milestone with neither date is skipped.
        /// </summary>
        private static List<TimelineEvent> GetMilestoneEvents(DateTime? pFromDate, DateTime? pToDate)
        {
            List<TimelineEvent> aOut = new List<TimelineEvent>();

            // No date filter is applied in the database here, so all milestones are read
            // regardless of the range.
            var aAllMilestones = CSObject<Milestone, int>.List().ToList();

            foreach (var aMilestone in aAllMilestones)
            {
                // The received date comes from the linked flight's date when a flight is
                // associated; otherwise it comes from the milestone's own date.
                DateTime? aStartDate = aMilestone.AssociatedFlight != null ? aMilestone.AssociatedFlight.FLIGHTDATE : aMilestone.AssociatedDate;
                DateTime? aFinishDate = aMilestone.ExpiresDate;

                if (aStartDate.HasValue || aFinishDate.HasValue)
                {
                    // Calculate the event caption, common to all events from this milestone.
                    string aEventCaption = string.Join(" ", new string[]
                    {
                        aMilestone.TypeName
                        , aMilestone.Description
                    }).Trim();

                    if (aStartDate.HasValue)
                    {
                        // Do date filtering on the received date.
                        if (!pFromDate.HasValue || pFromDate.Value <= aStartDate.Value)
                        {
                            // The filter uses the full value, but the event is placed on its date
                            // part. Example: with bounds F and T, a start equal to F is kept and
                            // one equal to T is dropped.
                            if (!pToDate.HasValue || pToDate.Value > aStartDate.Value)
                            {
                                // Create the 'start' event.
                                string aEventBody = string.Join("", new string[]
                                {
                                    "<b>Career Milestone Received</b><br />"
                                    , (aMilestone.Agency != string.Empty ? string.Format("<b>Agency:</b> {0}<br />", WebUtility.HtmlEncode(aMilestone.Agency)) : string.Empty)
                                    , (aMilestone.TypeName != string.Empty ? string.Format("<b>Type:</b> {0}<br />", WebUtility.HtmlEncode(aMilestone.TypeName)) : string.Empty)
                                    , (aStartDate.HasValue ? string.Format("<b>Received:</b> {0}<br />", WebUtility.HtmlEncode(aStartDate.Value.ToString("dd MMM yyyy"))) : string.Empty)
                                    , (aFinishDate.HasValue ? string.Format("<b>Expires:</b> {0}<br />", WebUtility.HtmlEncode(aFinishDate.Value.ToString("dd MMM yyyy"))) : string.Empty)
                                    , (aMilestone.Description != string.Empty ? string.Format("{0}<br />", WebUtility.HtmlEncode(aMilestone.Description)) : string.Empty)
                                    , string.Empty
                                }.Where(x => x != string.Empty));

                                // Id MILESTONE_START_<ID> with type MILESTONE_START; the caption
                                // is the type name and description joined and trimmed.
                                aOut.Add(new TimelinePointEvent(string.Format("MILESTONE_START_{0}", aMilestone.ID), "MILESTONE_START", aMilestone.ID, aStartDate.Value.Date, string.Format("{0}", aEventCaption), aEventBody, string.Empty, string.Empty));
                            }
                        }
                    }

                    // The expiry is checked independently, so a milestone received before the
                    // range but expiring inside it still shows its expiry.
                    if (aFinishDate.HasValue)
                    {
                        // Do date filtering on the expiry date.
                        if (!pFromDate.HasValue || pFromDate.Value <= aFinishDate.Value)
                        {
                            if (!pToDate.HasValue || pToDate.Value > aFinishDate.Value)
                            {
                                // Create the 'finish' event.
                                string aEventBody = string.Join("", new string[]
                                {
                                    "<b>Career Milestone Expires</b><br />"
                                    , (aMilestone.Agency != string.Empty ? string.Format("<b>Agency:</b> {0}<br />", WebUtility.HtmlEncode(aMilestone.Agency)) : string.Empty)
                                    , (aMilestone.TypeName != string.Empty ? string.Format("<b>Type:</b> {0}<br />", WebUtility.HtmlEncode(aMilestone.TypeName)) : string.Empty)
                                    , (aStartDate.HasValue ? string.Format("<b>Received:</b> {0}<br />", WebUtility.HtmlEncode(aStartDate.Value.ToString("dd MMM yyyy"))) : string.Empty)
                                    , (aFinishDate.HasValue ? string.Format("<b>Expires:</b> {0}<br />", WebUtility.HtmlEncode(aFinishDate.Value.ToString("dd MMM yyyy"))) : string.Empty)
                                    , (aMilestone.Description != string.Empty ? string.Format("{0}<br />", WebUtility.HtmlEncode(aMilestone.Description)) : string.Empty)
                                    , string.Empty
                                }.Where(x => x != string.Empty));

                                // The body has the same layout as the start event under an Expires
                                // heading, and the caption is prefixed with "Expires: ".
                                aOut.Add(new TimelinePointEvent(string.Format("MILESTONE_FINISH_{0}", aMilestone.ID), "MILESTONE_FINISH", aMilestone.ID, aFinishDate.Value.Date, string.Format("Expires: {0}", aEventCaption), aEventBody, string.Empty, string.Empty));
                            }
                        }
                    }
                }
            }

            return aOut;
        }

        /// <summary>
        /// Loads every medical record. Each record gives one start event from DateReceived, plus
        /// one finish event per attached event that MedicalData.IsExpirationEvent accepts; each is
        /// filtered against [pFromDate, pToDate).
        /// </summary>
        private static List<TimelineEvent> GetMedicalEvents(DateTime? pFromDate, DateTime? pToDate)
        {
            List<TimelineEvent> aOut = new List<TimelineEvent>();

            var aAllMedicals = CSObject<MedicalData, int>.List().ToList();
            foreach (var aMedicalData in aAllMedicals)
            {
                // Generate the 'start' event.
                DateTime? aDateReceived = aMedicalData.DateReceived;
                // Records without a received date give no start event but can still give finish
                // events.
                if (aDateReceived.HasValue)
                {
                    // Do date filtering on the received date.
                    if (!pFromDate.HasValue || pFromDate.Value <= aDateReceived.Value)
                    {
                        if (!pToDate.HasValue || pToDate.Value > aDateReceived.Value)
                        {
                            // Calculate the event caption.
                            string aEventCaption = string.Join(" ", new string[]
                            {
                                aMedicalData.DocType != (int)MedicalData.DocTypeVariant.None ? MedicalData.GetMedicalTypeCaption((MedicalData.DocTypeVariant)aMedicalData.DocType) : string.Empty
                                , MedicalData.GetMedicalClassCaption((MedicalData.DocTypeVariant)aMedicalData.DocType, aMedicalData.DocClass, aMedicalData.CustomType)
                            }).Trim();

                            // Create the 'start' event.
                            string aEventBody = string.Join("", new string[]
                            {
                                "<b>Medical Certificate Received</b><br />"
                                , (aEventCaption != string.Empty ? string.Format("{0}<br />", WebUtility.HtmlEncode(aEventCaption)) : string.Empty)
                                , (aDateReceived.HasValue ? string.Format("<b>Received:</b> {0}<br />", WebUtility.HtmlEncode(aDateReceived.Value.ToString("dd MMM yyyy"))) : string.Empty)
                                , string.Empty
                            }.Where(x => x != string.Empty));

                            // The caption is the medical type caption, omitted when DocType is
                            // None, followed by the class caption; the id is MEDICAL_START_<ID>.
                            aOut.Add(new TimelinePointEvent(string.Format("MEDICAL_START_{0}", aMedicalData.ID), "MEDICAL_START", aMedicalData.ID, aDateReceived.Value.Date, string.Format("Medical: {0}", aEventCaption), aEventBody, string.Empty, string.Empty));
                        }
                    }
                }

                // Generate the 'finish' event.
                foreach (var aMedicalEvent in aMedicalData.Events)
                {
                    // Only expiration-type events become finish events; other events on the record
                    // are ignored.
                    if (MedicalData.IsExpirationEvent(aMedicalEvent.EventVariant))
                    {
                        // Unlike the other kinds, the finish event keeps the event date as stored
                        // rather than taking its date part.
                        DateTime aEventDate = aMedicalEvent.EventDate;

                        // Do date filtering on the event date.
                        if (!pFromDate.HasValue || pFromDate.Value <= aEventDate)
                        {
                            if (!pToDate.HasValue || pToDate.Value > aEventDate)
                            {
                                string aEventCaption = MedicalData.GetCaptionForMedicalAndEvent(new MedicalData.MedicalAndEvent(aMedicalData, aMedicalEvent));

                                // Create the 'finish' event.
                                string aEventBody = string.Join("", new string[]
                                {
                                    "<b>Medical Certificate Expires</b><br />"
                                    , (aEventCaption != string.Empty ? string.Format("{0}<br />", WebUtility.HtmlEncode(aEventCaption)) : string.Empty)
                                    , (aDateReceived.HasValue ? string.Format("<b>Received:</b> {0}<br />", WebUtility.HtmlEncode(aDateReceived.Value.ToString("dd MMM yyyy"))) : string.Empty)
                                    , string.Format("<b>Expires:</b> {0}<br />", WebUtility.HtmlEncode(aEventDate.ToString("dd MMM yyyy")))
                                    , string.Empty
                                }.Where(x => x != string.Empty));

                                // The id includes the numeric event variant, so expiration events
                                // of different variants on one record get distinct ids.
                                aOut.Add(new TimelinePointEvent(string.Format("MEDICAL_FINISH_{0}_{1}", aMedicalData.ID, Convert.ToInt32(aMedicalEvent.EventVariant)), "MEDICAL_FINISH", aMedicalData.ID, aEventDate, string.Format("Medical Expires: {0}", aEventCaption), aEventBody, string.Empty, string.Empty));
                            }
                        }
                    }
                }
            }

            return aOut;
        }

        /// <summary>
        /// Background colour by event type, ignoring case and surrounding spaces; unknown or null
        /// types give black. Both the top-level request names and the finer names carried by events
        /// are mapped, so each family shares one colour.
        /// </summary>
        public static string GetColorForEvent(string pEventType)
        {
            string aOut = "#000000";

            switch ((pEventType ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "FLIGHT":
                {
                    aOut = "#1F5C99";
                    break;
                }

                case "FLIGHT_LOGGED":
                {
                    aOut = "#1F5C99";
                    break;
                }

                case "FLIGHT_SCHEDULED":
                {
                    aOut = "#47A375";
                    break;
                }

                case "DUTY":
                {
                    aOut = "#FE7510";
                    break;
                }

                case "MILESTONE":
                {
                    aOut = "#871950";
                    break;
                }

                case "MILESTONE_START":
                {
                    aOut = "#871950";
                    break;
                }

                case "MILESTONE_FINISH":
                {
                    aOut = "#871950";
                    break;
                }

                case "MEDICAL":
                {
                    aOut = "#1796B0";
                    break;
                }

                case "MEDICAL_START":
                {
                    aOut = "#1796B0";
                    break;
                }

                case "MEDICAL_FINISH":
                {
                    aOut = "#1796B0";
                    break;
                }
            }

            return aOut;
        }

        /// <summary>
        /// Text colour by event type. Every listed case and the default give #ffffff, so the result
        /// is always white.
        /// </summary>
        public static string GetTextColorForEvent(string pEventType)
        {
            string aOut = "#ffffff";

            switch ((pEventType ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "FLIGHT":
                {
                    aOut = "#ffffff";
                    break;
                }

                case "FLIGHT_LOGGED":
                {
                    aOut = "#ffffff";
                    break;
                }

                case "FLIGHT_SCHEDULED":
                {
                    aOut = "#ffffff";
                    break;
                }

                case "DUTY":
                {
                    aOut = "#ffffff";
                    break;
                }

                case "MILESTONE":
                {
                    aOut = "#ffffff";
                    break;
                }

                case "MILESTONE_START":
                {
                    aOut = "#ffffff";
                    break;
                }

                case "MILESTONE_FINISH":
                {
                    aOut = "#ffffff";
                    break;
                }

                case "MEDICAL":
                {
                    aOut = "#ffffff";
                    break;
                }

                case "MEDICAL_START":
                {
                    aOut = "#ffffff";
                    break;
                }

                case "MEDICAL_FINISH":
                {
                    aOut = "#ffffff";
                    break;
                }
            }

            return aOut;
        }

        /// <summary>
        /// Icon path by event type. A known type keeps its upper-cased name as the file name, and
        /// anything else, including null, uses DEFAULT. Example: " duty " gives .../16x16/DUTY.png
        /// and "OTHER" gives .../16x16/DEFAULT.png.
        /// </summary>
        public static string GetIconForEvent(string pEventType)
        {
            string aEmblem = (pEventType ?? string.Empty).Trim().ToUpperInvariant();

            switch (aEmblem)
            {
                case "FLIGHT":
                case "FLIGHT_LOGGED":
                case "MEDICAL_START":
                case "FLIGHT_SCHEDULED":
                case "MILESTONE_FINISH":
                case "DUTY":
                case "MILESTONE":
                case "MILESTONE_START":
                case "MEDICAL":
                case "MEDICAL_FINISH":
                    {
                        break;
                    }

                default:
                {
                    aEmblem = "DEFAULT";
                    break;
                }
            }

            // The path is relative and built from the normalised name, so icon files are looked up
            // by their upper-case names.
            aEmblem = string.Format("../../../CoreAssets/dallatix/Flights/images/Calendar/event_icons/16x16/{0}.png", aEmblem);
            return aEmblem;
        }
    }
}
