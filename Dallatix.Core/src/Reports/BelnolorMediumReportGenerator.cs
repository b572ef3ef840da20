/*
 * Builds the medium Belnolor logbook report. Stored settings supply the options object and two
 * selection lists, one for report fields and one for comment types. The option descriptors expose
 * these lists by position, and the caller sends back the chosen positions. Generation marks the
 * chosen entries and turns the report's field list into columns, mapping HEADER placeholders to
 * custom fields. It then gathers prior totals from records matched by a "PL" record-type filter
 * and one row per record matched by the global logbook filter, then renders.
 * LoadReportSettingsAsync should run first, because before it both lists are empty and every
 * selected index is ignored.
 */
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Dallatix.Core.Reports
{
    public class BelnolorMediumReportGenerator : ReportGenerator
    {
        /// <summary>
        /// One entry per report field. Its position is the index used in SelectedFields and in the
        /// option variants, and its Selected flag decides which columns appear.
        /// </summary>
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// One entry per user-editable comment type: FieldName holds the type id as a string and
        /// FieldType holds the type name, which is also the storage key.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }

        public BelnolorMediumReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            var belnolorGeneratorOptions = (BelnolorGeneratorOptions)generatorOptions;

            // An index missing from SelectedFields clears Selected, so a choice from an earlier
            // run does not linger; a selected index past the end of the list is ignored.
            for (var i = 0; i < fieldSettings.Count; i++)
            {
                fieldSettings[i].Selected = belnolorGeneratorOptions.SelectedFields.Contains(i);
            }

            for (var i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = belnolorGeneratorOptions.SelectedComments.Contains(i);
            }

            // Prior totals and rows are built from the same column sequence, so position i in each
            // lines up with column i.
            var columns = GetColumns();
            var priorTotals = await GetPriorTotalsAsync(columns);
            var rows = await GetRowsAsync(columns);

            var reportData = new BelnolorReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals
            };

            // The cast yields the same object as ReportOptions, so the settings assigned below are
            // also written into the stored options.
            var options = (BelnolorMediumReportOptions)ReportOptions;

            if (options.DisplayFlightSignature)
            {
                reportData.SignaturesContainer = GetSignaturesContainer();
            }

            // These global settings override whatever the stored options held, on every
            // generation.
            options.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            options.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            options.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            options.UtcFormat = Setting.UTCFORMAT;
            options.MinuteGranularity = Setting.MINUTEGRANULARITY;

            var report = new BelnolorMediumReport(options, reportData);
            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        private IEnumerable<FieldConfiguration> GetColumns()
        {
            var columns = BelnolorMediumReport.GetReportFields();
            // A report field stays only if a setting with the same name, compared
            // case-insensitively, is Selected; a field with no setting is dropped. ToArray fixes
            // the set so the renames below change the objects that are returned.
            columns = columns.Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false).ToArray();

            var options = (BelnolorMediumReportOptions)ReportOptions;
            foreach (var column in columns)
            {
                // For a caption such as "HEADER3", headerNumber is 2, which reads
                // CustomFieldCaptions[2] and CustomFieldNames[2], with a fallback caption of
                // "Header 3". The suffix must parse as an integer and both arrays must reach that
                // index.
                if (column.Caption.StartsWith("HEADER"))
                {
                    var headerNumber = Convert.ToInt32(column.Caption.Replace("HEADER", string.Empty)) - 1;
                    column.Caption = string.IsNullOrEmpty(options.CustomFieldCaptions[headerNumber])
                        ? $"Header {headerNumber + 1}"
                        : options.CustomFieldCaptions[headerNumber];

                    var customFieldNames = options.CustomFieldNames[headerNumber];
                    if (!string.IsNullOrWhiteSpace(customFieldNames))
                    {
                        // The rename happens after filtering, so selection matched the placeholder
                        // name while values are read from the custom field.
                        column.FieldName = customFieldNames;
                        string fieldType = string.Empty;
                        var fieldInfo = LogbookConfiguration.Instance[customFieldNames];
                        if (fieldInfo != null)
                        {
                            fieldType = fieldInfo.TypeName;
                        }
                        // The type comes from the logbook configuration first, then from
                        // Setting.GetFieldType; if both are blank, the column keeps the type it
                        // had in the report field list.
                        if (string.IsNullOrWhiteSpace(fieldType))
                        {
                            fieldType = Setting.GetFieldType(customFieldNames);
                        }
                        if (!string.IsNullOrWhiteSpace(fieldType))
                        {
                            column.FieldType = fieldType;
                        }
                    }
                }
            }

            return columns;
        }

        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            // Requested names are upper-cased, and the five names added below are requested
            // whatever columns are selected.
            var fieldsNames = columns.Select(c => c.FieldName.ToUpperInvariant()).ToList();
            fieldsNames.Add("CROSSCOUNTRY");
            fieldsNames.Add("DPICTIME");
            fieldsNames.Add("NPICTIME");
            fieldsNames.Add("DDUALTIME");
            fieldsNames.Add("NDUALTIME");
            // Comments are requested by the FieldName of each selected comment setting, that is,
            // the comment type id as a string.
            var comments = commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());
            var options = (BelnolorMediumReportOptions)ReportOptions;
            var inputFieldNames = GetAvailableInputFieldNames(options.CustomFieldNames);
            var config = new ProviderConfiguration(fieldsNames, inputFieldNames, comments, options.ShowCommentTypeLabel, Setting.UTCFORMAT, Setting.MINUTEGRANULARITY, Setting.TIMETYPEHIDELOGVIEW, Setting.FLIGHTTIME_FORMAT);

            var logbookValueProvider = new LogbookValueProvider();
            return new ReportValueProvider(config, logbookValueProvider);
        }

        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            return await Task.Run(() =>
            {
                var valueProvider = GetReportValueProvider(columns);

                // Rows follow the current global logbook filter, unlike the prior totals.
                var filter = LogbookFilter.Instance.FilterNode;

                var evaluator = new FilterEvaluator(filter);

                var records = evaluator.GetDataTable(valueProvider.RequiredFields);

                var rows = new List<LogbookRowConfiguration>();
                foreach (var @record in records)
                {
                    var row = new LogbookRowConfiguration();

                    foreach (var column in columns)
                    {
                        // The record is copied into a plain dictionary once per column before the
                        // value lookup.
                        Dictionary<string, object> dict = @record.ToDictionary(k => k.Key, v => v.Value);
                        var value = valueProvider.GetValue(dict, column.FieldName);
                        row.Values.Add(value);
                    }

                    // FlightId is set only when the record carries XID; otherwise it keeps its
                    // default.
                    if (@record.ContainsKey("XID"))
                    {
                        row.FlightId = Convert.ToInt32(@record["XID"]);
                    }

                    rows.Add(row);
                }

                return rows;
            });
        }

        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            var options = (BelnolorMediumReportOptions)ReportOptions;

            switch (options.TotalsCalculation)
            {
                // Default computes the totals just like IncludeAllPreviousFlights. Whether they are shown is left to
                // the report.
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                    {
                        var valueProvider = GetReportValueProvider(columns);
                        // Prior totals use their own record-type filter rather than the global
                        // logbook filter.
                        var filter = new FlightRecordTypeNode("PL");

                        var evaluator = new FilterEvaluator(filter);
                        var records = evaluator.GetDataTable(valueProvider.RequiredFields);

                        return AggregatePriorTotals(valueProvider, records.Select(record => record.ToDictionary(x => x.Key, x=>x.Value)), columns);
                    });

                default:
                    // Any other calculation gives one null slot per column (zero slots when
                    // columns is null), so the report still gets an array matching the column
                    // count.
                    return new object[columns?.Count() ?? 0];
            }
        }

        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var customOptions = new List<OptionDescriptor>();

            // Each variant is (index into fieldSettings, label, initial checked state). The index
            // comes back in SelectedFields, so fieldSettings must keep its order between this call
            // and GenerateAsync or StoreReportSettingsAsync.
            var fields = new MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f))),
            };

            customOptions.Add(fields);

            var commentsTypes = new MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f))),
            };

            customOptions.Add(commentsTypes);

            var descriptors = ((BelnolorMediumReportOptions)ReportOptions).GetDescriptors().ToList();
            // The generator's own field and comment choices are placed ahead of the options'
            // descriptors.
            descriptors.InsertRange(0, customOptions);

            return descriptors;
        }


        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                var json = ReportSetting.GetReportSettingLongString(nameof(BelnolorMediumReportOptions), string.Empty, false);

                // Missing or blank stored JSON yields default options.
                ReportOptions = string.IsNullOrWhiteSpace(json)
                    ? new BelnolorMediumReportOptions()
                    : json.ToReportOptions<BelnolorMediumReportOptions>();

                foreach (var column in BelnolorMediumReport.GetReportFields())
                {
                    // A field with no stored choice is selected by default. The key is
                    // "BelnolorMediumReport" plus the field name, which StoreReportSettingsAsync
                    // writes back.
                    fieldSettings.Add(new DisplayFieldConfiguration(column.FieldType, column.FieldName, column.Section, column.Caption, ReportSetting.GetBoolean("BelnolorMediumReport" + column.FieldName, true)));
                }

                // DistinctBy keeps the first entry per FieldName, compared case-sensitively, so
                // any duplicate names collapse. The positions left after this step are the indices
                // used everywhere else.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                // Comment settings are rebuilt from scratch each load, unlike fieldSettings, which
                // is appended to and then deduplicated.
                commentSettings.Clear();
                foreach (var commentType in EtcText.UserEditableTypeList)
                {
                    // The key uses the type name, which is the FieldType that
                    // StoreReportSettingsAsync reads back; a type with no stored choice defaults
                    // to selected.
                    commentSettings.Add(new DisplayFieldConfiguration(commentType.TypeName, commentType.TypeId.ToString(), string.Empty, commentType.TypeName, ReportSetting.GetBoolean("BelnolorMediumReport" + commentType.TypeName, true)));
                }


                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // The options are saved under the same key that LoadReportSettingsAsync reads.
                ReportSetting.SetReportSettingLongString(nameof(BelnolorMediumReportOptions), ReportOptions.ToJson());

                var belnolorGeneratorOptions = (BelnolorGeneratorOptions)generatorOptions;
                for (var i = 0; i < fieldSettings.Count; i++)
                {
                    // Every field gets an explicit value, so an unselected field is stored as
                    // false instead of falling back to the default of true on the next load.
                    ReportSetting.SetBoolean("BelnolorMediumReport" + fieldSettings[i].FieldName, belnolorGeneratorOptions.SelectedFields.Contains(i));
                }

                for (var i = 0; i < commentSettings.Count; i++)
                {
                    ReportSetting.SetBoolean("BelnolorMediumReport" + commentSettings[i].FieldType, belnolorGeneratorOptions.SelectedComments.Contains(i));
                }

            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // FromJson receives both the JSON and the current options, and PopulateImages runs
            // again as it does after a load.
            ReportOptions = BelnolorMediumReportOptions.FromJson(json, (BelnolorMediumReportOptions)ReportOptions);
            PopulateImages();
            return (BelnolorMediumReportOptions)ReportOptions;
        }
    }
}
