/*
 * Builds the balloon logbook report by turning index-based selections from the generator options
 * into Selected flags on the field and comment settings. It then resolves the selected columns,
 * reads the filtered rows and the prior totals through value providers, and hands them to
 * CydaliaBalloonReport for rendering. LoadReportSettingsAsync must run first, because it fills
 * both settings lists, and every selection index used by GetOptionsDescriptors, GenerateAsync and
 * StoreReportSettingsAsync is a position in those lists. Report options are read from stored JSON,
 * merged from incoming JSON, and partly overwritten from global settings just before rendering.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Extensions;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    public class CydaliaBalloonReportGenerator : ReportGenerator
    {
        /// <summary>
        /// One entry per report field, holding its display selection; an entry's position in this
        /// list is the index that SelectedFields refers to.
        /// </summary>
        private List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// One entry per user-editable comment type: FieldName holds the type id as text, FieldType
        /// and caption hold the type name.
        /// </summary>
        private List<DisplayFieldConfiguration> commentSettings { get; set; }

        /// <summary>
        /// Both lists start empty here and are filled only by LoadReportSettingsAsync, so a report
        /// generated before loading selects no fields.
        /// </summary>
        public CydaliaBalloonReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
            ReportOptions = new CydaliaBalloonReportOptions(); 
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // The cast throws if a different options type is passed.
            var options = (CydaliaPilotReportGeneratorOptions) generatorOptions;
            // Every flag is overwritten: with four fields and SelectedFields {0, 2}, fields 0 and
            // 2 become selected and 1 and 3 are cleared.
            for (var i = 0; i < fieldSettings.Count; i++)
            {
                fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            }
            for (var i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = options.SelectedComments.Contains(i);
            }

            // The same column sequence feeds totals and rows, so each total and each row value
            // sits at the same position as its column.
            var columns = GetColumns();
            var priorTotals = await GetPriorTotalsAsync(columns);
            var rows = await GetRowsAsync(columns);
            var reportData = new CydaliaPilotReportData
                                 {
                                     ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                                     Columns = columns,
                                     Rows = rows, 
                                     PriorTotals = priorTotals
                                 };
            var cydaliaBalloonReportOptions = (CydaliaBalloonReportOptions) ReportOptions;
            if (cydaliaBalloonReportOptions.DisplayFlightSignature)
            {
                reportData.SignaturesContainer = GetSignaturesContainer();
            }

            // These values come from global settings and replace whatever the stored options JSON
            // held for them.
            cydaliaBalloonReportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            cydaliaBalloonReportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            cydaliaBalloonReportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            cydaliaBalloonReportOptions.UtcFormat = Setting.UTCFORMAT;
            cydaliaBalloonReportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;
            var report = new CydaliaBalloonReport(cydaliaBalloonReportOptions, reportData);
            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        /// <summary>
        /// Keeps report fields whose name matches a selected setting, ignoring case; a field with
        /// no matching setting is dropped. Placeholder captions such as "HEADER3" map to index 2 of
        /// CustomFieldCaptions and CustomFieldNames, and a blank caption becomes "Header 3". A
        /// non-numeric suffix makes Convert.ToInt32 throw, and the index must lie within both
        /// arrays.
        /// </summary>
        public IEnumerable<FieldConfiguration> GetColumns()
        {
            IEnumerable<FieldConfiguration> all = CydaliaBalloonReport.GetReportFields();
            // ToArray fixes the filtered set once, so the caption and name edits below land on the
            // same instances that are returned.
            all = all.Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false).ToArray();
            var reportOptions = (CydaliaBalloonReportOptions) ReportOptions;
            foreach (var fieldConfiguration in all)
            {
                if (fieldConfiguration.Caption.StartsWith("HEADER"))
                {
                    var index = Convert.ToInt32(fieldConfiguration.Caption.Replace("HEADER", string.Empty)) - 1;
                    fieldConfiguration.Caption = string.IsNullOrEmpty(reportOptions.CustomFieldCaptions[index])
                        ? $"Header {index + 1}"
                        : reportOptions.CustomFieldCaptions[index];
                    var fieldName = reportOptions.CustomFieldNames[index];
                    // A blank custom name keeps the placeholder field name and type.
                    if (!string.IsNullOrWhiteSpace(fieldName))
                    {
                        fieldConfiguration.FieldName = fieldName;
                        var declaredType = string.Empty;
                        // The type comes from the logbook's flight field configuration first, then
                        // from Setting.GetFieldType; if both are blank the existing FieldType
                        // stays.
                        if (LogbookConfiguration.Instance[fieldName] is FlightFieldConfiguration cfg)
                        {
                            declaredType = cfg.TypeName;
                        }
                        if (string.IsNullOrWhiteSpace(declaredType))
                        {
                            declaredType = Setting.GetFieldType(fieldName);
                        }
                        if (!string.IsNullOrWhiteSpace(declaredType))
                        {
                            fieldConfiguration.FieldType = declaredType;
                        }
                    }
                }
            }
            return all;
        }

        /// <summary>
        /// Required fields are the upper-cased column names, and required comment types are the
        /// upper-cased type ids of the selected comment settings. A new provider is built on each
        /// call, so rows and totals each get their own.
        /// </summary>
        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            var requiredFields = columns.Select(f => f.FieldName.ToUpperInvariant());
            var requiredCommentTypes = commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());
            var cydaliaBalloonReportOptions = (CydaliaBalloonReportOptions) ReportOptions;
            var availableInputFieldNames = GetAvailableInputFieldNames(cydaliaBalloonReportOptions.CustomFieldNames);
            var providerConfiguration = new ProviderConfiguration(requiredFields, availableInputFieldNames, requiredCommentTypes, cydaliaBalloonReportOptions.ShowCommentTypeLabel, Setting.UTCFORMAT, Setting.MINUTEGRANULARITY, Setting.TIMETYPEHIDELOGVIEW, Setting.FLIGHTTIME_FORMAT);
            var valueProvider = new LogbookValueProvider();
            return new ReportValueProvider(providerConfiguration, valueProvider);
        }

        /// <summary>
        /// Runs on the thread pool and reads only the records matched by the current logbook
        /// filter, producing one row per record.
        /// </summary>
        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            return await Task.Run(() =>
            {
                var reportValueProvider = GetReportValueProvider(columns);
                var filterEvaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
                var values = filterEvaluator.GetDataTable(reportValueProvider.RequiredFields, null);
                var list = new List<LogbookRowConfiguration>();
                foreach (var csGenericRecord in values)
                {
                    var cfg = new LogbookRowConfiguration();
                    foreach (var fieldConfiguration in columns)
                    {
                        var currentRecord = csGenericRecord.ToDictionary(k => k.Key, v => v.Value);
                        // Values are added in column order, matching the column positions the
                        // report renders.
                        var value = reportValueProvider.GetValue(currentRecord, fieldConfiguration.FieldName);
                        cfg.Values.Add(value);
                    }

                    // A record without XID leaves FlightId at its default.
                    if (csGenericRecord.ContainsKey("XID"))
                    {
                        cfg.FlightId = Convert.ToInt32(csGenericRecord["XID"]);
                    }
                    list.Add(cfg);
                }

                return list;
            });
        }

        /// <summary>
        /// Default and IncludeAllPreviousFlights aggregate over every record matched by the "PL"
        /// record-type node, without the user's logbook filter. Any other mode returns an array of
        /// nulls sized to the column count, or an empty array when columns is null.
        /// </summary>
        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            switch (((CydaliaBalloonReportOptions)ReportOptions).TotalsCalculation)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                    {
                        var requiredFields = GetReportValueProvider(columns);
                        var filterEvaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
                        var list = filterEvaluator.GetDataTable(requiredFields.RequiredFields, null);
                        return AggregatePriorTotals(requiredFields, list.Select(record => record.ToDictionary(x => x.Key, x => x.Value)), columns);
                    });
            }

            return new object[columns?.Count() ?? 0];
        }

        /// <summary>
        /// Each variant is a tuple of list index, label and checked state; the index is what later
        /// comes back in SelectedFields or SelectedComments.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var result = new List<OptionDescriptor>();

            var fieldsDescriptor = new MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f)))
            };
            result.Add(fieldsDescriptor);

            var commentsDescriptor = new MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
            };
            result.Add(commentsDescriptor);

            var options = ReportOptions.GetDescriptors().ToList();
            // Field and comment pickers are placed ahead of the options' own descriptors.
            options.InsertRange(0, result);
            return options;
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                // A blank stored value falls back to default options rather than parsing an empty
                // string.
                var reportSetting = ReportSetting.GetReportSettingLongString(nameof(CydaliaBalloonReportOptions), string.Empty);
                ReportOptions = string.IsNullOrWhiteSpace(reportSetting) ? new CydaliaBalloonReportOptions() : reportSetting.ToReportOptions<CydaliaBalloonReportOptions>();
                foreach (var f in CydaliaBalloonReport.GetReportFields())
                {
                    // Each field's selection is read from a per-field boolean key and defaults to
                    // true when never stored.
                    this.fieldSettings.Add(new DisplayFieldConfiguration(f.FieldType, f.FieldName, f.Section, f.Caption, ReportSetting.GetBoolean($"CydaliaBalloonReport{f.FieldName}", true)));
                }
                // Duplicate report field names keep only their first entry. This keeps each index
                // and each "CydaliaBalloonReport{name}" setting key to one field.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();
                // Comment settings are rebuilt from scratch, so their indices follow the current
                // order of EtcText.UserEditableTypeList.
                this.commentSettings.Clear();
                foreach (var etcTextType in EtcText.UserEditableTypeList)
                {
                    this.commentSettings.Add(
                        new DisplayFieldConfiguration(
                            etcTextType.TypeName, 
                            etcTextType.TypeId.ToString(),
                            string.Empty,
                            etcTextType.TypeName,
                            ReportSetting.GetBoolean($"CydaliaBalloonReport{etcTextType.TypeName}", true)));
                }
                // Runs after ReportOptions has been replaced, so the images match the loaded
                // options.
                PopulateImages();
            });
        }
        
        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // The options JSON is stored under the options class name, which is the key
                // LoadReportSettingsAsync reads.
                ReportSetting.SetReportSettingLongString(nameof(CydaliaBalloonReportOptions), ((CydaliaBalloonReportOptions) ReportOptions).ToJson());
                var options = (CydaliaPilotReportGeneratorOptions) generatorOptions;
                for (var i = 0; i < fieldSettings.Count; i++)
                {
                    // Each field's key uses its FieldName, so a selection survives reordering of
                    // the report fields.
                    ReportSetting.SetBoolean($"CydaliaBalloonReport{fieldSettings[i].FieldName}", options.SelectedFields.Contains(i));
                }
                for (var i = 0; i < commentSettings.Count; i++)
                {
                    // FieldType holds the comment type name, giving the same key that
                    // LoadReportSettingsAsync reads.
                    ReportSetting.SetBoolean($"CydaliaBalloonReport{commentSettings[i].FieldType}", options.SelectedComments.Contains(i));
                }
            });
        }
        
        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The incoming JSON is applied on top of the current options, which are passed as the
            // base, and images are repopulated for the result.
            ReportOptions = CydaliaBalloonReportOptions.FromJson(json, (CydaliaBalloonReportOptions)ReportOptions);
            PopulateImages();
            return (CydaliaBalloonReportOptions) ReportOptions;
        }
    }
}
