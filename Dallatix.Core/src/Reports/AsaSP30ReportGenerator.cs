/*
 * Drives the AsaSP report from the field list returned by AsaSPReport.GetReportFields30,
 * configured by AsaSP30ReportOptions. GetColumns here passes the options' SuperHeaders along with
 * the custom field captions and names. Saved state is one options JSON string plus a boolean for
 * each field and each comment, under the prefix AsaSPReport_30_. Load and store must agree on that
 * prefix and on the order of fieldSettings and commentSettings, because selections are saved by
 * index.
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
	public class AsaSP30ReportGenerator : AsaSPReportGenerator
	{
		protected override IEnumerable<FieldConfiguration> GetColumns()
		{
			var allFields = AsaSPReport.GetReportFields30().ToArray();
			var reportOptions = (AsaSP30ReportOptions)ReportOptions;
			return GetColumns(allFields, reportOptions.SuperHeaders, reportOptions.CustomFieldCaptions, reportOptions.CustomFieldNames);
		}
		protected override IEnumerable<string> GetCustomFieldNames()
		{
			return ((AsaSP30ReportOptions)ReportOptions).CustomFieldNames;
		}
		public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
		{
			var descriptors = base.GetOptionsDescriptors();

			var reportOptions = (AsaSP30ReportOptions)ReportOptions;
			var reportSpecificDescriptors = reportOptions.GetDescriptors().ToList();
			reportSpecificDescriptors.InsertRange(0, descriptors);

			return reportSpecificDescriptors;
		}
		public override async Task LoadReportSettingsAsync()
		{
			// Task.Run moves the synchronous ReportSetting reads off the caller's thread; any
			// exception thrown inside surfaces when the task is awaited.
			await Task.Run(() =>
			{
				var json = ReportSetting.GetReportSettingLongString(nameof(AsaSP30ReportOptions));
				if (string.IsNullOrWhiteSpace(json))
					ReportOptions = new AsaSP30ReportOptions();
				else
					ReportOptions = json.ToReportOptions<AsaSP30ReportOptions>();

				// Each field's display flag is read from a key made of AsaSPReport_30_ and
				// FieldName; for example, a field named Total reads AsaSPReport_30_Total.
				foreach (var fieldDef in AsaSPReport.GetReportFields30())
					fieldSettings.Add(new DisplayFieldConfiguration(fieldDef.FieldType, fieldDef.FieldName, fieldDef.Section,
						fieldDef.Caption, ReportSetting.GetBoolean($"AsaSPReport_30_{fieldDef.FieldName}")));
				fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

				commentSettings.Clear();
				foreach (var commentType in EtcText.UserEditableTypeList)
					commentSettings.Add(new DisplayFieldConfiguration(commentType.TypeName, commentType.TypeId.ToString(), string.Empty,
						commentType.TypeName, ReportSetting.GetBoolean($"AsaSPReport_30_{commentType.TypeName}")));

				PopulateImages();
			});
		}
		public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
		{
			await Task.Run(() =>
			{
				// The whole options object is serialized and overwrites the previous JSON under
				// the same key that LoadReportSettingsAsync reads.
				ReportSetting.SetReportSettingLongString(nameof(AsaSP30ReportOptions), ReportOptions.ToJson());

				var aspGeneratorOptions = (AsaSPGeneratorOptions)generatorOptions;

				for (int i = 0; i < fieldSettings.Count; i++)
					ReportSetting.SetBoolean($"AsaSPReport_30_{fieldSettings[i].FieldName}", aspGeneratorOptions.SelectedFields.Contains(i));

				for (int i = 0; i < commentSettings.Count; i++)
					ReportSetting.SetBoolean($"AsaSPReport_30_{commentSettings[i].FieldType}", aspGeneratorOptions.SelectedComments.Contains(i));
			});
		}
		public override ReportOptions UpdateReportOptionsFromJson(string json)
		{
			ReportOptions = AsaSP30ReportOptions.FromJson(json, (AsaSP30ReportOptions)ReportOptions);
			// PopulateImages runs after ReportOptions is replaced, so it works from the options
			// just built from json rather than the previous ones.
			PopulateImages();

			return (AsaSP30ReportOptions)ReportOptions;
		}
	}
}
