/*
 * Builds a logbook report from flight records and stores the user's field choices between runs.
 * LoadReportSettingsAsync restores the options from stored JSON and fills fieldSettings from the
 * report's field list, each with a saved on/off flag. GetOptionsDescriptors shows those fields as
 * an indexed multi-select. GenerateAsync turns the chosen indexes into Selected flags, then builds
 * the columns, prior totals and rows and renders them through ReportEngine.
 * StoreReportSettingsAsync writes the options back along with one flag per field. The selection is
 * matched by position, so fieldSettings must keep the same order across showing the descriptors,
 * generating and storing.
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
    public class SimpleLogbookReportGenerator : ReportGenerator
    {
        #region Properties

        /// <summary>
        /// One entry per distinct report field; an entry's position in the list is the index that
        /// SelectedFields refers to.
        /// </summary>
        private List<DisplayFieldConfiguration> fieldSettings { get; set; }

        #endregion

        #region Public Constructors

        public SimpleLogbookReportGenerator()
            : base()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            ReportOptions = new SimpleLogbookReportOptions();
        }

        #endregion Public Constructors

        #region Public Methods

        public async override Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            // A generator options object of any other type makes this cast throw
            // InvalidCastException.
            var simpleLogbookGeneratorOptions = (SimpleLogbookGeneratorOptions)generatorOptions;

            // set selected columns 
            for(var i = 0; i < fieldSettings.Count; i++)
            {
                // Every entry is rewritten, so a field that was selected earlier is cleared when
                // its index is missing; with SelectedFields {0, 2} and three fields, only the
                // first and third are selected.
                fieldSettings[i].Selected = simpleLogbookGeneratorOptions.SelectedFields.Contains(i);
            }

            //get columns
            var columns = GetColumns();

            //get previous totals, if it display
            var previousTotals = await GetPriorTotalsAsync(columns);

            //get rows
            var rows = await GetRowsAsync(columns);

            //set report data
            var data = new SimpleLogbookReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = previousTotals
            };

            //set report options
            var options = (SimpleLogbookReportOptions)ReportOptions;
            // These values are read from Setting on each run, so the current global settings
            // override whatever was loaded with the stored options.
            options.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            options.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            options.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            options.UtcFormat = Setting.UTCFORMAT;
            options.MinuteGranularity = Setting.MINUTEGRANULARITY;
            // Month-first users get "MM/dd/yy" and everyone else gets day-first "dd/MM/yy".
            options.DateFormat = Setting.PrefersMonthFirstDateFormat ? "MM/dd/yy" : "dd/MM/yy";
            

            //fill report
            var report = new ReportEngine.SimpleLogbookReport(options, data);
            return await report.RenderAsync(generatorOptions.ReportPath);
        }

       
        public IEnumerable<FieldConfiguration> GetColumns()
        {
            //initial columns
            var columns = SimpleLogbookReport.GetReportFields();

            //filter by user options
            var options = ((SimpleLogbookReportOptions)ReportOptions);
            // Field names are matched without regard to case, and a report field with no matching
            // setting counts as unselected. The result is a deferred query, so it is evaluated
            // again each time the caller enumerates it.
            var userColumns = columns.Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false);

            //replace caption if need
            var col = userColumns.Where(f => f.FieldName == "DURATION").FirstOrDefault();
            if (col != null)
                col.Caption = options.DurationCaption;
            return userColumns;
        }


        /// <summary>
        /// The provider is told which display fields are selected (upper-cased) and which of the
        /// two approach-count input fields are available. It is also given the time, granularity
        /// and time-type settings and the duration and FAA category sources from the options.
        /// </summary>
        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            //get user selected display fields
            var userDisplayFields = fieldSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());
            //get user selected input fields
            var availableInputFields = GetAvailableInputFieldNames(new[] { "NUMPINSTRUMENTAPPROACHES", "NUMNPINSTRUMENTAPPROACHES" });

            var options = (SimpleLogbookReportOptions)ReportOptions;

            //config to get values
            var providerConfiguration = new ProviderConfiguration(userDisplayFields,
                availableInputFields, new List<string>(), false,
                Setting.UTCFORMAT, Setting.MINUTEGRANULARITY, Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT, options.DurationSource, options.OverrideSourceForFAACAT);
            var additionalValueProvider = new LogbookValueProvider();
            return new ReportValueProvider(providerConfiguration, additionalValueProvider);
        }

        /// <summary>
        /// get rows and fill it with user options
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            // Runs the record query and value lookups on the thread pool, off the caller's thread.
            return await Task.Run(() =>
            {
                var valueProvider = GetReportValueProvider(columns);
                var evaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
                // Fetches records that match the user's current logbook filter, asking only for
                // the fields the value provider says it needs.
                var records = evaluator.GetDataTable(valueProvider.RequiredFields, null, false);

                var rows = new List<LogbookRowConfiguration>();

                foreach (CSGenericRecord row in records)
                {
                    var rr = new LogbookRowConfiguration();

                    foreach (var col in columns)
                    {
                        var dictRow = row.ToDictionary(k => k.Key, v => v.Value);
                        var value = valueProvider.GetValue(dictRow, col.FieldName);
                        // Values are added in column order, so each row lines up position by
                        // position with the Columns passed to the report.
                        rr.Values.Add(value);
                    }
                    // Rows whose record has no XID keep the default FlightId.
                    if (row.ContainsKey("XID"))
                    {
                        rr.FlightId = Convert.ToInt32(row["XID"]);
                    }
                    rows.Add(rr);
                }
                return rows;
            });
        }

        /// <summary>
        /// Get totals if it need
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            var options = (SimpleLogbookReportOptions)ReportOptions;

            // Default and IncludeAllPreviousFlights give the same result. OnlyFilteredFlights and
            // any unknown value skip the database entirely.
            switch (options.TotalsCalculation)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                    {
                        var valueProvider = GetReportValueProvider(columns);
                        // Totals come from every record matched by FlightRecordTypeNode("PL"), not
                        // from the user's logbook filter.
                        var evaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
                        var records = evaluator.GetDataTable(valueProvider.RequiredFields, null, false);

                        var priorFlights = records.Select(@record => @record.ToDictionary(x => x.Key, x => x.Value));

                        return AggregatePriorTotals(valueProvider, priorFlights, columns);
                    });

                case TotalsCalculation.OnlyFilteredFlights:
                default:
                    // Gives one null slot per column, for example five nulls for five columns, or
                    // an empty array when columns is null.
                    return new object[columns?.Count() ?? 0];
            }
        }

        /// <summary>
        /// generate option descriptors
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var descriptors = new List<OptionDescriptor>();

            //fields options
            var fieldSettingsDescriptor = new MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f))),
            };
            descriptors.Add(fieldSettingsDescriptor);

            //other options
            var otherDescriptors = ((SimpleLogbookReportOptions)ReportOptions).GetDescriptors().ToList();
            // The field selector is placed ahead of the descriptors supplied by the options
            // object.
            otherDescriptors.InsertRange(0, descriptors);
            return otherDescriptors;
        }

        public async override Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                var json = ReportSetting.GetReportSettingLongString(nameof(SimpleLogbookReportOptions));

                // Empty or whitespace JSON falls back to a fresh default options object.
                if (string.IsNullOrWhiteSpace(json))
                {
                    ReportOptions = new SimpleLogbookReportOptions();
                }
                else
                {
                    ReportOptions = json.ToReportOptions<SimpleLogbookReportOptions>();
                }

                //initial persistent options
                foreach (var c in SimpleLogbookReport.GetReportFields())
                {
                    // A field with no stored flag starts out selected, because the default passed
                    // to GetBoolean is true.
                    fieldSettings.Add(new DisplayFieldConfiguration(c.FieldType, c.FieldName, c.Section, c.Caption,
                        ReportSetting.GetBoolean("SimpleLogbookReport" + c.FieldName, true)));
                }

                //distinct by value
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();
                PopulateImages();
            });
        }

        public async override Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // Written under the same key that LoadReportSettingsAsync reads, so the options
                // round-trip.
                ReportSetting.SetReportSettingLongString(nameof(SimpleLogbookReportOptions), ReportOptions.ToJson());

                var simpleLogbookGeneratorOptions = (SimpleLogbookGeneratorOptions)generatorOptions;

                //store persistent options
                for (var i = 0; i < fieldSettings.Count; i++)
                {
                    // Uses the "SimpleLogbookReport" + FieldName key that loading reads. A field
                    // is stored as selected only when its index is in SelectedFields.
                    ReportSetting.SetBoolean("SimpleLogbookReport" + fieldSettings[i].FieldName,
                      simpleLogbookGeneratorOptions.SelectedFields.Contains(i));
                }
            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The current options are passed along with the JSON, and PopulateImages is called
            // again, as it is after loading.
            ReportOptions = SimpleLogbookReportOptions.FromJson(json, (SimpleLogbookReportOptions)ReportOptions);
            PopulateImages();
            return (SimpleLogbookReportOptions)ReportOptions;

        }


        #endregion

    }
}
