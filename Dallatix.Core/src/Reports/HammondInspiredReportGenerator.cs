/*
 * Builds a logbook report from user-chosen fields and comment types and renders it through
 * ReportEngine. GenerateAsync marks settings as selected by their list index, then GetColumns
 * picks the visible columns. The same column set drives both the prior totals, taken from records
 * matched by FlightRecordTypeNode("PL"), and the per-flight rows taken through the current logbook
 * filter. The small and wide subclasses differ only in their options type, their storage key and
 * their "_S_"/"_W_" setting prefix. LoadReportSettingsAsync must run before GenerateAsync or
 * GetOptionsDescriptors, because it fills fieldSettings and commentSettings and sets
 * ReportOptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ReportEngine;
using Dallatix.Core.Extensions;

namespace Dallatix.Core.Reports
{
    public abstract class HammondInspiredReportGenerator : ReportGenerator
    {
        /// <summary>
        /// One entry per report field, deduplicated by FieldName at load; the position in this list
        /// is the index that SelectedFields and the "Fields" option variants refer to.
        /// </summary>
        protected List<Logbook.DisplayFieldConfiguration> fieldSettings
        {
            get;
            set;
        }

        /// <summary>
        /// One entry per user-editable comment type, in load order; SelectedComments holds
        /// positions in this list.
        /// </summary>
        protected List<Logbook.DisplayFieldConfiguration> commentSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Both lists start empty, so a generator not yet loaded produces no selectable fields or
        /// comments and an empty column set.
        /// </summary>
        public HammondInspiredReportGenerator() : base()
        {
            fieldSettings = new List<Logbook.DisplayFieldConfiguration>();
            commentSettings = new List<Logbook.DisplayFieldConfiguration>();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // Throws InvalidCastException if the caller passes any other GeneratorOptions subtype.
            var options = (HammondInspiredGeneratorOptions)generatorOptions;

            // Selected flags must be set before GetColumns and GetReportValueProvider, which read
            // them; any index not in the set clears the flag, so earlier selections never linger.
            for (int i = 0; i < fieldSettings.Count; i++)
                fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            for (int i = 0; i < commentSettings.Count; i++)
                commentSettings[i].Selected = options.SelectedComments.Contains(i);

            var columns = GetColumns();
            var priorTotals = await GetPriorTotalsAsync(columns);

            var rows = await GetRowsAsync(columns);

            var result = new ReportEngine.HammondInspiredReportData()
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals
            };

            var reportOptions = (ReportEngine.HammondInspiredReportOptions)ReportOptions;

            if (reportOptions.DisplayFlightSignature)
                result.SignaturesContainer = GetSignaturesContainer();

            // These global settings overwrite whatever the stored options JSON held on every
            // generation, so they cannot be changed per report.
            reportOptions.FlightTimeFormat = Dallatix.Core.DataModels.Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Dallatix.Core.DataModels.Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Dallatix.Core.DataModels.Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Dallatix.Core.DataModels.Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Dallatix.Core.DataModels.Setting.MINUTEGRANULARITY;

            var report = new ReportEngine.HammondInspiredReport(reportOptions, result);
            var file = await report.RenderAsync(generatorOptions.ReportPath);

            return file;
        }

        IEnumerable<ReportEngine.FieldConfiguration> GetColumns()
        {
            // Column filtering is case-insensitive on FieldName; a report field with no matching
            // entry in fieldSettings is dropped because the ?? false treats a missing setting as
            // unselected.
            var columns = ReportEngine.HammondInspiredReport.GetReportFields();
            // ToArray fixes the filtered set, so the loop below changes the same objects that
            // callers enumerate later. With a deferred Where, re-enumeration would re-match the
            // renamed FieldName values against fieldSettings.
            columns = columns.Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() ==
                c.FieldName.ToUpperInvariant())?.Selected ?? false).ToArray();
            var opts = (ReportEngine.HammondInspiredReportOptions)ReportOptions;

            foreach (var column in columns)
            {
                // Placeholder columns carry captions like "HEADER3": the number is 1-based, so
                // "HEADER3" reads slot 2 of CustomFieldCaptions and CustomFieldNames and falls
                // back to "Header 3" when the caption is empty.
                if ((column.Caption).StartsWith("HEADER"))
                {
                    int headerNumber = Convert.ToInt32(column.Caption.Replace("HEADER", string.Empty)) - 1;
                    column.Caption = string.IsNullOrEmpty(opts.CustomFieldCaptions[headerNumber]) ?
                        string.Format("Header {0}", headerNumber + 1) : opts.CustomFieldCaptions[headerNumber];
                    var customFieldName = opts.CustomFieldNames[headerNumber];
                    // A blank custom name leaves the placeholder's own FieldName and FieldType in
                    // place; only the caption changes.
                    if (!string.IsNullOrWhiteSpace(customFieldName))
                    {
                        column.FieldName = customFieldName;
                        var customFieldType = string.Empty;
                        // The type comes from the logbook configuration first and from the stored
                        // setting second; FieldType is overwritten only when one of them yields a
                        // non-blank name.
                        var fieldConfiguration = Core.LogbookConfiguration.Instance[customFieldName];
                        if (fieldConfiguration != null)
                            customFieldType = fieldConfiguration.TypeName;
                        if (string.IsNullOrWhiteSpace(customFieldType))
                            customFieldType = Core.DataModels.Setting.GetFieldType(customFieldName);
                        if (!string.IsNullOrWhiteSpace(customFieldType))
                            column.FieldType = customFieldType;
                    }
                }
            }

            return columns;
        }

        ReportEngine.ReportValueProvider GetReportValueProvider(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            // Upper-cased names of the visible columns plus five fixed fields that are always
            // fetched, whether or not they are shown as columns.
            var requiredFields = columns.Select(c => c.FieldName.ToUpperInvariant()).ToList();
            requiredFields.Add("CROSSCOUNTRY");
            requiredFields.Add("DPICTIME");
            requiredFields.Add("NPICTIME");
            requiredFields.Add("DDUALTIME");
            requiredFields.Add("NDUALTIME");

            // Selected comment settings hold the comment type id in FieldName, so ids are what
            // reach the provider as comment types.
            var commentTypes = commentSettings.Where(f => f.Selected)
                .Select(f => f.FieldName.ToUpperInvariant());

            var opts = (ReportEngine.HammondInspiredReportOptions)ReportOptions;
            var availableInputFieldNames = GetAvailableInputFieldNames(opts.CustomFieldNames);
            var config = new ReportEngine.ProviderConfiguration(
                requiredFields, availableInputFieldNames, commentTypes,
                opts.ShowCommentTypeLabel, Dallatix.Core.DataModels.Setting.UTCFORMAT,
                Dallatix.Core.DataModels.Setting.MINUTEGRANULARITY,
                Dallatix.Core.DataModels.Setting.TIMETYPEHIDELOGVIEW,
                Dallatix.Core.DataModels.Setting.FLIGHTTIME_FORMAT);
            var provider = new LogbookValueProvider();
            return new ReportEngine.ReportValueProvider(config, provider);
        }

        async Task<IEnumerable<ReportEngine.LogbookRowConfiguration>> GetRowsAsync(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            // Runs on the thread pool so the data query and value conversion do not block the
            // caller.
            return await Task.Run(() =>
            {
                var reportValueProvider = GetReportValueProvider(columns);

                var filterEvaluator = new LogFilter.FilterEvaluator(LogFilter.LogbookFilter.Instance.FilterNode);

                // Only records passing the logbook's current filter are read, each limited to the
                // provider's required fields.
                var data = filterEvaluator.GetDataTable(reportValueProvider.RequiredFields, null);

                var result = new List<ReportEngine.LogbookRowConfiguration>();

                foreach (var record in data)
                {
                    var newRow = new ReportEngine.LogbookRowConfiguration();

                    // One value is added per column, in column order, so Values lines up index for
                    // index with Columns.
                    foreach (var column in columns)
                    {
                        var convertedRecord = record.ToDictionary(k => k.Key, v => v.Value);
                        var value = reportValueProvider.GetValue(convertedRecord, column.FieldName);
                        newRow.Values.Add(value);
                    }

                    // FlightId is set only when the record has an XID field; otherwise it keeps
                    // the row's default.
                    if (record.ContainsKey("XID"))
                        newRow.FlightId = Convert.ToInt32(record["XID"]);

                    result.Add(newRow);
                }

                return result;
            });
        }

        async Task<object[]> GetPriorTotalsAsync(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            var reportOptions = (ReportEngine.HammondInspiredReportOptions)ReportOptions;
            var totalsCalculation = reportOptions.TotalsCalculation;
            // Default and IncludeAllPreviousFlights take the same path; any other setting skips
            // the query.
            switch (totalsCalculation)
            {
                case ReportEngine.TotalsCalculation.Default:
                case ReportEngine.TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(
                        () =>
                        {
                            var reportValueProvider = GetReportValueProvider(columns);
                            // Prior totals are not limited by the user's logbook filter but read
                            // every record matched by this type node, with the same required
                            // fields as the rows.
                            var filterEvaluator = new LogFilter.FilterEvaluator(new LogFilter.FlightRecordTypeNode("PL"));
                            var data = filterEvaluator.GetDataTable(reportValueProvider.RequiredFields, null);
                            return AggregatePriorTotals(reportValueProvider,
                                data.Select(@record => @record.ToDictionary(x => x.Key, x => x.Value)),
                                columns);
                        });
            }

            // Reached for any other totals setting: an array of nulls with one slot per column, or
            // an empty array when columns is null.
            return new object[columns?.Count() ?? 0];
        }

        public override IEnumerable<ReportEngine.OptionDescriptor> GetOptionsDescriptors()
        {
            var extraDescriptors = new List<ReportEngine.OptionDescriptor>();

            var fields = new ReportEngine.MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportEngine.ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f)))
            };
            extraDescriptors.Add(fields);

            var comments = new ReportEngine.MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportEngine.ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
            };
            extraDescriptors.Add(comments);

            var result = ((ReportEngine.HammondInspiredReportOptions)ReportOptions).GetDescriptors().ToList();
            // The generator's own field and comment pickers are placed ahead of the descriptors
            // supplied by the report options.
            result.InsertRange(0, extraDescriptors);

            return result;
        }

        public override ReportEngine.ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The current options are handed to FromJson together with the JSON, and the result
            // replaces ReportOptions.
            ReportOptions = ReportEngine.HammondInspiredReportOptions.FromJson(json, (ReportEngine.HammondInspiredReportOptions)ReportOptions);
            // Images are repopulated because ReportOptions has just been replaced.
            PopulateImages();
            return (ReportEngine.HammondInspiredReportOptions)ReportOptions;
        }
    }

    public class HammondInspiredSmallReportGenerator : HammondInspiredReportGenerator
    {
        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                // Stored options JSON for the small layout; a blank value falls back to a new
                // default options object.
                var optionsString = DataModels.ReportSetting.GetReportSettingLongString("HammondInspiredSmallReportOptions");

                if (string.IsNullOrWhiteSpace(optionsString))
                    ReportOptions = new ReportEngine.HammondInspiredSmallReportOptions();
                else
                    ReportOptions = optionsString.ToReportOptions<ReportEngine.HammondInspiredSmallReportOptions>();

                // Each field's Selected state comes from its own "_S_" boolean, defaulting to
                // true, so a field never stored before starts visible.
                foreach (var c in ReportEngine.HammondInspiredReport.GetReportFields())
                {
                    fieldSettings.Add(new Logbook.DisplayFieldConfiguration(c.FieldType, c.FieldName, c.Section, c.Caption,
                        DataModels.ReportSetting.GetBoolean("HammondInspiredReport_S_" + c.FieldName, true)));
                }

                // DistinctBy keeps the first entry per FieldName. Duplicate names from
                // GetReportFields, and entries added by an earlier load since the list is not
                // cleared, collapse to that first one.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                commentSettings.Clear();
                foreach (var type in DataModels.EtcText.UserEditableTypeList)
                {
                    // The type name is passed first and becomes FieldType, and the type id becomes
                    // FieldName; StoreReportSettingsAsync keys on FieldType so the saved boolean
                    // matches the name read here.
                    commentSettings.Add(new Logbook.DisplayFieldConfiguration(type.TypeName, type.TypeId.ToString(),
                        string.Empty, type.TypeName, DataModels.ReportSetting.GetBoolean(
                            "HammondInspiredReport_S_" + type.TypeName, true)));
                }

                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // Stores the whole options object as JSON under the same key
                // LoadReportSettingsAsync reads.
                DataModels.ReportSetting.SetReportSettingLongString("HammondInspiredSmallReportOptions", ReportOptions.ToJson());

                var options = (HammondInspiredGeneratorOptions)generatorOptions;

                // A field is saved as true only if its index is in SelectedFields, so the indices
                // must come from this generator's own descriptors.
                for (int i = 0; i < fieldSettings.Count; ++i)
                {
                    DataModels.ReportSetting.SetBoolean("HammondInspiredReport_S_" + fieldSettings[i].FieldName,
                        options.SelectedFields.Contains(i));
                }

                for (int i = 0; i < commentSettings.Count; ++i)
                {
                    // Keyed by FieldType, which holds the comment type name, matching the "_S_" +
                    // TypeName key read at load.
                    DataModels.ReportSetting.SetBoolean("HammondInspiredReport_S_" + commentSettings[i].FieldType,
                        options.SelectedComments.Contains(i));
                }
            });
        }
    }

    public class HammondInspiredWideReportGenerator : HammondInspiredReportGenerator
    {
        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                // Same flow as the small generator, with the wide options type, storage key and
                // "_W_" prefix, so the two layouts keep separate selections.
                var optionsString = DataModels.ReportSetting.GetReportSettingLongString("HammondInspiredWideReportOptions");

                if (string.IsNullOrWhiteSpace(optionsString))
                    ReportOptions = new ReportEngine.HammondInspiredWideReportOptions();
                else
                    ReportOptions = optionsString.ToReportOptions<ReportEngine.HammondInspiredWideReportOptions>();

                foreach (var c in ReportEngine.HammondInspiredReport.GetReportFields())
                {
                    fieldSettings.Add(new Logbook.DisplayFieldConfiguration(c.FieldType, c.FieldName, c.Section, c.Caption,
                        DataModels.ReportSetting.GetBoolean("HammondInspiredReport_W_" + c.FieldName, true)));
                }

                // Keeps the first entry per FieldName, as in the small generator.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                commentSettings.Clear();
                foreach (var type in DataModels.EtcText.UserEditableTypeList)
                {
                    // The type name goes into FieldType, which the store step uses as its key.
                    commentSettings.Add(new Logbook.DisplayFieldConfiguration(type.TypeName, type.TypeId.ToString(),
                        string.Empty, type.TypeName, DataModels.ReportSetting.GetBoolean(
                            "HammondInspiredReport_W_" + type.TypeName, true)));
                }

                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                DataModels.ReportSetting.SetReportSettingLongString("HammondInspiredWideReportOptions", ReportOptions.ToJson());

                var options = (HammondInspiredGeneratorOptions)generatorOptions;

                for (int i = 0; i < fieldSettings.Count; ++i)
                {
                    // A field is saved as true only when its index is in SelectedFields.
                    DataModels.ReportSetting.SetBoolean("HammondInspiredReport_W_" + fieldSettings[i].FieldName,
                        options.SelectedFields.Contains(i));
                }

                for (int i = 0; i < commentSettings.Count; ++i)
                {
                    // Keyed by FieldType, which holds the comment type name, so it matches the key
                    // read at load.
                    DataModels.ReportSetting.SetBoolean("HammondInspiredReport_W_" + commentSettings[i].FieldType,
                        options.SelectedComments.Contains(i));
                }
            });
        }
    }
}
