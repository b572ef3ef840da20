/*
 * Builds a logbook report by marking field and comment settings as selected, resolving columns
 * through derived classes, loading rows and prior totals on background tasks, and rendering them
 * with options filled from user preferences. GetOptionsDescriptors hands out positions in the two
 * settings lists, and GenerateAsync reads those positions back from the options to set each
 * Selected flag. The column helper filters on those flags, so the flags must be set before
 * GetColumns runs. Row loading and totals loading each build their own value provider from the
 * same column list, so row values and totals line up with the columns.
 */
using ReportEngine;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Logbook;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
	public abstract class CalvotixInspiredReportGenerator : ReportGenerator
	{
		protected abstract IEnumerable<FieldConfiguration> GetColumns();

		protected abstract IEnumerable<string> GetCustomFieldNames();

		protected List<DisplayFieldConfiguration> fieldSettings { get; set; }

		protected List<DisplayFieldConfiguration> commentSettings { get; set; }

		public CalvotixInspiredReportGenerator()
		{
			fieldSettings = new List<DisplayFieldConfiguration>();
			commentSettings = new List<DisplayFieldConfiguration>();
		}

		public override async Task<string> GenerateAsync(GeneratorOptions generatorOptions)
		{
			CalvotixInspiredPilotGeneratorOptions calvotixPilotOptions = (CalvotixInspiredPilotGeneratorOptions)generatorOptions;
			// Selection is by position: setting i is selected only if its index is in the set, and
			// every setting not in the set is cleared, so a previous run's choices do not carry
			// over.
			for (int i = 0; i < fieldSettings.Count; i++)
			{
				fieldSettings[i].Selected = calvotixPilotOptions.SelectedFields.Contains(i);
			}
			for (int i = 0; i < commentSettings.Count; i++)
			{
				commentSettings[i].Selected = calvotixPilotOptions.SelectedComments.Contains(i);
			}
			// Must follow the two loops, because the column helper keeps only fields whose setting
			// is marked Selected.
			IEnumerable<FieldConfiguration> columns = GetColumns();
			object[] priorTotals = await GetPriorTotalsAsync(columns);
			IEnumerable<LogbookRowConfiguration> rows = await GetRowsAsync(columns);
			CalvotixInspiredPilotReportData reportData = new CalvotixInspiredPilotReportData
			{
				ContactInfo = ReportConfiguration.GetRegistrationInfoBlock(),
				Columns = columns,
				Rows = rows,
				PriorTotals = priorTotals
			};
			CalvotixInspiredReportOptions options = (CalvotixInspiredReportOptions)ReportOptions;
			if (options.DisplayFlightSignature)
			{
				reportData.SignaturesContainer = GetSignaturesContainer();
			}
			// These preference values are written into the shared options object on every call,
			// overwriting whatever it held.
			options.FlightTimeFormat = Setting.FLIGHTTIME_FORMAT;
			options.FlightDistanceUnits = Setting.FLIGHTDISTANCEUNITS;
			options.HideTimeType = Setting.TIMETYPEHIDELOGVIEW;
			options.UtcFormat = Setting.UTCFORMAT;
			options.MinuteGranularity = Setting.MINUTEGRANULARITY;
			// For example, a month-first preference gives "MM/dd" and any other gives "dd/MM".
			options.DateFormat = (Setting.PrefersMonthFirstDateFormat ? "MM/dd" : "dd/MM");
			return await new CalvotixInspiredReport(options, reportData).RenderAsync(generatorOptions.ReportPath);
		}

		protected IEnumerable<FieldConfiguration> GetColumns(FieldConfiguration[] fields, string[] customFieldCaptions, string[] customFieldNames)
		{
			// Keeps a field only if a setting with the same name, compared case-insensitively,
			// exists and is selected; fields with no matching setting are dropped.
			fields = fields.Where(delegate(FieldConfiguration c)
			{
				DisplayFieldConfiguration displayFieldConfiguration = fieldSettings.FirstOrDefault((DisplayFieldConfiguration s) => s.FieldName.ToUpperInvariant() == c.FieldName.ToUpperInvariant());
				return displayFieldConfiguration != null && displayFieldConfiguration.Selected;
			}).ToArray();
			CalvotixInspiredReportOptions reportOptions = (CalvotixInspiredReportOptions)ReportOptions;
			foreach (FieldConfiguration field in fields)
			{
				if (field.Caption.StartsWith("HEADER"))
				{
					// A caption such as "HEADER3" becomes index 2, and the caption becomes
					// customFieldCaptions[2], or "Header 3" if that entry is empty. A non-numeric
					// suffix makes Convert throw, and an index past the array ends throws too.
					int customFieldsNumber = Convert.ToInt32(field.Caption.Replace("HEADER", string.Empty)) - 1;
					field.Caption = (string.IsNullOrEmpty(customFieldCaptions[customFieldsNumber]) ? $"Header {customFieldsNumber + 1}" : customFieldCaptions[customFieldsNumber]);
					string customFieldName = customFieldNames[customFieldsNumber];
					// With a blank custom name, the field keeps its placeholder name and type, but
					// its caption has already been replaced.
					if (string.IsNullOrWhiteSpace(customFieldName))
					{
						continue;
					}
					// Solid background styling is carried over to the new name, and the
					// placeholder name stays in the list as well.
					if (reportOptions.SolidBackgroundFieldNames.Contains(field.FieldName))
					{
						reportOptions.SolidBackgroundFieldNames.Add(customFieldName);
					}
					field.FieldName = customFieldName;
					string fieldType = string.Empty;
					// The type comes from the logbook configuration first, falls back to Setting,
					// and if both are blank the field keeps its existing type.
					FlightFieldConfiguration customField = LogbookConfiguration.Instance[customFieldName];
					if (customField != null)
					{
						fieldType = customField.TypeName;
					}
					if (string.IsNullOrWhiteSpace(fieldType))
					{
						fieldType = Setting.GetFieldType(customFieldName);
					}
					if (string.IsNullOrWhiteSpace(fieldType))
					{
						continue;
					}
					field.FieldType = fieldType;
				}
				// Reached only by fields that were not skipped by a continue above.
				if (field.FieldName == "DURATION")
				{
					field.Caption = reportOptions.DurationCaption;
				}
			}
			return fields;
		}

		private ReportValueProvider GetReportValueProvider(IEnumerable<FieldConfiguration> columns)
		{
			// Column names are upper-cased, and only selected comment types are passed on as
			// custom fields.
			IEnumerable<string> requestedFields = from c in columns
				select c.FieldName.ToUpperInvariant();
			IEnumerable<string> customFields = from f in commentSettings
				where f.Selected
				select f.FieldName.ToUpperInvariant();
			CalvotixInspiredReportOptions reportOptions = (CalvotixInspiredReportOptions)ReportOptions;
			IEnumerable<string> pilotCustomFieldNames = GetCustomFieldNames();
			List<string> inputFieldNames = base.GetAvailableInputFieldNames(pilotCustomFieldNames);
			ProviderConfiguration providerConfiguration = new ProviderConfiguration(requestedFields, inputFieldNames, customFields, reportOptions.ShowCommentTypeLabel, Setting.UTCFORMAT, Setting.MINUTEGRANULARITY, Setting.TIMETYPEHIDELOGVIEW, Setting.FLIGHTTIME_FORMAT, reportOptions.DurationSource, reportOptions.OverrideSourceForFAACAT, StartFinishTimeSource.None);
			LogbookValueProvider logbookProvider = new LogbookValueProvider();
			return new ReportValueProvider(providerConfiguration, logbookProvider);
		}

		private async Task<IEnumerable<LogbookRowConfiguration>> GetRowsAsync(IEnumerable<FieldConfiguration> columns)
		{
			return await Task.Run(delegate
			{
				ReportValueProvider rvProvider = GetReportValueProvider(columns);
				FilterEvaluator evaluator = new FilterEvaluator(LogbookFilter.Instance.FilterNode);
				// Rows come from the user's current logbook filter, reading only the fields the
				// provider needs.
				CSGenericRecordList flightRecords = evaluator.GetDataTable(rvProvider.RequiredFields, null, false);
				List<LogbookRowConfiguration> reportRows = new List<LogbookRowConfiguration>();
				foreach (CSGenericRecord record in flightRecords)
				{
					LogbookRowConfiguration row = new LogbookRowConfiguration();
					foreach (FieldConfiguration column in columns)
					{
						// Each value is appended in column order, so row.Values[i] belongs to the
						// i-th column.
						Dictionary<string, object> data = record.ToDictionary((KeyValuePair<string, object> k) => k.Key, (KeyValuePair<string, object> v) => v.Value);
						object value = rvProvider.GetValue(data, column.FieldName);
						((List<object>)row.Values).Add(value);
					}
					// FlightId is set only when the record carries an XID; otherwise it keeps its
					// default.
					if (record.ContainsKey("XID"))
					{
						row.FlightId = Convert.ToInt32(record["XID"]);
					}
					reportRows.Add(row);
				}
				return reportRows;
			});
		}

		private async Task<object[]> GetPriorTotalsAsync(IEnumerable<FieldConfiguration> columns)
		{
			// Prior totals are computed only for these two modes and use a fixed record-type
			// filter instead of the logbook filter.
			if (((CalvotixInspiredReportOptions)ReportOptions).TotalsCalculation == TotalsCalculation.Default || ((CalvotixInspiredReportOptions)ReportOptions).TotalsCalculation == TotalsCalculation.IncludeAllPreviousFlights)
			{
				return await Task.Run(delegate
				{
					ReportValueProvider rvProvider = GetReportValueProvider(columns);
					FilterEvaluator evaluator = new FilterEvaluator(new FlightRecordTypeNode("PL"));
					CSGenericRecordList flightRecords = evaluator.GetDataTable(rvProvider.RequiredFields, null, false);
					return AggregatePriorTotals(rvProvider, from record in flightRecords
						select record.ToDictionary((KeyValuePair<string, object> x) => x.Key, (KeyValuePair<string, object> x) => x.Value), columns);
				});
			}
			// In any other mode, the result is an array of nulls with one slot per column, or an
			// empty array if columns is null.
			return new object[columns?.Count() ?? 0];
		}

		public override IEnumerable<OptionDescriptor> GetOptionsDescriptors()
		{
			List<OptionDescriptor> descriptors = new List<OptionDescriptor>();
			// Each variant is a tuple of the setting's index, its display name and its checked
			// state, and GenerateAsync reads that index back.
			MultiSelectOptionDescriptor fieldDescriptor = new MultiSelectOptionDescriptor
			{
				Name = "Fields",
				Title = "Select fields to display",
				Category = ReportOptionCategory.Generator,
				Variants = fieldSettings.Select((DisplayFieldConfiguration f, int i) => Tuple.Create(i, f.FormattedNameLong, IsFieldChecked(fieldSettings, f)))
			};
			descriptors.Add(fieldDescriptor);
			MultiSelectOptionDescriptor commentDescriptor = new MultiSelectOptionDescriptor
			{
				Name = "CommentTypes",
				Title = "Comment types settings",
				Category = ReportOptionCategory.Generator,
				Variants = commentSettings.Select((DisplayFieldConfiguration f, int i) => Tuple.Create(i, f.FormattedName, IsFieldChecked(commentSettings, f)))
			};
			descriptors.Add(commentDescriptor);
			return descriptors;
		}
    }
}
