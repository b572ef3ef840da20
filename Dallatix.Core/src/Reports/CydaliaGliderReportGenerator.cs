#region Using Directives

using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#endregion Using Directives

namespace Dallatix.Core.Reports
{
    /// <summary>
    /// Cydalia Glider report generator.
    /// </summary>
    public class CydaliaGliderReportGenerator : ReportGenerator
    {
        #region Class Properties

        /// <summary>
        /// Gets or sets the field settings.
        /// </summary>
        /// <value>
        /// The field settings.
        /// </value>
        private List<DisplayFieldConfiguration> fieldSettings { get; set; }

        /// <summary>
        /// Gets or sets the comment settings.
        /// </summary>
        /// <value>
        /// The comment settings.
        /// </value>
        private List<DisplayFieldConfiguration> commentSettings { get; set; }

        #endregion Class Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="CydaliaGliderReportGenerator"/> class.
        /// </summary>
        public CydaliaGliderReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
            ReportOptions = new ReportEngine.CydaliaGliderReportOptions();
        }

        /// <summary>
        /// Generates client side report file asynchronously.
        /// Returns report file name.
        /// </summary>
        /// <param name="generatorOptions"></param>
        /// <returns></returns>
        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // The cast throws InvalidCastException unless the caller passes
            // CydaliaPilotReportGeneratorOptions; the glider report reuses the pilot report's
            // generator options type.
            var options = (CydaliaPilotReportGeneratorOptions)generatorOptions;

            // Fix selected fields.
            for (int i = 0; i < fieldSettings.Count; i++)
            {
                // Selection is by list position, not by name, so SelectedFields indices must match
                // the order of fieldSettings as built in LoadReportSettingsAsync (after
                // DistinctBy). If the settings are not loaded first, both lists are empty and
                // nothing gets selected.
                fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            }

            // Fix selected comments.
            for (int i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = options.SelectedComments.Contains(i);
            }

            // Columns must be built only after the selection flags above are set, because
            // GetColumns keeps only the fields marked Selected.
            var columns = GetColumns();

            // Prior totals.
            var priorTotals = await GetPriorTotalsAsync(columns);

            // Get rows from database.
            var rows = await GetRowsAsync(columns);

