/*
 * Builds a logbook report: it applies the user's field and comment choices, resolves placeholder
 * column headers, reads filtered flight rows and optional prior totals, and renders the result
 * with AsaSPReport. GenerateAsync first sets the Selected flags on fieldSettings and
 * commentSettings from index lists, then asks for columns, because the protected GetColumns helper
 * keeps only selected fields. GetPriorTotalsAsync and GetRowsAsync each build their own
 * ReportValueProvider from the same columns and run their record reads on the thread pool. Before
 * rendering, the shared report options receive time, unit and date-format settings from global
 * Setting values.
 */
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Dallatix.Core.Reports
{
    public abstract class AsaSPReportGenerator : ReportGenerator
    {
        protected abstract IEnumerable<FieldConfiguration> GetColumns();
        // when fieldSettings configured by generator-specific fields names are used, this could be optimized, probably
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// Comment types the user can tick; only entries with Selected set are passed to the
        /// provider as comment fields.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }
        protected abstract IEnumerable<string> GetCustomFieldNames();

        /// <summary>
        /// Both lists start empty; if nothing is added, no field is selected and the GetColumns
        /// helper returns nothing.
        /// </summary>
        public AsaSPReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
        }

        public async override Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // generatorOptions must be an AsaSPGeneratorOptions; for any other type the as cast
            // gives null, and the loops throw NullReferenceException if either list has entries.
            var options = generatorOptions as AsaSPGeneratorOptions;
            // Selection is by position, and entries not listed are cleared. For example,
            // SelectedComments holding only 1 leaves just the second comment type selected.
            for (int i = 0; i < fieldSettings.Count; i++)
            {
                fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            }
            for (int i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = options.SelectedComments.Contains(i);
            }
            // Columns must be computed after the flags are set, because the GetColumns helper
            // filters on Selected.
            var columns = GetColumns();
            var priorTotals = await GetPriorTotalsAsync(columns);
            var rows = await GetRowsAsync(columns);
            var reportData = new AsaSPReportData() { ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(), Columns = columns, Rows = rows, PriorTotals = priorTotals };
            // ReportOptions must be an AsaSPReportOptions, or the cast yields null and the next
            // line throws.
            var reportOptions = ReportOptions as AsaSPReportOptions;
            if (reportOptions.DisplayFlightSignature)
            {
                reportData.SignaturesContainer = GetSignaturesContainer();
            }

            // These values are copied from Setting on every run, after data has been read, so
            // rendering reflects the current global settings.
            reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;
            // Both formats use a two-digit year; only the order of day and month depends on the
            // month-first preference.
            reportOptions.DateFormat = Setting.PrefersMonthFirstDateFormat ? "MM/dd/yy" : "dd/MM/yy";

            var report = new AsaSPReport(reportOptions, reportData);
            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        /// <summary>
        /// Keeps fields that match a selected fieldSettings entry by case-insensitive name and
        /// drops any without a match. The kept objects are modified in place, so the caller's array
        /// elements change as well.
        /// </summary>
        protected IEnumerable<FieldConfiguration> GetColumns(FieldConfiguration[] fields, string[] superHeaders, string[] customFieldCaptions, string[] customFieldNames)
        {
            fields = fields.Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false)
                .ToArray();
            foreach (var f in fields)
            {
                // "SUPERHEADER1" gives index 0, so superHeaders[0] is used, or "Super Header 1"
                // when it is null or empty. A non-numeric suffix throws FormatException, and an
                // index beyond the array throws IndexOutOfRangeException.
                if (f.Section.StartsWith("SUPERHEADER"))
                {
                    int index = Convert.ToInt32(f.Section.Replace("SUPERHEADER", string.Empty)) - 1;
                    f.Section = string.IsNullOrEmpty(superHeaders[index]) ? $"Super Header {index + 1}" : superHeaders[index];
                }
                // "HEADER2" gives index 1 in both customFieldCaptions and customFieldNames. The
                // caption is set even if the custom name is blank; the field then keeps its
                // placeholder name and the DURATION check is skipped.
                if (f.Caption.StartsWith("HEADER"))
                {
                    int index = Convert.ToInt32(f.Caption.Replace("HEADER", string.Empty)) - 1;
                    f.Caption = string.IsNullOrEmpty(customFieldCaptions[index]) ? $"Header {index + 1}" : customFieldCaptions[index];
                    string fieldName = customFieldNames[index];
                    if (string.IsNullOrWhiteSpace(fieldName))
                        continue;
                    f.FieldName = fieldName;
                    string fieldType = string.Empty;
                    // The type is looked up in the logbook configuration, then in
                    // Setting.GetFieldType. If both are blank, FieldType is left unchanged
                    // although FieldName has already been replaced.
                    FlightFieldConfiguration config = LogbookConfiguration.Instance[fieldName];
                    if (config != null)
                        fieldType = config.TypeName;
                    if (string.IsNullOrWhiteSpace(fieldType))
                        fieldType = Setting.GetFieldType(fieldName);
                    if (string.IsNullOrWhiteSpace(fieldType))
                        continue;
                    f.FieldType = fieldType;
                }
                // The options are read once per field inside the loop. Only DURATION gets its
                // caption replaced, and the match is exact and case-sensitive.
                var reportOptions = ReportOptions as AsaSPReportOptions;
                if (f.FieldName == "DURATION")
                {
                    f.Caption = reportOptions.DurationCaption;
                }
            }
            return fields;
        }
        /// <summary>
        /// Required fields are upper-cased column names; comment fields are the selected comment
        /// types. Both are deferred LINQ queries, evaluated when the provider enumerates them. No
        /// start/finish time source argument is passed here.
        /// </summary>
        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            var requiredFields = columns.Select(c => c.FieldName.ToUpperInvariant());
            var commentFields = commentSettings
                .Where(f => f.Selected)
                .Select(f => f.FieldName.ToUpperInvariant());
            var reportOptions = ReportOptions as AsaSPReportOptions;
            var customFields = GetCustomFieldNames();
            var inputFields = GetAvailableInputFieldNames(customFields);
            var providerConfiguration = new ProviderConfiguration(requiredFields, inputFields, commentFields, reportOptions.ShowCommentTypeLabel,
                Setting.UTCFORMAT,
                Setting.MINUTEGRANULARITY,
                Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT, reportOptions.DurationSource,
                reportOptions.OverrideSourceForFAACAT);
            var logbookValueProvider = new LogbookValueProvider();
            return new ReportValueProvider(providerConfiguration, logbookValueProvider);
        }

        /// <summary>
        /// Builds one row per record that passes the user's logbook filter, with values in column
        /// order so that row.Values[i] matches the i-th column.
        /// </summary>
        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            //create value PROVIDER
            //apply all filters
            //return LogbookRowConfiguration from filter results
            return await Task.Run(() =>
            {
                var provider = GetReportValueProvider(columns);
                var evaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
                var recordList = evaluator.GetDataTable(provider.RequiredFields);

                var result = new List<LogbookRowConfiguration>();
                foreach (var data in recordList)
                {
                    var row = new LogbookRowConfiguration();
                    foreach (var c in columns)
                    {
                        // A fresh dictionary copy is made for every column, so 10 columns over 50
                        // records make 500 copies.
                        object value = provider.GetValue(data.ToDictionary(k => k.Key, v => v.Value), c.FieldName);
                        row.Values.Add(value);                        
                    }
                    // Rows without an XID key keep the default FlightId.
                    if (data.ContainsKey("XID"))
                    {
                        row.FlightId = Convert.ToInt32(data["XID"]);
                    }
                    result.Add(row);
                }

                return result;
            });

        }

        /// <summary>
        /// Default and IncludeAllPreviousFlights sum "PL" records whatever the user's filter; any other mode gives one
        /// null per column.
        /// </summary>
        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            var reportOptions = ReportOptions as AsaSPReportOptions;
            switch (reportOptions.TotalsCalculation)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                    {
                        //create value PROVIDER
                        //apply all filters                        
                        //return totals from filter results
                        var provider = GetReportValueProvider(columns);
                        var evaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
                        var recordList = evaluator.GetDataTable(provider.RequiredFields);
                        // Each record is copied into a dictionary before aggregation, and the
                        // provider and columns are passed along for the per-column totals.
                        return AggregatePriorTotals(provider, recordList.Select(record => record.ToDictionary(x => x.Key, x => x.Value)), columns);

                    });
                default:
                    return new object[columns?.Count() ?? 0];
            }
        }

        /// <summary>
        /// The variant index is what GenerateAsync later matches against SelectedFields and
        /// SelectedComments, so both lists must keep the same order between the two calls. Fields
        /// show FormattedNameLong and comment types show FormattedName.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            List<OptionDescriptor> d = new List<OptionDescriptor>();
            

            MultiSelectOptionDescriptor opts = new MultiSelectOptionDescriptor()
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f)))
            };
            d.Add(opts);

            MultiSelectOptionDescriptor opts2 = new MultiSelectOptionDescriptor()
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
            };
            d.Add(opts2);

            return d;
        }        
    }
}
