/*
 * Persists and restores the Cap407A report settings and supplies its column list; generation
 * itself runs in the shared base class. LoadReportSettingsAsync reads the stored options JSON. It
 * then builds one display entry per report field and per user-editable comment type. Each entry's
 * flag comes from a boolean setting keyed by "Cap407AReport" plus the name.
 * StoreReportSettingsAsync turns selected indexes back into those booleans, so the lists must keep
 * the order they had when offered.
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
    public class Cap407AReportGenerator : Cap407ReportGenerator
    {
        protected override IEnumerable<FieldConfiguration> GetColumns()
        {
            var fields = ReportEngine.Cap407AReport.GetReportFields().ToArray();

            var options = (Cap407ReportOptions)ReportOptions;

            // Captions and data names for HEADER placeholder fields come from the stored options;
            // the super-header list passed is empty.
            return GetColumns(fields, new string[] {}, options.CustomFieldCaptions, options.CustomFieldNames);
        }

        public override async Task LoadReportSettingsAsync()
        {
            await Task.Run(() =>
            {
                var reportOptionsString = ReportSetting.GetReportSettingLongString("Cap407ReportOptions_A", string.Empty);

                if (string.IsNullOrWhiteSpace(reportOptionsString))
                {
                    ReportOptions = new Cap407ReportOptions();
                }
                else
                {
                    ReportOptions = reportOptionsString.ToReportOptions<Cap407ReportOptions>();
                }

                foreach (var field in Cap407AReport.GetReportFields())
                {
                    this.fieldSettings.Add(new DisplayFieldConfiguration(field.FieldType, field.FieldName, field.Section, field.Caption, ReportSetting.GetBoolean("Cap407AReport" + field.FieldName, true)));
                }
                // DistinctBy keeps the first entry per FieldName, so on a repeated load the
                // entries already present stay and the freshly read ones are dropped.
                this.fieldSettings = this.fieldSettings.DistinctBy(x => x.FieldName).ToList();

                // Comment settings keep the first entry per type, so a second load does not add a
                // second copy of each type.
                foreach (var comment in EtcText.UserEditableTypeList)
                {
                    this.commentSettings.Add(new DisplayFieldConfiguration(comment.TypeName, comment.TypeId.ToString(), string.Empty, comment.TypeName, ReportSetting.GetBoolean("Cap407AReport" + comment.TypeName, true)));
                }
                this.commentSettings = this.commentSettings.DistinctBy(x => x.FieldName).ToList();

                PopulateImages();
            });
        }

        public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
        {
            await Task.Run(() =>
            {
                ReportSetting.SetReportSettingLongString("Cap407ReportOptions_A", ReportOptions.ToJson());

                Cap407GeneratorOptions options = (Cap407GeneratorOptions)generatorOptions;
                for (int i = 0; i < this.fieldSettings.Count; i++)
                {
                    // Index i is the position the field had among the variants from
                    // GetOptionsDescriptors; a field whose index is absent is stored as hidden.
                    ReportSetting.SetBoolean("Cap407AReport" + this.fieldSettings[i].FieldName, options.SelectedFields.Contains(i));
                }

                for (int i = 0; i < this.commentSettings.Count; i++)
                {
                    // FieldType holds the comment type name here, matching the key read on load.
                    ReportSetting.SetBoolean("Cap407AReport" + this.commentSettings[i].FieldType, options.SelectedComments.Contains(i));
                }
            });
        }
    }
}
