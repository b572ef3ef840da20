/*
 * Pairs the AsaSP generator with the one-page field list from AsaSPReport.GetReportFields30OnePage
 * and with AsaSP30OnePageReportOptions. Settings go through ReportSetting: the options are kept as
 * one JSON string under the options type name, and each field and editable comment type has a
 * boolean under the prefix AsaSPReport_1P_. Loading rebuilds fieldSettings and commentSettings and
 * then calls PopulateImages. Storing maps the caller's selected index sets back onto those lists,
 * so the lists must not be reordered in between.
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
	public class AsaSP30OnePageReportGenerator : AsaSPReportGenerator
	{
		public override async Task LoadReportSettingsAsync()
		{
			await Task.Run(() =>
			{
				var json = ReportSetting.GetReportSettingLongString(nameof(AsaSP30OnePageReportOptions));
				// A missing or whitespace-only setting yields default options, and no
				// deserialization is attempted.
				if (string.IsNullOrWhiteSpace(json))
					ReportOptions = new AsaSP30OnePageReportOptions();
				else
					ReportOptions = json.ToReportOptions<AsaSP30OnePageReportOptions>();

				foreach (var fieldDef in AsaSPReport.GetReportFields30OnePage())
					fieldSettings.Add(new DisplayFieldConfiguration(fieldDef.FieldType, fieldDef.FieldName, fieldDef.Section,
						fieldDef.Caption, ReportSetting.GetBoolean($"AsaSPReport_1P_{fieldDef.FieldName}")));
				fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

				// Comment settings are rebuilt from scratch on each load, unlike fieldSettings,
				// which is appended to and then de-duplicated.
				commentSettings.Clear();
				foreach (var commentType in EtcText.UserEditableTypeList)
					commentSettings.Add(new DisplayFieldConfiguration(commentType.TypeName, commentType.TypeId.ToString(), string.Empty,
						commentType.TypeName, ReportSetting.GetBoolean($"AsaSPReport_1P_{commentType.TypeName}")));

				PopulateImages();
			});
		}
		public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
		{
			await Task.Run(() =>
			{
				ReportSetting.SetReportSettingLongString(nameof(AsaSP30OnePageReportOptions), ReportOptions.ToJson());

				// The cast throws InvalidCastException if the caller passes any other
				// GeneratorOptions type.
				var aspGeneratorOptions = (AsaSPGeneratorOptions)generatorOptions;

				for (int i = 0; i < fieldSettings.Count; i++)
					ReportSetting.SetBoolean($"AsaSPReport_1P_{fieldSettings[i].FieldName}", aspGeneratorOptions.SelectedFields.Contains(i));

				// Comment flags are keyed by FieldType, which the load path fills with the
				// comment's TypeName, so this key matches the one LoadReportSettingsAsync reads.
				for (int i = 0; i < commentSettings.Count; i++)
					ReportSetting.SetBoolean($"AsaSPReport_1P_{commentSettings[i].FieldType}", aspGeneratorOptions.SelectedComments.Contains(i));
			});
		}
		public override ReportOptions UpdateReportOptionsFromJson(string json)
		{
			ReportOptions = AsaSP30OnePageReportOptions.FromJson(json, (AsaSP30OnePageReportOptions)ReportOptions);
			PopulateImages();

			return (AsaSP30OnePageReportOptions)ReportOptions;
		}
		protected override IEnumerable<FieldConfiguration> GetColumns()
		{
			var allFields = AsaSPReport.GetReportFields30OnePage().ToArray();
			var reportOptions = (AsaSP30OnePageReportOptions)ReportOptions;
			return GetColumns(allFields, new string[0], reportOptions.CustomFieldCaptions, reportOptions.CustomFieldNames);
		}
		protected override IEnumerable<string> GetCustomFieldNames()
		{
			return ((AsaSP30OnePageReportOptions)ReportOptions).CustomFieldNames;
		}
		public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
		{
			var descriptors = base.GetOptionsDescriptors();

			var reportOptions = (AsaSP30OnePageReportOptions)ReportOptions;
			var reportSpecificDescriptors = reportOptions.GetDescriptors().ToList();
			reportSpecificDescriptors.InsertRange(0, descriptors);

			return reportSpecificDescriptors;
		}
	}
}
