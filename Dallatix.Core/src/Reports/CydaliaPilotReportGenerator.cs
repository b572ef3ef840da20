/*
 * Builds a pilot logbook report from settings loaded into two selection lists: one for report
 * fields and one for comment types. GenerateAsync applies the caller's selected indices to those
 * lists and derives the visible columns from them. It then fetches rows under the current logbook
 * filter and prior totals over "PL" records, copies several global display settings into the
 * options, and renders to the given path. Selections are matched by list position, so
 * LoadReportSettingsAsync must fill both lists before GenerateAsync or StoreReportSettingsAsync
 * read indices into them.
 */
namespace Dallatix.Core.Reports
{
	using global::ReportEngine;
	using Dallatix.Core.DataModels;
	using Dallatix.Core.DataModels.Auxiliary;
	using Dallatix.Core.Extensions;
	using Dallatix.Core.LogFilter;
	using Dallatix.Core.Logbook;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using Vici.CoolStorage;

	// ReSharper disable once InconsistentNaming
	public class CydaliaPilotReportGenerator : ReportGenerator
	{
		/// <summary>
		/// One entry per distinct report field name, in the order GetReportFields yields them; an
		/// entry's index is what SelectedFields refers to.
		/// </summary>
		List<DisplayFieldConfiguration> fieldSettings { get; set; }

		/// <summary>
		/// One entry per user-editable comment type; FieldName holds the type id as text and
		/// FieldType holds the type name.
		/// </summary>
		List<DisplayFieldConfiguration> commentSettings { get; set; }

		/// <summary>
		/// Both lists start empty, so selections have no effect until LoadReportSettingsAsync fills
		/// them.
		/// </summary>
		public CydaliaPilotReportGenerator()
		{
			this.fieldSettings = new List<DisplayFieldConfiguration>();
			this.commentSettings = new List<DisplayFieldConfiguration>();
			this.ReportOptions = new CydaliaPilotReportOptions();
		}

		/// <summary>
		/// The options are cast to the Cydalia subtype, so any other GeneratorOptions type throws
		/// InvalidCastException.
		/// </summary>
		public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
		{
			CydaliaPilotReportGeneratorOptions cydaliaPilotReportGeneratorOptions = (CydaliaPilotReportGeneratorOptions)generatorOptions;

			// Selection is by position. For example, SelectedFields {0, 2} marks entries 0 and 2
			// selected and clears every other entry, including ones selected by an earlier call.
			for (int i = 0; i < this.fieldSettings.Count; i++)
			{
				this.fieldSettings[i].Selected = cydaliaPilotReportGeneratorOptions.SelectedFields.Contains(i);
			}

			for (int i = 0; i < this.commentSettings.Count; i++)
			{
				this.commentSettings[i].Selected = cydaliaPilotReportGeneratorOptions.SelectedComments.Contains(i);
			}

			// This must come after the flags are set, because GetColumns filters on Selected.
			IEnumerable<FieldConfiguration> columns = this.GetColumns();

			// Prior totals are computed against the same column sequence as the rows.
			object[] priorTotals = await this.GetPriorTotalsAsync(columns);

			var rows = await this.GetRowsAsync(columns);

			CydaliaPilotReportData data = new CydaliaPilotReportData
			{
				ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
				Columns = columns,
				Rows = rows,
				PriorTotals = priorTotals,
			};

			// The global settings below are written onto the generator's own options object, so a
			// later StoreReportSettingsAsync serializes them too.
			var reportOptions = (CydaliaPilotReportOptions)this.ReportOptions;

			if (reportOptions.DisplayFlightSignature)
			{
				data.SignaturesContainer = this.GetSignaturesContainer();
			}

			reportOptions.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
			reportOptions.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
			reportOptions.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
			reportOptions.UtcFormat = Setting.UTCFORMAT;
			reportOptions.MinuteGranularity = Setting.MINUTEGRANULARITY;

			CydaliaPilotReport report = new CydaliaPilotReport(reportOptions, data);
			string text = await report.RenderAsync(generatorOptions.ReportPath);
			return text;
		}

