/*
 * Configures the EASA FCL report generator for the field set returned by GetReportFields14, with
 * options typed as EasaFCLReportOptions14. LoadReportSettingsAsync restores the stored options
 * JSON and rebuilds fieldSettings and commentSettings, each entry's selection read from a boolean
 * setting keyed with the prefix "EasaFCLReport_14_". StoreReportSettingsAsync writes the options
 * back and saves each entry's selection from the indexes in the generator options, so the list
 * order built at load time must still hold when storing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.Logbook;
using ReportEngine;

namespace Dallatix.Core.Reports
{
    public class EasaFCLReportGenerator14 : EasaFCLReportGenerator
    {
        public EasaFCLReportGenerator14()
        {
            // Default options stay in place until LoadReportSettingsAsync or
            // UpdateReportOptionsFromJson replaces them.
            ReportOptions = new EasaFCLReportOptions14();
        }

        #region Data

        protected override IEnumerable<FieldConfiguration> GetColumns()
        {
            var fields = EasaFCLReport.GetReportFields14().ToArray();
            var options = (EasaFCLReportOptions14) ReportOptions;
            return GetColumns(fields, options.SuperHeaders, options.CustomFieldCaptions, options.CustomFieldNames);
        }

        protected override IEnumerable<string> GetCustomFieldNames()
        {
            var reportOptions = (EasaFCLReportOptions14) ReportOptions;
            return reportOptions.CustomFieldNames;
        }

        #endregion

        #region Options

        public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
        {
            var parentDescriptors = base.GetOptionsDescriptors();
            var reportsDescriptors = ((EasaFCLReportOptions14) ReportOptions).GetDescriptors().ToList();
            // Base descriptors (field and comment selection) come before the option-specific ones.
            reportsDescriptors.InsertRange(0, parentDescriptors);
            return reportsDescriptors;
        }

        #endregion

        #region Serialization

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                var json = ReportSetting.GetReportSettingLongString(nameof(EasaFCLReportOptions14));

                // Missing or blank stored JSON falls back to default options.
                if (string.IsNullOrWhiteSpace(json))
                {
                    ReportOptions = new EasaFCLReportOptions14();
                }
                else
                {
                    ReportOptions = json.ToReportOptions<EasaFCLReportOptions14>();
                }

                var fields = EasaFCLReport.GetReportFields14().ToArray();
                foreach (var column in fields)
                {
                    // Selection is keyed by field name and defaults to true, so a field never
                    // stored starts selected.
                    fieldSettings.Add(new DisplayFieldConfiguration(column.FieldType, column.FieldName, column.Section, column.Caption, ReportSetting.GetBoolean("EasaFCLReport_14_"+column.FieldName, true)));
                }

                // Entries are appended to the existing list, so de-duplicating by FieldName keeps
                // one entry per field even when settings are loaded more than once.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                var commentTypes = EtcText.UserEditableTypeList;
                foreach (var comment in commentTypes)
                {
                    // The selection key uses the type name, which is stored as FieldType, while
                    // FieldName holds the type id.
                    commentSettings.Add(new DisplayFieldConfiguration(comment.TypeName, comment.TypeId.ToString(), string.Empty, comment.TypeName, ReportSetting.GetBoolean("EasaFCLReport_14_" + comment.TypeName, true)));
                }

                commentSettings = commentSettings.DistinctBy(x => x.FieldName).ToList();

                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                ReportSetting.SetReportSettingLongString(nameof(EasaFCLReportOptions14), ReportOptions.ToJson());

                var options = (EasaFCLGeneratorOptions) generatorOptions;
                for (var index = 0; index < fieldSettings.Count; index++)
                {
                    var field = fieldSettings[index];
                    // Field keys use FieldName, matching the key read in LoadReportSettingsAsync.
                    ReportSetting.SetBoolean("EasaFCLReport_14_" + field.FieldName, options.SelectedFields.Contains(index));
                }

                for (var index = 0; index < commentSettings.Count; index++)
                {
                    var field = commentSettings[index];
                    // Comment keys use FieldType, which holds the type name, so they match the
                    // keys read at load time.
                    ReportSetting.SetBoolean("EasaFCLReport_14_" + field.FieldType, options.SelectedComments.Contains(index));
                }
            });
        }

        public override ReportOptions UpdateReportOptionsFromJson(string json)
        {
            // The current options are passed along with the JSON, and images are repopulated
            // afterwards.
            ReportOptions = EasaFCLReportOptions14.FromJson(json, (EasaFCLReportOptions14) ReportOptions);
            PopulateImages();
            return (EasaFCLReportOptions14) ReportOptions;
        }

        #endregion
    }
}
