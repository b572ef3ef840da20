/*
 * Persists and restores the Cap407B report settings and supplies its column list; generation
 * itself runs in the shared base class. The options JSON is kept under its own key. Field and
 * comment flags are stored under the "Cap407BReport" prefix, and each defaults to true when none
 * is stored. The indexes passed to StoreReportSettingsAsync map to list positions, so the field
 * and comment lists must keep the order shown to the user.
 */
using Newtonsoft.Json;
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LogEntry = System.Tuple<string, string>;

namespace Dallatix.Core.Reports
{
    public class Cap407BReportGenerator : Cap407ReportGenerator
    {
        protected override IEnumerable<FieldConfiguration> GetColumns()
        {
            var fields = ReportEngine.Cap407BReport.GetReportFields().ToArray();

            var options = (Cap407ReportOptions)ReportOptions;

            return GetColumns(fields, new string[] {}, options.CustomFieldCaptions, options.CustomFieldNames);
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                var reportOptionsString = ReportSetting.GetReportSettingLongString("Cap407ReportOptions_B", string.Empty);

                if (string.IsNullOrWhiteSpace(reportOptionsString))
                {
                    ReportOptions = new Cap407ReportOptions();
                }
                else
                {
                    ReportOptions = reportOptionsString.ToReportOptions<Cap407ReportOptions>();
                }

                foreach (var field in ReportEngine.Cap407BReport.GetReportFields())
                {
                    this.fieldSettings.Add(new DisplayFieldConfiguration(field.FieldType, field.FieldName, field.Section, field.Caption, ReportSetting.GetBoolean("Cap407BReport" + field.FieldName, true)));
                }
                // A repeated load keeps the earlier entry for each FieldName and drops the new
                // one, since DistinctBy keeps the first.
                this.fieldSettings = this.fieldSettings.DistinctBy(x => x.FieldName).ToList();

                // The comment list is rebuilt from scratch, so each load reflects the current
                // comment types and their stored flags.
                this.commentSettings.Clear();
                foreach (var comment in EtcText.UserEditableTypeList)
                {
                    this.commentSettings.Add(new DisplayFieldConfiguration(comment.TypeName, comment.TypeId.ToString(), string.Empty, comment.TypeName, ReportSetting.GetBoolean("Cap407BReport" + comment.TypeName, true)));
                }

                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                ReportSetting.SetReportSettingLongString("Cap407ReportOptions_B", ReportOptions.ToJson());

                Cap407GeneratorOptions options = (Cap407GeneratorOptions)generatorOptions;
                for (int i = 0; i < this.fieldSettings.Count; i++)
                {
                    // An index missing from SelectedFields stores that field as hidden.
                    ReportSetting.SetBoolean("Cap407BReport" + this.fieldSettings[i].FieldName, options.SelectedFields.Contains(i));
                }

                for (int i = 0; i < this.commentSettings.Count; i++)
                {
                    // FieldType holds the comment type name here, matching the key read on load.
                    ReportSetting.SetBoolean("Cap407BReport" + this.commentSettings[i].FieldType, options.SelectedComments.Contains(i));
                }
            });
        }
    }
}
