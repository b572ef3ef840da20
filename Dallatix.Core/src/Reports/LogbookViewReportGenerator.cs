/*
 * Builds a logbook-view report by loading saved options and per-field and per-comment-type display
 * flags, applying the caller's index selections, and gathering filtered logbook rows, prior totals
 * and optional logo and signature containers for a LogbookViewReport to render. The positions in
 * fieldSettings and commentSettings are shared across GetOptionsDescriptors, GenerateAsync,
 * StoreReportSettingsAsync and UpdateSelectableFieldsAsync. LoadReportSettingsAsync must run first
 * to fill those lists. Until it does, both lists are empty and any selection has no effect. The
 * Selected flags set from those indices drive both the column list and the cells of each row,
 * which keeps them aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dallatix.Core.DataModels;
using Vici.CoolStorage;
using static Dallatix.Core.LogFilter.LogbookFilter;
using ReportEngine;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Logbook;

namespace Dallatix.Core.Reports
{
    public class LogbookViewReportGenerator : ReportGenerator
    {
        /// <summary>
        /// Holds one entry per distinct FieldName: every log field plus the remarks field. An
        /// entry's position is the index that appears in the "Fields" descriptor and in
        /// SelectedFields.
        /// </summary>
        List<DisplayFieldConfiguration> fieldSettings { get; set; }

        /// <summary>
        /// Holds one entry per user-editable comment type, in the order of
        /// EtcText.UserEditableTypeList. Positions match the "CommentTypes" descriptor and
        /// SelectedComments.
        /// </summary>
        List<DisplayFieldConfiguration> commentSettings { get; set; }

        /// <summary>
        /// Both lists start empty and default options are created, so descriptors and generation
        /// work against empty data rather than null before settings are loaded.
        /// </summary>
        public LogbookViewReportGenerator() : base()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
            ReportOptions = new LogbookViewReportOptions();
        }

        /// <summary>
        /// The selected indices are first copied onto the stored flags, because GetColumns,
        /// GetPriorTotals and GetRowsAsync all read those flags. Headers, totals and cells
        /// therefore come out in the same order and count. Indices past the end of a list are
        /// ignored, and an empty set gives a report with no columns.
        /// </summary>
        public async override Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            var options = (LogbookViewGeneratorOptions)generatorOptions;

            //Apply report settings so that template will not be changed.
            for (int i = 0; i < fieldSettings.Count; i++)
            {
                fieldSettings[i].Selected = options.SelectedFields.Contains(i);
            }

            for (int i = 0; i < commentSettings.Count; i++)
            {
                commentSettings[i].Selected = options.SelectedComments.Contains(i);
            }

            var selectedFields = GetColumns();
            // Prior totals are computed from the selected columns, so they must come after
            // GetColumns. Each totals entry lines up with one column.
            var priorTotals = GetPriorTotals(selectedFields);

            var rows = await GetRowsAsync();

            var reportData = new LogbookViewReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = selectedFields,
                Rows = rows,
                PriorTotals = priorTotals
            };

            var reportOptions = (LogbookViewReportOptions)ReportOptions;
            // The logo and signature containers are only attached when their options are enabled.
            // Otherwise they stay unset on reportData.
            if (reportOptions.DisplayCompanyLogo)
            {
                reportData.AirlineCompanyLogosContainer = GetAirlineLogosContainer();
            }

            if (reportOptions.DisplayFlightSignature)
            {
                reportData.SignaturesContainer = GetSignaturesContainer();
            }

            // Current application settings overwrite whatever format and unit values were saved
            // with the options, right before rendering.
            reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            reportOptions.DateFormat = Setting.DATE_FORMAT;
            reportOptions.UseSmartDutyTimeCalculation = DutyPeriod.UseSmartDutyTimeCalculation;

            var report = new LogbookViewReport(reportOptions, reportData);
            // The returned string is whatever path the report renders to under
            // generatorOptions.ReportPath.
            var path = await report.RenderAsync(generatorOptions.ReportPath);

            return path;
        }

        /// <summary>
        /// Fetches records matching the current global logbook filter. Then, on a worker thread, it
        /// builds one row per record with one cell per selected field, in fieldSettings order so
        /// each cell sits under the matching GetColumns header.
        /// </summary>
        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync()
        {
            var records = await GetReportDataAsync(LogFilter.LogbookFilter.Instance.FilterNode, fieldSettings);

            return await Task.Run(() =>
            {
                var reportOptions = (LogbookViewReportOptions)ReportOptions;
                var logbookReportHelper = new LogbookReportHelper(new LogbookReportHelperOptions
                {
                    Records = records,
                    FieldSettings = fieldSettings,
                    CommentsSettings = commentSettings,
                    ShowCommentTypeLabel = reportOptions.ShowCommentTypeLabel
                });

                var rows = new List<LogbookRowConfiguration>();
                foreach (CSGenericRecord currLogbook in records)
                {
                    var row = new LogbookRowConfiguration();

                    foreach (var fieldSetting in fieldSettings)
                    {
                        if (!fieldSetting.Selected)
                            continue;

                        var cellContent = logbookReportHelper.GetCellContent(fieldSetting, currLogbook);

                        row.Values.Add(cellContent);
                    }

                    // XID must convert to an integer. A record lacking DUTYPERIODID gets 0, which
                    // is treated as having no duty period.
                    var logbookId = Convert.ToInt32(currLogbook["XID"]);
                    var dutyPeriodId = currLogbook.ContainsKey("DUTYPERIODID")
                        ? Convert.ToInt32(currLogbook["DUTYPERIODID"])
                        : 0;
                    row.FlightId = logbookId;
                    row.DutyPeriodId = dutyPeriodId;

                    // Each nonzero duty period id is added to the helper's list once, however many
                    // records share it. That list belongs to the single helper used for every row
                    // in this call.
                    if (dutyPeriodId != 0)
                        if (!logbookReportHelper.ProcessedDutyPeriodId.Contains(dutyPeriodId))
                            logbookReportHelper.ProcessedDutyPeriodId.Add(dutyPeriodId);

                    rows.Add(row);
                }

                return rows;
            });
        }

        /// <summary>
        /// Keeps only selected settings, in list order, so column positions match the cell order
        /// built in GetRowsAsync.
        /// </summary>
        List<FieldConfiguration> GetColumns()
        {
            return fieldSettings.Where(f => f.Selected).Select(f => new FieldConfiguration
            {
                Section = f.Section,
                Caption = f.Caption,
                FieldName = f.FieldName,
                FieldType = f.FieldType
            }).ToList();
        }

        /// <summary>
        /// Returns one entry per selected column, with null where no total applies. For columns A
        /// (HasTotals false), B (HasTotals true) and ETCTEXT, the result is [null, B's total,
        /// null]. Category fields parse the formatted flight-time text back into a value; other
        /// fields use the raw field value.
        /// </summary>
        object[] GetPriorTotals(IEnumerable<FieldConfiguration> selectedColumns)
        {
            var reportOptions = (LogbookViewReportOptions)ReportOptions;
            TotalsCalculation totalsCalculation = reportOptions.TotalsCalculation;
            // Any other TotalsCalculation value passes false here.
            var isPriorDay = totalsCalculation == TotalsCalculation.Default ||
                             totalsCalculation == TotalsCalculation.IncludeAllPreviousFlights;

            // Totals are taken for all log fields at once; Default and IncludeAllPreviousFlights both ask for
            // the totals before the filtered period.
            var logbookTotals = (Flight)Flight.GetTotals(0, Flight.GetLogFields().ToArray(),
                LogFilter.LogbookFilter.Instance.FilterNode, Setting.NUMBEROFENTRIESPERPAGE, isPriorDay, false)[0];

            var priorTotals = new List<object>();
            foreach (var fieldConfiguration in selectedColumns)
            {
                // The remarks column never gets a total, even if HasTotals were true for it.
                if (fieldConfiguration.FieldName == "ETCTEXT" || !fieldConfiguration.HasTotals)
                {
                    priorTotals.Add(null);
                    continue;
                }

                object priorTotal;
                if (fieldConfiguration.IsCategoryField)
                {  
                    priorTotal = FlightTimeHelper.FromFormattedString(logbookTotals.GetFlightTimeTextDirectly(fieldConfiguration.FieldName));
                }
                else
                {
                    priorTotal = logbookTotals.FieldValue[fieldConfiguration.FieldName];
                }

                priorTotals.Add(priorTotal);
            }

            return priorTotals.ToArray();
        }
        
        /// <summary>
        /// Each variant carries its list position as its index, and that is the value later found
        /// in SelectedFields or SelectedComments. The two generator-level multi-selects are
        /// inserted ahead of the report options' own descriptors.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var options = new List<OptionDescriptor>();

            var fieldConfigurations = new MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings.Select((f, i) =>
                    new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(fieldSettings, f)))
            };

            options.Add(fieldConfigurations);

            var commentConfigurations = new MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = commentSettings.Select((f, i) =>
                    new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
            };

            options.Add(commentConfigurations);

            var reportOptions = (LogbookViewReportOptions)ReportOptions;
            var compositeOptionDescriptors = reportOptions.GetDescriptors().ToList();
            compositeOptionDescriptors.InsertRange(0, options);
            return compositeOptionDescriptors;
        }
        

        /// <summary>
        /// Options come from the saved JSON, or defaults when it is missing or blank. A setting is
        /// then appended per log field plus remarks, and each flag defaults to true when no value
        /// was saved. fieldSettings is not cleared first; duplicates are collapsed by FieldName
        /// afterwards.
        /// </summary>
        public override Task LoadReportSettingsAsync()
        {
            return Task.Run(() =>
            {
                var runningOptions = ReportSetting.GetReportSettingLongString("LogbookViewReport", string.Empty);
                ReportOptions = string.IsNullOrWhiteSpace(runningOptions) ?
                                new LogbookViewReportOptions() :
                                runningOptions.ToReportOptions<LogbookViewReportOptions>();

                // Load selected fields and comment types.
                var allLogFields = Flight.GetLogFields();
                foreach (var logField in allLogFields)
                {
                    fieldSettings.Add(new DisplayFieldConfiguration(
                                        logField.TypeName,
                                        logField.FieldName,
                                        logField.Section,
                                        logField.Caption,
                                        ReportSetting.GetBoolean("LogbookViewReport" + logField.FieldName, true)));
                }

                // Add the remarks field.
                fieldSettings.Add(new DisplayFieldConfiguration("ETCTEXT", "ETCTEXT", string.Empty, "Remarks and Endorsements", ReportSetting.GetBoolean("LogbookViewReportETCTEXT", true)));

                // Filter duplicate table fields
                var settings = new List<DisplayFieldConfiguration>();
                var fieldNames = new List<string>();

                // Keeps the first entry for each FieldName and preserves order, so an entry
                // already present from an earlier load, or the first of repeated log fields, wins
                // over later ones.
                foreach (var field in fieldSettings)
                {
                    if (fieldNames.Contains(field.FieldName) == false)
                    {
                        settings.Add(field);
                        fieldNames.Add(field.FieldName);
                    }
                }

                fieldSettings = settings;

                // Unlike fieldSettings, the comment list is rebuilt from scratch on every load.
                commentSettings.Clear();
                foreach (EtcText.EtcTextType t in EtcText.UserEditableTypeList)
                {
                    commentSettings.Add(new DisplayFieldConfiguration(t.TypeName, t.TypeId.ToString(), string.Empty,  t.TypeName, ReportSetting.GetBoolean("LogbookViewReport" + t.TypeName, true)));
                }

                // Runs only after ReportOptions has been replaced, as UpdateReportOptionsFromJson
                // also does.
                PopulateImages();
            });
        }

        /// <summary>
        /// Saves the options JSON and one boolean per field under "LogbookViewReport" plus
        /// FieldName, the same key the load step reads. Comment flags are keyed by FieldType. The
        /// in-memory Selected flags are left unchanged.
        /// </summary>
        public override Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            return Task.Run(() =>
            {
                ReportSetting.SetReportSettingLongString("LogbookViewReport", ReportOptions.ToJson());
                var options = (LogbookViewGeneratorOptions)generatorOptions;

                //Apply report settings so that template will not be changed.
                for (var i = 0; i < fieldSettings.Count; i++)
                {
                    ReportSetting.SetBoolean("LogbookViewReport" + fieldSettings[i].FieldName, options.SelectedFields.Contains(i));
                }

                for (var i = 0; i < commentSettings.Count; i++)
                {
                    ReportSetting.SetBoolean("LogbookViewReport" + commentSettings[i].FieldType, options.SelectedComments.Contains(i));
                }
            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The current options are passed along with the JSON, so they serve as the base the
            // JSON is merged into.
            ReportOptions = LogbookViewReportOptions.FromJson(json, (LogbookViewReportOptions)ReportOptions);

            PopulateImages();

            return (LogbookViewReportOptions)ReportOptions;
        }

        /// <summary>
        /// Returns one dictionary per field with the keys field, type, section and caption. With
        /// onlySelected, the filter uses the flags as last set by loading, GenerateAsync or
        /// UpdateSelectableFieldsAsync.
        /// </summary>
        public List<Dictionary<string, string>> GetSelectableStandardFields(bool onlySelected = false)
        {
            var returnList = new List<Dictionary<string, string>>();
            foreach (var displayFieldConfiguration in fieldSettings)
            {
                if (onlySelected && !displayFieldConfiguration.Selected)
                    continue;

                var dictionary = new Dictionary<string, string>()
                {
                    ["field"] = displayFieldConfiguration.FieldName,
                    ["type"] = displayFieldConfiguration.FieldType,
                    ["section"] = displayFieldConfiguration.Section,
                    ["caption"] = displayFieldConfiguration.Caption
                };

                returnList.Add(dictionary);
            }

            return returnList;
        }

        /// <summary>
        /// Applies the same index-to-flag mapping as GenerateAsync, without rendering or saving
        /// anything.
        /// </summary>
        public Task UpdateSelectableFieldsAsync(GeneratorOptions generatorOptions)
        {
            return Task.Run(() =>
            {
                var options = (LogbookViewGeneratorOptions)generatorOptions;
                for (var i = 0; i < fieldSettings.Count; i++)
                {
                    fieldSettings[i].Selected = options.SelectedFields.Contains(i);
                }

                for (var i = 0; i < commentSettings.Count; i++)
                {
                    commentSettings[i].Selected = options.SelectedComments.Contains(i);
                }
            });
        }
    }
}
