/*
 * Builds an EASA FCL logbook report from the current logbook filter and the user's field and
 * comment selections. GenerateAsync first marks which entries of fieldSettings and commentSettings
 * are selected. It then asks the subclass for columns, which go through the protected GetColumns
 * overload that drops unselected fields and resolves header and custom-field placeholders. A
 * ReportValueProvider built from those columns supplies both the per-flight row values and the
 * prior totals, so both line up with Columns by position. The data, signatures and current global
 * settings are then passed to EasaFCLReport for rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Extensions;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using ReportEngine;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    /// <summary>
    /// Subclasses supply the field list and custom field names and fill both setting lists in their
    /// LoadReportSettingsAsync; while the lists are empty, the GetColumns overload keeps no field
    /// and the option descriptors offer no variants.
    /// </summary>
    public abstract class EasaFCLReportGenerator : ReportGenerator
    {
        protected abstract IEnumerable<FieldConfiguration> GetColumns();

        protected abstract IEnumerable<string> GetCustomFieldNames();

        /// <summary>
        /// Each entry's position in this list is the index carried by SelectedFields and by the
        /// matching option variant.
        /// </summary>
        protected List<DisplayFieldConfiguration> fieldSettings { get; set; }

        /// <summary>
        /// Entries hold a comment type id as FieldName and its type name as FieldType, as filled by
        /// the subclasses.
        /// </summary>
        protected List<DisplayFieldConfiguration> commentSettings { get; set; }

        public EasaFCLReportGenerator()
        {
            fieldSettings = new List<DisplayFieldConfiguration>();
            commentSettings = new List<DisplayFieldConfiguration>();
        }

        public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
        {
            var options = (EasaFCLGeneratorOptions) generatorOptions;

            IEnumerable<LogbookRowConfiguration> rows;
            EasaFCLReportData data;

            // Selection has to be applied before GetColumns, because the GetColumns overload keeps
            // only fields marked Selected; for example, SelectedFields {0, 2} selects the first
            // and third entries and clears every other one.
            for (var index = 0; index < fieldSettings.Count; index++)
            {
                var field = fieldSettings[index];
                field.Selected = options.SelectedFields.Contains(index);
            }

            for (var index = 0; index < commentSettings.Count; index++)
            {
                var field = commentSettings[index];
                field.Selected = options.SelectedComments.Contains(index);
            }

            var columns = GetColumns();
            // Prior totals and rows are both computed from this same column sequence, so each
            // total and each row value matches a column by position.
            var priorTotals = await GetPriorTotalsAsync(columns);
            rows = await GetRowsAsync(columns);

            data = new EasaFCLReportData
            {
                ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
                Columns = columns,
                Rows = rows,
                PriorTotals = priorTotals
            };

            var reportOptions = (EasaFCLReportOptions) ReportOptions;
            if (reportOptions.DisplayFlightSignature)
            {
                data.SignaturesContainer = GetSignaturesContainer();
            }

            // Current global settings overwrite these option values on every run, whatever was
            // loaded from stored JSON.
            reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
            reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
            reportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
            reportOptions.UtcFormat = Setting.UTCFORMAT;
            reportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;

            var report = new EasaFCLReport(reportOptions, data);

            var result = await report.RenderAsync(generatorOptions.ReportPath);

            return result;
        }

        /// <summary>
        /// Filters the given fields to the selected ones and rewrites their placeholders in place:
        /// SUPERHEADERn sections, HEADERn custom-field captions and names, and the captions of the
        /// duration, start-time and finish-time fields.
        /// </summary>
        protected IEnumerable<FieldConfiguration> GetColumns(
            FieldConfiguration[] fields,
            string[] superHeaders,
            string[] customFieldCaptions,
            string[] customFieldNames)
        {
            // Matching against fieldSettings ignores case; a field with no matching setting entry
            // is dropped as unselected.
            fields = fields
                .Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false)
                .ToArray();

            foreach (var column in fields)
            {
                // SuperHeader Processing
                if (column.Section.StartsWith("SUPERHEADER"))
                {
                    // "SUPERHEADER2" gives index 1, so the section becomes superHeaders[1], or
                    // "Super Header 2" if that entry is null or empty.
                    var index = Convert.ToInt32(column.Section.Replace("SUPERHEADER", string.Empty)) - 1;
                    column.Section = string.IsNullOrEmpty(superHeaders[index]) ? $"Super Header {index + 1}" : superHeaders[index];
                }

                // Custom Field Processing
                if (column.Caption.StartsWith("HEADER"))
                {
                    var index = Convert.ToInt32(column.Caption.Replace("HEADER", string.Empty)) - 1;
                    // "HEADER3" gives index 2, so the caption becomes customFieldCaptions[2], or
                    // "Header 3" if that entry is null or empty.
                    column.Caption = string.IsNullOrEmpty(customFieldCaptions[index]) ? $"Header {index + 1}" : customFieldCaptions[index];

                    var customFieldName = customFieldNames[index];
                    if (string.IsNullOrWhiteSpace(customFieldName))
                    {
                        // With no custom field name the column keeps its placeholder field name
                        // and the caption overrides below are skipped.
                        continue;
                    }

                    column.FieldName = customFieldName;

                    var customFieldType = string.Empty;
                    // The field type comes from the logbook configuration first and falls back to
                    // Setting.GetFieldType when that gives nothing.
                    FlightFieldConfiguration fieldConfiguration = LogbookConfiguration.Instance[customFieldName];
                    if (fieldConfiguration != null)
                    {
                        customFieldType = fieldConfiguration.TypeName;
                    }

                    if (string.IsNullOrWhiteSpace(customFieldType))
                    {
                        customFieldType = Setting.GetFieldType(customFieldName);
                    }

                    if (string.IsNullOrWhiteSpace(customFieldType))
                    {
                        // If no type is found, the column keeps its new field name but its old
                        // FieldType, and the caption overrides below are skipped.
                        continue;
                    }

                    column.FieldType = customFieldType;
                }

                var reportOptions = (EasaFCLReportOptions) ReportOptions;
                // These comparisons are case-sensitive, unlike the selection filter above.
                if (column.FieldName == "DURATION")
                {
                    column.Caption = reportOptions.DurationCaption;
                }

                if (column.FieldName == "DEPARTURETIME")
                {
                    column.Caption = reportOptions.StartTimeCaption;
                }

                if (column.FieldName == "ARRIVALTIME")
                {
                    column.Caption = reportOptions.FinishTimeCaption;
                }
            }

            return fields;
        }

        /// <summary>
        /// Combines the selected columns, selected comment types, available input fields and
        /// display settings into one provider; both GetRowsAsync and GetPriorTotalsAsync build
        /// their own instance from the same columns.
        /// </summary>
        private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
        {
            var selectedColumns = columns
                .Select(c => c.FieldName.ToUpperInvariant());

            var commentColumns = commentSettings
                .Where(f => f.Selected)
                .Select(f => f.FieldName.ToUpperInvariant());

            var customFieldNames = GetCustomFieldNames();
            var availableInputFieldNames = GetAvailableInputFieldNames(customFieldNames);
            var reportOptions = (EasaFCLReportOptions)ReportOptions;
            var reportPropertyConfiguration = new ProviderConfiguration(
                selectedColumns,
                availableInputFieldNames,
                commentColumns,
                reportOptions.ShowCommentTypeLabel,
                Setting.UTCFORMAT,
                Setting.MINUTEGRANULARITY,
                Setting.TIMETYPEHIDELOGVIEW,
                Setting.FLIGHTTIME_FORMAT,
                reportOptions.DurationSource,
                reportOptions.OverrideSourceForFAACAT,
                reportOptions.StartFinishTimeSource);
            var logbookValueProvider = new LogbookValueProvider();
            var provider = new ReportValueProvider(reportPropertyConfiguration, logbookValueProvider);
            return provider;
        }

        private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
        {
            // The query and value extraction run on a thread-pool thread.
            return await Task.Run(() =>
            {
                var provider = GetReportValueProvider(columns);
                var filter = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
                // Only the fields the provider reports as required are fetched for each record.
                var csGenericRecordList = filter.GetDataTable(provider.RequiredFields);
                var list = new List<LogbookRowConfiguration>();
                foreach (var rec in csGenericRecordList)
                {
                    var lrc = new LogbookRowConfiguration();
                    foreach (var column in columns)
                    {
                        // Each column's GetValue call receives its own fresh copy of the record's
                        // fields.
                        var modifiedFields = rec.ToDictionary(k => k.Key, v => v.Value);
                        var value = provider.GetValue(modifiedFields, column.FieldName);
                        lrc.Values.Add(value);
                    }

                    // Records without an XID key leave FlightId at its default.
                    if (rec.ContainsKey("XID"))
                    {
                        lrc.FlightId = Convert.ToInt32(rec["XID"]);
                    }

                    list.Add(lrc);
                }

                return list;
            });
        }

        /// <summary>
        /// Returns one total per column. For any calculation mode other than Default or
        /// IncludeAllPreviousFlights, this is an array of nulls with the same length as the columns.
        /// </summary>
        private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
        {
            var reportOptions = (EasaFCLReportOptions)ReportOptions;
            var calculationType = reportOptions.TotalsCalculation;

            switch (calculationType)
            {
                case TotalsCalculation.Default:
                case TotalsCalculation.IncludeAllPreviousFlights:
                    // Both modes share one branch, reading records matched by a
                    // FlightRecordTypeNode built from "PL" rather than the logbook filter, and
                    // summing them per column through AggregatePriorTotals.
                    return await Task.Run(() =>
                    {
                        var provider = GetReportValueProvider(columns);
                        var filterEvaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
                        var csGenericRecordList = filterEvaluator.GetDataTable(provider.RequiredFields);
                        return AggregatePriorTotals(
                            provider,
                            csGenericRecordList.Select(record =>
                                record.ToDictionary(x => x.Key, x => x.Value)),
                            columns);
                    });

                default:
                    // A null column sequence gives an empty array.
                    return new object[columns?.Count() ?? 0];
            }
        }

        #region Options

        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var result = new List<OptionDescriptor>();

            var fieldsSelection = new MultiSelectOptionDescriptor
            {
                Name = "Fields",
                Title = "Select fields to display",
                Category = ReportOptionCategory.Generator,
                Variants = fieldSettings
                    .Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f)))
            }; result.Add(fieldsSelection);

            var commentSelection = new MultiSelectOptionDescriptor
            {
                Name = "CommentTypes",
                Title = "Comment types settings",
                Category = ReportOptionCategory.Generator,
                Variants = commentSettings
                    .Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
            }; result.Add(commentSelection);

            return result;
        }

        #endregion
    }
}
