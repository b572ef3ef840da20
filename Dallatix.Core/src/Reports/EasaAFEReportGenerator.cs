/*
 * Builds EASA AFE logbook reports by turning the user's index selections into Selected flags on
 * field and comment settings, filtering and labelling columns from those flags, then gathering
 * prior totals and one row per filtered logbook record before rendering. The abstract generator
 * holds the shared flow, and the two subclasses supply the column set, the options type and the
 * setting-key prefix. LoadReportSettingsAsync has to fill fieldSettings and commentSettings before
 * GetOptionsDescriptors or GenerateAsync runs, because selections are positions in those lists.
 * ReportOptions and both lists are state that all these methods share.
 */
using ReportEngine;
using Dallatix.Core.Extensions;
using Dallatix.Core.Logbook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    public abstract class EasaAFEReportGenerator : ReportGenerator
    {
        /// <summary>
        /// Selectable columns; an entry's position in this list is the number carried in
        /// SelectedFields, so the order must not change between offering descriptors and
        /// generating.
        /// </summary>
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// Selectable comment types; subclasses store the type id as text in FieldName and the type
        /// name in FieldType.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }

        public EasaAFEReportGenerator() : base()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // The cast throws InvalidCastException if another GeneratorOptions subtype is passed.
            var options = (EasaAFEGeneratorOptions)generatorOptions;

            // Example: with three settings and SelectedFields {0, 2}, entries 0 and 2 become
            // Selected and entry 1 does not.
            for (int i = 0; i < fieldSettings.Count; i++)
            {
                fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            }

            for (int i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = options.SelectedComments.Contains(i);
            }

            // Columns must be built after the flags are set, since GetColumns keeps only selected
            // fields; totals and rows take the same column list so their values line up by
            // position.
            var columns = GetColumns();
            var priorTotals = await GetPriorTotalsAsync(columns);
            var rows = await GetRowsAsync(columns);

            var data = new ReportEngine.EasaAFEReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals
            };

            var reportOptions = (EasaAFEReportOptions)ReportOptions;

            if (reportOptions.DisplayFlightSignature)
                data.SignaturesContainer = GetSignaturesContainer();

            // Current global settings are copied in on every run, overwriting whatever these
            // properties held from stored JSON.
            reportOptions.FlightTimeFormat = Core.DataModels.Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Core.DataModels.Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Core.DataModels.Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Core.DataModels.Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Core.DataModels.Setting.MINUTEGRANULARITY;

            var report = new EasaAFEReport(reportOptions, data);

            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        /// <summary>
        /// Mutates and returns the FieldConfiguration objects it receives, keeping only those whose
        /// name matches a selected setting regardless of case, then resolving placeholder sections
        /// and captions.
        /// </summary>
        protected IEnumerable<FieldConfiguration> GetColumns(FieldConfiguration[] fields,
            string [] superHeaders, string[] customFieldCaptions, string[] customFieldNames)
        {
            fields = fields.Where(c => {
                var setting = fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant());
                if (setting != null)
                    return setting.Selected;
                return false;
            }).ToArray();

            var reportOptions = (EasaAFEReportOptions)ReportOptions;

            foreach (var field in fields)
            {
                if (field.Section.StartsWith("SUPERHEADER"))
                {
                    // Example: section "SUPERHEADER2" gives id 1, so superHeaders[1] is used, or
                    // "Super Header 2" when that entry is empty.
                    int id = Convert.ToInt32(field.Section.Replace("SUPERHEADER", string.Empty))-1;
                    field.Section = string.IsNullOrEmpty(superHeaders[id]) ? String.Format("Super Header {0}", id + 1) : superHeaders[id];
                }
                if (field.Caption.StartsWith("HEADER"))
                {
                    // Example: caption "HEADER3" gives id 2, using customFieldCaptions[2] or
                    // "Header 3" when empty.
                    int id = Convert.ToInt32(field.Caption.Replace("HEADER", string.Empty)) - 1;
                    field.Caption = string.IsNullOrEmpty(customFieldCaptions[id]) ? string.Format("Header {0}", id + 1) : customFieldCaptions[id];

                    var fieldName = customFieldNames[id];

                    // With no custom name, only the caption changes and the column keeps its
                    // placeholder field name and type.
                    if (string.IsNullOrWhiteSpace(fieldName))
                        continue;

                    field.FieldName = fieldName;

                    string fieldType = string.Empty;

                    // config check
                    var sob = LogbookConfiguration.Instance[fieldName];
                    // Type lookup tries the logbook configuration first, then the settings table;
                    // if both come back blank the field keeps its previous type.
                    if (sob != null)
                        fieldType = sob.TypeName;

                    if (string.IsNullOrWhiteSpace(fieldType))
                        fieldType = DataModels.Setting.GetFieldType(fieldName);

                    if (string.IsNullOrWhiteSpace(fieldType))
                        continue;

                    field.FieldType = fieldType;
                }

                // Checked after renaming, so a custom field mapped to DURATION also gets the
                // duration caption.
                if (field.FieldName == "DURATION")
                {
                    field.Caption = reportOptions.DurationCaption;
                }
            }

            return fields;
        }

        /// <summary>
        /// Builds a fresh provider on each call from the upper-cased column names, the selected
        /// comment types, the current global time settings and the input fields available for the
        /// subclass's custom names.
        /// </summary>
        private ReportEngine.ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            var fields = columns.Select(c => c.FieldName.ToUpperInvariant());

            var commentFields = commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());

            var options = (EasaAFEReportOptions)ReportOptions;

            var customFields = GetCustomFieldNames();
            var availableFields = GetAvailableInputFieldNames(customFields);

            var configuration = new ReportEngine.ProviderConfiguration(fields, availableFields, commentFields,
                                options.ShowCommentTypeLabel, Dallatix.Core.DataModels.Setting.UTCFORMAT,
                                Dallatix.Core.DataModels.Setting.MINUTEGRANULARITY, Dallatix.Core.DataModels.Setting.TIMETYPEHIDELOGVIEW,
                                Dallatix.Core.DataModels.Setting.FLIGHTTIME_FORMAT, options.DurationSource, options.OverrideSourceForFAACAT);

            var logbookProvider = new LogbookValueProvider();
            var reportValueProvider = new ReportValueProvider(configuration, logbookProvider);

            return reportValueProvider;
        }

        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            // Runs on the thread pool; each record from the active logbook filter becomes one row
            // with one value per column, in column order.
            return await Task.Run(() =>
            {
                var reportValueProvider = GetReportValueProvider(columns);

                var evaluator = new LogFilter.FilterEvaluator(Core.LogFilter.LogbookFilter.Instance.FilterNode);

                // Only the fields the provider declares as required are loaded.
                CSGenericRecordList records = evaluator.GetDataTable(reportValueProvider.RequiredFields);

                var result = new List<LogbookRowConfiguration>();

                foreach (CSGenericRecord record in (List<CSGenericRecord>)records)
                {
                    var rowConfiguration = new LogbookRowConfiguration();

                    foreach (var field in columns)
                    {
                        var map = record.ToDictionary(k => k.Key, v => v.Value);

                        var value = reportValueProvider.GetValue(map, field.FieldName);

                        rowConfiguration.Values.Add(value);
                    }

                    // Rows from records without an XID keep the default FlightId.
                    if (record.ContainsKey("XID"))
                        rowConfiguration.FlightId = Convert.ToInt32(record["XID"]);

                    result.Add(rowConfiguration);
                }

                return result;
            });
        }

        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            var options = (EasaAFEReportOptions)ReportOptions;

            // Both Default and IncludeAllPreviousFlights aggregate records of type "PL"; any other
            // setting gets an array of nulls, one per column, or an empty array when columns is
            // null.
            switch (options.TotalsCalculation)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                return await Task.Run(() =>
                {
                    var reportValueProvider = GetReportValueProvider(columns);

                    // This filter replaces the logbook's active filter, so these totals ignore the
                    // user's current selection.
                    var evaluator = new LogFilter.FilterEvaluator(new Core.LogFilter.FlightRecordTypeNode("PL"));

                    CSGenericRecordList records = evaluator.GetDataTable(reportValueProvider.RequiredFields);

                    return AggregatePriorTotals(reportValueProvider, records.Select(record => record.ToDictionary(k => k.Key, v => v.Value)), columns);
                });
            }

            return new object[columns?.Count() ?? 0];
        }

        /// <summary>
        /// The int in each variant tuple is the list position, which is what later comes back in
        /// SelectedFields or SelectedComments.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var descriptors = new List<OptionDescriptor>();

            var fieldset = new MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong.Replace("—", string.Empty),
                                                                   IsFieldChecked(fieldSettings, f))),
            };
                descriptors.Add(fieldset);

            var commentFieldSet = new MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName,
                                                              IsFieldChecked(commentSettings, f))),
            };
            descriptors.Add(commentFieldSet);

            var list = ((EasaAFEReportOptions)ReportOptions).GetDescriptors().ToList();

            // Generator-level field and comment choices come first, followed by the descriptors of
            // the options object itself.
            list.InsertRange(0, descriptors);

            return list;
        }
        /// <summary>
        /// Subclasses return the full column set for their layout, already passed through the
        /// filtering GetColumns overload.
        /// </summary>
        protected abstract System.Collections.Generic.IEnumerable<ReportEngine.FieldConfiguration> GetColumns();
        /// <summary>
        /// Names used to work out which input fields the value provider may read.
        /// </summary>
        protected abstract System.Collections.Generic.IEnumerable<string> GetCustomFieldNames();
    }

    public class EasaAFEReportGenerator3 : EasaAFEReportGenerator
    {
        public EasaAFEReportGenerator3() : base()
        {
            // Options are set here so the casts in GetColumns and GetOptionsDescriptors succeed
            // before settings are loaded.
            ReportOptions = new EasaAFEReportOptions3();
        }

        protected override IEnumerable<FieldConfiguration> GetColumns()
        {
            var fields = ReportEngine.EasaAFEReport.GetReport3CustomFields().ToArray();

            var options = (EasaAFEReportOptions3)ReportOptions;

            // An empty super-header array is passed, so any column whose section starts with
            // SUPERHEADER would index out of range.
            return GetColumns(fields, new string[]{}, options.CustomFieldCaptions, options.CustomFieldNames);
        }

        protected override IEnumerable<string> GetCustomFieldNames()
        {
            return ((EasaAFEReportOptions3)ReportOptions).CustomFieldNames;
        }

        /// <summary>
        /// Loads options from stored JSON or defaults, then appends field and comment settings
        /// whose selection defaults to true when no stored value exists; DistinctBy on FieldName
        /// keeps the first entry, so a second call leaves the earlier entries and their flags in
        /// place.
        /// </summary>
        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                var json = Core.DataModels.ReportSetting.GetReportSettingLongString(nameof(EasaAFEReportOptions3));
                if (string.IsNullOrWhiteSpace(json))
                    ReportOptions = new EasaAFEReportOptions3();
                else
                    ReportOptions = json.ToReportOptions<EasaAFEReportOptions3>();

                foreach (var item in ReportEngine.EasaAFEReport.GetReport3CustomFields())
                {
                    fieldSettings.Add(new DisplayFieldConfiguration(item.FieldType, item.FieldName, item.Section, item.Caption,
                                            Core.DataModels.ReportSetting.GetBoolean("EasaAFEReport" + item.FieldName, true)));
                }
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                // Comments are deduplicated the same way, keeping the first entry per type id.
                foreach (var item in DataModels.EtcText.UserEditableTypeList)
                {
                    commentSettings.Add(new DisplayFieldConfiguration(item.TypeName, item.TypeId.ToString(), string.Empty,
                                            item.TypeName, Core.DataModels.ReportSetting.GetBoolean("EasaAFEReport" + item.TypeName, true)));
                }
                commentSettings = commentSettings.DistinctBy(x => x.FieldName).ToList();

                // Runs after ReportOptions is replaced so the new options object gets images.
                PopulateImages();

            });
        }

        /// <summary>
        /// Saves the options JSON, then one boolean per list position under the same keys
        /// LoadReportSettingsAsync reads.
        /// </summary>
        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                Core.DataModels.ReportSetting.SetReportSettingLongString(nameof(EasaAFEReportOptions3), ReportOptions.ToJson());
                var options = (EasaAFEGeneratorOptions)generatorOptions;
                for (int i = 0; i < fieldSettings.Count; i++)
                    Core.DataModels.ReportSetting.SetBoolean("EasaAFEReport" + fieldSettings[i].FieldName, options.SelectedFields.Contains(i));
                for (int i = 0; i < commentSettings.Count; i++)
                    Core.DataModels.ReportSetting.SetBoolean("EasaAFEReport" + commentSettings[i].FieldType, options.SelectedComments.Contains(i));
            });
        }

        public override ReportEngine.ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // Values from the JSON are merged over the current options, which must already be
            // EasaAFEReportOptions3.
            ReportOptions = EasaAFEReportOptions3.FromJson(json, (EasaAFEReportOptions3)ReportOptions);
            PopulateImages();
            return (EasaAFEReportOptions3)ReportOptions;
        }
    }

    /// <summary>
    /// Same flow as EasaAFEReportGenerator3, but setting keys carry the "EasaAFEReport_5_" prefix,
    /// keeping its selections separate from the other report's.
    /// </summary>
    public class EasaAFEReportGenerator5 : EasaAFEReportGenerator
    {
        public EasaAFEReportGenerator5() : base()
        {
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                // ReportOptions is only assigned here, so this must run before any method that
                // casts it.
                var json = Core.DataModels.ReportSetting.GetReportSettingLongString(nameof(EasaAFEReportOptions5));
                if (string.IsNullOrWhiteSpace(json))
                    ReportOptions = new EasaAFEReportOptions5();
                else
                    ReportOptions = json.ToReportOptions<EasaAFEReportOptions5>();

                foreach (var item in ReportEngine.EasaAFEReport.GetReport5CustomFields())
                {
                    fieldSettings.Add(new DisplayFieldConfiguration(item.FieldType, item.FieldName, item.Section, item.Caption,
                                            Core.DataModels.ReportSetting.GetBoolean("EasaAFEReport_5_" + item.FieldName, true)));
                }
                // Keeps the first entry per FieldName, so repeated loads do not duplicate columns.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                foreach (var item in DataModels.EtcText.UserEditableTypeList)
                {
                    commentSettings.Add(new DisplayFieldConfiguration(item.TypeName, item.TypeId.ToString(), string.Empty,
                                            item.TypeName, Core.DataModels.ReportSetting.GetBoolean("EasaAFEReport_5_" + item.TypeName, true)));
                }
                commentSettings = commentSettings.DistinctBy(x => x.FieldName).ToList();

                PopulateImages();

            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // Index positions map back to the same keys read during loading.
                Core.DataModels.ReportSetting.SetReportSettingLongString(nameof(EasaAFEReportOptions5), ReportOptions.ToJson());
                var options = (EasaAFEGeneratorOptions)generatorOptions;
                for (int i = 0; i < fieldSettings.Count; i++)
                    Core.DataModels.ReportSetting.SetBoolean("EasaAFEReport_5_" + fieldSettings[i].FieldName, options.SelectedFields.Contains(i));
                for (int i = 0; i < commentSettings.Count; i++)
                    Core.DataModels.ReportSetting.SetBoolean("EasaAFEReport_5_" + commentSettings[i].FieldType, options.SelectedComments.Contains(i));
            });
        }

        public override ReportEngine.ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // Merges JSON over the current options and refreshes images, as in the other
            // generator.
            ReportOptions = EasaAFEReportOptions5.FromJson(json, (EasaAFEReportOptions5)ReportOptions);
            PopulateImages();
            return (EasaAFEReportOptions5)ReportOptions;
        }


        protected override IEnumerable<FieldConfiguration> GetColumns()
        {
            var fields = ReportEngine.EasaAFEReport.GetReport5CustomFields().ToArray();

            var options = (EasaAFEReportOptions5)ReportOptions;

            // No super-header captions are supplied here either.
            return GetColumns(fields, new string[]{}, options.CustomFieldCaptions, options.CustomFieldNames);
        }

        protected override IEnumerable<string> GetCustomFieldNames()
        {
            return ((EasaAFEReportOptions5)ReportOptions).CustomFieldNames;
        }
    }
}
