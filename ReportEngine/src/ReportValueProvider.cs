/*
 * Turns a flight's data row into the values of report columns, where each column is either read
 * from the row or computed from other fields. On construction it scans its own non-public instance
 * methods for a Calculates attribute and groups them by the column they produce. For every
 * configured report column it binds the most preferred method whose requirements
 * IsSatisfyRequirements accepts against the available input names; columns with no calculation
 * method get the generic lookup GetReportFieldValue. GetValue then only finds the bound function
 * and runs it on the row. Names, people, airports, aircraft characteristics and flight details
 * come from the logbook value provider, and lazily built name lists choose which inputs a sum or
 * maximum reads.
 */
using ReportEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ReportEngine
{
    public class ReportValueProvider
    {
        /// <summary>
        /// Upper-case input field names that the bound calculations or the report columns
        /// themselves need. Only names also found among the available input names are kept, and the
        /// set collapses duplicates.
        /// </summary>
        HashSet<string> requiredFields;
        /// <summary>
        /// Each read returns a new array, so callers cannot change the set through it. Its order
        /// follows the set's enumeration and should not be relied on.
        /// </summary>
        public string[] RequiredFields { get => requiredFields.ToArray(); }

        /// <summary>
        /// Supplies the report columns, available inputs, comment options, time formatting and the
        /// duration and start/finish source settings that the calculations read.
        /// </summary>
        ProviderConfiguration providerConfiguration;
        /// <summary>
        /// Every lookup by record id (people, airports, aircraft, flights, duty periods, field
        /// types) goes through this wrapped provider, never through the provider passed to the
        /// constructor.
        /// </summary>
        ILogbookValueProvider logbookValueProvider;

        /// <summary>
        /// Report column names to resolve. A column with calculation methods gets a table entry
        /// only when one of them can run; a column with no calculation method always gets the
        /// generic lookup.
        /// </summary>
        HashSet<string> reportFieldNames;
        /// <summary>
        /// Passed unchanged to GetCommentsRemarks when the ETCTEXT column is built; nothing else
        /// here reads it.
        /// </summary>
        HashSet<string> commentFieldTypes;
        /// <summary>
        /// Also passed only to GetCommentsRemarks for ETCTEXT.
        /// </summary>
        bool showCommentTypeLabel;


        /// <summary>
        /// Input field names the data rows may carry. Every calculation's requirements are checked
        /// against it, and every lazy name list below is a subset of it.
        /// </summary>
        HashSet<string> availableInputFieldNames;
        /// <summary>
        /// Maps each resolved report column to the function that builds its value from a row.
        /// GetValue and GetCalculatedFieldValue read only this table, so a column without an entry
        /// yields null.
        /// </summary>
        Dictionary<string, Func<Dictionary<string, object>, object>> fieldValueCalculationFunction;

        /// <summary>
        /// The configuration fields must be set before ResolveCalculationMethods runs, because it
        /// checks requirements against availableInputFieldNames and walks reportFieldNames. Report
        /// columns that are themselves input names become required first; then each bound
        /// calculation adds its own dependencies.
        /// </summary>
        public ReportValueProvider(ProviderConfiguration providerConfiguration, ILogbookValueProvider logbookValueProvider)
        {
            // Every later lookup uses this CachedLogbookValueProvider wrapper around the given
            // provider.
            this.logbookValueProvider = new CachedLogbookValueProvider(logbookValueProvider);
            this.providerConfiguration = providerConfiguration;
            // The table and the required set start empty and are filled only by the last two calls
            // of the constructor.
            fieldValueCalculationFunction = new Dictionary<string, Func<Dictionary<string, object>, object>>();
            requiredFields = new HashSet<string>();

            // These input names are held per instance, so each provider builds its name lists
            // from its own configuration.
            availableInputFieldNames = providerConfiguration.AvailableInputFieldNames;
            // Resetting the lazy lists makes them build from this configuration's input names.
            availableDseDmeNseNmeInputFieldNames = null;
            availableNightInputFieldNames = null;
            availableIFRInputFieldNames = null;
            reportFieldNames = providerConfiguration.ReportFieldNames;
            commentFieldTypes = providerConfiguration.CommentFieldTypes;
            showCommentTypeLabel = providerConfiguration.ShowCommentTypeLabel;

            // A report column that is also an input name is needed as it stands, e.g. a configured
            // NIGHTTIME column that rows carry. Names not among the inputs are dropped by
            // AddRequiredField.
            AddRequiredField(reportFieldNames);

            ResolveCalculationMethods();
        }

        /// <summary>
        /// Builds the column-to-function table once; after construction the set of calculable
        /// columns and the method chosen for each never change.
        /// </summary>
        void ResolveCalculationMethods()
        {
            // Reflection collects non-public instance methods of the runtime type that carry a
            // Calculates attribute. A method without OrderOfPreference gets int.MaxValue and so
            // sorts last. Grouping by calculated name and sorting each group puts, for NIGHTTIME,
            // GetNightTime_1 (1) ahead of GetNightTime_2 (2). A method that is chosen must take
            // one row dictionary and return object, or CreateDelegate throws during construction.
            var methodsForCalculation =
                GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Select(m => new
                {
                    Method = m,
                    CalculatesAttribute = (CalculatesAttribute)m.GetCustomAttributes(typeof(CalculatesAttribute), false).FirstOrDefault(),
                    OrderOfPreferenceAttribute = (OrderOfPreferenceAttribute)m.GetCustomAttributes(typeof(OrderOfPreferenceAttribute), false).FirstOrDefault(),
                    DependsOnAttribute = (DependsOnAttribute)m.GetCustomAttributes(typeof(DependsOnAttribute), false).FirstOrDefault(),
                    DependsOnAnyOfAttribute = (DependsOnAnyOfAttribute)m.GetCustomAttributes(typeof(DependsOnAnyOfAttribute), false).FirstOrDefault()
                })
                .Where(x => x.CalculatesAttribute != null)
                .Select(x => new CalculationMethodEntry(x.CalculatesAttribute.ValueName, x.DependsOnAttribute?.FieldNames, x.DependsOnAnyOfAttribute?.FieldNames, x.Method, x?.OrderOfPreferenceAttribute?.OrderNumber ?? int.MaxValue))
                .ToArray()
                .GroupBy(c => c.Calculates)
                .ToDictionary(k => k.Key, v => v.OrderBy(x => x.OrderOfPreference));

            // The grouped dictionary uses the default case-sensitive string comparison, so a
            // report column matches calculations only when spelled exactly like their Calculates
            // name.
            foreach (var reportFieldName in reportFieldNames)
            {
                if (methodsForCalculation.ContainsKey(reportFieldName))
                {
                    // Candidates are tried in preference order and the first accepted one wins;
                    // later ones are never looked at. If no candidate is accepted the column gets
                    // no entry, and GetValue returns null for it on every row. The choice is per
                    // configuration, not per row.
                    foreach (var calculationEntry in methodsForCalculation[reportFieldName])
                    {
                        if (calculationEntry.IsSatisfyRequirements(availableInputFieldNames))
                        {
                            // Only the winning candidate's dependency names become required
                            // fields; rejected candidates add nothing.
                            AddRequiredField(calculationEntry.DependsOnAllFieldNames);
                            AddRequiredField(calculationEntry.DependsOnAnyOfFieldNames);
                            // The delegate is bound to this instance, so the private method can
                            // read the provider's configuration and lookup state whenever the
                            // table entry is invoked.
                            var function = Delegate.CreateDelegate(typeof(Func<Dictionary<string, object>, object>), this, calculationEntry.CalculationFunction);
                            fieldValueCalculationFunction[reportFieldName] = (Func<Dictionary<string, object>, object>)function;
                            break;
                        }
                    }
                }
                else
                {
                    // Columns with no calculation method at all fall back to the generic lookup.
                    // The lambda captures this iteration's reportFieldName, so each entry reads
                    // its own column.
                    fieldValueCalculationFunction[reportFieldName] = (dataRow) => GetReportFieldValue(dataRow, reportFieldName);
                }
            }
        }




        /// <summary>
        /// Returns null both for columns that were never resolved and for columns whose function
        /// yields null, so a caller cannot tell the two apart. fieldName must not be null, since it
        /// is upper-cased before the lookup.
        /// </summary>
        public object GetValue(Dictionary<string, object> dataRow, string fieldName)
        {
            // Table keys are the configured report names as given, so after upper-casing,
            // 'nighttime' finds the column only if it was configured as NIGHTTIME.
            fieldName = fieldName.ToUpperInvariant();

            if (!fieldValueCalculationFunction.ContainsKey(fieldName))
                return null;

            return fieldValueCalculationFunction[fieldName].Invoke(dataRow);
        }

        /// <summary>
        /// Normalises one name: null, empty or whitespace-only is ignored, otherwise it is trimmed
        /// and upper-cased, so ' acreg ' becomes ACREG, and it is kept only when that form is an
        /// available input name.
        /// </summary>
        private void AddRequiredField(string fieldName)
        {
            fieldName = (fieldName ?? string.Empty).Trim().ToUpperInvariant();

            if (fieldName == string.Empty)
                return;

            if(!availableInputFieldNames.Contains(fieldName))
                return;

            requiredFields.Add(fieldName);
        }

        /// <summary>
        /// A null list adds nothing; otherwise each name goes through the single-name overload with
        /// the same trimming and filtering.
        /// </summary>
        private void AddRequiredField(IEnumerable<string> fieldNames)
        {
            if (fieldNames == null)
                return;

            foreach (var fieldName in fieldNames)
            {
                AddRequiredField(fieldName);
            }
        }


        #region NAMEOFPIC

        /// <summary>
        /// First choice for NAMEOFPIC turns the person id stored in NAMEOFPIC into a display name;
        /// a row without that id gives an empty string.
        /// </summary>
        [DependsOn("NAMEOFPIC")]
        [Calculates("NAMEOFPIC")]
        [OrderOfPreference(1)]
        object GetNameOfPIC_1(Dictionary<string, object> dataRow)
        {
            var result = GetPersonDisplayName(dataRow, "NAMEOFPIC");
            return result;
        }

        /// <summary>
        /// Fallback that reads the person id from FAACREW___A, used only when the first choice's
        /// requirements are not met.
        /// </summary>
        [DependsOn("FAACREW___A")]
        [Calculates("NAMEOFPIC")]
        [OrderOfPreference(2)]
        object GetNameOfPIC_2(Dictionary<string, object> dataRow)
        {
            var result = GetPersonDisplayName(dataRow, "FAACREW___A");
            return result;
        }

        #endregion


        #region NAMEOFSIC

        /// <summary>
        /// NAMEOFSIC is read from the person id in NAMEOFP2, with an empty string when the row has
        /// no id.
        /// </summary>
        [DependsOn("NAMEOFP2")]
        [Calculates("NAMEOFSIC")]
        [OrderOfPreference(1)]
        object GetNameOfSIC_1(Dictionary<string, object> dataRow)
        {
            var result = GetPersonDisplayName(dataRow, "NAMEOFP2");
            return result;
        }

        /// <summary>
        /// Fallback for NAMEOFSIC from the person id in FAACREW___B.
        /// </summary>
        [DependsOn("FAACREW___B")]
        [Calculates("NAMEOFSIC")]
        [OrderOfPreference(2)]
        object GetNameOfSIC_2(Dictionary<string, object> dataRow)
        {
            var result = GetPersonDisplayName(dataRow, "FAACREW___B");
            return result;
        }

        #endregion




        #region SINGLEPILOTSETIME

        /// <summary>
        /// single pilot flying single engine time
        /// </summary>
        [DependsOn("TOTALFLIGHTTIME", "ACREG")]
        [Calculates("SINGLEPILOTSETIME")]
        [OrderOfPreference(1)]
        object GetSinglePilotSingleEngineTime_1(Dictionary<string, object> dataRow)
        {
            // Gives the row's whole TOTALFLIGHTTIME when the aircraft has ISSINGLE_ENGINE,
            // otherwise 0: a 1.5-hour flight in a single-engine aircraft gives 1.5, and the same
            // flight in an aircraft without that characteristic gives 0.
            var result = GetFlightTimeForAircraftCharacteristic(dataRow, "ISSINGLE_ENGINE");
            return result;
        }

        #endregion


        #region SINGLEPILOTMETIME

        /// <summary>
        /// single pilot flying multi engine time
        /// </summary>
        [DependsOn("TOTALFLIGHTTIME", "ACREG")]
        [Calculates("SINGLEPILOTMETIME")]
        [OrderOfPreference(1)]
        object GetSinglePilotMultiEngineTime_1(Dictionary<string, object> dataRow)
        {
            // The same split keyed on ISMULTI_ENGINE. A row without ACREG gives 0 because no
            // characteristic can be found.
            var result = GetFlightTimeForAircraftCharacteristic(dataRow, "ISMULTI_ENGINE");
            return result;
        }

        #endregion


        #region MULTIPILOTTIME

        /// <summary>
        /// Credits the full flight time only to aircraft with ISMULTICREW. This test is separate
        /// from the engine tests, so one flight can count in this column and in an engine column at
        /// once.
        /// </summary>
        [DependsOn("TOTALFLIGHTTIME", "ACREG")]
        [Calculates("MULTIPILOTTIME")]
        [OrderOfPreference(1)]
        object GetMultiPilotTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetFlightTimeForAircraftCharacteristic(dataRow, "ISMULTICREW");
            return result;
        }

        #endregion


        #region NIGHTTIME

        /// <summary>
        /// Preferred NIGHTTIME source is the row's own value, returned without conversion and
        /// possibly null.
        /// </summary>
        [DependsOn("NIGHTTIME")]
        [Calculates("NIGHTTIME")]
        [OrderOfPreference(1)]
        object GetNightTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "NIGHTTIME");
            return result;
        }

        /// <summary>
        /// Fallback that sums night inputs. The names summed come from
        /// AvailableNightInputFieldNames, not from this attribute's list, so the two lists need not
        /// match. Two such inputs of 0.8 and 0.4 give 1.2; inputs the row lacks add 0.
        /// </summary>
        [DependsOnAnyOf(new[] { "NMECOPILOT", "NMEDUAL", "NMEINCOMMAND", "NMEP2", "NMEPICUS",
                                "NSECOPILOT", "NSEDUAL", "NSEINCOMMAND", "NSEP2", "NSEPICUS" })]
        [Calculates("NIGHTTIME")]
        [OrderOfPreference(2)]
        object GetNightTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableNightInputFieldNames);
            return result;
        }

        #endregion


        #region DAYTIME

        /// <summary>
        /// Day time is total flight time less night time, floored at 0: total 2.0 and night 0.5
        /// give 1.5, total 1.0 and night 1.2 give 0. Night comes from the NIGHTTIME column's own
        /// function, so when NIGHTTIME is not a resolved report column it counts as 0 and day time
        /// equals the total.
        /// </summary>
        [DependsOn("TOTALFLIGHTTIME")]
        [Calculates("DAYTIME")]
        [OrderOfPreference(1)]
        object GetDayTime_1(Dictionary<string, object> dataRow)
        {
            var night = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "NIGHTTIME") ?? 0);
            // A row without TOTALFLIGHTTIME converts to 0, which with any positive night value
            // takes the early return of 0.
            var total = Convert.ToDouble(GetDirectFieldValue(dataRow, "TOTALFLIGHTTIME"));

            if (total < night)
                return 0;

            var day = total - night;
            return day;
        }

        #endregion


        #region PICTIME

        /// <summary>
        /// Preferred PIC time is FAATPF___A, returned as stored.
        /// </summary>
        [DependsOn("FAATPF___A")]
        [Calculates("PICTIME")]
        [OrderOfPreference(1)]
        object GetPICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "FAATPF___A");
            return result;
        }

        /// <summary>
        /// Fallback adds every available characteristic-related input ending in INCOMMAND, day and
        /// night, single and multi engine alike; e.g. 1.0 day plus 0.3 night gives 1.3.
        /// </summary>
        [DependsOnAnyOf(new[] { "DMEINCOMMAND", "DSEINCOMMAND", "NMEINCOMMAND", "NSEINCOMMAND" })]
        [Calculates("PICTIME")]
        [OrderOfPreference(2)]
        object GetPICTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailablePicInputFieldNames);
            return result;
        }

        #endregion


        #region DPICTIME

        /// <summary>
        /// Day PIC as the sum of the available INCOMMAND inputs whose names begin with D.
        /// </summary>
        [DependsOnAnyOf(new[] { "DMEINCOMMAND", "DSEINCOMMAND" })]
        [Calculates("DPICTIME")]
        [OrderOfPreference(1)]
        object GetDayPICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableDayPicInputFieldNames);
            return result;
        }

        /// <summary>
        /// Fallback splits FAATPF___A into day and night with GetDayNightParts and keeps the day
        /// part: total 2.0, night 0.5 and PIC 1.8 give 1.5.
        /// </summary>
        [DependsOn("FAATPF___A", "NIGHTTIME", "TOTALFLIGHTTIME")]
        [Calculates("DPICTIME")]
        [OrderOfPreference(2)]
        object GetDayPICTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetDayNightParts(dataRow, "FAATPF___A").day;
            return result;
        }

        #endregion


        #region NPICTIME

        /// <summary>
        /// Night PIC as the sum of the available INCOMMAND inputs whose names begin with N.
        /// </summary>
        [DependsOnAnyOf(new[] { "NMEINCOMMAND", "NSEINCOMMAND" })]
        [Calculates("NPICTIME")]
        [OrderOfPreference(1)]
        object GetNightPICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableNightPicInputFieldNames);
            return result;
        }

        /// <summary>
        /// Keeps the night part of the same split: total 2.0, night 0.5 and PIC 1.8 give 0.3.
        /// </summary>
        [DependsOn("FAATPF___A", "NIGHTTIME", "TOTALFLIGHTTIME")]
        [Calculates("NPICTIME")]
        [OrderOfPreference(2)]
        object GetNightPICTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetDayNightParts(dataRow, "FAATPF___A").night;
            return result;
        }

        #endregion


        #region DSEPICTIME

        /// <summary>
        /// Preferred DSEPICTIME is DSEINCOMMAND, returned as stored.
        /// </summary>
        [DependsOn("DSEINCOMMAND")]
        [Calculates("DSEPICTIME")]
        [OrderOfPreference(1)]
        object GetDaySingleEnginePICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "DSEINCOMMAND");
            return result;
        }

        /// <summary>
        /// Fallback gives 0 unless the aircraft has ISSINGLE_ENGINE, otherwise the day part of
        /// FAATPF___A. ACREG is listed as a dependency because HasCharacteristic needs the aircraft
        /// id.
        /// </summary>
        [DependsOn("FAATPF___A", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("DSEPICTIME")]
        [OrderOfPreference(2)]
        object GetDaySingleEnginePICTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISSINGLE_ENGINE"))
                return 0;

            var day = GetDayNightParts(dataRow, "FAATPF___A").day;
            return day;
        }

        #endregion


        #region NSEPICTIME

        /// <summary>
        /// Preferred NSEPICTIME is NSEINCOMMAND, returned as stored.
        /// </summary>
        [DependsOn("NSEINCOMMAND")]
        [Calculates("NSEPICTIME")]
        [OrderOfPreference(1)]
        object GetNightSingleEnginePICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "NSEINCOMMAND");
            return result;
        }

        /// <summary>
        /// Fallback gives the night part of FAATPF___A for single-engine aircraft and 0 for any
        /// other aircraft or a row without ACREG.
        /// </summary>
        [DependsOn("FAATPF___A", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("NSEPICTIME")]
        [OrderOfPreference(2)]
        object GetNightSingleEnginePICTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISSINGLE_ENGINE"))
                return 0;

            var night = GetDayNightParts(dataRow, "FAATPF___A").night;
            return night;
        }

        #endregion


        #region DMEPICTIME

        /// <summary>
        /// Preferred DMEPICTIME is DMEINCOMMAND, returned as stored.
        /// </summary>
        [DependsOn("DMEINCOMMAND")]
        [Calculates("DMEPICTIME")]
        [OrderOfPreference(1)]
        object GetDayMultiEnginePICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "DMEINCOMMAND");
            return result;
        }

        /// <summary>
        /// Fallback gives the day part of FAATPF___A only when the aircraft has ISMULTI_ENGINE.
        /// </summary>
        [DependsOn("FAATPF___A", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("DMEPICTIME")]
        [OrderOfPreference(2)]
        object GetDayMultiEnginePICTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISMULTI_ENGINE"))
                return 0;

            var day = GetDayNightParts(dataRow, "FAATPF___A").day;
            return day;
        }

        #endregion


        #region NMEPICTIME

        /// <summary>
        /// Preferred NMEPICTIME is NMEINCOMMAND, returned as stored.
        /// </summary>
        [DependsOn("NMEINCOMMAND")]
        [Calculates("NMEPICTIME")]
        [OrderOfPreference(1)]
        object GetNightMultiEnginePICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "NMEINCOMMAND");
            return result;
        }

        /// <summary>
        /// Fallback gives the night part of FAATPF___A only for aircraft with ISMULTI_ENGINE.
        /// </summary>
        [DependsOn("FAATPF___A", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("NMEPICTIME")]
        [OrderOfPreference(2)]
        object GetNightMultiEnginePICTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISMULTI_ENGINE"))
                return 0;

            var night = GetDayNightParts(dataRow, "FAATPF___A").night;
            return night;
        }

        #endregion


        #region SICTIME

        /// <summary>
        /// Preferred SICTIME is FAATPF___B, returned as stored.
        /// </summary>
        [DependsOn("FAATPF___B")]
        [Calculates("SICTIME")]
        [OrderOfPreference(1)]
        object GetSICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "FAATPF___B");
            return result;
        }

        /// <summary>
        /// Fallback adds the available characteristic-related inputs ending in COPILOT or P2. Day
        /// P2 inputs such as DMEP2 are summed too when they are in that list, although this
        /// attribute names only the night P2 fields.
        /// </summary>
        [DependsOnAnyOf(new[] { "DMECOPILOT", "DSECOPILOT", "NMECOPILOT", "NSECOPILOT", "NMEP2", "NSEP2" })]
        [Calculates("SICTIME")]
        [OrderOfPreference(2)]
        object GetSICTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableSicInputFieldNames);
            return result;
        }

        #endregion


        #region DSICTIME

        /// <summary>
        /// Day SIC as the sum of available COPILOT and P2 inputs whose names begin with D.
        /// </summary>
        [DependsOnAnyOf(new[] { "DMECOPILOT", "DSECOPILOT" })]
        [Calculates("DSICTIME")]
        [OrderOfPreference(1)]
        object GetDaySICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableDaySicInputFieldNames);
            return result;
        }

        /// <summary>
        /// Fallback keeps the day part of FAATPF___B from GetDayNightParts.
        /// </summary>
        [DependsOn("FAATPF___B", "NIGHTTIME", "TOTALFLIGHTTIME")]
        [Calculates("DSICTIME")]
        [OrderOfPreference(2)]
        object GetDaySICTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetDayNightParts(dataRow, "FAATPF___B").day;
            return result;
        }

        #endregion


        #region NSICTIME

        /// <summary>
        /// Night SIC as the sum of available COPILOT and P2 inputs whose names begin with N.
        /// </summary>
        [DependsOnAnyOf(new[] { "NMECOPILOT", "NSECOPILOT", "NMEP2", "NSEP2" })]
        [Calculates("NSICTIME")]
        [OrderOfPreference(1)]
        object GetNightSICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableNightSicInputFieldNames);
            return result;
        }

        /// <summary>
        /// Fallback keeps the night part of FAATPF___B.
        /// </summary>
        [DependsOn("FAATPF___B", "NIGHTTIME", "TOTALFLIGHTTIME")]
        [Calculates("NSICTIME")]
        [OrderOfPreference(2)]
        object GetNightSICTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetDayNightParts(dataRow, "FAATPF___B").night;
            return result;
        }

        #endregion


        #region DSESICTIME

        /// <summary>
        /// Adds DSECOPILOT and DSEP2 when they are in the characteristic-related input list: 1.0
        /// and 0.5 give 1.5, and an input the row lacks adds 0.
        /// </summary>
        [DependsOnAnyOf(new[] { "DSECOPILOT", "DSEP2" })]
        [Calculates("DSESICTIME")]
        [OrderOfPreference(1)]
        object GetDaySingleEngineSICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableDaySingleEngineSicInputFieldNames);
            return result;
        }

        /// <summary>
        /// Fallback gives the day part of FAATPF___B for single-engine aircraft, else 0.
        /// </summary>
        [DependsOn("FAATPF___B", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("DSESICTIME")]
        [OrderOfPreference(2)]
        object GetDaySingleEngineSICTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISSINGLE_ENGINE"))
                return 0;

            var day = GetDayNightParts(dataRow, "FAATPF___B").day;
            return day;
        }

        #endregion


        #region NSESICTIME

        /// <summary>
        /// Adds NSECOPILOT and NSEP2 from the characteristic-related input list.
        /// </summary>
        [DependsOnAnyOf(new[] { "NSECOPILOT", "NSEP2" })]
        [Calculates("NSESICTIME")]
        [OrderOfPreference(1)]
        object GetNightSingleEngineSICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableNightSingleEngineSicInputFieldNames);
            return result;
        }

        /// <summary>
        /// Fallback gives the night part of FAATPF___B for single-engine aircraft, else 0.
        /// </summary>
        [DependsOn("FAATPF___B", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("NSESICTIME")]
        [OrderOfPreference(2)]
        object GetNightSingleEngineSICTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISSINGLE_ENGINE"))
                return 0;

            var night = GetDayNightParts(dataRow, "FAATPF___B").night;
            return night;
        }

        #endregion


        #region DMESICTIME

        /// <summary>
        /// Adds DMECOPILOT and DMEP2 from the characteristic-related input list.
        /// </summary>
        [DependsOnAnyOf(new[] { "DMECOPILOT", "DMEP2" })]
        [Calculates("DMESICTIME")]
        [OrderOfPreference(1)]
        object GetDayMultiEngineSICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableDayMultiEngineSicInputFieldNames);
            return result;
        }

        /// <summary>
        /// Fallback gives the day part of FAATPF___B for multi-engine aircraft, else 0.
        /// </summary>
        [DependsOn("FAATPF___B", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("DMESICTIME")]
        [OrderOfPreference(2)]
        object GetDayMultiEngineSICTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISMULTI_ENGINE"))
                return 0;

            var day = GetDayNightParts(dataRow, "FAATPF___B").day;
            return day;
        }

        #endregion


        #region NMESICTIME

        /// <summary>
        /// Adds NMECOPILOT and NMEP2 from the characteristic-related input list.
        /// </summary>
        [DependsOnAnyOf(new[] { "NMECOPILOT", "NMEP2" })]
        [Calculates("NMESICTIME")]
        [OrderOfPreference(1)]
        object GetNightMultiEngineSICTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableNightMultiEngineSicInputFieldNames);
            return result;
        }

        /// <summary>
        /// Fallback gives the night part of FAATPF___B for multi-engine aircraft, else 0.
        /// </summary>
        [DependsOn("FAATPF___B", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("NMESICTIME")]
        [OrderOfPreference(2)]
        object GetNightMultiEngineSICTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISMULTI_ENGINE"))
                return 0;

            var night = GetDayNightParts(dataRow, "FAATPF___B").night;
            return night;
        }

        #endregion



        #region DMEPICUSTIME

        /// <summary>
        /// The only source for DMEPICUSTIME. When its requirement check fails, the column has no
        /// function and always yields null.
        /// </summary>
        [DependsOn("DMEPICUS")]
        [Calculates("DMEPICUSTIME")]
        [OrderOfPreference(1)]
        object GetDayMultiEnginePICUSTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "DMEPICUS");
            return result;
        }

        #endregion


        #region NMEPICUSTIME

        /// <summary>
        /// The only source for NMEPICUSTIME, copied from NMEPICUS.
        /// </summary>
        [DependsOn("NMEPICUS")]
        [Calculates("NMEPICUSTIME")]
        [OrderOfPreference(1)]
        object GetNightMultiEnginePICUSTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "NMEPICUS");
            return result;
        }

        #endregion



        #region DSEPICPICUSTIME


        /// <summary>
        /// Returns a pair rather than a number: Item1 is DSEINCOMMAND and Item2 is DSEPICUS, each 0
        /// when the row lacks the key, e.g. (1.2, 0). Whatever renders this column must expect a
        /// Tuple&lt;double, double&gt;.
        /// </summary>
        [DependsOnAnyOf(new[] { "DSEINCOMMAND", "DSEPICUS" })]
        [Calculates("DSEPICPICUSTIME")]
        [OrderOfPreference(1)]
        object GetDaySingleEnginePICPICUSTime_1(Dictionary<string, object> dataRow)
        {
            // The ContainsKey test keeps an absent field at 0, and a present null also converts to
            // 0.
            double dpiccommand = 0;
            if (dataRow.ContainsKey("DSEINCOMMAND"))
                dpiccommand = Convert.ToDouble(GetDirectFieldValue(dataRow, "DSEINCOMMAND"));

            double dpicus = 0;
            if (dataRow.ContainsKey("DSEPICUS"))
                dpicus = Convert.ToDouble(GetDirectFieldValue(dataRow, "DSEPICUS"));


            var result = new Tuple<double, double>(dpiccommand, dpicus);
            return result;
        }

        #endregion


        #region DMEPICPICUSTIME

        /// <summary>
        /// Same pair layout for day multi engine: (DMEINCOMMAND, DMEPICUS), with absent keys as 0.
        /// </summary>
        [DependsOnAnyOf(new[] { "DMEINCOMMAND", "DMEPICUS" })]
        [Calculates("DMEPICPICUSTIME")]
        [OrderOfPreference(1)]
        object GetDayMultiEnginePICPICUSTime_1(Dictionary<string, object> dataRow)
        {
            double dpiccommand = 0;
            if (dataRow.ContainsKey("DMEINCOMMAND"))
                dpiccommand = Convert.ToDouble(GetDirectFieldValue(dataRow, "DMEINCOMMAND"));

            double dpicus = 0;
            if (dataRow.ContainsKey("DMEPICUS"))
                dpicus = Convert.ToDouble(GetDirectFieldValue(dataRow, "DMEPICUS"));


            var result = new Tuple<double, double>(dpiccommand, dpicus);
            return result;
        }
        #endregion




        #region NSEPICPICUSTIME


        /// <summary>
        /// Pair (NSEINCOMMAND, NSEPICUS) for night single engine, absent keys as 0.
        /// </summary>
        [DependsOnAnyOf(new[] { "NSEINCOMMAND", "NSEPICUS" })]
        [Calculates("NSEPICPICUSTIME")]
        [OrderOfPreference(1)]
        object GetNightSingleEnginePICPICUSTime_1(Dictionary<string, object> dataRow)
        {
            double dpiccommand = 0;
            if (dataRow.ContainsKey("NSEINCOMMAND"))
                dpiccommand = Convert.ToDouble(GetDirectFieldValue(dataRow, "NSEINCOMMAND"));

            double dpicus = 0;
            if (dataRow.ContainsKey("NSEPICUS"))
                dpicus = Convert.ToDouble(GetDirectFieldValue(dataRow, "NSEPICUS"));

            var result = new Tuple<double, double>(dpiccommand, dpicus);
            return result;
        }

        #endregion


        #region NMEPICPICUSTIME


        /// <summary>
        /// Pair (NMEINCOMMAND, NMEPICUS) for night multi engine, absent keys as 0.
        /// </summary>
        [DependsOnAnyOf(new[] { "NMEINCOMMAND", "NMEPICUS" })]
        [Calculates("NMEPICPICUSTIME")]
        [OrderOfPreference(1)]
        object GetNightMultiEnginePICPICUSTime_1(Dictionary<string, object> dataRow)
        {
            double dpiccommand = 0;
            if (dataRow.ContainsKey("NMEINCOMMAND"))
                dpiccommand = Convert.ToDouble(GetDirectFieldValue(dataRow, "NMEINCOMMAND"));

            double dpicus = 0;
            if (dataRow.ContainsKey("NMEPICUS"))
                dpicus = Convert.ToDouble(GetDirectFieldValue(dataRow, "NMEPICUS"));

            var result = new Tuple<double, double>(dpiccommand, dpicus);
            return result;
        }

        #endregion




        #region DUALTIME

        /// <summary>
        /// First choice sums the available characteristic-related inputs ending in DUAL, across day
        /// and night and both engine groups.
        /// </summary>
        [DependsOnAnyOf(new[] { "DMEDUAL", "DSEDUAL", "NMEDUAL", "NSEDUAL" })]
        [Calculates("DUALTIME")]
        [OrderOfPreference(1)]
        object GetDualTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableDualInputFieldNames);
            return result;
        }

        /// <summary>
        /// Second choice is FAATPF___F, returned as stored.
        /// </summary>
        [DependsOn("FAATPF___F")]
        [Calculates("DUALTIME")]
        [OrderOfPreference(2)]
        object GetDualTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "FAATPF___F");
            return result;
        }

        /// <summary>
        /// Last choice counts the whole flight as dual when BOOLSTUDENTFLYING is true: flag true
        /// with total 1.3 gives 1.3, flag false or null gives 0.
        /// </summary>
        [DependsOn("BOOLSTUDENTFLYING", "TOTALFLIGHTTIME")]
        [Calculates("DUALTIME")]
        [OrderOfPreference(3)]
        object GetDualTime_3(Dictionary<string, object> dataRow)
        {
            // A null flag is replaced by false before conversion, so a row without the flag has no
            // dual time.
            if (!Convert.ToBoolean(GetDirectFieldValue(dataRow, "BOOLSTUDENTFLYING") ?? false))
                return 0;

            var result = Convert.ToDouble(GetDirectFieldValue(dataRow, "TOTALFLIGHTTIME"));
            return result;
        }

        #endregion


        #region DDUALTIME

        /// <summary>
        /// Day dual as the sum of available DUAL inputs whose names begin with D.
        /// </summary>
        [DependsOnAnyOf(new[] { "DMEDUAL", "DSEDUAL" })]
        [Calculates("DDUALTIME")]
        [OrderOfPreference(1)]
        object GetDayDualTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableDayDualInputFieldNames);
            return result;
        }

        /// <summary>
        /// Fallback keeps the day part of FAATPF___F.
        /// </summary>
        [DependsOn("FAATPF___F", "NIGHTTIME", "TOTALFLIGHTTIME")]
        [Calculates("DDUALTIME")]
        [OrderOfPreference(2)]
        object GetDayDualTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetDayNightParts(dataRow, "FAATPF___F").day;
            return result;
        }

        #endregion


        #region NDUALTIME

        /// <summary>
        /// Night dual as the sum of available DUAL inputs whose names begin with N.
        /// </summary>
        [DependsOnAnyOf(new[] { "NMEDUAL", "NSEDUAL" })]
        [Calculates("NDUALTIME")]
        [OrderOfPreference(1)]
        object GetNightDualTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableNightDualInputFieldNames);
            return result;
        }

        /// <summary>
        /// Fallback keeps the night part of FAATPF___F.
        /// </summary>
        [DependsOn("FAATPF___F", "NIGHTTIME", "TOTALFLIGHTTIME")]
        [Calculates("NDUALTIME")]
        [OrderOfPreference(2)]
        object GetNightDualTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetDayNightParts(dataRow, "FAATPF___F").night;
            return result;
        }

        #endregion


        #region DSEDUALTIME

        /// <summary>
        /// Preferred DSEDUALTIME is DSEDUAL, returned as stored.
        /// </summary>
        [DependsOn("DSEDUAL")]
        [Calculates("DSEDUALTIME")]
        [OrderOfPreference(1)]
        object GetDaySingleEngineDualTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "DSEDUAL");
            return result;
        }

        /// <summary>
        /// Fallback gives the day part of FAATPF___F for single-engine aircraft, else 0.
        /// </summary>
        [DependsOn("FAATPF___F", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("DSEDUALTIME")]
        [OrderOfPreference(2)]
        object GetDaySingleEngineDualTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISSINGLE_ENGINE"))
                return 0;

            var day = GetDayNightParts(dataRow, "FAATPF___F").day;
            return day;
        }

        #endregion


        #region DSEDUALSICTIME

        /// <summary>
        /// DSEDUALSICTIME has three sources tried in order: DSEDUAL, then the day single-engine
        /// part of FAATPF___F, then DSECOPILOT. Exactly one is bound, so the values are never added
        /// together.
        /// </summary>
        [DependsOn("DSEDUAL")]
        [Calculates("DSEDUALSICTIME")]
        [OrderOfPreference(1)]
        object GetDaySingleEngineDualOrP2Time_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "DSEDUAL");
            return result;
        }

        /// <summary>
        /// Second choice works like the DSEDUALTIME fallback.
        /// </summary>
        [DependsOn("FAATPF___F", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("DSEDUALSICTIME")]
        [OrderOfPreference(2)]
        object GetDaySingleEngineDualOrP2Time_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISSINGLE_ENGINE"))
                return 0;

            var day = GetDayNightParts(dataRow, "FAATPF___F").day;
            return day;
        }


        /// <summary>
        /// Last resort when neither dual-based source can run, copying DSECOPILOT as stored.
        /// </summary>
        [DependsOn("DSECOPILOT")]
        [Calculates("DSEDUALSICTIME")]
        [OrderOfPreference(3)]
        object GetDaySingleEngineDualOrP2Time_3(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "DSECOPILOT");
            return result;
        }

        #endregion


        #region NSEDUALTIME

        /// <summary>
        /// Preferred NSEDUALTIME is NSEDUAL, returned as stored.
        /// </summary>
        [DependsOn("NSEDUAL")]
        [Calculates("NSEDUALTIME")]
        [OrderOfPreference(1)]
        object GetNightSingleEngineDualTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "NSEDUAL");
            return result;
        }

        /// <summary>
        /// Fallback gives the night part of FAATPF___F for single-engine aircraft, else 0.
        /// </summary>
        [DependsOn("FAATPF___F", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("NSEDUALTIME")]
        [OrderOfPreference(2)]
        object GetNightSingleEngineDualTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISSINGLE_ENGINE"))
                return 0;

            var night = GetDayNightParts(dataRow, "FAATPF___F").night;
            return night;
        }

        #endregion


        #region NSEDUALSICTIME

        /// <summary>
        /// Night counterpart of DSEDUALSICTIME, tried as NSEDUAL, then the night part of
        /// FAATPF___F, then NSECOPILOT.
        /// </summary>
        [DependsOn("NSEDUAL")]
        [Calculates("NSEDUALSICTIME")]
        [OrderOfPreference(1)]
        object GetNightSingleEngineDualOrP2Time_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "NSEDUAL");
            return result;
        }

        /// <summary>
        /// Second choice works like the NSEDUALTIME fallback.
        /// </summary>
        [DependsOn("FAATPF___F", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("NSEDUALSICTIME")]
        [OrderOfPreference(2)]
        object GetNightSingleEngineDualOrP2Time_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISSINGLE_ENGINE"))
                return 0;

            var night = GetDayNightParts(dataRow, "FAATPF___F").night;
            return night;
        }


        /// <summary>
        /// Bound only when both dual-based sources fail their requirement checks.
        /// </summary>
        [DependsOn("NSECOPILOT")]
        [Calculates("NSEDUALSICTIME")]
        [OrderOfPreference(3)]
        object GetNightSingleEngineDualOrP2Time_3(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "NSECOPILOT");
            return result;
        }

        #endregion


        #region DMEDUALTIME

        /// <summary>
        /// Preferred DMEDUALTIME is DMEDUAL, returned as stored.
        /// </summary>
        [DependsOn("DMEDUAL")]
        [Calculates("DMEDUALTIME")]
        [OrderOfPreference(1)]
        object GetDayMultiEngineDualTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "DMEDUAL");
            return result;
        }

        /// <summary>
        /// Fallback gives the day part of FAATPF___F for multi-engine aircraft, else 0.
        /// </summary>
        [DependsOn("FAATPF___F", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("DMEDUALTIME")]
        [OrderOfPreference(2)]
        object GetDayMultiEngineDualTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISMULTI_ENGINE"))
                return 0;

            var day = GetDayNightParts(dataRow, "FAATPF___F").day;
            return day;
        }

        #endregion


        #region NMEDUALTIME

        /// <summary>
        /// Preferred NMEDUALTIME is NMEDUAL, returned as stored.
        /// </summary>
        [DependsOn("NMEDUAL")]
        [Calculates("NMEDUALTIME")]
        [OrderOfPreference(1)]
        object GetNightMultiEngineDualTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "NMEDUAL");
            return result;
        }

        /// <summary>
        /// Fallback gives the night part of FAATPF___F for multi-engine aircraft, else 0.
        /// </summary>
        [DependsOn("FAATPF___F", "NIGHTTIME", "TOTALFLIGHTTIME", "ACREG")]
        [Calculates("NMEDUALTIME")]
        [OrderOfPreference(2)]
        object GetNightMultiEngineDualTime_2(Dictionary<string, object> dataRow)
        {
            if (!HasCharacteristic(dataRow, "ISMULTI_ENGINE"))
                return 0;

            var night = GetDayNightParts(dataRow, "FAATPF___F").night;
            return night;
        }

        #endregion

        #region IFRTIME

        /// <summary>
        /// Preferred IFRTIME is INSTRUMENTFLYING, returned as stored.
        /// </summary>
        [DependsOn("INSTRUMENTFLYING")]
        [Calculates("IFRTIME")]
        [OrderOfPreference(1)]
        object GetIFRTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "INSTRUMENTFLYING");
            return result;
        }

        /// <summary>
        /// Fallback adds ACTUALINSTRUMENT and SIMINSTRUMENT, whichever are available inputs: 0.7
        /// plus 0.5 gives 1.2.
        /// </summary>
        [DependsOnAnyOf(new[] { "ACTUALINSTRUMENT", "SIMINSTRUMENT" })]
        [Calculates("IFRTIME")]
        [OrderOfPreference(2)]
        object GetIFRTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetSumFlightTime(dataRow, AvailableIFRInputFieldNames);
            return result;
        }

        #endregion


        #region INSTRUCTORTIME

        /// <summary>
        /// INSTRUCTORTIME sources in order are INSTRUCTORFLYING, then FAATPF___D, then the whole
        /// flight when BOOLINSTRUCTORFLYING is true.
        /// </summary>
        [DependsOn("INSTRUCTORFLYING")]
        [Calculates("INSTRUCTORTIME")]
        [OrderOfPreference(1)]
        object GetInstructorTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "INSTRUCTORFLYING");
            return result;
        }

        [DependsOn("FAATPF___D")]
        [Calculates("INSTRUCTORTIME")]
        [OrderOfPreference(2)]
        object GetInstructorTime_2(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "FAATPF___D");
            return result;
        }

        [DependsOn("BOOLINSTRUCTORFLYING", "TOTALFLIGHTTIME")]
        [Calculates("INSTRUCTORTIME")]
        [OrderOfPreference(3)]
        object GetInstructorTime_3(Dictionary<string, object> dataRow)
        {
            // A false or null flag gives 0; a true flag with total 2.1 gives 2.1.
            if (!Convert.ToBoolean(GetDirectFieldValue(dataRow, "BOOLINSTRUCTORFLYING") ?? false))
                return 0;

            var result = Convert.ToDouble(GetDirectFieldValue(dataRow, "TOTALFLIGHTTIME"));
            return result;
        }

        #endregion


        #region SOLOTIME

        /// <summary>
        /// Preferred SOLOTIME is FAATPF___G, returned as stored.
        /// </summary>
        [DependsOn("FAATPF___G")]
        [Calculates("SOLOTIME")]
        [OrderOfPreference(1)]
        object GetSoloTime_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "FAATPF___G");
            return result;
        }

        /// <summary>
        /// Fallback counts the whole flight when BOOLFLYINGSOLO is true and gives 0 otherwise,
        /// including when the flag is null.
        /// </summary>
        [DependsOn("BOOLFLYINGSOLO", "TOTALFLIGHTTIME")]
        [Calculates("SOLOTIME")]
        [OrderOfPreference(2)]
        object GetSoloTime_2(Dictionary<string, object> dataRow)
        {
            if (!Convert.ToBoolean(GetDirectFieldValue(dataRow, "BOOLFLYINGSOLO") ?? false))
                return 0;

            var result = Convert.ToDouble(GetDirectFieldValue(dataRow, "TOTALFLIGHTTIME"));
            return result;
        }

        #endregion


        #region DEPARTURETIME

        /// <summary>
        /// Chooses between DEPARTURETIME and BLOCKTIMEOFF as StartFinishTimeSource dictates. A
        /// field the row lacks becomes an empty string, so PreferBlock without BLOCKTIMEOFF falls
        /// back to DEPARTURETIME.
        /// </summary>
        [DependsOnAnyOf(new[] { "DEPARTURETIME", "BLOCKTIMEOFF" })]
        [Calculates("DEPARTURETIME")]
        [OrderOfPreference(1)]
        object GetDepartureTime_1(Dictionary<string, object> dataRow)
        {
            string flightTime = string.Empty;
            if (dataRow.ContainsKey("DEPARTURETIME"))
                flightTime = Convert.ToString(GetDirectFieldValue(dataRow, "DEPARTURETIME"));

            string blockTime = string.Empty;
            if (dataRow.ContainsKey("BLOCKTIMEOFF"))
                blockTime = Convert.ToString(GetDirectFieldValue(dataRow, "BLOCKTIMEOFF"));

            var result = GetStartFinishTime(flightTime, blockTime);
            return result;
        }

        #endregion


        #region ARRIVALTIME

        /// <summary>
        /// The same choice for arrival, between ARRIVALTIME and BLOCKTIMEON.
        /// </summary>
        [DependsOnAnyOf(new[] { "ARRIVALTIME", "BLOCKTIMEON" })]
        [Calculates("ARRIVALTIME")]
        [OrderOfPreference(1)]
        object GetArrivalTime_1(Dictionary<string, object> dataRow)
        {
            string flightTime = string.Empty; ;
            if (dataRow.ContainsKey("ARRIVALTIME"))
                flightTime = Convert.ToString(GetDirectFieldValue(dataRow, "ARRIVALTIME"));

            string blockTime = string.Empty;
            if (dataRow.ContainsKey("BLOCKTIMEON"))
                blockTime = Convert.ToString(GetDirectFieldValue(dataRow, "BLOCKTIMEON"));

            var result = GetStartFinishTime(flightTime, blockTime);
            return result;
        }

        #endregion


        #region SIMULATORDATE

        /// <summary>
        /// Shows the flight date only on rows whose SIMULATORTIME is above 0; a null, zero or
        /// negative simulator time gives null.
        /// </summary>
        [DependsOn("SIMULATORTIME", "FLIGHTDATE")]
        [Calculates("SIMULATORDATE")]
        [OrderOfPreference(1)]
        object GetSimulatorDate_1(Dictionary<string, object> dataRow)
        {
            var simulatorTime = GetDirectFieldValue(dataRow, "SIMULATORTIME");
            if (simulatorTime == null)
                return null;

            if (Convert.ToDouble(simulatorTime) <= 0)
                return null;

            var result = GetDirectFieldValue(dataRow, "FLIGHTDATE");
            return result;
        }

        #endregion


        #region ACREG

        /// <summary>
        /// aircraft registration
        /// </summary>
        [DependsOn("ACREG")]
        [Calculates("ACREG")]
        [OrderOfPreference(1)]
        object GetAircraftRegistration(Dictionary<string, object> dataRow)
        {
            // A row without ACREG yields an empty string with no lookup; otherwise the aircraft
            // record id goes to GetAircraftRegistartion.
            var aircraftRecordId = GetRecordId(dataRow, "ACREG");
            if (aircraftRecordId == null)
                return string.Empty;
            var result = logbookValueProvider.GetAircraftRegistartion(aircraftRecordId.Value);
            return result;
        }

        #endregion


        #region ACTYPE

        /// <summary>
        /// aircraft type name
        /// </summary>
        [DependsOn("ACREG")]
        [Calculates("ACTYPE")]
        [OrderOfPreference(1)]
        object GetAircraftTypeName(Dictionary<string, object> dataRow)
        {
            // The ACREG aircraft id resolved to a type name; no id gives an empty string.
            var aircraftRecordId = GetRecordId(dataRow, "ACREG");
            if (aircraftRecordId == null)
                return string.Empty;
            var result = logbookValueProvider.GetAircraftTypeName(aircraftRecordId.Value);
            return result;
        }

        #endregion


        #region DEPARTUREAIRPORT

        /// <summary>
        /// The airport id in the row becomes its display name, or an empty string when the row has
        /// no id.
        /// </summary>
        [DependsOn("DEPARTUREAIRPORT")]
        [Calculates("DEPARTUREAIRPORT")]
        [OrderOfPreference(1)]
        object GetDepartureAirportName(Dictionary<string, object> dataRow)
        {
            var result = GetAirportDisplayName(dataRow, "DEPARTUREAIRPORT");
            return result;
        }

        #endregion


        #region ARRIVALAIRPORT

        /// <summary>
        /// Arrival airport id resolved the same way as departure.
        /// </summary>
        [DependsOn("ARRIVALAIRPORT")]
        [Calculates("ARRIVALAIRPORT")]
        [OrderOfPreference(1)]
        object GetArrivalAirportName(Dictionary<string, object> dataRow)
        {
            var result = GetAirportDisplayName(dataRow, "ARRIVALAIRPORT");
            return result;
        }

        #endregion


        #region SIMULATORTYPE

        /// <summary>
        /// SIMULATORTYPE holds a text lookup id; GetTextLookup turns it into text, empty when
        /// absent.
        /// </summary>
        [DependsOn("SIMULATORTYPE")]
        [Calculates("SIMULATORTYPE")]
        [OrderOfPreference(1)]
        object GetSimulatorType(Dictionary<string, object> dataRow)
        {
            var result = GetTextLookup(dataRow, "SIMULATORTYPE");
            return result;
        }

        #endregion


        #region ETCTEXT

        /// <summary>
        /// Comments are fetched for the XID flight, filtered by the configured comment types and
        /// labelled as configured; no XID gives an empty string.
        /// </summary>
        [DependsOn("XID")]
        [Calculates("ETCTEXT")]
        [OrderOfPreference(1)]
        object GetCommentsRemarks(Dictionary<string, object> dataRow)
        {
            var flightId = GetRecordId(dataRow, "XID");
            if (flightId == null)
                return string.Empty;
            var result = logbookValueProvider.GetCommentsRemarks(flightId.Value, commentFieldTypes, showCommentTypeLabel);
            return result;
        }

        #endregion


        #region VIA

        /// <summary>
        /// Via points for the XID flight, empty when the row has no XID.
        /// </summary>
        [DependsOn("XID")]
        [Calculates("VIA")]
        [OrderOfPreference(1)]
        object GetRouteVia(Dictionary<string, object> dataRow)
        {
            var flightId = GetRecordId(dataRow, "XID");
            if (flightId == null)
                return string.Empty;
            var result = logbookValueProvider.GetRouteVia(flightId.Value);
            return result;
        }

        #endregion


        #region NUMLANDINGS

        /// <summary>
        /// Adds day and night landings with absent or null counts as 0: 3 and 1 give 4.
        /// </summary>
        [DependsOnAnyOf(new[] { "DAYLANDINGS", "NIGHTLANDINGS" })]
        [Calculates("NUMLANDINGS")]
        [OrderOfPreference(1)]
        object GetNumLandings(Dictionary<string, object> dataRow)
        {
            var dayLandings = GetDirectFieldValue(dataRow, "DAYLANDINGS");
            if (dayLandings == null)
                dayLandings = 0;

            var nightLandings = GetDirectFieldValue(dataRow, "NIGHTLANDINGS") ?? 0;

            var result = Convert.ToInt32(dayLandings) + Convert.ToInt32(nightLandings);
            return result;
        }

        #endregion

        #region DUTYDURATION

        /// <summary>
        /// Duty duration from the duty period record; a row without DUTYPERIODID gives 0. It does
        /// not then try the DUTYDURATION field, because the fallback is bound only when this
        /// method's requirements fail for the whole configuration.
        /// </summary>
        [DependsOn("DUTYPERIODID")]
        [Calculates("DUTYDURATION")]
        [OrderOfPreference(1)]
        object GetDutyDuration_1(Dictionary<string, object> dataRow)
        {
            var dutyPeriodId = GetRecordId(dataRow, "DUTYPERIODID");
            if (dutyPeriodId == null)
                return 0;

            var result = logbookValueProvider.GetDutyPeriodDuration(dutyPeriodId.Value);
            return result;
        }

        /// <summary>
        /// Bound only when the first method cannot run; returns the stored DUTYDURATION.
        /// </summary>
        [DependsOn("DUTYDURATION")]
        [Calculates("DUTYDURATION")]
        [OrderOfPreference(2)]
        object GetDutyDuration_2(Dictionary<string, object> dataRow)
        {
            var dutyDuration = GetDirectFieldValue(dataRow, "DUTYDURATION");
            return dutyDuration;
        }

        #endregion


        #region NBENGINES

        /// <summary>
        /// aircraft engine count
        /// </summary>
        [DependsOn("ACREG")]
        [Calculates("NBENGINES")]
        [OrderOfPreference(1)]
        object GetNbEngines_1(Dictionary<string, object> dataRow)
        {
            // Characteristics are tested in a fixed order and the first match wins: a glider gives
            // 0 even if it also has an engine flag, and ISSINGLE_ENGINE returns 1 before any
            // engine count is checked. Each test asks the provider for the characteristics again.
            // A row without ACREG fails every test and also gives 1.
            if (HasCharacteristic(dataRow, "ISGLIDER"))
                return 0;

            if (HasCharacteristic(dataRow, "ISSINGLE_ENGINE"))
                return 1;

            if (HasCharacteristic(dataRow, "ISTWO_ENGINES"))
                return 2;
            if (HasCharacteristic(dataRow, "ISTHREE_ENGINES"))
                return 3;
            if (HasCharacteristic(dataRow, "ISFOUR_ENGINES"))
                return 4;
            if (HasCharacteristic(dataRow, "ISFIVE_ENGINES"))
                return 5;
            if (HasCharacteristic(dataRow, "ISSIX_ENGINES"))
                return 6;
            if (HasCharacteristic(dataRow, "ISSEVEN_ENGINES"))
                return 7;
            if (HasCharacteristic(dataRow, "ISEIGHT_ENGINES"))
                return 8;
            if (HasCharacteristic(dataRow, "ISNINE_ENGINES"))
                return 9;
            if (HasCharacteristic(dataRow, "ISTEN_ENGINES"))
                return 10;

            // all others count as single engine
            return 1;
        }

        #endregion


        #region FLIGHTNUMBER

        /// <summary>
        /// flight no.
        /// </summary>
        [DependsOn("XID")]
        [Calculates("FLIGHTNUMBER")]
        [OrderOfPreference(1)]
        object GetFlightNumber(Dictionary<string, object> dataRow)
        {
            // Flight number for the XID flight, empty when the row has no XID.
            var flightId = GetRecordId(dataRow, "XID");
            if (flightId == null)
                return string.Empty;
            var result = logbookValueProvider.GetFlightNumber(flightId.Value);
            return result;
        }

        #endregion

        #region CROSSCOUNTRY

        /// <summary>
        /// Takes the largest of the available cross-country inputs, not their sum: 1.2 and 0.8 give
        /// 1.2. Inputs the row lacks count as 0, and the result is never below 0.
        /// </summary>
        [DependsOnAnyOf(new[] { "FAATPF___C", "FAATPF___P", "FAATPF___Q", "XCCANADA" })]
        [Calculates("CROSSCOUNTRY")]
        [OrderOfPreference(1)]
        object GetCrossCountry_1(Dictionary<string, object> dataRow)
        {
            var result = GetMaxFlightTime(dataRow, AvailableCrossCountryInputFieldNames);
            return result;
        }

        #endregion

        #region CROSSCOUNTRYDPIC

        /// <summary>
        /// Day PIC cross-country time is capped by both values: cross-country 1.5 and day PIC 1.0
        /// give 1.0. Both come from other columns' functions, so if CROSSCOUNTRY or DPICTIME is not
        /// a resolved report column it counts as 0, and the result is 0 whenever the other value is
        /// not negative.
        /// </summary>
        [DependsOnAnyOf(new[] { "FAATPF___C", "FAATPF___P", "FAATPF___Q", "XCCANADA" })]
        [Calculates("CROSSCOUNTRYDPIC")]
        [OrderOfPreference(1)]
        object GetCrossCountryDayPic_1(Dictionary<string, object> dataRow)
        {
            // Each call runs the CROSSCOUNTRY and DPICTIME functions again; no value is kept
            // between columns or rows.
            var command = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "CROSSCOUNTRY") ?? 0);
            var dpic = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "DPICTIME") ?? 0);
            var result = Math.Min(command, dpic);
            return result;
        }

        #endregion

        #region CROSSCOUNTRYNPIC

        /// <summary>
        /// Night PIC counterpart: the smaller of CROSSCOUNTRY and NPICTIME, with the same need for
        /// both columns to be resolved.
        /// </summary>
        [DependsOnAnyOf(new[] { "FAATPF___C", "FAATPF___P", "FAATPF___Q", "XCCANADA" })]
        [Calculates("CROSSCOUNTRYNPIC")]
        [OrderOfPreference(1)]
        object GetCrossCountryNightPic_1(Dictionary<string, object> dataRow)
        {
            var command = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "CROSSCOUNTRY") ?? 0);
            var npic = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "NPICTIME") ?? 0);
            var result = Math.Min(command, npic);
            return result;
        }

        #endregion

        #region CROSSCOUNTRYNSIC

        /// <summary>
        /// The smaller of CROSSCOUNTRY and NSICTIME: cross-country 2.0 and night SIC 0.4 give 0.4.
        /// </summary>
        [DependsOnAnyOf(new[] { "FAATPF___C", "FAATPF___P", "FAATPF___Q", "XCCANADA" })]
        [Calculates("CROSSCOUNTRYNSIC")]
        [OrderOfPreference(1)]
        object GetCrossCountryNightSic_1(Dictionary<string, object> dataRow)
        {
            var command = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "CROSSCOUNTRY") ?? 0);
            var nsic = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "NSICTIME") ?? 0);
            var result = Math.Min(command, nsic);
            return result;
        }

        #endregion

        #region CROSSCOUNTRYDSIC

        /// <summary>
        /// The smaller of CROSSCOUNTRY and DSICTIME, each 0 when its column is not resolved.
        /// </summary>
        [DependsOnAnyOf(new[] { "FAATPF___C", "FAATPF___P", "FAATPF___Q", "XCCANADA" })]
        [Calculates("CROSSCOUNTRYDSIC")]
        [OrderOfPreference(1)]
        object GetCrossCountryDaySic_1(Dictionary<string, object> dataRow)
        {
            var command = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "CROSSCOUNTRY") ?? 0);
            var dsic = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "DSICTIME") ?? 0);
            var result = Math.Min(command, dsic);
            return result;
        }

        #endregion

        #region CROSSCOUNTRYDDUAL

        /// <summary>
        /// The smaller of CROSSCOUNTRY and DDUALTIME, each 0 when its column is not resolved.
        /// </summary>
        [DependsOnAnyOf(new[] { "FAATPF___C", "FAATPF___P", "FAATPF___Q", "XCCANADA" })]
        [Calculates("CROSSCOUNTRYDDUAL")]
        [OrderOfPreference(1)]
        object GetCrossCountryDayDual_1(Dictionary<string, object> dataRow)
        {
            var command = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "CROSSCOUNTRY") ?? 0);
            var ddual = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "DDUALTIME") ?? 0);
            var result = Math.Min(command, ddual);
            return result;
        }

        #endregion


        #region CROSSCOUNTRYNDUAL

        /// <summary>
        /// The smaller of CROSSCOUNTRY and NDUALTIME, each 0 when its column is not resolved.
        /// </summary>
        [DependsOnAnyOf(new[] { "FAATPF___C", "FAATPF___P", "FAATPF___Q", "XCCANADA" })]
        [Calculates("CROSSCOUNTRYNDUAL")]
        [OrderOfPreference(1)]
        object GetCrossCountryNightDual_1(Dictionary<string, object> dataRow)
        {
            var command = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "CROSSCOUNTRY") ?? 0);
            var ndual = Convert.ToDouble(GetCalculatedFieldValue(dataRow, "NDUALTIME") ?? 0);
            var result = Math.Min(command, ndual);
            return result;
        }

        #endregion

        #region NUMINSTRUMENTAPPROACHES

        /// <summary>
        /// Preferred approach count is NUMINSTRUMENTAPPROACHES, returned as stored.
        /// </summary>
        [DependsOn("NUMINSTRUMENTAPPROACHES")]
        [Calculates("NUMINSTRUMENTAPPROACHES")]
        [OrderOfPreference(1)]
        object GetNumOfInstrumentApproaches_1(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "NUMINSTRUMENTAPPROACHES");
            return result;
        }

        /// <summary>
        /// Fallback adds NUMPINSTRUMENTAPPROACHES and NUMNPINSTRUMENTAPPROACHES, with absent or
        /// null values as 0: 2 and 1 give 3.
        /// </summary>
        [DependsOnAnyOf(new[] { "NUMPINSTRUMENTAPPROACHES", "NUMNPINSTRUMENTAPPROACHES" })]
        [Calculates("NUMINSTRUMENTAPPROACHES")]
        [OrderOfPreference(2)]
        object GetNumOfInstrumentApproaches_2(Dictionary<string, object> dataRow)
        {
            var pApp = GetDirectFieldValue(dataRow, "NUMPINSTRUMENTAPPROACHES");
            if (pApp == null)
                pApp = 0;

            var npApp = GetDirectFieldValue(dataRow, "NUMNPINSTRUMENTAPPROACHES") ?? 0;

            var result = Convert.ToInt32(pApp) + Convert.ToInt32(npApp);
            return result;
        }

        #endregion


        #region INSTRUMENTAPPROACHTYPES

        /// <summary>
        /// Approach types for the XID flight as display text; without XID it returns the integer 0,
        /// not an empty string.
        /// </summary>
        [DependsOn("XID")]
        [Calculates("INSTRUMENTAPPROACHTYPES")]
        [OrderOfPreference(1)]
        object GetInstrumentApproachType(Dictionary<string, object> dataRow)
        {
            var flightId = GetRecordId(dataRow, "XID");
            if (flightId == null)
                return 0;

            var result = logbookValueProvider.GetApproachTypesForDisplay(flightId.Value);
            return result;
        }

        #endregion


        #region NUMAPPROACHES

        /// <summary>
        /// Approach count for the XID flight from the logbook, 0 when the row has no XID.
        /// </summary>
        [DependsOn("XID")]
        [Calculates("NUMAPPROACHES")]
        [OrderOfPreference(1)]
        object GetNumberOfApproaches(Dictionary<string, object> dataRow)
        {
            var flightId = GetRecordId(dataRow, "XID");
            if (flightId == null)
                return 0;

            var result = logbookValueProvider.GetNumberOfApproaches(flightId.Value);
            return result;
        }

        #endregion


        #region FLIGHTDAY

        /// <summary>
        /// Returns the raw FLIGHTDATE; this provider does no reduction to a day.
        /// </summary>
        [DependsOn("FLIGHTDATE")]
        [Calculates("FLIGHTDAY")]
        [OrderOfPreference(1)]
        object GetFlightDay(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "FLIGHTDATE");
            return result;
        }

        #endregion


        #region FLIGHTMONTH

        /// <summary>
        /// The same raw FLIGHTDATE as FLIGHTDAY; here the two columns differ only in name.
        /// </summary>
        [DependsOn("FLIGHTDATE")]
        [Calculates("FLIGHTMONTH")]
        [OrderOfPreference(1)]
        object GetFlightMonth(Dictionary<string, object> dataRow)
        {
            var result = GetDirectFieldValue(dataRow, "FLIGHTDATE");
            return result;
        }

        #endregion


        #region DEPARTUREARRIVALTIME

        /// <summary>
        /// Builds 'departure - arrival' text from the two start/finish choices, each formatted by
        /// TimeOfDayHelper with the configured UTC format, minute granularity and time-type hiding.
        /// The variable result first holds the arrival side and destinationTime the departure side;
        /// they are joined with the departure side first.
        /// </summary>
        [DependsOnAnyOf(new[] { "DEPARTURETIME", "ARRIVALTIME", "BLOCKTIMEON", "BLOCKTIMEOFF" })]
        [Calculates("DEPARTUREARRIVALTIME")]
        [OrderOfPreference(1)]
        object GetDepartureArrivalTime(Dictionary<string, object> dataRow)
        {
            string flightTime = string.Empty; ;
            if (dataRow.ContainsKey("ARRIVALTIME"))
                flightTime = Convert.ToString(GetDirectFieldValue(dataRow, "ARRIVALTIME"));

            string blockTime = string.Empty;
            if (dataRow.ContainsKey("BLOCKTIMEON"))
                blockTime = Convert.ToString(GetDirectFieldValue(dataRow, "BLOCKTIMEON"));

            var result = TimeOfDayHelper.GetTimeOfDayValue(GetStartFinishTime(flightTime, blockTime),
                                                providerConfiguration.UtcFormat, providerConfiguration.MinuteGranularity,
                                                providerConfiguration.HideTimeType);


            flightTime = string.Empty;
            if (dataRow.ContainsKey("DEPARTURETIME"))
                flightTime = Convert.ToString(GetDirectFieldValue(dataRow, "DEPARTURETIME"));

            blockTime = string.Empty;
            if (dataRow.ContainsKey("BLOCKTIMEOFF"))
                blockTime = Convert.ToString(GetDirectFieldValue(dataRow, "BLOCKTIMEOFF"));

            var destinationTime = TimeOfDayHelper.GetTimeOfDayValue(GetStartFinishTime(flightTime, blockTime),
                                                providerConfiguration.UtcFormat, providerConfiguration.MinuteGranularity,
                                                providerConfiguration.HideTimeType);

            // Whitespace is trimmed before the outer dashes, so an empty side leaves no dangling
            // dash: ' - 10:15' becomes ' 10:15', keeping the space that followed the dash.
            result = destinationTime + " - " + result;
            return result.Trim().Trim(new[] { '-' });
        }

        #endregion


        #region NATUREOFFLIGHT

        /// <summary>
        /// Two lines joined by a rule line: airports first as 'DEP - ARR', times second as
        /// 'departure - arrival', with times chosen and formatted as for DEPARTUREARRIVALTIME. Only
        /// whitespace is trimmed, so an empty side keeps its dash, e.g. 'DEP -'.
        /// </summary>
        [DependsOnAnyOf(new[] { "DEPARTURETIME", "ARRIVALTIME", "BLOCKTIMEON", "BLOCKTIMEOFF", "DEPARTUREAIRPORT", "ARRIVALAIRPORT" })]
        [Calculates("NATUREOFFLIGHT")]
        [OrderOfPreference(1)]
        object GetNatureOfFlight(Dictionary<string, object> dataRow)
        {
            string flightTime = string.Empty; ;
            if (dataRow.ContainsKey("ARRIVALTIME"))
                flightTime = Convert.ToString(GetDirectFieldValue(dataRow, "ARRIVALTIME"));

            string blockTime = string.Empty;
            if (dataRow.ContainsKey("BLOCKTIMEON"))
                blockTime = Convert.ToString(GetDirectFieldValue(dataRow, "BLOCKTIMEON"));

            var time = TimeOfDayHelper.GetTimeOfDayValue(GetStartFinishTime(flightTime, blockTime),
                                                providerConfiguration.UtcFormat, providerConfiguration.MinuteGranularity,
                                                providerConfiguration.HideTimeType);

            flightTime = string.Empty;
            if (dataRow.ContainsKey("DEPARTURETIME"))
                flightTime = Convert.ToString(GetDirectFieldValue(dataRow, "DEPARTURETIME"));

            blockTime = string.Empty;
            if (dataRow.ContainsKey("BLOCKTIMEOFF"))
                blockTime = Convert.ToString(GetDirectFieldValue(dataRow, "BLOCKTIMEOFF"));

            var departureTime = TimeOfDayHelper.GetTimeOfDayValue(GetStartFinishTime(flightTime, blockTime),
                                                providerConfiguration.UtcFormat, providerConfiguration.MinuteGranularity,
                                                providerConfiguration.HideTimeType);

            var timeValue = departureTime + " - " + time;
            timeValue = timeValue.Trim();

            var departureAirport = GetAirportDisplayName(dataRow, "DEPARTUREAIRPORT");
            var destinationAirport = GetAirportDisplayName(dataRow, "ARRIVALAIRPORT");

            var airportsValue = departureAirport + " - " + destinationAirport;
            airportsValue = airportsValue.Trim();

            // The result always holds both lines and the rule between them, even when every part
            // is empty.
            var result = airportsValue + "\n——————————\n" + timeValue;
            return result;
        }

        #endregion


        #region LOCATION

        /// <summary>
        /// Route text 'DEP - VIA - ARR', or 'DEP - ARR' when the flight has no via points or the
        /// row has no XID. Via text loses surrounding whitespace and dashes first, so its own edge
        /// dashes do not double the separators.
        /// </summary>
        [DependsOnAnyOf(new[] { "XID", "ARRIVALAIRPORT", "DEPARTUREAIRPORT" })]
        [Calculates("LOCATION")]
        [OrderOfPreference(1)]
        object GetLocation(Dictionary<string, object> dataRow)
        {
            var flightId = GetRecordId(dataRow, "XID");
            var via = flightId == null ? string.Empty : logbookValueProvider.GetRouteVia(flightId.Value);
            via = via.Trim().Trim(new[] { '-' });


            var departureAirport = GetAirportDisplayName(dataRow, "DEPARTUREAIRPORT");
            var destinationAirport = GetAirportDisplayName(dataRow, "ARRIVALAIRPORT");

            string result;
            if (string.IsNullOrWhiteSpace(via))
                result = departureAirport + " - " + destinationAirport;
            else
                result = departureAirport + " - " + via + " - " + destinationAirport;

            // The final dash trim removes the separator left by an empty airport at either end.
            return result.Trim().Trim(new[] { '-' });
        }

        #endregion


        #region DEPARTUREARRIVALAIRPORT

        /// <summary>
        /// Departure and arrival joined by '&gt;&gt;' without spaces; only whitespace is trimmed,
        /// so a row without a departure airport gives '&gt;&gt;ARR'.
        /// </summary>
        [DependsOnAnyOf(new[] { "DEPARTUREAIRPORT", "ARRIVALAIRPORT" })]
        [Calculates("DEPARTUREARRIVALAIRPORT")]
        [OrderOfPreference(1)]
        object GetDepartureArrivalAirport(Dictionary<string, object> dataRow)
        {
            var departureAirport = GetAirportDisplayName(dataRow, "DEPARTUREAIRPORT");
            var destinationAirport = GetAirportDisplayName(dataRow, "ARRIVALAIRPORT");

            var result = departureAirport + ">>" + destinationAirport;
            return result.Trim();
        }

        #endregion


        #region DTOLND

        /// <summary>
        /// Stacks day takeoffs above day landings as text with a short rule between. A count the
        /// row lacks becomes an empty string, so 2 takeoffs and no landings field give '2', the
        /// rule, then an empty line.
        /// </summary>
        [DependsOnAnyOf(new[] { "DAYTAKEOFFS", "DAYLANDINGS" })]
        [Calculates("DTOLND")]
        [OrderOfPreference(1)]
        object GetDayTakeoffsLandings(Dictionary<string, object> dataRow)
        {
            string dto = string.Empty;
            if (dataRow.ContainsKey("DAYTAKEOFFS"))
                dto = Convert.ToString(GetDirectFieldValue(dataRow, "DAYTAKEOFFS")) ?? string.Empty;

            string lnd = string.Empty;
            if (dataRow.ContainsKey("DAYLANDINGS"))
                lnd = Convert.ToString(GetDirectFieldValue(dataRow, "DAYLANDINGS")) ?? string.Empty;

            var result = dto + "\n————\n" + lnd;
            return result;
        }

        #endregion


        #region NTOLND

        /// <summary>
        /// Night counterpart, stacking NIGHTTAKEOFFS over NIGHTLANDINGS in the same layout.
        /// </summary>
        [DependsOnAnyOf(new[] { "NIGHTTAKEOFFS", "NIGHTLANDINGS" })]
        [Calculates("NTOLND")]
        [OrderOfPreference(1)]
        object GetNightTakeoffsLandings(Dictionary<string, object> dataRow)
        {
            string dto = string.Empty;
            if (dataRow.ContainsKey("NIGHTTAKEOFFS"))
                dto = Convert.ToString(GetDirectFieldValue(dataRow, "NIGHTTAKEOFFS")) ?? string.Empty;

            string lnd = string.Empty;
            if (dataRow.ContainsKey("NIGHTLANDINGS"))
                lnd = Convert.ToString(GetDirectFieldValue(dataRow, "NIGHTLANDINGS")) ?? string.Empty;

            var result = dto + "\n————\n" + lnd;
            return result;
        }

        #endregion


        #region DTOLNDSUM

        /// <summary>
        /// Numeric total of day takeoffs and landings with absent or null values as 0: 2 and 2 give
        /// 4.
        /// </summary>
        [DependsOnAnyOf(new[] { "DAYTAKEOFFS", "DAYLANDINGS" })]
        [Calculates("DTOLNDSUM")]
        [OrderOfPreference(1)]
        object GetDayTakeoffsLandingsSum(Dictionary<string, object> dataRow)
        {
            int takeoff = 0;
            if (dataRow.ContainsKey("DAYTAKEOFFS"))
                takeoff = Convert.ToInt32(GetDirectFieldValue(dataRow, "DAYTAKEOFFS"));

            int landing = 0;
            if (dataRow.ContainsKey("DAYLANDINGS"))
                landing = Convert.ToInt32(GetDirectFieldValue(dataRow, "DAYLANDINGS"));

            var result = takeoff + landing;
            return result;
        }

        #endregion


        #region NTOLNDSUM

        /// <summary>
        /// Numeric total of night takeoffs and landings with absent or null values as 0.
        /// </summary>
        [DependsOnAnyOf(new[] { "NIGHTTAKEOFFS", "NIGHTLANDINGS" })]
        [Calculates("NTOLNDSUM")]
        [OrderOfPreference(1)]
        object GetNightTakeoffsLandingsSum(Dictionary<string, object> dataRow)
        {
            int takeoff = 0;
            if (dataRow.ContainsKey("NIGHTTAKEOFFS"))
                takeoff = Convert.ToInt32(GetDirectFieldValue(dataRow, "NIGHTTAKEOFFS"));

            int landing = 0;
            if (dataRow.ContainsKey("NIGHTLANDINGS"))
                landing = Convert.ToInt32(GetDirectFieldValue(dataRow, "NIGHTLANDINGS"));

            var result = takeoff + landing;
            return result;
        }

        #endregion


        #region LANDINGS

        /// <summary>
        /// Adds night and day landings the same way NUMLANDINGS does, through ContainsKey tests
        /// instead of null checks.
        /// </summary>
        [DependsOnAnyOf(new[] { "NIGHTLANDINGS", "DAYLANDINGS" })]
        [Calculates("LANDINGS")]
        [OrderOfPreference(1)]
        object GetDayNightLandingsSum(Dictionary<string, object> dataRow)
        {
            int nLndg = 0;
            if (dataRow.ContainsKey("NIGHTLANDINGS"))
                nLndg = Convert.ToInt32(GetDirectFieldValue(dataRow, "NIGHTLANDINGS"));

            int dLndg = 0;
            if (dataRow.ContainsKey("DAYLANDINGS"))
                dLndg = Convert.ToInt32(GetDirectFieldValue(dataRow, "DAYLANDINGS"));

            var result = nLndg + dLndg;
            return result;
        }

        #endregion


        #region DURATION

        /// <summary>
        /// Picks the duration from flight time and block time as DurationSource says; a field the
        /// row lacks counts as 0 before the choice.
        /// </summary>
        [DependsOnAnyOf(new[] { "TOTALFLIGHTTIME", "BLOCKDURATION" })]
        [Calculates("DURATION")]
        [OrderOfPreference(1)]
        object GetDuration_1(Dictionary<string, object> dataRow)
        {
            double flight = 0;
            if (dataRow.ContainsKey("TOTALFLIGHTTIME"))
                flight = Convert.ToDouble(GetDirectFieldValue(dataRow, "TOTALFLIGHTTIME"));

            double block = 0;
            if (dataRow.ContainsKey("BLOCKDURATION"))
                block = Convert.ToDouble(GetDirectFieldValue(dataRow, "BLOCKDURATION"));


            switch (providerConfiguration.DurationSource)
            {
                case DurationSource.FlightTime:
                    return flight;
                case DurationSource.BlockTime:
                    return block;
                case DurationSource.GreaterOfFlightOrBlockTime:
                    return Math.Max(flight, block);
                case DurationSource.LesserOfFlightOrBlockTime:
                    return Math.Min(flight, block);
                // Takes the smaller value unless it is 0, then the larger: flight 1.5 with block 0
                // gives 1.5, flight 1.5 with block 1.7 gives 1.5.
                case DurationSource.LesserOfFlightOrBlockTimeIgnoreZero:
                    var value = Math.Min(flight, block);
                    if (value != 0)
                        return value;
                    else
                        return Math.Max(flight, block);
                // Any other DurationSource value uses flight time.
                default:
                    return flight;
            }
        }

        #endregion






        /// <summary>
        /// Raw row value for an exact key, or null when the key is absent. Matching follows the row
        /// dictionary's own comparer, and every caller here passes upper-case names.
        /// </summary>
        object GetDirectFieldValue(Dictionary<string, object> dataRow, string fieldName)
        {
            if (!dataRow.ContainsKey(fieldName))
                return null;
            var result = dataRow[fieldName];
            return result;
        }

        /// <summary>
        /// Runs another column's resolved function on the same row, so one calculation can reuse
        /// another. Only resolved report columns are in the table, so an unconfigured column gives
        /// null, which the callers turn into 0.
        /// </summary>
        object GetCalculatedFieldValue(Dictionary<string, object> dataRow, string fieldName)
        {
            if (!fieldValueCalculationFunction.ContainsKey(fieldName))
                return null;
            return fieldValueCalculationFunction[fieldName].Invoke(dataRow);
        }

        /// <summary>
        /// Generic value for report columns without a calculation method. Category fields
        /// recognised by FlightTimeHelper are answered per flight by the logbook even when the row
        /// lacks the column; any other column needs its key in the row and is then shown according
        /// to its field type.
        /// </summary>
        object GetReportFieldValue(Dictionary<string, object> dataRow, string fieldName)
        {
            if (FlightTimeHelper.IsCategoryField(fieldName))
                return GetTimeForFAACAT(dataRow, fieldName);

            if (!dataRow.ContainsKey(fieldName))
                return null;


            object result;
            // Person types become display names, the three text-like types become looked-up text,
            // option-field types become option names, and every other type is returned raw.
            var typeName = logbookValueProvider.GetFieldTypeName(fieldName).ToUpperInvariant();
            switch (typeName)
            {
                case "PERSON":
                    result = GetPersonDisplayName(dataRow, fieldName);
                    break;

                case "SIMULATORTYPE":
                case "STEXT10":
                case "TEXT":
                    result = GetTextLookup(dataRow, fieldName);
                    break;

                default:
                    if (logbookValueProvider.IsFieldOptionField(typeName))
                    {
                        result = GetFieldOptionName(dataRow, fieldName, typeName);
                    }
                    else
                    {
                        result = dataRow[fieldName];
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Adds the row values of the given names. Absent or null values convert to 0, so an empty
        /// name list gives 0.
        /// </summary>
        double GetSumFlightTime(Dictionary<string, object> dataRow, string[] availableFieldNames)
        {
            var sum = 0d;

            foreach (var fieldName in availableFieldNames)
            {
                var value = GetDirectFieldValue(dataRow, fieldName);
                sum = sum + Convert.ToDouble(value);
            }

            return sum;
        }

        /// <summary>
        /// Largest row value among the given names, starting from 0, so negative values or an empty
        /// list give 0.
        /// </summary>
        double GetMaxFlightTime(Dictionary<string, object> dataRow, string[] availableFieldNames)
        {
            var max = 0d;

            foreach (var fieldName in availableFieldNames)
            {
                var value = GetDirectFieldValue(dataRow, fieldName);
                max = Math.Max(max, Convert.ToDouble(value));
            }

            return max;
        }


        /// <summary>
        /// The whole TOTALFLIGHTTIME when the aircraft has the characteristic, else the integer 0.
        /// A matching aircraft on a row without TOTALFLIGHTTIME returns null.
        /// </summary>
        object GetFlightTimeForAircraftCharacteristic(Dictionary<string, object> dataRow, string characteristicName)
        {
            if (HasCharacteristic(dataRow, characteristicName))
            {
                var result = GetDirectFieldValue(dataRow, "TOTALFLIGHTTIME");
                return result;
            }

            return 0;
        }

        /// <summary>
        /// False when the row has no ACREG; otherwise asks the logbook for the aircraft's
        /// characteristic names and tests whether the given name is among them.
        /// </summary>
        bool HasCharacteristic(Dictionary<string, object> dataRow, string characteristicName)
        {
            var aircraftRecordId = GetRecordId(dataRow, "ACREG");

            if (aircraftRecordId == null)
                return false;

            var chars = logbookValueProvider.GetAircraftCharacteristics(aircraftRecordId.Value);
            var result = chars.Contains(characteristicName);
            return result;
        }

        /// <summary>
        /// Reads a record id: null when the key is absent or holds null, otherwise the value
        /// converted to int, so 42L or "42" gives 42, while text that is not a number makes Convert
        /// throw.
        /// </summary>
        int? GetRecordId(Dictionary<string, object> dataRow, string fieldName)
        {
            var result = GetDirectFieldValue(dataRow, fieldName);

            if (result == null)
                return null;

            var id = Convert.ToInt32(result);
            return id;
        }

        (double day, double night) GetDayNightParts(Dictionary<string, object> dataRow, string fieldName,
                                                    string totalFlightTimeFieldName = "TOTALFLIGHTTIME", string nightTimeFieldName = "NIGHTTIME")
        {
            // Splits a time field into day and night parts using the row's total and night times.
            // It returns (0, 0) when any of the three keys is absent or when the total or the
            // field is 0. Otherwise the day part is the field capped by day time (total minus
            // night, floored at 0) and the night part is the rest: total 2.0, night 0.5 and field
            // 1.8 give (1.5, 0.3); field 1.0 gives (1.0, 0).
            if (!dataRow.ContainsKey(totalFlightTimeFieldName) ||
                !dataRow.ContainsKey(nightTimeFieldName) ||
                !dataRow.ContainsKey(fieldName))
                return (0, 0);


            var total = Convert.ToDouble(GetDirectFieldValue(dataRow, totalFlightTimeFieldName));
            if (total == 0)
                return (0, 0);


            var fieldValue = Convert.ToDouble(GetDirectFieldValue(dataRow, fieldName));
            if (fieldValue == 0)
                return (0, 0);

            var night = Convert.ToDouble(GetDirectFieldValue(dataRow, nightTimeFieldName));
            var day = Math.Max(total - night, 0);

            var dayValue = Math.Min(fieldValue, day);
            // The night part holds whatever exceeds the day part and is not capped by the night
            // value: total 2.0, night 0.5 and field 2.5 give (1.5, 1.0).
            var nightValue = Math.Max(fieldValue - dayValue, 0);

            return (dayValue, nightValue);
        }

        /// <summary>
        /// Person id from the row turned into a display name, empty when the row has no id.
        /// </summary>
        string GetPersonDisplayName(Dictionary<string, object> dataRow, string fieldName)
        {
            var id = GetRecordId(dataRow, fieldName);
            if (id == null)
                return string.Empty;
            var result = logbookValueProvider.GetPersonDisplayName(id.Value);
            return result;
        }

        /// <summary>
        /// Airport id from the row turned into a display name, empty when the row has no id.
        /// </summary>
        string GetAirportDisplayName(Dictionary<string, object> dataRow, string fieldName)
        {
            var id = GetRecordId(dataRow, fieldName);
            if (id == null)
                return string.Empty;
            var result = logbookValueProvider.GetAirportDisplayName(id.Value);
            return result;
        }

        /// <summary>
        /// Text looked up by record id, empty when the row has no id.
        /// </summary>
        string GetTextLookup(Dictionary<string, object> dataRow, string fieldName)
        {
            var id = GetRecordId(dataRow, fieldName);
            if (id == null)
                return string.Empty;
            var result = logbookValueProvider.GetTextLookup(id.Value);
            return result;
        }

        /// <summary>
        /// Option name for the given field type, looked up by record id, empty when the row has no
        /// id.
        /// </summary>
        string GetFieldOptionName(Dictionary<string, object> dataRow, string fieldName, string typeName)
        {
            var id = GetRecordId(dataRow, fieldName);
            if (id == null)
                return string.Empty;
            var result = logbookValueProvider.GetNameForFieldOptionField(id.Value, typeName);
            return result;
        }

        /// <summary>
        /// Category time for the XID flight, 0 without XID. The logbook is given the configured
        /// DurationSource only when OverrideSourceForFAACAT is set, and flight time otherwise.
        /// </summary>
        double GetTimeForFAACAT(Dictionary<string, object> dataRow, string fieldName)
        {
            var flightId = GetRecordId(dataRow, "XID");
            if (flightId == null)
                return 0;

            var source = providerConfiguration.OverrideSourceForFAACAT ? providerConfiguration.DurationSource : DurationSource.FlightTime;

            var result = logbookValueProvider.GetTimeForFAACAT(flightId.Value, fieldName, source);
            return result;
        }

        /// <summary>
        /// Chooses a start or finish time string. Flight and Block return their side even when it
        /// is empty; PreferBlock falls back to the flight value when the block value is blank or
        /// whitespace; any other setting prefers the flight value and falls back to the block
        /// value.
        /// </summary>
        string GetStartFinishTime(string flightTime, string blockTime)
        {
            switch (providerConfiguration.StartFinishTimeSource)
            {
                case StartFinishTimeSource.Flight:
                    return flightTime;

                case StartFinishTimeSource.Block:
                    return blockTime;

                case StartFinishTimeSource.PreferBlock:
                    if (!string.IsNullOrWhiteSpace(blockTime))
                        return blockTime;

                    return flightTime;

                default:
                    if (!string.IsNullOrWhiteSpace(flightTime))
                        return flightTime;

                    return blockTime;
            }
        }








        /// <summary>
        /// Cross-country input names: the four candidates kept only when they are available inputs.
        /// Built on first read and reused for the rest of the instance's life.
        /// </summary>
        string[] availableCrossCountryInputFieldNames;
        string[] AvailableCrossCountryInputFieldNames
        {
            get
            {
                if (availableCrossCountryInputFieldNames == null)
                    availableCrossCountryInputFieldNames = availableInputFieldNames
                                                        .Intersect(new List<string>
                                                                {
                                                                    FlightTimeHelper.TPF_FOR("XC"),
                                                                    FlightTimeHelper.TPF_FOR("XC 50NM"),
                                                                    FlightTimeHelper.TPF_FOR("XC PART 135"),
                                                                    "XCCANADA",
                                                                }).ToArray();
                return availableCrossCountryInputFieldNames;
            }
        }

        /// <summary>
        /// This list is built lazily from this instance's input names, after the constructor has
        /// cleared it.
        /// </summary>
        string[] availableDseDmeNseNmeInputFieldNames;
        string[] AvailableDseDmeNseNmeInputFieldNames
        {
            get
            {
                // Filters the available inputs through
                // FlightTimeHelper.IsRelatedToAircraftCharacteristics. Most lists below are
                // derived from this one, so they see only names that pass this filter.
                if (availableDseDmeNseNmeInputFieldNames == null)
                    availableDseDmeNseNmeInputFieldNames = availableInputFieldNames
                                                            .Where(x => FlightTimeHelper.IsRelatedToAircraftCharacteristics(x))
                                                            .ToArray();
                return availableDseDmeNseNmeInputFieldNames;
            }
        }

        string[] availableNightInputFieldNames;
        /// <summary>
        /// Characteristic-related names beginning with N, compared case-sensitively; this is the
        /// list the NIGHTTIME fallback sums.
        /// </summary>
        string[] AvailableNightInputFieldNames
        {
            get
            {
                if (availableNightInputFieldNames == null)
                    availableNightInputFieldNames = AvailableDseDmeNseNmeInputFieldNames
                                                    .Where(x => x.StartsWith("N"))
                                                    .ToArray();
                return availableNightInputFieldNames;
            }
        }

        string[] availableIFRInputFieldNames;
        /// <summary>
        /// Built straight from the available inputs, not from the characteristic list, and matches
        /// ACTUALINSTRUMENT and SIMINSTRUMENT in any letter case.
        /// </summary>
        string[] AvailableIFRInputFieldNames
        {
            get
            {
                if (availableIFRInputFieldNames == null)
                    availableIFRInputFieldNames = availableInputFieldNames
                                                    .Where(x => x.ToUpperInvariant() == "ACTUALINSTRUMENT" ||
                                                                x.ToUpperInvariant() == "SIMINSTRUMENT")
                                                    .ToArray();
                return availableIFRInputFieldNames;
            }
        }

        string[] availablePicInputFieldNames;
        string[] AvailablePicInputFieldNames
        {
            get
            {
                // The PIC lists are derived from the aircraft-characteristic list. Once built, they
                // keep the names that were current at that moment.
                if (availablePicInputFieldNames == null)
                    availablePicInputFieldNames = AvailableDseDmeNseNmeInputFieldNames
                                                .Where(x => x.EndsWith("INCOMMAND"))
                                                .ToArray();
                return availablePicInputFieldNames;
            }
        }

        string[] availableDayPicInputFieldNames;
        /// <summary>
        /// INCOMMAND names beginning with D, taken from the PIC list.
        /// </summary>
        string[] AvailableDayPicInputFieldNames
        {
            get
            {
                if (availableDayPicInputFieldNames == null)
                    availableDayPicInputFieldNames = AvailablePicInputFieldNames
                                                .Where(x => x.StartsWith("D"))
                                                .ToArray();
                return availableDayPicInputFieldNames;
            }
        }

        string[] availableNightPicInputFieldNames;
        /// <summary>
        /// INCOMMAND names beginning with N, taken from the PIC list.
        /// </summary>
        string[] AvailableNightPicInputFieldNames
        {
            get
            {
                if (availableNightPicInputFieldNames == null)
                    availableNightPicInputFieldNames = AvailablePicInputFieldNames
                                                .Where(x => x.StartsWith("N"))
                                                .ToArray();
                return availableNightPicInputFieldNames;
            }
        }


        string[] availableSicInputFieldNames;
        /// <summary>
        /// Names ending in COPILOT or P2; the P2 test takes any name with that ending, such as
        /// DSEP2 or NMEP2.
        /// </summary>
        string[] AvailableSicInputFieldNames
        {
            get
            {
                if (availableSicInputFieldNames == null)
                    availableSicInputFieldNames = AvailableDseDmeNseNmeInputFieldNames
                                                .Where(x => x.EndsWith("COPILOT") || x.EndsWith("P2"))
                                                .ToArray();
                return availableSicInputFieldNames;
            }
        }

        string[] availableDaySicInputFieldNames;
        /// <summary>
        /// SIC names beginning with D, used for DSICTIME.
        /// </summary>
        string[] AvailableDaySicInputFieldNames
        {
            get
            {
                if (availableDaySicInputFieldNames == null)
                    availableDaySicInputFieldNames = AvailableSicInputFieldNames
                                                .Where(x => x.StartsWith("D"))
                                                .ToArray();
                return availableDaySicInputFieldNames;
            }
        }

        string[] availableNightSicInputFieldNames;
        /// <summary>
        /// SIC names beginning with N, used for NSICTIME.
        /// </summary>
        string[] AvailableNightSicInputFieldNames
        {
            get
            {
                if (availableNightSicInputFieldNames == null)
                    availableNightSicInputFieldNames = AvailableSicInputFieldNames
                                                .Where(x => x.StartsWith("N"))
                                                .ToArray();
                return availableNightSicInputFieldNames;
            }
        }


        string[] availableDaySingleEngineSicInputFieldNames;
        /// <summary>
        /// Unlike the suffix and prefix filters, the four engine-specific SIC lists compare
        /// upper-cased names with exact values, so letter case does not matter here; the kept name
        /// keeps its original case for the row lookup.
        /// </summary>
        string[] AvailableDaySingleEngineSicInputFieldNames
        {
            get
            {
                if (availableDaySingleEngineSicInputFieldNames == null)
                    availableDaySingleEngineSicInputFieldNames = AvailableDseDmeNseNmeInputFieldNames
                                                                    .Where(x => x.ToUpperInvariant() == "DSECOPILOT" ||
                                                                                x.ToUpperInvariant() == "DSEP2")
                                                                    .ToArray();
                return availableDaySingleEngineSicInputFieldNames;
            }
        }

        string[] availableNightSingleEngineSicInputFieldNames;
        /// <summary>
        /// Exact NSECOPILOT and NSEP2 names from the characteristic list.
        /// </summary>
        string[] AvailableNightSingleEngineSicInputFieldNames
        {
            get
            {
                if (availableNightSingleEngineSicInputFieldNames == null)
                    availableNightSingleEngineSicInputFieldNames = AvailableDseDmeNseNmeInputFieldNames
                                                                    .Where(x => x.ToUpperInvariant() == "NSECOPILOT" ||
                                                                                x.ToUpperInvariant() == "NSEP2")
                                                                    .ToArray();
                return availableNightSingleEngineSicInputFieldNames;
            }
        }

        string[] availableDayMultiEngineSicInputFieldNames;
        /// <summary>
        /// Exact DMECOPILOT and DMEP2 names from the characteristic list.
        /// </summary>
        string[] AvailableDayMultiEngineSicInputFieldNames
        {
            get
            {
                if (availableDayMultiEngineSicInputFieldNames == null)
                    availableDayMultiEngineSicInputFieldNames = AvailableDseDmeNseNmeInputFieldNames
                                                                    .Where(x => x.ToUpperInvariant() == "DMECOPILOT" ||
                                                                                x.ToUpperInvariant() == "DMEP2")
                                                                    .ToArray();
                return availableDayMultiEngineSicInputFieldNames;
            }
        }

        string[] availableNightMultiEngineSicInputFieldNames;
        /// <summary>
        /// Exact NMECOPILOT and NMEP2 names from the characteristic list.
        /// </summary>
        string[] AvailableNightMultiEngineSicInputFieldNames
        {
            get
            {
                if (availableNightMultiEngineSicInputFieldNames == null)
                    availableNightMultiEngineSicInputFieldNames = AvailableDseDmeNseNmeInputFieldNames
                                                                    .Where(x => x.ToUpperInvariant() == "NMECOPILOT" ||
                                                                                x.ToUpperInvariant() == "NMEP2")
                                                                    .ToArray();
                return availableNightMultiEngineSicInputFieldNames;
            }
        }

        string[] availableDualInputFieldNames;
        /// <summary>
        /// Names ending in DUAL from the characteristic list; the two lists below split it by first
        /// letter.
        /// </summary>
        string[] AvailableDualInputFieldNames
        {
            get
            {
                if (availableDualInputFieldNames == null)
                    availableDualInputFieldNames = AvailableDseDmeNseNmeInputFieldNames
                                                    .Where(x => x.EndsWith("DUAL"))
                                                    .ToArray();
                return availableDualInputFieldNames;
            }
        }

        string[] availableDayDualInputFieldNames;
        /// <summary>
        /// Dual names beginning with D, summed for DDUALTIME.
        /// </summary>
        string[] AvailableDayDualInputFieldNames
        {
            get
            {
                if (availableDayDualInputFieldNames == null)
                    availableDayDualInputFieldNames = AvailableDualInputFieldNames
                                                    .Where(x => x.StartsWith("D"))
                                                    .ToArray();
                return availableDayDualInputFieldNames;
            }
        }

        string[] availableNightDualInputFieldNames;
        /// <summary>
        /// Dual names beginning with N, summed for NDUALTIME.
        /// </summary>
        string[] AvailableNightDualInputFieldNames
        {
            get
            {
                if (availableNightDualInputFieldNames == null)
                    availableNightDualInputFieldNames = AvailableDualInputFieldNames
                                                    .Where(x => x.StartsWith("N"))
                                                    .ToArray();
                return availableNightDualInputFieldNames;
            }
        }
    }
}
