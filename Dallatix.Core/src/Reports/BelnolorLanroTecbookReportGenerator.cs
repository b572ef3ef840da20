/*
 * Builds a logbook report: it applies the caller's field and comment selections, resolves the
 * report columns and renames HEADER placeholders to custom fields. It then queries flight records
 * for the rows and, in some totals modes, for prior totals, and passes everything to the report
 * renderer. fieldSettings and commentSettings are shared state. LoadReportSettingsAsync fills
 * them. GenerateAsync and StoreReportSettingsAsync match them by list position against
 * SelectedFields and SelectedComments, and GetOptionsDescriptors offers those same positions as
 * variant ids. ReportOptions is cast to BelnolorLanroTecbookReportOptions throughout, so
 * LoadReportSettingsAsync or UpdateReportOptionsFromJson must set it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dallatix.Core.Extensions;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using Dallatix.Core.DataModels;
using ReportEngine;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    /// <summary>
    /// Class for generating a pilot logbook report
    /// </summary>
    public class BelnolorLanroTecbookReportGenerator : ReportGenerator
    {
        /// <summary>
        /// The position of each entry is the index that callers pass back in SelectedFields.
        /// </summary>
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
        /// <summary>
        /// For each entry, FieldName holds the comment type id as a string and FieldType holds the
        /// type name.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }

        /// <summary>
        /// Starts with empty lists so that the methods below iterate nothing instead of failing
        /// before settings are loaded.
        /// </summary>
        public BelnolorLanroTecbookReportGenerator()
        {
            this.fieldSettings = new List<DisplayFieldConfiguration>();
            this.commentSettings = new List<DisplayFieldConfiguration>();
        }

        /// <inheritdoc />
        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            var belnolorOptions = (BelnolorGeneratorOptions)generatorOptions;

            // Selection is by position: with SelectedFields = {0, 2}, only entries 0 and 2 become
            // Selected and every other entry is cleared.
            for (int i = 0; i < this.fieldSettings.Count; i++)
            {
                this.fieldSettings[i].Selected = belnolorOptions.SelectedFields.Contains(i);
            }
            for (int i = 0; i < this.commentSettings.Count; i++)
            {
                this.commentSettings[i].Selected = belnolorOptions.SelectedComments.Contains(i);
            }

            // Columns are resolved first because both the totals and the rows produce one value
            // per column, in column order.
            IEnumerable<FieldConfiguration> columns = this.GetColumns();
            object[] priorTotals = await this.GetPriorTotalsAsync(columns);
            IEnumerable<LogbookRowConfiguration> logbookRows = await this.GetRowsAsync(columns);
            var belnolorData = new BelnolorReportData()
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = logbookRows,
                PriorTotals = priorTotals
            };
            var reportOptions = (BelnolorLanroTecbookReportOptions)this.ReportOptions;
            // The signatures container is built only when the option asks for flight signatures;
            // otherwise it stays unset.
            if (reportOptions.DisplayFlightSignature)
            {
                belnolorData.SignaturesContainer = this.GetSignaturesContainer();
            }

            // Sending user's logbook settings
            reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;

            var report = new BelnolorLanroTecbookReport(reportOptions, belnolorData);
            return await report.RenderAsync(generatorOptions.ReportPath);
        }

        private IEnumerable<FieldConfiguration> GetColumns()
        {
            IEnumerable<FieldConfiguration> columns = ReportEngine.BelnolorLanroTecbookReport.GetReportFields();
            // A report field survives only if a setting with the same name, compared
            // case-insensitively, is Selected, and a field with no setting is dropped. ToArray
            // fixes the instances so the caption and name changes below persist when columns is
            // enumerated again later.
            columns = columns.Where(c => this.fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected == true).ToArray();

            var reportOptions = (BelnolorLanroTecbookReportOptions)this.ReportOptions;
            foreach (FieldConfiguration configuration in columns)
            {
                // Only captions beginning with HEADER are placeholders for user-defined fields;
                // all other columns pass through unchanged.
                if (!configuration.Caption.StartsWith("HEADER"))
                {
                    continue;
                }

                // For example, "HEADER3" gives index 2. A non-numeric suffix makes Convert.ToInt32
                // throw, and the index must fall within both CustomFieldCaptions and
                // CustomFieldNames.
                int index = Convert.ToInt32(configuration.Caption.Replace("HEADER", string.Empty)) - 1;
                // An empty custom caption at index 2 falls back to "Header 3".
                configuration.Caption = string.IsNullOrEmpty(reportOptions.CustomFieldCaptions[index]) ? $"Header {index + 1}" : reportOptions.CustomFieldCaptions[index];

                string customFieldName = reportOptions.CustomFieldNames[index];
                // If no custom field is mapped to this header, the column keeps its placeholder
                // field name and default type.
                if (string.IsNullOrWhiteSpace(customFieldName))
                {
                    continue;
                }

                // The dark-caption check uses the old field name, so it has to run before the
                // rename on the next line.
                if (reportOptions.DarkCaptionFieldNames.Contains(configuration.FieldName))
                {
                    reportOptions.DarkCaptionFieldNames.Add(customFieldName);
                }
                configuration.FieldName = customFieldName;

                // The type is resolved from the logbook configuration first, then from
                // Setting.GetFieldType. If both are blank, the column keeps the type the report
                // defined.
                string dbFieldType = string.Empty;
                DataModels.Auxiliary.FlightFieldConfiguration dbConfiguration = LogbookConfiguration.Instance[customFieldName];
                if (dbConfiguration != null)
                {
                    dbFieldType = dbConfiguration.TypeName;
                }

                if (string.IsNullOrWhiteSpace(dbFieldType))
                {
                    dbFieldType = Setting.GetFieldType(customFieldName);
                }

                if (!string.IsNullOrWhiteSpace(dbFieldType))
                {
                    configuration.FieldType = dbFieldType;
                }
            }
            return columns;
        }

        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            // Every selected column name is requested in upper case, along with a fixed set of
            // cross-country and time fields that are fetched whatever the selection.
            var requiredCsFields = columns.Select(c => c.FieldName.ToUpperInvariant()).ToList();
            requiredCsFields.Add("CROSSCOUNTRY");
            requiredCsFields.Add("DPICTIME");
            requiredCsFields.Add("NPICTIME");
            requiredCsFields.Add("NSICTIME");
            requiredCsFields.Add("DSICTIME");
            requiredCsFields.Add("DDUALTIME");
            requiredCsFields.Add("NDUALTIME");

            // Only selected comment types are included, identified by their type id.
            IEnumerable<string> comments = this.commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());

            var reportOptions = (BelnolorLanroTecbookReportOptions)this.ReportOptions;
            List<string> csFields = this.GetAvailableInputFieldNames(reportOptions.CustomFieldNames);

            var providerSettings = new ProviderConfiguration(
                requiredCsFields,
                csFields,
                comments,
                reportOptions.ShowCommentTypeLabel,
                Setting.UTCFORMAT,
                Setting.MINUTEGRANULARITY,
                Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT);

            var logbookProvider = new LogbookValueProvider();
            return new ReportValueProvider(providerSettings, logbookProvider);
        }

        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            // The query and the row building run on a thread-pool thread.
            return await Task.Run(() =>
            {
                ReportValueProvider valueProvider = this.GetReportValueProvider(columns);
                var evaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
                // Records are limited by the current logbook filter and carry only the fields the
                // provider requires.
                CSGenericRecordList csRows = evaluator.GetDataTable(valueProvider.RequiredFields);

                var logbookRows = new List<LogbookRowConfiguration>();
                foreach (CSGenericRecord record in csRows)
                {
                    var row = new LogbookRowConfiguration();
                    // Values are added in column order, so the position of each value in
                    // row.Values matches its column in Columns.
                    foreach (FieldConfiguration column in columns)
                    {
                        var rowData = record.ToDictionary(k => k.Key, v => v.Value);
                        object val = valueProvider.GetValue(rowData, column.FieldName);
                        row.Values.Add(val);
                    }

                    // FlightId is set only when the record has an XID; otherwise it keeps its
                    // default.
                    if (record.ContainsKey("XID"))
                    {
                        row.FlightId = Convert.ToInt32(record["XID"]);
                    }
                    logbookRows.Add(row);
                }

                return logbookRows;
            });
        }

        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            // Prior totals are computed only for the Default and IncludeAllPreviousFlights modes.
            switch (((BelnolorLanroTecbookReportOptions)this.ReportOptions).TotalsCalculation)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    return await Task.Run(() =>
                    {
                        ReportValueProvider valueProvider = this.GetReportValueProvider(columns);
                        // This query ignores the logbook filter and aggregates every record of
                        // type "PL".
                        var evaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
                        CSGenericRecordList csRows = evaluator.GetDataTable(valueProvider.RequiredFields);
                        return this.AggregatePriorTotals(valueProvider, csRows.Select(record => record.ToDictionary(x => x.Key, x => x.Value)), columns);
                    });
                default:
                    // Any other mode yields one null per column, or an empty array when columns is
                    // null.
                    return new object[columns?.Count() ?? 0];
            }
        }

        /// <summary>
        /// Each variant id is the entry's list position, which later comes back in SelectedFields
        /// or SelectedComments.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var result = new List<OptionDescriptor>();
            var fieldsSection = new MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = this.fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(this.fieldSettings, f)))
            };
            result.Add(fieldsSection);

            var commentsSection = new MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = this.commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(this.commentSettings, f)))
            };
            result.Add(commentsSection);

            List<OptionDescriptor> fromReportOptions = ((BelnolorLanroTecbookReportOptions)this.ReportOptions).GetDescriptors().ToList();
            // The generator's own sections are placed ahead of the descriptors from the report
            // options.
            fromReportOptions.InsertRange(0, result);
            return fromReportOptions;
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                // A missing or blank stored string falls back to default options.
                string ropts = ReportSetting.GetReportSettingLongString(nameof(BelnolorLanroTecbookReportOptions), string.Empty);
                if (string.IsNullOrWhiteSpace(ropts))
                {
                    this.ReportOptions = new BelnolorLanroTecbookReportOptions();
                }
                else
                {
                    this.ReportOptions = ropts.ToReportOptions<BelnolorLanroTecbookReportOptions>();
                }

                // Each field's flag is stored under the report name plus the field name and
                // defaults to true.
                foreach (FieldConfiguration fc in ReportEngine.BelnolorLanroTecbookReport.GetReportFields())
                {
                    this.fieldSettings.Add(new DisplayFieldConfiguration(fc.FieldType, fc.FieldName, fc.Section, fc.Caption, ReportSetting.GetBoolean($"{nameof(BelnolorLanroTecbookReport)}{fc.FieldName}", true)));
                }
                // fieldSettings is not cleared before this, so repeated loads append again.
                // DistinctBy keeps only the first entry per exact field name, which is the
                // earliest loaded one.
                this.fieldSettings = this.fieldSettings.DistinctBy(x => x.FieldName).ToList();

                // Unlike the field list, the comment list is rebuilt from scratch on each load.
                this.commentSettings.Clear();
                foreach (EtcText.EtcTextType type in EtcText.UserEditableTypeList)
                {
                    // The flag key here uses the type name, which StoreReportSettingsAsync reads
                    // back through FieldType.
                    this.commentSettings.Add(new DisplayFieldConfiguration(type.TypeName, type.TypeId.ToString(), string.Empty, type.TypeName, ReportSetting.GetBoolean($"{nameof(BelnolorLanroTecbookReport)}{type.TypeName}", true)));
                }

                // Images are populated only after ReportOptions has been replaced.
                this.PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                // The whole option set is saved as JSON under the options type name, which is the
                // key LoadReportSettingsAsync reads.
                ReportSetting.SetReportSettingLongString(nameof(BelnolorLanroTecbookReportOptions), this.ReportOptions.ToJson());

                var options = (BelnolorGeneratorOptions)generatorOptions;
                for (int i = 0; i < this.fieldSettings.Count; i++)
                {
                    // Each field's key is built from its FieldName, the same key the load step
                    // reads.
                    ReportSetting.SetBoolean(nameof(BelnolorLanroTecbookReport) + this.fieldSettings[i].FieldName, options.SelectedFields.Contains(i));
                }

                for (int i = 0; i < this.commentSettings.Count; i++)
                {
                    // Each comment's key uses FieldType, which holds the type name, matching the
                    // key written at load time.
                    ReportSetting.SetBoolean(nameof(BelnolorLanroTecbookReport) + this.commentSettings[i].FieldType, options.SelectedComments.Contains(i));
                }
            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The JSON is applied on top of the current options, which serve as the base.
            this.ReportOptions = BelnolorLanroTecbookReportOptions.FromJson(json, (BelnolorLanroTecbookReportOptions)this.ReportOptions);
            // Images are refreshed because the options they depend on have just been replaced.
            this.PopulateImages();
            return (BelnolorLanroTecbookReportOptions)this.ReportOptions;
        }
    }
}
