/*
 * Builds the Aero Club Switzerland logbook report and saves and restores its settings.
 * LoadReportSettingsAsync fills the field and comment-type lists from stored flags. GenerateAsync
 * marks list entries as selected by their position, builds the report columns, computes prior
 * totals and rows on background tasks, and then renders the report. Option descriptors hand out
 * the same list positions that the generator options send back as selections. Because of this, the
 * order of the lists must stay the same between loading, describing, generating and storing.
 */
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dallatix.Core.Reports
{
    /// <summary>
    /// Selections move between the UI and storage as indices into fieldSettings and
    /// commentSettings, so reordering either list shifts which entries are selected.
    /// </summary>
    public class AeroClubSwitzerlandReportGenerator : ReportGenerator
    {
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }

        /// <summary>
        /// Both lists stay empty until LoadReportSettingsAsync runs; generating before that selects
        /// no fields and yields no columns.
        /// </summary>
        public AeroClubSwitzerlandReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            var options = (AeroClubSwitzerlandGeneratorOptions)generatorOptions;

            // The selection flags must be set here, before GetColumns filters on them. For
            // example, with three field settings and SelectedFields {0, 2}, only the first and
            // third are marked Selected.
            for (int iCol = 0; iCol < fieldSettings.Count; iCol++)
            {
                fieldSettings[iCol].Selected = options.SelectedFields.Contains(iCol);
            }

            for (int iCol = 0; iCol < commentSettings.Count; iCol++)
            {
                commentSettings[iCol].Selected = options.SelectedComments.Contains(iCol);
            }

            // Prior totals and rows are both computed from the same column sequence, so their
            // values line up with the column order.
            var columns = GetColumns();

            var priorTotals = await GetPriorTotalsAsync(columns);

            var rows = await GetRowsAsync(columns);

            var data = new AeroClubSwitzerlandReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals,
            };

            var reportOptions = (AeroClubSwitzerlandReportOptions)ReportOptions;
            if (reportOptions.DisplayFlightSignature)
                data.SignaturesContainer = GetSignaturesContainer();

            // The display settings are copied from the global settings on every run, so the
            // rendered report follows the current application settings rather than values stored
            // in the options JSON.
            reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;

            var report = new AeroClubSwitzerlandReport(reportOptions, data);
            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        private IEnumerable<FieldConfiguration> GetColumns()
        {
            // A report field is kept only if a setting with the same name, compared
            // case-insensitively, exists and is Selected; a field with no matching setting is
            // dropped by the ?? false.
            var availableFields = AeroClubSwitzerlandReport.GetReportFields()
                .Where(c => (fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false));

            //Apply options
            var options = (AeroClubSwitzerlandReportOptions)ReportOptions;
            // Three fields get user-configurable captions from the report options in place of
            // their defaults.
            foreach (var f in availableFields)
            {
                if (f.FieldName == "DURATION")
                {
                    f.Caption = options.DurationCaption;
                }

                if (f.FieldName == "DEPARTURETIME")
                {
                    f.Caption = options.StartTimeCaption;
                }

                if (f.FieldName == "ARRIVALTIME")
                {
                    f.Caption = options.FinishTimeCaption;
                }
            }

            return availableFields;
        }

        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            // The value provider is asked for the selected column names in upper case.
            var requied = columns
                .Select(c => c.FieldName.ToUpperInvariant());

            // For comment settings, FieldName holds the comment type id as a string, so the
            // selected comment types are passed as upper-cased ids.
            var selectedComments = commentSettings
                .Where(f => f.Selected)
                .Select(f => f.FieldName.ToUpperInvariant());

            var options = (AeroClubSwitzerlandReportOptions)ReportOptions;

            // XID is added to the logbook field names so the row data can carry the flight
            // identifier that GetRowsAsync reads into FlightId.
            var availableFields = LogbookConfiguration.Instance.FlightFieldConfigurationList.Select(f => f.FieldName).ToList();
            availableFields.Add("XID");

            var providerConfig = new ProviderConfiguration(
                requied,
                availableFields,
                selectedComments,
                options.ShowCommentTypeLabel,
                DataModels.Setting.UTCFORMAT,
                DataModels.Setting.MINUTEGRANULARITY,
                DataModels.Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT,
                options.DurationSource,
                options.OverrideSourceForFAACAT,
                options.StartFinishTimeSource
            );

            var provider = new LogbookValueProvider();

            return new ReportValueProvider(providerConfig, provider);
        }

        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            // Runs on a thread-pool task and evaluates the logbook filter that is currently
            // active, so only rows passing that filter appear.
            return await Task.Run(() =>
            {
                var reportValueProvider = GetReportValueProvider(columns);

                FilterEvaluator filterEvaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);

                var dataTable = filterEvaluator.GetDataTable(reportValueProvider.RequiredFields);

                var rows = new List<LogbookRowConfiguration>();
                foreach (var row in dataTable)
                {
                    var logbookRow = new LogbookRowConfiguration();

                    // One value is added per column in column order, so Values[i] belongs to the
                    // i-th column.
                    foreach (var column in columns)
                    {
                        var converted = row.ToDictionary(k => k.Key, v => v.Value);
                        var val = reportValueProvider.GetValue(converted, column.FieldName);
                        logbookRow.Values.Add(val);
                    }

                    // FlightId is set only when the row has an XID entry; Convert.ToInt32 throws
                    // if that value is not numeric.
                    if (row.ContainsKey("XID"))
                        logbookRow.FlightId = Convert.ToInt32(row["XID"]);

                    rows.Add(logbookRow);
                }

                return rows;
            });
        }

        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            var options = (AeroClubSwitzerlandReportOptions)ReportOptions;
            // Default and IncludeAllPreviousFlights both aggregate over records chosen by a
            // FlightRecordTypeNode, not by the active logbook filter.
            switch (options.TotalsCalculation)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                    {
                        var reportValueProvider = GetReportValueProvider(columns);

                        var filterEvaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));

                        var dataTable = filterEvaluator.GetDataTable(reportValueProvider.RequiredFields);

                        var rows = dataTable.Select(record => record.ToDictionary(x => x.Key, x => x.Value));

                        return AggregatePriorTotals(reportValueProvider, rows, columns);
                    });
            }

            // For any other calculation mode, the result is an array of nulls with one slot per
            // column, or an empty array when columns is null.
            return new object[columns?.Count() ?? 0];
        }

        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var descriptors = new List<OptionDescriptor>();

            // Each variant carries its list position i, which is the index that later comes back
            // in SelectedFields.
            var fieldsSelector = new MultiSelectOptionDescriptor()
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings
                .Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f)))
            };

            descriptors.Add(fieldsSelector);

            var commentTypesSelector = new MultiSelectOptionDescriptor()
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = commentSettings
                .Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
            };
            descriptors.Add(commentTypesSelector);

            var reportOptionDescriptors = ((AeroClubSwitzerlandReportOptions)ReportOptions).GetDescriptors().ToList();
            // The generator's own selectors are placed before the report option descriptors.
            reportOptionDescriptors.InsertRange(0, descriptors);
            return reportOptionDescriptors;
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {

                var reportOptions = DataModels.ReportSetting.GetReportSettingLongString(nameof(AeroClubSwitzerlandReportOptions), string.Empty);
                // A missing or whitespace-only stored string falls back to default options instead
                // of deserializing.
                ReportOptions = string.IsNullOrWhiteSpace(reportOptions) ?
                    new AeroClubSwitzerlandReportOptions() : reportOptions.ToReportOptions<AeroClubSwitzerlandReportOptions>();

                var fields = AeroClubSwitzerlandReport.GetReportFields();
                foreach (var field in fields)
                {
                    // Each field defaults to selected when no flag is stored under its name.
                    fieldSettings.Add(new DisplayFieldConfiguration(field.FieldType, field.FieldName, field.Section, field.Caption,
                        DataModels.ReportSetting.GetBoolean($"AeroClubSwitzerlandReport{field.FieldName}", true)));
                }

                // DistinctBy keeps the first entry per field name. Loading again appends to the
                // field list before this step.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                var commentTypes = EtcText.UserEditableTypeList;
                // Comment settings are cleared and rebuilt, unlike the field list, which is
                // deduplicated after appending.
                commentSettings.Clear();
                foreach (EtcText.EtcTextType commentType in commentTypes)
                {
                    // The type id string becomes FieldName, which GetReportValueProvider uses as
                    // the comment selector, while the stored flag key uses the type name.
                    commentSettings.Add(new DisplayFieldConfiguration(commentType.TypeName, commentType.TypeId.ToString(), string.Empty, commentType.TypeName,
                        DataModels.ReportSetting.GetBoolean($"AeroClubSwitzerlandReport{commentType.TypeName}", true)));
                }

                PopulateImages();
            });

        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // The options are stored as JSON under the options class name, which is the same
                // key LoadReportSettingsAsync reads.
                DataModels.ReportSetting.SetReportSettingLongString(nameof(AeroClubSwitzerlandReportOptions), ReportOptions.ToJson());
                var options = (AeroClubSwitzerlandGeneratorOptions)generatorOptions;

                // Flags are written by list position, so they match only if fieldSettings has the
                // same order it had when the indices were handed out.
                for (int iField = 0; iField < fieldSettings.Count; iField++)
                {
                    DataModels.ReportSetting.SetBoolean($"AeroClubSwitzerlandReport{fieldSettings[iField].FieldName}", options.SelectedFields.Contains(iField));
                }

                for (var iField = 0; iField < commentSettings.Count; iField++)
                {
                    DataModels.ReportSetting.SetBoolean($"AeroClubSwitzerlandReport{commentSettings[iField].FieldType}", options.SelectedComments.Contains(iField));
                }
            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The JSON is applied on top of the current options object, and then the images are
            // repopulated for the updated options.
            ReportOptions = AeroClubSwitzerlandReportOptions.FromJson(json, (AeroClubSwitzerlandReportOptions)ReportOptions);
            PopulateImages();
            return ReportOptions;
        }
    }
}
