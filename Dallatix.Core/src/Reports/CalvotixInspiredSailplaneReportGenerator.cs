/*
 * Builds a sailplane logbook report by turning stored display settings into a column list, prior
 * totals and one row per filtered flight, then handing these to the report engine to render.
 * GenerateAsync marks the fields and comment types the user picked, and GetColumns,
 * GetPriorTotalsAsync and GetRowsAsync then read those Selected flags through the shared
 * fieldSettings and commentSettings lists. One column sequence is computed once and passed to both
 * totals and rows, so values line up with columns by position. LoadReportSettingsAsync fills both
 * lists and ReportOptions from persisted settings, and StoreReportSettingsAsync writes them back
 * under keys built from the report's type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using Vici.CoolStorage;
using static Dallatix.Core.DataModels.Setting;

// ReSharper disable once CheckNamespace
namespace Dallatix.Core.Reports
{
    public class CalvotixInspiredSailplaneReportGenerator : ReportGenerator
    {
        /// <summary>
        /// One entry per report field, in the order offered as the "Fields" option, so a list index
        /// doubles as the selection index passed back in SelectedFields.
        /// </summary>
        private List<DisplayFieldConfiguration> fieldSettings { get; set; }

        /// <summary>
        /// One entry per user-editable comment type, in the order offered as the "CommentTypes"
        /// option; the Selected entries decide which comment types the value provider pulls in.
        /// </summary>
        private List<DisplayFieldConfiguration> commentSettings { get; set; }

        /// <summary>
        /// Starts with empty lists and default options so the generator is usable before
        /// LoadReportSettingsAsync has filled it.
        /// </summary>
        public CalvotixInspiredSailplaneReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
            ReportOptions = new ReportEngine.CalvotixInspiredSailplaneReportOptions();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // The caller must pass CalvotixInspiredPilotGeneratorOptions; any other
            // GeneratorOptions type throws InvalidCastException here.
            var senior = (CalvotixInspiredPilotGeneratorOptions)generatorOptions;

            // Selection must be applied before GetColumns and GetReportValueProvider run, because
            // both read the Selected flags; indexes absent from SelectedFields clear any earlier
            // selection.
            for (int i = 0; i < fieldSettings.Count; i++)
            {
                fieldSettings[i].Selected = senior.SelectedFields.Contains(i);
            }

            for (int i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = senior.SelectedComments.Contains(i);
            }

            // Set up columns, totals  & rows
            var columns = GetColumns();
            // Totals and rows take the same materialized columns, so each total and each row value
            // sits at the index of its column.
            var priorTotals = await GetPriorTotalsAsync(columns);
            var rows = await GetRowsAsync(columns);
            var context = new ReportEngine.CalvotixInspiredPilotReportData()
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals
            };

            // The report-wide preferences are copied onto the options just before rendering, so
            // the renderer uses current values rather than those stored in serialized options.
            var options = (ReportEngine.CalvotixInspiredSailplaneReportOptions)ReportOptions;

            if (options.DisplayFlightSignature)
            {
                context.SignaturesContainer = GetSignaturesContainer();
            }

            options.FlightTimeFormat = FLIGHTTIME_FORMAT;
            options.FlightDistanceUnits = FLIGHTDISTANCEUNITS;
            options.HideTimeType = TIMETYPEHIDELOGVIEW;
            options.UtcFormat = UTCFORMAT;
            options.MinuteGranularity = MINUTEGRANULARITY;
            // Two-digit year formats; for example, 5 March 2024 renders as "03/05/24" for
            // month-first and "05/03/24" otherwise.
            options.DateFormat = PrefersMonthFirstDateFormat ? "MM/dd/yy" : "dd/MM/yy";

            var report = new ReportEngine.CalvotixInspiredSailplaneReport(options, context);

            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        /// <summary>
        /// Keeps only the report fields whose name matches a selected setting, compared
        /// case-insensitively; a field with no matching setting is dropped. Placeholder columns
        /// with captions starting with "HEADER" are then bound to the user's custom captions and
        /// field names.
        /// </summary>
        public IEnumerable<ReportEngine.FieldConfiguration> GetColumns()
        {
            IEnumerable<ReportEngine.FieldConfiguration> columns = ReportEngine.CalvotixInspiredSailplaneReport.GetReportFields();

            // Find out which columns are selected
            columns = columns.Where(c =>
            {
                // ToArray below fixes the filtered set, so the caption, name and type edits made
                // in the loop stay on the same objects that later enumerations of the returned
                // columns see.
                var settings = fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant());
                return (settings?.Selected ?? false);
            }).ToArray();

            var options = (ReportEngine.CalvotixInspiredSailplaneReportOptions)ReportOptions;

            foreach (var column in columns)
            {
                // find custom header
                if (column.Caption.StartsWith("HEADER"))
                {
                    // The suffix is a 1-based slot number: "HEADER3" gives index 2, so the caption
                    // comes from CustomFieldCaptions[2], or falls back to "Header 3" when that
                    // entry is empty.
                    var index = Convert.ToInt32(column.Caption.Replace("HEADER", string.Empty)) - 1;

                    column.Caption = string.IsNullOrEmpty(options.CustomFieldCaptions[index]) ? $"Header {index + 1}"
                        : options.CustomFieldCaptions[index];

                    var fieldName = options.CustomFieldNames[index];
                    // A blank custom field name leaves the column's own FieldName and FieldType
                    // unchanged and changes only its caption.
                    if (!string.IsNullOrWhiteSpace(fieldName))
                    {
                        column.FieldName = fieldName;

                        var typeName = string.Empty;

                        // The type comes from the logbook configuration first, then from
                        // GetFieldType; if both yield nothing, the column keeps its original
                        // FieldType.
                        var field = LogbookConfiguration.Instance[fieldName];
                        if (field != null)
                        {
                            typeName = field.TypeName;
                        }

                        if (string.IsNullOrWhiteSpace(typeName))
                        {
                            typeName = GetFieldType(fieldName);
                        }

                        if (!string.IsNullOrWhiteSpace(typeName))
                        {
                            column.FieldType = typeName;
                        }
                    }
                }
            }

            return columns;
        }

        /// <summary>
        /// Combines the chosen column names, the selected comment types, the available input fields
        /// for the custom field names and the display preferences into one provider; its
        /// RequiredFields decide which fields the data queries fetch.
        /// </summary>
        private ReportEngine.ReportValueProvider GetReportValueProvider(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            var selectedFieldNames = columns.Select(c => c.FieldName.ToUpperInvariant());
            var selectedCommentFieldTypes = commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());
            var options = (ReportEngine.CalvotixInspiredSailplaneReportOptions)ReportOptions;

            var inputFieldNames = GetAvailableInputFieldNames(options.CustomFieldNames);

            var logbookProviderConfiguration = new ReportEngine.ProviderConfiguration(
                selectedFieldNames, inputFieldNames, selectedCommentFieldTypes,
                options.ShowCommentTypeLabel, UTCFORMAT, MINUTEGRANULARITY, TIMETYPEHIDELOGVIEW, FLIGHTTIME_FORMAT);

            // Create the data provider
            var valueProvider = new LogbookValueProvider();
            var reportValueProvider = new ReportEngine.ReportValueProvider(logbookProviderConfiguration, valueProvider);

            return reportValueProvider;
        }

        /// <summary>
        /// Runs on a worker thread and reads only the records that pass the current logbook filter.
        /// </summary>
        private async Task<IEnumerable<ReportEngine.LogbookRowConfiguration>> GetRowsAsync(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            var rows = await Task.Run(() =>
            {
                var reportValueProvider = GetReportValueProvider(columns);

                // Create the intermediate data structure
                var filterEvaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
                var resultList = (List<CSGenericRecord>)filterEvaluator.GetDataTable(reportValueProvider.RequiredFields);

                List<ReportEngine.LogbookRowConfiguration> rows = new List<ReportEngine.LogbookRowConfiguration>();

                // Iterate through rows
                foreach (var record in resultList)
                {
                    var row = new ReportEngine.LogbookRowConfiguration();
                    var flightValuesDictionary = record.ToDictionary(k => k.Key, v => v.Value);
                    // Iterate through columns
                    foreach (var column in columns)
                    {
                        // One value is added per column in column order, so row.Values[i] always
                        // belongs to columns[i].
                        object value = reportValueProvider.GetValue(flightValuesDictionary, column.FieldName);
                        row.Values.Add(value);
                    }
                    // Records without an "XID" entry leave FlightId at its default.
                    if (flightValuesDictionary.ContainsKey("XID"))
                    {
                        row.FlightId = Convert.ToInt32(flightValuesDictionary["XID"]);
                    }
                    rows.Add(row);
                }
                return rows;
            });

            return rows;
        }

        /// <summary>
        /// For Default and IncludeAllPreviousFlights, sums values over every record matched by
        /// FlightRecordTypeNode("PL"), using the same provider and columns as the rows. Any other
        /// TotalsCalculation gets an all-null array of one entry per column, and zero entries when
        /// columns is null.
        /// </summary>
        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            var options = (ReportEngine.CalvotixInspiredSailplaneReportOptions)ReportOptions;

            switch (options.TotalsCalculation)
            {
                case ReportEngine.TotalsCalculation.Default:
                case ReportEngine.TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                    {
                        var reportValueProvider = GetReportValueProvider(columns);

                        // Create the intermediate data structure
                        var filterEvaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
                        var resultList = (List<CSGenericRecord>)filterEvaluator.GetDataTable(reportValueProvider.RequiredFields);

                        return AggregatePriorTotals(reportValueProvider, resultList.Select(record => record.ToDictionary(x => x.Key, x => x.Value)), columns);
                    });
            }

            return new object[columns?.Count() ?? 0];
        }

        /// <summary>
        /// The two generator-level selectors come first, ahead of the descriptors of the report
        /// options. Each variant carries its list index, which is what returns in SelectedFields or
        /// SelectedComments.
        /// </summary>
        public override IEnumerable<ReportEngine.OptionDescriptor> GetOptionsDescriptors()
        {
            List<ReportEngine.OptionDescriptor> options = new List<ReportEngine.OptionDescriptor>();

            var fieldsOption = new ReportEngine.MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportEngine.ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f)))
            };

            options.Add(fieldsOption);

            var typesOption = new ReportEngine.MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportEngine.ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
            };

            options.Add(typesOption);

            var seniorOptions = ((ReportEngine.CalvotixInspiredSailplaneReportOptions)ReportOptions).GetDescriptors().ToList();
            seniorOptions.InsertRange(0, options);

            return seniorOptions;
        }

        /// <summary>
        /// A blank stored string falls back to default options. Each field and comment type
        /// defaults to selected when no boolean has been stored for it yet.
        /// </summary>
        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                var serializedOptions = ReportSetting.GetReportSettingLongString(nameof(ReportEngine.CalvotixInspiredSailplaneReportOptions));

                if (string.IsNullOrWhiteSpace(serializedOptions))
                {
                    ReportOptions = new ReportEngine.CalvotixInspiredSailplaneReportOptions();
                }
                else
                {
                    ReportOptions = ReportEngine.ReportsOptionExtensions.ToReportOptions<ReportEngine.CalvotixInspiredSailplaneReportOptions>(serializedOptions);
                }

                foreach (var column in ReportEngine.CalvotixInspiredSailplaneReport.GetReportFields())
                {
                    fieldSettings.Add(new DisplayFieldConfiguration(
                        column.FieldType, column.FieldName, column.Section, column.Caption,
                        ReportSetting.GetBoolean(nameof(ReportEngine.CalvotixInspiredSailplaneReport) + column.FieldName, true)));
                }

                // fieldSettings is not cleared before the loop, so a repeated load would add the
                // same fields again; this keeps one entry per FieldName.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                commentSettings.Clear();
                foreach (var column in EtcText.UserEditableTypeList)
                {
                    commentSettings.Add(new DisplayFieldConfiguration(
                        column.TypeName, column.TypeId.ToString(), string.Empty, column.TypeName,
                        ReportSetting.GetBoolean(nameof(ReportEngine.CalvotixInspiredSailplaneReport) + column.TypeName, true)));
                }

                // Runs after ReportOptions is replaced, so the image setup works on the freshly
                // loaded options.
                PopulateImages();
            });
        }

        /// <summary>
        /// Writes the options as JSON, then one boolean per list entry, true only when its index
        /// was selected.
        /// </summary>
        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                ReportSetting.SetReportSettingLongString(nameof(ReportEngine.CalvotixInspiredSailplaneReportOptions), ReportEngine.ReportsOptionExtensions.ToJson(ReportOptions));
                var SeniorSettings = (CalvotixInspiredPilotGeneratorOptions)generatorOptions;

                for (int i = 0; i < fieldSettings.Count; i++)
                {
                    ReportSetting.SetBoolean(nameof(ReportEngine.CalvotixInspiredSailplaneReport) + fieldSettings[i].FieldName,
                        SeniorSettings.SelectedFields.Contains(i));
                }

                for (int i = 0; i < commentSettings.Count; i++)
                {
                    // The comment key uses FieldType, while LoadReportSettingsAsync reads with
                    // column.TypeName, which it passes as the first constructor argument.
                    ReportSetting.SetBoolean(nameof(ReportEngine.CalvotixInspiredSailplaneReport) + commentSettings[i].FieldType,
                        SeniorSettings.SelectedComments.Contains(i));
                }
            });
        }

        /// <summary>
        /// Hands the current options to FromJson together with the JSON, then sets up images again
        /// for the result.
        /// </summary>
        public override ReportEngine.ReportOptions UpdateReportOptionsFromJson(string json)
        {
            ReportOptions = ReportEngine.CalvotixInspiredSailplaneReportOptions.FromJson(json, (ReportEngine.CalvotixInspiredSailplaneReportOptions)ReportOptions);
            PopulateImages();

            return (ReportEngine.CalvotixInspiredSailplaneReportOptions)ReportOptions;
        }
    }
}
