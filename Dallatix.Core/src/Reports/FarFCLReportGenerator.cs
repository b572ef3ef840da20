/*
 * Builds a logbook report by choosing columns, reading one row per flight record that matches the
 * active logbook filter, and computing prior totals, then passes these with the report options to
 * FarFCLReport for rendering. LoadReportSettingsAsync restores the stored options and fills
 * fieldSettings and commentSettings. The callers' FarFCLGeneratorOptions refer to entries in those
 * lists by position. If the lists were never loaded, GenerateAsync gets no selected fields, so
 * GetColumns drops every column. StoreReportSettingsAsync writes the options and selections back
 * under the same keys that loading reads.
 */
using ReportEngine;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Extensions;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vici.CoolStorage;

using DataColumnDictionary = System.Collections.Generic.Dictionary<string, object>;

using LogbookDataColumnDictionary = System.Collections.Generic.IEnumerable<System.Collections.Generic.Dictionary<string, object>>;
using DataColumnCollection = System.Collections.Generic.IEnumerable<ReportEngine.FieldConfiguration>;

namespace Dallatix.Core.Reports
{
    public class FarFCLReportGenerator : ReportGenerator
    {
        /// <summary>
        /// One entry per distinct report field name, in GetReportFields order; its position is the
        /// index used in SelectedFields, and its Selected flag decides whether GetColumns keeps
        /// that field.
        /// </summary>
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// One entry per user-editable comment type; FieldName holds the type's TypeId as text and
        /// FieldType holds its TypeName.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }

        public FarFCLReportGenerator()
            : base()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // Throws InvalidCastException if the caller passes any other GeneratorOptions type.
            var options = (FarFCLGeneratorOptions)generatorOptions;

            //update fields selection if necessary

            for (int i = 0; i < fieldSettings.Count; i++)
            {
                // Indices absent from the set clear the flag, e.g. SelectedFields {0, 2} leaves
                // only the first and third entries selected.
                fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            }

            for (int i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = options.SelectedComments.Contains(i);
            }

            // Columns are resolved once and shared, so each row's Values and the PriorTotals array
            // line up with the same column positions.
            IEnumerable<FieldConfiguration> columns = GetColumns();
            object[] priorTotals = await GetPriorTotalsAsync(columns);

            IEnumerable<LogbookRowConfiguration> rows = await GetRowsAsync(columns);

            FarFCLReportData reportData = new FarFCLReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals,
            };

            FarFCLReportOptions reportOptions = (FarFCLReportOptions)ReportOptions;
            if (reportOptions.DisplayFlightSignature)
            {
                reportData.SignaturesContainer = GetSignaturesContainer();
            }

            // These user settings overwrite whatever the loaded options held, so every render uses
            // the current settings.
            reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;
            // A month-first preference renders 31 December 2023 as "12/31/23", otherwise
            // "31/12/23".
            reportOptions.DateFormat = Setting.PrefersMonthFirstDateFormat ? "MM/dd/yy" : "dd/MM/yy";

            FarFCLReport report = new FarFCLReport((FarFCLReportOptions)ReportOptions, reportData);
            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        private DataColumnCollection GetColumns()
        {
            FieldConfiguration[] fields = FarFCLReport.GetReportFields().ToArray();

            FarFCLReportOptions o = (FarFCLReportOptions)ReportOptions;

            return GetColumns(fields, o.SuperHeaders, o.CustomFieldCaptions, o.CustomFieldNames);
        }

