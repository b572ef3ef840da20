/*
 * Builds the France DGAC logbook report from stored display choices, the active logbook filter and
 * global settings. LoadReportSettingsAsync fills the per-field and per-comment-type settings and
 * the report options from stored values. GetOptionsDescriptors exposes those settings as
 * index-based multi-select choices. GenerateAsync applies the chosen indices, picks the columns,
 * gathers prior totals and rows through a ReportValueProvider, and renders.
 * StoreReportSettingsAsync saves the same choices under keys made of a fixed prefix plus a field
 * name or comment type name; loading must happen first, since the constructor leaves both lists
 * empty.
 */
namespace Dallatix.Core.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Dallatix.Core.DataModels;
    using Dallatix.Core.LogFilter;
    using Dallatix.Core.Logbook;
    using ReportEngine;
    using Vici.CoolStorage;

    public class FranceDGACNewReportGenerator : ReportGenerator
    {
        /// <summary>
        /// One entry per distinct report field; its list position is the index looked up in
        /// SelectedFields.
        /// </summary>
        private List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// One entry per user-editable comment type; its list position is the index looked up in
        /// SelectedComments.
        /// </summary>
        private List<DisplayFieldConfiguration> commentSettings { get; set; }

        public FranceDGACNewReportGenerator()
        {
            this.fieldSettings = new List<DisplayFieldConfiguration>();
            this.commentSettings = new List<DisplayFieldConfiguration>();
            // Default options make ReportOptions usable before any settings are loaded.
            this.ReportOptions = new FranceDGACNewReportOptions();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // Throws InvalidCastException when given any other GeneratorOptions subtype.
            FranceDGACNewGeneratorOptions options = (FranceDGACNewGeneratorOptions)generatorOptions;

            // Selection is by position: an index in SelectedFields marks the entry at that
            // position, indices past the end match nothing, and an empty set clears every
            // selection.
            for (int i = 0; i < fieldSettings.Count; i++)
            {
                fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            }

            for (int i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = options.SelectedComments.Contains(i);
            }

            IEnumerable<FieldConfigurationTranslated> columns = GetColumns();

            var priorTotals = await GetPriorTotalsAsync(columns);

            var rows = await GetRowsAsync(columns);

            FranceDGACNewReportData data = new FranceDGACNewReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals,
            };

            var reportOptions = (FranceDGACNewReportOptions)ReportOptions;

            // Signatures are gathered only when the option asks for them; otherwise
            // SignaturesContainer stays unset.
            if (reportOptions.DisplayFlightSignature)
            {
                data.SignaturesContainer = this.GetSignaturesContainer();
            }

            // Global settings overwrite these option values on every run, replacing whatever was
            // loaded with the options.
            reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;

            FranceDGACNewReport report = new FranceDGACNewReport(reportOptions, data);
            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        public IEnumerable<FieldConfigurationTranslated> GetColumns()
        {
            // Keeps the report's own field order and takes each field whose setting of the same
            // name, compared case-insensitively, is Selected. For example, "Date" matches a
            // setting named "DATE". A field with no matching setting is dropped, because the null
            // lookup falls back to false.
            return FranceDGACNewReport.GetReportFields().Where(c => this.fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false);
        }    
        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            // Only selected entries are passed on; for comment types the names are the type ids
            // stored by LoadReportSettingsAsync.
            var commentFields = this.fieldSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());
            var commentTypes = this.commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());

            var logbookFields = LogbookConfiguration.Instance.FlightFieldConfigurationList.Select(f => f.FieldName).ToList();
            // XID is added to the logbook field names; it is the key GetRowsAsync reads for
            // FlightId.
            logbookFields.Add("XID");

            var reportOptions = (FranceDGACNewReportOptions)this.ReportOptions;

            var valueProvider = new ReportValueProvider(
                new ProviderConfiguration(
                    commentFields,
                    logbookFields,
                    commentTypes,
                    reportOptions.ShowCommentTypeLabel,
                    Setting.UTCFORMAT,
                    Setting.MINUTEGRANULARITY,
                    Setting.TIMETYPEHIDELOGVIEW,
                    Setting.FLIGHTTIME_FORMAT,
                    default(DurationSource),
                    false,
                    default(StartFinishTimeSource)),
                new LogbookValueProvider());

            return valueProvider;
        }

        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            // The data-table query and row building run inside Task.Run, off the calling thread.
            return await Task.Run(() =>
            {
                var valueProvider = this.GetReportValueProvider(columns);
                // Rows come from the logbook filter currently in effect and fetch only the
                // provider's RequiredFields.
                FilterEvaluator filterEvaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
                var dataTable = filterEvaluator.GetDataTable(valueProvider.RequiredFields);

                List<LogbookRowConfiguration> rows = new List<LogbookRowConfiguration>();

                foreach (var xrecord in dataTable)
                {
                    LogbookRowConfiguration row = new LogbookRowConfiguration();

                    // One value per column, in column order, so row.Values lines up with
                    // data.Columns.
                    foreach (var column in columns)
                    {
                        var record = xrecord.ToDictionary(k => k.Key, v => v.Value);
                        var value = valueProvider.GetValue(record, column.FieldName);
                        row.Values.Add(value);
                    }

                    // A record without an XID key keeps the default FlightId.
                    if (xrecord.ContainsKey("XID"))
                    {
                        row.FlightId = System.Convert.ToInt32(xrecord["XID"]);
                    }

                    rows.Add(row);
                }

                return rows;
            });
        }

        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            var reportOptions = (FranceDGACNewReportOptions)this.ReportOptions;

            // Only Default and IncludeAllPreviousFlights compute totals; every other value falls
            // through to the empty array below.
            switch (reportOptions.TotalsCalculation)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    {
                        return await Task.Run(() =>
                        {
                            var valueProvider = this.GetReportValueProvider(columns);
                            // Prior totals come from records matched by a FlightRecordTypeNode for
                            // "PL", not from the active logbook filter used for the rows.
                            FilterEvaluator filterEvaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));

                            var dataTable = filterEvaluator.GetDataTable(valueProvider.RequiredFields);
                            return AggregatePriorTotals(valueProvider, dataTable.Select(record => record.ToDictionary(k => k.Key, v => v.Value)), columns);
                        });
                    }
            }

            // Returns an array of nulls with one slot per column, or an empty array when columns
            // is null.
            return new object[columns?.Count() ?? 0];
        }

        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            // Each tuple holds the list position, which comes back in SelectedFields, plus the
            // long name and the current checked state.
            var fieldSetting = new MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = this.fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, this.IsFieldChecked(this.fieldSettings, f))),
            };

            // Comment types use the same position-based tuples, with the short name, and feed
            // SelectedComments.
            var commentSetting = new MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = this.commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, this.IsFieldChecked(this.commentSettings, f))),
            };

            List<OptionDescriptor> list = new List<OptionDescriptor>
            {
                fieldSetting,
                commentSetting,
            };

            // The generator's own choices are placed ahead of the options' descriptors.
            var finalList = ((FranceDGACNewReportOptions)this.ReportOptions).GetDescriptors().ToList();
            finalList.InsertRange(0, list);

            return finalList;
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                string settingValue = DataModels.ReportSetting.GetReportSettingLongString("FranceDGACNewReportOptions");

                // A blank stored string falls back to default options instead of being parsed.
                if (string.IsNullOrWhiteSpace(settingValue))
                {
                    this.ReportOptions = new FranceDGACNewReportOptions();
                }
                else
                {
                    this.ReportOptions = settingValue.ToReportOptions<FranceDGACNewReportOptions>();
                }

                foreach (var field in FranceDGACNewReport.GetReportFields())
                {
                    // Each field's stored flag defaults to true, so fields with no saved choice
                    // start out selected.
                    this.fieldSettings.Add(new DisplayFieldConfiguration(field.FieldType, field.FieldName, field.Section, field.Caption, DataModels.ReportSetting.GetBoolean($"FranceDGACNewReport{field.FieldName}", true)));
                }

                // Removed duplicates
                var list = new List<DisplayFieldConfiguration>();
                // Keeps the first entry per FieldName, compared case-sensitively, so the positions
                // after this step are the indices the multi-select hands back. The list is not
                // cleared beforehand, so entries from an earlier load come first and take
                // precedence.
                var tmpList = new List<string>();
                foreach (var item in this.fieldSettings)
                {
                    if (!tmpList.Contains(item.FieldName))
                    {
                        list.Add(item);
                        tmpList.Add(item.FieldName);
                    }
                }

                this.fieldSettings = list;

                this.commentSettings.Clear();
                foreach (var type in EtcText.UserEditableTypeList)
                {
                    // commentSettings is cleared first, so loading again does not append the same
                    // comment types a second time. The FieldName holds the type id, and the
                    // setting key uses the type name.
                    this.commentSettings.Add(new DisplayFieldConfiguration(type.TypeName, type.TypeId.ToString(), string.Empty, type.TypeName, DataModels.ReportSetting.GetBoolean($"FranceDGACNewReport{type.TypeName}", true)));
                }

                this.PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // Options are saved as JSON under the same key that LoadReportSettingsAsync reads.
                DataModels.ReportSetting.SetReportSettingLongString("FranceDGACNewReportOptions", this.ReportOptions.ToJson());
                var fgnGeneratorOptions = (FranceDGACNewGeneratorOptions)generatorOptions;

                // fieldSettings
                for (var i = 0; i < this.fieldSettings.Count; i++)
                {
                    // Flags are written from the incoming index sets, not from each entry's
                    // Selected. For example, index 2 in SelectedFields saves true for the third
                    // field.
                    DataModels.ReportSetting.SetBoolean("FranceDGACNewReport" + this.fieldSettings[i].FieldName, fgnGeneratorOptions.SelectedFields.Contains(i));
                }

                for (int i = 0; i < this.commentSettings.Count; i++)
                {
                    // FieldType holds the comment type name, which matches the key used when
                    // loading.
                    DataModels.ReportSetting.SetBoolean("FranceDGACNewReport" + this.commentSettings[i].FieldType, fgnGeneratorOptions.SelectedComments.Contains(i));
                }
            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            this.ReportOptions = FranceDGACNewReportOptions.FromJson(json, (FranceDGACNewReportOptions)this.ReportOptions);
            // PopulateImages runs again because ReportOptions has just been replaced, as it is at
            // the end of loading.
            this.PopulateImages();
            return this.ReportOptions;
        }
    }
}
