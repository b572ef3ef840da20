/*
 * Builds a Cap407 report from logbook records. The selected fields become columns, each filtered
 * record becomes a row of values in column order, and an optional prior-totals line sums earlier
 * records. GenerateAsync first copies the chosen indexes onto the field and comment settings,
 * because both column selection and the value provider read those Selected flags. Derived
 * generators fill the settings lists and supply the field list, and the base class picks the
 * matching report type at render time. Option descriptors expose the same list positions that
 * later come back as selected indexes.
 */
using Newtonsoft.Json;
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vici.CoolStorage;
using LogEntry = System.Tuple<string, string>;

namespace Dallatix.Core.Reports
{
    public abstract class Cap407ReportGenerator : ReportGenerator
    {
        protected abstract IEnumerable<FieldConfiguration> GetColumns();

        /// <summary>
        /// Display entries for report fields, filled by derived classes on load; their order
        /// defines the indexes used in selections.
        /// </summary>
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// Display entries for comment types; their Selected flags decide which comment types the
        /// value provider includes.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }

        /// <summary>
        /// Both lists start empty, so the options offer no field or comment variants until settings
        /// are loaded.
        /// </summary>
        public Cap407ReportGenerator()
        {
            this.fieldSettings = new List<DisplayFieldConfiguration>();
            this.commentSettings = new List<DisplayFieldConfiguration>();
            this.ReportOptions = new Cap407ReportOptions();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            Cap407GeneratorOptions options = (Cap407GeneratorOptions)generatorOptions;
            for (int i = 0; i < this.fieldSettings.Count; i++)
            {
                this.fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            }
            for (int i = 0; i < this.commentSettings.Count; i++)
            {
                this.commentSettings[i].Selected = options.SelectedComments.Contains(i);
            }

            // Columns are taken only after the Selected flags are set above, since GetColumns
            // filters on them.
            var columns = GetColumns();
            // Prior totals and rows are both built from this same column sequence, so their values
            // line up with the columns.
            var priorTotals = await this.GetPriorTotalsAsync(columns);
            var rows = await this.GetRowsAsync(columns);


            var data = new Cap407ReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals,
            };

            var reportOptions = (Cap407ReportOptions)this.ReportOptions;
            // Signatures are gathered only when the options ask for them; otherwise
            // SignaturesContainer stays unset.
            if (reportOptions.DisplayFlightSignature)
            {
                data.SignaturesContainer = this.GetSignaturesContainer();
            }

            //overrides below depend on actual setting, so passing them directly from system
            reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;

            FlowReport report;
            // The runtime type of this generator picks the report; any generator other than
            // Cap407AReportGenerator renders a Cap407BReport.
            if (this is Cap407AReportGenerator)
            {
                report = new Cap407AReport(reportOptions, data);
            }
            else
            {
                report = new Cap407BReport(reportOptions, data);
            }

            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        /// <summary>
        /// Keeps the fields whose name matches a selected setting, ignoring case, and resolves
        /// placeholder sections and captions. A field with no matching setting is dropped, and the
        /// kept field objects are modified in place.
        /// </summary>
        protected IEnumerable<FieldConfiguration> GetColumns(FieldConfiguration[] fields, string[] superHeaders, string[] customFieldCaptions, string[] customFieldNames)
        {
            fields = fields
                .Where(c => this.fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false)
                .ToArray();

            foreach (var field in fields)
            {
                if (field.Section.StartsWith("SUPERHEADER"))
                {
                    // Example: Section "SUPERHEADER2" gives index 1, so superHeaders[1] is used,
                    // or "Super Header 2" when that entry is empty.
                    int headerIndex = Convert.ToInt32(field.Section.Replace("SUPERHEADER", string.Empty)) - 1;
                    field.Section = string.IsNullOrEmpty(superHeaders[headerIndex]) ? $"Super Header {headerIndex + 1}" : superHeaders[headerIndex];
                }

                if (field.Caption.StartsWith("HEADER"))
                {
                    // Example: Caption "HEADER3" reads customFieldCaptions[2] and
                    // customFieldNames[2]; an empty caption becomes "Header 3".
                    int headerIndex = Convert.ToInt32(field.Caption.Replace("HEADER", string.Empty)) - 1;
                    field.Caption = string.IsNullOrEmpty(customFieldCaptions[headerIndex]) ? $"Header {headerIndex + 1}" : customFieldCaptions[headerIndex];

                    string dataFieldName = customFieldNames[headerIndex];

                    if (string.IsNullOrWhiteSpace(dataFieldName))
                    {
                        // Without a data field name the placeholder keeps its name and type, and
                        // the caption replacements further down are skipped for it.
                        continue;
                    }

                    field.FieldName = dataFieldName;

                    // Derive typename from field configuration
                    string typeName = string.Empty;
                    var flightField = LogbookConfiguration.Instance[dataFieldName];
                    if (flightField != null)
                    {
                        typeName = flightField.TypeName;
                    }

                    // Fall back to the field type stored in settings.
                    if (string.IsNullOrWhiteSpace(typeName))
                    {
                        typeName = Setting.GetFieldType(dataFieldName);
                    }

                    // Neither config nor setting could determine a type,
                    // so leave the field type as it is
                    if (string.IsNullOrWhiteSpace(typeName))
                    {
                        continue;
                    }

                    field.FieldType = typeName;
                }

                var options = (Cap407ReportOptions)this.ReportOptions;

                // NATUREOFFLIGHT appears in both checks, so it gets both the start and the finish
                // caption substituted.
                if (field.FieldName == "DEPARTUREAIRPORT" || field.FieldName == "NATUREOFFLIGHT")
                {
                    field.Caption = field.Caption.Replace("(Depp)", options.StartTimeCaption);
                }

                if (field.FieldName == "ARRIVALAIRPORT" || field.FieldName == "NATUREOFFLIGHT")
                {
                    field.Caption = field.Caption.Replace("(Arr)", options.FinishTimeCaption);
                }
            }

            return fields;
        }

