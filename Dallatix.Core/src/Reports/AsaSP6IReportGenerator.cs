/*
 * Specialises the AsaSPI generator for the field list from AsaSPIReport.GetReportFields6I and for
 * AsaSP6IReportOptions, whose SuperHeaders and custom field captions and names shape the columns.
 * Its saved state lives in ReportSetting: the options as JSON under the options type name, and one
 * boolean for each field and each editable comment type under the prefix AsaSPIReport_6I_. The
 * caller's selections arrive as an AsaSPGeneratorOptions holding index sets, which are mapped back
 * onto fieldSettings and commentSettings in list order.
 */
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.Logbook;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Dallatix.Core.Reports
{
	public class AsaSP6IReportGenerator : AsaSPIReportGenerator
	{
		public override async Task LoadReportSettingsAsync()
		{
			await Task.Run(() =>
			{
				var json = ReportSetting.GetReportSettingLongString(nameof(AsaSP6IReportOptions));
				if (string.IsNullOrWhiteSpace(json))
					ReportOptions = new AsaSP6IReportOptions();
				else
					ReportOptions = json.ToReportOptions<AsaSP6IReportOptions>();

				// Field definitions come from AsaSPIReport, not AsaSPReport, and their flags use
				// the AsaSPIReport_6I_ prefix that StoreReportSettingsAsync writes.
				foreach (var fieldDef in AsaSPIReport.GetReportFields6I())
					fieldSettings.Add(new DisplayFieldConfiguration(fieldDef.FieldType, fieldDef.FieldName, fieldDef.Section,
						fieldDef.Caption, ReportSetting.GetBoolean($"AsaSPIReport_6I_{fieldDef.FieldName}")));
				fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

				commentSettings.Clear();
				foreach (var commentType in EtcText.UserEditableTypeList)
					commentSettings.Add(new DisplayFieldConfiguration(commentType.TypeName, commentType.TypeId.ToString(),
						string.Empty, commentType.TypeName, ReportSetting.GetBoolean($"AsaSPIReport_6I_{commentType.TypeName}")));

				PopulateImages();
			});
		}
		public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
		{
			await Task.Run(() =>
			{
				ReportSetting.SetReportSettingLongString(nameof(AsaSP6IReportOptions), ReportOptions.ToJson());

				var aspGeneratorOptions = (AsaSPGeneratorOptions)generatorOptions;

				// A flag is written for every field, so a field left out of SelectedFields is
				// stored as false rather than keeping an older true.
				for (int i = 0; i < fieldSettings.Count; i++)
					ReportSetting.SetBoolean($"AsaSPIReport_6I_{fieldSettings[i].FieldName}", aspGeneratorOptions.SelectedFields.Contains(i));

				for (int i = 0; i < commentSettings.Count; i++)
					ReportSetting.SetBoolean($"AsaSPIReport_6I_{commentSettings[i].FieldType}", aspGeneratorOptions.SelectedComments.Contains(i));
			});
		}
		public override ReportOptions UpdateReportOptionsFromJson(string json)
		{
			// The current options object is handed to FromJson together with the new json, and the
			// result replaces ReportOptions.
			ReportOptions = AsaSP6IReportOptions.FromJson(json, (AsaSP6IReportOptions)ReportOptions);
			PopulateImages();

			return (AsaSP6IReportOptions)ReportOptions;
		}
		protected override IEnumerable<FieldConfiguration> GetColumns()
		{
			var allFields = AsaSPIReport.GetReportFields6I().ToArray();
			var reportOptions = (AsaSP6IReportOptions)ReportOptions;
			return GetColumns(allFields, reportOptions.SuperHeaders, reportOptions.CustomFieldCaptions, reportOptions.CustomFieldNames);
		}
		protected override IEnumerable<string> GetCustomFieldNames()
		{
			return ((AsaSP6IReportOptions)ReportOptions).CustomFieldNames;
		}
		public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
		{
			var descriptors = base.GetOptionsDescriptors();

			var reportOptions = (AsaSP6IReportOptions)ReportOptions;
			var reportSpecificDescriptors = reportOptions.GetDescriptors().ToList();
			// The list from GetDescriptors is copied into a List so that the base descriptors can
			// be placed ahead of it.
			reportSpecificDescriptors.InsertRange(0, descriptors);

			return reportSpecificDescriptors;
		}
	}
}
