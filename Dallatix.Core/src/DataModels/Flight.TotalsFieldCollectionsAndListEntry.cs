/*
 * Computes the column totals for a paged flight log, converts flight fields to and from display
 * text, and serves lightweight flight rows for lists and navigation. The main GetTotals builds SQL
 * SUM expressions for each totalled field and runs them three ways: over the rows before the
 * current page, over the current page, and optionally over stored prior totals. It then combines
 * these into earlier, page and cumulative values. The duty-period pass after the SQL sums moves
 * each shared duty duration to one side of the page boundary. FieldTextCollection parses and
 * formats through FieldValueCollection, which reads and writes Flight properties by field name.
 * ListEntry loads a narrow column set and caches its derived descriptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Vici.CoolStorage;
using System.Linq;
using CommonLibrary;
using CommonLibrary.Logging;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.LogFilter;

namespace Dallatix.Core.DataModels
{
    public partial class Flight : Vici.CoolStorage.CSObject<Flight, int>, IActionLoggable
    {
        #region Totals

        /// <summary>
        /// Returns three totals rows: rows before the page (plus prior totals when included), the
        /// page itself, and their sum. It builds one SQL select list per purpose from pFlightFields
        /// and pages the filtered entries by ID. It then adds the duty-period duration separately
        /// and formats or returns the raw Flight objects. recordsPerPage must be greater than zero,
        /// because it is used as a divisor when computing the last page.
        /// </summary>
        public static object[] GetTotals(int pageNumber, LogFieldConfiguration[] pFlightFields, FilterNode filterNode, int recordsPerPage, bool includingTotalToDate, bool formatResults, string sourceForFAACAT = "", int firstRecordIndex = -1)
        {
            // The logbook mode from the resolved ApplicationData decides below whether totals to
            // date can apply.
            ApplicationData appData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
            StopWatchTimer stopWatch = new StopWatchTimer();
            stopWatch.Start("init for GetTotals");

            // The && binds before the ||. Totals to date are turned off when a filter other than a
            // FlightRecordTypeNode is set, or whenever the logbook is in scheduled-flight mode. An
            // unfiltered call in normal mode keeps the caller's choice.
            if (filterNode != null && !(filterNode is FlightRecordTypeNode) || appData.LogbookMode == RecordTypeHelper.FlightScheduled)
            {
                includingTotalToDate = false;
            }

            // Three select lists are built: page sums, the outer sums for totals to date, and
            // per-row expressions for prior-total LOG rows that feed those outer sums.
            StringBuilder totalsBuilder = new StringBuilder();
            StringBuilder totalsToDateBuilder = new StringBuilder();
            StringBuilder totToDateZeroBuilder = new StringBuilder();
            for (int i = 0; i < pFlightFields.Length; i++)
            {
                LogFieldConfiguration item = pFlightFields[i];
                var fieldName = item.FieldName;
                // An empty property name means the field has no Flight property to receive a
                // summed value, so it is left out of every select list.
                var propertyName = LogbookConfiguration.Instance.GetPropertyNameOrEmptyByFieldName(item.FieldName);

                // FLIGHTNUMBER is excluded from the SQL even when marked as totalled. Each
                // selected column is aliased by property name so the single result row maps onto a
                // Flight.
                if (propertyName != string.Empty && fieldName != "FLIGHTNUMBER" && item.HasTotal)
                {
                    // Double ifnull keeps NULL cells from dropping out and turns an empty sum into
                    // 0 instead of NULL.
                    var _selectTemplate = ", ifnull(SUM(ifnull([{0}],0)),0) [{1}] ";
                    // Category fields are not stored columns summed directly. Their value is the
                    // configured time source, counted only on rows whose CatClassParade contains
                    // the field's category letter.
                    if (fieldName.StartsWith("FAACAT___"))
                    {
                        string sumInsideSql = "WHEN CatClassParade LIKE '%{1}%' THEN ifnull(" + FlightTimeHelper.GetSourceForFAACATSql(sourceForFAACAT) + ",0) ELSE 0 END";
                        // The letter is the character right after the nine-character "FAACAT___"
                        // prefix. For example, "FAACAT___X" yields "X", giving CASE WHEN
                        // CatClassParade LIKE '%X%' THEN source ELSE 0 END. The name needs at
                        // least ten characters, or Substring throws.
                        totalsBuilder.AppendFormat(", SUM( CASE " + sumInsideSql + ") [{2}] ", fieldName, fieldName.Substring(9, 1), propertyName);
                        if (includingTotalToDate)
                        {
                            // For prior-total rows, the category value comes from the LOG column
                            // itself when the row has no matching aircraft. Otherwise it falls
                            // through to the same category-letter test, and to 0 when the letter
                            // is absent.
                            totToDateZeroBuilder.AppendFormat(", CASE WHEN ifnull(AIRCRAFT.AIRCRAFTID,'null')='null' THEN ifnull([LOG].[{0}],0) " + sumInsideSql + " [{2}]", fieldName, fieldName.Substring(9, 1), propertyName);
                        }
                    }
                    else
                    {
                        totalsBuilder.AppendFormat(_selectTemplate, fieldName, propertyName);
                        if (includingTotalToDate)
                        {
                            totToDateZeroBuilder.AppendFormat(", ifnull([{0}],0) [{1}]", fieldName, propertyName);
                        }
                    }

                    if (includingTotalToDate)
                    {
                        totalsToDateBuilder.AppendFormat(_selectTemplate, fieldName, propertyName);
                    }
                }
            }
            // Every fragment starts with a comma, so trimming the leading one leaves a valid
            // comma-separated select list.
            string _totals = totalsBuilder.ToString().TrimStart(',');
            string _totalsToDate = totalsToDateBuilder.ToString().TrimStart(',');
            string _totalsToDateZero = totToDateZeroBuilder.ToString().TrimStart(',');

            // All entries matching the filter are loaded. Their order and IDs define the pages
            // used for both SQL queries.
            var entries = Flight.ListEntry.GetList(filterNode);

            int numDirectRows = entries.Length;
            // This is a ceiling division: 45 rows at 20 per page gives 2 + 1 = 3 pages, and 40
            // rows gives exactly 2.
            int lastPageNumber = numDirectRows / recordsPerPage + (numDirectRows % recordsPerPage > 0 ? 1 : 0);

            // Page numbers above the page count are clamped. With 45 rows at 20 per page, page 5
            // becomes 3; start 60 then exceeds 45 and falls back to 0.
            pageNumber = pageNumber > lastPageNumber ? lastPageNumber : pageNumber;
            // Page numbers are zero-based here. For example page 1 at 20 per page starts at row
            // 20. A first record index, when given, is the start instead. A start past the row
            // count falls back to 0.
            int sqlStartIndex = firstRecordIndex >= 0 ? firstRecordIndex : recordsPerPage * pageNumber;
            sqlStartIndex = 0 > sqlStartIndex || sqlStartIndex > numDirectRows ? 0 : sqlStartIndex;
            int sqlEndIndex = sqlStartIndex + recordsPerPage;
            sqlEndIndex = 0 > sqlEndIndex || sqlEndIndex > numDirectRows ? numDirectRows : sqlEndIndex;

            string _whereXInClauseForSelectTotals = string.Empty;
            string _whereXInClauseForSelectFlightsForTotalsToDateSum = string.Empty;
            StringBuilder _strIdListForSelectTotals = new StringBuilder();
            StringBuilder _strIdListForSelectFlightsForTotalsToDateSum = new StringBuilder();

            // The IDs before the start index form the earlier-pages set, which is summed
            // separately from the page itself.
            var idlist = entries.Select(x => x.XID as object).ToArray();
            for (int i = 0; i < sqlStartIndex; i++)
            {
                _strIdListForSelectTotals.Append(idlist[i]);
                _strIdListForSelectTotals.Append(",");
            }
            // Only the entries from the start index onward, at most one page of them, go into the
            // page-ID list.
            foreach (ListEntry x in entries.Skip(sqlStartIndex).Take(numDirectRows < recordsPerPage ? numDirectRows : recordsPerPage))
            {
                _strIdListForSelectFlightsForTotalsToDateSum.Append($"{x.XID},");
            }

            // A start index of 0 leaves the earlier-pages ID list empty. That query then yields no
            // rows, and its ifnull-wrapped sums come back as 0.
            _whereXInClauseForSelectTotals = $" WHERE (XID IN ({_strIdListForSelectTotals.ToString().TrimEnd(",".ToCharArray())})) ";
            _whereXInClauseForSelectFlightsForTotalsToDateSum = $" WHERE (XID IN ({_strIdListForSelectFlightsForTotalsToDateSum.ToString().TrimEnd(",".ToCharArray())})) ";

            // The LIMIT matches the number of earlier rows, so this query sums exactly the rows
            // before the page, in the configured order.
            string sqlForTotals = $"SELECT {_totals} FROM (SELECT * FROM LOG {_whereXInClauseForSelectTotals} {Flight.ConfiguredOrderByClauseSql} LIMIT {sqlStartIndex})";
            // This query sums the current page: only its IDs, capped at one page of rows.
            string sqlForFlightsToDateSum = $"SELECT {_totals} FROM (SELECT * FROM LOG {_whereXInClauseForSelectFlightsForTotalsToDateSum} {Flight.ConfiguredOrderByClauseSql} LIMIT {recordsPerPage})";
            Flight _totalsFL = CSDatabase.RunSingleQuery<Flight>(sqlForTotals);
            Flight _totalsFlToDate = CSDatabase.RunSingleQuery<Flight>(sqlForFlightsToDateSum);

            Flight _total = new Flight();
            Flight _totalToDate = null;
            List<string> totalFormatted = new List<string>();
            List<string> flightsFormatted = new List<string>();
            List<string> sumFormatted = new List<string>();
            if (includingTotalToDate)
            {
                // The TTDTABLE row and the per-row values of LOG records whose RecordType contains
                // the prior-total code are stacked with UNION ALL. The outer SELECT then sums them
                // into one totals-to-date row. The LEFT JOIN keeps prior-total rows that have no
                // aircraft, which the CASE above reads from the LOG column.
                _totalsToDate = string.Format("SELECT {0} FROM (SELECT {0} FROM TTDTABLE UNION ALL SELECT {0} FROM (SELECT {2} FROM LOG LEFT JOIN AIRCRAFT ON ACREG = AIRCRAFTID WHERE RecordType LIKE '%{1}%'))", _totalsToDate, RecordTypeHelper.PriorTotal, _totalsToDateZero);
                _totalToDate = CSDatabase.RunSingleQuery<Flight>(_totalsToDate);
            }


            // Duty duration is not summed in SQL. A duty period spans several flights and must
            // count once, so it is rebuilt here from the stored duty periods and assigned to one
            // side of the page boundary.
            if (LogbookConfiguration.Instance.IsLoggingDutyStartFinish)
            {
                // The filter holds the IDs of all stored duty periods, so rows that point to an
                // unknown duty period are excluded. For example, keys 4 and 7 give "4, 7,0".
                string _dpFilter = string.Join(", ", DutyPeriod.AuxDutyPeriodStorage.Instance.Container.Keys);
                if (_dpFilter != string.Empty)
                {
                    // Appending 0 keeps rows without a duty period (DUTYPERIODID 0) in the IN
                    // filter. With no stored duty periods the list holds only 0.
                    _dpFilter += ",";
                }
                _dpFilter += "0";
                // These are the same earlier rows as the totals query, now returning each row's
                // duty-period ID and own duration.
                string sqlDPDurationForTotals = $"SELECT {"DUTYPERIODID, DUTYDURATION"} FROM (SELECT * FROM LOG {$"{_whereXInClauseForSelectTotals} AND (DUTYPERIODID IN ({_dpFilter})) "} {Flight.ConfiguredOrderByClauseSql} LIMIT {sqlStartIndex})";
                // These are the current page's rows in page order. XID is included, and the order
                // matters, because the first row decides where a spanning duty period is counted.
                string sqlDPDurationForTotalsToDate = $"SELECT {"XID, DUTYPERIODID, DUTYDURATION"} FROM (SELECT * FROM LOG {$"{_whereXInClauseForSelectFlightsForTotalsToDateSum} AND (DUTYPERIODID IN ({_dpFilter})) "} {Flight.ConfiguredOrderByClauseSql} LIMIT {recordsPerPage})";
                var recordList = CSDatabase.RunQuery(sqlDPDurationForTotals);
                var recordListFlightsToDateSum = CSDatabase.RunQuery(sqlDPDurationForTotalsToDate);
                double sumResult = 0d;

                List<int> assignedDPIds = new List<int>();
                // Each duty period adds its stored duration once, however many earlier flights
                // belong to it. Rows with ID 0 add their own DUTYDURATION. For example, two
                // flights in a 90-minute period plus one unassigned 30-minute flight give 120.
                foreach (CSGenericRecord record in recordList)
                {
                    var dpId = Convert.ToInt32(record["DUTYPERIODID"]);
                    if (dpId != 0)
                    {
                        if (!assignedDPIds.Contains(dpId))
                        {
                            sumResult += DutyPeriod.AuxDutyPeriodStorage.Instance[dpId].DurationMinutes;
                            assignedDPIds.Add(dpId);
                        }
                    }
                    else
                    {
                        sumResult += Convert.ToDouble(record["DUTYDURATION"]);
                    }
                }


                // This counts how many rows on this page belong to each duty period. The count is
                // compared below with the period's total flight count.
                var countFlightsOfDP = new Dictionary<int, int>();
                foreach(var record in recordListFlightsToDateSum)
                {
                    var dpId = Convert.ToInt32(record["DUTYPERIODID"]);
                    if(dpId != 0)
                    {
                        try
                        {
                            if (countFlightsOfDP.ContainsKey(dpId))
                            {
                                countFlightsOfDP[dpId]++;
                            }
                            else
                            {
                                countFlightsOfDP.Add(dpId, 1);
                            }
                        }
                        catch (Exception ex)
                        {
                            DLogger.WriteLog(ex);
                        }
                    }
                }
                double sumResultFlightsToDateSum = 0d;
                int flightIterator = 1;
                HashSet<int> assDPIds = new HashSet<int>();
                // Each duty period on the page is handled once. If all its flights are on this
                // page, its duration counts here. If only some are, and this period owns the
                // page's first row, the duration moves from the earlier sum to this page.
                // Otherwise it adds nothing here.
                foreach (CSGenericRecord record in recordListFlightsToDateSum)
                {
                    var dpId = Convert.ToInt32(record["DUTYPERIODID"]);
                    if (dpId != 0)
                    {

                        var dp = DutyPeriod.AuxDutyPeriodStorage.Instance[dpId];
                        if (!assDPIds.Contains(dp.ID))
                        {
                            // flightIterator starts at 1 and grows for every row, including
                            // unassigned ones. This test is therefore true only for the page's
                            // first row.
                            var isFlightInDPOnReportsFlightLevel = flightIterator == 1;
                            if (countFlightsOfDP[dpId] == dp.FlightsCount)
                            {
                                sumResultFlightsToDateSum += dp.DurationMinutes;
                            }
                            else if (isFlightInDPOnReportsFlightLevel)
                            {
                                // For example, a 90-minute period with three flights, two on the
                                // previous page and one first on this page, was counted in
                                // sumResult. It now moves: earlier 90 becomes 0, and the page
                                // gains 90.
                                sumResult-= dp.DurationMinutes;
                                sumResultFlightsToDateSum += dp.DurationMinutes;
                            }
                      
                            assDPIds.Add(dp.ID);
                        }
                    }
                    else
                    {
                        sumResultFlightsToDateSum += Convert.ToDouble(record["DUTYDURATION"]);
                    }

                    flightIterator++;
                }

               // The move above can subtract a duration that sumResult never held. On the first
               // page, sumResult starts at 0, so a spanning first row would give -90. Clamping
               // keeps the earlier total at 0 instead.
               _totalsFL.DUTYDURATION = sumResult<0d?0d: sumResult;

               
                _totalsFlToDate.DUTYDURATION = sumResultFlightsToDateSum;
            }


            stopWatch.StartNewLap("Formatting results");

            // This loop walks the same fields as the select list. Each qualifying field adds one
            // entry to each formatted list, so the three lists stay aligned position by position.
            for (int i = 0; i < pFlightFields.Length; i++)
            {
                LogFieldConfiguration loggi = pFlightFields[i];
                string fieldName = loggi.FieldName;
                var _propertyOrEmpty = LogbookConfiguration.Instance.GetPropertyNameOrEmptyByFieldName(loggi.FieldName);
                if (_propertyOrEmpty != string.Empty && loggi.HasTotal)
                {
                    double fl = 0;
                    // A value that is missing or not numeric leaves fl at 0 instead of throwing.
                    // The same applies to tline below.
                    double.TryParse(_totalsFL.GetField(fieldName).ToString(), out fl);
                    double tline = 0;
                    double.TryParse(_totalsFlToDate.GetField(fieldName).ToString(), out tline);
                    if (includingTotalToDate)
                    {
                        double tToDate = 0;
                        // Totals to date are folded into the earlier-pages value, so the first row
                        // shows prior plus earlier pages. Integer-stored fields are truncated:
                        // 12.7 becomes 12. Other types keep the value they had.
                        if (double.TryParse(_totalToDate.GetField(fieldName).ToString(), out tToDate))
                        {
                            switch (loggi.TypeName)
                            {
                                case "POSINTEGER":
                                    fl += tToDate;
                                    _totalsFL.FieldValue[fieldName] = (int)fl;
                                    break;
                                case "FLIGHTTIME":
                                case "MONEY":
                                case "DISTANCE":
                                    fl += tToDate;
                                    // Only FLIGHTDISTANCE keeps fractional distance. Other
                                    // distance fields are stored as whole numbers, like the
                                    // non-FLIGHTDISTANCE case in FieldTextCollection.
                                    if (fieldName == "FLIGHTDISTANCE")
                                    {
                                        _totalsFL.FieldValue[fieldName] = fl;
                                        break;
                                    }
                                    _totalsFL.FieldValue[fieldName] = (int)fl;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    // The cumulative value is the page plus everything before it. With totals to
                    // date, "before" already includes the prior totals added above.
                    double sum = tline + fl;

                    switch (loggi.TypeName)
                    {
                        case "POSINTEGER":
                            // The cumulative row is filled only through FieldValue, which sets the
                            // field's Flight property by reflection.
                            _total.FieldValue[fieldName] = (int)sum;
                            if (formatResults)
                            {
                                totalFormatted.Add(PosIntegerHelper.ToFormattedString((int)fl, true));
                                flightsFormatted.Add(PosIntegerHelper.ToFormattedString((int)tline, true));
                                sumFormatted.Add(PosIntegerHelper.ToFormattedString((int)sum, true));
                            }
                            break;
                        case "FLIGHTTIME":
                            _total.FieldValue[fieldName] = sum;
                            if (formatResults)
                            {
                                totalFormatted.Add(FlightTimeHelper.ToFormattedString(fl, true));
                                flightsFormatted.Add(FlightTimeHelper.ToFormattedString(tline, true));
                                sumFormatted.Add(FlightTimeHelper.ToFormattedString(sum, true));
                            }
                            break;
                        case "MONEY":
                            _total.FieldValue[fieldName] = sum;
                            if (formatResults)
                            {
                                totalFormatted.Add(MoneyHelper.ToFormattedString(fl, true));
                                flightsFormatted.Add(MoneyHelper.ToFormattedString(tline, true));
                                sumFormatted.Add(MoneyHelper.ToFormattedString(sum, true));
                            }
                            break;
                        case "DISTANCE":
                            // This comparison ignores case, unlike the exact-match FLIGHTDISTANCE
                            // checks elsewhere in this method.
                            if (fieldName.Equals("FLIGHTDISTANCE", StringComparison.InvariantCultureIgnoreCase))
                            {
                                _total.FieldValue[fieldName] = sum;
                                if (formatResults)
                                {
                                    totalFormatted.Add(DistanceHelper.ToFormattedString(fl, false, true));
                                    flightsFormatted.Add(DistanceHelper.ToFormattedString(tline, false, true));
                                    sumFormatted.Add(DistanceHelper.ToFormattedString(sum, false, true));
                                }
                            }
                            else
                            {
                                _total.FieldValue[fieldName] = (int)sum;
                                if (formatResults)
                                {
                                    totalFormatted.Add(DistanceHelper.ToFormattedString((int)fl, true));
                                    flightsFormatted.Add(DistanceHelper.ToFormattedString((int)tline, true));
                                    sumFormatted.Add(DistanceHelper.ToFormattedString((int)sum, true));
                                }
                            }

                            break;
                        default:
                            // Fields of other types still add empty strings, so their positions
                            // stay lined up with the totalled fields.
                            if (formatResults)
                            {
                                totalFormatted.Add("");
                                flightsFormatted.Add("");
                                sumFormatted.Add("");
                            }
                            break;
                    }
                }
            }

            object[] result;
            if (formatResults)
            {
                // Order is earlier (plus prior totals), page, cumulative. The overload returning
                // TotalsCollection depends on this order and casts each slot to string[].
                result = new object[] { totalFormatted.ToArray(), flightsFormatted.ToArray(), sumFormatted.ToArray() };
            }
            else
            {
                // Unformatted, the slots hold the earlier-pages Flight, the page Flight and the
                // new cumulative Flight, in the same order.
                result = new object[] { _totalsFL, _totalsFlToDate, _total };
            }
            stopWatch.Stop();
            stopWatch.WriteToLog();
            return result;
        }

        /// <summary>
        /// Uses every configured log field and the page size from settings, and returns the
        /// object[] shape.
        /// </summary>
        public static object[] GetTotals(int pageNumber, FilterNode filterNode, bool includingTotalToDate, bool formatResults)
        {
            return GetTotals(pageNumber, GetLogFields(null, false).ToArray(), filterNode, Setting.NUMBEROFENTRIESPERPAGE, includingTotalToDate, formatResults);
        }

        /// <summary>
        /// Uses every configured log field and the default category source, and returns formatted
        /// TotalsCollection rows.
        /// </summary>
        public static TotalsCollection[] GetTotals(int pageNumber, FilterNode filterNode, bool includingTotalToDate, int recordsPerPage, int firstRecordIndex = -1)
        {
            return GetTotals(pageNumber, GetLogFields(null, false).ToArray(), filterNode, includingTotalToDate, recordsPerPage, "", firstRecordIndex);
        }

        public static TotalsCollection[] GetTotals(int pageNumber, LogFieldConfiguration[] pFlightFields, FilterNode filterNode, bool includingTotalToDate, int recordsPerPage, string sourceForFAACAT = "", int firstRecordIndex = -1)
        {
            List<TotalsCollection> returnTotals = new List<TotalsCollection>();
            // formatResults is always true here, so each slot is a string array ready to wrap.
            object[] tots = GetTotals(pageNumber, pFlightFields, filterNode, recordsPerPage, includingTotalToDate, true, sourceForFAACAT, firstRecordIndex);
            // Each collection pairs the formatted strings with the same field list that produced
            // them.
            returnTotals.Add(new TotalsCollection((string[])tots[0], pFlightFields));
            returnTotals.Add(new TotalsCollection((string[])tots[1], pFlightFields));
            returnTotals.Add(new TotalsCollection((string[])tots[2], pFlightFields));

            return returnTotals.ToArray();
        }
        #endregion

        #region Status

        public static bool IsFlightsWithoutFlightTimeExist()
        {
            // SELECT EXISTS yields 1 or 0. Only records typed FL or empty with a total flight time
            // of exactly 0.0 count.
            return 1 == CSDatabase.GetScalar<int>("SELECT EXISTS(SELECT 1 FROM LOG WHERE TOTALFLIGHTTIME=0.0 AND (RECORDTYPE='FL' OR RECORDTYPE=''))");
        }

        public static bool IsPossibleDurationMismatch()
        {
            bool returnValue = false;
            // The check only runs for FLIGHTTIME_FORMAT values other than 1, 2 and 5. For those
            // three it always returns false.
            if (Setting.FLIGHTTIME_FORMAT != 1 && Setting.FLIGHTTIME_FORMAT != 2 && Setting.FLIGHTTIME_FORMAT != 5)
            {
                // True when any departure, arrival, duty start/finish or block on/off field has a
                // row in LOGFIELDSETTINGS.
                returnValue = 1 == CSDatabase.GetScalar<int>("SELECT EXISTS(SELECT 1 FROM LOGFIELDSETTINGS WHERE FIELD='DEPARTURETIME' OR FIELD='ARRIVALTIME' OR FIELD='DUTYTIMESTART' OR FIELD='DUTYTIMEFINISH' OR FIELD='BLOCKTIMEON' OR FIELD='BLOCKTIMEOFF')");
            }
            return returnValue;
        }
        #endregion

        #region - set last touched -

        public static void SetLastTouched(int pId)
        {
            // Wraps the single ID so both overloads share one path into DataManager for the LOG
            // table.
            SetLastTouched(new List<int>() { pId });
        }
        public static void SetLastTouched(IEnumerable<int> pIds)
        {
            DataManager.SetLastTouched("LOG", pIds);
        }
        #endregion

        /// <summary>
        /// Reads and writes a Flight's properties by logbook field name, using the property that
        /// LogbookConfiguration maps to each field. Setting the aircraft also brings the dependent
        /// fields into line.
        /// </summary>
        public class FieldValueCollection
        {
            private Flight mFlight;

            public FieldValueCollection(Flight pFlight)
            {
                mFlight = pFlight;
            }

            public object this[string pFieldName]
            {
                get
                {
                    object _return = null;
                    var fieldConfiguration = LogbookConfiguration.Instance[pFieldName];
                    // Category fields have no stored value. They read as 0.0 unless the flight's
                    // category matches, in which case the time comes from FlightTimeHelper.
                    if (fieldConfiguration.IsCategoryField)
                    {
                        _return = 0.0;
                        if (mFlight.IsFieldInCatClassParade(pFieldName))
                        {
                            // Convert.ToInt32 rounds both durations to whole numbers, with halves
                            // going to the even neighbour, before they are passed on.
                            int total = Convert.ToInt32(mFlight.TOTALFLIGHTTIME);
                            int blk = Convert.ToInt32(mFlight.BLOCKDURATION);
                            _return = (double)FlightTimeHelper.GetTimeForFAACAT(total, blk);
                        }
                    }
                    else
                    {
                        var pInfo = LogbookConfiguration.Instance.GetPropertyByFieldName(pFieldName);
                        // A field with no mapped property reads as null.
                        if (pInfo != null)
                        {
                            if (fieldConfiguration.TypeName == "ACTYPE")
                            {
                                // An ACTYPE field reads the type of the flight's aircraft, not a
                                // stored value, and returns null when there is no aircraft.
                                _return = mFlight.ACREG != null ? mFlight.ACREG.AircraftType : null;
                            }
                            else
                            {
                                _return = pInfo.GetValue(mFlight, null);
                            }
                        }
                    }
                    return _return;
                }
                set
                {
                    var pInfo = LogbookConfiguration.Instance.GetPropertyByFieldName(pFieldName);
                    if (pInfo != null)
                    {
                        // The property is set first. The ACREG branch below then derives type,
                        // airline and category from the new aircraft.
                        pInfo.SetValue(mFlight, value, null);
                    }

                    if (pFieldName == "ACREG")
                    {
                        // The value must be an Aircraft or null; any other type makes the cast
                        // throw.
                        Aircraft ar = (Aircraft)value;
                        if (ar != null)
                        {
                            mFlight.ACTYPE = ar.AircraftType;
                            if (ar.Airline != null)
                            {
                                // A null airline on the aircraft leaves the flight's current
                                // airline unchanged.
                                mFlight.Airline = ar.Airline;
                            }
                            mFlight.CATCLASSPARADE = ar.CatClassParade;

                            // Flight-time fields that don't fit the new aircraft's engine class
                            // are zeroed through this indexer. A single-engine field on a
                            // multi-engine aircraft, for example, becomes 0.0. None of these
                            // fields is ACREG, so the nested set does not re-enter this branch.
                            foreach (var fconf in LogbookConfiguration.Instance.FlightFieldConfigurationList)
                            {
                                if (fconf.TypeName == "FLIGHTTIME")
                                {
                                    if (fconf.IsSingleEngineField && !ar.IsSingleEngineAircraft)
                                    {
                                        this[fconf.FieldName] = 0.0;
                                    }
                                    else if (fconf.IsMultiEngineField && !ar.IsMultiEngineAircraft)
                                    {
                                        this[fconf.FieldName] = 0.0;
                                    }
                                    else if (fconf.IsGliderField && !ar.IsGliderAircraft)
                                    {
                                        this[fconf.FieldName] = 0.0;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without an aircraft, type and category are cleared and every
                            // single-engine, multi-engine and glider time is zeroed.
                            mFlight.ACTYPE = null;
                            mFlight.CATCLASSPARADE = string.Empty;

                            foreach (var fconf in LogbookConfiguration.Instance.FlightFieldConfigurationList)
                            {
                                if (fconf.TypeName == "FLIGHTTIME")
                                {
                                    if (fconf.IsSingleEngineField)
                                    {
                                        this[fconf.FieldName] = 0.0;
                                    }
                                    else if (fconf.IsMultiEngineField)
                                    {
                                        this[fconf.FieldName] = 0.0;
                                    }
                                    else if (fconf.IsGliderField)
                                    {
                                        this[fconf.FieldName] = 0.0;
                                    }
                                }
                            }
                        }
                    }
                    DLogger.WriteLog("VALUE: {0} -> {1}", pFieldName, value);
                }
            }
        }

        /// <summary>
        /// Converts field values to and from display text, going through FieldValueCollection and
        /// choosing a formatter or parser by the field's configured type name.
        /// </summary>
        public class FieldTextCollection
        {
            private Flight mFlight;
            public FieldTextCollection(Flight pFlight) { mFlight = pFlight; }

            public string this[string pFieldName]
            {
                get
                {
                    var _return = string.Empty;
                    var obj = mFlight.FieldValue[pFieldName];
                    // A null value gives an empty string for every type.
                    if (obj != null)
                    {
                        var pType = LogbookConfiguration.Instance[pFieldName].TypeName;
                        switch (pType)
                        {
                            case "ACREGISTRATION":
                                // Reference-type values are cast to their model type. A value of
                                // another type makes the cast throw.
                                _return = ((Aircraft)obj).Registration;
                                break;
                            case "ACTYPE":
                                _return = ((AircraftType)obj).FormattedManufacturerModel;
                                break;
                            case "AIRPORT":
                                _return = ((Airport)obj).DisplayNameShort;
                                break;
                            case "PERSON":
                                _return = ((Person)obj).DisplayName;
                                break;
                            case "STEXT10":
                            case "SIMULATORTYPE":
                            case "TEXT":
                                _return = ((TextLookup)obj).Value;
                                break;
                            case "DATE":
                                _return = DateHelper.ToFormattedString((DateTime?)obj);
                                break;
                            case "POSINTEGER":
                                _return = PosIntegerHelper.ToFormattedString((int)obj);
                                break;
                            case "FLIGHTTIME":
                                _return = FlightTimeHelper.ToFormattedString((double)obj);
                                break;
                            case "MONEY":
                                _return = MoneyHelper.ToFormattedString((double)obj);
                                break;
                            case "TIMEOFDAY":
                                _return = TimeOfDayHelper.GetValidatedFormatted((string)obj);
                                break;
                            case "BOOL":
                                _return = ((bool)obj) ? "TRUE" : "FALSE";
                                break;
                            case "DISTANCE":
                                if (pFieldName == "FLIGHTDISTANCE")
                                {
                                    // FLIGHTDISTANCE is formatted as a fractional distance. Other
                                    // distance fields fall through to plain ToString.
                                    _return = DistanceHelper.ToFormattedString((double)obj, false);
                                    break;
                                }

                                _return = obj.ToString();
                                break;

                            default:
                                // Types not listed here are either field-option types, whose
                                // stored int maps to a display name, or are shown with ToString.
                                if (FieldOption.IsFieldOptionField(pType))
                                {
                                    _return = FieldOption.GetNameForValue((int)obj, pType);
                                }
                                else
                                {
                                    _return = obj.ToString();
                                }
                                break;
                        }
                    }

                    return _return;
                }
                set
                {
                    object obj = null;
                    var pType = LogbookConfiguration.Instance[pFieldName].TypeName;
                    switch (pType)
                    {
                        case "STEXT10":
                        case "SIMULATORTYPE":
                        case "TEXT":
                            obj = TextLookup.GetForString(value);
                            mFlight.FieldValue[pFieldName] = obj;
                            break;
                        case "DATE":
                            obj = DateHelper.FromFormattedString(value);
                            mFlight.FieldValue[pFieldName] = obj;
                            break;
                        case "POSINTEGER":
                            obj = PosIntegerHelper.FromFormattedString(value);
                            mFlight.FieldValue[pFieldName] = obj;
                            break;
                        case "FLIGHTTIME":
                            obj = FlightTimeHelper.FromFormattedStringAccordingToSetting(value);
                            mFlight.FieldValue[pFieldName] = obj;
                            break;
                        case "MONEY":
                            obj = MoneyHelper.FromFormattedString(value);
                            mFlight.FieldValue[pFieldName] = obj;
                            break;
                        case "TIMEOFDAY":
                            obj = TimeOfDayHelper.GetValidatedFormatted(value);
                            mFlight.FieldValue[pFieldName] = obj;
                            break;
                        case "BOOL":
                            // Trimmed and compared upper-case, so " yes " and "On" read as true.
                            // Anything else, including an empty string, reads as false.
                            var ts = value.ToUpperInvariant().Trim();
                            if (ts == "TRUE" || ts == "YES" || ts == "ON" || ts == "1")
                            {
                                obj = true;
                            }
                            else
                            {
                                obj = false;
                            }
                            mFlight.FieldValue[pFieldName] = obj;
                            break;
                        case "ACREGISTRATION":
                        case "ACTYPE":
                        case "PERSON":
                        case "AIRPORT":
                            // Reference fields are left unchanged by text, because this setter has
                            // no lookup from a string to those objects.
                            break;
                        case "DISTANCE":
                            // FLIGHTDISTANCE is not set from text. Other distance fields take
                            // whole numbers, and unparsable text becomes 0.
                            if (pFieldName != "FLIGHTDISTANCE")
                            {
                                int ii;
                                if (int.TryParse(value, out ii))
                                {
                                    obj = ii;
                                }
                                else
                                {
                                    obj = 0;
                                }

                                mFlight.FieldValue[pFieldName] = obj;
                            }
                            break;
                        default:
                            if (FieldOption.IsFieldOptionField(pType))
                            {
                                obj = FieldOption.GetValueForName(value, pType);
                                mFlight.FieldValue[pFieldName] = obj;
                            }
                            else
                            {
                                // Text for an unknown type is logged and not stored.
                                DLogger.WriteLog("Unhandled text {0} {1}", pFieldName, value);
                            }
                            break;
                    }
                    DLogger.WriteLog("TEXT: {0} -> {1}", pFieldName, value);
                }
            }
        }

        #region - Flight.ListEntry -
        public partial class ListEntry
        {
            #region - in model -
            /// <summary>
            /// The public fields receive the columns of baseSqlSelectClause by name when a query
            /// maps rows to ListEntry.
            /// </summary>
            public int XID;
            public DateTime? FLIGHTDATE;
            public int ACREG;
            public int DEPARTUREAIRPORT;
            public int ARRIVALAIRPORT;
            public string DUTYTIMESTART;
            public string DUTYTIMEFINISH;
            public string BLOCKTIMEOFF;
            public string BLOCKTIMEON;
            public string DEPARTURETIME;
            public string ARRIVALTIME;
            public double TOTALFLIGHTTIME;
            #endregion

            /// <summary>
            /// These caches start as null or unset and are filled on the first read of each
            /// property.
            /// </summary>
            private string mFormattedAircraftDescription;
            private string mFormattedRouteDescription;
            private bool? mHasLogPhotos;
            private bool? mHasLogDocuments;

            private static string baseSqlQuery { get { return baseSqlSelectClause + " FROM LOG"; } }
            private static string baseSqlSelectClause
            {
                get
                {
                    // Time columns that aren't logged are replaced with empty-string constants, so
                    // every query still returns all the columns the fields expect.
                    return "SELECT LOG.XID, LOG.FLIGHTDATE, LOG.ACREG, LOG.DEPARTUREAIRPORT, LOG.ARRIVALAIRPORT," +
                           (LogbookConfiguration.Instance.IsLoggingDutyStartFinish ? " LOG.DUTYTIMESTART, LOG.DUTYTIMEFINISH," : " '' as DUTYTIMESTART, '' as DUTYTIMEFINISH,") +
                           (LogbookConfiguration.Instance.IsLoggingBlockOffOn ? " LOG.BLOCKTIMEOFF, LOG.BLOCKTIMEON," : " '' as BLOCKTIMEOFF, '' as BLOCKTIMEON,") +
                           (LogbookConfiguration.Instance.IsLoggingDepartureArrivalTime ? " LOG.DEPARTURETIME, LOG.ARRIVALTIME," : " '' as DEPARTURETIME,  '' as ARRIVALTIME,")+

                           " LOG.TOTALFLIGHTTIME";
                }
            }
            /// <summary>
            /// Matches records typed FL, empty, or NULL. The ORs carry no parentheses, so any
            /// condition appended after them binds only to the last term.
            /// </summary>
            private static string LoggedFlightWhereSql { get { return " WHERE LOG.RECORDTYPE LIKE 'FL' OR LOG.RECORDTYPE LIKE '' OR LOG.RECORDTYPE IS NULL "; } }

            public string FormattedAircraftDescription
            {
                get
                {
                    // The empty string is cached too, so a missing aircraft is looked up only
                    // once.
                    if (mFormattedAircraftDescription == null)
                    {
                        var aircraft = Aircraft.ListEntry.GetById(ACREG);
                        if (aircraft != null)
                        {
                            // This produces, for example, "registration (manufacturer model)".
                            mFormattedAircraftDescription = string.Format("{0} ({1})", aircraft.REGISTRATION, aircraft.FormattedManufacturerModel);
                        }
                        else
                        {
                            mFormattedAircraftDescription = string.Empty;
                        }
                    }

                    return mFormattedAircraftDescription;
                }
            }

            public string FormattedRouteDescription
            {
                get
                {
                    if (mFormattedRouteDescription == null)
                    {
                        // Airports that can't be found are skipped, so for example a missing
                        // departure gives just the arrival. Via points appear in order between the
                        // two only when DISPLAYVIA is set.
                        var ports = new List<string>();
                        var port = Airport.ListEntry.GetById(DEPARTUREAIRPORT);
                        if (port != null) ports.Add(port.DisplayNameShort);

                        if (Setting.DISPLAYVIA)
                        {
                            var via = Airport.ListEntry.RouteViaForFlightId(this.XID);
                            for (int i = 0; i < via.Length; i++)
                            {
                                ports.Add(via[i].DisplayNameShort);
                            }
                        }

                        port = Airport.ListEntry.GetById(ARRIVALAIRPORT);
                        if (port != null) ports.Add(port.DisplayNameShort);

                        // For example, departure A, via B and arrival C join as "A - B - C".
                        mFormattedRouteDescription = string.Join(" - ", ports.ToArray());
                    }
                    return mFormattedRouteDescription;
                }
            }

            public bool HasLogPhotos
            {
                get
                {
                    // The nullable field caches the result of the count query after the first
                    // read.
                    if (!mHasLogPhotos.HasValue)
                    {
                        mHasLogPhotos = 0 < Flight.GetNbLogPhotosForFlightId(XID);
                    }
                    return mHasLogPhotos.Value;
                }
            }

            public bool HasLogDocuments
            {
                get
                {
                    if (!mHasLogDocuments.HasValue)
                    {
                        mHasLogDocuments = 0 < Flight.GetNbLogDocumentsForFlightId(XID);
                    }
                    return mHasLogDocuments.Value;
                }
            }

            public static Flight.ListEntry GetById(int pId)
            {
                // The ID is bound as a parameter. Returns the single matching row or whatever
                // RunSingleQuery gives when none matches.
                return CSDatabase.RunSingleQuery<Flight.ListEntry>(baseSqlQuery + " WHERE LOG.XID=@Id", "@Id", pId);
            }

            public static Flight.ListEntry[] GetRange(int pOffset, int pLimit)
            {
                // This pages over all LOG rows with no record-type filter, in the configured
                // order.
                return CSDatabase.RunQuery<Flight.ListEntry>(baseSqlQuery + " " + ConfiguredOrderByClauseSql + " LIMIT " + pLimit + " OFFSET " + pOffset);
            }

            public static Flight.ListEntry[] GetRange(int pOffset, int pLimit, int type)
            {
                string query = null;
                // The int is cast to TypeOfRecord. Schedule selects FS, WithPrior adds PL to the
                // logged-flight types, and any other value selects logged flights only.
                switch ((TypeOfRecord)type)
                {
                    case TypeOfRecord.Schedule:
                        query = $"{baseSqlQuery} WHERE LOG.RECORDTYPE LIKE 'FS' {ConfiguredOrderByClauseSql} LIMIT {pLimit} OFFSET {pOffset}";
                        break;
                    case TypeOfRecord.WithPrior:
                        query = $"{baseSqlQuery} WHERE LOG.RECORDTYPE LIKE 'FL' OR LOG.RECORDTYPE='' OR LOG.RECORDTYPE IS NULL OR LOG.RECORDTYPE LIKE 'PL' {ConfiguredOrderByClauseSql} LIMIT {pLimit} OFFSET {pOffset}";
                        break;
                    default:
                        query = $"{baseSqlQuery} WHERE LOG.RECORDTYPE LIKE 'FL' OR LOG.RECORDTYPE LIKE '' OR LOG.RECORDTYPE IS NULL  {ConfiguredOrderByClauseSql} LIMIT {pLimit} OFFSET {pOffset}";
                        break;
                }
                return CSDatabase.RunQuery<Flight.ListEntry>(query);
            }

            public static Flight.ListEntry GetPreviousEntryForDate(int pId, DateTime? pDate)
            {
                // Loads all entries for the same calendar day, then takes the one ordered before
                // pId.
                return GetEntryForIndexOffset(GetEntryForDate(pDate), pId, -1);
            }

            public static Flight.ListEntry GetNextEntryForDate(int pId, DateTime? pDate)
            {
                return GetEntryForIndexOffset(GetEntryForDate(pDate), pId, 1);
            }

            private static Flight.ListEntry[] GetEntryForDate(DateTime? pDate)
            {
                // SQLite's date() compares only the calendar day, so all entries on that day come
                // back in the configured order.
                return CSDatabase.RunQuery<Flight.ListEntry>(baseSqlQuery + " WHERE date(FLIGHTDATE)=date(@Date) " + ConfiguredOrderByClauseSql, "@Date", pDate);
            }

            private static Flight.ListEntry GetEntryForIndexOffset(Flight.ListEntry[] entries, int pId, int pOffset)
            {
                Flight.ListEntry _return = null;
                if (entries != null)
                {
                    // If pId isn't among the entries, FindIndex gives -1. The next lookup then
                    // returns the day's first entry, and the previous lookup returns null.
                    int i = Array.FindIndex(entries, x => x.XID == pId);
                    i += pOffset;
                    // Stepping past either end of the day's list returns null.
                    if (i < entries.Length && i >= 0)
                    {
                        _return = entries[i];
                    }
                }
                return _return;
            }
        }
        #endregion
    }
}
