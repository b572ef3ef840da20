/*
 * Binds the AsaSP report generator to the field list from AsaSPReport.GetReportFields10 and to
 * AsaSP10ReportOptions. LoadReportSettingsAsync restores the options JSON and an on/off flag for
 * each field and each editable comment type. StoreReportSettingsAsync writes them back, and both
 * use the prefix AsaSPReport_10_, so keys written by one are read by the other. Selections come
 * back from the caller as index sets, so fieldSettings and commentSettings must keep the order
 * they had when shown.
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
	public class AsaSP10ReportGenerator : AsaSPReportGenerator
	{
		protected override IEnumerable<FieldConfiguration> GetColumns()
		{
			var allFields = AsaSPReport.GetReportFields10().ToArray();
			var reportOptions = (AsaSP10ReportOptions)ReportOptions;
			// This layout has no super-headers, so an empty array is passed in their place; custom
			// field captions and names come from the current options.
			return GetColumns(allFields, new string[0], reportOptions.CustomFieldCaptions, reportOptions.CustomFieldNames);
		}
		protected override IEnumerable<string> GetCustomFieldNames()
		{
			return ((AsaSP10ReportOptions)ReportOptions).CustomFieldNames;
		}
		public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
		{
			var descriptors = base.GetOptionsDescriptors();

			var reportOptions = (AsaSP10ReportOptions)ReportOptions;
			var reportSpecificDescriptors = reportOptions.GetDescriptors().ToList();
			// Base descriptors are inserted at the front, so the shared options come first and the
			// report-specific ones follow them.
			reportSpecificDescriptors.InsertRange(0, descriptors);

			return reportSpecificDescriptors;
		}
		public override async Task LoadReportSettingsAsync()
		{
			await Task.Run(() =>
			{
				var json = ReportSetting.GetReportSettingLongString(nameof(AsaSP10ReportOptions));
				if (string.IsNullOrWhiteSpace(json))
					ReportOptions = new AsaSP10ReportOptions();
				else
					ReportOptions = json.ToReportOptions<AsaSP10ReportOptions>();

				foreach (var fieldDef in AsaSPReport.GetReportFields10())
					fieldSettings.Add(new DisplayFieldConfiguration(fieldDef.FieldType, fieldDef.FieldName, fieldDef.Section,
						fieldDef.Caption, ReportSetting.GetBoolean($"AsaSPReport_10_{fieldDef.FieldName}")));
				// DistinctBy keeps the first entry for each FieldName. Entries already in
				// fieldSettings before this load therefore win over the ones just added, and a
				// name repeated in the definitions appears only once.
				fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

				commentSettings.Clear();
				foreach (var commentType in EtcText.UserEditableTypeList)
					commentSettings.Add(new DisplayFieldConfiguration(commentType.TypeName, commentType.TypeId.ToString(), string.Empty,
						commentType.TypeName, ReportSetting.GetBoolean($"AsaSPReport_10_{commentType.TypeName}")));

				PopulateImages();
			});
		}
		public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
		{
			await Task.Run(() =>
			{
				ReportSetting.SetReportSettingLongString(nameof(AsaSP10ReportOptions), ReportOptions.ToJson());

				var aspGeneratorOptions = (AsaSPGeneratorOptions)generatorOptions;

				// SelectedFields holds positions in fieldSettings: with three fields and {0, 2},
				// the flags stored are true, false, true.
				for (int i = 0; i < fieldSettings.Count; i++)
					ReportSetting.SetBoolean($"AsaSPReport_10_{fieldSettings[i].FieldName}", aspGeneratorOptions.SelectedFields.Contains(i));

				for (int i = 0; i < commentSettings.Count; i++)
					ReportSetting.SetBoolean($"AsaSPReport_10_{commentSettings[i].FieldType}", aspGeneratorOptions.SelectedComments.Contains(i));
			});
		}
		public override ReportOptions UpdateReportOptionsFromJson(string json)
		{
			ReportOptions = AsaSP10ReportOptions.FromJson(json, (AsaSP10ReportOptions)ReportOptions);
			PopulateImages();

			return (AsaSP10ReportOptions)ReportOptions;
		}
	}
}