		public IEnumerable<FieldConfiguration> GetColumns()
		{
			IEnumerable<FieldConfiguration> columns = CydaliaPilotReport.GetReportFields();
			// Names are matched case-insensitively. A report field with no matching setting is
			// dropped, because the null from FirstOrDefault becomes false.
			columns = columns.Where(c => this.fieldSettings.FirstOrDefault(s => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant())?.Selected ?? false);

			CydaliaPilotReportOptions options = (CydaliaPilotReportOptions)this.ReportOptions;

			foreach (FieldConfiguration column in columns)
			{
				// Captions from the options replace the report's own captions for the start and
				// finish times; this name comparison is case-sensitive.
				if (column.FieldName == "DEPARTURETIME")
				{
					column.Caption = options.StartTimeCaption;
				}

				if (column.FieldName == "ARRIVALTIME")
				{
					column.Caption = options.FinishTimeCaption;
				}
			}

			return columns;
		}

		private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
		{
			// Both field names and comment names are upper-cased before reaching the provider;
			// comment names here are type ids as text.
			IEnumerable<string> displayFields = this.fieldSettings
				.Where(f => f.Selected)
				.Select(f => f.FieldName.ToUpperInvariant());

			IEnumerable<string> commentFields = this.commentSettings
				.Where(f => f.Selected)
				.Select(f => f.FieldName.ToUpperInvariant());

			// "XID" is added so records carry the flight id that GetRowsAsync copies into
			// FlightId.
			List<string> tables = LogbookConfiguration.Instance.FlightFieldConfigurationList.Select(f => f.FieldName).ToList();
			tables.Add("XID");

			var options = (CydaliaPilotReportOptions)this.ReportOptions;

			ProviderConfiguration configuration =
				new ProviderConfiguration(
					displayFields,
					tables,
					commentFields,
					options.ShowCommentTypeLabel,
					Setting.UTCFORMAT,
					Setting.MINUTEGRANULARITY,
					Setting.TIMETYPEHIDELOGVIEW,
					Setting.FLIGHTTIME_FORMAT,
					DurationSource.FlightTime,
					false,
					options.StartFinishTimeSource);

			LogbookValueProvider logbookValueProvider = new LogbookValueProvider();
			var valueProvider = new ReportValueProvider(configuration, logbookValueProvider);
			return valueProvider;
		}

		private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
		{
			return await Task.Run(() =>
			{
				var valueProvider = this.GetReportValueProvider(columns);

				// Rows come from the current logbook filter and request only the fields the
				// provider says it needs.
				FilterEvaluator evaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
				var result = evaluator.GetDataTable(valueProvider.RequiredFields, null, false);

				List<LogbookRowConfiguration> rows = new List<LogbookRowConfiguration>();
				foreach (CSGenericRecord record in result)
				{
					LogbookRowConfiguration row = new LogbookRowConfiguration();
					foreach (FieldConfiguration column in columns)
					{
						// One value is appended per column, so row.Values lines up with the column
						// order; the record dictionary is rebuilt for each column.
						Dictionary<string, object> recordDictionary = record.ToDictionary(k => k.Key, v => v.Value);
						object value = valueProvider.GetValue(recordDictionary, column.FieldName);
						row.Values.Add(value);
					}

					// FlightId is set only when the record has an XID key; otherwise it keeps its
					// default.
					if (record.ContainsKey("XID"))
					{
						row.FlightId = System.Convert.ToInt32(record["XID"]);
					}

					rows.Add(row);
				}

				return rows;
			});
		}

		/// <summary>
		/// For Default and IncludeAllPreviousFlights, the totals are summed from records of flight type "PL".
		/// Any other mode returns one null per column, or an empty array when columns is null.
		/// </summary>
		private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
		{
			switch (((CydaliaPilotReportOptions)this.ReportOptions).TotalsCalculation)
			{
				case TotalsCalculation.Default:
				case TotalsCalculation.IncludeAllPreviousFlights:
					return await Task.Run(() =>
					{
						ReportValueProvider reportValueProvider = this.GetReportValueProvider(columns);
						// Totals ignore the logbook filter and use only records of flight type
						// "PL".
						FilterEvaluator evaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
						var result = evaluator.GetDataTable(reportValueProvider.RequiredFields, null, false);
						var aggregatePriorTotals = this.AggregatePriorTotals(reportValueProvider, result.Select(record => record.ToDictionary(x => x.Key, x => x.Value)), columns);
						return aggregatePriorTotals;
					});
			}

			// With five columns this returns five nulls; a null columns argument gives an empty
			// array.
			int columnCount = columns?.Count() ?? 0;
			return new object[columnCount];
		}

