/*
 * Builds a non-JAR logbook report. LoadReportSettingsAsync must run first: it restores the saved
 * options and fills the field and comment-type lists. GetOptionsDescriptors offers those lists as
 * multi-select choices keyed by list position. GenerateAsync marks each entry selected by its
 * position, picks the columns, and loads prior totals and rows through a freshly built value
 * provider. It then copies the global display settings into the options and renders.
 * StoreReportSettingsAsync saves the options JSON and one boolean per list entry, under the same
 * keys that loading reads back.
 */
using ReportEngine;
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
    /// Report generator for the non-JAR logbook layout. Field and comment-type choices are held as
    /// lists whose positions are the indexes used by the selection sets in
    /// CydaliaPilotReportGeneratorOptions.
    /// </summary>
    public class CydaliaNonJARReportGenerator : ReportGenerator
    {
        /// <summary>
        /// Filled only by LoadReportSettingsAsync. GetColumns matches its entries to report fields
        /// by name, ignoring case.
        /// </summary>
        private List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// Each entry holds the comment type name as FieldType and the type id as text as
        /// FieldName. GetReportValueProvider passes the upper-cased ids of the selected entries.
        /// </summary>
        private List<DisplayFieldConfiguration> commentSettings { get; set; }

        /// <summary>
        /// Both lists start empty, so until LoadReportSettingsAsync runs, GenerateAsync selects no
        /// columns and no comments.
        /// </summary>
        public CydaliaNonJARReportGenerator()
        {
            this.fieldSettings = new List<DisplayFieldConfiguration>();
            this.commentSettings = new List<DisplayFieldConfiguration>();
            this.ReportOptions = new CydaliaNonJARReportOptions();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // Requires CydaliaPilotReportGeneratorOptions with both selection sets set. Any other
            // options type fails the cast.
            var pgenOptions = (CydaliaPilotReportGeneratorOptions)generatorOptions;
            for (int i = 0; i < this.fieldSettings.Count; i++)
            {
                // An index missing from SelectedFields clears Selected, so each call replaces
                // earlier choices instead of adding to them.
                this.fieldSettings[i].Selected = pgenOptions.SelectedFields.Contains(i);
            }
            for (int i = 0; i < this.commentSettings.Count; i++)
            {
                this.commentSettings[i].Selected = pgenOptions.SelectedComments.Contains(i);
            }
            // Columns are computed once and shared by totals and rows, so every row's values and
            // the totals follow the same column order.
            var columns = this.GetColumns();
            var priorTotals = await this.GetPriorTotalsAsync(columns);
            var rows = await this.GetRowsAsync(columns);
            var reportData = new CydaliaPilotReportData()
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals
            };
            var popts = (CydaliaNonJARReportOptions)this.ReportOptions;
            if (popts.DisplayFlightSignature)
            {
                reportData.SignaturesContainer = this.GetSignaturesContainer();
            }
            // The global settings are copied in on every run and overwrite whatever was loaded or
            // applied from JSON.
            popts.FlightTimeFormat = Core.DataModels.Setting.FLIGHTTIME_FORMAT;
            popts.FlightDistanceUnits = Core.DataModels.Setting.FLIGHTDISTANCEUNITS;
            popts.HideTimeType = Core.DataModels.Setting.TIMETYPEHIDELOGVIEW;
            popts.UtcFormat = Core.DataModels.Setting.UTCFORMAT;
            popts.MinuteGranularity = Core.DataModels.Setting.MINUTEGRANULARITY;
            var report = new CydaliaNonJARReport(popts, reportData);
            string outputFile = await report.RenderAsync(generatorOptions.ReportPath);
            return outputFile;
        }

        /// <summary>
        /// Keeps each report field whose name matches a selected fieldSettings entry, ignoring
        /// case. A field with no matching entry is dropped. ToArray runs the query once, so the
        /// captions set below belong to the same objects that callers later enumerate.
        /// </summary>
        public IEnumerable<FieldConfiguration> GetColumns()
        {
            IEnumerable<FieldConfiguration> fields = CydaliaNonJARReport.GetReportFields();
            fields = fields
                .Where(c => this.fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false)
                .ToArray();

            var popts = (CydaliaNonJARReportOptions)this.ReportOptions;
            foreach (var field in fields)
            {
                // These name checks are case-sensitive, unlike the match in the filter above.
                if (field.FieldName == "DEPARTURETIME")
                {
                    field.Caption = popts.StartTimeCaption;
                }
                if (field.FieldName == "ARRIVALTIME")
                {
                    field.Caption = popts.FinishTimeCaption;
                }
            }

            return fields;
        }

        /// <summary>
        /// Builds a new provider on each call, so totals and rows each get their own. Column names
        /// and selected comment ids are upper-cased here.
        /// </summary>
        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            IEnumerable<string> columnsFieldNames = columns.Select(f => f.FieldName.ToUpperInvariant());
            IEnumerable<string> selectedCommentFields = this.commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());

            var popts = (CydaliaNonJARReportOptions)this.ReportOptions;

            var configuration = new ProviderConfiguration(
                columnsFieldNames,
                this.GetAvailableInputFieldNames(null),
                selectedCommentFields,
                popts.ShowCommentTypeLabel,
                Core.DataModels.Setting.UTCFORMAT,
                Core.DataModels.Setting.MINUTEGRANULARITY,
                Core.DataModels.Setting.TIMETYPEHIDELOGVIEW,
                Core.DataModels.Setting.FLIGHTTIME_FORMAT,
                default(DurationSource),
                false,
                popts.StartFinishTimeSource
                );
            var loader = new LogbookValueProvider();
            var provider = new ReportValueProvider(configuration, loader);
            return provider;
        }

        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {

            // Task.Run moves the synchronous query and per-value work off the caller's thread.
            return await Task.Run(() =>
            {
                var provider = this.GetReportValueProvider(columns);
                // Rows come from the logbook's current filter and ask only for the fields the
                // provider reports it needs.
                var filter = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
                var table = filter.GetDataTable(provider.RequiredFields);
                var records = new List<LogbookRowConfiguration>();
                foreach (var r in table)
                {
                    var row = new LogbookRowConfiguration();
                    foreach (var column in columns)
                    {
                        // The record is copied into a plain dictionary before GetValue reads the
                        // column from it.
                        var d = r.ToDictionary(k => k.Key, v => v.Value);
                        var value = provider.GetValue(d, column.FieldName);
                        row.Values.Add(value);
                    }
                    // A record without XID leaves FlightId at its default. A value such as "42"
                    // becomes 42, and a value that cannot be converted throws.
                    if (r.ContainsKey("XID"))
                    {
                        row.FlightId = Convert.ToInt32(r["XID"]);
                    }
                    records.Add(row);
                }
                return records;
            });
        }

        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            // Default and IncludeAllPreviousFlights both aggregate. Any other setting falls
            // through to an array of nulls, one per column: five columns give object[5], and null
            // columns give an empty array.
            switch (((CydaliaNonJARReportOptions)this.ReportOptions).TotalsCalculation)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                    {
                        var provider = this.GetReportValueProvider(columns);
                        // Prior totals ignore the current logbook filter and read only records of
                        // type "PL".
                        var filter = new FilterEvaluator(new FlightRecordTypeNode("PL"));
                        var table = filter.GetDataTable(provider.RequiredFields);
                        return this.AggregatePriorTotals(
                            provider,
                            table.Select(r => r.ToDictionary(x => x.Key, x => x.Value)),
                            columns
                            );
                    });
            }
            return new object[columns?.Count() ?? 0];
        }

        /// <summary>
        /// Each variant carries its list position, its label and its checked state. The position is
        /// the index that comes back in SelectedFields or SelectedComments.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var descriptors = new List<OptionDescriptor>();
            {
                var optionFields = new MultiSelectOptionDescriptor()
                {
                    Name = "Fields",
                    Title = "Select fields to display",
                    Category = ReportOptionCategory.Generator,
                    Variants = this.fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, this.IsFieldChecked(this.fieldSettings, f)))
                };
                descriptors.Add(optionFields);
            }
            {
                var optionFields = new MultiSelectOptionDescriptor()
                {
                    Name = "CommentTypes",
                    Title = "Comment types settings",
                    Category = ReportOptionCategory.Generator,
                    Variants = this.commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, this.IsFieldChecked(this.commentSettings, f)))
                };
                descriptors.Add(optionFields);
            }

            // The two selection descriptors go in front of the descriptors from the report
            // options.
            var reportOptionsDescriptors = ((CydaliaNonJARReportOptions)this.ReportOptions)
                .GetDescriptors().ToList();

            // Display field choser must be upper
            reportOptionsDescriptors.InsertRange(0, descriptors);
            return reportOptionsDescriptors;
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                // A missing or blank saved value falls back to default options.
                string savedOptions = DataModels.ReportSetting.GetReportSettingLongString(
                    nameof(CydaliaNonJARReportOptions), string.Empty);
                if (string.IsNullOrWhiteSpace(savedOptions))
                {
                    this.ReportOptions = new CydaliaNonJARReportOptions();
                }
                else
                {
                    this.ReportOptions = savedOptions.ToReportOptions<CydaliaNonJARReportOptions>();
                }

                var reportFields = CydaliaNonJARReport.GetReportFields();
                foreach (var field in reportFields)
                {
                    // Each field's selection is read from a key made of the report name plus the
                    // field name, and defaults to true when nothing is saved.
                    this.fieldSettings.Add(
                        new DisplayFieldConfiguration(
                            field.FieldType,
                            field.FieldName,
                            field.Section,
                            field.Caption,
                            DataModels.ReportSetting.GetBoolean($"{nameof(CydaliaNonJARReport)}{field.FieldName}", true)
                        ));
                }
                // fieldSettings is not cleared before the loop, so on a repeated load DistinctBy
                // keeps the first (earlier) entry for each name. commentSettings, by contrast, is
                // cleared below.
                this.fieldSettings = this.fieldSettings.DistinctBy(x => x.FieldName).ToList();
                this.commentSettings.Clear();
                foreach (var commentType in Core.DataModels.EtcText.UserEditableTypeList)
                {
                    // The saved selection is keyed by the comment type name, which
                    // StoreReportSettingsAsync writes through FieldType.
                    this.commentSettings.Add(
                        new DisplayFieldConfiguration(
                            commentType.TypeName,
                            commentType.TypeId.ToString(),
                            string.Empty,
                            commentType.TypeName,
                            DataModels.ReportSetting.GetBoolean($"{nameof(CydaliaNonJARReport)}{commentType.TypeName}", true)
                        ));
                }

                this.PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // The options JSON is saved under the options class name, the key
                // LoadReportSettingsAsync reads.
                DataModels.ReportSetting.SetReportSettingLongString(
                    nameof(CydaliaNonJARReportOptions), this.ReportOptions.ToJson());

                var pgenOptions = (CydaliaPilotReportGeneratorOptions)generatorOptions;
                // Each field's saved flag is true only if its position is in SelectedFields, so
                // positions must match the order built during loading.
                for (int i = 0; i < this.fieldSettings.Count; i++)
                {
                    DataModels.ReportSetting.SetBoolean(
                        $"{nameof(CydaliaNonJARReport)}{this.fieldSettings[i].FieldName}",
                        pgenOptions.SelectedFields.Contains(i)
                        );
                }

                // Comment flags are keyed by FieldType, the type name, not by the type id held in
                // FieldName.
                for (int i = 0; i < this.commentSettings.Count; i++)
                {
                    DataModels.ReportSetting.SetBoolean(
                        $"{nameof(CydaliaNonJARReport)}{this.commentSettings[i].FieldType}",
                        pgenOptions.SelectedComments.Contains(i)
                        );
                }
            });
        }

        public override ReportEngine.ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The current options are passed to FromJson together with the JSON, and images are
            // repopulated afterwards, as after loading.
            this.ReportOptions = CydaliaNonJARReportOptions.FromJson(json, (CydaliaNonJARReportOptions)this.ReportOptions);
            this.PopulateImages();
            return (CydaliaNonJARReportOptions)this.ReportOptions;
        }
    }
}
