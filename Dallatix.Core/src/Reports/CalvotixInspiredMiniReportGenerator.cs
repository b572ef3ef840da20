/*
 * Builds a compact logbook report. It loads saved options and a per-field display list, and lets
 * the caller pick fields by their position in that list. It then resolves the chosen columns,
 * reads filtered logbook rows and prior totals through a value provider, and renders them to the
 * report path. LoadReportSettingsAsync has to run first: it creates the options object that every
 * other method casts, and it fills fieldSettings, whose indexes are what GetOptionsDescriptors
 * offers and what SelectedFields refers back to.
 */
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
public class CalvotixInspiredMiniReportGenerator : ReportGenerator
{
    /// <summary>
    /// One entry per report field, deduplicated by name. An entry's position is the index used both
    /// in SelectedFields and in the Fields option variants, so the list order must not change
    /// between showing options and generating.
    /// </summary>
    protected List<DisplayFieldConfiguration> fieldSettings { get; set; }

    public CalvotixInspiredMiniReportGenerator() : base()
    {
        fieldSettings = new List<DisplayFieldConfiguration>();
    }

    public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
    {
        var pilotOptions = (CalvotixInspiredPilotGeneratorOptions)generatorOptions;

        // Marks each entry selected when its index is in SelectedFields and clears every other
        // entry; for example, {0, 2} selects the first and third entries. GetColumns then reads
        // these flags.
        for (var i = 0; i < fieldSettings.Count; i++)
        {
            fieldSettings[i].Selected = pilotOptions.SelectedFields.Contains(i);
        }

        var requestedColumns = GetColumns();

        // Totals are computed before rows, and each builds its own value provider from the same
        // columns, so their values line up column by column.
        var retrievedPriorTotals = await GetPriorTotalsAsync(requestedColumns);
        var retrievedRows = await GetRowsAsync(requestedColumns);

        var miniReportData = new CalvotixInspiredMiniReportData
        {
            ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
            Columns = requestedColumns,
            Rows = retrievedRows,
            PriorTotals = retrievedPriorTotals
        };

        // These render settings are overwritten from the current global settings on every run, so
        // whatever was loaded into them is replaced.
        var sportyReportOptions = (CalvotixInspiredMiniReportOptions)ReportOptions;
        sportyReportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
        sportyReportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
        sportyReportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
        sportyReportOptions.UtcFormat = Setting.UTCFORMAT;
        sportyReportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;
        sportyReportOptions.DateFormat = Setting.PrefersMonthFirstDateFormat ? "MM/dd/yy" : "dd/MM/yy";

        var report = new CalvotixInspiredMiniReport(sportyReportOptions, miniReportData);

        return await report.RenderAsync(generatorOptions.ReportPath);
    }


    /// <summary>
    /// Keeps the report fields whose name matches a selected fieldSettings entry, ignoring case; a
    /// field with no matching entry is dropped. Placeholder fields captioned HEADERn are then bound
    /// to the nth custom field, taking the caption from CustomFieldCaptions and the name and type
    /// from CustomFieldNames.
    /// </summary>
    private IEnumerable<FieldConfiguration> GetColumns()
    {
        var reportSourceFields = CalvotixInspiredMiniReport.GetReportFields();

        reportSourceFields = reportSourceFields
             .Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false)
             .ToArray();

