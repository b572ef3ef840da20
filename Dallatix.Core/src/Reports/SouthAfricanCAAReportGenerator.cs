/*
 * Builds a logbook report: persisted options and per-field and per-comment selections are loaded
 * first, and the caller's chosen indexes are then applied to those lists by position. The selected
 * report fields become columns, with placeholder section and caption names replaced from the
 * report options. One value provider drives two passes over the data: prior totals from records of
 * type PL, and rows from the current logbook filter. Both passes, the contact block and optional
 * signatures feed the report that is rendered to the requested path. GenerateAsync depends on
 * ReportOptions and the two setting lists that LoadReportSettingsAsync fills.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.Immutable;
using ReportEngine;
using Dallatix.Core.LogFilter;
using Dallatix.Core.DataModels;
using NodaTime;
using Vici.CoolStorage;
using Dallatix.Core.Extensions;
using Dallatix.Core.Logbook;

namespace Dallatix.Core.Reports
{
    public class SouthAfricanCAAReportGenerator : ReportGenerator
    {

        /// <summary>
        /// One entry per distinct report field; an entry's position in this list is the index that
        /// SelectedFields refers to.
        /// </summary>
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// One entry per user-editable comment type; FieldName holds the type id as a string and
        /// FieldType holds the type name.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }

        public SouthAfricanCAAReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            var registrationOptions = (SouthAfricanCAAGeneratorOptions)generatorOptions;

            //Fill selections

            for (var i = 0; i < fieldSettings.Count; i++)
            {
                // Selection is by position, so index 0 in SelectedFields marks the first entry of
                // fieldSettings.
                fieldSettings[i].Selected = registrationOptions.SelectedFields.Contains(i);
            }

            //User-editable comment types
            for (var i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = registrationOptions.SelectedComments.Contains(i);
            }
            // Columns are resolved first because GetColumns rewrites FieldName and FieldType on
            // the items, and both data passes read those rewritten names.
            var columns = GetColumns();
            var (priorTotals, data) = await GetPriorTotalsAsync(columns);
            var rows = await GetRowsAsync(columns);
            var data_ = new SouthAfricanCAAReportData()
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals,
                PriorTotalsData = data
            };
            var reportOptions = (SouthAfricanCAAReportOptions)ReportOptions;
            if (reportOptions.DisplayFlightSignature)
            {
                data_.SignaturesContainer = GetSignaturesContainer();
            }

            // The global formatting settings are copied into the options so the report formats
            // values with the same settings the value provider used.
            reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;
            reportOptions.DateFormat = Setting.DATE_FORMAT;
            var report = new SouthAfricanCAAReport(reportOptions, data_) as FlowReport;
            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        private IEnumerable<FieldConfiguration> GetColumns()
        {
            IEnumerable<FieldConfiguration> columns = SouthAfricanCAAReport.GetReportFields();
            // Names match case-insensitively, and a field with no matching setting is dropped.
            // ToArray fixes the set, because a deferred query would re-test the predicate against
            // the FieldName values the loop below rewrites.
            columns = (columns.Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false)).ToArray();
            var asaReportOptions = (SouthAfricanCAAReportOptions)ReportOptions;
            foreach (var item in columns)
            {
                if (item.Section.StartsWith("SUPERHEADER"))
                {
                    // For example, "SUPERHEADER2" gives index 1, and the section becomes
                    // SuperHeaders[1] or "Super Header 2" when that entry is empty.
                    var index = Convert.ToInt32(item.Section.Replace("SUPERHEADER", string.Empty)) - 1;
                    item.Section = string.IsNullOrEmpty(asaReportOptions.SuperHeaders[index]) ? $"Super Header {(index + 1)}" : asaReportOptions.SuperHeaders[index];
                }

                if (item.Caption.StartsWith("HEADER"))
                {
                    // "HEADER3" maps to index 2 in the caption, name and type arrays of the
                    // options. A "SUPERHEADER" section never reaches here, because this test is on
                    // Caption.
                    var index = Convert.ToInt32(item.Caption.Replace("HEADER", string.Empty)) - 1;
                    item.Caption = string.IsNullOrEmpty(asaReportOptions.CustomFieldCaptions[index]) ? $"Header {index + 1}" : asaReportOptions.CustomFieldCaptions[index];

                    //check if custom field name is User Fields
                    var fieldName = asaReportOptions.CustomFieldNames[index];
                    // With no custom name configured, the column keeps its placeholder FieldName.
                    if (string.IsNullOrWhiteSpace(fieldName)) continue;

                    item.FieldName = fieldName;

                    var fieldType = string.Empty;
                    // The type comes from the logbook's user field configuration first and falls
                    // back to Setting.GetFieldType. If neither gives a type, FieldType stays as it
                    // was.
                    var userField = LogbookConfiguration.Instance[fieldName];

                    if (userField != null)
                    {
                        fieldType = userField.TypeName;
                    }

                    if (string.IsNullOrWhiteSpace(fieldType))
                    {
                        fieldType = Setting.GetFieldType(fieldName);
                    }

                    if (string.IsNullOrWhiteSpace(fieldType)) continue;

                    item.FieldType = fieldType;

                }

                // This runs after header substitution, so a custom column whose name was set to
                // DURATION also gets this caption.
                if (item.FieldName == "DURATION")
                {
                    item.Caption = asaReportOptions.DurationCaption;
                }

            }
            return columns;
        }

        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            // Names are upper-cased here. DURATION is always added because each row's Data and the
            // prior-totals sum read it even when it is not a displayed column.
            var requiredColumns = columns.Select(c => c.FieldName.ToUpperInvariant()).ToList();
            //DURATION = we support only Total Time in this report
            requiredColumns.Add("DURATION");
            // Only comment types the user selected are requested, upper-cased like the column
            // names.
            var requiredCommentTypes = commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());

            var asaReportOptions = (SouthAfricanCAAReportOptions)ReportOptions;
            var customFieldNames = GetAvailableInputFieldNames(asaReportOptions.CustomFieldNames);
            var configuration = new ProviderConfiguration(
                requiredColumns,
                customFieldNames,
                requiredCommentTypes,
                asaReportOptions.ShowCommentTypeLabel,
                Setting.UTCFORMAT,
                Setting.MINUTEGRANULARITY,
                Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT,
                asaReportOptions.DurationSource);
            var provider = new LogbookValueProvider();
            return new ReportValueProvider(configuration, provider);
        }

        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            return await Task.Run(() =>
            {
                var fieldProvider = GetReportValueProvider(columns);
                var filterEvaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
                // Only records passing the current logbook filter are returned, each carrying the
                // provider's required fields.
                var logData = filterEvaluator.GetDataTable(fieldProvider.RequiredFields);

                var result = new List<LogbookRowConfiguration>();
                foreach (Dictionary<string, object> record in logData)
                {
                    // Each record is copied into a new dictionary before values are read from it.
                    var record_ = record.ToDictionary(k => k.Key, v => v.Value);
                    var row = new LogbookRowConfiguration();
                    foreach (var column in columns)
                    {
                        // Values are appended in column order, so row.Values[i] lines up with the
                        // i-th column.
                        var value = fieldProvider.GetValue(record_, column.FieldName);
                        row.Values.Add(value);
                    }

                    // XID is optional; without it, FlightId keeps its default.
                    if (record_.ContainsKey("XID"))
                    {
                        row.FlightId = Convert.ToInt32(record_["XID"]);
                    }

                    // Data carries the duration separately from the displayed values.
                    row.Data = fieldProvider.GetValue(record_, "DURATION");

                    result.Add(row);
                }

                return result;
            });
        }

        private async Task<(object[] priorTotals, object data)> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            // A null column set counts as zero columns.
            var columnsCount = columns?.Count() ?? 0;
            switch (((SouthAfricanCAAReportOptions)this.ReportOptions).TotalsCalculation)
            {
                case TotalsCalculation.Default:
                // Default and IncludeAllPreviousFlights share the same aggregation path.
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                       {

                           var fieldProvider = GetReportValueProvider(columns);

                           var plPreFilter = new FlightRecordTypeNode("PL");
                           var plFilterEvaluator = new FilterEvaluator(plPreFilter);
                           // The Select is deferred, so AggregatePriorTotals and the Sum below
                           // each enumerate it and rebuild the dictionaries from the one table.
                           var plData = plFilterEvaluator.GetDataTable(fieldProvider.RequiredFields)
                             .Select(record => record.ToDictionary(k => k.Key, v => v.Value));

                           var totals = AggregatePriorTotals(fieldProvider, plData, columns);
                           // Durations are summed as doubles; for example, records with 1.5 and
                           // 2.0 give 3.5.
                           var data = plData.Sum(dataRow => Convert.ToDouble(fieldProvider.GetValue(dataRow, "DURATION")));

                           return (totals, data);

                       });

                default:
                    // Any other mode gives an array of nulls, one per column, and a duration total
                    // of 0.
                    return (new object[columnsCount], 0d);
            }
        }

        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var descriptors = new List<OptionDescriptor>();
            var fieldSettingsDescriptor = new MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f)))
            };
            descriptors.Add(fieldSettingsDescriptor);
            var commentTypesDescriptor = new MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))

            };
            descriptors.Add(commentTypesDescriptor);

            var reportDescriptors = ((SouthAfricanCAAReportOptions)ReportOptions).GetDescriptors().ToList();
            // Generator-level selectors are placed ahead of the report's own option descriptors.
            reportDescriptors.InsertRange(0, descriptors);
            return reportDescriptors;
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                //report options
                var jsonText = ReportSetting.GetReportSettingLongString(nameof(SouthAfricanCAAReportOptions), string.Empty, false);
                // Missing or blank stored JSON falls back to default options.
                if (string.IsNullOrWhiteSpace(jsonText))
                {
                    ReportOptions = new SouthAfricanCAAReportOptions();
                }
                else
                {
                    ReportOptions = jsonText.ToReportOptions<SouthAfricanCAAReportOptions>();
                }

                //fields
                foreach (var item in SouthAfricanCAAReport.GetReportFields())
                {
                    // Each field's visibility is stored under the report class name plus the field
                    // name and defaults to true.
                    fieldSettings.Add(new DisplayFieldConfiguration(item.FieldType, item.FieldName, item.Section, item.Caption, ReportSetting.GetBoolean(nameof(SouthAfricanCAAReport) + item.FieldName, true)));
                }
                //remove duplicates
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                // Comment settings are rebuilt from the current user-editable type list on every
                // load.
                commentSettings.Clear();
                foreach (var item in EtcText.UserEditableTypeList)
                {
                    // The lookup key uses the type name; it matches the key written in
                    // StoreReportSettingsAsync, which reads the same name back from FieldType.
                    commentSettings.Add(new DisplayFieldConfiguration(item.TypeName, item.TypeId.ToString(), string.Empty, item.TypeName, ReportSetting.GetBoolean(nameof(SouthAfricanCAAReport) + item.TypeName, true)));
                }

                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // Options are saved as one JSON string under the options class name, the same key
                // LoadReportSettingsAsync reads.
                ReportSetting.SetReportSettingLongString(nameof(SouthAfricanCAAReportOptions), ((SouthAfricanCAAReportOptions)ReportOptions).ToJson());

                var registrationOptions = (SouthAfricanCAAGeneratorOptions)generatorOptions;

                for (var i = 0; i < fieldSettings.Count; i++)
                {
                    // An index in SelectedFields marks the field at that position as selected, and
                    // the key matches the one read on load.
                    ReportSetting.SetBoolean(nameof(SouthAfricanCAAReport) + fieldSettings[i].FieldName, registrationOptions.SelectedFields.Contains(i));
                }

                for (var i = 0; i < commentSettings.Count; i++)
                {
                    ReportSetting.SetBoolean(nameof(SouthAfricanCAAReport) + commentSettings[i].FieldType, registrationOptions.SelectedComments.Contains(i));
                }

            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The JSON is applied on top of the current options instance, and images are
            // repopulated afterwards from the updated options.
            ReportOptions = SouthAfricanCAAReportOptions.FromJson(json, (SouthAfricanCAAReportOptions)ReportOptions);
            PopulateImages();
            return (SouthAfricanCAAReportOptions)ReportOptions;
        }
    }

    public class SouthAfricanCAAGeneratorOptions : GeneratorOptions
    {
        /// <summary>
        /// Positions into the generator's fieldSettings and commentSettings lists, as offered in
        /// the option descriptors.
        /// </summary>
        public HashSet<int> SelectedFields { get; set; }
        public HashSet<int> SelectedComments { get; set; }
    }
}
