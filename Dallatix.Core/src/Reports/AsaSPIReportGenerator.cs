/*
 * Builds a logbook report: it applies the user's field and comment choices, resolves placeholder
 * column headers, reads filtered flight rows and optional prior totals, then passes everything to
 * AsaSPIReport for rendering. GenerateAsync drives the flow and sets the Selected flags on
 * fieldSettings and commentSettings before asking for columns, because the protected GetColumns
 * helper keeps only selected fields. GetPriorTotalsAsync and GetRowsAsync each build their own
 * ReportValueProvider from the same columns and the selected comment types, and each reads records
 * on the thread pool. The report options object is shared state: GetColumns may add to its
 * solid-background list, and GenerateAsync overwrites its time and unit settings just before
 * rendering.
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
    public abstract class AsaSPIReportGenerator : ReportGenerator
    {
        protected abstract IEnumerable<FieldConfiguration> GetColumns();
        // when fieldSettings configured by generator-specific fields names are used, this could be optimized, probably
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// Comment types the user can tick; only entries with Selected set become the provider's
        /// comment fields in GetReportValueProvider.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }
        /// <summary>
        /// The result is passed to GetAvailableInputFieldNames each time a value provider is built.
        /// </summary>
        protected abstract IEnumerable<string> GetCustomFieldNames();

        /// <summary>
        /// Both lists start empty; if nothing is added, GenerateAsync selects nothing and the
        /// GetColumns helper returns no columns.
        /// </summary>
        public AsaSPIReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
        }

        public async override Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // generatorOptions must be an AsaSPGeneratorOptions; the as cast gives null for any
            // other type, and the loops then throw NullReferenceException if either list has
            // entries.
            var options = generatorOptions as AsaSPGeneratorOptions;
            // Selection is by position. SelectedFields holding 0 and 2 selects the first and third
            // entries, and every other entry is cleared, so earlier selections never carry over.
            for (int i = 0; i < fieldSettings.Count; i++)
            {
                fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            }
            for (int i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = options.SelectedComments.Contains(i);
            }
            // Columns must be computed after the Selected flags are set, since the GetColumns
            // helper filters on them.
            var columns = GetColumns();
            // Totals and rows are awaited one after the other, and both use the same columns
            // sequence.
            var priorTotals = await GetPriorTotalsAsync(columns);
            var rows = await GetRowsAsync(columns);
            var reportData = new AsaSPReportData() { ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(), Columns = columns, Rows = rows, PriorTotals = priorTotals };
            // ReportOptions must be an AsaSPIReportOptions, or the cast yields null and the next
            // line throws.
            var reportOptions = ReportOptions as AsaSPIReportOptions;
            if (reportOptions.DisplayFlightSignature)
            {
                reportData.SignaturesContainer = GetSignaturesContainer();
            }

            // These global settings are copied onto the shared options on every run, after the
            // data is read, so the renderer always uses the current values.
            reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;

            var report = new AsaSPIReport(reportOptions, reportData);
            return await report.RenderAsync(generatorOptions.ReportPath);
        }


        /// <summary>
        /// Keeps fields whose name matches a selected fieldSettings entry, compared
        /// case-insensitively; a field with no matching entry is dropped. The kept
        /// FieldConfiguration objects are then changed in place, so the caller's array elements are
        /// altered as well.
        /// </summary>
        protected IEnumerable<FieldConfiguration> GetColumns(FieldConfiguration[] fields, string[] superHeaders, string[] customFieldCaptions, string[] customFieldNames)
        {
            fields = fields.Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false)
                .ToArray();
            var reportOptions = ReportOptions as AsaSPIReportOptions;
            foreach (var f in fields)
            {
                // A section such as "SUPERHEADER2" gives index 1, so superHeaders[1] is used, or
                // "Super Header 2" when that entry is null or empty. A non-numeric suffix makes
                // Convert.ToInt32 throw FormatException, and an index past the array end throws
                // IndexOutOfRangeException.
                if (f.Section.StartsWith("SUPERHEADER"))
                {
                    int index = Convert.ToInt32(f.Section.Replace("SUPERHEADER", string.Empty)) - 1;
                    f.Section = string.IsNullOrEmpty(superHeaders[index]) ? $"Super Header {index + 1}" : superHeaders[index];
                }
                // "HEADER3" maps to index 2 in both customFieldCaptions and customFieldNames. The
                // caption is replaced even when the custom name is blank; in that case the loop
                // moves on and the caption checks below are skipped for this field.
                if (f.Caption.StartsWith("HEADER"))
                {
                    int index = Convert.ToInt32(f.Caption.Replace("HEADER", string.Empty)) - 1;
                    f.Caption = string.IsNullOrEmpty(customFieldCaptions[index]) ? $"Header {index + 1}" : customFieldCaptions[index];
                    string fieldName = customFieldNames[index];
                    if (string.IsNullOrWhiteSpace(fieldName))
                        continue;
                    // The solid-background flag follows the field: if the placeholder name is
                    // listed, the custom name is added too. This has to happen before FieldName is
                    // overwritten.
                    if (reportOptions.SolidBackgroundFieldNames.Contains(f.FieldName))
                        reportOptions.SolidBackgroundFieldNames.Add(fieldName);
                    f.FieldName = fieldName;
                    string fieldType = string.Empty;
                    // The type comes from the logbook configuration first, then from
                    // Setting.GetFieldType. If both are blank, FieldType keeps its old value and
                    // the caption checks are skipped, even though FieldName has already been
                    // renamed.
                    FlightFieldConfiguration config = LogbookConfiguration.Instance[fieldName];
                    if (config != null)
                        fieldType = config.TypeName;
                    if (string.IsNullOrWhiteSpace(fieldType))
                        fieldType = Setting.GetFieldType(fieldName);
                    if (string.IsNullOrWhiteSpace(fieldType))
                        continue;
                    f.FieldType = fieldType;
                }
                // These captions come from the report options and replace any earlier caption. The
                // name comparison is exact and case-sensitive.
                if (f.FieldName == "DURATION")
                {
                    f.Caption = reportOptions.DurationCaption;
                }
                if (f.FieldName == "DEPARTURETIME")
                {
                    f.Caption = reportOptions.StartTimeCaption;
                }
                if (f.FieldName == "ARRIVALTIME")
                {
                    f.Caption = reportOptions.FinishTimeCaption;
                }
            }
            return fields;
        }

        /// <summary>
        /// Required fields are the column names in upper case, and comment fields are the selected
        /// comment types. Both are deferred LINQ queries over columns and commentSettings. The
        /// start/finish time source is fixed to Auto.
        /// </summary>
        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            var requiredFields = columns.Select(c => c.FieldName.ToUpperInvariant());
            var commentFields = commentSettings
                .Where(f => f.Selected)
                .Select(f => f.FieldName.ToUpperInvariant());
            var reportOptions = ReportOptions as AsaSPIReportOptions;
            var customFields = GetCustomFieldNames();
            var inputFields = GetAvailableInputFieldNames(customFields);
            var providerConfiguration = new ProviderConfiguration(requiredFields, inputFields, commentFields, reportOptions.ShowCommentTypeLabel,
                Setting.UTCFORMAT,
                Setting.MINUTEGRANULARITY,
                Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT,
                reportOptions.DurationSource,
                reportOptions.OverrideSourceForFAACAT, ReportEngine.StartFinishTimeSource.Auto);
            var logbookValueProvider = new LogbookValueProvider();
            return new ReportValueProvider(providerConfiguration, logbookValueProvider);
        }

        /// <summary>
        /// Produces one row per record that passes the user's logbook filter. Values are added in
        /// column order, so row.Values[i] belongs to the i-th column.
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
                        // The record is copied into a new dictionary for every column, so 20
                        // columns and 100 records make 2000 copies.
                        object value = provider.GetValue(data.ToDictionary(k => k.Key, v => v.Value), c.FieldName);
                        row.Values.Add(value);
                    }
                    // FlightId is set only when the record has an XID key; otherwise it keeps its
                    // default value.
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
        /// Only Default and IncludeAllPreviousFlights read data; any other setting returns one null slot per column, or
        /// an empty array if columns is null.
        /// </summary>
        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            var reportOptions = ReportOptions as AsaSPIReportOptions;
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
                        // Totals come from records matched by a "PL" record-type node rather than
                        // from the user's filter. AggregatePriorTotals combines them per column.
                        var evaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
                        var recordList = evaluator.GetDataTable(provider.RequiredFields);
                        return AggregatePriorTotals(provider, recordList.Select(record => record.ToDictionary(x => x.Key, x => x.Value)), columns);
                    });
                default:
                    return new object[columns?.Count() ?? 0];
            }
        }

        /// <summary>
        /// Each variant carries its list index, and GenerateAsync later reads that index back from
        /// SelectedFields or SelectedComments. The order of fieldSettings and commentSettings must
        /// therefore stay the same between the two calls.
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

            // Comment types are labelled with FormattedName, while fields use FormattedNameLong;
            // initial ticks come from IsFieldChecked.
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
