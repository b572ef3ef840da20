/*
 * Supplies the senior variant of a report generator built on CalvotixInspiredReportGenerator,
 * using the senior field list and CalvotixInspiredSeniorReportOptions. Loading and storing mirror
 * each other: options go to JSON under the senior options type name, and each field and
 * comment-type selection is kept as a boolean whose key starts with "CalvotixInspiredReport_S_".
 * Column building and the remaining option handling are delegated to the base class, with the
 * senior custom captions, field names and descriptors fed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.Logbook;

// ReSharper disable once CheckNamespace
namespace Dallatix.Core.Reports
{
    public class CalvotixInspiredSeniorReportGenerator : CalvotixInspiredReportGenerator
    {
        /// <summary>
        /// Fills the inherited fieldSettings from the senior field list, with each field selected
        /// unless a stored boolean says otherwise, then rebuilds commentSettings from the
        /// user-editable comment types.
        /// </summary>
        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                var serializedOptions = ReportSetting.GetReportSettingLongString(nameof(ReportEngine.CalvotixInspiredSeniorReportOptions));

                if (string.IsNullOrWhiteSpace(serializedOptions))
                {
                    ReportOptions = new ReportEngine.CalvotixInspiredSeniorReportOptions();
                }
                else
                {
                    ReportOptions = ReportEngine.ReportsOptionExtensions.ToReportOptions<ReportEngine.CalvotixInspiredSeniorReportOptions>(serializedOptions);
                }

                foreach (var column in ReportEngine.CalvotixInspiredReport.GetReportFieldsSenior())
                {
                    fieldSettings.Add(new DisplayFieldConfiguration(
                        column.FieldType, column.FieldName, column.Section, column.Caption,
                        ReportSetting.GetBoolean(nameof(ReportEngine.CalvotixInspiredReport) + "_S_" + column.FieldName, true)));
                }

                // fieldSettings is not cleared first, so this keeps a repeated load to one entry
                // per FieldName.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                commentSettings.Clear();
                foreach (var column in EtcText.UserEditableTypeList)
                {
                    commentSettings.Add(new DisplayFieldConfiguration(
                        column.TypeName, column.TypeId.ToString(), string.Empty, column.TypeName,
                        ReportSetting.GetBoolean(nameof(ReportEngine.CalvotixInspiredReport) + "_S_" + column.TypeName, true)));
                }

                // Runs only after ReportOptions has been replaced, so images follow the loaded
                // options.
                PopulateImages();
            });
        }

        /// <summary>
        /// List indexes match the variant indexes offered to the user, so
        /// SelectedFields.Contains(i) stores whether entry i was picked.
        /// </summary>
        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                ReportSetting.SetReportSettingLongString(nameof(ReportEngine.CalvotixInspiredSeniorReportOptions), ReportEngine.ReportsOptionExtensions.ToJson(ReportOptions));
                var SeniorSettings = (CalvotixInspiredPilotGeneratorOptions)generatorOptions;

                for (int i = 0; i < fieldSettings.Count; i++)
                {
                    ReportSetting.SetBoolean(nameof(ReportEngine.CalvotixInspiredReport) + "_S_" + fieldSettings[i].FieldName,
                        SeniorSettings.SelectedFields.Contains(i));
                }

                for (int i = 0; i < commentSettings.Count; i++)
                {
                    // The comment key uses FieldType, while loading reads with column.TypeName,
                    // the first argument given to DisplayFieldConfiguration.
                    ReportSetting.SetBoolean(nameof(ReportEngine.CalvotixInspiredReport) + "_S_" + commentSettings[i].FieldType,
                        SeniorSettings.SelectedComments.Contains(i));
                }
            });
        }

        /// <summary>
        /// Hands the senior field list and the senior custom captions and names to the base column
        /// builder, which therefore works from this report's fields rather than the base report's.
        /// </summary>
        protected override IEnumerable<ReportEngine.FieldConfiguration> GetColumns()
        {
            var columns = ReportEngine.CalvotixInspiredReport.GetReportFieldsSenior().ToArray();

            var options = (ReportEngine.CalvotixInspiredSeniorReportOptions)ReportOptions;

            return base.GetColumns(columns, options.CustomFieldCaptions, options.CustomFieldNames);
        }

        protected override IEnumerable<string> GetCustomFieldNames()
        {
            var options = (ReportEngine.CalvotixInspiredSeniorReportOptions)ReportOptions;

            return options.CustomFieldNames;
        }

        public override ReportEngine.ReportOptions UpdateReportOptionsFromJson(string json)
        {
            ReportOptions = ReportEngine.CalvotixInspiredSeniorReportOptions.FromJson(json, (ReportEngine.CalvotixInspiredSeniorReportOptions)ReportOptions);
            this.PopulateImages();
            return (ReportEngine.CalvotixInspiredSeniorReportOptions)ReportOptions;
        }

        /// <summary>
        /// The descriptors from the base generator come first, followed by those of the senior
        /// options.
        /// </summary>
        public override IEnumerable<ReportEngine.OptionDescriptor> GetOptionsDescriptors()
        {
            var options = base.GetOptionsDescriptors();

            var seniorOptions = ((ReportEngine.CalvotixInspiredSeniorReportOptions)ReportOptions).GetDescriptors().ToList();
            seniorOptions.InsertRange(0, options);

            return seniorOptions;
        }
    }
}
