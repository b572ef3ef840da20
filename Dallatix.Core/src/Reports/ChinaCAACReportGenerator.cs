/*
 * Builds and renders a ChinaCAACReport from the fields and comment types the user picked.
 * LoadReportSettingsAsync must run first, because it restores ReportOptions and fills
 * fieldSettings and commentSettings. The list positions of those settings are the integer ids
 * offered by GetOptionsDescriptors and returned in ChinaCAACGeneratorOptions. GenerateAsync marks
 * settings selected by index, derives the columns, and computes prior totals and filtered rows on
 * worker threads before rendering. StoreReportSettingsAsync saves the same selections as per-entry
 * booleans under the keys that loading reads back.
 */
using CommonLibrary;
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.Extensions;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
	public class ChinaCAACReportGenerator : ReportGenerator
	{
		/// <summary>
		/// A field's position in this list is the index that SelectedFields refers to.
		/// </summary>
		protected List<DisplayFieldConfiguration> fieldSettings { get; set; }
		/// <summary>
		/// FieldName holds the comment type id and FieldType holds the type name; positions match
		/// SelectedComments indexes.
		/// </summary>
		protected List<DisplayFieldConfiguration> commentSettings { get; set; }

		public ChinaCAACReportGenerator() : base()
		{
			fieldSettings = new List<DisplayFieldConfiguration>();
			commentSettings = new List<DisplayFieldConfiguration>();
		}

		public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
		{
			// Selection must be applied before GetColumns, which filters on Selected. An index
			// missing from the set deselects its entry, so an empty set yields no columns.
			ChinaCAACGeneratorOptions chinaCAACGeneratorOptions = (ChinaCAACGeneratorOptions)generatorOptions;
			// update field settings
			for (int i = 0; i < fieldSettings.Count; i++)
			{
				fieldSettings[i].Selected = chinaCAACGeneratorOptions.SelectedFields.Contains(i);
			}
			// update comment settings
			for (int i = 0; i < commentSettings.Count; i++)
			{
				commentSettings[i].Selected = chinaCAACGeneratorOptions.SelectedComments.Contains(i);
			}
			IEnumerable<FieldConfiguration> columns = GetColumns();
			object[] priorTotals = await GetPriorTotalsAsync(columns);
			IEnumerable<LogbookRowConfiguration> rows = await GetRowsAsync(columns);
			ChinaCAACReportData data = new ChinaCAACReportData
			{
				ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
				Columns = columns,
				Rows = rows,
				PriorTotals = priorTotals,
			};

			// These format settings are overwritten from the global Setting values on every run,
			// whatever the loaded options held.
			ChinaCAACReportOptions options = (ChinaCAACReportOptions)ReportOptions;
			if (options.DisplayFlightSignature)
			{
				data.SignaturesContainer = GetSignaturesContainer();
			}
			options.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
			options.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
			options.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
			options.UtcFormat = Setting.UTCFORMAT;
			options.MinuteGranularity = Setting.MINUTEGRANULARITY;
			
			ChinaCAACReport report = new ChinaCAACReport(options, data);
			return await report.RenderAsync(generatorOptions.ReportPath);
		}

		// Get the fields selected by the user.
		private IEnumerable<FieldConfiguration> GetColumns()
		{
			// Keeps the report's own field order and matches settings by name without regard to
			// case. A report field with no matching setting is left out, and ToArray stops the
			// match from re-running on each enumeration.
			IEnumerable<FieldConfiguration> selectedFields = ChinaCAACReport.GetReportFields()
				.Where(c => fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false);
			return selectedFields.ToArray();
		}

		private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
		{
			List<string> requiredFields = columns.Select(c => c.FieldName.ToUpperInvariant()).ToList();

			// Comment types are passed by their upper-cased FieldName, which loading fills with
			// the type id.
			IEnumerable<string> selectedCommentTypes = commentSettings.Where(f => f.Selected).Select(f => f.FieldName.ToUpperInvariant());
			ChinaCAACReportOptions options = (ChinaCAACReportOptions)ReportOptions;

			List<string> availableInputFieldNames = GetAvailableInputFieldNames();
			ProviderConfiguration providerConfiguration = new ProviderConfiguration(
				requiredFields,
				availableInputFieldNames,
				selectedCommentTypes,
				options.ShowCommentTypeLabel,
				Setting.UTCFORMAT,
				Setting.MINUTEGRANULARITY,
				Setting.TIMETYPEHIDELOGVIEW,
				Setting.FLIGHTTIME_FORMAT);
			ILogbookValueProvider logbookValueProvider = new LogbookValueProvider();
			return new ReportValueProvider(providerConfiguration, logbookValueProvider);
		}

		private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
		{
			return await Task.Run(() =>
			{
				ReportValueProvider reportValueProvider = GetReportValueProvider(columns);
				// Rows follow the logbook's current global filter at generation time.
				FilterEvaluator filterEvaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
				CSGenericRecordList gridSource = filterEvaluator.GetDataTable(reportValueProvider.RequiredFields);
				List<LogbookRowConfiguration> result = new List<LogbookRowConfiguration>();

				foreach (CSGenericRecord record in gridSource)
				{
					LogbookRowConfiguration rowConfiguration = new LogbookRowConfiguration();

					// Values are added in column order, so Values[k] lines up with the k-th
					// column; three columns give three values per row.
					foreach (var column in columns)
					{
						Dictionary<string, object> recordDictionary = record.ToDictionary(k => k.Key, v => v.Value);
						object value = reportValueProvider.GetValue(recordDictionary, column.FieldName);
						rowConfiguration.Values.Add(value);
					}

					// FlightId is set only when the record carries XID; otherwise it keeps its
					// default.
					if (record.ContainsKey("XID"))
					{
						rowConfiguration.FlightId = Convert.ToInt32(record["XID"]);
					}
					result.Add(rowConfiguration);
				}
				return result;
			});
		}

		private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
		{
			switch (((ChinaCAACReportOptions)ReportOptions).TotalsCalculation)
			{
				// Both modes aggregate over records matched by the "PL" record-type node rather
				// than over the current filter.
				case TotalsCalculation.Default:
				case TotalsCalculation.IncludeAllPreviousFlights:
					return await Task.Run(() =>
					{
						ReportValueProvider reportValueProvider = GetReportValueProvider(columns);

						var filterEvaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
						var gridSource = filterEvaluator.GetDataTable(reportValueProvider.RequiredFields);
						return AggregatePriorTotals(reportValueProvider, gridSource.Select(record => record.ToDictionary(x => x.Key, x => x.Value)), columns);
					});
				default:
					// Other modes give one null per column, so four columns yield four nulls, and
					// null columns yield an empty array.
					return new object[columns?.Count() ?? 0];
			}
		}

		// list of options that are available for user input on the report form
		public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
		{
			List<OptionDescriptor> descriptors = new List<OptionDescriptor>();

			MultiSelectOptionDescriptor fieldsSelectorDescriptor = new MultiSelectOptionDescriptor
			{
				Name = "Fields",
				Title = "Select fields to display",
				Category = ReportOptionCategory.Generator,
				Variants = fieldSettings.Select((f, i) => Tuple.Create(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f))),
			};
			descriptors.Add(fieldsSelectorDescriptor);

			MultiSelectOptionDescriptor commentsSelectorDescriptor = new MultiSelectOptionDescriptor
			{
				Name = "CommentTypes",
				Title = "Comment types settings",
				Category = ReportOptionCategory.Generator,
				Variants = commentSettings.Select((f, i) => Tuple.Create(i, f.FormattedName, IsFieldChecked(commentSettings, f))),
			};
			descriptors.Add(commentsSelectorDescriptor);

			var descriptorList = ((ChinaCAACReportOptions)ReportOptions).GetDescriptors().ToList();
			// Inserting at zero places the Fields and CommentTypes selectors ahead of the options'
			// own descriptors.
			descriptorList.InsertRange(0, descriptors);
			return descriptorList;
		}

		// load user settings
		public override async Task LoadReportSettingsAsync()
		{
			await Task.Run(() =>
			{
				string settingsString = ReportSetting.GetReportSettingLongString("ChinaCAACReportOptions", string.Empty);
				if (string.IsNullOrWhiteSpace(settingsString))
				{
					ReportOptions = new ChinaCAACReportOptions();
				}
				else
				{
					ReportOptions = settingsString.ToReportOptions<ChinaCAACReportOptions>();
				}

				IEnumerable<FieldConfiguration> reportFields = ChinaCAACReport.GetReportFields();
				foreach (var field in reportFields)
				{
					// A field with no stored flag defaults to selected.
					fieldSettings.Add(new DisplayFieldConfiguration(field.FieldType, field.FieldName, field.Section, field.Caption, ReportSetting.GetBoolean($"ChinaCAACReport{field.FieldName}", true)));
				}
				// Entries are appended without clearing, so DistinctBy drops repeated names and
				// keeps the first; on a repeat load the earlier entries remain.
				fieldSettings = fieldSettings.DistinctBy(x => x.FieldName).ToList();

				// Unlike fields, comment settings are rebuilt from scratch on each load.
				commentSettings.Clear();
				foreach (EtcText.EtcTextType commentType in EtcText.UserEditableTypeList)
				{
					// The flag key uses the type name, the same value StoreReportSettingsAsync
					// reads from FieldType.
					commentSettings.Add(new DisplayFieldConfiguration(commentType.TypeName, commentType.TypeId.ToString(), string.Empty, commentType.TypeName, ReportSetting.GetBoolean($"ChinaCAACReport{commentType.TypeName}", true)));
				}
				PopulateImages();
			});
		}

		// save user settings
		public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
		{
			await Task.Run(() =>
			{
				// save options
				ReportSetting.SetReportSettingLongString("ChinaCAACReportOptions", ReportOptions.ToJson());
				ChinaCAACGeneratorOptions chinaCAACGeneratorOptions = (ChinaCAACGeneratorOptions)generatorOptions;

				for (int i = 0; i < fieldSettings.Count; i++)
				{
					// The passed indexes are saved rather than the Selected flags, so this does
					// not depend on GenerateAsync having run.
					ReportSetting.SetBoolean($"ChinaCAACReport{fieldSettings[i].FieldName}", chinaCAACGeneratorOptions.SelectedFields.Contains(i));
				}
				for (int i = 0; i < commentSettings.Count; i++)
				{
					ReportSetting.SetBoolean($"ChinaCAACReport{commentSettings[i].FieldType}", chinaCAACGeneratorOptions.SelectedComments.Contains(i));
				}
			});
		}

		public override ReportOptions UpdateReportOptionsFromJson(string json)
		{
			// FromJson receives the current options along with the JSON; images are then
			// repopulated.
			ReportOptions = ChinaCAACReportOptions.FromJson(json, (ChinaCAACReportOptions)ReportOptions);
			PopulateImages();
			return (ChinaCAACReportOptions)ReportOptions;
		}
	}
}