        var reportOptions = (CalvotixInspiredMiniReportOptions)ReportOptions;
        foreach (var d in reportSourceFields)
        {
            if (d.Caption.StartsWith("HEADER"))
            {
                // The numeric suffix is one-based: "HEADER3" gives index 2, so the caption comes
                // from CustomFieldCaptions[2], or becomes "Header 3" when that entry is empty.
                var index = Convert.ToInt32(d.Caption.Replace("HEADER", string.Empty)) - 1;
                d.Caption = string.IsNullOrEmpty(reportOptions.CustomFieldCaptions[index])
                    ? $"Header {index + 1}"
                    : reportOptions.CustomFieldCaptions[index];
                var customFieldName = reportOptions.CustomFieldNames[index];
                // With no custom field name, the placeholder keeps its source name and type and
                // only its caption changes.
                if (!string.IsNullOrWhiteSpace(customFieldName))
                {
                    d.FieldName = customFieldName;

                    var fieldType = string.Empty;

                    // The type comes from the logbook configuration's type name first, then from
                    // Setting.GetFieldType; if both give nothing, the source field type stays.
                    var customFieldConfiguration = LogbookConfiguration.Instance[customFieldName];
                    if (customFieldConfiguration != null)
                    {
                        fieldType = customFieldConfiguration.TypeName;
                    }

                    if (string.IsNullOrWhiteSpace(fieldType))
                    {
                        // Try to figure out what it is from the name.
                        fieldType = Setting.GetFieldType(customFieldName);
                    }

                    if (!string.IsNullOrWhiteSpace(fieldType))
                    {
                        d.FieldType = fieldType;
                    }
                }
            }
        }