        protected IEnumerable<FieldConfiguration> GetColumns(FieldConfiguration[] fields, string[] superHeaders, string[] customFieldCaptions, string[] customFieldNames)
        {
            // Keeps a field only if fieldSettings has an entry with the same name, ignoring case,
            // whose Selected flag is set; fields with no entry are dropped, and the original order
            // is kept.
            fields = fields.Where(c => fieldSettings.FirstOrDefault(
                s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false)
                .ToArray();

            FarFCLReportOptions o = (FarFCLReportOptions)ReportOptions;

            foreach (FieldConfiguration c in fields)
            {
                // "SUPERHEADER2" becomes index 1, so the section takes superHeaders[1], or "Super
                // Header 2" when that entry is null or empty.
                if (c.Section.StartsWith("SUPERHEADER"))
                {
                    int superHeaderIndex = Convert.ToInt32(c.Section.Replace("SUPERHEADER", string.Empty)) - 1;
                    c.Section = string.IsNullOrEmpty(superHeaders[superHeaderIndex]) ?
                        $"Super Header {superHeaderIndex + 1}" : superHeaders[superHeaderIndex];
                }

                // "HEADER3" maps to index 2: the caption becomes customFieldCaptions[2] or "Header
                // 3". If customFieldNames[2] is blank, the field keeps its placeholder name and
                // type.
                if (c.Caption.StartsWith("HEADER"))
                {
                    int i = Convert.ToInt32(c.Caption.Replace("HEADER", string.Empty)) - 1;
                    c.Caption = string.IsNullOrEmpty(customFieldCaptions[i])
                        ? $"Header {i + 1}"
                        : customFieldCaptions[i];

                    string customFieldName = customFieldNames[i];
                    if (string.IsNullOrWhiteSpace(customFieldName))
                        continue;

                    c.FieldName = customFieldName;

                    string fieldType = string.Empty;

                    // The type is taken from the logbook configuration first and falls back to
                    // Setting.GetFieldType. If both are blank, FieldType stays unchanged.
                    FlightFieldConfiguration custom = LogbookConfiguration.Instance[customFieldName];
                    if (custom != null)
                        fieldType = custom.TypeName;

                    if (string.IsNullOrWhiteSpace(fieldType))
                        fieldType = Setting.GetFieldType(customFieldName);

                    if (string.IsNullOrWhiteSpace(fieldType))
                        continue;

                    c.FieldType = fieldType;
                }

                // The DURATION column's caption always comes from the options, replacing the
                // caption it had before.
                if (c.FieldName == "DURATION")
                {
                    c.Caption = o.DurationCaption;
                }
            }

            return fields;
        }

        private ReportValueProvider GetReportValueProvider(DataColumnCollection columns)
        {
            // Column names and the selected comment types, whose FieldName is the TypeId text, are
            // upper-cased before they go to the provider.
            IEnumerable<string> columnNames = columns.Select(c => c.FieldName.ToUpperInvariant());

            IEnumerable<string> commentTypes = commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());

            FarFCLReportOptions o = (FarFCLReportOptions)ReportOptions;

            var availableCustomFieldNames = GetAvailableInputFieldNames(o.CustomFieldNames);

            ProviderConfiguration providerConfiguration =
                new ProviderConfiguration(columnNames, availableCustomFieldNames, commentTypes, o.ShowCommentTypeLabel, Setting.UTCFORMAT, Setting.MINUTEGRANULARITY, Setting.TIMETYPEHIDELOGVIEW, Setting.FLIGHTTIME_FORMAT, o.DurationSource, o.OverrideSourceForFAACAT);


            LogbookValueProvider logbookValueProvider = new LogbookValueProvider();
            return new ReportValueProvider(providerConfiguration, logbookValueProvider);
        }

        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(DataColumnCollection columns)
        {
            // The database read and value conversion run on a thread-pool thread, not on the
            // caller's thread.
            return await Task.Run(() =>
            {
                var provider = GetReportValueProvider(columns);

                // Rows come from records that match the user's current logbook filter, fetching
                // only the fields the provider says it needs.
                FilterEvaluator evaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);

                CSGenericRecordList records = evaluator.GetDataTable(provider.RequiredFields);

                List<LogbookRowConfiguration> rows = new List<LogbookRowConfiguration>();

                foreach (CSGenericRecord record in records)
                {
                    LogbookRowConfiguration row = new LogbookRowConfiguration();

                    foreach (FieldConfiguration column in columns)
                    {
                        // The provider reads from a plain dictionary copy of the record's
                        // key/value pairs.
                        DataColumnDictionary r = record.ToDictionary(k => k.Key, v => v.Value);

                        object val = provider.GetValue(r, column.FieldName);

                        // Values are appended in column order, so Values[k] belongs to columns[k].
                        row.Values.Add(val);
                    }

                    // Records without an XID leave FlightId at its default value.
                    if (record.ContainsKey("XID"))
                    {
                        row.FlightId = Convert.ToInt32(record["XID"]);
                    }

                    rows.Add(row);
                }

                return rows;
            });
        }

        private async Task<object[]> GetPriorTotalsAsync(DataColumnCollection columns)
        {
            switch (((FarFCLReportOptions)ReportOptions).TotalsCalculation)
            {
                // Default and IncludeAllPreviousFlights both aggregate here. Any other setting returns one empty slot
                // per column, so PriorTotals still matches the column count.
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task<object[]>.Run(() =>
                    {
                        ReportValueProvider provider = GetReportValueProvider(columns);

                        // Unlike the rows, prior totals ignore the user's logbook filter and use a
                        // fixed FlightRecordTypeNode("PL") filter.
                        FilterEvaluator evaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));

                        CSGenericRecordList records = evaluator.GetDataTable(provider.RequiredFields);
                        // The projection is lazy; the dictionaries are built only while
                        // AggregatePriorTotals enumerates them.
                        LogbookDataColumnDictionary flightDataCollection = records.Select(
                            record => record.ToDictionary(x => x.Key, x => x.Value)
                        );

                        return AggregatePriorTotals(provider, flightDataCollection, columns);
                    });
            }

            // A null column sequence gives an empty array; for five columns the result is five
            // null slots.
            return new object[columns?.Count() ?? 0];
        }

        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            // Each variant is (index, long display name, checked state); the index is the
            // fieldSettings position that comes back in SelectedFields.
            var fieldDescriptors = new MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) =>
                    new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f)))
            };

            var etcDescriptors = new MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) =>
                    new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
            };

            var descriptions = new List<OptionDescriptor>
            {
                fieldDescriptors,
                etcDescriptors,
            };

            List<OptionDescriptor> descriptors =
                ((FarFCLReportOptions)ReportOptions).GetDescriptors().ToList();
            // The field and comment selectors are listed before all option-specific descriptors.
            descriptors.InsertRange(0, descriptions);

            return descriptors;
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                string options = ReportSetting.GetReportSettingLongString(nameof(FarFCLReportOptions), string.Empty);
                // With no stored string, the defaults of a new FarFCLReportOptions are used.
                if (string.IsNullOrWhiteSpace(options))
                {
                    ReportOptions = new FarFCLReportOptions();
                }
                else
                {
                    ReportOptions = options.ToReportOptions<FarFCLReportOptions>();
                }

                // fieldSettings is not cleared first; the DistinctBy below keeps the first entry
                // per FieldName, so on a repeat load the earlier entries and their flags stay and
                // the list does not grow.
                foreach (FieldConfiguration c in FarFCLReport.GetReportFields())
                {
                    fieldSettings.Add(new DisplayFieldConfiguration(c.FieldType,
                        c.FieldName,
                        c.Section,
                        c.Caption,
                        ReportSetting.GetBoolean("FarFCLReport" + c.FieldName, true)));
                }

                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                // Unlike fieldSettings, the comment list is rebuilt from scratch on every load.
                commentSettings.Clear();
                foreach (EtcText.EtcTextType t in EtcText.UserEditableTypeList)
                {
                    commentSettings.Add(new DisplayFieldConfiguration(t.TypeName,
                        t.TypeId.ToString(),
                        string.Empty,
                        t.TypeName,
                        ReportSetting.GetBoolean("FarFCLReport" + t.TypeName, true)));
                }

                // Runs after ReportOptions has been assigned above.
                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // Saved under the same key that LoadReportSettingsAsync reads, as JSON.
                ReportSetting.SetReportSettingLongString(nameof(FarFCLReportOptions), ReportOptions.ToJson());

                var options = (FarFCLGeneratorOptions)generatorOptions;

                for (int i = 0; i < fieldSettings.Count; i++)
                {
                    // Each field's flag is stored by name, so a saved selection does not depend on
                    // the position the field had at save time.
                    ReportSetting.SetBoolean("FarFCLReport" + fieldSettings[i].FieldName, options.SelectedFields.Contains(i));
                }

                for (int i = 0; i < commentSettings.Count; i++)
                {
                    ReportSetting.SetBoolean("FarFCLReport" + commentSettings[i].FieldType, options.SelectedComments.Contains(i));
                }
            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The current options are given to FromJson as its second argument, and the result
            // replaces ReportOptions.
            ReportOptions = FarFCLReportOptions.FromJson(json, (FarFCLReportOptions)ReportOptions);

            // Runs again so that PopulateImages works from the newly applied options.
            PopulateImages();

            return (FarFCLReportOptions)ReportOptions;
        }
    }

    /// <summary>
    /// Selections made in the option descriptors are given as positions in fieldSettings and
    /// commentSettings.
    /// </summary>
    public class FarFCLGeneratorOptions : GeneratorOptions
    {
        public HashSet<int> SelectedFields { get; set; }
        public HashSet<int> SelectedComments { get; set; }
    }

    /// <summary>
    /// Has the same two index sets as FarFCLGeneratorOptions, but is a separate type, so the cast
    /// in this generator does not accept it.
    /// </summary>
    public class FranceDGACNewGeneratorOptions : GeneratorOptions
    {
        public HashSet<int> SelectedFields { get; set; }
        public HashSet<int> SelectedComments { get; set; }
    }
}
