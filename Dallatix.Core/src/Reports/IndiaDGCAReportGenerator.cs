/*
 * Builds and renders an India DGCA logbook report. GenerateAsync copies the index-based field and
 * comment selections from the generator options onto the display settings, derives the selected
 * columns, computes prior totals and flight rows through one value provider configuration, and
 * passes them with contact info and optional signatures to the report engine.
 * LoadReportSettingsAsync fills fieldSettings and commentSettings; before it runs both lists are
 * empty, so no columns are selected. StoreReportSettingsAsync writes the same index positions back
 * as boolean settings. ReportOptions is shared state that is replaced by loading and by JSON
 * updates.
 */
namespace Dallatix.Core.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Dallatix.Core.DataModels;
    using Dallatix.Core.DataModels.Auxiliary;
    using Dallatix.Core.LogFilter;
    using Dallatix.Core.Logbook;
    using ReportEngine;

    public class IndiaDGCAReportGenerator : ReportGenerator
    {
        /// <summary>
        /// One entry per report field, with duplicate names removed; position i here is the index i
        /// used by SelectedFields and by the "Fields" option variants.
        /// </summary>
        private List<DisplayFieldConfiguration> fieldSettings { get; set; }

        /// <summary>
        /// One entry per user-editable comment type, with the type name in FieldType and the type
        /// id as text in FieldName.
        /// </summary>
        private List<DisplayFieldConfiguration> commentSettings { get; set; }

        public IndiaDGCAReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
            // Default options stay in place until LoadReportSettingsAsync or
            // UpdateReportOptionsFromJson replaces them.
            ReportOptions = new ReportEngine.IndiaDGCAReportOptions();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            var options = (IndiaDGCAGeneratorOptions)generatorOptions;

            // Selection is by position: with three settings and SelectedFields {0, 2}, only the
            // first and third are marked selected.
            for (int i = 0; i < this.fieldSettings.Count; i++)
            {
                this.fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            }

            for (int i = 0; i < this.commentSettings.Count; i++)
            {
                this.commentSettings[i].Selected = options.SelectedComments.Contains(i);
            }

            // The selection flags must be set before this call, because GetColumns keeps only
            // selected fields.
            var columns = this.GetColumns();

            // Totals and rows are computed from the same column sequence, so their values line up
            // by column position.
            object[] priorTotals = await this.GetPriorTotalsAsync(columns);

            IEnumerable<ReportEngine.LogbookRowConfiguration> rows = await this.GetRowsAsync(columns);

            var reportData = new ReportEngine.IndiaDGCAReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals
            };

            var logbookReportOptions = (ReportEngine.IndiaDGCAReportOptions)this.ReportOptions;

            if (logbookReportOptions.DisplayFlightSignature)
            {
                reportData.SignaturesContainer = this.GetSignaturesContainer();
            }

            // These values are overwritten on every run from the global settings, so any stored
            // values for them are replaced.
            logbookReportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            logbookReportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            logbookReportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            logbookReportOptions.UtcFormat = Setting.UTCFORMAT;
            logbookReportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;

            var report = new ReportEngine.IndiaDGCAReport(logbookReportOptions, reportData);

            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        public IEnumerable<ReportEngine.FieldConfiguration> GetColumns()
        {
            var columns = ReportEngine.IndiaDGCAReport.GetReportFields();

            // Names are matched case-insensitively; a report field with no matching setting is
            // dropped because the missing Selected value falls back to false.
            columns = columns.Where(
                c => this.fieldSettings.FirstOrDefault(
                    s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false);

            var programOptions = (ReportEngine.IndiaDGCAReportOptions)this.ReportOptions;

            foreach (var column in columns)
            {
                // Captions are matched by exact name here, unlike the case-insensitive filter
                // above.
                if (column.FieldName == "DEPARTURETIME")
                {
                    column.Caption = programOptions.StartTimeCaption;
                }

                if (column.FieldName == "ARRIVALTIME")
                {
                    column.Caption = programOptions.FinishTimeCaption;
                }
            }

            return columns;
        }

        private ReportEngine.ReportValueProvider GetReportValueProvider(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            // Uppercased names of the selected fields and comment types are what the provider
            // receives.
            var selectedFields = this.fieldSettings.Where(f => f.Selected)
                .Select(f => f.FieldName.ToUpperInvariant());

            var selectedCommentTypes = this.commentSettings.Where(f => f.Selected)
                .Select(f => f.FieldName.ToUpperInvariant());

            //selected fields are a union of ReportFields and LogbookFields

            var programOptions = (ReportEngine.IndiaDGCAReportOptions)this.ReportOptions;

            // Every logbook flight field name is requested, plus XID so GetRowsAsync can set
            // FlightId.
            var flightFieldList =
                LogbookConfiguration.Instance.FlightFieldConfigurationList.Select(f => f.FieldName).ToList();

            flightFieldList.Add("XID");

            // DUTYPERIODID is added only when smart duty time calculation is enabled.
            if (DutyPeriod.UseSmartDutyTimeCalculation)
            {
                flightFieldList.Add("DUTYPERIODID");
            }

            // Arguments are positional; the duration source and the false flag are fixed for this
            // report.
            var providerConfiguration = new ReportEngine.ProviderConfiguration(
                selectedFields,
                flightFieldList,
                selectedCommentTypes,
                programOptions.ShowCommentTypeLabel,
                Setting.UTCFORMAT,
                Setting.MINUTEGRANULARITY,
                Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT,
                ReportEngine.DurationSource.Default,
                false,
                programOptions.StartFinishTimeSource);

            ReportEngine.ILogbookValueProvider valueProvider = new LogbookValueProvider();

            return new ReportEngine.ReportValueProvider(providerConfiguration, valueProvider);
        }

        private async Task<IEnumerable<ReportEngine.LogbookRowConfiguration>> GetRowsAsync(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            // The query and value conversion run on a thread-pool task, and the value provider is
            // built inside it.
            return await Task.Run(
                () =>
                {
                    ReportEngine.ReportValueProvider valueConverter = this.GetReportValueProvider(columns);

                    // Rows come from the flights that match the current logbook filter.
                    var evaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);

                    // Only the fields the provider declares as required are fetched.
                    var list = evaluator.GetDataTable(valueConverter.RequiredFields);

                    var result = new List<ReportEngine.LogbookRowConfiguration>();

                    foreach (var record in list)
                    {
                        var rowConfiguration = new ReportEngine.LogbookRowConfiguration();

                        foreach (var columnData in columns)
                        {
                            // The dictionary copy is rebuilt for each column, but its contents are
                            // the same for every column of one record.
                            var rowDictionary = record.ToDictionary(k => k.Key, v => v.Value);
                            var value = valueConverter.GetValue(rowDictionary, columnData.FieldName);
                            rowConfiguration.Values.Add(value);
                        }

                        // FlightId is set only when the record carries XID; otherwise it keeps its
                        // default.
                        if (record.ContainsKey("XID"))
                        {
                            rowConfiguration.FlightId = System.Convert.ToInt32(record["XID"]);
                        }

                        result.Add(rowConfiguration);
                    }

                    return result;
                });
        }

        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<ReportEngine.FieldConfiguration> columns)
        {
            var programOptions = (ReportEngine.IndiaDGCAReportOptions)this.ReportOptions;

            // Only Default and IncludeAllPreviousFlights compute totals; any other mode falls
            // through to an array of nulls.
            switch (programOptions.TotalsCalculation)
            {
                case ReportEngine.TotalsCalculation.Default:
                case ReportEngine.TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(
                               () =>
                               {
                                   ReportEngine.ReportValueProvider valueProvider = this.GetReportValueProvider(columns);

                                   // Prior totals read records of type "PL", independently of the
                                   // logbook filter used for the rows.
                                   var evaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));

                                   var list = evaluator.GetDataTable(valueProvider.RequiredFields);

                                   // Each record becomes a dictionary, and AggregatePriorTotals
                                   // combines them into one value per column.
                                   return this.AggregatePriorTotals(valueProvider, list.Select(record => record.ToDictionary(x => x.Key, x => x.Value)), columns);
                               });
            }

            // With five columns this returns five nulls; null columns give an empty array.
            return new object[columns?.Count() ?? 0];
        }

        public override IEnumerable<ReportEngine.OptionDescriptor> GetOptionsDescriptors()
        {
            var list = new List<ReportEngine.OptionDescriptor>();

            // Each variant is (index, long name, checked state), and the index is what later comes
            // back in SelectedFields.
            var optionFields = new ReportEngine.MultiSelectOptionDescriptor()
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportEngine.ReportOptionCategory.Generator,
                Variants = this.fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(this.fieldSettings, f)))
            };

            list.Add(optionFields);

            var optionComments = new ReportEngine.MultiSelectOptionDescriptor()
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportEngine.ReportOptionCategory.Generator,
                Variants = this.commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(this.commentSettings, f)))
            };

            list.Add(optionComments);

            var reportOptionsDescriptors =
                ((ReportEngine.IndiaDGCAReportOptions)this.ReportOptions).GetDescriptors().ToList();

            // The Fields and CommentTypes descriptors are placed ahead of the engine's own option
            // descriptors, in that order.
            reportOptionsDescriptors.InsertRange(0, list);

            return reportOptionsDescriptors;
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                var jsonString = ReportSetting.GetReportSettingLongString(nameof(ReportEngine.IndiaDGCAReportOptions), dataSetName: string.Empty);

                // Missing or whitespace-only stored JSON falls back to default options.
                if (string.IsNullOrWhiteSpace(jsonString))
                {
                    this.ReportOptions = new ReportEngine.IndiaDGCAReportOptions();
                }
                else
                {
                    this.ReportOptions = jsonString.ToReportOptions<ReportEngine.IndiaDGCAReportOptions>();
                }

                var sections = ReportEngine.IndiaDGCAReport.GetReportFields();

                foreach (var section in sections)
                {
                    // Each field is selected by default when no stored boolean exists under
                    // "IndiaDGCAReport" plus its field name.
                    this.fieldSettings.Add(
                        new DisplayFieldConfiguration(
                            section.FieldType,
                            section.FieldName,
                            section.Section,
                            section.Caption,
                            ReportSetting.GetBoolean("IndiaDGCAReport" + section.FieldName, true)));
                }

                // This keeps the first entry for each exact field name; for fields A, B, A the
                // result is A, B.
                var filteredFields = new List<DisplayFieldConfiguration>();
                var fieldNames = new List<string>();

                foreach (var displayFieldConfiguration in this.fieldSettings)
                {
                    if (!fieldNames.Contains(displayFieldConfiguration.FieldName))
                    {
                        filteredFields.Add(displayFieldConfiguration);
                        fieldNames.Add(displayFieldConfiguration.FieldName);
                    }
                }

                this.fieldSettings = filteredFields;

                // The comment list is rebuilt from scratch on each load.
                this.commentSettings.Clear();
                foreach (var additionalSetting in EtcText.UserEditableTypeList)
                {
                    // The stored key uses the type name, which matches the FieldType key written
                    // by StoreReportSettingsAsync.
                    this.commentSettings.Add(
                        new DisplayFieldConfiguration(
                            additionalSetting.TypeName,
                            additionalSetting.TypeId.ToString(),
                            string.Empty,
                            additionalSetting.TypeName,
                            ReportSetting.GetBoolean("IndiaDGCAReport" + additionalSetting.TypeName, true)));
                }

                // Images are populated after ReportOptions has been replaced.
                this.PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // Options are saved as JSON under the options type name, which is the same key
                // LoadReportSettingsAsync reads.
                ReportSetting.SetReportSettingLongString(nameof(ReportEngine.IndiaDGCAReportOptions), this.ReportOptions.ToJson());

                var options = (IndiaDGCAGeneratorOptions)generatorOptions;

                for (int i = 0; i < this.fieldSettings.Count; i++)
                {
                    // Each field's checked state is stored by position, so the flags stay correct
                    // only while the list order matches the one shown to the user.
                    ReportSetting.SetBoolean("IndiaDGCAReport" + this.fieldSettings[i].FieldName, options.SelectedFields.Contains(i));
                }

                for (int i = 0; i < this.commentSettings.Count; i++)
                {
                    ReportSetting.SetBoolean("IndiaDGCAReport" + this.commentSettings[i].FieldType, options.SelectedComments.Contains(i));
                }
            });
        }

        public override ReportEngine.ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The current options are passed in with the JSON, and images are refreshed from the
            // result.
            this.ReportOptions = ReportEngine.IndiaDGCAReportOptions.FromJson(json, (ReportEngine.IndiaDGCAReportOptions)this.ReportOptions);

            this.PopulateImages();

            return (ReportEngine.IndiaDGCAReportOptions)this.ReportOptions;
        }
    }
}
