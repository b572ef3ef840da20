/*
 * Renders a pro-style logbook report, and loads, describes and stores its settings.
 * LoadReportSettingsAsync reads the stored options and builds fieldSettings and commentSettings,
 * with each entry's selection defaulting to true. GetOptionsDescriptors exposes both lists by
 * index, and GenerateAsync and StoreReportSettingsAsync take index sets that refer to those same
 * positions. So the settings must be loaded before the lists are indexed. GenerateAsync marks the
 * chosen entries, builds the columns, computes prior totals and rows from logbook records through
 * one value-provider setup, and passes the result with global settings to the report engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vici.CoolStorage;

using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Extensions;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.Reports
{
    public class BelnolorProLanroTecbookReportGenerator : ReportGenerator
    {
        /// <summary>
        /// One entry per report field, in the engine's field order with duplicate names removed;
        /// list positions are the indices used by SelectedFields and the "Fields" option.
        /// </summary>
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// One entry per user-editable comment type; FieldName holds the type id as text and
        /// FieldType holds the type name, which is the key used for storage.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }

        public BelnolorProLanroTecbookReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // The cast throws InvalidCastException when any other GeneratorOptions type is passed.
            var opts = (BelnolorGeneratorOptions)generatorOptions;

            // Update field settings.
            for (var i = 0; i < fieldSettings.Count; i++)
            {
                // Selection is by position: each entry whose index is missing from the set becomes
                // unselected, and indices beyond the list are ignored. For example, {0, 2} over
                // three fields selects the first and third.
                fieldSettings[i].Selected = opts.SelectedFields.Contains(i);
            }

            // Update comment settings.
            for (var i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = opts.SelectedComments.Contains(i);
            }


            var columns = GetColumns();
            // Totals and rows are both built from the same column sequence, so their values line
            // up column by column.
            var priorTotals = await GetPriorTotalsAsync(columns);
            var rows = await GetRowsAsync(columns);


            var data = new ReportEngine.BelnolorReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals
            };

            // ReportOptions must already hold this options type, as set by LoadReportSettingsAsync
            // or UpdateReportOptionsFromJson, or the cast throws.
            var options = (ReportEngine.BelnolorProLanroTecbookReportOptions)ReportOptions;

            if (options.DisplayFlightSignature)
            {
                data.SignaturesContainer = GetSignaturesContainer();
            }

            // Apply global settings.

            options.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            options.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            options.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            options.UtcFormat = Setting.UTCFORMAT;
            options.MinuteGranularity = Setting.MINUTEGRANULARITY;

            // The global settings were written onto the shared ReportOptions object, so they
            // remain set on it after this call.
            var result = await new ReportEngine.BelnolorLanroTecbookReport(options, data)
                .RenderAsync(generatorOptions.ReportPath);

            return result;
        }

        private IEnumerable<ReportEngine.FieldConfiguration> GetColumns()
        {
            // Starts from the engine's full pro field list and keeps only columns whose name
            // case-insensitively matches a selected field setting; a column with no matching
            // setting is dropped.
            var columns = ReportEngine.BelnolorLanroTecbookReport.GetReportFieldsPro();
            columns = columns.Where(
                c => fieldSettings.FirstOrDefault(f => f.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false)
                .ToArray();


            var options = (ReportEngine.BelnolorProLanroTecbookReportOptions)ReportOptions;

            // Default and custom header names.
            foreach (var column in columns)
            {
                // Only captions of the form HEADERn are custom-field placeholders, and n is
                // 1-based.
                if (!column.Caption.StartsWith("HEADER")) 
                    continue;
                
                // For example, "HEADER3" gives index 2, which picks the third entry of
                // CustomFieldCaptions and CustomFieldNames; a non-numeric remainder makes
                // Convert.ToInt32 throw FormatException.
                var customFieldHeaderIndex = Convert.ToInt32(column.Caption.Replace("HEADER", string.Empty)) - 1;

                // An empty custom caption falls back to "Header n"; index 2 gives "Header 3".
                column.Caption = string.IsNullOrEmpty(options.CustomFieldCaptions[customFieldHeaderIndex])
                    ? $"Header {customFieldHeaderIndex + 1}"
                    : options.CustomFieldCaptions[customFieldHeaderIndex];
                    
                var fieldName = options.CustomFieldNames[customFieldHeaderIndex];

                // With no mapped field name, only the caption changes and the column keeps its
                // placeholder field name and type.
                if (string.IsNullOrWhiteSpace(fieldName))
                {
                    continue;
                }
                
                // This check runs before FieldName is replaced, so dark-caption styling on the
                // placeholder carries over to the mapped name.
                if (options.DarkCaptionFieldNames.Contains(column.FieldName))
                {
                    options.DarkCaptionFieldNames.Add(fieldName);
                }

                column.FieldName = fieldName;

                
                var fieldType = string.Empty;
                // The type comes from the logbook configuration first, then from
                // Setting.GetFieldType; if both are blank, the column keeps its existing type.
                var dbConfigHeader = LogbookConfiguration.Instance[fieldName];

                if (dbConfigHeader != null)
                {
                    fieldType = dbConfigHeader.TypeName;
                }

                if (string.IsNullOrWhiteSpace(fieldType))
                {
                    fieldType = Setting.GetFieldType(fieldName);
                }

                if (!string.IsNullOrWhiteSpace(fieldType))
                {
                    column.FieldType = fieldType;
                }
            }


            return columns;
        }


        private ReportEngine.ReportValueProvider GetReportValueProvider(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            // The upper-cased column names are extended with fixed cross-country and time fields,
            // which are requested whatever columns are selected.
            var requiredFields = columns.Select(c => c.FieldName.ToUpperInvariant()).ToList();
            requiredFields.Add("CROSSCOUNTRY");
            requiredFields.Add("DPICTIME");
            requiredFields.Add("NPICTIME");
            requiredFields.Add("NSICTIME");
            requiredFields.Add("DSICTIME");
            requiredFields.Add("DDUALTIME");
            requiredFields.Add("NDUALTIME");


            // This is a deferred query, so it reads commentSettings' Selected flags when it is
            // enumerated, not here.
            var flightCommentsTypes = commentSettings.Where(f => f.Selected)
                .Select(f => f.FieldName.ToUpperInvariant());

            var options = (ReportEngine.BelnolorProLanroTecbookReportOptions)ReportOptions;

            var customValues = GetAvailableInputFieldNames(options.CustomFieldNames);

            var providerConfig = new ReportEngine.ProviderConfiguration(
                requiredFields,
                customValues,
                flightCommentsTypes,
                options.ShowCommentTypeLabel,
                Setting.UTCFORMAT,
                Setting.MINUTEGRANULARITY,
                Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT,
                default(ReportEngine.DurationSource),
                false,
                default(ReportEngine.StartFinishTimeSource)
            );

            var valueProvider = new LogbookValueProvider();
            var provider = new ReportEngine.ReportValueProvider(providerConfig, valueProvider);

            return provider;
        }

        private async Task<IEnumerable<ReportEngine.LogbookRowConfiguration>> GetRowsAsync(
            IEnumerable<ReportEngine.FieldConfiguration> columns
        )
        {
            // Loading and converting records runs on a thread-pool thread through Task.Run.
            var result = await Task.Run(() =>
            {
                var valueProvider = GetReportValueProvider(columns);
                // Rows follow the user's current logbook filter, whereas prior totals use a fixed
                // record-type filter.
                var filter = LogbookFilter.Instance.FilterNode;
                var evaluator = new FilterEvaluator(filter);
                // Only the provider's RequiredFields are fetched, so a value for any other field
                // is not in the record.
                var flightData = evaluator.GetDataTable(valueProvider.RequiredFields, null, false);
                var rows = new List<ReportEngine.LogbookRowConfiguration>();

                // Convert record as Dictionary<string, object> to known Logbook field names
                // (those are stored uppercase)

                foreach (var record in flightData)
                {
                    var rowConfig = new ReportEngine.LogbookRowConfiguration();

                    foreach (var column in columns)
                    {
                        // The dictionary copy depends only on the record, yet it is rebuilt for
                        // every column.
                        var recordName = record.ToDictionary(k => k.Key, v => v.Value);
                        // Values are appended in column order, so Values[i] belongs to column i.
                        rowConfig.Values.Add(valueProvider.GetValue(recordName, column.FieldName));
                    }

                    // When a record has no XID key, FlightId keeps its default value.
                    if (record.ContainsKey("XID"))
                    {
                        rowConfig.FlightId = Convert.ToInt32(record["XID"]);
                    }

                    rows.Add(rowConfig);
                }
                return rows;
            });

            return result;
        }


        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            var options = (ReportEngine.BelnolorProLanroTecbookReportOptions)ReportOptions;
            // A null column sequence counts as zero, giving an empty array from the fallback
            // below.
            var count = columns?.Count() ?? 0;

            // Only Default and IncludeAllPreviousFlights compute totals; any other mode returns
            // nulls, one per column, so five columns give five nulls.
            switch (options.TotalsCalculation)
            {
                case ReportEngine.TotalsCalculation.Default:
                case ReportEngine.TotalsCalculation.IncludeAllPreviousFlights:
                    var result = await Task.Run(() =>
                    {
                        var provider = GetReportValueProvider(columns);
                        // Totals ignore the user's logbook filter and read records matched by
                        // FlightRecordTypeNode("PL").
                        var filter = new FlightRecordTypeNode("PL");
                        var evaluator = new FilterEvaluator(filter);
                        var requiredFields = provider.RequiredFields;
                        var dataTable = evaluator.GetDataTable(requiredFields, null, false);

                        // Convert record as Dictionary<string, object> to Dictionary<string, object>
                        // with known Logbook field names (those are stored uppercase)

                        var data = dataTable.Select(record =>
                            record.ToDictionary(x => x.Key, x => x.Value)
                        );

                        // data is a lazy Select, so each record is copied only as
                        // AggregatePriorTotals enumerates it.
                        var totals = AggregatePriorTotals(provider, data, columns);
                        return totals;
                    });

                    return result;
            }

            return new object[count];
        }

        public override IEnumerable<ReportEngine.OptionDescriptor> GetOptionsDescriptors()
        {
            // Each variant tuple carries the list index, display name and checked state; the index
            // is the position GenerateAsync and StoreReportSettingsAsync look up in the selection
            // sets.
            var result = new List<ReportEngine.OptionDescriptor>();


            // Fields

            var fieldsOption = new ReportEngine.MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportEngine.ReportOptionCategory.Generator,
                Variants =
                    fieldSettings.Select(
                        (f, i) =>
                            new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f))
                    )
            };

            result.Add(fieldsOption);


            // Comments

            var commentsOption = new ReportEngine.MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportEngine.ReportOptionCategory.Generator,
                Variants =
                    commentSettings.Select(
                        (f, i) =>
                            new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f))
                    )
            };

            result.Add(commentsOption);


            // Concat fields and comments with report options.

            var nativeOptions =
                ((ReportEngine.BelnolorProLanroTecbookReportOptions)ReportOptions)
                .GetDescriptors()
                .ToList();

            // The field and comment pickers are placed ahead of the report options' own
            // descriptors.
            nativeOptions.InsertRange(0, result);

            return nativeOptions;
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                // The options JSON is stored under the options class name; blank or missing JSON
                // yields a fresh default options object.
                var reportSettings = ReportSetting.GetReportSettingLongString(
                    nameof(ReportEngine.BelnolorProLanroTecbookReportOptions),
                    string.Empty,
                    false
                );

                if (string.IsNullOrWhiteSpace(reportSettings))
                {
                    ReportOptions = new ReportEngine.BelnolorProLanroTecbookReportOptions();
                }
                else
                {
                    ReportOptions = ReportEngine.ReportsOptionExtensions
                        .ToReportOptions<ReportEngine.BelnolorProLanroTecbookReportOptions>(reportSettings);
                }

                var fieldsConfig = ReportEngine.BelnolorLanroTecbookReport.GetReportFieldsPro();

                foreach (var reportField in fieldsConfig)
                {
                    // Each field's selection is read from the key
                    // BelnolorLanroTecbookReport_PRO_<FieldName> and defaults to true when nothing
                    // is stored; the entries are appended to the current list.
                    fieldSettings.Add(new DisplayFieldConfiguration(
                        reportField.FieldType,
                        reportField.FieldName,
                        reportField.Section,
                        reportField.Caption,
                        ReportSetting.GetBoolean($"{nameof(ReportEngine.BelnolorLanroTecbookReport)}_PRO_{reportField.FieldName}", true)
                    ));
                }

                // apply distinct
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                // Comment settings are cleared and rebuilt on every load, unlike fieldSettings,
                // which is deduplicated by name instead.
                commentSettings.Clear();
                foreach (var commentType in EtcText.UserEditableTypeList)
                {
                    // The storage key uses the type name, matching StoreReportSettingsAsync, which
                    // builds its key from FieldType.
                    commentSettings.Add(new DisplayFieldConfiguration(
                        commentType.TypeName,
                        commentType.TypeId.ToString(),
                        string.Empty,
                        commentType.TypeName,
                        ReportSetting.GetBoolean($"{nameof(ReportEngine.BelnolorLanroTecbookReport)}_PRO_{commentType.TypeName}", true)
                    ));
                }


                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // The serialized options go under the same key that LoadReportSettingsAsync reads.
                ReportSetting.SetReportSettingLongString(
                    nameof(ReportEngine.BelnolorProLanroTecbookReportOptions),
                    ReportEngine.ReportsOptionExtensions.ToJson(ReportOptions)
                );

                var belnolorGeneratorOptions = (BelnolorGeneratorOptions)generatorOptions;

                // Store field settings.
                for (var i = 0; i < fieldSettings.Count; i++)
                {
                    // Selections are stored per field name, while the incoming indices refer to
                    // the current list order.
                    ReportSetting.SetBoolean(
                        $"{nameof(ReportEngine.BelnolorLanroTecbookReport)}_PRO_{fieldSettings[i].FieldName}",
                        belnolorGeneratorOptions.SelectedFields.Contains(i)
                    );
                }

                // Store comment settings.
                for (var i = 0; i < commentSettings.Count; i++)
                {
                    ReportSetting.SetBoolean(
                        $"{nameof(ReportEngine.BelnolorLanroTecbookReport)}_PRO_{commentSettings[i].FieldType}",
                        belnolorGeneratorOptions.SelectedComments.Contains(i)
                    );
                }
            });
        }

        public override ReportEngine.ReportOptions UpdateReportOptionsFromJson(string json)
        {
            ReportOptions = ReportEngine.BelnolorProLanroTecbookReportOptions.FromJson(
                json,
                (ReportEngine.BelnolorProLanroTecbookReportOptions)ReportOptions
            );

            // Images are repopulated after the options object is replaced, just as on load.
            PopulateImages();

            return (ReportEngine.BelnolorProLanroTecbookReportOptions)ReportOptions;
        }
    }
}
