/*
 * Keeps a flight's child approach records in line with requested per-type counts, given either as
 * type/count pairs or as a "type=count|type=count" key parsed into pairs, then recomputes the
 * flight's four approach-count columns from the resulting records. It also builds record-type
 * filters used to list or count flights, and renumbers the SORTBY values of flights sharing a date
 * when one is moved up or down. It assembles log field lists: configured fields, auto-calculated
 * fields not already configured, and total display fields derived from them plus one per approach
 * type and flag. Scheduled flights become logged ones by rewriting RecordType and saving, and
 * per-field date offsets are read from and written to companion "_DATEOFFSET" columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Vici.Core;
using Vici.CoolStorage;
using Dallatix.Core.Logbook;
using Dallatix.Core.DataModels.Auxiliary;

namespace Dallatix.Core.DataModels
{
#pragma warning disable 1591,0618

    public partial class Flight : CSObject<Flight, int>, IActionLoggable
    {
        /// <summary>
        /// Reconciles Approaches with the requested counts, where each pair is (approach type ID,
        /// count) and ID 0 stands for approaches with no type. Any type already present but absent
        /// from the pairs ends up at count 0, so its approaches are removed; a null or empty array
        /// therefore removes every approach. Example: the flight has three type-5 approaches and
        /// the pairs are {(5,1),(8,2)}; one type-5 approach is kept, two are removed, and two new
        /// type-8 approaches are added. The count columns are then refreshed through the
        /// parameterless overload.
        /// </summary>
        public void UpdateApproaches(IntegerPair[] pTypeNumberPairs)
        {
            // It would be nice to be able to use a Delete Action to perform deletes,
            // such that they would show up in logging and undo.
            // However, due to the fact that the parent (Flight) in this one-to-many relationship
            // has a nullable foreign key (i.e, it can be null), we will get an error when
            // we try to delete a record in the child (Approach), because it expects the parent
            // key to not be null.
            // To change this behavior, we would need to use CSDBOpenArgs.Nullable in the creation
            // of the data dictionary.  But the Access database definition is shared by the two platforms
            // and we don't want to change a behavior for one platform without doing it for the other.
            // So for now, we are ignoring best practice and just directly deleting records in here.

            // First, build a dictionary out of any approach-type groups that are currently in the Flight
            // or that are in the supplied array
            Dictionary<int, int> aTypeNumberDict = new Dictionary<int, int>();
            foreach (int typeId in Approaches
                .Select(p => p.ApproachType == null ? 0 : p.ApproachType.ID)
                .Distinct()
                .ToArray()) // duplicate the array because we will be modifying the original list later on, and that would break the enumeration if it weren't done
            {
                // Seeding every type currently on the flight with 0 is what makes the later loop
                // delete approaches of types the caller did not mention.
                aTypeNumberDict[typeId] = 0;
            }
            if (pTypeNumberPairs != null)
            {
                foreach (IntegerPair pTypeNumberPair in pTypeNumberPairs)
                {
                    // Pairs repeating a type are summed, so {(5,1),(5,2)} asks for three
                    // approaches of type 5 on top of the seeded 0.
                    if (aTypeNumberDict.ContainsKey(pTypeNumberPair.Value1))
                    {
                        aTypeNumberDict[pTypeNumberPair.Value1] += pTypeNumberPair.Value2;
                    }
                    else
                    {
                        aTypeNumberDict[pTypeNumberPair.Value1] = pTypeNumberPair.Value2;
                    }
                }
            }

            // Then convert the dictionary back to a collection
            IntegerPair[] aTypeNumberCollection = aTypeNumberDict.
                Select(kv => new IntegerPair(kv.Key, kv.Value)).
                ToArray();

            // Now update the Flight's approaches to match what's in the dictionary
            for (int n = 0; n < aTypeNumberCollection.Length; n++)
            {
                // First remove existing approaches of this type that are supposed to go
                for (int m = 0; m < this.Approaches.Count; m++)
                {
                    Approach ap = this.Approaches[m];
                    // The pair's count works as a countdown of approaches still allowed. Each
                    // matching approach decrements it, the first N matches are kept, and every
                    // match after the count drops below zero is removed. With a count of 1 and
                    // three matches the count goes 0, -1, -2, keeping the first and removing the
                    // other two.
                    if (aTypeNumberCollection[n].Value1 == (ap.ApproachType == null ? 0 : ap.ApproachType.ID))
                    {
                        // This Approch is of the requested type, so we can change up to as many
                        // approaches of this type as the Flight needs
                        if (--aTypeNumberCollection[n].Value2 < 0)
                        {
                            this.Approaches.RemoveAt(m);
                            // An approach not yet saved has no database row, so it is only dropped
                            // from the list; a saved one is also deleted directly, outside the
                            // Delete Action path described above.
                            if (!ap.IsNew)
                            {
                                ap.Delete();
                            }
                            m--; // we just changed the collection so the index m no longer corresponds to the same item in the List
                        }
                    }
                }
                // Then add approaches as needed to bring the count into compliance
                while (aTypeNumberCollection[n].Value2 > 0)
                {
                    // A positive remainder means fewer matching approaches existed than requested.
                    // Each pass adds one approach with default values and the requested type and
                    // lowers the remainder until it reaches zero. Example: requested 4, found 3,
                    // remainder 1, so one approach is added.
                    Approach approach = this.Approaches.AddNew().PopulateDefaultValues();
                    approach.ApproachType = ApproachType.ReadSafe(aTypeNumberCollection[n].Value1);
                    --aTypeNumberCollection[n].Value2;
                }
            }

            // Now that we're all done changing the Approaches, update the counts in the flight row
            UpdateApproaches();
        }

        /// <summary>
        /// Parses a key such as "3=2|7=1" into the pairs (3,2) and (7,1) and passes them to the
        /// array overload. A null, empty or whitespace key returns without touching the approaches,
        /// unlike an empty array, which clears them.
        /// </summary>
        public void UpdateApproaches(string pKey)
        {
            if (string.IsNullOrWhiteSpace(pKey))
            {
                return;
            }
            List<IntegerPair> aTypeNumberList = new List<IntegerPair>();
            string[] typeNumberGroupings = pKey.Split('|');
            for (int n = 0; n < typeNumberGroupings.Length; n++)
            {
                IntegerPair pair = null;
                string[] typeNumberPair = typeNumberGroupings[n].Split('=');
                if (typeNumberPair.Length == 2)
                {
                    // Convert.ToInt32 throws FormatException on non-numeric text such as "a=2", so
                    // such a key ends in an exception rather than being treated as invalid.
                    int typeId = Convert.ToInt32(typeNumberPair[0]);
                    int number = Convert.ToInt32(typeNumberPair[1]);
                    // Both numbers must be positive and the type ID must match the IAPTYPEID of an
                    // enabled approach type. Zero counts and type 0 cannot be expressed through
                    // the key.
                    if (typeId > 0 && number > 0 && ApproachType.AllEnabled.FirstOrDefault(x => x.IAPTYPEID == typeId) != null)
                    {
                        pair = new IntegerPair() { Value1 = typeId, Value2 = number };
                    }
                }
                if (pair != null)
                {
                    aTypeNumberList.Add(pair);
                }
                else
                {
                    // One bad group discards every group parsed so far, and the empty array passed
                    // on then removes all approaches. For "3=2|x", "x" has no '=', so the flight
                    // ends with no approaches at all, not two of type 3.
                    aTypeNumberList = new List<IntegerPair>(); // to get an empty collection
                    break;
                }
            }
            UpdateApproaches(aTypeNumberList.ToArray());
        }

        /// <summary>
        /// Copies the four counts that ApproachNumberCalculator derives from the flight into its
        /// columns. It must run after any change to Approaches, or the stored counts go stale; the
        /// array overload calls it itself.
        /// </summary>
        public void UpdateApproaches()
        {
            ApproachNumberCalculator calc = new ApproachNumberCalculator(this);
            this.NUMPINSTRUMENTAPPROACHES = calc.NUMPINSTRUMENTAPPROACHES;
            this.NUMNPINSTRUMENTAPPROACHES = calc.NUMNPINSTRUMENTAPPROACHES;
            this.NUMINSTRUMENTAPPROACHES = calc.NUMINSTRUMENTAPPROACHES;
            this.NUMVISUALAPPROACHES = calc.NUMVISUALAPPROACHES;
            calc = null;
        }

        /// <summary>
        /// Matches RecordType equal to pRecordType. For the logged type, rows with an empty
        /// RecordType also match, so they are counted as logged flights. pRecordType must not be
        /// null, since Equals is called on it.
        /// </summary>
        public static CSFilter GetFilterForFlightType(string pRecordType)
        {
            CSFilter filter = new CSFilter();
            filter = filter.And("RecordType = @RecordType", "@RecordType", pRecordType);
            if (pRecordType.Equals(RecordTypeHelper.FlightLogged))
            {
                filter = filter.Or("RecordType = @RecordTypeEmpty", "@RecordTypeEmpty", string.Empty);
            }
            return filter;
        }

        public static CSList<Flight> FlightsByRecordType(string pRecordType)
        {
            CSFilter filter = GetFilterForFlightType(pRecordType);
            // Results follow the configured logbook sort order.
            return List().FilteredBy(filter).OrderedBy(ConfiguredOrderByClause);
        }

        public static bool HasFlightsByRecordType(string pRecordType)
        {
            // Counts matching rows through GetNbRecords rather than loading the flights.
            return Flight.GetNbRecords(GetFilterForFlightType(pRecordType)) > 0;
        }

        /// <summary>
        /// Returns the field formatted as flight time only when the logbook configuration types
        /// that field as FLIGHTTIME; a null value or any other type yields an empty string. The
        /// (double) cast is an unboxing, so a FLIGHTTIME field must hold a boxed double or it
        /// throws InvalidCastException.
        /// </summary>
        public string GetFlightTimeTextDirectly(string pFieldName)
        {
            string stringValue = string.Empty;
            object fieldValue = this.GetField(pFieldName);
            if (fieldValue != null)
            {
                if ("FLIGHTTIME" == LogbookConfiguration.Instance[pFieldName].TypeName)
                {
                    stringValue = FlightTimeHelper.ToFormattedString((double)fieldValue);
                }
            }
            return stringValue;
        }

        /// <summary>
        /// Swaps this flight with its neighbour among the flights on the same calendar day in
        /// configured order, then writes SORTBY 0..n-1 to every one of them and saves each.
        /// Example: A, B, C on one day, with C moved up, gives A, C, B numbered 0, 1, 2. The method
        /// changes nothing when the first flight is moved up, the last is moved down, the flight
        /// has no date, or the option is neither MoveUp nor MoveDown.
        /// </summary>
        public void MoveInLogbook(MoveOption pMoveOption)
        {
            string sortOrderClause = ConfiguredOrderByClause;
            if (this.FLIGHTDATE == null)
            {
                return;
            }
            List<Flight> flightsList = Flight.List().
                FilteredBy("$date(FLIGHTDATE)=$date(@Date)", "@Date", this.FLIGHTDATE.Value).
                OrderedBy(sortOrderClause).
                ToList();
            if (flightsList == null || flightsList.Count <= 0)
            {
                return;
            }
            // Single throws InvalidOperationException if no flight with this ID is among the day's
            // loaded flights.
            Flight thisFlight = flightsList.Single(x => x.ID == this.ID);
            int thisFlightIndex = flightsList.IndexOf(thisFlight);
            int otherFlightIndex = -1;
            switch (pMoveOption)
            {
                case MoveOption.MoveUp:
                    otherFlightIndex = thisFlightIndex - 1;
                    break;
                case MoveOption.MoveDown:
                    otherFlightIndex = thisFlightIndex + 1;
                    break;
            }
            if (otherFlightIndex >= flightsList.Count || otherFlightIndex < 0)
            {
                return;
            }
            //Swap flights in the list
            Flight tmpFlight = flightsList[thisFlightIndex];
            flightsList[thisFlightIndex] = flightsList[otherFlightIndex];
            flightsList[otherFlightIndex] = tmpFlight;

            //Reset and save back each sorting value for flights with the same departure date
            for (int n = 0; n < flightsList.Count; n++)
            {
                // Every flight of the day is renumbered and saved, not only the two swapped, so
                // earlier gaps or ties in SORTBY become consecutive values.
                flightsList[n].SORTBY = n;
                flightsList[n].Save();
            }
        }

        /// <summary>
        /// Converts each field configuration record into a LogFieldConfiguration in the same order,
        /// reading every stored record when none are given. With pIncludeAutoCalculatedFields, the
        /// auto-calculated fields not already configured are appended after them.
        /// </summary>
        public static List<LogFieldConfiguration> GetLogFields(FlightFieldConfiguration[] pFlightFieldConfigurationList = null, bool pIncludeAutoCalculatedFields = false)
        {
            List<LogFieldConfiguration> result = new List<LogFieldConfiguration>();
            if (pFlightFieldConfigurationList == null)
            {
                pFlightFieldConfigurationList = FlightFieldConfiguration.List().ToArray();
            }
            foreach (var configRecord in pFlightFieldConfigurationList)
            {
                result.Add(new LogFieldConfiguration(configRecord.FieldName, configRecord.TypeName, configRecord.Caption, configRecord.Section, configRecord.HasTotal));
            }
            if (pIncludeAutoCalculatedFields)
            {
                // Passing the non-null list keeps GetAdditionalAutoCalculatedLogFields from
                // calling back into GetLogFields. It only does that when given null, and then with
                // the flag off, so the two methods recurse at most one level.
                result.AddRange(GetAdditionalAutoCalculatedLogFields(result));
            }
            return result;
        }

        /// <summary>
        /// Returns only candidates whose names are missing from pLogConfiguration, so appending the
        /// result to that list adds no duplicate names. When given null, the stored configuration
        /// without auto-calculated fields is used. Each candidate is checked only against the
        /// configured fields, not against what this method has already collected, and the result
        /// follows the order of the checks below.
        /// </summary>
        public static List<LogFieldConfiguration> GetAdditionalAutoCalculatedLogFields(List<LogFieldConfiguration> pLogConfiguration = null)
        {
            List<LogFieldConfiguration> result = new List<LogFieldConfiguration>();
            if (pLogConfiguration == null)
            {
                pLogConfiguration = GetLogFields(null, false);
            }

            // okToAdd is reset before each candidate and cleared as soon as the name is found
            // among the configured fields.
            bool okToAdd = true;

            // NBLEGS
            foreach (LogFieldConfiguration configRecord in pLogConfiguration)
            {
                if (configRecord.FieldName == "NBLEGS")
                {
                    okToAdd = false;
                    break;
                }
            }
            if (okToAdd)
            {
                result.Add(Setting.GetNbLegsLogFieldConfiguration());
            }


            // FLIGHTDISTANCE
            okToAdd = true;
            foreach (LogFieldConfiguration configRecord in pLogConfiguration)
            {
                if (configRecord.FieldName == "FLIGHTDISTANCE")
                {
                    okToAdd = false;
                    break;
                }
            }
            if (okToAdd)
            {
                result.Add(Setting.GetFlightDistanceLogFieldConfiguration());
            }

            // Accounting All Time
            Dictionary<string, string[]> acctFieldDefinitions = GetACCT_FieldDefinitions();
            // An ACCT field is added only if it is not configured itself, at least one of its
            // constituent fields is configured, and Setting returns a non-null configuration for
            // it. Example: if DSEDUAL is the only constituent present, seven fields qualify:
            // ACCT_ALL, ACCT_D, ACCT_SE, ACCT_DUAL, ACCT_DDUAL, ACCT_SEDUAL and ACCT_DSEDUALorP2.
            foreach (string ACCT_fieldname in acctFieldDefinitions.Keys)
            {
                okToAdd = true;
                foreach (LogFieldConfiguration configRecord in pLogConfiguration)
                {
                    if (configRecord.FieldName == ACCT_fieldname)
                    {
                        okToAdd = false;
                        break;
                    }
                }
                if (okToAdd)
                {
                    string[] requiredFields = acctFieldDefinitions[ACCT_fieldname];
                    bool hasRequiredField = false;

                    if (requiredFields.Length == 0)
                    {
                        // looks like a trivial case we won't ever encounter, but just in case...
                        // (we could argue against this being trivial, because we don't want to count all existing logs as Accounting All Time.
                        //  the intended use case was for explicitly added accounting columns, such as for post-9/11 pilots)
                        continue;
                    }


                    foreach (string logField in requiredFields)
                    {
                        foreach (LogFieldConfiguration configRecord in pLogConfiguration)
                        {
                            if (configRecord.FieldName == logField)
                            {
                                hasRequiredField = true;
                                break;
                            }
                        }
                        if (hasRequiredField)
                        {
                            // we only need *any* of the constituent fields, not all of them
                            break;
                        }
                    }
                    if (hasRequiredField)
                    {
                        LogFieldConfiguration config = Setting.GetACCT_LogFieldConfiguration(ACCT_fieldname);
                        if (config != null)
                        {
                            result.Add(config);
                        }
                    }
                }
            }

            // FAA / CAT flags
            List<LogFieldConfiguration> faaCatConfigRecordList = Setting.GetAllPossibleFAACAT___LogFieldConfigurationList();
            // Each possible FAA/CAT field is added unless a field of the same name is already
            // configured.
            foreach (LogFieldConfiguration faaCatConfigRecord in faaCatConfigRecordList)
            {
                okToAdd = true;
                foreach (LogFieldConfiguration configRecord in pLogConfiguration)
                {
                    if (configRecord.FieldName == faaCatConfigRecord.FieldName)
                    {
                        okToAdd = false;
                        break;
                    }
                }
                if (okToAdd)
                {
                    result.Add(faaCatConfigRecord);
                }
            }


            // SimulatorDate

            okToAdd = true;
            foreach (LogFieldConfiguration configRecord in pLogConfiguration)
            {
                if (configRecord.FieldName == "SimulatorDate")
                {
                    okToAdd = false;
                    break;
                }
            }
            if (okToAdd)
            {
                result.Add(Setting.GetSimulatorDateLogFieldConfiguration());
            }


            // Single-Pilot SE
            okToAdd = true;
            foreach (LogFieldConfiguration configRecord in pLogConfiguration)
            {
                if (configRecord.FieldName == "SinglePilotSE")
                {
                    okToAdd = false;
                    break;
                }
            }
            if (okToAdd)
            {
                result.Add(Setting.GetSinglePilotSeLogFieldConfiguration());
            }

            // Single Pilot ME
            okToAdd = true;
            foreach (LogFieldConfiguration configRecord in pLogConfiguration)
            {
                if (configRecord.FieldName == "SinglePilotME")
                {
                    okToAdd = false;
                    break;
                }
            }
            if (okToAdd)
            {
                result.Add(Setting.GetSinglePilotMeLogFieldConfiguration());
            }


            // Multi-Pilot SE
            okToAdd = true;
            foreach (LogFieldConfiguration configRecord in pLogConfiguration)
            {
                if (configRecord.FieldName == "MultiPilotSE")
                {
                    okToAdd = false;
                    break;
                }
            }
            if (okToAdd)
            {
                result.Add(Setting.GetMultiPilotSeLogFieldConfiguration());
            }

            // Multi-Pilot ME 
            okToAdd = true;
            foreach (LogFieldConfiguration configRecord in pLogConfiguration)
            {
                if (configRecord.FieldName == "MultiPilotME")
                {
                    okToAdd = false;
                    break;
                }
            }
            if (okToAdd)
            {
                result.Add(Setting.GetMultiPilotMeLogFieldConfiguration());
            }

            // Multi-Pilot aggregate
            okToAdd = true;
            // The aggregate is checked by its own name, independently of the SE and ME entries
            // above, so any mix of them can be added.
            foreach (LogFieldConfiguration configRecord in pLogConfiguration)
            {
                if (configRecord.FieldName == "MultiPilot")
                {
                    okToAdd = false;
                    break;
                }
            }
            if (okToAdd)
            {
                result.Add(Setting.GetMultiLanroTecFieldConfiguration());
            }


            // Instructor SE
            okToAdd = true;
            foreach (LogFieldConfiguration configRecord in pLogConfiguration)
            {
                if (configRecord.FieldName == "InstructorSE")
                {
                    okToAdd = false;
                    break;
                }
            }
            if (okToAdd)
            {
                result.Add(Setting.GetInstructorSeLogFieldConfiguration());
            }


            // Instructor ME
            okToAdd = true;
            foreach (LogFieldConfiguration configRecord in pLogConfiguration)
            {
                if (configRecord.FieldName == "InstructorME")
                {
                    okToAdd = false;
                    break;
                }
            }
            if (okToAdd)
            {
                result.Add(Setting.GetInstructorMeLogFieldConfiguration());
            }



            return result;
        }


        /// <summary>
        /// Gets the display settings for totals in the logbook.
        /// </summary>
        /// <param name="pLogbookConfiguration">The logbook configuration.</param>
        public static List<DisplayFieldConfiguration> GetAllTotalDisplayFieldConfigurations(List<LogFieldConfiguration> pLogbookConfiguration = null, bool pIncludeAutoCalculatedFields = false)
        {
            // A supplied list is used as is and pIncludeAutoCalculatedFields is then ignored. The
            // flag only matters when the configuration is loaded here.
            if (pLogbookConfiguration == null)
            {
                pLogbookConfiguration = GetLogFields(null, pIncludeAutoCalculatedFields);
            }
            var logbookConfiguration = pLogbookConfiguration;

            //Add the two special fields that are not in the logbook configuration file
            var allTotalLogFieldConfigurations = new List<LogFieldConfiguration>() {
                new LogFieldConfiguration("NB_FLIGHTS",             "POSINTEGER", "Number of Flights",  "",  true),
                new LogFieldConfiguration("NB_DAYS_WITH_FLIGHTS",   "POSINTEGER", "Days with Flights",  "",  true),
            };

            // Beyond the two counters, a field gets a total when HasTotal is set or its type is
            // BOOL. LAUNCHTYPE passes only to mark where its per-type launch totals go.
            allTotalLogFieldConfigurations.AddRange(
                logbookConfiguration.Where(x => x.HasTotal || "BOOL" == x.TypeName || "LAUNCHTYPE" == x.FieldName)
            );

            // Launch (by type) totals
            int fieldIndex = allTotalLogFieldConfigurations.FindIndex(x => "LAUNCHTYPE" == x.FieldName);
            // The LAUNCHTYPE entry is replaced at its own position by one NB_LAUNCHES_{value}
            // field per launch-type option, followed by NB_LAUNCHES. Example: options with integer
            // values 0 and 2 give NB_LAUNCHES_0 captioned "# Launches : unspecified", then
            // NB_LAUNCHES_2 captioned with that option's string value, then NB_LAUNCHES.
            if (fieldIndex >= 0)
            {
                var launchTypeFields =
                    from item in FieldOption.GetOptionListForType("LAUNCHTYPE")
                    select new LogFieldConfiguration(
                        string.Format("NB_LAUNCHES_{0}", item.IntegerValue),
                        "POSINTEGER",
                        "# Launches : " + (item.IntegerValue == 0 ? "unspecified" : item.StringValue),
                        "", true);
                var launchTotalField = new List<LogFieldConfiguration>() { new LogFieldConfiguration("NB_LAUNCHES", "POSINTEGER", "# Launches : Total", "", true) };
                allTotalLogFieldConfigurations.RemoveAt(fieldIndex);
                allTotalLogFieldConfigurations.InsertRange(fieldIndex, launchTypeFields.Concat(launchTotalField));
            }

            // Combined Takeoffs and landings when day and night are tracked separately
            int index_DT = LogFieldConfiguration.FieldIndexInConfiguration(allTotalLogFieldConfigurations, "DAYTAKEOFFS");
            int index_NT = LogFieldConfiguration.FieldIndexInConfiguration(allTotalLogFieldConfigurations, "NIGHTTAKEOFFS");
            int index_DL = LogFieldConfiguration.FieldIndexInConfiguration(allTotalLogFieldConfigurations, "DAYLANDINGS");
            int index_NL = LogFieldConfiguration.FieldIndexInConfiguration(allTotalLogFieldConfigurations, "NIGHTLANDINGS");
            // The indices are taken after the launch expansion, so they refer to the list being
            // changed. index_max is the position just after the last of the four fields. Example:
            // DT=4, NT=5, DL=6, NL=7 gives 8, so ANYTAKEOFFS goes to 8 and, after the increment,
            // ANYLANDINGS goes to 9.
            int index_max = new List<int> { index_DT, index_NT, index_DL, index_NL }.Max() + 1;

            if (index_max > -1)
            {
                // A combined takeoff total is added only when both day and night takeoffs are
                // totalled; the same rule applies to landings below.
                if (index_DT > -1 && index_NT > -1)
                {
                    allTotalLogFieldConfigurations.Insert(index_max, new LogFieldConfiguration("ANYTAKEOFFS", "POSINTEGER", "Any T-O", "", true));
                    index_max++;
                }

                if (index_DL > -1 && index_NL > -1)
                {
                    allTotalLogFieldConfigurations.Insert(index_max, new LogFieldConfiguration("ANYLANDINGS", "POSINTEGER", "Any Ldg", "", true));
                    index_max++;
                }
            }

            // The display configuration receives type, name, section, caption, while the
            // LogFieldConfiguration calls above pass name, type, caption, section.
            var result = allTotalLogFieldConfigurations.Select(x => new DisplayFieldConfiguration(x.TypeName, x.FieldName, x.Section, x.Caption, false)).ToList();

            // Approach totals are appended last, covering every approach type and flag found with
            // a null filter.
            result.AddRange(GetNbApproachesDisplayFieldConfigurations(null));

            return result;
        }

        /// <summary>
        /// Builds one total field per distinct (approach type ID, flag, caption) tuple that
        /// FilterEvaluator reports for pFilter. The name starts as NB_IAP, gains _OF_TYPE_{id} when
        /// the type ID has a value, and gains _WITH_FLAG_{flag} when the flag is not the empty
        /// string. Type 4 with flag "F" gives NB_IAP_OF_TYPE_4_WITH_FLAG_F; no type with an empty
        /// flag gives plain NB_IAP. An empty caption is shown as "(unspecified approach type)".
        /// </summary>
        public static List<DisplayFieldConfiguration> GetNbApproachesDisplayFieldConfigurations(Dallatix.Core.LogFilter.FilterNode pFilter)
        {
            List<DisplayFieldConfiguration> result = new List<DisplayFieldConfiguration>();
            foreach (var aTypeWithFlag in new Dallatix.Core.LogFilter.FilterEvaluator(pFilter).GetDistinctIapTypesWithFlags())
            {
                string summaryFieldName = "NB_IAP";
                string aCaption = string.Empty == aTypeWithFlag.Item3 ? "(unspecified approach type)" : aTypeWithFlag.Item3;

                if (aTypeWithFlag.Item1.HasValue)
                {
                    summaryFieldName = summaryFieldName + "_OF_TYPE_" + aTypeWithFlag.Item1.Value.ToString();
                }
                if (string.Empty != aTypeWithFlag.Item2)
                {
                    summaryFieldName = summaryFieldName + "_WITH_FLAG_" + aTypeWithFlag.Item2;
                }
                result.Add(new DisplayFieldConfiguration("POSINTEGER", summaryFieldName, "Approaches", aCaption, false));
            }
            return result;
        }

        /// <summary>
        /// Maps each accounting field name to the logged-time columns, any one of which makes that
        /// field available, and builds a new dictionary on every call. Each group is a union of
        /// column names: ACCT_D holds the ten names starting with D, ACCT_N the ten starting with
        /// N, and ACCT_ALL all twenty. Add throws on a repeated key, so each accounting name may
        /// appear only once.
        /// </summary>
        static Dictionary<string, string[]> GetACCT_FieldDefinitions()
        {
            Dictionary<string, string[]> result = new Dictionary<string, string[]>();
            result.Add("ACCT_ALL", new string[] {
                "DMECOPILOT", "DMEDUAL", "DMEINCOMMAND", "DMEP2", "DMEPICUS", "DSECOPILOT", "DSEDUAL", "DSEINCOMMAND", "DSEP2", "DSEPICUS", "NMECOPILOT", "NMEDUAL", "NMEINCOMMAND", "NMEP2", "NMEPICUS", "NSECOPILOT", "NSEDUAL", "NSEINCOMMAND", "NSEP2", "NSEPICUS"
            });
            result.Add("ACCT_D", new string[] {
                "DMECOPILOT", "DMEDUAL", "DMEINCOMMAND", "DMEP2", "DMEPICUS", "DSECOPILOT", "DSEDUAL", "DSEINCOMMAND", "DSEP2", "DSEPICUS"
            });
            result.Add("ACCT_N", new string[] {
                "NMECOPILOT", "NMEDUAL", "NMEINCOMMAND", "NMEP2", "NMEPICUS", "NSECOPILOT", "NSEDUAL", "NSEINCOMMAND", "NSEP2", "NSEPICUS"
            });
            result.Add("ACCT_SE", new string[] {
                "DSECOPILOT", "DSEDUAL", "DSEINCOMMAND", "DSEP2", "DSEPICUS", "NSECOPILOT", "NSEDUAL", "NSEINCOMMAND", "NSEP2", "NSEPICUS"
            });
            result.Add("ACCT_ME", new string[] {
                "DMECOPILOT", "DMEDUAL", "DMEINCOMMAND", "DMEP2", "DMEPICUS", "NMECOPILOT", "NMEDUAL", "NMEINCOMMAND", "NMEP2", "NMEPICUS"
            });
            result.Add("ACCT_COPILOT", new string[] {
                "DMECOPILOT", "DSECOPILOT", "NMECOPILOT", "NSECOPILOT"
            });
            result.Add("ACCT_DCOPILOT", new string[] {
                "DMECOPILOT", "DSECOPILOT"
            });
            result.Add("ACCT_NCOPILOT", new string[] {
                "NMECOPILOT", "NSECOPILOT"
            });
            result.Add("ACCT_SECOPILOT", new string[] {
                "DSECOPILOT", "NSECOPILOT"
            });
            result.Add("ACCT_MECOPILOT", new string[] {
                "DMECOPILOT", "NMECOPILOT"
            });
            result.Add("ACCT_DUAL", new string[] {
                "DMEDUAL", "DSEDUAL", "NMEDUAL", "NSEDUAL"
            });
            result.Add("ACCT_DDUAL", new string[] {
                "DMEDUAL", "DSEDUAL"
            });
            result.Add("ACCT_NDUAL", new string[] {
                "NMEDUAL", "NSEDUAL"
            });
            result.Add("ACCT_SEDUAL", new string[] {
                "DSEDUAL", "NSEDUAL"
            });
            result.Add("ACCT_MEDUAL", new string[] {
                "DMEDUAL", "NMEDUAL"
            });
            result.Add("ACCT_INCOMMAND", new string[] {
                "DMEINCOMMAND", "DSEINCOMMAND", "NMEINCOMMAND", "NSEINCOMMAND"
            });
            result.Add("ACCT_DINCOMMAND", new string[] {
                "DMEINCOMMAND", "DSEINCOMMAND"
            });
            result.Add("ACCT_NINCOMMAND", new string[] {
                "NMEINCOMMAND", "NSEINCOMMAND"
            });
            result.Add("ACCT_SEINCOMMAND", new string[] {
                "DSEINCOMMAND", "NSEINCOMMAND"
            });
            result.Add("ACCT_MEINCOMMAND", new string[] {
                "DMEINCOMMAND", "NMEINCOMMAND"
            });
            result.Add("ACCT_P2", new string[] {
                "DMEP2", "DSEP2", "NMEP2", "NSEP2"
            });
            result.Add("ACCT_DP2", new string[] {
                "DMEP2", "DSEP2"
            });
            result.Add("ACCT_NP2", new string[] {
                "NMEP2", "NSEP2"
            });
            result.Add("ACCT_SEP2", new string[] {
                "DSEP2", "NSEP2"
            });
            result.Add("ACCT_MEP2", new string[] {
                "DMEP2", "NMEP2"
            });
            result.Add("ACCT_PICUS", new string[] {
                "DMEPICUS", "DSEPICUS", "NMEPICUS", "NSEPICUS"
            });
            result.Add("ACCT_DPICUS", new string[] {
                "DMEPICUS", "DSEPICUS"
            });
            result.Add("ACCT_NPICUS", new string[] {
                "NMEPICUS", "NSEPICUS"
            });
            result.Add("ACCT_SEPICUS", new string[] {
                "DSEPICUS", "NSEPICUS"
            });
            result.Add("ACCT_MEPICUS", new string[] {
                "DMEPICUS", "NMEPICUS"
            });
            // The "or" groups join two roles under the same prefix, e.g. DSEDUAL with DSEP2;
            // ACCT_COPILOTorP2 joins them across all four prefixes.
            result.Add("ACCT_DSEDUALorP2", new string[] {
                "DSEDUAL", "DSEP2"
            });
            result.Add("ACCT_NSEDUALorP2", new string[] {
                "NSEDUAL", "NSEP2"
            });
            result.Add("ACCT_DMEDUALorP2", new string[] {
                "DMEDUAL", "DMEP2"
            });
            result.Add("ACCT_NMEDUALorP2", new string[] {
                "NMEDUAL", "NMEP2"
            });
            result.Add("ACCT_COPILOTorP2", new string[] {
                "DMECOPILOT", "DMEP2", "DSECOPILOT", "DSEP2", "NMECOPILOT", "NMEP2", "NSECOPILOT", "NSEP2"
            });
            result.Add("ACCT_DCOPILOTorP2", new string[] {
                "DMECOPILOT", "DMEP2", "DSECOPILOT", "DSEP2"
            });
            result.Add("ACCT_NCOPILOTorP2", new string[] {
                "NMECOPILOT", "NMEP2", "NSECOPILOT", "NSEP2"
            });
            result.Add("ACCT_DINCOMMANDorP1", new string[] {
                "DMEINCOMMAND", "DMEPICUS", "DSEINCOMMAND", "DSEPICUS"
            });
            result.Add("ACCT_NINCOMMANDorP1", new string[] {
                "NMEINCOMMAND", "NMEPICUS", "NSEINCOMMAND", "NSEPICUS"
            });
            return result;
        }

        /// <summary>
        /// An ID for which ReadSafe returns null is ignored; otherwise only RecordType changes
        /// before the save.
        /// </summary>
        public static void LogSheduledFlight(int pFlightId)
        {
            Flight flight = Flight.ReadSafe(pFlightId);
            if (flight != null)
            {
                flight.RecordType = RecordTypeHelper.FlightLogged;
                flight.Save();
            }
        }

        public static void LogAllScheduledFlights()
        {
            // Each scheduled flight is read again by ID and saved on its own, so every flight
            // costs one read and one save.
            foreach (Flight flight in FlightsByRecordType(RecordTypeHelper.FlightScheduled))
            {
                LogSheduledFlight(flight.ID);
            }
        }

        /// <summary>
        /// Reads the companion column named pFieldName plus "_DATEOFFSET", so "X" reads
        /// "X_DATEOFFSET". A null value or text that does not parse as an integer gives 0.
        /// </summary>
        public int GetDateOffsetForFieldName(string pFieldName)
        {
            string fieldName = pFieldName + ("_DATEOFFSET");
            string dateOffsetString = this.GetField(fieldName)?.ToString() ?? "";
            int result = 0;
            int.TryParse(dateOffsetString, out result);
            return result;
        }

        public void SetDateOffsetForFieldName(string pFieldName, int dateOffset)
        {
            // Values outside -1 to 1 are silently ignored and leave the stored offset unchanged;
            // for example, 2 does nothing.
            if (dateOffset >= -1 && dateOffset <= 1)
            {
                string fieldName = pFieldName + ("_DATEOFFSET");
                this.SetField(fieldName, dateOffset); // note: we cannot set this to an arbitrary value because ot the way CoolStorage maps columns to data types
            }
        }
    }

#pragma warning restore
}
