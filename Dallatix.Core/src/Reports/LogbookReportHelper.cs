using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Logbook;
using Dallatix.Core.Ralrevia;
using Vici.Core;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    /// <summary>
    /// Prepares and executes queries for a logbook report.
    /// </summary>
    public class LogbookReportHelper
    {
        /// <summary>
        /// This class will help us generate the report.
        /// </summary>
        public LogbookReportHelper(LogbookReportHelperOptions logbookReportHelperOptions)
        {
            records = logbookReportHelperOptions.Records;
            commentsSettings = logbookReportHelperOptions.CommentsSettings;
            fieldSettings = logbookReportHelperOptions.FieldSettings;
            
            showCommentTypeLabel = logbookReportHelperOptions.ShowCommentTypeLabel;

            var aircraftfields = new List<string>();
            var airportfields = new List<string>();
            var personfields = new List<string>();
            var textlookupfields = new List<string>();
            var aircraftids = new List<int>();
            var airportids = new List<int>();
            var personids = new List<int>();
            var textlookupids = new List<int>();
            var useviapossible = false;


            // The flight ids are joined into one comma-separated list so that each related table
            // is read with a single IN query for all records.
            var csvids = string.Join(",", records.Select(x => Convert.ToInt32(x["XID"])));

            //Parse the fields and then put them in their appropriate lists to get back an ordered list of various record types.
            for (var index = 0; index < fieldSettings.Count; index++)
            {
                var dfc = fieldSettings[index];

                switch (dfc.FieldType)
                {
                    case "ROUTING":
                    case "ROUTEVIA":
                        if (dfc.FieldType == "ROUTING")
                            airportfields.AddRange(new[] { "DEPARTUREAIRPORT", "ARRIVALAIRPORT" });
                        useviapossible = true;
                        break;

                    case "ACTYPE":
                        aircraftfields.Add("ACREG");
                        break;

                    case "ACREGISTRATION":
                        aircraftfields.Add(dfc.FieldName);
                        break;

                    case "AIRPORT":
                        airportfields.Add(dfc.FieldName);
                        break;

                    case "PERSON":
                        personfields.Add(dfc.FieldName);
                        break;

                    case "TEXT":
                    case "SIMULATORTYPE":
                    case "STEXT10":
                        textlookupfields.Add(dfc.FieldName);
                        break;
                }
            }

            var etcTextList = CSDatabase.RunQuery("SELECT XID, ETCTEXTTYPE FROM ETCTEXT WHERE XID IN (" + csvids + ") ORDER BY XID");

            // Grouping by XID yields one entry per flight, so ToDictionary cannot meet a duplicate
            // key. Flights without comments get no entry.
            etcTextCacheMap = etcTextList
                .GroupBy(record => Convert.ToInt32(record["XID"]), record => Convert.ToInt32(record["ETCTEXTTYPE"]), (xid, etctexttypes) => new { XID = xid, EtcTextTypes = etctexttypes })
                .ToDictionary(x => x.XID, x => x.EtcTextTypes.ToArray());

            // routeViaCacheMap is filled only when a ROUTING or ROUTEVIA column is configured.
            // Those are the only columns that read it.
            if (useviapossible)
            {
                var routeViaList = CSDatabase.RunQuery(
                    "SELECT XID, AIRPORTID FROM ROUTEVIA WHERE XID IN (" + csvids + ") ORDER BY XID, ORDINAL");

                // The query orders by XID and ORDINAL, and GroupBy keeps the source order within
                // each group, so every array lists the via airports in route order.
                routeViaCacheMap = routeViaList
                    .GroupBy(record => Convert.ToInt32(record["XID"]), record => Convert.ToInt32(record["AIRPORTID"]), (xid, airportids) => new { XID = xid, AirportIDs = airportids })
                    .ToDictionary(x => x.XID, x => x.AirportIDs.ToArray());


                // Via airport ids are merged into the airport id list here so that the single
                // airport lookup further down also covers them. This must run before
                // airportCacheMap is built.
                airportids.AddRange(routeViaList.Select(x => Convert.ToInt32(x["AIRPORTID"])));
            }


            //Look up all referenced records in the DB in single queries.
            foreach (var aircraftFieldName in aircraftfields)
                aircraftids.AddRange(records.Select(x => Convert.ToInt32(x[aircraftFieldName])));
            aircraftCacheMap = Aircraft.ListEntry.GetList(aircraftids.ToArray()).ToDictionary(x => x.AIRCRAFTID, x => x);

            foreach (var airportFieldName in airportfields)
                airportids.AddRange(records.Select(x => Convert.ToInt32(x[airportFieldName])));
            airportCacheMap = Airport.ListEntry.GetList(airportids.ToArray()).ToDictionary(x => x.AIRPORTID, x => x);

            foreach (var personFieldName in personfields)
                personids.AddRange(records.Select(x => Convert.ToInt32(x[personFieldName])));
            personCacheMap = Person.ListEntry.GetList(personids.ToArray()).ToDictionary(x => x.XID, x => x);

            foreach (var textLookupFieldName in textlookupfields)
                textlookupids.AddRange(records.Select(x => Convert.ToInt32(x[textLookupFieldName])));
            textLookupCacheMap = TextLookup.ListEntry.GetList(textlookupids.ToArray()).ToDictionary(x => x.TEXTLOOKUPID, x => x);

            // The set starts empty for every helper instance, so duty period suppression covers
            // one report run only.
            ProcessedDutyPeriodId = new HashSet<int>();
        }

        /// <summary>
        /// For a given logbook entry get the text for a cell.
        /// </summary>
        /// <param name="record">A record resulting from a query that the LogbookHelper provided via its Records field.</param>
        public object GetCellContent(DisplayFieldConfiguration pDfc, CSGenericRecord record)
        {
            object returnvalue = null;
            bool needsDutyPeriodSmartCalculation = false;
            var flightId = Convert.ToInt32(record["XID"]);
            var fieldType = pDfc.FieldType;
            var fieldName = pDfc.FieldName;
            
            // DUTYPERIODID is optional in the query. Its absence is treated as 0, which turns off
            // the smart duty calculation below.
            var dutyPeriodId = record.ContainsKey("DUTYPERIODID") ? Convert.ToInt32(record["DUTYPERIODID"]) : 0;

            if (pDfc.IsCategoryField)
            {
                // Category columns carry the category text after the first nine characters of the
                // field name, and that text is looked up inside the record's CATCLASSPARADE value.
                // A name shorter than nine characters makes Substring throw. A name of exactly
                // nine gives an empty string, which Contains matches for every record.
                if (record["CATCLASSPARADE"].ToString().Contains(fieldName.Substring(9)))
                {
                    int totalFT = Convert.ToInt32(record["TOTALFLIGHTTIME"]); //What is the value for total flight time.
                    int blockDuration = Convert.ToInt32(record["BLOCKDURATION"]); //What is the value for block duration.

                    returnvalue = FlightTimeHelper.GetTimeForFAACAT(totalFT, blockDuration, Setting.SOURCE_FOR_FAACAT); //If this column matches the current category then return total hours.
                }
                else
                    returnvalue = 0.0;
            }
            else
            {
                switch (fieldType)
                {
                    case "ACTYPE":
                        {
                            // The type is taken from the ACREG column whatever the field name is.
                            // aircraftCacheMap also holds the ACREG ids gathered for ACTYPE
                            // columns, so the type shows without an ACREGISTRATION column.
                            var aircraftId = Convert.ToInt32(record["ACREG"]);
                            var aircraftType = string.Empty;

                            if (aircraftCacheMap.ContainsKey(aircraftId))
                                aircraftType = aircraftCacheMap[aircraftId].GetAircraftTypeName(Setting.ACTYPEDISPLAY);

                            returnvalue = aircraftType;
                            break;
                        }
                    case "ACREGISTRATION":
                        {
                            var aircraftId = Convert.ToInt32(record[fieldName]);
                            returnvalue = aircraftCacheMap.ContainsKey(aircraftId) ? aircraftCacheMap[aircraftId].REGISTRATION : string.Empty;
                            break;
                        }
                    case "ROUTING":
                        {
                            var departureAirportId = Convert.ToInt32(record["DEPARTUREAIRPORT"]);
                            var arrivalAirportId = Convert.ToInt32(record["ARRIVALAIRPORT"]);
                            var arrivalAirportName = airportCacheMap.ContainsKey(arrivalAirportId) ? airportCacheMap[arrivalAirportId].DisplayNameShort : string.Empty;
                            var departureAirportName = airportCacheMap.ContainsKey(departureAirportId) ? airportCacheMap[departureAirportId].DisplayNameShort : string.Empty;

                            var viaAirportNames = string.Empty;
                            if (routeViaCacheMap.ContainsKey(flightId))
                            {
                                //Build the via airports part of the string.
                                viaAirportNames = string.Join(" - ", routeViaCacheMap[flightId].Select(item => airportCacheMap.ContainsKey(item) ? airportCacheMap[item].DisplayNameShort : string.Empty));
                                if (!string.IsNullOrWhiteSpace(viaAirportNames))
                                {
                                    // This wraps the via names in delimiters, for example "X - Y"
                                    // becomes " - X - Y - ".
                                    viaAirportNames = string.Format("{1}{0}{1}", viaAirportNames, " - ");
                                }
                            }

                            //Put together the string.
                            if (departureAirportName != string.Empty)
                            {
                                // When there are no vias, this seeds a single delimiter so that
                                // departure and arrival end up separated by " - ".
                                if (string.IsNullOrWhiteSpace(viaAirportNames))
                                    viaAirportNames = " - ";

                                viaAirportNames = " - " + departureAirportName + viaAirportNames;
                            }


                            // An airport id missing from the cache gives an empty name, and that
                            // endpoint is then left out of the route.
                            if (arrivalAirportName != string.Empty)
                            {
                                if (string.IsNullOrWhiteSpace(viaAirportNames))
                                    viaAirportNames = " - ";

                                viaAirportNames = viaAirportNames + arrivalAirportName + " - ";
                            }
                            returnvalue = viaAirportNames.Trim().Trim('-');
                            break;
                        }
                    case "AIRPORT":
                        {
                            var airportId = Convert.ToInt32(record[fieldName]);
                            returnvalue = airportCacheMap.ContainsKey(airportId) ? airportCacheMap[airportId].DisplayNameShort : string.Empty; ;
                            break;
                        }
                    case "ETCTEXT":
                        returnvalue = GetRemarks(flightId);
                        break;
                    case "ROUTEVIA":
                        {
                            //Build the via airports part of the string.
                            var viaAirportNames = string.Empty;
                            if (routeViaCacheMap.ContainsKey(flightId))
                            {
                                //Build the via airports part of the string.
                                viaAirportNames = string.Join(" - ", routeViaCacheMap[flightId].Select(item => airportCacheMap.ContainsKey(item) ? airportCacheMap[item].DisplayNameShort : string.Empty));
                                if (!string.IsNullOrWhiteSpace(viaAirportNames))
                                {
                                    // With VIADELIMB set, the via list is wrapped in " - " on both
                                    // sides. Otherwise it is returned as the plain joined names.
                                    if (Setting.VIADELIMB == true)
                                    {
                                        viaAirportNames = string.Format("{1}{0}{1}", viaAirportNames, " - ");
                                    }
                                }
                            }
                            returnvalue = viaAirportNames;
                            break;
                        }
                    case "PERSON":
                        {
                            var personId = Convert.ToInt32(record[fieldName]);
                            returnvalue = personCacheMap.ContainsKey(personId) ? personCacheMap[personId].DisplayName : string.Empty;
                            break;
                        }
                    case "STEXT10":
                    case "SIMULATORTYPE":
                    case "TEXT":
                        {
                            var textlookupId = Convert.ToInt32(record[fieldName]);

                            // The AIRLINE text column resolves its name the same way as other text
                            // lookups. The name is also passed to the airline logo lookup, and its
                            // result is not used here.
                            if (fieldName == "AIRLINE")
                            {
                                var airlinename =
                                    textLookupCacheMap.ContainsKey(textlookupId)
                                        ? textLookupCacheMap[textlookupId].THETEXT
                                        : string.Empty;
                                RalreviaHelper.AirlineCompanyLogos.ForName(airlinename, "");
                                returnvalue = airlinename;
                            }
                            else
                                returnvalue = textLookupCacheMap.ContainsKey(textlookupId)
                                    ? textLookupCacheMap[textlookupId].THETEXT
                                    : string.Empty;
                            break;
                        }
                    case "DATE":
                        // A null value stays a null DateTime?, so empty dates are not converted.
                        returnvalue = record[fieldName] == null ? default(DateTime?) : ObjectConverter.Convert<DateTime?>(record[fieldName]);
                        break;
                    case "POSINTEGER":
                        // Flight numbers are built per flight from the XID instead of being read
                        // from the column, and they are returned as text.
                        if (fieldName == "FLIGHTNUMBER")
                        {
                            int flightNumber = LogbookTableGenerator.GetFlightNumber(Convert.ToInt32(record["XID"]));
                            returnvalue = flightNumber.ToString();
                        }
                        else
                        {
                            returnvalue = Convert.ToInt32(record[fieldName]);
                        }

                        break;
                    case "FLIGHTTIME":
                        needsDutyPeriodSmartCalculation = fieldName.Equals("DUTYDURATION");
                        // This is an unboxing cast, so the column value must already be a boxed
                        // double. Any other type throws InvalidCastException. The same applies to
                        // MONEY and FLIGHTDISTANCE.
                        returnvalue = (double)(record[fieldName]);
                        break;
                    case "BOOL":
                        // Booleans become the literal strings "TRUE" and "FALSE", not bool values.
                        returnvalue = ObjectConverter.Convert<bool>(record[fieldName]) ? "TRUE" : "FALSE";
                        break;
                    case "MONEY":
                        returnvalue = (double)record[fieldName];
                        break;
                    case "DISTANCE":
                        if (fieldName == "FLIGHTDISTANCE")
                        {
                            returnvalue = (double)record[fieldName];
                        }
                        else
                        {
                            returnvalue = Convert.ToInt32(record[fieldName]);
                        }
                        
                        break;
                    case "TIMEOFDAY":
                        needsDutyPeriodSmartCalculation = fieldName == "DUTYTIMESTART" || fieldName == "DUTYTIMEFINISH";
                        // The raw value must be a string. A cast from any other non-null type
                        // throws.
                        returnvalue = mTimeOfDayFormatter.Format((string)record[fieldName]);
                        break;
                    default:
                        // Field types not handled above are resolved through FieldOption when they
                        // are option fields. Everything else yields an empty string.
                        if (FieldOption.IsFieldOptionField(fieldType))
                        {
                            returnvalue = FieldOption.GetNameForValue(Convert.ToInt32(record[fieldName]), fieldType);
                        }
                        else
                        {
                            returnvalue = string.Empty;
                        }
                        break;
                }
              
            }

            // Smart duty values apply only when the record has a non-zero DUTYPERIODID, the column
            // is DUTYDURATION, DUTYTIMESTART or DUTYTIMEFINISH, and the global setting is on. All
            // three must hold, or the value read from the record is kept.
            if (dutyPeriodId != 0 && needsDutyPeriodSmartCalculation && DutyPeriod.UseSmartDutyTimeCalculation)
            {
                DutyPeriod dutyPeriod = DutyPeriod.AuxDutyPeriodStorage.Instance[dutyPeriodId];
                // This method only reads ProcessedDutyPeriodId and never adds to it. Entries have
                // to be added by the caller after a duty period's values have been emitted. Once
                // an id is present, later rows for that duty period get 0 or an empty string, so
                // the period is not shown twice.
                bool processed = ProcessedDutyPeriodId.Contains(dutyPeriodId);
                switch (fieldName)
                {
                    case "DUTYDURATION":
                        // This replaces the double read from the record with an int, either 0 or
                        // the period's DurationMinutes.
                        returnvalue = processed ? 0 : dutyPeriod.DurationMinutes;
                        break;
                    case "DUTYTIMESTART":
                        returnvalue = processed ? string.Empty : mTimeOfDayFormatter.Format(dutyPeriod.DutyTimeStart);
                        break;
                    case "DUTYTIMEFINISH":
                        returnvalue = processed ? string.Empty : mTimeOfDayFormatter.Format(dutyPeriod.DutyTimeFinish);
                        break;
                }
            }

            return returnvalue;
        }

        private readonly TimeOfDayFormatter mTimeOfDayFormatter = TimeOfDayFormatter.GetDefault();

        /// <summary>
        /// Gets the duty periods for which we have already either calculated duty start / end or
        /// duration, and thus should give empty results if we invoke GetCellContent again for
        /// the same duty period.
        /// </summary>
        public HashSet<int> ProcessedDutyPeriodId { get; set; }
        
        /// <summary>
        /// needed to get the comment for a record object("CommentsType-Text")
        /// </summary>
        /// <param name="pFlightId">pRecord object</param>
        /// <returns>comment with type prefix.</returns>
        private string GetRemarks(int pFlightId)
        {
            var etcTextStringBuilder = new StringBuilder();

            if (etcTextCacheMap.ContainsKey(pFlightId))
            {
                var commentTypes = etcTextCacheMap[pFlightId];
            
                for (var index = 0; index < commentTypes.Length; index++)
                {
                    var etcTextType = commentTypes[index];

                    // A comment is included only if its type is a valid index into TypeNames, is
                    // selected in the comments settings (matched by the type number as text), and
                    // is a user-editable type. All four checks must pass.
                    if (etcTextType >= 0 && etcTextType < EtcText.TypeNames.Length && commentsSettings.Any(x => x.FieldName == etcTextType.ToString() && x.Selected) && EtcText.UserEditableTypeList.Any(x => x.TypeId == etcTextType))
                    {
                        // The flight is read again for every comment that is included, so this
                        // costs one lookup per comment rather than one per report.
                        var etcText = EtcText.GetEtcTextForFlightAndType(Flight.ReadSafe(pFlightId), etcTextType);
                        var values = string.Empty;

                        // Every included comment ends with a newline, so a non-empty result always
                        // ends with Environment.NewLine. A flight with no included comments gives
                        // an empty string.
                        if (showCommentTypeLabel == true)
                        {
                            values = EtcText.TypeNames[etcTextType] + ": " + etcText + Environment.NewLine;
                        }
                        else
                        {
                            values = etcText + Environment.NewLine;
                        }

                        etcTextStringBuilder.Append(values);
                    }
                }
            }
            return etcTextStringBuilder.ToString();
        }


        #region Pregenerated lists of values

        /// <summary>
        /// Result of query examining all ETCTEXT table comment-related records to be used in report.
        /// key = flight id
        /// value = 0 or more etc text type values
        /// </summary>
        private Dictionary<int, int[]> etcTextCacheMap;

        /// <summary>
        /// Result of query examining all ROUTEVIA table via-airport records to be used in report.
        /// key = flight id
        /// value = 0 or more airport ids
        /// </summary>
        private Dictionary<int, int[]> routeViaCacheMap;

        /// <summary>
        /// Result of query examining all aircraft records to be used in report.
        /// key = aircraft id
        /// value = aircraft object
        /// </summary>
        private Dictionary<int, Aircraft.ListEntry> aircraftCacheMap;

        /// <summary>
        /// Result of query examining all airport records to be used in report.
        /// key = airport id
        /// value = airport object
        /// </summary>
        private Dictionary<int, Airport.ListEntry> airportCacheMap;

        /// <summary>
        /// Result of query examining all person records to be used in report.
        /// key = person id
        /// value = person object
        /// </summary>
        private Dictionary<int, Person.ListEntry> personCacheMap;

        /// <summary>
        /// Result of query examining all textlookup records to be used in report.
        /// key = textlookup id
        /// value = textlookup object
        /// </summary>
        private Dictionary<int, TextLookup.ListEntry> textLookupCacheMap;

        
        /// <summary>
        /// A container for all flight records which should be displayed.
        /// </summary>
        private CSGenericRecordList records;

        /// <summary>
        /// A container for comments related settings.
        /// </summary>
        private List<DisplayFieldConfiguration> commentsSettings;

        /// <summary>
        /// A container for field related settings.
        /// </summary>
        private List<DisplayFieldConfiguration> fieldSettings;

        /// <summary>
        /// flag that specifies whether to show the Comment Type label on comments.
        /// </summary>
        private bool showCommentTypeLabel;

        #endregion
    }
}
