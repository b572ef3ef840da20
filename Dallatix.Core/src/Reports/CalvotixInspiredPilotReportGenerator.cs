/*
 * Pilot variant of the full report generator. It loads its own saved options, builds a field list
 * and a comment-type list whose selection flags default to true, and writes both selections back
 * by index. Column resolution goes to the inherited GetColumns overload with this report's custom
 * captions and names, and its option descriptors follow the inherited ones.
 * LoadReportSettingsAsync must run before the others, since they cast ReportOptions to the pilot
 * options type it creates.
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
    public class CalvotixInspiredPilotReportGenerator : CalvotixInspiredReportGenerator
    {
        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                var value = ReportSetting.GetReportSettingLongString(nameof(CalvotixInspiredPilotReportOptions), string.Empty);
                if (string.IsNullOrWhiteSpace(value))
                {
                    ReportOptions = new CalvotixInspiredPilotReportOptions();
                }
                else
                {
                    ReportOptions = value.ToReportOptions<CalvotixInspiredPilotReportOptions>();
                }

                // Fields are appended and then deduplicated by name, keeping the first, whereas
                // the comment list below is cleared and rebuilt on every load.
                var reportFields = CalvotixInspiredReport.GetReportFields();
                foreach (var fieldConfiguration in reportFields)
                {
                    fieldSettings.Add(new DisplayFieldConfiguration(fieldConfiguration.FieldType,
                        fieldConfiguration.FieldName,
                        fieldConfiguration.Section,
                        fieldConfiguration.Caption,
                        ReportSetting.GetBoolean("CalvotixInspiredReport" + fieldConfiguration.FieldName,
                            true)));
                }

                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                commentSettings.Clear();
                // Each comment entry stores the type name in FieldType and the type id text in
                // FieldName. Its saved flag is keyed by type name, the same key
                // StoreReportSettingsAsync builds from FieldType.
                foreach (var commentType in EtcText.UserEditableTypeList)
                {
                    commentSettings.Add(new DisplayFieldConfiguration(commentType.TypeName,
                        commentType.TypeId.ToString(),
                        string.Empty,
                        commentType.TypeName,
                        ReportSetting.GetBoolean("CalvotixInspiredReport" + commentType.TypeName, true)));
                }


                PopulateImages();
            });
        }

        /// <summary>
        /// Field flags and comment flags share the CalvotixInspiredReport prefix. A comment flag is
        /// true when its index in commentSettings is in SelectedComments.
        /// </summary>
        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                //walk through the report options & send to file
                ReportSetting.SetReportSettingLongString(nameof(CalvotixInspiredPilotReportOptions), ReportOptions.ToJson());

                var pilotOptions = (CalvotixInspiredPilotGeneratorOptions) generatorOptions; //this includes the list of selected fields
                for (var i = 0; i < fieldSettings.Count; i++) //fieldSettings was everything we found IN CODE when loading, not just user selected
                {
                    ReportSetting.SetBoolean("CalvotixInspiredReport" + fieldSettings[i].FieldName,
                        pilotOptions.SelectedFields.Contains(i));
                }

                for (var i = 0; i < commentSettings.Count; i++)
                {
                    ReportSetting.SetBoolean("CalvotixInspiredReport" + commentSettings[i].FieldType,
                        pilotOptions.SelectedComments.Contains(i));
                }
            });
        }

        /// <summary>
        /// The whole field list is handed over together with the custom captions and names; the
        /// inherited overload decides what is kept.
        /// </summary>
        protected override IEnumerable<FieldConfiguration> GetColumns()
        {
            var reportSourceFields = CalvotixInspiredReport.GetReportFields().ToArray();
            var reportOptions = (CalvotixInspiredPilotReportOptions)ReportOptions;
            return GetColumns(reportSourceFields, reportOptions.CustomFieldCaptions, reportOptions.CustomFieldNames);
        }

        protected override IEnumerable<string> GetCustomFieldNames()
        {
            return ((CalvotixInspiredPilotReportOptions) ReportOptions).CustomFieldNames;
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            ReportOptions = CalvotixInspiredPilotReportOptions.FromJson(json, (CalvotixInspiredPilotReportOptions)ReportOptions);
            PopulateImages();
            return (CalvotixInspiredPilotReportOptions)ReportOptions;
        }

        /// <summary>
        /// Inherited descriptors come first, followed by the pilot options' own descriptors.
        /// </summary>
        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var baseReport = base.GetOptionsDescriptors();

            var reportOptionDescriptors = ((CalvotixInspiredPilotReportOptions)ReportOptions).GetDescriptors().ToList();
            reportOptionDescriptors.InsertRange(0, baseReport);
            return reportOptionDescriptors;
        }
    }
}
