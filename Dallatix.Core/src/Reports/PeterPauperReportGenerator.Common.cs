/*
 * Builds and renders a logbook report from the flight records that match the current filter, and
 * loads and saves the settings that shape it. LoadReportSettingsAsync fills the shared
 * fieldSettings and commentSettings lists and ReportOptions. GetOptionsDescriptors then offers
 * those list positions as choices, and GenerateAsync and StoreReportSettingsAsync read the chosen
 * positions back from the generator options. GenerateAsync turns the selected fields into columns,
 * computes rows and carried-forward totals on background tasks, copies global display settings
 * into the options and hands everything to the report renderer. Until settings are loaded the
 * lists are empty, so no field or comment can be selected.
 */
using Newtonsoft.Json;
using ReportEngine;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Extensions;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    public class PeterPauperReportGenerator : ReportGenerator
    {
        /// <summary>
        /// One entry per report field, deduplicated by FieldName, whose list position is the index
        /// used in SelectedFields.
        /// </summary>
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// One entry per user-editable comment type, whose list position is the index used in
        /// SelectedComments.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }

        public PeterPauperReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
        }

        /// <summary>
        /// Selection is written into the shared settings before GetColumns and
        /// GetReportValueProvider read the Selected flags, so this order must be kept.
        /// </summary>
        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            var options = (PeterPauperGeneratorOptions)generatorOptions;
            // Indices map to list positions: with three fields and SelectedFields {0, 2}, the
            // flags become true, false, true.
            for (int i = 0; i < fieldSettings.Count; i++)
            {
                fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            }

            for (int i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = options.SelectedComments.Contains(i);
            }

            var columns = GetColumns();
            // Prior totals and rows use the same column sequence, so totals line up with row
            // values by position.
            var prior = await GetPriorTotalsAsync(columns);
            var rows = await GetRowsAsync(columns);
            
            var data = new PeterPauperInspiredReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = prior
            };

            var sets = (PeterPauperInspiredReportOptions)ReportOptions;
            if (sets.DisplayFlightSignature)
            {
                data.SignaturesContainer = GetSignaturesContainer();
            }

            // These global settings are copied into the options on every run, so the renderer sees
            // current values whatever was stored.
            sets.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            sets.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            sets.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            sets.UtcFormat = Setting.UTCFORMAT;
            sets.MinuteGranularity = Setting.MINUTEGRANULARITY;
            sets.DateFormat = Setting.DATE_FORMAT;

            var rp = new PeterPauperInspiredReport(sets, data);

            var result = await rp.RenderAsync(generatorOptions.ReportPath);
            return result;
        }

        /// <summary>
        /// Starts from the report's full field list and keeps only fields whose matching setting is
        /// selected, then adjusts captions and field names for custom headers and the duration
        /// column.
        /// </summary>
        private IEnumerable<FieldConfiguration> GetColumns()
        {
            var columns = PeterPauperInspiredReport.GetReportFields();

            // Matching ignores case. A report field with no setting of the same name counts as
            // unselected and is dropped.
            columns = columns.Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false).ToArray();

            var ppiOptions = (PeterPauperInspiredReportOptions)ReportOptions;

            foreach (var fieldConfiguration in columns)
            {
                // A caption like "HEADER3" gives headerNumber 2, so the caption comes from
                // CustomFieldCaptions[2], or falls back to "Header 3" when that entry is empty.
                if (fieldConfiguration.Caption.StartsWith("HEADER"))
                {
                    // Custom flight header
                    var headerNumber = Convert.ToInt32(fieldConfiguration.Caption.Replace("HEADER", string.Empty)) - 1;
                    fieldConfiguration.Caption = string.IsNullOrEmpty(ppiOptions.CustomFieldCaptions[headerNumber])
                        ? $"Header {headerNumber + 1}"
                        : ppiOptions.CustomFieldCaptions[headerNumber];

                    var customFieldName = ppiOptions.CustomFieldNames[headerNumber];
                    // With no custom field name, the column keeps its original field name and only
                    // the caption changes.
                    if (string.IsNullOrWhiteSpace(customFieldName))
                        continue;

                    fieldConfiguration.FieldName = customFieldName;

                    var fieldType = string.Empty;
                    // The type comes from the logbook configuration first, then from
                    // Setting.GetFieldType. If neither yields a type, FieldType is left as it was.
                    var lc = LogbookConfiguration.Instance[customFieldName];
                    if (lc != null)
                    {
                        fieldType = lc.TypeName;
                    }

                    if (string.IsNullOrWhiteSpace(fieldType))
                    {
                        fieldType = Setting.GetFieldType(customFieldName);
                    }

                    if (string.IsNullOrWhiteSpace(fieldType))
                        continue;

                    fieldConfiguration.FieldType = fieldType;
                }

                if (fieldConfiguration.FieldName == "DURATION")
                {
                    fieldConfiguration.Caption = ppiOptions.DurationCaption;
                }
            }

            return columns;
        }

        /// <summary>
        /// Builds the provider that maps raw record dictionaries to display values. It uses the
        /// upper-cased column names, the selected comment types and the current display settings,
        /// and its RequiredFields decides which record fields are loaded.
        /// </summary>
        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            var fields = columns.Select(c => c.FieldName.ToUpperInvariant()).ToList();
            var comments = commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());

            var ppiOptions = (PeterPauperInspiredReportOptions)ReportOptions;

            // Custom field names from the options are passed so the provider knows which input
            // fields can be resolved.
            var inputFields = GetAvailableInputFieldNames(ppiOptions.CustomFieldNames);

            var cfg = new ReportEngine.ProviderConfiguration(
                fields,
                inputFields,
                comments,
                ppiOptions.ShowCommentTypeLabel,
                Setting.UTCFORMAT,
                Setting.MINUTEGRANULARITY,
                Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT,
                ppiOptions.DurationSource);
            var vp = new LogbookValueProvider();
            var rep = new ReportValueProvider(cfg, vp);
            return rep;
        }

        /// <summary>
        /// Runs the filter query off the calling thread and produces one row per matching record,
        /// with values in column order.
        /// </summary>
        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            return await Task.Run(() =>
            {
                var rvp = GetReportValueProvider(columns);

                var evaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);

                // Only the fields the provider reports as required are loaded.
                var records = evaluator.GetDataTable(rvp.RequiredFields, null, false);

                var rows = new List<LogbookRowConfiguration>();
                foreach (var record in records)
                {
                    // Copies each record into a dictionary so the provider can look up fields by
                    // key.
                    var dictionary = record.ToDictionary(k => k.Key, v => v.Value);
                    var values = new List<object>();
                    foreach (var column in columns)
                    {
                        var val = rvp.GetValue(dictionary, column.FieldName);
                        values.Add(val);
                    }

                    var row = new LogbookRowConfiguration();
                    row.Values = values;
                    // FlightId is set only when the record carries an XID value; otherwise the row
                    // keeps its default.
                    if (dictionary.ContainsKey("XID"))
                    {
                        row.FlightId = Convert.ToInt32(dictionary["XID"]);
                    }

                    rows.Add(row);
                }

                return rows;
            });
        }

        /// <summary>
        /// Only in the Default and IncludeAllPreviousFlights modes does this query records and
        /// aggregate them. It uses a filter on record type "PL" instead of the active logbook
        /// filter, and AggregatePriorTotals reduces the records to one value per column.
        /// </summary>
        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            var ppiOptions = (PeterPauperInspiredReportOptions)ReportOptions;
            // Carried-forward totals are computed only for Default and IncludeAllPreviousFlights. Every other mode
            // yields an array of nulls with one slot per column, so the report still gets a
            // per-column totals array.
            switch (ppiOptions.TotalsCalculation)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                    {
                        var rvp = GetReportValueProvider(columns);

                        var evaluator = new FilterEvaluator(
                            new FlightRecordTypeNode("PL"));

                        var records = evaluator.GetDataTable(rvp.RequiredFields, null, false);

                        return AggregatePriorTotals(rvp, records.Select(record => record.ToDictionary(x => x.Key, x => x.Value)),
                            columns);

                    });
            }

            // With five columns this returns five null slots, and with null columns it returns an
            // empty array.
            return new object[columns?.Count() ?? 0];
        }

        /// <summary>
        /// The two multi-select descriptors are placed ahead of the report's own option
        /// descriptors. Each variant's integer is the list position that later comes back in
        /// SelectedFields or SelectedComments.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var newList = new List<OptionDescriptor>();
            var fields = new MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i)=>
                    new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f)))
            };

            newList.Add(fields);

            var comments = new MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) => 
                    new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
            };

            newList.Add(comments);
            var descriptors = ((PeterPauperInspiredReportOptions) ReportOptions).GetDescriptors().ToList();
            descriptors.InsertRange(0, newList);
            return descriptors;
        }

        /// <summary>
        /// Loads the options from a stored JSON string, or uses defaults when nothing is stored. It
        /// then rebuilds the field and comment lists, with each entry's Selected flag read from a
        /// boolean setting that defaults to true.
        /// </summary>
        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                // Load report options
                var json =
                    ReportSetting.GetReportSettingLongString(nameof(PeterPauperInspiredReportOptions), string.Empty);
                if (string.IsNullOrWhiteSpace(json))
                {
                    ReportOptions = new PeterPauperInspiredReportOptions();
                }
                else
                {
                    ReportOptions = json.ToReportOptions<PeterPauperInspiredReportOptions>();
                }

                // Load enabled fields
                foreach (var fieldConfiguration in PeterPauperInspiredReport.GetReportFields())
                {
                    // Each field's selection is stored under "PeterPauperInspiredReport" plus its
                    // field name, the same key StoreReportSettingsAsync writes.
                    fieldSettings.Add(new DisplayFieldConfiguration(fieldConfiguration.FieldType, fieldConfiguration.FieldName,
                        fieldConfiguration.Section, fieldConfiguration.Caption,
                        ReportSetting.GetBoolean("PeterPauperInspiredReport" + fieldConfiguration.FieldName, true)));
                }

                // Keeps only the first entry per field name, so indices stay unique per field.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                commentSettings.Clear();
                // Load comment settings
                foreach (var commentType in EtcText.UserEditableTypeList)
                {
                    // Comment entries use the type name as FieldType and the type id as FieldName.
                    // The stored flag is keyed by type name, matching the FieldType key used when
                    // saving.
                    commentSettings.Add(new DisplayFieldConfiguration(commentType.TypeName, commentType.TypeId.ToString(), string.Empty, commentType.TypeName,
                        ReportSetting.GetBoolean("PeterPauperInspiredReport" + commentType.TypeName, true)));
                }

                PopulateImages();
            });
        }

        /// <summary>
        /// Saves the options as JSON and each field and comment flag. A position counts as selected
        /// when its index appears in the generator options.
        /// </summary>
        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                ReportSetting.SetReportSettingLongString(nameof(PeterPauperInspiredReportOptions), ReportOptions.ToJson());
                var options = (PeterPauperGeneratorOptions)generatorOptions;
                for (int i = 0; i < fieldSettings.Count; i++)
                {
                    ReportSetting.SetBoolean("PeterPauperInspiredReport" + fieldSettings[i].FieldName, options.SelectedFields.Contains(i));
                }

                for (int i = 0; i < commentSettings.Count; i++)
                {
                    ReportSetting.SetBoolean("PeterPauperInspiredReport" + commentSettings[i].FieldType, options.SelectedComments.Contains(i));
                }
            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // Merges the JSON into the current options rather than building them from scratch,
            // then refreshes images for the updated options.
            ReportOptions = PeterPauperInspiredReportOptions.FromJson(json,(PeterPauperInspiredReportOptions)ReportOptions);
            PopulateImages();
            return (PeterPauperInspiredReportOptions)ReportOptions;
        }
    }
}
