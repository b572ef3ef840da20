/*
 * Builds two-dimensional totals tables over logbook records. ParseFilterExpression turns the
 * current logbook filter text into a FilterNode. GetResult sends that node and a variant
 * configuration to one Get_ROWS_COLUMNS builder; the rows come from fields, aircraft types,
 * registrations, airlines, characteristics or composite sets, and the columns from fields, date
 * ranges or field options. Each builder reads its selections from TotalsSettings, sizes a
 * ResultMatrix, and sets captions, value types and one matcher per row or column. It then streams
 * records from ResultMatrix.GetDataTable and adds values into every matched cell. A builder
 * returns null when a selection or lookup it needs is empty.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Dallatix.Core.Logbook;
using Vici.CoolStorage;
using Dallatix.Core.LogFilter;
using Dallatix.Core.LogMatchers;
using Dallatix.Core.DataModels;
using Dallatix.Core.Classes;
using Vici.Core;

namespace Dallatix.Core.Totals
{
    /// <summary>
    /// Holds no fields of its own. Every input is read at call time from LogbookFilter.Instance,
    /// TotalsSettings, Flight and DateRangeSet, so two calls can give different tables if those
    /// settings change between them.
    /// </summary>
    public class TotalsCalculator
    {
        /// <summary>
        /// Returns the parsed node together with a flag telling whether the record-type correction
        /// was applied. The first parse passes false as the parser's second argument. A second
        /// parse with true happens only when the first reports record types of exactly "FL" and
        /// Flight.HasFlightsByRecordType("PL") is true. In that case a node for "PL|FL" is ANDed
        /// onto the node from the second parse. Otherwise the first parse's node, which may be
        /// null, comes back with false.
        /// </summary>
        public static ValueTuple<FilterNode, bool> ParseFilterExpression()
        {
            // This parse runs unconditionally, because its RecordTypes value decides whether a
            // second parse is needed at all.
            var filterParse = new FilterExpressionParser(LogbookFilter.Instance.FilterExpression, false);
            var filter = filterParse.FilterNode;

            bool PLCorrected = false;
            // The == test on "FL" is exact and case-sensitive, so any other value, including a
            // list naming several types, skips the correction. Because of &&,
            // HasFlightsByRecordType is only queried when the record types match.
            if (filterParse.RecordTypes == "FL" && Flight.HasFlightsByRecordType("PL"))
            {
                // The node from this second parse replaces the first one outright; nothing from
                // the first parse is kept apart from the RecordTypes test that led here.
                var filterParsePLCorrected = new FilterExpressionParser(LogbookFilter.Instance.FilterExpression, true);
                filter = filterParsePLCorrected.FilterNode;

                // The record-type node is created from the pattern "PL|FL" and joined onto the
                // parsed node just below.
                FilterNode PLCorrection = new FlightRecordTypeNode("PL|FL");
                // An expression can parse to no node at all. In that case the record-type node
                // becomes the whole filter, since And cannot be called on null.
                if (filter == null)
                    filter = PLCorrection;
                else
                    filter = filter.And(PLCorrection);

                // Set only on this path, so a true flag in the returned tuple means the filter was
                // replaced and extended.
                PLCorrected = true;
            }

            return new ValueTuple<FilterNode, bool>(filter, PLCorrected);
        }


        /// <summary>
        /// Chooses a builder from two strings: RowsSetting names the row source and ColumnsSetting
        /// the column source, matching the Get_ROWS_COLUMNS method names. An unrecognised row
        /// setting falls to the selected total fields as rows, and an unrecognised column setting
        /// falls to date ranges, so an empty or unknown setting still yields a table. Whatever the
        /// builder returns is passed on, including null when its selections are empty.
        /// </summary>
        public static ResultMatrix GetResult(FilterNode pFilter, TotalsVariantConfiguration pTotalsVariantConfiguration)
        {
            // Every branch of both switch levels assigns result, which the compiler requires
            // before it is returned.
            ResultMatrix result;
            // Example: RowsSetting "AIRLINES" with ColumnsSetting "HANDLINGROLES" calls
            // Get_AIRLINES_FIELDOPTIONS. It passes FieldSetting as the one field summed into the
            // cells and "HANDLINGROLE" as the field whose distinct options become the columns.
            switch (pTotalsVariantConfiguration.RowsSetting)
            {
                case "AIRCRAFTTYPES":
                    switch (pTotalsVariantConfiguration.ColumnsSetting)
                    {
                        case "FIELDS":
                            result = Get_AIRCRAFTTYPES_FIELDS(pFilter);
                            break;
                        // "HOPCAPACITIES" and "HANDLINGROLES" share one builder per row source.
                        // They differ only in the option field name passed,
                        // "HOLDERSOPERATINGCAPACITY" or "HANDLINGROLE".
                        case "HOPCAPACITIES":
                            result = Get_AIRCRAFTTYPES_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HOLDERSOPERATINGCAPACITY");
                            break;
                        case "HANDLINGROLES":
                            result = Get_AIRCRAFTTYPES_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HANDLINGROLE");
                            break;
                        // When the rows are not fields, a cell can hold only one total field, so
                        // FieldSetting names it. The "FIELDS" column case needs no FieldSetting
                        // because every selected field gets its own column.
                        default:
                            result = Get_AIRCRAFTTYPES_DATES(pFilter, pTotalsVariantConfiguration.FieldSetting);
                            break;
                    }
                    break;
                case "AIRCRAFTREGISTRATIONS":
                    switch (pTotalsVariantConfiguration.ColumnsSetting)
                    {
                        case "FIELDS":
                            result = Get_AIRCRAFTREGISTRATIONS_FIELDS(pFilter);
                            break;
                        case "HOPCAPACITIES":
                            result = Get_AIRCRAFTREGISTRATIONS_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HOLDERSOPERATINGCAPACITY");
                            break;
                        case "HANDLINGROLES":
                            result = Get_AIRCRAFTREGISTRATIONS_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HANDLINGROLE");
                            break;
                        default:
                            result = Get_AIRCRAFTREGISTRATIONS_DATES(pFilter, pTotalsVariantConfiguration.FieldSetting);
                            break;
                    }
                    break;
                case "AIRCRAFTCHARACTERISTICS":
                    switch (pTotalsVariantConfiguration.ColumnsSetting)
                    {
                        case "FIELDS":
                            result = Get_AIRCRAFTCHARACTERISTICS_FIELDS(pFilter);
                            break;
                        case "HOPCAPACITIES":
                            result = Get_AIRCRAFTCHARACTERISTICS_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HOLDERSOPERATINGCAPACITY");
                            break;
                        case "HANDLINGROLES":
                            result = Get_AIRCRAFTCHARACTERISTICS_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HANDLINGROLE");
                            break;
                        default:
                            result = Get_AIRCRAFTCHARACTERISTICS_DATES(pFilter, pTotalsVariantConfiguration.FieldSetting);
                            break;
                    }
                    break;
                case "COMPOSITEAC":
                    switch (pTotalsVariantConfiguration.ColumnsSetting)
                    {
                        case "FIELDS":
                            result = Get_COMPOSITEAC_FIELDS(pFilter);
                            break;
                        case "HOPCAPACITIES":
                            result = Get_COMPOSITEAC_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HOLDERSOPERATINGCAPACITY");
                            break;
                        case "HANDLINGROLES":
                            result = Get_COMPOSITEAC_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HANDLINGROLE");
                            break;
                        default:
                            result = Get_COMPOSITEAC_DATES(pFilter, pTotalsVariantConfiguration.FieldSetting);
                            break;
                    }
                    break;
                case "AIRLINES":
                    switch (pTotalsVariantConfiguration.ColumnsSetting)
                    {
                        case "FIELDS":
                            result = Get_AIRLINES_FIELDS(pFilter);
                            break;
                        case "HOPCAPACITIES":
                            result = Get_AIRLINES_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HOLDERSOPERATINGCAPACITY");
                            break;
                        case "HANDLINGROLES":
                            result = Get_AIRLINES_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HANDLINGROLE");
                            break;
                        default:
                            result = Get_AIRLINES_DATES(pFilter, pTotalsVariantConfiguration.FieldSetting);
                            break;
                    }
                    break;
                case "AIRCRAFTAIRLINES":
                    switch (pTotalsVariantConfiguration.ColumnsSetting)
                    {
                        case "FIELDS":
                            result = Get_AIRCRAFTAIRLINES_FIELDS(pFilter);
                            break;
                        case "HOPCAPACITIES":
                            result = Get_AIRCRAFTAIRLINES_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HOLDERSOPERATINGCAPACITY");
                            break;
                        case "HANDLINGROLES":
                            result = Get_AIRCRAFTAIRLINES_FIELDOPTIONS(pFilter, pTotalsVariantConfiguration.FieldSetting, "HANDLINGROLE");
                            break;
                        default:
                            result = Get_AIRCRAFTAIRLINES_DATES(pFilter, pTotalsVariantConfiguration.FieldSetting);
                            break;
                    }
                    break;
                // The fallback row source is the selected total fields themselves. FieldSetting is
                // not used on this branch, and RuleSetting is passed only to the fields-by-fields
                // builder.
                default:
                    switch (pTotalsVariantConfiguration.ColumnsSetting)
                    {
                        case "FIELDS":
                            // RuleSetting decides how a cell is filled when both axes are fields;
                            // see Get_FIELDS_FIELDS for the three rules.
                            result = Get_FIELDS_FIELDS(pFilter, pTotalsVariantConfiguration.RuleSetting);
                            break;
                        case "HOPCAPACITIES":
                            result = Get_FIELDS_FIELDOPTIONS(pFilter, "HOLDERSOPERATINGCAPACITY");
                            break;
                        case "HANDLINGROLES":
                            result = Get_FIELDS_FIELDOPTIONS(pFilter, "HANDLINGROLE");
                            break;
                        default:
                            result = Get_FIELDS_DATES(pFilter);
                            break;
                    }
                    break;
            }
            return result;
        }



        /// <summary>
        /// Keeps the catalogue configurations whose FieldName is in the set, with membership
        /// decided by the set's own comparer. Order follows
        /// Flight.GetAllTotalDisplayFieldConfigurations, not the set, so rows and columns appear in
        /// catalogue order. Selected names missing from the catalogue are dropped, and an empty set
        /// yields an empty list.
        /// </summary>
        private static List<DisplayFieldConfiguration> GetSelectedDisplayFieldConfigurations(HashSet<string> pSelectedTotalFieldNames)
        {
            return Flight.GetAllTotalDisplayFieldConfigurations().Where(x => pSelectedTotalFieldNames.Contains(x.FieldName)).ToList();
        }

        /// <summary>
        /// Looks up the configuration whose FieldName equals pFieldName, ignoring case.
        /// DefaultIfEmpty(null).First() gives the first hit or null rather than throwing. On a miss
        /// it retries once with "TOTALFLIGHTTIME"; the name test stops further recursion, so if
        /// that name is also absent the result is null. Example: "XYZ" fails, the recursive call
        /// looks up TOTALFLIGHTTIME, and its configuration or null is returned. The single-field
        /// builders test for null before using the result.
        /// </summary>
        private static DisplayFieldConfiguration GetDisplayFieldConfigurationForFieldName(string pFieldName)
        {
            DisplayFieldConfiguration result = Flight.GetAllTotalDisplayFieldConfigurations().Where(x => x.FieldName.Equals(pFieldName, StringComparison.InvariantCultureIgnoreCase)).DefaultIfEmpty(null).First();
            if (result == null && !pFieldName.Equals("TOTALFLIGHTTIME", StringComparison.InvariantCultureIgnoreCase))
            {
                result = GetDisplayFieldConfigurationForFieldName("TOTALFLIGHTTIME");
            }
            return result;
        }

        /// <summary>
        /// Filters DateRangeSet.GetPredefinedVariants by Code in the same way field names are
        /// filtered. Column order is the predefined order, and codes with no predefined variant are
        /// dropped.
        /// </summary>
        private static List<DateRangeSet> GetSelectedDateRanges(HashSet<string> pSelectedDateRangeCodes)
        {
            return DateRangeSet.GetPredefinedVariants().Where(x => pSelectedDateRangeCodes.Contains(x.Code)).ToList();
        }

        /// <summary>
        /// Builds each candidate composite characteristic set as a list of tokens. Each of the 15
        /// first-level strings is paired with each of the 16 second-level strings, joined by a
        /// space and trimmed. The empty entries let a first-level set or a single second-level flag
        /// stand alone; only the empty-plus-empty pair gives an empty string, which is removed,
        /// leaving 239 sets. Example: "ISAIRPLANE ISMULTI_ENGINE" with "ISTURBOPROP" gives
        /// [ISAIRPLANE, ISMULTI_ENGINE, ISTURBOPROP]. An empty first level with "ISDIESEL" gives
        /// [ISDIESEL].
        /// </summary>
        private static List<List<string>> GetAllAircraftCharacteristicCombinations()
        {
            var firstLevelList = new string[] { "ISAIRPLANE", "ISAIRPLANE ISSINGLE_ENGINE", "ISAIRPLANE ISSINGLE_ENGINE ISLAND", "ISAIRPLANE ISSINGLE_ENGINE ISSEA",
                "ISAIRPLANE ISMULTI_ENGINE", "ISAIRPLANE ISMULTI_ENGINE ISLAND", "ISAIRPLANE ISMULTI_ENGINE ISSEA", "ISHELICOPTER", "ISHELICOPTER ISSINGLE_ENGINE",
                "ISHELICOPTER ISSINGLE_ENGINE ISLAND", "ISHELICOPTER ISSINGLE_ENGINE ISSEA", "ISHELICOPTER ISMULTI_ENGINE", "ISHELICOPTER ISMULTI_ENGINE ISLAND",
                "ISHELICOPTER ISMULTI_ENGINE ISSEA", "" };
            var secondLevelList = new string[] { "", "ISTAILWHEEL", "ISCOMPLEX", "ISHIGH_PERFORMANCE", "ISRETRACTABLE", "ISRECIPROCATING_ENGINE",
                "ISTURBOCHARGED", "ISTURBONORMALIZED", "ISTURBINE", "ISTURBOPROP", "ISTURBOJET", "ISTURBOFAN", "ISTURBOSHAFT",
                "ISDIESEL", "ISELECTRIC", "ISMULTICREW" };
            // Trim removes the space an empty half leaves behind, so "ISHELICOPTER " becomes
            // "ISHELICOPTER". The split and the empty-token filter then give clean tokens even if
            // a list entry carries extra spaces.
            return firstLevelList.SelectMany(s1 => secondLevelList, (s1, s2) => { return string.Format("{0} {1}", s1, s2).Trim(); }).Where(x => x != string.Empty)
                .Select(x => { return x.Split(" ".ToCharArray()).Select(y => y.Trim()).Where(y => y != string.Empty).ToList(); }).ToList();
        }



        /// <summary>
        /// Puts the selected fields in the rows and the selected date ranges in the columns; each
        /// cell sums one field over the records that fall in one range. Returns null unless at
        /// least one field and one date range code are selected. A record that falls in several
        /// ranges adds into each of those columns.
        /// </summary>
        private static ResultMatrix Get_FIELDS_DATES(FilterNode pFilter)
        {
            ResultMatrix result = null;
            var selectedTotalFieldNameSet = TotalsSettings.GetSelectedTotalFieldNames();
            var selectedDateRangeCodeSet = TotalsSettings.GetSelectedDateRangeCodes();
            if (selectedTotalFieldNameSet.Count > 0 && selectedDateRangeCodeSet.Count > 0)
            {
                var matchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = GetSelectedDisplayFieldConfigurations(selectedTotalFieldNameSet);
                var selectedDateRanges = GetSelectedDateRanges(selectedDateRangeCodeSet);
                // The constructor takes the column count first and the row count second, and the
                // indexer below also takes column then row. Every builder in this class keeps that
                // order, so swapping the arguments would transpose the table.
                result = new ResultMatrix(selectedDateRanges.Count, selectedDisplayFieldConfigurations.Count);
                // Columns get the prior-totals setup from the date-range overload and rows from
                // the field-configuration overload, matching what each axis holds.
                result.ConfigureColumnsAffectedByPriorTotals(selectedDateRanges);
                result.ConfigureRowsAffectedByPriorTotals(selectedDisplayFieldConfigurations);
                // Each row carries the value type of its own field, so a row holding a time field
                // and a row holding a count keep separate types. The types go on rows because the
                // fields run down the rows in this layout.
                result.RowTypes = selectedDisplayFieldConfigurations.Select(x => x.FieldType).ToArray();
                for (int columnIndex = 0; columnIndex < selectedDateRanges.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDateRanges[columnIndex].Title);
                    // Matchers are appended in column order, so a matcher's position in the list
                    // equals its column index. The indexes returned by GetMatchingIndexes are used
                    // as column numbers on that basis.
                    matchers.Add(new DateRangeMatcher(selectedDateRanges[columnIndex].Code));
                }
                for (int rowIndex = 0; rowIndex < selectedDisplayFieldConfigurations.Count; rowIndex += 1)
                {
                    result.SetRowCaption(rowIndex, selectedDisplayFieldConfigurations[rowIndex].FormattedName);
                }
                // The processor is built from the same configurations whose values are summed.
                // Each record that matches is passed to it before any of its values are read.
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                // Records come from GetDataTable with the filter, the selected configurations, no
                // extra field list and all three flags false. The fields-row builders share this
                // pattern with the airline builders.
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, false, false, false))
                {
                    // A record that falls in none of the selected ranges is skipped without being
                    // processed or summed.
                    var matchingIndexes = Matcher.GetMatchingIndexes(matchers, rawRecord);
                    if (matchingIndexes.Count > 0)
                    {
                        // Process is called once per record, ahead of the column loop, even when
                        // the record matches several columns.
                        processor.Process(rawRecord);
                        foreach (var matchingIndex in matchingIndexes)
                        {
                            for (int dataRowIndex = 0; dataRowIndex < selectedDisplayFieldConfigurations.Count; dataRowIndex += 1)
                            {
                                result[matchingIndex, dataRowIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfigurations[dataRowIndex].FieldName]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a square matrix with the same selected fields on both axes. Cell (column c, row
        /// r) gathers the records in which both field c and field r are above zero. With
        /// pRuleSetting "NBFLIGHTS" the cell counts those records. With "TOTALSLIMITED" it adds the
        /// smaller of the two values when the field types match. Any other setting adds field c's
        /// value. Returns null when nothing remains selected once the two count fields are removed.
        /// </summary>
        private static ResultMatrix Get_FIELDS_FIELDS(FilterNode pFilter, string pRuleSetting)
        {
            ResultMatrix result = null;
            var selectedTotalFieldNameSet = TotalsSettings.GetSelectedTotalFieldNames();
            // The two count fields are removed before the axes are built, so they never appear as
            // rows or columns here. If they were the only selections, the method returns null.
            var totalFieldNamesToRemove = new string[] { "NB_FLIGHTS", "NB_DAYS_WITH_FLIGHTS" };
            // Except yields a new sequence, and the new HashSet wraps it, so the set returned by
            // TotalsSettings is left as it was.
            selectedTotalFieldNameSet = new HashSet<string>(selectedTotalFieldNameSet.Except(totalFieldNamesToRemove));
            if (selectedTotalFieldNameSet.Count > 0)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                // The same configuration list serves both axes, so row i and column i always name
                // the same field and the diagonal pairs each field with itself.
                var selectedDisplayFieldConfigurations = GetSelectedDisplayFieldConfigurations(selectedTotalFieldNameSet);
                result = new ResultMatrix(selectedDisplayFieldConfigurations.Count, selectedDisplayFieldConfigurations.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDisplayFieldConfigurations);
                result.ConfigureRowsAffectedByPriorTotals(selectedDisplayFieldConfigurations);
                // Under "NBFLIGHTS" every cell is a count, so one cell type for the whole matrix
                // is taken from the NB_FLIGHTS configuration. Under the other rules a cell holds a
                // value of its column's field, so types are set per column.
                switch (pRuleSetting)
                {
                    case "TOTALSLIMITED":
                        result.ColumnTypes = selectedDisplayFieldConfigurations.Select(x => x.FieldType).ToArray();
                        break;
                    case "NBFLIGHTS":
                        // NB_FLIGHTS is looked up in the full catalogue even though it was removed
                        // from the selection, because it is needed only for the cell type and the
                        // matrix setup.
                        var nbOfFlightsDisplayFieldConfigurations = GetDisplayFieldConfigurationForFieldName("NB_FLIGHTS");
                        result.CellType = nbOfFlightsDisplayFieldConfigurations.FieldType;
                        result.ConfigureMatrixAffectedByPriorTotals(nbOfFlightsDisplayFieldConfigurations);
                        break;
                    default:
                        result.ColumnTypes = selectedDisplayFieldConfigurations.Select(x => x.FieldType).ToArray();
                        break;
                }
                for (int columnIndex = 0; columnIndex < selectedDisplayFieldConfigurations.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDisplayFieldConfigurations[columnIndex].FormattedName);
                    // A column matches a record only when its field is strictly greater than zero,
                    // so zero and negative values leave the record out of that column.
                    columnMatchers.Add(new NumericComparisonMatcher(selectedDisplayFieldConfigurations[columnIndex].FieldName, 0, NumericComparisonMatcher.ComparisonOperation.GreaterThan));
                }
                for (int rowIndex = 0; rowIndex < selectedDisplayFieldConfigurations.Count; rowIndex += 1)
                {
                    result.SetRowCaption(rowIndex, selectedDisplayFieldConfigurations[rowIndex].FormattedName);
                    // The row matchers are built exactly like the column matchers. For any record,
                    // the row and column index sets are therefore the same list of fields with a
                    // positive value.
                    rowMatchers.Add(new NumericComparisonMatcher(selectedDisplayFieldConfigurations[rowIndex].FieldName, 0, NumericComparisonMatcher.ComparisonOperation.GreaterThan));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, false, false, false))
                {
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        // Row matching is evaluated only after at least one column matched.
                        // Because both matcher lists are equal, this inner test passes whenever
                        // the outer one does.
                        var rowMatchingIndexes = Matcher.GetMatchingIndexes(rowMatchers, rawRecord);
                        if (rowMatchingIndexes.Count > 0)
                        {
                            // Processing happens once per record, before the double loop reads
                            // values from it.
                            processor.Process(rawRecord);
                            foreach (var columnIndex in columnMatchingIndexes)
                            {
                                foreach (var rowIndex in rowMatchingIndexes)
                                {
                                    if (pRuleSetting == "NBFLIGHTS")
                                    {
                                        // Example: a record with A = 2.0 and B = 1.5, both
                                        // positive, adds 1 to (A,A), (A,B), (B,A) and (B,B) under
                                        // "NBFLIGHTS", so each cell counts the records that have
                                        // both fields.
                                        result[columnIndex, rowIndex] += 1;
                                    }
                                    else if (pRuleSetting == "TOTALSLIMITED" && selectedDisplayFieldConfigurations[columnIndex].FieldType == selectedDisplayFieldConfigurations[rowIndex].FieldType)
                                    {
                                        // Under "TOTALSLIMITED" with equal field types, the same
                                        // record adds min(2.0, 1.5) = 1.5 to both (A,B) and (B,A),
                                        // and each diagonal cell gets its own field's value. If
                                        // the types differ, the pair falls through to the
                                        // column-value branch.
                                        result[columnIndex, rowIndex] += Math.Min(Convert.ToDouble(rawRecord[selectedDisplayFieldConfigurations[columnIndex].FieldName]), Convert.ToDouble(rawRecord[selectedDisplayFieldConfigurations[rowIndex].FieldName]));
                                    }
                                    else
                                    {
                                        // Under the default rule, (A,B) gets 2.0 and (B,A) gets
                                        // 1.5. Each cell is therefore field c's total over the
                                        // records where field r is also positive, and a diagonal
                                        // cell is the plain total of its field over the records
                                        // where that field is positive.
                                        result[columnIndex, rowIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfigurations[columnIndex].FieldName]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts the selected fields in the rows and one column per distinct option of
        /// fieldOptionFieldName found under the filter. A record adds every selected field into the
        /// column whose FIELDVALUE equals the record's value for that field. Returns null when no
        /// field is selected or the filter yields no options.
        /// </summary>
        private static ResultMatrix Get_FIELDS_FIELDOPTIONS(FilterNode pFilter, string fieldOptionFieldName)
        {
            ResultMatrix result = null;
            var selectedTotalFieldNameSet = TotalsSettings.GetSelectedTotalFieldNames();
            // Options come from a FilterEvaluator over the same filter that selects the records.
            // Each option row supplies a FIELDOPTION text for the caption and a FIELDVALUE integer
            // for the matcher.
            var fieldOptions = new FilterEvaluator(pFilter).GetDistinctFieldOptions(fieldOptionFieldName);
            if (selectedTotalFieldNameSet.Count > 0 && fieldOptions.Count > 0)
            {
                var matchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = GetSelectedDisplayFieldConfigurations(selectedTotalFieldNameSet);
                // The column count is the number of options and the row count the number of
                // fields, following the column-then-row order of the constructor.
                result = new ResultMatrix(fieldOptions.Count, selectedDisplayFieldConfigurations.Count);
                // Only the rows get a prior-totals setup here; option columns have no counterpart
                // call, unlike date-range columns.
                result.ConfigureRowsAffectedByPriorTotals(selectedDisplayFieldConfigurations);
                result.RowTypes = selectedDisplayFieldConfigurations.Select(x => x.FieldType).ToArray();
                for (int columnIndex = 0; columnIndex < fieldOptions.Count; columnIndex += 1)
                {
                    var fieldOption = fieldOptions[columnIndex];
                    // An empty option text is shown as "(not specified)". The matcher still uses
                    // the numeric FIELDVALUE, so that column gathers the records holding that
                    // number.
                    var caption = fieldOption["FIELDOPTION"].ToString() == string.Empty ? "(not specified)" : fieldOption["FIELDOPTION"].ToString();
                    result.SetColumnCaption(columnIndex, caption);
                    // Matchers are appended in column order, so a returned match index is a column
                    // index.
                    matchers.Add(new IntegerFieldMatcher(fieldOptionFieldName, Convert.ToInt32(fieldOption["FIELDVALUE"])));
                }
                for (int rowIndex = 0; rowIndex < selectedDisplayFieldConfigurations.Count; rowIndex += 1)
                {
                    result.SetRowCaption(rowIndex, selectedDisplayFieldConfigurations[rowIndex].FormattedName);
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, false, false, false))
                {
                    // All matching option columns are collected, and the record is added into each
                    // of them.
                    var matchingIndexes = Matcher.GetMatchingIndexes(matchers, rawRecord);
                    if (matchingIndexes.Count > 0)
                    {
                        processor.Process(rawRecord);
                        foreach (var matchingIndex in matchingIndexes)
                        {
                            for (int dataRowIndex = 0; dataRowIndex < selectedDisplayFieldConfigurations.Count; dataRowIndex += 1)
                            {
                                // Sums run down the rows of each matched option column, one row
                                // per selected field, as in Get_FIELDS_DATES.
                                result[matchingIndex, dataRowIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfigurations[dataRowIndex].FieldName]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts one row per distinct aircraft type under the filter and one column per selected
        /// date range. Every cell sums the single field named by pFieldSetting, or its
        /// TOTALFLIGHTTIME fallback. Returns null unless types, date ranges and a field
        /// configuration are all available. A record lands in at most one type row but may fill
        /// several date columns.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTTYPES_DATES(FilterNode pFilter, string pFieldSetting)
        {
            ResultMatrix result = null;
            var selectedDateRangeCodeSet = TotalsSettings.GetSelectedDateRangeCodes();
            var aircraftTypes = new FilterEvaluator(pFilter).GetDistinctAircraftTypes();
            // The configuration is resolved before the emptiness test, so a name with neither a
            // match nor a fallback turns into a null result rather than a failure further on.
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (aircraftTypes.Count > 0 && selectedDateRangeCodeSet.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                // The single configuration is wrapped in a one-item list because the processor and
                // GetDataTable take a list.
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                var selectedDateRanges = GetSelectedDateRanges(selectedDateRangeCodeSet);
                // Date ranges are the columns and types the rows, so the constructor gets the
                // range count first.
                result = new ResultMatrix(selectedDateRanges.Count, aircraftTypes.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDateRanges);
                // Every cell holds the same field, so the prior-totals setup and the value type
                // apply to the whole matrix rather than to a row or column.
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                for (int columnIndex = 0; columnIndex < selectedDateRanges.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDateRanges[columnIndex].Title);
                    columnMatchers.Add(new DateRangeMatcher(selectedDateRanges[columnIndex].Code));
                }
                for (int rowIndex = 0; rowIndex < aircraftTypes.Count; rowIndex += 1)
                {
                    var aircraftType = aircraftTypes[rowIndex];
                    var caption = string.Empty;
                    // A type id of 0 gets the placeholder caption. Its matcher is still created
                    // with id 0, so records carrying that id are grouped in this row.
                    if (Convert.ToInt32(aircraftType["AIRCRAFTTYPEID"]) == 0)
                    {
                        caption = "(not specified)";
                    }
                    else
                    {
                        // The caption is manufacturer and model, plus the abbreviation in
                        // parentheses when it is non-empty and differs from the model; Trim
                        // removes spaces left by empty parts. Example: "Mfr", "M1", "M1" gives
                        // "Mfr M1". With abbreviation "A1" it gives "Mfr M1 (A1)". An empty
                        // manufacturer gives "M1".
                        caption = (aircraftType["MANUFACTURER"] + " " + aircraftType["MODEL"] + (Convert.ToString(aircraftType["ABBREVIATION"]) != string.Empty && Convert.ToString(aircraftType["ABBREVIATION"]) != Convert.ToString(aircraftType["MODEL"]) ? " (" + aircraftType["ABBREVIATION"] + ")" : string.Empty)).Trim();
                    }
                    result.SetRowCaption(rowIndex, caption);
                    // Row matchers are appended in row order, so GetMatchingIndex yields a row
                    // index directly.
                    rowMatchers.Add(new AircraftTypeMatcher(Convert.ToInt32(aircraftType["AIRCRAFTTYPEID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                // The type, registration and characteristic builders call GetDataTable with flags
                // true, true, false. The fields-row and airline builders pass false for both of
                // the first two flags.
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, true, true, false))
                {
                    // Columns are tested first, so a record outside every selected range is
                    // dropped before the row lookup.
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        // Only one row index is taken. A negative result means the record's type
                        // matches no row, and the record is skipped.
                        var rowMatchingIndex = Matcher.GetMatchingIndex(rowMatchers, rawRecord);
                        if (rowMatchingIndex >= 0)
                        {
                            // Processed only after both a column and a row match, and once per
                            // record regardless of how many columns match.
                            processor.Process(rawRecord);
                            foreach (var columnMatchingIndex in columnMatchingIndexes)
                            {
                                // Example: a record of the type in row 1 with value 2.5, falling
                                // in ranges 0 and 1, adds 2.5 to cells (0,1) and (1,1).
                                result[columnMatchingIndex, rowMatchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts aircraft types in the rows and every selected total field in the columns, so each
        /// row is one type's line of totals. Returns null when no field is selected or no type is
        /// found. Each record goes to one row only, so no record is counted in two rows.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTTYPES_FIELDS(FilterNode pFilter)
        {
            ResultMatrix result = null;
            var selectedTotalFieldNameSet = TotalsSettings.GetSelectedTotalFieldNames();
            var aircraftTypes = new FilterEvaluator(pFilter).GetDistinctAircraftTypes();
            if (selectedTotalFieldNameSet.Count > 0 && aircraftTypes.Count > 0)
            {
                var matchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = GetSelectedDisplayFieldConfigurations(selectedTotalFieldNameSet);
                // The column count is the number of fields and the row count the number of types.
                result = new ResultMatrix(selectedDisplayFieldConfigurations.Count, aircraftTypes.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDisplayFieldConfigurations);
                // Field types follow the columns here because the fields run across; the
                // fields-row builders set RowTypes instead.
                result.ColumnTypes = selectedDisplayFieldConfigurations.Select(x => x.FieldType).ToArray();
                for (int columnIndex = 0; columnIndex < selectedDisplayFieldConfigurations.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDisplayFieldConfigurations[columnIndex].FormattedName);
                }
                for (int rowIndex = 0; rowIndex < aircraftTypes.Count; rowIndex += 1)
                {
                    var aircraftType = aircraftTypes[rowIndex];
                    var caption = string.Empty;
                    if (Convert.ToInt32(aircraftType["AIRCRAFTTYPEID"]) == 0)
                    {
                        caption = "(not specified)";
                    }
                    else
                    {
                        // Uses the same caption rule as Get_AIRCRAFTTYPES_DATES, with "(not
                        // specified)" for id 0.
                        caption = (aircraftType["MANUFACTURER"] + " " + aircraftType["MODEL"] + (Convert.ToString(aircraftType["ABBREVIATION"]) != string.Empty && Convert.ToString(aircraftType["ABBREVIATION"]) != Convert.ToString(aircraftType["MODEL"]) ? " (" + aircraftType["ABBREVIATION"] + ")" : string.Empty)).Trim();
                    }
                    result.SetRowCaption(rowIndex, caption);
                    matchers.Add(new AircraftTypeMatcher(Convert.ToInt32(aircraftType["AIRCRAFTTYPEID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, true, true, false))
                {
                    // A single matcher list is enough because the columns are fields rather than
                    // conditions; all fields are added to the one matched row.
                    var matchingIndex = Matcher.GetMatchingIndex(matchers, rawRecord);
                    if (matchingIndex >= 0)
                    {
                        processor.Process(rawRecord);
                        for (int dataColumnIndex = 0; dataColumnIndex < selectedDisplayFieldConfigurations.Count; dataColumnIndex += 1)
                        {
                            // The indexer takes column then row, so the field index comes first
                            // and the matched type row second.
                            result[dataColumnIndex, matchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfigurations[dataColumnIndex].FieldName]);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts aircraft types in the rows and the options of fieldOptionFieldName in the columns,
        /// summing the pFieldSetting field in each cell. Types, options and a field configuration
        /// are all needed, or the result is null.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTTYPES_FIELDOPTIONS(FilterNode pFilter, string pFieldSetting, string fieldOptionFieldName)
        {
            ResultMatrix result = null;
            var aircraftTypes = new FilterEvaluator(pFilter).GetDistinctAircraftTypes();
            // A second FilterEvaluator over the same filter supplies the option columns; each
            // lookup uses its own evaluator instance.
            var fieldOptions = new FilterEvaluator(pFilter).GetDistinctFieldOptions(fieldOptionFieldName);
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (aircraftTypes.Count > 0 && fieldOptions.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                result = new ResultMatrix(fieldOptions.Count, aircraftTypes.Count);
                // Unlike the date variant, this builder makes no column prior-totals call, only
                // the whole-matrix setup.
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                for (int columnIndex = 0; columnIndex < fieldOptions.Count; columnIndex += 1)
                {
                    var fieldOption = fieldOptions[columnIndex];
                    var caption = fieldOption["FIELDOPTION"].ToString() == string.Empty ? "(not specified)" : fieldOption["FIELDOPTION"].ToString();
                    result.SetColumnCaption(columnIndex, caption);
                    // Each option column matches records whose fieldOptionFieldName value equals
                    // the option's FIELDVALUE.
                    columnMatchers.Add(new IntegerFieldMatcher(fieldOptionFieldName, Convert.ToInt32(fieldOption["FIELDVALUE"])));
                }
                for (int rowIndex = 0; rowIndex < aircraftTypes.Count; rowIndex += 1)
                {
                    var aircraftType = aircraftTypes[rowIndex];
                    var caption = string.Empty;
                    if (Convert.ToInt32(aircraftType["AIRCRAFTTYPEID"]) == 0)
                    {
                        caption = "(not specified)";
                    }
                    else
                    {
                        caption = (aircraftType["MANUFACTURER"] + " " + aircraftType["MODEL"] + (Convert.ToString(aircraftType["ABBREVIATION"]) != string.Empty && Convert.ToString(aircraftType["ABBREVIATION"]) != Convert.ToString(aircraftType["MODEL"]) ? " (" + aircraftType["ABBREVIATION"] + ")" : string.Empty)).Trim();
                    }
                    result.SetRowCaption(rowIndex, caption);
                    rowMatchers.Add(new AircraftTypeMatcher(Convert.ToInt32(aircraftType["AIRCRAFTTYPEID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, true, true, false))
                {
                    // Every option column the record matches is collected before the single type
                    // row is looked up.
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        var rowMatchingIndex = Matcher.GetMatchingIndex(rowMatchers, rawRecord);
                        if (rowMatchingIndex >= 0)
                        {
                            processor.Process(rawRecord);
                            foreach (var columnMatchingIndex in columnMatchingIndexes)
                            {
                                // The one field value goes into each matched option column within
                                // the record's type row.
                                result[columnMatchingIndex, rowMatchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Works like Get_AIRCRAFTTYPES_DATES, but its rows are the distinct aircraft returned by
        /// GetDistinctAircraftRegistrations. Rows are keyed by AIRCRAFTID and captioned with
        /// REGISTRATION. Returns null unless aircraft, date ranges and a field configuration are
        /// all available.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTREGISTRATIONS_DATES(FilterNode pFilter, string pFieldSetting)
        {
            ResultMatrix result = null;
            var selectedDateRangeCodeSet = TotalsSettings.GetSelectedDateRangeCodes();
            var aircraftRegistrations = new FilterEvaluator(pFilter).GetDistinctAircraftRegistrations();
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (aircraftRegistrations.Count > 0 && selectedDateRangeCodeSet.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                var selectedDateRanges = GetSelectedDateRanges(selectedDateRangeCodeSet);
                // Date ranges give the columns and aircraft the rows.
                result = new ResultMatrix(selectedDateRanges.Count, aircraftRegistrations.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDateRanges);
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                for (int columnIndex = 0; columnIndex < selectedDateRanges.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDateRanges[columnIndex].Title);
                    columnMatchers.Add(new DateRangeMatcher(selectedDateRanges[columnIndex].Code));
                }
                for (int rowIndex = 0; rowIndex < aircraftRegistrations.Count; rowIndex += 1)
                {
                    var aircraftData = aircraftRegistrations[rowIndex];
                    // Aircraft id 0 gets "(not specified)". Any other id shows its registration
                    // text as it is, even when that text is empty.
                    var caption = Convert.ToInt32(aircraftData["AIRCRAFTID"]) == 0 ? "(not specified)" : Convert.ToString(aircraftData["REGISTRATION"]);
                    result.SetRowCaption(rowIndex, caption);
                    // The matcher is keyed by AIRCRAFTID rather than registration text, so two
                    // aircraft rows with the same text still collect separate records.
                    rowMatchers.Add(new AircraftMatcher(Convert.ToInt32(aircraftData["AIRCRAFTID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, true, true, false))
                {
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        var rowMatchingIndex = Matcher.GetMatchingIndex(rowMatchers, rawRecord);
                        if (rowMatchingIndex >= 0)
                        {
                            // Processed once per record, after both its range columns and its
                            // aircraft row are known.
                            processor.Process(rawRecord);
                            foreach (var columnMatchingIndex in columnMatchingIndexes)
                            {
                                // Example: an aircraft in row 3 with value 1.2, in ranges 0 and 2,
                                // adds 1.2 to (0,3) and (2,3).
                                result[columnMatchingIndex, rowMatchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts aircraft in the rows and every selected total field in the columns. Each record
        /// adds all of its field values to the single row of its aircraft. Returns null when no
        /// field is selected or no aircraft is found.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTREGISTRATIONS_FIELDS(FilterNode pFilter)
        {
            ResultMatrix result = null;
            var selectedTotalFieldNameSet = TotalsSettings.GetSelectedTotalFieldNames();
            var aircraftRegistrations = new FilterEvaluator(pFilter).GetDistinctAircraftRegistrations();
            if (selectedTotalFieldNameSet.Count > 0 && aircraftRegistrations.Count > 0)
            {
                var matchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = GetSelectedDisplayFieldConfigurations(selectedTotalFieldNameSet);
                result = new ResultMatrix(selectedDisplayFieldConfigurations.Count, aircraftRegistrations.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDisplayFieldConfigurations);
                // Per-column types, since each column is one field.
                result.ColumnTypes = selectedDisplayFieldConfigurations.Select(x => x.FieldType).ToArray();
                for (int columnIndex = 0; columnIndex < selectedDisplayFieldConfigurations.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDisplayFieldConfigurations[columnIndex].FormattedName);
                }
                for (int rowIndex = 0; rowIndex < aircraftRegistrations.Count; rowIndex += 1)
                {
                    var aircraftData = aircraftRegistrations[rowIndex];
                    var caption = Convert.ToInt32(aircraftData["AIRCRAFTID"]) == 0 ? "(not specified)" : Convert.ToString(aircraftData["REGISTRATION"]);
                    result.SetRowCaption(rowIndex, caption);
                    matchers.Add(new AircraftMatcher(Convert.ToInt32(aircraftData["AIRCRAFTID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                // Uses the same record request as the type builders: no extra field list and flags
                // true, true, false.
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, true, true, false))
                {
                    var matchingIndex = Matcher.GetMatchingIndex(matchers, rawRecord);
                    if (matchingIndex >= 0)
                    {
                        processor.Process(rawRecord);
                        for (int dataColumnIndex = 0; dataColumnIndex < selectedDisplayFieldConfigurations.Count; dataColumnIndex += 1)
                        {
                            // Column index first, then the aircraft row.
                            result[dataColumnIndex, matchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfigurations[dataColumnIndex].FieldName]);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts aircraft in the rows and the options of fieldOptionFieldName in the columns,
        /// summing the pFieldSetting field. Returns null when aircraft, options or the field
        /// configuration are missing.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTREGISTRATIONS_FIELDOPTIONS(FilterNode pFilter, string pFieldSetting, string fieldOptionFieldName)
        {
            ResultMatrix result = null;
            var fieldOptions = new FilterEvaluator(pFilter).GetDistinctFieldOptions(fieldOptionFieldName);
            var aircraftRegistrations = new FilterEvaluator(pFilter).GetDistinctAircraftRegistrations();
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (aircraftRegistrations.Count > 0 && fieldOptions.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                result = new ResultMatrix(fieldOptions.Count, aircraftRegistrations.Count);
                // Only the whole-matrix prior-totals setup is applied; option columns get no
                // column-level call.
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                for (int columnIndex = 0; columnIndex < fieldOptions.Count; columnIndex += 1)
                {
                    var fieldOption = fieldOptions[columnIndex];
                    var caption = fieldOption["FIELDOPTION"].ToString() == string.Empty ? "(not specified)" : fieldOption["FIELDOPTION"].ToString();
                    result.SetColumnCaption(columnIndex, caption);
                    columnMatchers.Add(new IntegerFieldMatcher(fieldOptionFieldName, Convert.ToInt32(fieldOption["FIELDVALUE"])));
                }
                for (int rowIndex = 0; rowIndex < aircraftRegistrations.Count; rowIndex += 1)
                {
                    var aircraftData = aircraftRegistrations[rowIndex];
                    var caption = Convert.ToInt32(aircraftData["AIRCRAFTID"]) == 0 ? "(not specified)" : Convert.ToString(aircraftData["REGISTRATION"]);
                    result.SetRowCaption(rowIndex, caption);
                    rowMatchers.Add(new AircraftMatcher(Convert.ToInt32(aircraftData["AIRCRAFTID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, true, true, false))
                {
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        var rowMatchingIndex = Matcher.GetMatchingIndex(rowMatchers, rawRecord);
                        if (rowMatchingIndex >= 0)
                        {
                            processor.Process(rawRecord);
                            foreach (var columnMatchingIndex in columnMatchingIndexes)
                            {
                                // A record adds its value into every matched option column in the
                                // row of its aircraft.
                                result[columnMatchingIndex, rowMatchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts the distinct texts of the AIRLINE field in the rows and the selected date ranges in
        /// the columns, summing the pFieldSetting field. Each text row supplies THETEXT for the
        /// caption and TEXTLOOKUPID for the matcher. Returns null when texts, ranges or the field
        /// configuration are missing.
        /// </summary>
        private static ResultMatrix Get_AIRLINES_DATES(FilterNode pFilter, string pFieldSetting)
        {
            ResultMatrix result = null;
            var selectedDateRangeCodeSet = TotalsSettings.GetSelectedDateRangeCodes();
            var airlineTexts = new FilterEvaluator(pFilter).GetDistinctTexts("AIRLINE");
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (airlineTexts.Count > 0 && selectedDateRangeCodeSet.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                var selectedDateRanges = GetSelectedDateRanges(selectedDateRangeCodeSet);
                result = new ResultMatrix(selectedDateRanges.Count, airlineTexts.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDateRanges);
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                for (int columnIndex = 0; columnIndex < selectedDateRanges.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDateRanges[columnIndex].Title);
                    columnMatchers.Add(new DateRangeMatcher(selectedDateRanges[columnIndex].Code));
                }
                for (int rowIndex = 0; rowIndex < airlineTexts.Count; rowIndex += 1)
                {
                    var airlineText = airlineTexts[rowIndex];
                    // An empty airline text is shown as "(not specified)", while its lookup id
                    // still keys the matcher.
                    var caption = (airlineText["THETEXT"]).ToString() == string.Empty ? "(not specified)" : (airlineText["THETEXT"]).ToString();
                    result.SetRowCaption(rowIndex, caption);
                    // AirlineMatcher is given the TEXTLOOKUPID, so rows are keyed by lookup id
                    // rather than by text.
                    rowMatchers.Add(new AirlineMatcher(Convert.ToInt32(airlineText["TEXTLOOKUPID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                // The airline builders pass "AIRLINE" as the extra field list together with three
                // false flags, unlike the type and registration builders.
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, new string[] { "AIRLINE" }, false, false, false))
                {
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        // Only one airline row is taken per record; a negative index skips the
                        // record.
                        var rowMatchingIndex = Matcher.GetMatchingIndex(rowMatchers, rawRecord);
                        if (rowMatchingIndex >= 0)
                        {
                            processor.Process(rawRecord);
                            foreach (var columnMatchingIndex in columnMatchingIndexes)
                            {
                                // Example: an airline row 0 record with value 3.0, in range 1,
                                // adds 3.0 to (1,0).
                                result[columnMatchingIndex, rowMatchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts airline texts in the rows and every selected total field in the columns. A record
        /// adds all of its fields to its one airline row. Returns null when no field is selected or
        /// no airline text is found.
        /// </summary>
        private static ResultMatrix Get_AIRLINES_FIELDS(FilterNode pFilter)
        {
            ResultMatrix result = null;
            var selectedTotalFieldNameSet = TotalsSettings.GetSelectedTotalFieldNames();
            var airlineTexts = new FilterEvaluator(pFilter).GetDistinctTexts("AIRLINE");
            if (selectedTotalFieldNameSet.Count > 0 && airlineTexts.Count > 0)
            {
                var matchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = GetSelectedDisplayFieldConfigurations(selectedTotalFieldNameSet);
                result = new ResultMatrix(selectedDisplayFieldConfigurations.Count, airlineTexts.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDisplayFieldConfigurations);
                result.ColumnTypes = selectedDisplayFieldConfigurations.Select(x => x.FieldType).ToArray();
                for (int columnIndex = 0; columnIndex < selectedDisplayFieldConfigurations.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDisplayFieldConfigurations[columnIndex].FormattedName);
                }
                for (int rowIndex = 0; rowIndex < airlineTexts.Count; rowIndex += 1)
                {
                    var airlineText = airlineTexts[rowIndex];
                    var caption = (airlineText["THETEXT"]).ToString() == string.Empty ? "(not specified)" : (airlineText["THETEXT"]).ToString();
                    result.SetRowCaption(rowIndex, caption);
                    // Matchers are appended in row order, keyed by TEXTLOOKUPID.
                    matchers.Add(new AirlineMatcher(Convert.ToInt32(airlineText["TEXTLOOKUPID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, new string[] { "AIRLINE" }, false, false, false))
                {
                    var matchingIndex = Matcher.GetMatchingIndex(matchers, rawRecord);
                    if (matchingIndex >= 0)
                    {
                        processor.Process(rawRecord);
                        for (int dataColumnIndex = 0; dataColumnIndex < selectedDisplayFieldConfigurations.Count; dataColumnIndex += 1)
                        {
                            // Column index is the field and row index the matched airline.
                            result[dataColumnIndex, matchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfigurations[dataColumnIndex].FieldName]);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts airline texts in the rows and the options of fieldOptionFieldName in the columns,
        /// summing one field. Returns null when texts, options or the field configuration are
        /// missing.
        /// </summary>
        private static ResultMatrix Get_AIRLINES_FIELDOPTIONS(FilterNode pFilter, string pFieldSetting, string fieldOptionFieldName)
        {
            ResultMatrix result = null;
            var fieldOptions = new FilterEvaluator(pFilter).GetDistinctFieldOptions(fieldOptionFieldName);
            var airlineTexts = new FilterEvaluator(pFilter).GetDistinctTexts("AIRLINE");
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (airlineTexts.Count > 0 && fieldOptions.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                result = new ResultMatrix(fieldOptions.Count, airlineTexts.Count);
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                for (int columnIndex = 0; columnIndex < fieldOptions.Count; columnIndex += 1)
                {
                    var fieldOption = fieldOptions[columnIndex];
                    var caption = fieldOption["FIELDOPTION"].ToString() == string.Empty ? "(not specified)" : fieldOption["FIELDOPTION"].ToString();
                    result.SetColumnCaption(columnIndex, caption);
                    columnMatchers.Add(new IntegerFieldMatcher(fieldOptionFieldName, Convert.ToInt32(fieldOption["FIELDVALUE"])));
                }
                for (int rowIndex = 0; rowIndex < airlineTexts.Count; rowIndex += 1)
                {
                    var airlineText = airlineTexts[rowIndex];
                    var caption = (airlineText["THETEXT"]).ToString() == string.Empty ? "(not specified)" : (airlineText["THETEXT"]).ToString();
                    result.SetRowCaption(rowIndex, caption);
                    rowMatchers.Add(new AirlineMatcher(Convert.ToInt32(airlineText["TEXTLOOKUPID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                // Airline records are requested with "AIRLINE" as the extra field list here too.
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, new string[] { "AIRLINE" }, false, false, false))
                {
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        var rowMatchingIndex = Matcher.GetMatchingIndex(rowMatchers, rawRecord);
                        if (rowMatchingIndex >= 0)
                        {
                            processor.Process(rawRecord);
                            foreach (var columnMatchingIndex in columnMatchingIndexes)
                            {
                                // The value goes into every matched option column in the record's
                                // airline row.
                                result[columnMatchingIndex, rowMatchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Takes its rows from GetDistinctAircraftAirlines rather than the AIRLINE texts, and puts
        /// date ranges in the columns, summing one field. Rows are matched with an
        /// IntegerFieldMatcher on "AIRCRAFTAIRLINE" against TEXTLOOKUPID rather than with
        /// AirlineMatcher. Returns null when texts, ranges or the field configuration are missing.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTAIRLINES_DATES(FilterNode pFilter, string pFieldSetting)
        {
            ResultMatrix result = null;
            var selectedDateRangeCodeSet = TotalsSettings.GetSelectedDateRangeCodes();
            var airlineTexts = new FilterEvaluator(pFilter).GetDistinctAircraftAirlines();
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (airlineTexts.Count > 0 && selectedDateRangeCodeSet.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                var selectedDateRanges = GetSelectedDateRanges(selectedDateRangeCodeSet);
                result = new ResultMatrix(selectedDateRanges.Count, airlineTexts.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDateRanges);
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                for (int columnIndex = 0; columnIndex < selectedDateRanges.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDateRanges[columnIndex].Title);
                    columnMatchers.Add(new DateRangeMatcher(selectedDateRanges[columnIndex].Code));
                }
                for (int rowIndex = 0; rowIndex < airlineTexts.Count; rowIndex += 1)
                {
                    var airlineText = airlineTexts[rowIndex];
                    var caption = (airlineText["THETEXT"]).ToString() == string.Empty ? "(not specified)" : (airlineText["THETEXT"]).ToString();
                    result.SetRowCaption(rowIndex, caption);
                    // The row matcher compares the record's AIRCRAFTAIRLINE value with the lookup
                    // id of the row.
                    rowMatchers.Add(new IntegerFieldMatcher("AIRCRAFTAIRLINE", Convert.ToInt32(airlineText["TEXTLOOKUPID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                // The three aircraft-airline builders are the only ones calling GetDataTable with
                // the last flag true and the first two false.
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, false, false, true))
                {
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        var rowMatchingIndex = Matcher.GetMatchingIndex(rowMatchers, rawRecord);
                        if (rowMatchingIndex >= 0)
                        {
                            processor.Process(rawRecord);
                            foreach (var columnMatchingIndex in columnMatchingIndexes)
                            {
                                // Example: a record in row 2 with value 0.8, in ranges 0 and 1,
                                // adds 0.8 to (0,2) and (1,2).
                                result[columnMatchingIndex, rowMatchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts aircraft-airline texts in the rows and every selected field in the columns. Each
        /// record's fields go to its single matched row. Returns null when no field is selected or
        /// no text is found.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTAIRLINES_FIELDS(FilterNode pFilter)
        {
            ResultMatrix result = null;
            var selectedTotalFieldNameSet = TotalsSettings.GetSelectedTotalFieldNames();
            var airlineTexts = new FilterEvaluator(pFilter).GetDistinctAircraftAirlines();
            if (selectedTotalFieldNameSet.Count > 0 && airlineTexts.Count > 0)
            {
                var matchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = GetSelectedDisplayFieldConfigurations(selectedTotalFieldNameSet);
                result = new ResultMatrix(selectedDisplayFieldConfigurations.Count, airlineTexts.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDisplayFieldConfigurations);
                result.ColumnTypes = selectedDisplayFieldConfigurations.Select(x => x.FieldType).ToArray();
                for (int columnIndex = 0; columnIndex < selectedDisplayFieldConfigurations.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDisplayFieldConfigurations[columnIndex].FormattedName);
                }
                for (int rowIndex = 0; rowIndex < airlineTexts.Count; rowIndex += 1)
                {
                    var airlineText = airlineTexts[rowIndex];
                    var caption = (airlineText["THETEXT"]).ToString() == string.Empty ? "(not specified)" : (airlineText["THETEXT"]).ToString();
                    result.SetRowCaption(rowIndex, caption);
                    // Keyed on AIRCRAFTAIRLINE, as in the date variant.
                    matchers.Add(new IntegerFieldMatcher("AIRCRAFTAIRLINE", Convert.ToInt32(airlineText["TEXTLOOKUPID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, false, false, true))
                {
                    var matchingIndex = Matcher.GetMatchingIndex(matchers, rawRecord);
                    if (matchingIndex >= 0)
                    {
                        processor.Process(rawRecord);
                        for (int dataColumnIndex = 0; dataColumnIndex < selectedDisplayFieldConfigurations.Count; dataColumnIndex += 1)
                        {
                            result[dataColumnIndex, matchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfigurations[dataColumnIndex].FieldName]);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts aircraft-airline texts in the rows and the options of fieldOptionFieldName in the
        /// columns, summing one field. Returns null when texts, options or the field configuration
        /// are missing.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTAIRLINES_FIELDOPTIONS(FilterNode pFilter, string pFieldSetting, string fieldOptionFieldName)
        {
            ResultMatrix result = null;
            var fieldOptions = new FilterEvaluator(pFilter).GetDistinctFieldOptions(fieldOptionFieldName);
            var airlineTexts = new FilterEvaluator(pFilter).GetDistinctAircraftAirlines();
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (airlineTexts.Count > 0 && fieldOptions.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                result = new ResultMatrix(fieldOptions.Count, airlineTexts.Count);
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                for (int columnIndex = 0; columnIndex < fieldOptions.Count; columnIndex += 1)
                {
                    var fieldOption = fieldOptions[columnIndex];
                    var caption = fieldOption["FIELDOPTION"].ToString() == string.Empty ? "(not specified)" : fieldOption["FIELDOPTION"].ToString();
                    result.SetColumnCaption(columnIndex, caption);
                    columnMatchers.Add(new IntegerFieldMatcher(fieldOptionFieldName, Convert.ToInt32(fieldOption["FIELDVALUE"])));
                }
                for (int rowIndex = 0; rowIndex < airlineTexts.Count; rowIndex += 1)
                {
                    var airlineText = airlineTexts[rowIndex];
                    var caption = (airlineText["THETEXT"]).ToString() == string.Empty ? "(not specified)" : (airlineText["THETEXT"]).ToString();
                    result.SetRowCaption(rowIndex, caption);
                    rowMatchers.Add(new IntegerFieldMatcher("AIRCRAFTAIRLINE", Convert.ToInt32(airlineText["TEXTLOOKUPID"])));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, false, false, true))
                {
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        var rowMatchingIndex = Matcher.GetMatchingIndex(rowMatchers, rawRecord);
                        if (rowMatchingIndex >= 0)
                        {
                            processor.Process(rawRecord);
                            foreach (var columnMatchingIndex in columnMatchingIndexes)
                            {
                                // The value goes into each matched option column in the one
                                // matched row.
                                result[columnMatchingIndex, rowMatchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Takes its rows from GetAircraftCharacteristicVariants, each a characteristic field name
        /// with a Present flag and a display name, and puts date ranges in the columns. Rows
        /// overlap: one record can match many variants and is added to every matched row for every
        /// matched column. The rows of a column can therefore sum to more than the records in that
        /// range. Returns null when variants, ranges or the field configuration are missing.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTCHARACTERISTICS_DATES(FilterNode pFilter, string pFieldSetting)
        {
            ResultMatrix result = null;
            var selectedDateRangeCodeSet = TotalsSettings.GetSelectedDateRangeCodes();
            var aircraftCharacteristicVariants = new FilterEvaluator(pFilter).GetAircraftCharacteristicVariants();
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (aircraftCharacteristicVariants.Count > 0 && selectedDateRangeCodeSet.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                var selectedDateRanges = GetSelectedDateRanges(selectedDateRangeCodeSet);
                result = new ResultMatrix(selectedDateRanges.Count, aircraftCharacteristicVariants.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDateRanges);
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                for (int columnIndex = 0; columnIndex < selectedDateRanges.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDateRanges[columnIndex].Title);
                    columnMatchers.Add(new DateRangeMatcher(selectedDateRanges[columnIndex].Code));
                }
                for (int rowIndex = 0; rowIndex < aircraftCharacteristicVariants.Count; rowIndex += 1)
                {
                    var aircraftCharacteristicVariant = aircraftCharacteristicVariants[rowIndex];
                    var present = Convert.ToBoolean(aircraftCharacteristicVariant["Present"]);
                    // A variant with Present false is captioned with "Not " in front, so a display
                    // name X becomes "Not X".
                    result.SetRowCaption(rowIndex, (present ? "" : "Not ") + Convert.ToString(aircraftCharacteristicVariant["DisplayName"]));
                    // The matcher gets the field name and the Present flag, pairing the
                    // characteristic with the value it must have.
                    rowMatchers.Add(new AircraftCharacteristicMatcher(Convert.ToString(aircraftCharacteristicVariant["FieldName"]), present));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                // The variant list goes to GetDataTable as a seventh argument. Only the
                // characteristic and composite builders supply it.
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, true, true, false, aircraftCharacteristicVariants))
                {
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        // Unlike the type and registration builders, all matching rows are
                        // collected instead of a single one.
                        var rowMatchingIndexes = Matcher.GetMatchingIndexes(rowMatchers, rawRecord);
                        if (rowMatchingIndexes.Count > 0)
                        {
                            processor.Process(rawRecord);
                            foreach (var columnMatchingIndex in columnMatchingIndexes)
                            {
                                foreach (var rowMatchingIndex in rowMatchingIndexes)
                                {
                                    // Example: a record matching rows 0 and 4 and ranges 0 and 1,
                                    // with value 1.0, adds 1.0 to four cells: (0,0), (0,4), (1,0)
                                    // and (1,4).
                                    result[columnMatchingIndex, rowMatchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts characteristic variants in the rows and every selected field in the columns. A
        /// record adds all of its fields to each variant row it matches, so a record can count in
        /// several rows. Returns null when no field is selected or no variant exists.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTCHARACTERISTICS_FIELDS(FilterNode pFilter)
        {
            ResultMatrix result = null;
            var selectedTotalFieldNameSet = TotalsSettings.GetSelectedTotalFieldNames();
            var aircraftCharacteristicVariants = new FilterEvaluator(pFilter).GetAircraftCharacteristicVariants();
            if (selectedTotalFieldNameSet.Count > 0 && aircraftCharacteristicVariants.Count > 0)
            {
                var matchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = GetSelectedDisplayFieldConfigurations(selectedTotalFieldNameSet);
                result = new ResultMatrix(selectedDisplayFieldConfigurations.Count, aircraftCharacteristicVariants.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDisplayFieldConfigurations);
                result.ColumnTypes = selectedDisplayFieldConfigurations.Select(x => x.FieldType).ToArray();
                for (int columnIndex = 0; columnIndex < selectedDisplayFieldConfigurations.Count; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDisplayFieldConfigurations[columnIndex].FormattedName);
                }
                for (int rowIndex = 0; rowIndex < aircraftCharacteristicVariants.Count; rowIndex += 1)
                {
                    var aircraftCharacteristicVariant = aircraftCharacteristicVariants[rowIndex];
                    var present = Convert.ToBoolean(aircraftCharacteristicVariant["Present"]);
                    result.SetRowCaption(rowIndex, (present ? "" : "Not ") + Convert.ToString(aircraftCharacteristicVariant["DisplayName"]));
                    matchers.Add(new AircraftCharacteristicMatcher(Convert.ToString(aircraftCharacteristicVariant["FieldName"]), present));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                // Passes the variant list to GetDataTable as the seventh argument, as in the date
                // variant.
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, true, true, false, aircraftCharacteristicVariants))
                {
                    var matchingIndexes = Matcher.GetMatchingIndexes(matchers, rawRecord);
                    if (matchingIndexes.Count > 0)
                    {
                        processor.Process(rawRecord);
                        foreach (var matchingIndex in matchingIndexes)
                        {
                            for (int dataColumnIndex = 0; dataColumnIndex < selectedDisplayFieldConfigurations.Count; dataColumnIndex += 1)
                            {
                                // Repeated for each matched row, so a record matching three
                                // variants adds each of its fields three times across the table.
                                result[dataColumnIndex, matchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfigurations[dataColumnIndex].FieldName]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts characteristic variants in the rows and the options of fieldOptionFieldName in the
        /// columns, summing one field. A record fills every matched option column in every matched
        /// variant row. Returns null when variants, options or the field configuration are missing.
        /// </summary>
        private static ResultMatrix Get_AIRCRAFTCHARACTERISTICS_FIELDOPTIONS(FilterNode pFilter, string pFieldSetting, string fieldOptionFieldName)
        {
            ResultMatrix result = null;
            var fieldOptions = new FilterEvaluator(pFilter).GetDistinctFieldOptions(fieldOptionFieldName);
            var aircraftCharacteristicVariants = new FilterEvaluator(pFilter).GetAircraftCharacteristicVariants();
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (aircraftCharacteristicVariants.Count > 0 && fieldOptions.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                result = new ResultMatrix(fieldOptions.Count, aircraftCharacteristicVariants.Count);
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                for (int columnIndex = 0; columnIndex < fieldOptions.Count; columnIndex += 1)
                {
                    var fieldOption = fieldOptions[columnIndex];
                    var caption = fieldOption["FIELDOPTION"].ToString() == string.Empty ? "(not specified)" : fieldOption["FIELDOPTION"].ToString();
                    result.SetColumnCaption(columnIndex, caption);
                    columnMatchers.Add(new IntegerFieldMatcher(fieldOptionFieldName, Convert.ToInt32(fieldOption["FIELDVALUE"])));
                }
                for (int rowIndex = 0; rowIndex < aircraftCharacteristicVariants.Count; rowIndex += 1)
                {
                    var aircraftCharacteristicVariant = aircraftCharacteristicVariants[rowIndex];
                    var present = Convert.ToBoolean(aircraftCharacteristicVariant["Present"]);
                    result.SetRowCaption(rowIndex, (present ? "" : "Not ") + Convert.ToString(aircraftCharacteristicVariant["DisplayName"]));
                    rowMatchers.Add(new AircraftCharacteristicMatcher(Convert.ToString(aircraftCharacteristicVariant["FieldName"]), present));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, true, true, false, aircraftCharacteristicVariants))
                {
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        var rowMatchingIndexes = Matcher.GetMatchingIndexes(rowMatchers, rawRecord);
                        if (rowMatchingIndexes.Count > 0)
                        {
                            processor.Process(rawRecord);
                            foreach (var columnMatchingIndex in columnMatchingIndexes)
                            {
                                foreach (var rowMatchingIndex in rowMatchingIndexes)
                                {
                                    // Each pairing of a matched option column with a matched
                                    // variant row gets the same value.
                                    result[columnMatchingIndex, rowMatchingIndex] += Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts composite characteristic sets in the rows and date ranges in the columns, summing
        /// one field. GetAircraftCharacteristicCombinations receives the 239 candidates and returns
        /// tuples, with Item1 as the caption and Item2 as the list of characteristic names. A
        /// record adds into every set it matches. Returns null when no set, range or field
        /// configuration is available.
        /// </summary>
        private static ResultMatrix Get_COMPOSITEAC_DATES(FilterNode pFilter, string pFieldSetting)
        {
            ResultMatrix result = null;
            var selectedDateRangeCodeSet = TotalsSettings.GetSelectedDateRangeCodes();
            // The candidate list is rebuilt on each call, because
            // GetAllAircraftCharacteristicCombinations holds no cache.
            var compositeAircraftVariants = new FilterEvaluator(pFilter).GetAircraftCharacteristicCombinations(GetAllAircraftCharacteristicCombinations());
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (compositeAircraftVariants.Count > 0 && selectedDateRangeCodeSet.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                var selectedDateRanges = GetSelectedDateRanges(selectedDateRangeCodeSet);
                result = new ResultMatrix(selectedDateRanges.Count, compositeAircraftVariants.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDateRanges);
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                // The bound <= Count - 1 behaves like < Count; with zero ranges it becomes -1 and
                // the loop does not run.
                for (int columnIndex = 0; columnIndex <= selectedDateRanges.Count - 1; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDateRanges[columnIndex].Title);
                    columnMatchers.Add(new DateRangeMatcher(selectedDateRanges[columnIndex].Code));
                }
                for (int rowIndex = 0; rowIndex <= compositeAircraftVariants.Count - 1; rowIndex += 1)
                {
                    var compositeAircraftVariants2 = compositeAircraftVariants[rowIndex];
                    result.SetRowCaption(rowIndex, compositeAircraftVariants2.Item1);
                    // Each row matches through the whole name list of its set, passed to
                    // AircraftCharacteristicSetMatcher.
                    rowMatchers.Add(new AircraftCharacteristicSetMatcher(compositeAircraftVariants2.Item2));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                // The distinct union of names across the returned sets goes to GetDataTable, each
                // name once. Example: sets [ISAIRPLANE] and [ISAIRPLANE, ISCOMPLEX] give
                // [ISAIRPLANE, ISCOMPLEX].
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, true, true, false, compositeAircraftVariants.SelectMany(x => x.Item2).Distinct().ToList()))
                {
                    var columnMatchingIndexes = Matcher.GetMatchingIndexes(columnMatchers, rawRecord);
                    if (columnMatchingIndexes.Count > 0)
                    {
                        var rowMatchingIndexes = Matcher.GetMatchingIndexes(rowMatchers, rawRecord);
                        if (rowMatchingIndexes.Count > 0)
                        {
                            processor.Process(rawRecord);
                            foreach (var columnMatchingIndex in columnMatchingIndexes)
                            {
                                foreach (var rowMatchingIndex in rowMatchingIndexes)
                                {
                                    // The composite builders update cells through
                                    // result.Accumulate with column, row and value, instead of the
                                    // indexer's += used by the other builders.
                                    result.Accumulate(columnMatchingIndex, rowMatchingIndex, Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]));
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts composite sets in the rows and the options of fieldOptionFieldName in the columns,
        /// summing one field. It takes a single option column per record, and it alone among the
        /// option builders passes the option field name to GetDataTable. Returns null when sets,
        /// options or the field configuration are missing.
        /// </summary>
        private static ResultMatrix Get_COMPOSITEAC_FIELDOPTIONS(FilterNode pFilter, string pFieldSetting, string fieldOptionFieldName)
        {
            ResultMatrix result = null;
            var fieldOptions = new FilterEvaluator(pFilter).GetDistinctFieldOptions(fieldOptionFieldName);
            var compositeAircraftVariants = new FilterEvaluator(pFilter).GetAircraftCharacteristicCombinations(GetAllAircraftCharacteristicCombinations());
            var selectedDisplayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldSetting);
            if (compositeAircraftVariants.Count > 0 && fieldOptions.Count > 0 && selectedDisplayFieldConfiguration != null)
            {
                var columnMatchers = new List<Matcher>();
                var rowMatchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = new List<DisplayFieldConfiguration>() { selectedDisplayFieldConfiguration };
                result = new ResultMatrix(fieldOptions.Count, compositeAircraftVariants.Count);
                result.ConfigureMatrixAffectedByPriorTotals(selectedDisplayFieldConfiguration);
                result.CellType = selectedDisplayFieldConfiguration.FieldType;
                for (int columnIndex = 0; columnIndex <= fieldOptions.Count - 1; columnIndex += 1)
                {
                    var fieldOption = fieldOptions[columnIndex];
                    // An empty option text is shown as "(not specified)", as in the other option
                    // builders.
                    result.SetColumnCaption(columnIndex, fieldOption["FIELDOPTION"].ToString() == string.Empty ? "(not specified)" : fieldOption["FIELDOPTION"].ToString());
                    columnMatchers.Add(new IntegerFieldMatcher(fieldOptionFieldName, Convert.ToInt32(fieldOption["FIELDVALUE"])));
                }
                for (int rowIndex = 0; rowIndex <= compositeAircraftVariants.Count - 1; rowIndex += 1)
                {
                    var compositeAircraftVariants2 = compositeAircraftVariants[rowIndex];
                    result.SetRowCaption(rowIndex, compositeAircraftVariants2.Item1);
                    rowMatchers.Add(new AircraftCharacteristicSetMatcher(compositeAircraftVariants2.Item2));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                // The option field name is the extra field list here, with the union of set names
                // as the seventh argument.
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, new string[] { fieldOptionFieldName }, true, true, false, compositeAircraftVariants.SelectMany(x => x.Item2).Distinct().ToList()))
                {
                    // Only one option column is taken per record; a negative index skips the
                    // record.
                    var columnMatchingIndex = Matcher.GetMatchingIndex(columnMatchers, rawRecord);
                    if (columnMatchingIndex >= 0)
                    {
                        var rowMatchingIndexes = Matcher.GetMatchingIndexes(rowMatchers, rawRecord);
                        if (rowMatchingIndexes.Count > 0)
                        {
                            processor.Process(rawRecord);
                            foreach (var rowMatchingIndex in rowMatchingIndexes)
                            {
                                // The value is added through Accumulate into the single option
                                // column for every matched set row.
                                result.Accumulate(columnMatchingIndex, rowMatchingIndex, Convert.ToDouble(rawRecord[selectedDisplayFieldConfiguration.FieldName]));
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Puts composite sets in the rows and every selected field in the columns. A record adds
        /// all of its fields to each set it matches. Returns null when no field is selected or no
        /// set is found.
        /// </summary>
        private static ResultMatrix Get_COMPOSITEAC_FIELDS(FilterNode pFilter)
        {
            ResultMatrix result = null;
            var selectedTotalFieldNameSet = TotalsSettings.GetSelectedTotalFieldNames();
            var compositeAircraftVariants = new FilterEvaluator(pFilter).GetAircraftCharacteristicCombinations(GetAllAircraftCharacteristicCombinations());
            if (selectedTotalFieldNameSet.Count > 0 && compositeAircraftVariants.Count > 0)
            {
                var matchers = new List<Matcher>();
                var selectedDisplayFieldConfigurations = GetSelectedDisplayFieldConfigurations(selectedTotalFieldNameSet);
                result = new ResultMatrix(selectedDisplayFieldConfigurations.Count, compositeAircraftVariants.Count);
                result.ConfigureColumnsAffectedByPriorTotals(selectedDisplayFieldConfigurations);
                result.ColumnTypes = selectedDisplayFieldConfigurations.Select(x => x.FieldType).ToArray();
                for (int columnIndex = 0; columnIndex <= selectedDisplayFieldConfigurations.Count - 1; columnIndex += 1)
                {
                    result.SetColumnCaption(columnIndex, selectedDisplayFieldConfigurations[columnIndex].FormattedName);
                }
                for (int rowIndex = 0; rowIndex <= compositeAircraftVariants.Count - 1; rowIndex += 1)
                {
                    var compositeAircraftVariants2 = compositeAircraftVariants[rowIndex];
                    result.SetRowCaption(rowIndex, compositeAircraftVariants2.Item1);
                    matchers.Add(new AircraftCharacteristicSetMatcher(compositeAircraftVariants2.Item2));
                }
                var processor = new MultiRowValueProcessor(selectedDisplayFieldConfigurations);
                // Sends the distinct union of characteristic names from the kept sets to
                // GetDataTable, as the other composite builders do.
                foreach (CSGenericRecord rawRecord in ResultMatrix.GetDataTable(pFilter, selectedDisplayFieldConfigurations, null, true, true, false, compositeAircraftVariants.SelectMany(x => x.Item2).Distinct().ToList()))
                {
                    var matchingIndexes = Matcher.GetMatchingIndexes(matchers, rawRecord);
                    if (matchingIndexes.Count > 0)
                    {
                        processor.Process(rawRecord);
                        foreach (var matchingIndex in matchingIndexes)
                        {
                            for (int dataColumnIndex = 0; dataColumnIndex <= selectedDisplayFieldConfigurations.Count - 1; dataColumnIndex += 1)
                            {
                                // Adds through Accumulate, with the field as the column and the
                                // matched set as the row.
                                result.Accumulate(dataColumnIndex, matchingIndex, Convert.ToDouble(rawRecord[selectedDisplayFieldConfigurations[dataColumnIndex].FieldName]));
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
