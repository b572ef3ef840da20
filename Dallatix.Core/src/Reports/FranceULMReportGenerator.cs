/*
 * Builds the France ULM logbook report. Saved settings fill a per-field selection list and a
 * per-comment-type selection list. GenerateAsync applies the user's checked indices to those lists
 * and turns the selected fields into columns. It then gathers totals of prior flights and one row
 * per filtered logbook record, and renders the report. The order of fieldSettings and
 * commentSettings is the index space shared by the option descriptors, the generator options and
 * the stored booleans. Until LoadReportSettingsAsync runs, both lists are empty and no column is
 * selected. Logbook reads run on the thread pool through Task.Run.
 */
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.Logbook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    public class FranceULMReportGenerator : ReportGenerator
    {
        /// <summary>
        /// One entry per distinct report field, in the order given by
        /// FranceULMReport.GetReportFields; Selected decides whether the field becomes a column.
        /// </summary>
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// One entry per user-editable comment type, with the type id as text in FieldName;
        /// Selected decides which comment types the value provider includes.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }

        /// <summary>
        /// Both lists start empty, so the index loops in GenerateAsync and StoreReportSettingsAsync
        /// do nothing until settings are loaded.
        /// </summary>
        public FranceULMReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            var franceULMReportGeneratorOptions = (FranceULMGeneratorOptions)generatorOptions;

            // Selection is by position: entry n is selected when the set holds n. For example,
            // SelectedFields {0, 2} selects the first and third entries and clears every other
            // one.
            for (int n = 0, c = fieldSettings.Count; n < c; n++)
            {
                fieldSettings[n].Selected = franceULMReportGeneratorOptions.SelectedFields.Contains(n);
            }
            for (int n = 0, c = commentSettings.Count; n < c; n++)
            {
                commentSettings[n].Selected = franceULMReportGeneratorOptions.SelectedComments.Contains(n);
            }

            // Columns are resolved first because both the prior totals and the rows read their
            // values per column in this same order.
            var columns = GetColumns();
            var priorTotals = await GetPriorTotalsAsync(columns);
            var rows = await GetRowsAsync(columns);

            var reportData = new FranceULMReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals
            };

            // Display formats are copied from the global settings on every run, so these values
            // stored in the report options are replaced before rendering.
            var reportOptions = (FranceULMReportOptions)ReportOptions;
            if (reportOptions.DisplayFlightSignature)
            {
                reportData.SignaturesContainer = GetSignaturesContainer();
            }

            reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;
            reportOptions.DateFormat = Setting.DATE_FORMAT;

            var report = new FranceULMReport(reportOptions, reportData);
            var result = await report.RenderAsync(generatorOptions.ReportPath);

            return result;
        }


        private IEnumerable<FieldConfiguration> GetColumns()
        {
            var reportFields = FranceULMReport.GetReportFields();
            // A report field is kept only when a field setting with the same name, compared
            // upper-case, exists and is selected; a field with no matching setting is dropped.
            reportFields = reportFields.Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false).ToArray();

            var reportOptions = (FranceULMReportOptions)ReportOptions;

            foreach (var field in reportFields)
            {
                // A section such as SUPERHEADER3 gives index 2 and takes SuperHeaders[2], or the
                // text Super Header 3 when that entry is empty; the suffix is read as a 1-based
                // number.
                if (field.Section.StartsWith("SUPERHEADER"))
                {
                    int index = Convert.ToInt32(field.Section.Replace("SUPERHEADER", string.Empty)) - 1;
                    field.Section = string.IsNullOrEmpty(reportOptions.SuperHeaders[index]) ? $"Super Header {index + 1}" : reportOptions.SuperHeaders[index];
                }

                // A caption HEADERn marks a user-defined column. Its caption comes from
                // CustomFieldCaptions[n-1], falling back to Header n, and a non-blank
                // CustomFieldNames[n-1] replaces the field name.
                if (field.Caption.StartsWith("HEADER"))
                {
                    int index = Convert.ToInt32(field.Caption.Replace("HEADER", string.Empty)) - 1;
                    field.Caption = string.IsNullOrEmpty(reportOptions.CustomFieldCaptions[index]) ? $"Header {index + 1}" : reportOptions.CustomFieldCaptions[index];

                    var fieldName = reportOptions.CustomFieldNames[index];
                    if (!string.IsNullOrWhiteSpace(fieldName))
                    {
                        field.FieldName = fieldName;

                        // The field type comes from the logbook configuration, otherwise from
                        // Setting.GetFieldType; when both are blank, the type already on the field
                        // stays.
                        var fieldType = string.Empty;
                        var config = LogbookConfiguration.Instance[fieldName];
                        if (config != null)
                        {
                            fieldType = config.TypeName;
                        }

                        if (string.IsNullOrWhiteSpace(fieldType))
                        {
                            fieldType = Setting.GetFieldType(fieldName);
                        }

                        if (!string.IsNullOrWhiteSpace(fieldType))
                        {
                            field.FieldType = fieldType;
                        }
                    }
                }
            }

            return reportFields;
        }

        /// <summary>
        /// Builds the value provider for one pass. The fields are the column names upper-cased, the
        /// comments are the selected comment type ids, and the formatting flags come from the
        /// global settings.
        /// </summary>
        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            var fields = columns.Select(c => c.FieldName.ToUpperInvariant()).ToList();
            var comments = commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());
            var reportOptions = (FranceULMReportOptions)ReportOptions;
            var inputs = GetAvailableInputFieldNames(reportOptions.CustomFieldNames);

            var config = new ProviderConfiguration(fields, inputs, comments, reportOptions.ShowCommentTypeLabel,
                Setting.UTCFORMAT, Setting.MINUTEGRANULARITY, Setting.TIMETYPEHIDELOGVIEW, Setting.FLIGHTTIME_FORMAT);

            var provider = new LogbookValueProvider();
            return new ReportValueProvider(config, provider);
        }

        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            return await Task.Run(() =>
            {
                var valueProvider = GetReportValueProvider(columns);
                // Rows follow the logbook filter currently in effect, and only the fields the
                // provider reports as required are fetched.
                var evaluator = new Dallatix.Core.LogFilter.FilterEvaluator(Dallatix.Core.LogFilter.LogbookFilter.Instance.FilterNode);

                CSGenericRecordList records = evaluator.GetDataTable(valueProvider.RequiredFields);
                var result = new List<LogbookRowConfiguration>();
                foreach (var record in records)
                {
                    LogbookRowConfiguration row = new LogbookRowConfiguration();

                    // Values are added in column order, so row.Values[i] lines up with column i of
                    // the report.
                    foreach (var column in columns)
                    {
                        var dict = record.ToDictionary(k => k.Key, v => v.Value);
                        var value = valueProvider.GetValue(dict, column.FieldName);
                        row.Values.Add(value);
                    }

                    // FlightId is set only when the record carries an XID value; otherwise it
                    // keeps its default.
                    if (record.ContainsKey("XID"))
                    {
                        row.FlightId = Convert.ToInt32(record["XID"]);
                    }

                    result.Add(row);
                }

                return result;
            });
        }

        /// <summary>
        /// Both Default and IncludeAllPreviousFlights add up the "PL" record type. Any other mode gives one null per
        /// column, so the totals row keeps the column count.
        /// </summary>
        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            switch (((FranceULMReportOptions)ReportOptions).TotalsCalculation)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                    {
                        var valueProvider = GetReportValueProvider(columns);
                        // Unlike the rows, the totals ignore the current logbook filter and read
                        // every record of type PL.
                        var evaluator = new Dallatix.Core.LogFilter.FilterEvaluator(new Dallatix.Core.LogFilter.FlightRecordTypeNode("PL"));

                        var records = evaluator.GetDataTable(valueProvider.RequiredFields);
                        var items = records.Select(record => record.ToDictionary(x => x.Key, x => x.Value));
                        return AggregatePriorTotals(valueProvider, items, columns);
                    });
            }

            // A null column list yields an empty array instead of throwing.
            return new object[columns?.Count() ?? 0];
        }

        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var result = new List<OptionDescriptor>();

            // Each variant's index i is its position in fieldSettings, and that number is what
            // comes back in SelectedFields when the box is checked.
            result.Add(new MultiSelectOptionDescriptor()
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f))),
            });

            result.Add(new MultiSelectOptionDescriptor()
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
            });

            // The two generator pickers are placed ahead of the report's own option descriptors.
            var reportOptionDescriptors = ((FranceULMReportOptions)ReportOptions).GetDescriptors().ToList();
            reportOptionDescriptors.InsertRange(0, result);
            return reportOptionDescriptors;
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                // Options are stored as one JSON string under the options class name; a missing or
                // blank value falls back to default options.
                var settingString = ReportSetting.GetReportSettingLongString(nameof(FranceULMReportOptions), string.Empty);
                if (string.IsNullOrWhiteSpace(settingString))
                {
                    ReportOptions = new FranceULMReportOptions();
                }
                else
                {
                    ReportOptions = settingString.ToReportOptions<FranceULMReportOptions>();
                }

                var fieldsList = FranceULMReport.GetReportFields();
                foreach (var field in fieldsList)
                {
                    // Each field's checkbox is read from a boolean keyed by FranceULMReport plus
                    // the field name, and it defaults to checked.
                    fieldSettings.Add(new DisplayFieldConfiguration(field.FieldType, field.FieldName, field.Section, field.Caption, ReportSetting.GetBoolean("FranceULMReport" + field.FieldName, true)));
                }

                // Remove duplicates.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                // Comment settings are rebuilt from scratch each time, unlike the field list
                // above.
                commentSettings.Clear();
                // For comments ...
                foreach (var type in EtcText.UserEditableTypeList)
                {
                    commentSettings.Add(new DisplayFieldConfiguration(type.TypeName, type.TypeId.ToString(), string.Empty, type.TypeName, ReportSetting.GetBoolean("FranceULMReport" + type.TypeName, true)));
                }

                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // The options JSON is saved under the same key LoadReportSettingsAsync reads.
                ReportSetting.SetReportSettingLongString(nameof(FranceULMReportOptions), ReportOptions.ToJson());

                var franceULMReportGeneratorOptions = (FranceULMGeneratorOptions)generatorOptions;
                // Index n must refer to the list order shown by GetOptionsDescriptors, or the
                // saved booleans land on the wrong fields.
                for (int n = 0, c = fieldSettings.Count; n < c; n++)
                {
                    ReportSetting.SetBoolean("FranceULMReport" + fieldSettings[n].FieldName, franceULMReportGeneratorOptions.SelectedFields.Contains(n));
                }
                for (int n = 0, c = commentSettings.Count; n < c; n++)
                {
                    // Comment booleans put FieldType in the key. LoadReportSettingsAsync passes
                    // the type name in that constructor position and reads its keys by type name.
                    ReportSetting.SetBoolean("FranceULMReport" + commentSettings[n].FieldType, franceULMReportGeneratorOptions.SelectedComments.Contains(n));
                }
            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // FromJson receives the current options along with the JSON. PopulateImages then runs
            // again, as it does after loading.
            ReportOptions = FranceULMReportOptions.FromJson(json, (FranceULMReportOptions)ReportOptions);
            PopulateImages();
            return (FranceULMReportOptions)ReportOptions;
        }
    }
}