		public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
		{
			List<OptionDescriptor> optionDescriptors = new List<OptionDescriptor>();

			// Each variant pairs an entry's index with its display name, and that index is the
			// value later returned in SelectedFields.
			MultiSelectOptionDescriptor fieldsOption = new MultiSelectOptionDescriptor
			{
				Name = "Fields",
				Title = "Select fields to display",
				Category = ReportOptionCategory.Generator,
				Variants = this.fieldSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedNameLong, IsFieldChecked(this.fieldSettings, f)))
			};

			optionDescriptors.Add(fieldsOption);

			MultiSelectOptionDescriptor commentsOption = new MultiSelectOptionDescriptor
			{
				Name = "CommentTypes",
				Title = "Comment types settings",
				Category = ReportOptionCategory.Generator,
				Variants = this.commentSettings.Select((f, i) => new Tuple<int, string, bool>(i, f.FormattedName, IsFieldChecked(this.commentSettings, f)))
			};

			optionDescriptors.Add(commentsOption);

			var options = ((CydaliaPilotReportOptions)this.ReportOptions).GetDescriptors().ToList();
			// The two multi-select descriptors come first, ahead of the options' own descriptors.
			options.InsertRange(0, optionDescriptors);

			return options;
		}

		public override async Task LoadReportSettingsAsync()
		{
			await Task.Run(() =>
			{
				// A missing or whitespace-only stored string falls back to default options.
				string reportOptionsJson = ReportSetting.GetReportSettingLongString(nameof(CydaliaPilotReportOptions), string.Empty, false);
				if (string.IsNullOrWhiteSpace(reportOptionsJson))
				{
					this.ReportOptions = new CydaliaPilotReportOptions();
				}
				else
				{
					this.ReportOptions = reportOptionsJson.ToReportOptions<CydaliaPilotReportOptions>();
				}

				IEnumerable<FieldConfiguration> fields = CydaliaPilotReport.GetReportFields();
				foreach (FieldConfiguration field in fields)
				{
					// A field with no stored boolean defaults to selected; the key is the report
					// class name followed by the field name.
					this.fieldSettings.Add(
						new DisplayFieldConfiguration(
							field.FieldType,
							field.FieldName,
							field.Section,
							field.Caption,
							ReportSetting.GetBoolean($"{nameof(CydaliaPilotReport)}{field.FieldName}", true)));
				}

				// This list is not cleared first, so on a repeated load DistinctBy keeps the entry
				// added by the earlier load for each name.
				this.fieldSettings = this.fieldSettings.DistinctBy(x => x.FieldName).ToList();

				// The comment list, unlike the field list, is rebuilt from scratch on each load.
				this.commentSettings.Clear();
				foreach (EtcText.EtcTextType etcType in EtcText.UserEditableTypeList)
				{
					this.commentSettings.Add(
						new DisplayFieldConfiguration(
							etcType.TypeName,
							etcType.TypeId.ToString(),
							string.Empty,
							etcType.TypeName,
							ReportSetting.GetBoolean($"{nameof(CydaliaPilotReport)}{etcType.TypeName}", true)));
				}

				this.PopulateImages();
			});
		}

		public override async Task StoreReportSettingsAsync(GeneratorOptions generatorOptions)
		{
			await Task.Run(() =>
			{
				// The options JSON is stored under the same key that LoadReportSettingsAsync
				// reads.
				ReportSetting.SetReportSettingLongString(nameof(CydaliaPilotReportOptions), this.ReportOptions.ToJson());
				CydaliaPilotReportGeneratorOptions cydaliaPilotReportGeneratorOptions = (CydaliaPilotReportGeneratorOptions)generatorOptions;
				for (int i = 0; i < this.fieldSettings.Count; i++)
				{
					ReportSetting.SetBoolean($"{nameof(CydaliaPilotReport)}{this.fieldSettings[i].FieldName}", cydaliaPilotReportGeneratorOptions.SelectedFields.Contains(i));
				}

				for (int i = 0; i < this.commentSettings.Count; i++)
				{
					// For comment entries FieldType is the type name, which gives the same key
					// that LoadReportSettingsAsync reads.
					ReportSetting.SetBoolean($"{nameof(CydaliaPilotReport)}{this.commentSettings[i].FieldType}", cydaliaPilotReportGeneratorOptions.SelectedComments.Contains(i));
				}
			});
		}

		public override ReportOptions UpdateReportOptionsFromJson(string json)
		{
			this.ReportOptions = CydaliaPilotReportOptions.FromJson(json, (CydaliaPilotReportOptions)this.ReportOptions);
			// Images are repopulated here, as they are at the end of loading.
			this.PopulateImages();

			return (CydaliaPilotReportOptions)this.ReportOptions;
		}
	}
}
