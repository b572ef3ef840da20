/*
 * Gives the large Hammond-inspired report its own saved settings while filling the fieldSettings
 * and commentSettings lists it inherits. Loading reads options stored under the large options
 * class name. It then builds one entry per distinct report field and one per user-editable comment
 * type, each checked by default. Storing writes the options back and saves each checkbox by its
 * list position. Every key carries the HammondInspiredReport_L_ prefix, so these choices stay
 * apart from those of other reports.
 */
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.Logbook;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Dallatix.Core.Reports
{
    public class HammondInspiredLargeReportGenerator : HammondInspiredReportGenerator
    {
        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                var settingString = ReportSetting.GetReportSettingLongString(nameof(HammondInspiredLargeReportOptions), string.Empty);
                if (string.IsNullOrWhiteSpace(settingString))
                {
                    ReportOptions = new HammondInspiredLargeReportOptions();
                }
                else
                {
                    ReportOptions = settingString.ToReportOptions<HammondInspiredLargeReportOptions>();
                }

                var fieldsList = HammondInspiredReport.GetReportFields();
                foreach (var field in fieldsList)
                {
                    // Each field's checkbox defaults to checked when no boolean is stored under
                    // its prefixed name.
                    fieldSettings.Add(new DisplayFieldConfiguration(field.FieldType, field.FieldName,  field.Section, field.Caption, ReportSetting.GetBoolean("HammondInspiredReport_L_" + field.FieldName, true)));
                }

                // Remove duplicates.
                fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

                commentSettings.Clear();
                // For comments ...
                foreach (var type in EtcText.UserEditableTypeList)
                {
                    // As with fields, the comment checkbox defaults to checked; the type id
                    // becomes the entry's field name.
                    commentSettings.Add(new DisplayFieldConfiguration(type.TypeName, type.TypeId.ToString(), string.Empty, type.TypeName, ReportSetting.GetBoolean("HammondInspiredReport_L_" + type.TypeName, true)));
                }

                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                ReportSetting.SetReportSettingLongString(nameof(HammondInspiredLargeReportOptions), ReportOptions.ToJson());

                // The cast requires HammondInspiredGeneratorOptions. SelectedFields index n refers
                // to fieldSettings[n], so the lists must keep the order they had when the options
                // were shown.
                var huReportGeneratorOptions = (HammondInspiredGeneratorOptions)generatorOptions;
                for (int n = 0, c = fieldSettings.Count; n < c; n++)
                {
                    ReportSetting.SetBoolean("HammondInspiredReport_L_" + fieldSettings[n].FieldName, huReportGeneratorOptions.SelectedFields.Contains(n));
                }
                for (int n = 0, c = commentSettings.Count; n < c; n++)
                {
                    ReportSetting.SetBoolean("HammondInspiredReport_L_" + commentSettings[n].FieldType, huReportGeneratorOptions.SelectedComments.Contains(n));
                }
            });
        }
    }
}
