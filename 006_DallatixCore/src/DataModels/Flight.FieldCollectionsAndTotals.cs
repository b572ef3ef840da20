/*
 * Extends the logbook Flight record with approach bookkeeping, field access by configured field
 * name, and totals for the logbook views. UpdateApproaches brings the Approaches child list to a
 * requested count per approach type and then copies the recalculated approach counters onto the
 * flight. FieldValueCollection reads and writes flight properties through the field map in
 * LogbookConfiguration, and setting the aircraft also updates the dependent fields.
 * GetSingleTotalFormatted and GetTotals build SQL aggregates over the LOG table, adding the
 * TTDTABLE totals only when no filter is active. The remaining static helpers supply record-type
 * filters, the configured sort order, counts, the date range and quick-pick dates, and the filters
 * and sort clauses are shared with GetTotals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vici.CoolStorage;
using System.Reflection;

using TinyIoC;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.CoreDataAccess;

namespace Dallatix.Core.DataModels
{
    public partial class Flight : CSObject<Flight, int>, IActionLoggable
    {
        /// <summary>
        /// Each pair is (approach type ID, wanted count), and type ID 0 stands for an approach
        /// whose ApproachType is null. Types already on the flight but absent from the input end up
        /// with zero approaches, and a null array removes every approach. For example, three
        /// existing type-5 approaches with input (5,1) keep one, and with input (5,4) keep all
        /// three and add one.
        /// </summary>
        public void UpdateApproaches(IntegerPair[] pTypeNumberPairs)
        {
            // Every type already present is seeded with a count of 0, so a type the caller leaves
            // out is still visited below and all of its approaches are removed.
            var existingTypeNumberPairsHash = new Dictionary<int, int>();
            var existingTypes = Approaches.Select(p => p.ApproachType != null ? p.ApproachType.ID : 0).Distinct().ToArray();
            foreach (var existingType in existingTypes) existingTypeNumberPairsHash[existingType] = 0;
            if (pTypeNumberPairs != null)
            {
                foreach (var item in pTypeNumberPairs)
                {
                    // Repeated pairs for the same type add up, so (5,1) and (5,2) together ask for
                    // three type-5 approaches.
                    if (existingTypeNumberPairsHash.ContainsKey(item.Value1)) existingTypeNumberPairsHash[item.Value1] += item.Value2;
                    else existingTypeNumberPairsHash[item.Value1] = item.Value2; // for safety's sake.
                }
            }

            // Copies the targets into an array so that Value2 can be counted down in place while
            // the approaches are matched.
            var workingItems = existingTypeNumberPairsHash.Select(kv => new IntegerPair(kv.Key, kv.Value)).ToArray();

            for (var i = 0; i < workingItems.Length; i++)
            {
                // Each matching approach uses up one unit of the target. Once the counter drops
                // below zero, every further approach of that type is surplus and is removed.
                for (var j = 0; j < Approaches.Count; j++)
                {
                    var p = Approaches[j];
                    if (workingItems[i].Value1 == (p.ApproachType != null ? p.ApproachType.ID : 0))
                    {
                        workingItems[i].Value2--;
                        if (workingItems[i].Value2 < 0)
                        {
                            // Approaches that were already saved are also deleted from storage,
                            // and new ones are only dropped from the list. The j-- makes up for
                            // RemoveAt shifting the next item into the current slot, so no
                            // approach is skipped.
                            Approaches.RemoveAt(j);
                            if (!p.IsNew) p.Delete();
                            j--;
                        }
                    }
                }
                // Whatever count is left after matching is the shortfall, and it is filled with
                // new approaches that get default values and this type.
                while (workingItems[i].Value2 > 0)
                {
                    var p = Approaches.AddNew().PopulateDefaultValues();
                    p.ApproachType = ApproachType.ReadSafe(workingItems[i].Value1);
                    workingItems[i].Value2--;
                }
            }
            // Runs after the list is reconciled so that the four approach counters reflect the
            // final collection.
            UpdateApproaches();
        }

        /// <summary>
        /// Recomputes the precision, non-precision, total instrument and visual approach counters
        /// from this flight's approaches, using ApproachNumberCalculator, and stores them on the
        /// flight.
        /// </summary>
        public void UpdateApproaches()
        {
            var anApproachNumberCalculator = new ApproachNumberCalculator(this);
            this.NUMPINSTRUMENTAPPROACHES = anApproachNumberCalculator.NUMPINSTRUMENTAPPROACHES;
            this.NUMNPINSTRUMENTAPPROACHES = anApproachNumberCalculator.NUMNPINSTRUMENTAPPROACHES;
            this.NUMINSTRUMENTAPPROACHES = anApproachNumberCalculator.NUMINSTRUMENTAPPROACHES;
            this.NUMVISUALAPPROACHES = anApproachNumberCalculator.NUMVISUALAPPROACHES;
            anApproachNumberCalculator = null;
        }

        /// <summary>
        /// Gives access to the fields of one flight by their configured field name instead of by
        /// property. Reads go through the configuration's field map, and writes also update the
        /// fields that depend on the aircraft.
        /// </summary>
        public class FieldValueCollection
        {
            private Flight mFlight;

            public FieldValueCollection(Flight pFlight) { mFlight = pFlight; }

            /// <summary>
            /// The key must be a field name known to LogbookConfiguration. The getter returns null
            /// when the name maps to no property.
            /// </summary>
            public object this[string pFieldName]
            {
                get
                {
                    object retval = null;

                    var fieldInfo = LogbookConfiguration.Instance[pFieldName];
                    // A category field has no column of its own. It shows the flight's
                    // TOTALFLIGHTTIME when the flight's category/class list includes that
                    // category, and the integer 0 otherwise.
                    if (fieldInfo.IsCategoryField)
                    {
                        retval = (mFlight.IsFieldInCatClassParade(pFieldName)) ? mFlight.TOTALFLIGHTTIME : 0;
                    }
                    else
                    {
                        PropertyInfo propInfo = LogbookConfiguration.Instance.GetPropertyByFieldName(pFieldName);
                        if (propInfo != null)
                        {
                            switch (fieldInfo.TypeName)
                            {
                                // An aircraft-type field is read through the registered aircraft
                                // rather than from its own property, so it is null whenever ACREG
                                // is null.
                                case "ACTYPE":
                                    retval = (mFlight.ACREG == null) ? null : mFlight.ACREG.AircraftType;
                                    break;
                                default:
                                    retval = propInfo.GetValue(mFlight, null);
                                    break;
                            }
                        }
                    }
                    return retval;
                }
                set
                {
                    // The property is written first. Only a write to ACREG then sets the other
                    // fields, and the nested this[...] writes below come back through this same
                    // setter and take the default branch.
                    PropertyInfo propInfo = LogbookConfiguration.Instance.GetPropertyByFieldName(pFieldName);
                    if (propInfo != null) propInfo.SetValue(mFlight, value, null);
                    switch (pFieldName)
                    {
                        case "ACREG":
                            // For ACREG the value must be an Aircraft or null, because the cast
                            // throws on any other type.
                            Aircraft aircraft = (Aircraft)value;
                            if (aircraft != null)
                            {
                                mFlight.ACTYPE = aircraft.AircraftType;
                                // An aircraft without an airline leaves the flight's current
                                // Airline as it is.
                                if (aircraft.Airline != null)
                                {
                                    mFlight.Airline = aircraft.Airline;
                                }

                                mFlight.CATCLASSPARADE = aircraft.CatClassParade;
                                // Clears every flight-time field whose engine class does not fit
                                // the new aircraft. A multi-engine time field, for instance, is
                                // set to 0.0 when a single-engine aircraft is chosen, and fields
                                // that fit the aircraft keep their values.
                                foreach (var item in LogbookConfiguration.Instance.FlightFieldConfigurationList)
                                {
                                    if (item.TypeName == "FLIGHTTIME")
                                    {
                                        if (item.IsSingleEngineField && !aircraft.IsSingleEngineAircraft)
                                        {
                                            this[item.FieldName] = 0.0;
                                        }
                                        else if (item.IsMultiEngineField && !aircraft.IsMultiEngineAircraft)
                                        {
                                            this[item.FieldName] = 0.0;
                                        }
                                        else if (item.IsGliderField && !aircraft.IsGliderAircraft)
                                        {
                                            this[item.FieldName] = 0.0;
                                        }
                                    }
                                }
                                // Only applies when a multi-crew field is configured. It copies
                                // TOTALFLIGHTTIME as it stands at this moment, so total time has
                                // to be set before the aircraft for the copy to be current.
                                if (LogbookConfiguration.Instance.MultiCrewFieldName != string.Empty)
                                {
                                    if (!aircraft.IsMultiCrewAircraft)
                                    {
                                        this[LogbookConfiguration.Instance.MultiCrewFieldName] = 0.0;
                                    }
                                    else
                                    {
                                        this[LogbookConfiguration.Instance.MultiCrewFieldName] = mFlight.TOTALFLIGHTTIME;
                                    }
                                }
                            }
                            else
                            {
                                // Clearing the aircraft empties the type and the category/class
                                // list and zeroes all single-engine, multi-engine, glider and
                                // multi-crew time fields, but leaves Airline unchanged.
                                mFlight.ACTYPE = null;
                                mFlight.CATCLASSPARADE = string.Empty;
                                foreach (var item in LogbookConfiguration.Instance.FlightFieldConfigurationList)
                                {
                                    if (item.TypeName == "FLIGHTTIME")
                                    {
                                        if (item.IsSingleEngineField)
                                        {
                                            this[item.FieldName] = 0.0;
                                        }
                                        else if (item.IsMultiEngineField)
                                        {
                                            this[item.FieldName] = 0.0;
                                        }
                                        else if (item.IsGliderField)
                                        {
                                            this[item.FieldName] = 0.0;
                                        }
                                    }
                                }
                                if (LogbookConfiguration.Instance.MultiCrewFieldName != string.Empty)
                                {
                                    this[LogbookConfiguration.Instance.MultiCrewFieldName] = 0.0;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        public partial class FieldTextCollection
        {
            /// <summary>
            /// The flight whose fields this collection presents as text.
            /// </summary>
            private Flight mFlight;

            public FieldTextCollection(Flight pFlight) { mFlight = pFlight; }
        }

        /// <summary>
        /// Returns one formatted total for a single configured field over all flights matching
        /// pFilter. Only the POSINTEGER, FLIGHTTIME, MONEY and DISTANCE types are handled, and any
        /// other type, or a distance field other than FLIGHTDISTANCE, returns an empty string.
        /// </summary>
        public static string GetSingleTotalFormatted(FlightFieldConfiguration pFlightFieldConfiguration,
                                                CSFilter pFilter,
                                                bool pIncludeTtdTable)
        {
            var retval = string.Empty;
            object scalar = null;
            var intValue = 0;
            double doubleValue = 0;
            switch(pFlightFieldConfiguration.TypeName)
            {
                case "POSINTEGER":
                    scalar = Flight.GetScalar(
                        LogbookConfiguration.Instance.GetPropertyByFieldName(pFlightFieldConfiguration.FieldName).Name,
                        Vici.CoolStorage.CSAggregate.Sum,
                        pFilter.Expression,
                        pFilter.Parameters);
                    intValue = (scalar == null) ? 0 : Convert.ToInt32(scalar);
                    // The TTDTABLE value is added only when the filter is blank and the caller
                    // asks for it. A filtered total therefore never includes the totals carried
                    // over from before the logbook.
                    if (pFilter.IsBlank)
                    {
                        if (pIncludeTtdTable)
                        {
                            scalar = TtdTable.GetScalar(
                                LogbookConfiguration.Instance.GetPropertyByFieldName(pFlightFieldConfiguration.FieldName).Name,
                                Vici.CoolStorage.CSAggregate.None);
                            intValue += (scalar == null) ? 0 : Convert.ToInt32(scalar);
                        }
                    }
                    retval = PosIntegerHelper.ToFormattedString(intValue);
                    break;
                case "FLIGHTTIME":
                    if (pFlightFieldConfiguration.IsCategoryField)
                    {
                        // Everything after the nine-character prefix becomes a LIKE pattern, so a
                        // field named FAACAT___XY sums TOTALFLIGHTTIME over flights whose
                        // CATCLASSPARADE contains XY.
                        var categoryName = pFlightFieldConfiguration.FieldName.Substring("FAACAT___".Length);
                        CSFilter categoryFilter = pFilter.And("CATCLASSPARADE LIKE @CategoryPattern", "@CategoryPattern", "%" + categoryName + "%");
                        scalar = Flight.GetScalar(
                            LogbookConfiguration.Instance.GetPropertyByFieldName("TOTALFLIGHTTIME").Name,
                                Vici.CoolStorage.CSAggregate.Sum,
                                categoryFilter.Expression,
                                categoryFilter.Parameters);
                    }
                    else
                    {
                        scalar = Flight.GetScalar(
                            LogbookConfiguration.Instance.GetPropertyByFieldName(pFlightFieldConfiguration.FieldName).Name,
                            Vici.CoolStorage.CSAggregate.Sum,
                            pFilter.Expression,
                            pFilter.Parameters);
                    }
                    doubleValue = (scalar == null) ? 0.0 : Convert.ToDouble(scalar);
                    if (pFilter.IsBlank)
                    {
                        if (pIncludeTtdTable)
                        {
                            // The TTDTABLE value is read through the field's own property, which
                            // for a category field is the category field itself and not
                            // TOTALFLIGHTTIME.
                            scalar = TtdTable.GetScalar(
                                LogbookConfiguration.Instance.GetPropertyByFieldName(pFlightFieldConfiguration.FieldName).Name,
                                Vici.CoolStorage.CSAggregate.None);
                            doubleValue += (scalar == null) ? 0.0 : Convert.ToDouble(scalar);
                        }
                    }
                    retval = FlightTimeHelper.ToFormattedString(doubleValue);
                    break;
                case "MONEY":
                    scalar = Flight.GetScalar(
                        LogbookConfiguration.Instance.GetPropertyByFieldName(pFlightFieldConfiguration.FieldName).Name,
                        Vici.CoolStorage.CSAggregate.Sum,
                        pFilter.Expression,
                        pFilter.Parameters);
                    doubleValue = (scalar == null) ? 0.0 : Convert.ToDouble(scalar);
                    if (pFilter.IsBlank)
                    {
                        if (pIncludeTtdTable)
                        {
                            scalar = TtdTable.GetScalar(
                                LogbookConfiguration.Instance.GetPropertyByFieldName(pFlightFieldConfiguration.FieldName).Name,
                                Vici.CoolStorage.CSAggregate.None);
                            doubleValue += (scalar == null) ? 0.0 : Convert.ToDouble(scalar);
                        }
                    }
                    retval = MoneyHelper.ToFormattedString(doubleValue);
                    break;
                case "DISTANCE":
                    // FLIGHTDISTANCE is the only distance field that gets a total here.
                    if (pFlightFieldConfiguration.FieldName == "FLIGHTDISTANCE")
                    {
                        scalar = Flight.GetScalar(
                            LogbookConfiguration.Instance.GetPropertyByFieldName(pFlightFieldConfiguration.FieldName).Name,
                            Vici.CoolStorage.CSAggregate.Sum,
                            pFilter.Expression,
                            pFilter.Parameters);
                        doubleValue = (scalar == null) ? 0.0 : Convert.ToDouble(scalar);
                        if (pFilter.IsBlank)
                        {
                            if (pIncludeTtdTable)
                            {
                                scalar = TtdTable.GetScalar(
                                    LogbookConfiguration.Instance.GetPropertyByFieldName(pFlightFieldConfiguration.FieldName).Name,
                                    Vici.CoolStorage.CSAggregate.None);
                                doubleValue += (scalar == null) ? 0.0 : Convert.ToDouble(scalar);
                            }
                        }
                        retval = DistanceHelper.ToFormattedString(doubleValue, false);
                    }
                    break;
            }
            return retval;
        }

        /// <summary>
        /// Builds a filter that matches LOG rows of the given record type. For logged flights it
        /// also matches rows with an empty RecordType.
        /// </summary>
        public static CSFilter GetFilterForFlightType(string pRecordType)
        {
            CSFilter retval = new CSFilter();
            retval = retval.And("RecordType = @RecordType", "@RecordType", pRecordType);
            // Rows with an empty RecordType are counted as logged flights, so only the logged type
            // adds the extra OR term.
            if (pRecordType.Equals(RecordTypeHelper.FlightLogged))
            {
                retval = retval.Or("RecordType = @RecordTypeEmpty", "@RecordTypeEmpty", string.Empty);
            }
            return retval;
        }

        public static CSList<Flight> FlightsByRecordType(string pRecordType)
        {
            CSList<Flight> retval;
            CSFilter filter = Flight.GetFilterForFlightType(pRecordType);
            // Sorts with the same configured order that GetTotals uses, so rows and page totals
            // line up.
            retval = Flight.List().FilteredBy(filter).OrderedBy(ConfiguredOrderByClause);
            return retval;
        }

        /// <summary>
        /// Formats a stored FLIGHTTIME field without going through the field collections. A null
        /// value or any other field type gives an empty string, and the cast expects the field to
        /// hold a double.
        /// </summary>
        public string GetFlightTimeTextDirectly(string pFieldName)
        {
            var retval = string.Empty;
            var fieldValue = this.GetField(pFieldName);
            if (fieldValue != null)
            {
                switch (LogbookConfiguration.Instance[pFieldName].TypeName)
                {
                    case "FLIGHTTIME":
                        retval = FlightTimeHelper.ToFormattedString((double)fieldValue);
                        break;
                    default:
                        break;
                }
            }
            return retval;
        }

        /// <summary>
        /// Raw SQL form of the configured sort, qualified with LOG. for hand-written queries. Its
        /// columns must stay in the same order as ConfiguredOrderByClause, because GetTotals mixes
        /// the two on the same rows. With duty and block times logged, for example, it is "ORDER BY
        /// date(LOG.FLIGHTDATE), LOG.SORTBY, LOG.DUTYTIMESTART, LOG.BLOCKTIMEOFF".
        /// </summary>
        public static string ConfiguredOrderByClauseSql
        {
            get
            {
                return "ORDER BY date(LOG.FLIGHTDATE), LOG.SORTBY" +
                    (!LogbookConfiguration.Instance.IsLoggingDutyStartFinish ? "" : ", LOG.DUTYTIMESTART") +
                    (!LogbookConfiguration.Instance.IsLoggingBlockOffOn ? "" : ", LOG.BLOCKTIMEOFF") +
                    (!LogbookConfiguration.Instance.IsLoggingDepartureArrivalTime ? "" : ", LOG.DEPARTURETIME")
                    ;
            }
        }

        /// <summary>
        /// CoolStorage form of the same sort, used with List, OrderedList and GetScalarList. The
        /// optional columns follow the same logging switches as ConfiguredOrderByClauseSql.
        /// </summary>
        private static string ConfiguredOrderByClause
        {
            get
            {
                return " $date(FLIGHTDATE), SORTBY" +
                    (!LogbookConfiguration.Instance.IsLoggingDutyStartFinish ? "" : ", DUTYTIMESTART") +
                    (!LogbookConfiguration.Instance.IsLoggingBlockOffOn ? "" : ", BLOCKTIMEOFF") +
                    (!LogbookConfiguration.Instance.IsLoggingDepartureArrivalTime ? "" : ", DEPARTURETIME")
                    ;
            }
        }

        public static int GetNbLogPhotosForFlightId(int pId)
        {
            // Counts the LOGPHOTOS rows linked to the flight through XID, with the integer ID
            // formatted straight into the SQL.
            return CSDatabase.GetScalar<int>(string.Format("SELECT count(*) FROM LOGPHOTOS WHERE XID={0}", pId));
        }

        public static int GetNbLogDocumentsForFlightId(int pId)
        {
            return CSDatabase.GetScalar<int>(String.Format("SELECT count(*) FROM LOGDOCUMENTS WHERE XID={0}", pId));
        }

        public static int GetNbRecords(CSFilter filter)
        {
            // A null filter counts every Flight row, because it is passed as an empty expression
            // with no parameters, and a null scalar comes back as 0.
            object scalar = GetScalar("ID", CSAggregate.Count, filter == null ? string.Empty : filter.Expression, filter == null ? CSParameterCollection.Empty : filter.Parameters);
            int retval = scalar == null ? 0 : Convert.ToInt32(scalar);
            return retval;
        }

        public static int GetNbRecords()
        {
            return Flight.GetNbRecords(null);
        }

        public static DateRange GetLogDateRange()
        {
            // Each bound falls back to today when no flight has a date, so an empty log gives the
            // range today to today.
            DateTime minDate = CSDatabase.GetScalar<DateTime?>("SELECT min(FLIGHTDATE) FROM LOG WHERE FLIGHTDATE IS NOT NULL") ?? DateTime.Today;
            DateTime maxDate = CSDatabase.GetScalar<DateTime?>("SELECT max(FLIGHTDATE) FROM LOG WHERE FLIGHTDATE IS NOT NULL") ?? DateTime.Today;
            return new DateRange(minDate, maxDate);
        }

        public static NameDateValuePair[] GetNameDateValuePairArray(bool pFutureQuickButtons)
        {
            var list = new List<NameDateValuePair>();
            if (!pFutureQuickButtons)
            {
                // Collects the latest flight date and the date of the most recently touched
                // flight, and UNION merges them when both are the same date.
                var dates = CSDatabase.GetScalarList<DateTime>("SELECT max(FLIGHTDATE) FROM LOG WHERE FLIGHTDATE IS NOT NULL UNION SELECT FLIGHTDATE from LOG WHERE XID in (SELECT XID FROM LOG WHERE LastTouched IS NOT NULL ORDER BY LASTTOUCHED DESC LIMIT 1)");
                NameDateValuePair nvp;
                foreach (var item in dates)
                {
                    // The label is the short date pattern of the current culture.
                    var s = item.ToString("d");
                    nvp = new NameDateValuePair(s, item);
                    if (!list.Contains(nvp)) list.Add(nvp);
                }
                // The fixed relative dates are added after the stored dates and are not checked
                // against them, so a stored date may also appear under one of these labels.
                list.Add(new NameDateValuePair("Today", DateTime.Today));
                list.Add(new NameDateValuePair("Yesterday", DateTime.Today.AddDays(-1)));
                list.Add(new NameDateValuePair("2 Days Ago", DateTime.Today.AddDays(-2)));
            }
            else
            {
                // Future mode offers only forward-looking quick dates and queries nothing from the
                // log.
                list.Add(new NameDateValuePair("Today", DateTime.Today));
                list.Add(new NameDateValuePair("Tomorrow", DateTime.Today.AddDays(1)));
                list.Add(new NameDateValuePair("In 2 Days", DateTime.Today.AddDays(2)));
            }
            return list.ToArray();
        }

        public static object[] GetTotals(int pageNumber, CSFilter filter, bool includingTotalToDate, bool formatResults)
        {
            // The current logbook mode, read from ApplicationData in the TinyIoC container,
            // decides which record type is totalled.
            ApplicationData appData = TinyIoCContainer.Current.Resolve<ApplicationData>();
            if (filter == null) filter = new CSFilter();
            // Totals to date from TTDTABLE are used only for an unfiltered view outside scheduled
            // mode.
            if (!filter.IsBlank || appData.LogbookMode == RecordTypeHelper.FlightScheduled)
            {
                includingTotalToDate = false; // disallow Totals from TtdTable
            }
            try
            {
                // A failure while adding the record-type filter is swallowed, and totals then run
                // without that restriction.
                filter = filter.And(GetFilterForFlightType(appData.LogbookMode));
            }
            catch
            {
            }
            var viewFlightSb = new StringBuilder(); // log
            var viewTtdSb = new StringBuilder(); // ttdtable
            var viewFlightTtdSb = new StringBuilder(); // log + ttdtable
            // Builds three select lists: sums over LOG, per-row values for prior-total LOG rows
            // joined to AIRCRAFT, and sums over TTDTABLE.
            for (int i = 0; i < LogbookConfiguration.Instance.FieldCount; i++)
            {
                var aFlightFieldConfiguration = LogbookConfiguration.Instance[i];
                var fieldName = aFlightFieldConfiguration.FieldName;
                // These two fields never get a column in the queries.
                switch (fieldName)
                {
                    case "FLIGHTNUMBER":
                    case "DISTANCEFLOWN":
                        continue;
                }
                if (aFlightFieldConfiguration.HasTotal)
                {
                    // Gives each column an alias equal to its field name, so the single-row result
                    // can be read back with GetField(fieldName).
                    const string formatString = ", ifnull(SUM(ifnull([{0}],0)),0) [{0}] ";
                    // Category fields have no stored column, so their sum is computed from
                    // TOTALFLIGHTTIME.
                    if (fieldName.StartsWith("FAACAT___"))
                    {
                        const string checkValue = "WHEN CatClassParade LIKE '%{1}%' THEN ifnull(TOTALFLIGHTTIME,0) ELSE 0 END";
                        // Only the single character after the prefix is used in the pattern, so
                        // FAACAT___XY matches CatClassParade values that contain X.
                        viewFlightSb.AppendFormat(", SUM( CASE " + checkValue + ") [{0}] ", fieldName, fieldName.Substring("FAACAT___".Length, 1));
                        if (includingTotalToDate)
                        {
                            // A prior-total row with no matching aircraft keeps the value stored
                            // in its own category column. Otherwise it falls through to the same
                            // category/class test that is used for flights.
                            viewFlightTtdSb.AppendFormat(", CASE WHEN ifnull(AIRCRAFT.AIRCRAFTID,'null')='null' THEN ifnull([LOG].[{0}],0) " + checkValue + " [{0}]", fieldName, fieldName.Substring("FAACAT___".Length, 1));
                        }
                    }
                    else
                    {
                        viewFlightSb.AppendFormat(formatString, fieldName);
                        if (includingTotalToDate)
                        {
                            viewFlightTtdSb.AppendFormat(", ifnull([{0}],0) [{0}]", fieldName);
                        }
                    }
                    if (includingTotalToDate)
                    {
                        // The TTDTABLE column is summed under the same alias so that the union
                        // below lines up column by column.
                        viewTtdSb.AppendFormat(formatString, fieldName);
                    }
                }
            }
            // Each appended fragment starts with a comma, and trimming the leading one leaves a
            // valid select list.
            var viewFlight = viewFlightSb.ToString().TrimStart(",".ToCharArray());
            var viewTtd = viewTtdSb.ToString().TrimStart(",".ToCharArray());
            var viewFlightTtd = viewFlightTtdSb.ToString().TrimStart(",".ToCharArray());
            int nbRecords = GetNbRecords(filter);
            // The number of pages rounds up, so 45 records at 20 per page gives 2 + 1 = 3 pages.
            int nbPages = (nbRecords / Setting.NUMBEROFENTRIESPERPAGE) + ((nbRecords % Setting.NUMBEROFENTRIESPERPAGE) > 0 ? 1 : 0);

            // A page past the end is clamped to nbPages. The page number is multiplied straight
            // into a skip count, so page 0 starts at the first record.
            pageNumber = (pageNumber <= nbPages) ? pageNumber : nbPages;
            int baseUnfilteredStartIndexToSkip = (Setting.NUMBEROFENTRIESPERPAGE * pageNumber); // unfiltered
            // An out-of-range skip falls back to 0. With 45 records at 20 per page, page 2 skips
            // 40, while a page of 3 gives 60, which is past the end and so restarts at 0.
            baseUnfilteredStartIndexToSkip = (baseUnfilteredStartIndexToSkip >= 0 && baseUnfilteredStartIndexToSkip <= nbRecords) ? baseUnfilteredStartIndexToSkip : 0;
            var baseUnfilteredLastIndexToSkip = baseUnfilteredStartIndexToSkip + Setting.NUMBEROFENTRIESPERPAGE; // unfiltered
            baseUnfilteredLastIndexToSkip = (baseUnfilteredLastIndexToSkip >= 0 && baseUnfilteredLastIndexToSkip <= nbRecords) ? baseUnfilteredLastIndexToSkip : nbRecords;

            string unfilteredCheckClauseForSqlDatabase = string.Empty;
            string filteredCheckClauseForSqlDatabase = string.Empty;

            var logSb = new StringBuilder();
            var filteredSb = new StringBuilder();
            // begin: get string of IDs
            var objs = Flight.GetScalarList("ID", filter.Expression, filter.Parameters, ConfiguredOrderByClause);
            // The IDs of all matching flights in configured order, of which the first
            // baseUnfilteredStartIndexToSkip are the records before the current page.
            for (int i = 0; i < baseUnfilteredStartIndexToSkip; i++)
            {
                logSb.Append(objs[i]);
                logSb.Append(",");
            }
            // Fetches the current page's flights from the same ordered, filtered list. The page
            // size shrinks to nbRecords when there are fewer records than one page.
            var list = Flight.OrderedList(ConfiguredOrderByClause, filter).Range(baseUnfilteredStartIndexToSkip + 1, (nbRecords >= Setting.NUMBEROFENTRIESPERPAGE ? Setting.NUMBEROFENTRIESPERPAGE : nbRecords));
            foreach (var item in list)
            {
                filteredSb.Append(item.ID.ToString() + ",");
            }
            // The two ID lists become XID IN (...) clauses, one for the rows before the page and
            // one for the rows on the page.
            unfilteredCheckClauseForSqlDatabase = string.Format(" WHERE XID IN ({0}) ", logSb.ToString().TrimEnd(",".ToCharArray()));
            filteredCheckClauseForSqlDatabase = string.Format(" WHERE XID IN ({0}) ", filteredSb.ToString().TrimEnd(",".ToCharArray()));
            // end
            const string viewUnfilteredBase = "SELECT {0} FROM (SELECT * FROM LOG {1} {2} LIMIT {3})";
            // Sums the rows before the page, restricted by ID and capped with a LIMIT at the skip
            // count.
            var viewUnfiltered = string.Format(viewUnfilteredBase, viewFlight, unfilteredCheckClauseForSqlDatabase, ConfiguredOrderByClauseSql, baseUnfilteredStartIndexToSkip);
            // Sums only the rows of the current page.
            var viewFiltered = string.Format(viewUnfilteredBase, viewFlight, filteredCheckClauseForSqlDatabase, ConfiguredOrderByClauseSql, Setting.NUMBEROFENTRIESPERPAGE);
            var resultUnfiltered = CSDatabase.RunSingleQuery<Flight>(viewUnfiltered);
            var resultFiltered = CSDatabase.RunSingleQuery<Flight>(viewFiltered);
            var resultTotal = new Flight();
            Flight resultPriorTotal = null;
            if (includingTotalToDate)
            {
                // Adds the TTDTABLE totals to the LOG rows whose RecordType contains the
                // prior-total marker, then sums both into one row.
                var viewPriorTotal = "SELECT {0} FROM (SELECT {0} FROM TTDTABLE UNION ALL SELECT {0} FROM (SELECT {2} FROM LOG LEFT JOIN AIRCRAFT ON ACREG = AIRCRAFTID WHERE RecordType LIKE '%{1}%'))";
                viewTtd = string.Format(viewPriorTotal, viewTtd, RecordTypeHelper.PriorTotal, viewFlightTtd);
                resultPriorTotal = CSDatabase.RunSingleQuery<Flight>(viewTtd);
            }
            var unfilteredStrings = new List<string>();
            var filteredStrings = new List<string>();
            var totalStrings = new List<string>();
            for (int i = 0; i < LogbookConfiguration.Instance.FieldCount; i++)
            {
                var aFlightFieldConfiguration = LogbookConfiguration.Instance[i];
                var fieldName = aFlightFieldConfiguration.FieldName;
                // A field with a total that gets no query column, such as FLIGHTNUMBER, is still
                // visited here.
                if (aFlightFieldConfiguration.HasTotal)
                {
                    double unfiltedIntermediate = 0, filteredIntermediate = 0;
                    // A value that does not parse leaves 0, so a missing sum counts as zero.
                    double.TryParse(resultUnfiltered.GetField(fieldName).ToString(), out unfiltedIntermediate);
                    double totalPriorToPaginatedPage = 0;
                    // Despite its name, totalPriorToPaginatedPage holds the sum of the current
                    // page, read from resultFiltered.
                    double.TryParse(resultFiltered.GetField(fieldName).ToString(), out totalPriorToPaginatedPage);
                    if (includingTotalToDate)
                    {
                        var totalPriorToCurrentDB = 0.0;
                        // The prior total is folded into the before-page figure, and it is written
                        // back into resultUnfiltered as an int for counts and as a double
                        // otherwise.
                        if (double.TryParse(resultPriorTotal.GetField(fieldName).ToString(), out totalPriorToCurrentDB))
                        {
                            switch (aFlightFieldConfiguration.TypeName)
                            {
                                case "POSINTEGER":
                                    unfiltedIntermediate += totalPriorToCurrentDB;
                                    resultUnfiltered.FieldValue[fieldName] = (int)unfiltedIntermediate;
                                    break;
                                case "FLIGHTTIME":
                                case "MONEY":
                                case "DISTANCE":
                                    unfiltedIntermediate += totalPriorToCurrentDB;
                                    resultUnfiltered.FieldValue[fieldName] = unfiltedIntermediate;
                                    break;
                                default:
                                    // For any other type, continue moves on to the next field, so
                                    // that field adds no strings and no grand total.
                                    continue;
                            }
                        }
                    }
                    // The grand total is the page plus everything before it. For example, 100.5 h
                    // before the page plus 50 h prior plus 10 h on the page gives 150.5 h before
                    // the page and a total of 160.5 h.
                    double totalToDate = totalPriorToPaginatedPage + unfiltedIntermediate;
                    switch (aFlightFieldConfiguration.TypeName)
                    {
                        case "POSINTEGER":
                            // Counts are truncated to int both for storage and for display.
                            resultTotal.FieldValue[fieldName] = (int)totalToDate;
                            if (formatResults)
                            {
                                unfilteredStrings.Add(PosIntegerHelper.ToFormattedString((int)unfiltedIntermediate, true));
                                filteredStrings.Add(PosIntegerHelper.ToFormattedString((int)totalPriorToPaginatedPage, true));
                                totalStrings.Add(PosIntegerHelper.ToFormattedString((int)totalToDate, true));
                            }
                            break;
                        case "FLIGHTTIME":
                            resultTotal.FieldValue[fieldName] = totalToDate;
                            if (formatResults)
                            {
                                unfilteredStrings.Add(FlightTimeHelper.ToFormattedString(unfiltedIntermediate, true));
                                filteredStrings.Add(FlightTimeHelper.ToFormattedString(totalPriorToPaginatedPage, true));
                                totalStrings.Add(FlightTimeHelper.ToFormattedString(totalToDate, true));
                            }
                            break;
                        case "MONEY":
                            resultTotal.FieldValue[fieldName] = totalToDate;
                            if (formatResults)
                            {
                                unfilteredStrings.Add(MoneyHelper.ToFormattedString(unfiltedIntermediate, true));
                                filteredStrings.Add(MoneyHelper.ToFormattedString(totalPriorToPaginatedPage, true));
                                totalStrings.Add(MoneyHelper.ToFormattedString(totalToDate, true));
                            }
                            break;
                        case "DISTANCE":
                            // Only FLIGHTDISTANCE gets a stored grand total, and other distance
                            // fields add empty strings so the three columns stay aligned with the
                            // configured fields.
                            if (fieldName.Equals("FLIGHTDISTANCE", StringComparison.InvariantCultureIgnoreCase))
                            {
                                resultTotal.FieldValue[fieldName] = totalToDate;
                                if (formatResults)
                                {
                                    unfilteredStrings.Add(DistanceHelper.ToFormattedString(unfiltedIntermediate, false, true));
                                    filteredStrings.Add(DistanceHelper.ToFormattedString(totalPriorToPaginatedPage, false, true));
                                    totalStrings.Add(DistanceHelper.ToFormattedString(totalToDate, false, true));
                                }
                            }
                            else
                            {
                                // The empty entries keep each string list the same length as the
                                // other two, so the lists line up index by index.
                                if (formatResults)
                                {
                                    unfilteredStrings.Add(string.Empty);
                                    filteredStrings.Add(string.Empty);
                                    totalStrings.Add(string.Empty);
                                }
                            }
                            break;
                        default:
                            if (formatResults)
                            {
                                unfilteredStrings.Add(string.Empty);
                                filteredStrings.Add(string.Empty);
                                totalStrings.Add(string.Empty);
                            }
                            break;
                    }
                }
            }
            // Either three parallel string arrays (before page, page, to date) or the three Flight
            // rows that hold the same figures unformatted.
            if (formatResults)
                return new object[] { unfilteredStrings.ToArray(), filteredStrings.ToArray(), totalStrings.ToArray() };
            else
                return new object[] { resultUnfiltered, resultFiltered, resultTotal };
        }
    }
}