        return reportSourceFields;
    }

    /// <summary>
    /// Builds a fresh provider that is asked for the columns' upper-cased names, with input field
    /// names derived from the custom field names. Durations come from the flight duration, and
    /// start and finish times come from the log time.
    /// </summary>
    private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
    {
        var requestedFieldNames = columns.Select(c => c.FieldName.ToUpperInvariant()).ToList();

        var options = (CalvotixInspiredMiniReportOptions)ReportOptions;
        var customFieldNames = GetCustomFieldNames();
        var inputFieldNames = GetAvailableInputFieldNames(customFieldNames);
        var configuration = new ProviderConfiguration(requestedFieldNames,
            inputFieldNames,
            new List<string>(), //filter fields - we don't need these here since we are not doing any complex math
            options.ShowCommentTypeLabel,
            Setting.UTCFORMAT,
            Setting.MINUTEGRANULARITY,
            Setting.TIMETYPEHIDELOGVIEW,
            Setting.FLIGHTTIME_FORMAT,
            DurationSource.UseFlightDuration,
            false,
            StartFinishTimeSource.UseLogTime);

        var logbookValueProvider = new LogbookValueProvider();

        var reportValueProvider = new ReportValueProvider(configuration, logbookValueProvider);
        return reportValueProvider;
    }


    /// <summary>
    /// Runs on a worker thread and reads records through the active logbook filter. Each record
    /// becomes one row whose Values follow the column order, and a record with an XID key also
    /// carries its flight id.
    /// </summary>
    private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
    {
        return await Task.Run(() =>
        {
            var reportValueProvider = GetReportValueProvider(columns);

            var filterEvaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
            var records = filterEvaluator.GetDataTable(reportValueProvider.RequiredFields);

            var result = new List<LogbookRowConfiguration>();
            foreach (var record in records)
            {
                var rowConfiguration = new LogbookRowConfiguration();
                foreach (var column in columns)
                {
                    var inputData = record.ToDictionary(k => k.Key, v => v.Value);
                    var value = reportValueProvider.GetValue(inputData, column.FieldName);
                    rowConfiguration.Values.Add(value);
                }
                if (record.ContainsKey("XID"))
                {
                    rowConfiguration.FlightId = Convert.ToInt32(record["XID"]);
                }
                result.Add(rowConfiguration);
            }
            return result;
        });
    }

    /// <summary>
    /// For Default and IncludeAllPreviousFlights, totals aggregate every record matching the "PL"
    /// record type node rather than the active filter. Any other setting yields one null per
    /// column, or an empty array when columns is null.
    /// </summary>
    private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
    {
        async Task<object[]> GetTotalsForAllPilotLegCompleteTime()
        {
            return await Task.Run(() =>
            {
                var reportValueProvider = GetReportValueProvider(columns);
                var filterEvaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
                var records = filterEvaluator.GetDataTable(reportValueProvider.RequiredFields);
                var values = AggregatePriorTotals(reportValueProvider,
                    records.Select(record => record.ToDictionary(x => x.Key, x => x.Value)), columns);

                return values;
            });
        }

        var pilotOptions = (CalvotixInspiredMiniReportOptions)ReportOptions;
        switch (pilotOptions.TotalsCalculation)
        {
            case TotalsCalculation.Default:
            case TotalsCalculation.IncludeAllPreviousFlights:
                return await GetTotalsForAllPilotLegCompleteTime();
        }

        return new object[columns?.Count() ?? 0];
    }

    /// <summary>
    /// The Fields multi-select lists each fieldSettings entry with its index as the value, so the
    /// indexes that come back in SelectedFields map straight to entries. It is placed before the
    /// report's own option descriptors.
    /// </summary>
    public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
    {
        var options = new List<OptionDescriptor>
            {
                new MultiSelectOptionDescriptor
                {
                    Name = "Fields",
                    Title = "Select fields to display",
                    Category = ReportOptionCategory.Generator,
                    Variants = fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f)))
                }
            };

        var reportOptionDescriptors = ((CalvotixInspiredMiniReportOptions)ReportOptions).GetDescriptors().ToList();

        reportOptionDescriptors.InsertRange(0, options);
        return reportOptionDescriptors;
    }

    /// <summary>
    /// A missing or blank saved string yields default options. Fields are appended without clearing
    /// the list, and DistinctBy keeps the first entry per name, so on a repeat load the existing
    /// entries and their flags stay. A field with no stored flag is selected by default.
    /// </summary>
    public override async Task LoadReportSettingsAsync()
    {
        await Task.Run(() =>
        {
            var value = ReportSetting.GetReportSettingLongString(nameof(CalvotixInspiredMiniReportOptions), string.Empty);
            if (string.IsNullOrWhiteSpace(value))
            {
                ReportOptions = new CalvotixInspiredMiniReportOptions();
            }
            else
            {
                ReportOptions = value.ToReportOptions<CalvotixInspiredMiniReportOptions>();
            }

            var reportFields = CalvotixInspiredMiniReport.GetReportFields();
            foreach (var fieldConfiguration in reportFields)
            {
                fieldSettings.Add(new DisplayFieldConfiguration(fieldConfiguration.FieldType,
                    fieldConfiguration.FieldName,
                    fieldConfiguration.Section,
                    fieldConfiguration.Caption,
                    ReportSetting.GetBoolean("CalvotixInspiredMiniReport" + fieldConfiguration.FieldName,
                        true)));
            }

            fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

            PopulateImages();
        });
    }

    /// <summary>
    /// Saves the options JSON and one boolean per fieldSettings entry, using the same
    /// prefix-plus-field-name key that loading reads; each flag is true when the entry's index is
    /// in SelectedFields.
    /// </summary>
    public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
    {
        await Task.Run(() =>
        {
            //walk through the report options & send to file
            ReportSetting.SetReportSettingLongString(nameof(CalvotixInspiredMiniReportOptions), ReportOptions.ToJson());

            var pilotOptions = (CalvotixInspiredPilotGeneratorOptions)generatorOptions; //this includes the list of selected fields
            for (var i = 0; i < fieldSettings.Count; i++) //fieldSettings was everything we found IN CODE when loading, not just user selected
            {
                ReportSetting.SetBoolean("CalvotixInspiredMiniReport" + fieldSettings[i].FieldName,
                    pilotOptions.SelectedFields.Contains(i));
            }
        });
    }

    /// <summary>
    /// Builds options from the JSON with the current options passed in, then repopulates images
    /// before returning them.
    /// </summary>
    public override ReportOptions UpdateReportOptionsFromJson(string json)
    {
        ReportOptions = CalvotixInspiredMiniReportOptions.FromJson(json, (CalvotixInspiredMiniReportOptions)ReportOptions);
        PopulateImages();
        return (CalvotixInspiredMiniReportOptions)ReportOptions;
    }

    protected IEnumerable<string> GetCustomFieldNames()
    {
        return ((CalvotixInspiredMiniReportOptions)ReportOptions).CustomFieldNames;
    }
}
}