        /// <summary>
        /// Builds the value provider from the upper-cased column names, the selected comment type
        /// ids, the custom input names and the current time display settings.
        /// </summary>
        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            var fieldNames = columns.Select(c => c.FieldName.ToUpperInvariant());

            var commentNames = this.commentSettings
                .Where(f => f.Selected)
                .Select(f => f.FieldName.ToUpperInvariant());

            var reportOptions = (Cap407ReportOptions)ReportOptions;
            var customInputNames = GetAvailableInputFieldNames(reportOptions.CustomFieldNames);
            var config = new ProviderConfiguration(
                fieldNames,
                customInputNames,
                commentNames,
                reportOptions.ShowCommentTypeLabel,
                Setting.UTCFORMAT,
                Setting.MINUTEGRANULARITY,
                Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT,
                ReportEngine.DurationSource.TimesBefore2021,
                false,
                reportOptions.StartFinishTimeSource);

            var provider = new LogbookValueProvider();
            return new ReportValueProvider(config, provider);
        }

        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            return await Task.Run(() =>
            {
                var reportValueProvider = this.GetReportValueProvider(columns);

                // Rows come only from records that pass the current logbook filter.
                var eval = new FilterEvaluator(LogbookFilter.Instance.FilterNode);

                var results = eval.GetDataTable(reportValueProvider.RequiredFields);
                var rows = new List<LogbookRowConfiguration>();

                // Values are added in column order, so row.Values[i] belongs to the i-th column.
                foreach (CSGenericRecord record in results)
                {
                    var row = new LogbookRowConfiguration();
                    foreach (var column in columns)
                    {
                        var values = record.ToDictionary(k => k.Key, v => v.Value);
                        var value = reportValueProvider.GetValue(values, column.FieldName);

                        row.Values.Add(value);
                    }

                    // Records without an XID column leave FlightId at its default.
                    if (record.ContainsKey("XID"))
                    {
                        row.FlightId = Convert.ToInt32(record["XID"]);
                    }

                    rows.Add(row);
                }

                return rows;
            });
        }

        /// <summary>
        /// Returns the prior-totals values, built with the same kind of value provider as the rows.
        /// </summary>
        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {

            // Both Default and IncludeAllPreviousFlights sum the "PL" records; any other mode yields an all-null
            // array sized to the columns.
            switch (((Cap407ReportOptions)ReportOptions).TotalsCalculation)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                    {
                        var reportValueProvider = this.GetReportValueProvider(columns);

                        // Only records of type "PL" are read here; the logbook filter used for
                        // rows does not apply.
                        var filter = new FlightRecordTypeNode("PL");
                        var eval = new FilterEvaluator(filter);
                        var results = eval.GetDataTable(reportValueProvider.RequiredFields);

                        return this.AggregatePriorTotals(reportValueProvider, results.Select(record => record.ToDictionary(x => x.Key, x => x.Value)), columns);
                    });
                default:
                    // A null column sequence yields an empty array.
                    return new object[columns?.Count() ?? 0];
            }
        }

        /// <summary>
        /// Offers two multi-select options, fields and comment types, ahead of the report option
        /// descriptors. Each variant carries its list position, which GenerateAsync and
        /// StoreReportSettingsAsync later receive back in SelectedFields and SelectedComments.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var options = new List<OptionDescriptor>();
            {
                options.Add(new MultiSelectOptionDescriptor
                {
                    Name = "Fields",
                    Title = "Select fields to display",
                    Category = ReportOptionCategory.Generator,
                    Variants = this.fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(this.fieldSettings, f))),
                });
            }
            {
                options.Add(new MultiSelectOptionDescriptor
                {
                    Name = "CommentTypes",
                    Title = "Comment types settings",
                    Category = ReportOptionCategory.Generator,
                    Variants = this.commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(this.commentSettings, f))),
                });
            }
            var reportOptions = this.ReportOptions.GetDescriptors().ToList();
            reportOptions.InsertRange(0, options);
            return reportOptions;
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // PopulateImages is run again after the options object is replaced.
            this.ReportOptions = Cap407ReportOptions.FromJson(json, (Cap407ReportOptions)this.ReportOptions);
            PopulateImages();
            return (Cap407ReportOptions)this.ReportOptions;
        }
    }
}