            var data = new ReportEngine.CydaliaPilotReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals,
            };

            var opts = (ReportEngine.CydaliaGliderReportOptions)ReportOptions;

            if (opts.DisplayFlightSignature)
            {
                // Flight signature container
                data.SignaturesContainer = GetSignaturesContainer();
            }

            opts.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            opts.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            opts.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            opts.UtcFormat = Setting.UTCFORMAT;
            opts.MinuteGranularity = Setting.MINUTEGRANULARITY;

            var report = new ReportEngine.CydaliaGliderReport(opts, data);
            string reportPath = await report.RenderAsync(generatorOptions.ReportPath);

            return reportPath;
        }

        /// <summary>
        /// Gets query columns required for report.
        /// </summary>
        /// <returns>Required columns.</returns>
        public IEnumerable<ReportEngine.FieldConfiguration> GetColumns()
        {
            // Columns from logbook configuration.
            var fields = ReportEngine.CydaliaGliderReport.GetReportFields();

            // Filter datamodel fields using settings.
            fields = fields.Where(c =>
            {
                // Field names are compared case-insensitively. A report field that has no matching
                // setting is dropped, because a null config counts as not selected.
                var fieldConfig = fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant());
                bool result = fieldConfig?.Selected ?? false;
                return result;
            })
            .ToArray();

            var opts = (ReportEngine.CydaliaGliderReportOptions)ReportOptions;

            foreach (var field in fields)
            {
                // A caption such as "HEADER2" marks a user-defined column. Its number picks the
                // slot in CustomFieldCaptions and CustomFieldNames, so "HEADER2" maps to index 1.
                // The number is taken as 1-based, and a caption with no number after "HEADER"
                // makes Convert.ToInt32 throw.
                if (field.Caption.StartsWith("HEADER"))
                {
                    // Caption.
                    int index = Convert.ToInt32(field.Caption.Replace("HEADER", string.Empty)) - 1; // 0 or 1 index based
                    // An empty custom caption falls back to "Header n", where n is the 1-based
                    // slot number, so index 1 shows "Header 2".
                    field.Caption = string.IsNullOrEmpty(opts.CustomFieldCaptions[index]) ? $"Header {index + 1}" : opts.CustomFieldCaptions[index];

                    string customName = opts.CustomFieldNames[index];

                    if (!string.IsNullOrWhiteSpace(customName))
                    {
                        // The column is repointed at the user-chosen data field, so row values
                        // come from that field and not from the placeholder name.
                        field.FieldName = customName;

                        string fieldType = string.Empty;
                        var fieldInfo = LogbookConfiguration.Instance[customName];

                        if (fieldInfo != null)
                        {
                            fieldType = fieldInfo.TypeName;
                        }

                        // The type comes from the logbook configuration first and from Setting
                        // only when that gives nothing. If both are blank, the placeholder's own
                        // FieldType is kept.
                        if (string.IsNullOrWhiteSpace(fieldType))
                        {
                            fieldType = Setting.GetFieldType(customName);
                        }

                        if (!string.IsNullOrWhiteSpace(fieldType))
                        {
                            field.FieldType = fieldType;
                        }
                    }
                }
            }

            return fields;
        }

        /// <summary>
        /// Creates and returns a ReportValueProvider configured for the current report fields and options.
        /// </summary>
        /// <param name="columns">A collection of field configurations required for the report. Each configuration defines which fields are included and how their values are formatted.</param>
        /// <returns>A ReportValueProvider instance configured with the specified fields and options for use in report generation.</returns>
        private ReportEngine.ReportValueProvider GetReportValueProvider(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            var fieldNames = columns.Select(f => f.FieldName.ToUpperInvariant());
            // Only ticked comment types reach the provider, and like the field names they are
            // upper-cased for matching.
            var commentTypes = commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());
            var opts = (ReportEngine.CydaliaGliderReportOptions)ReportOptions;
            var availableFields = GetAvailableInputFieldNames(opts.CustomFieldNames);

            // The provider uses the same time, granularity and hide settings that GenerateAsync
            // copies into the report options, so values and rendering stay consistent. Durations
            // are read from the database, not recomputed.
            var configuration = new ReportEngine.ProviderConfiguration(fieldNames,
                availableFields,
                commentTypes,
                opts.ShowCommentTypeLabel,
                Setting.UTCFORMAT,
                Setting.MINUTEGRANULARITY,
                Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT,
                ReportEngine.DurationSource.Database,
                false,
                ReportEngine.StartFinishTimeSource.FormulaFlightDataValues
                );

            var valueProvider = new LogbookValueProvider();
            var provider = new ReportEngine.ReportValueProvider(configuration, valueProvider);

            return provider;
        }

        /// <summary>
        /// Asynchronously retrieves a collection of logbook row configurations based on the specified report columns.
        /// </summary>
        /// <remarks>The method applies the current logbook filter.</remarks>
        /// <param name="columns">A collection of field configurations that define which columns to include and how to format each value in the
        /// resulting logbook rows. Cannot be null.</param>
        /// <returns>A task that returns an enumerable collection of LogbookRowConfiguration objects representing the filtered and
        /// formatted logbook entries.</returns>
        private async Task<IEnumerable<ReportEngine.LogbookRowConfiguration>> GetRowsAsync(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            return await Task.Run(() =>
            {
                var provider = GetReportValueProvider(columns);

                var evaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
                // Only the fields the provider reports as required are queried, and rows follow
                // the user's current logbook filter.
                var dataTable = evaluator.GetDataTable(provider.RequiredFields);
                var rows = new List<ReportEngine.LogbookRowConfiguration>();

                foreach (var @record in dataTable)
                {
                    var row = new ReportEngine.LogbookRowConfiguration();

                    foreach (var column in columns)
                    {
                        // The record is copied into a dictionary once per column. Each row's
                        // Values list keeps the same order as columns, and the renderer relies on
                        // that.
                        var recordDictionary = @record.ToDictionary(k => k.Key, v => v.Value);
                        object value = provider.GetValue(recordDictionary, column.FieldName);
                        row.Values.Add(value);
                    }

                    //Add metadata: for example this record matches Logbook flight with XID.
                    if (@record.ContainsKey("XID"))
                    {
                        row.FlightId = Convert.ToInt32(@record["XID"]);
                    }

                    rows.Add(row);
                }

                return rows;
            });
        }

        /// <summary>
        /// Asynchronously calculates totals required for report calculation.
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            var opts = (ReportEngine.CydaliaGliderReportOptions)ReportOptions;

            // Both Default and IncludeAllPreviousFlights totals need sums of earlier flights. Any other mode returns
            // an all-null array, one slot per column, so the array length still matches the
            // columns.
            switch (opts.TotalsCalculation)
            {
                case ReportEngine.TotalsCalculation.Default:
                case ReportEngine.TotalsCalculation.IncludeAllPreviousFlights:

                    return await Task.Run(() =>
                    {
                        var provider = GetReportValueProvider(columns);

                        // Pooley's Glider report uses only PL rows in the sum.
                        var evaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
                        var dataTable = evaluator.GetDataTable(provider.RequiredFields);

                        return AggregatePriorTotals(provider, dataTable.Select(record => record.ToDictionary(
                            x => x.Key,
                            x => x.Value
                            )), columns);
                    });

                default:

                    return new object[columns?.Count() ?? 0];
            }
        }


        /// <summary>
        /// Returns collection of available report options.
        /// </summary>
        /// <returns>Report options.</returns>
        public override IEnumerable<ReportEngine.OptionDescriptor> GetOptionsDescriptors()
        {
            var descriptors = new List<ReportEngine.OptionDescriptor>();

            #region Display fields

            var showFieldsOption = new ReportEngine.MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportEngine.ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, RemoveSuffix(f.FormattedNameLong, "Hrs").Trim("\u200C - ".ToCharArray()), IsFieldChecked(fieldSettings, f))).ToArray()
            };

            descriptors.Add(showFieldsOption);
            #endregion Display fields

            #region Comment Types

            var showCommentTypes = new ReportEngine.MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportEngine.ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
            };

            descriptors.Add(showCommentTypes);
            #endregion Comment Types

            var descs = ((ReportEngine.CydaliaGliderReportOptions)ReportOptions).GetDescriptors().ToList();
            // The field and comment pickers are placed ahead of the report's own option
            // descriptors.
            descs.InsertRange(0, descriptors);

            return descs;
        }

        /// <summary>
        /// Returns the value without the given trailing text, if present.
        /// </summary>
        private static string RemoveSuffix(string value, string suffix)
        {
            return value.EndsWith(suffix, StringComparison.Ordinal) ? value.Substring(0, value.Length - suffix.Length) : value;
        }

        /// <summary>
        /// Report Load/Save settings async functions based on names derived from passed generator type.
        /// </summary>
        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                //OPTIONS
                var json = ReportSetting.GetReportSettingLongString("CydaliaGliderReportOptions", string.Empty, false);
                if (string.IsNullOrWhiteSpace(json))
                {
                    // With no saved JSON, default options are used.
                    ReportOptions = new ReportEngine.CydaliaGliderReportOptions();
                }
                else
                {
                    ReportOptions = ReportEngine.ReportsOptionExtensions.ToReportOptions<ReportEngine.CydaliaGliderReportOptions>(json);
                }

                foreach (var item in ReportEngine.CydaliaGliderReport.GetReportFields())
                {
                    // Each field's ticked state is stored per field name and defaults to true, so
                    // a new field shows up as selected.
                    fieldSettings.Add(new DisplayFieldConfiguration(item.FieldType, item.FieldName, item.Section, item.Caption, ReportSetting.GetBoolean("CydaliaGliderReport" + item.FieldName, true)));
                }
                // Pick one (e.g Minutes).
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                commentSettings.Clear();
                // USERTYPE added only
                foreach (var item in EtcText.UserEditableTypeList)
                {
                    // The comment type id is kept as FieldName and the type name as FieldType. The
                    // stored key is built from the type name.
                    commentSettings.Add(new DisplayFieldConfiguration(item.TypeName, item.TypeId.ToString(), string.Empty, item.TypeName, ReportSetting.GetBoolean("CydaliaGliderReport" + item.TypeName, true)));
                }

                // Report images.
                PopulateImages();
            });
        }

        /// <summary>
        /// Asynchronously stores report settings (report options and generator options) based on names derived from report type.
        /// </summary>
        /// <param name="generatorOptions">Report generator options.</param>
        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // Store renderer options.
                ReportSetting.SetReportSettingLongString("CydaliaGliderReportOptions", ReportEngine.ReportsOptionExtensions.ToJson(ReportOptions));

                // Store generator options.
                var options = (CydaliaPilotReportGeneratorOptions)generatorOptions;

                for (int index = 0; index < fieldSettings.Count; index++)
                {
                    // The key is built from the same prefix and field name that
                    // LoadReportSettingsAsync reads, and the indices must follow the same
                    // fieldSettings order.
                    ReportSetting.SetBoolean("CydaliaGliderReport" + fieldSettings[index].FieldName, options.SelectedFields.Contains(index));
                }

                for (int i = 0; i < commentSettings.Count; i++)
                {
                    // FieldType holds the type name here, which matches the key read back in
                    // LoadReportSettingsAsync.
                    ReportSetting.SetBoolean("CydaliaGliderReport" + commentSettings[i].FieldType, options.SelectedComments.Contains(i));
                }
            });
        }

        /// <summary>
        /// Updates report options using json.
        /// </summary>
        /// <param name="json">The settings.</param>
        public override ReportEngine.ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The JSON is merged over the current options instead of replacing them, and the
            // images are refreshed afterwards.
            ReportOptions = ReportEngine.CydaliaGliderReportOptions.FromJson(json, (ReportEngine.CydaliaGliderReportOptions)ReportOptions);

            // Report images.
            PopulateImages();

            return (ReportEngine.CydaliaGliderReportOptions)ReportOptions;
        }
    }
}
