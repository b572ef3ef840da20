/*
 * Turns a slash-separated graph variant string and a log filter into a ResultMatrix of summed
 * values for charting. GetResult upper-cases and splits the variant, checks each segment against
 * fixed lists, and hands off to one of four builders: several fields by date range, several fields
 * over all dates, one field by attribute and date range, or one field by attribute over all dates.
 * Each builder chooses display field configurations, builds date-range matchers (and attribute
 * matchers where needed), reads filtered log rows through ResultMatrix.GetDataTable, and adds each
 * matched row's numeric value into the cell for its column and row. An unrecognised or incomplete
 * variant, or a builder with nothing to plot, yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vici.CoolStorage;

namespace Dallatix.Core.Graphs
{
	/// <summary>
	/// Stateless set of static helpers; every call re-reads display field configurations and log
	/// data, so no state is shared between calls.
	/// </summary>
	class GraphCalculator
	{
		/// <returns>ResultMatrix, or NULL if there's an error</returns>
		public static LogMatchers.ResultMatrix GetResult(LogFilter.FilterNode pFilter, string pGraphVariant)
		{
			LogMatchers.ResultMatrix retval = null;

			// Upper-casing the whole string first makes every later comparison case-insensitive.
			// Empty segments are dropped, so " flighttime // yearly_bar " becomes ["FLIGHTTIME",
			// "YEARLY_BAR"]. A null or blank variant gives an empty array and a null result.
			var graphVariantSplit = (pGraphVariant ?? string.Empty).Trim().ToUpperInvariant().Split('/').Select(x => x.Trim()).Where(x => x != string.Empty).ToArray();
			if (graphVariantSplit.Length > 0)
			{
				string topLevelVariant = string.Empty;
				string dateAndGraphTypeVariant = string.Empty;
				string fieldName = string.Empty;
				// Totals groups take no FIELDNAME segment; their columns are a whole family of
				// fields chosen in Get_DATES_FIELDS.
				if (new[] { "FLIGHTTIME", "TOLDG", "MISCPOSINTEGER", "MONEY" }.Contains(graphVariantSplit[0]))
				{
					topLevelVariant = graphVariantSplit[0];
					// PIE is absent from this list, so "FLIGHTTIME/PIE" yields null; totals groups
					// can only be charted over time.
					if (graphVariantSplit.Length > 1 && new[] { "YEARLY_LINE", "YEARLY_AREA", "YEARLY_BAR", "YEARLY_STACKINGBAR", "YEARLY_LINE_CUMULATIVE", "YEARLY_AREA_CUMULATIVE", "YEARLY_BAR_CUMULATIVE", "YEARLY_STACKINGBAR_CUMULATIVE", "MONTHLY_LINE", "MONTHLY_AREA", "MONTHLY_BAR", "MONTHLY_STACKINGBAR", "MONTHLY_LINE_CUMULATIVE", "MONTHLY_AREA_CUMULATIVE", "MONTHLY_BAR_CUMULATIVE", "MONTHLY_STACKINGBAR_CUMULATIVE" }.Contains(graphVariantSplit[1]))
					{
						dateAndGraphTypeVariant = graphVariantSplit[1];
						retval = Get_DATES_FIELDS(pFilter, topLevelVariant, dateAndGraphTypeVariant);
					}
				}
				else if (new[] { "MANUFACTURER", "AIRCRAFTTYPE", "AIRCRAFT", "AIRLINE", "AIRCRAFTAIRLINE", "HANDLINGROLE", "CHARACTERISTICS" }.Contains(graphVariantSplit[0])
					|| graphVariantSplit[0].StartsWith("FIELDPERSON~")
					)
				{
					topLevelVariant = graphVariantSplit[0];
					if (graphVariantSplit.Length > 1 && new[] { "YEARLY_LINE", "YEARLY_AREA", "YEARLY_BAR", "YEARLY_STACKINGBAR", "YEARLY_LINE_CUMULATIVE", "YEARLY_AREA_CUMULATIVE", "YEARLY_BAR_CUMULATIVE", "YEARLY_STACKINGBAR_CUMULATIVE", "MONTHLY_LINE", "MONTHLY_AREA", "MONTHLY_BAR", "MONTHLY_STACKINGBAR", "MONTHLY_LINE_CUMULATIVE", "MONTHLY_AREA_CUMULATIVE", "MONTHLY_BAR_CUMULATIVE", "MONTHLY_STACKINGBAR_CUMULATIVE", "PIE" }.Contains(graphVariantSplit[1]))
					{
						dateAndGraphTypeVariant = graphVariantSplit[1];
						// The field to plot must be the third segment, as in
						// "AIRCRAFT/PIE/FIELDNAME=TOTALFLIGHTTIME"; without it the result stays
						// null.
						if (graphVariantSplit.Length > 2 && graphVariantSplit[2].StartsWith("FIELDNAME="))
						{
							var specifier = graphVariantSplit[2].Split('=');
							// Splitting on '=' means "FIELDNAME=A=B" gives three parts and is
							// rejected, while "FIELDNAME=" gives an empty name and is rejected
							// below.
							if (specifier.Length == 2)
							{
								fieldName = specifier[1].ToUpperInvariant().Trim();
								if (fieldName != string.Empty)
								{
									// PIE means a single all-dates row, so it goes to the builder
									// without date ranges; every other graph type needs yearly or
									// monthly rows.
									if (new[] { "PIE" }.Contains(dateAndGraphTypeVariant))
									{
										retval = Get_ATTRIBUTES_FIELD(pFilter, topLevelVariant, fieldName);
									}
									else
									{
										retval = Get_DATES_ATTRIBUTES_FIELD(pFilter, topLevelVariant, dateAndGraphTypeVariant, fieldName);
									}
								}
							}
						}
					}
				}
				else if (graphVariantSplit[0] == "APPROACHES")
				{
					// For APPROACHES the second segment, not the first, becomes the top-level
					// variant that Get_FIELDS and Get_DATES_FIELDS switch on.
					if (graphVariantSplit.Length > 1 && new[] { "APPROACHES_GENERAL", "APPROACHES_SPECIFIC" }.Contains(graphVariantSplit[1]))
					{
						topLevelVariant = graphVariantSplit[1];
						if (graphVariantSplit.Length > 2 && new[] { "YEARLY_LINE", "YEARLY_AREA", "YEARLY_BAR", "YEARLY_STACKINGBAR", "YEARLY_LINE_CUMULATIVE", "YEARLY_AREA_CUMULATIVE", "YEARLY_BAR_CUMULATIVE", "YEARLY_STACKINGBAR_CUMULATIVE", "MONTHLY_LINE", "MONTHLY_AREA", "MONTHLY_BAR", "MONTHLY_STACKINGBAR", "MONTHLY_LINE_CUMULATIVE", "MONTHLY_AREA_CUMULATIVE", "MONTHLY_BAR_CUMULATIVE", "MONTHLY_STACKINGBAR_CUMULATIVE", "PIE" }.Contains(graphVariantSplit[2]))
						{
							dateAndGraphTypeVariant = graphVariantSplit[2];
							// For example "APPROACHES/APPROACHES_SPECIFIC/PIE" reaches Get_FIELDS
							// with "APPROACHES_SPECIFIC", giving one row over all dates.
							if (new[] { "PIE" }.Contains(dateAndGraphTypeVariant))
							{
								retval = Get_FIELDS(pFilter, topLevelVariant);
							}
							else
							{
								retval = Get_DATES_FIELDS(pFilter, topLevelVariant, dateAndGraphTypeVariant);
							}
						}
					}
				}
			}

			return retval;
		}

		/// <returns>The display field configuration for pFieldName, or in the event that pFieldName is not found, TOTALFLIGHTTIME, or NULL if all else fails</returns>
		static Logbook.DisplayFieldConfiguration GetDisplayFieldConfigurationForFieldName(string pFieldName)
		{
			// The lookup is case-insensitive, so "totalflighttime" finds the TOTALFLIGHTTIME
			// configuration; DefaultIfEmpty(null).First() turns no match into null instead of
			// throwing.
			var retval = DataModels.Flight.GetAllTotalDisplayFieldConfigurations(null, false).Where(x => x.FieldName.Equals(pFieldName, StringComparison.InvariantCultureIgnoreCase)).DefaultIfEmpty(null).First();
			// The guard on the field name stops recursion: an unknown name recurses once with
			// TOTALFLIGHTTIME, and if that is also missing the second call returns null without
			// recursing again.
			if (retval == null && !pFieldName.Equals("TOTALFLIGHTTIME", StringComparison.InvariantCultureIgnoreCase))
			{
				retval = GetDisplayFieldConfigurationForFieldName("TOTALFLIGHTTIME");
			}
			return retval;
		}

		public static List<Logbook.DisplayFieldConfiguration> GetFlightTimeDisplayFieldConfigurations()
		{
			// Selects by field type, so every configured field of type FLIGHTTIME becomes a
			// column, in the order the configuration list returns them.
			return DataModels.Flight.GetAllTotalDisplayFieldConfigurations(null, false).Where(x => "FLIGHTTIME" == x.FieldType).ToList();
		}
		public static List<Logbook.DisplayFieldConfiguration> GetTakeoffsLandingsDisplayFieldConfigurations()
		{
			// Matching on FieldName uses the HashSet's default comparer, which is case-sensitive,
			// so names must be stored exactly in upper case to be picked up.
			var takeoffsLandingsFieldNames = new HashSet<string> { "DAYTAKEOFFS", "NIGHTTAKEOFFS", "ANYTAKEOFFS", "DAYLANDINGS", "NIGHTLANDINGS", "ANYLANDINGS" };
			return DataModels.Flight.GetAllTotalDisplayFieldConfigurations(null, false).Where(x => takeoffsLandingsFieldNames.Contains(x.FieldName)).ToList();
		}
		public static List<Logbook.DisplayFieldConfiguration> GetApproachesGeneralDisplayFieldConfigurations()
		{
			HashSet<string> approachesFieldNames = new HashSet<string> { "NUMINSTRUMENTAPPROACHES", "NUMPINSTRUMENTAPPROACHES", "NUMNPINSTRUMENTAPPROACHES", "NUMVISUALAPPROACHES" };
			// Only fields already in the configuration list are taken first; the loop below
			// supplies the rest.
			var result = DataModels.Flight.GetAllTotalDisplayFieldConfigurations(null, false).Where(x => approachesFieldNames.Contains(x.FieldName)).ToList();
			// Each of the four names has a case in the switch, so after this loop the result holds
			// an entry for every name in the set. ToList() snapshots the missing names before
			// result is modified inside the loop.
			foreach (var missingField in approachesFieldNames.Where(x => !result.Any(y => y.FieldName == x)).ToList())
			{
				switch (missingField)
				{
					case "NUMINSTRUMENTAPPROACHES":
						// Default configurations are typed POSINTEGER, so their values are
						// accumulated as whole counts like the other numeric fields.
						result.Add(new Logbook.DisplayFieldConfiguration("POSINTEGER", missingField, "Approaches", "Instrument", false));
						break;
					case "NUMPINSTRUMENTAPPROACHES":
						result.Add(new Logbook.DisplayFieldConfiguration("POSINTEGER", missingField, "Approaches", "Precision", false));
						break;
					case "NUMNPINSTRUMENTAPPROACHES":
						result.Add(new Logbook.DisplayFieldConfiguration("POSINTEGER", missingField, "Approaches", "Non-Precision", false));
						break;
					case "NUMVISUALAPPROACHES":
						result.Add(new Logbook.DisplayFieldConfiguration("POSINTEGER", missingField, "Approaches", "Visual", false));
						break;
				}
			}

			return result;
		}
		public static List<Logbook.DisplayFieldConfiguration> GetApproachesSpecificDisplayFieldConfigurations(LogFilter.FilterNode pFilter)
		{
			// Unlike the other families this one depends on the filter, so the set of columns can
			// change with the logs being charted.
			return DataModels.Flight.GetNbApproachesDisplayFieldConfigurations(pFilter);
		}
		public static List<Logbook.DisplayFieldConfiguration> GetMiscNumericDisplayFieldConfigurations()
		{
			return DataModels.Flight.GetAllTotalDisplayFieldConfigurations(null, false).Where(x => "POSINTEGER" == x.FieldType).ToList();
		}
		public static List<Logbook.DisplayFieldConfiguration> GetMoneyDisplayFieldConfigurations()
		{
			return DataModels.Flight.GetAllTotalDisplayFieldConfigurations(null, false).Where(x => "MONEY" == x.FieldType).ToList();
		}

		/// <returns>Tuple of MinDate and MaxDate, or NULL if there's an error</returns>
		static Tuple<DateTime, DateTime> GetMinMaxDates(LogFilter.FilterNode pFilter)
		{
			Tuple<DateTime, DateTime> retval = null;

			// The min and max flight dates are taken over exactly the rows the filter selects, so
			// the generated yearly or monthly ranges span only the charted data.
			var sql = new System.Text.StringBuilder();
			sql.Append("SELECT min(LOG.FLIGHTDATE) as MinDate, max(LOG.FLIGHTDATE) as MaxDate");
			sql.AppendLine();
			var logFilter = new LogFilter.FilterEvaluator(pFilter);
			sql.Append(logFilter.GetFromWhere());
			sql.AppendLine();

			var mixedMinMaxDates = CSDatabase.RunQuery(sql.ToString());

			// A single result row is expected; an empty log gives null or empty min and max
			// values, which fail TryParseExact and make the method return null.
			if (mixedMinMaxDates.Count == 1
				&& mixedMinMaxDates[0] != null
				&& DateTime.TryParseExact(Convert.ToString(mixedMinMaxDates[0]["MinDate"]), "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var minDate)
				&& DateTime.TryParseExact(Convert.ToString(mixedMinMaxDates[0]["MaxDate"]), "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var maxDate))
			{
				retval = Tuple.Create(minDate, maxDate);
			}

			return retval;
		}

		static LogMatchers.ResultMatrix Get_DATES_FIELDS(LogFilter.FilterNode pFilter, string pTopLevelVariant, string pDateAndGraphTypeVariant)
		{ // only top-level variants of Totals etc. requiring aggregate operator
			LogMatchers.ResultMatrix resultMatrix = null;

			List<Logbook.DisplayFieldConfiguration> displayFieldConfigurations = null;
			// An unrecognised top-level variant leaves the list null, and the guard further down
			// then makes the method return null.
			switch (pTopLevelVariant)
			{
				default:
					break;
				case "FLIGHTTIME":
					displayFieldConfigurations = GetFlightTimeDisplayFieldConfigurations();
					break;
				case "TOLDG":
					displayFieldConfigurations = GetTakeoffsLandingsDisplayFieldConfigurations();
					break;
				case "MISCPOSINTEGER":
					displayFieldConfigurations = GetMiscNumericDisplayFieldConfigurations();
					break;
				case "MONEY":
					displayFieldConfigurations = GetMoneyDisplayFieldConfigurations();
					break;
				case "APPROACHES_GENERAL":
					displayFieldConfigurations = GetApproachesGeneralDisplayFieldConfigurations();
					break;
				case "APPROACHES_SPECIFIC":
					displayFieldConfigurations = GetApproachesSpecificDisplayFieldConfigurations(pFilter);
					break;
			}

			List<Classes.DateRangeSet> dateRangeSets = null;
			var minMaxDates = GetMinMaxDates(pFilter);
			// Without a min and max date there are no ranges, so an empty filtered log makes the
			// method return null.
			if (minMaxDates != null)
			{
				// The line, area, bar, stacking and cumulative forms all share the same yearly or
				// monthly ranges here; the graph type beyond yearly or monthly does not change the
				// numbers in the matrix.
				switch (pDateAndGraphTypeVariant)
				{
					default:
						break;
					case "YEARLY_LINE":
					case "YEARLY_AREA":
					case "YEARLY_BAR":
					case "YEARLY_STACKINGBAR":
					case "YEARLY_LINE_CUMULATIVE":
					case "YEARLY_AREA_CUMULATIVE":
					case "YEARLY_BAR_CUMULATIVE":
					case "YEARLY_STACKINGBAR_CUMULATIVE":
						dateRangeSets = Classes.DateRangeSet.GetYearlyRanges(minMaxDates.Item1, minMaxDates.Item2);
						break;
					case "MONTHLY_LINE":
					case "MONTHLY_AREA":
					case "MONTHLY_BAR":
					case "MONTHLY_STACKINGBAR":
					case "MONTHLY_LINE_CUMULATIVE":
					case "MONTHLY_AREA_CUMULATIVE":
					case "MONTHLY_BAR_CUMULATIVE":
					case "MONTHLY_STACKINGBAR_CUMULATIVE":
						dateRangeSets = Classes.DateRangeSet.GetMonthlyRanges(minMaxDates.Item1, minMaxDates.Item2);
						break;
				}
			}

			// All four conditions must hold; any empty field list or empty range list returns null
			// rather than an empty matrix.
			if (displayFieldConfigurations != null && displayFieldConfigurations.Count > 0 && dateRangeSets != null && dateRangeSets.Count > 0)
			{
				List<LogMatchers.Matcher> intervalMatchers = new List<LogMatchers.Matcher>();
				// Columns are fields and rows are date ranges, and ColumnTypes is aligned with the
				// column indexes so each column keeps its own field type.
				resultMatrix = new LogMatchers.ResultMatrix(displayFieldConfigurations.Count, dateRangeSets.Count);
				resultMatrix.ColumnTypes = displayFieldConfigurations.Select(x => x.FieldType).ToArray();
				for (int i = 0; i < displayFieldConfigurations.Count; i++)
				{
					resultMatrix.SetColumnCaption(i, displayFieldConfigurations[i].FormattedName);
				}
				for (int i = 0; i < dateRangeSets.Count; i++)
				{
					resultMatrix.SetRowCaption(i, dateRangeSets[i].Title);
					// Matcher index i corresponds to row caption i, so GetMatchingIndex returns a
					// row index directly usable in Accumulate.
					var intervalMatcher = new LogMatchers.DateRangeMatcher(dateRangeSets[i].Code);
					intervalMatchers.Add(intervalMatcher);
				}

				var valueProcessor = new LogMatchers.MultiRowValueProcessor(displayFieldConfigurations);

				// One call fetches every filtered row with all selected fields; no attribute lists
				// are joined and no grouping flags are set, since columns here are fields, not
				// attributes.
				foreach (var dr in LogMatchers.ResultMatrix.GetDataTable(pFilter, displayFieldConfigurations, null, false, false, false))
				{
					// Construct the row in the results list.
					// The list positions are interpreted as going from most recent date range down to earlier date ranges.
					int rowI = LogMatchers.Matcher.GetMatchingIndex(intervalMatchers, dr);
					// A negative index means the row falls in no date range and contributes
					// nothing.
					if (rowI >= 0)
					{
						// The value processor runs on the row before any field is read, so the
						// values accumulated are those present after processing.
						valueProcessor.Process(dr);
						for (int colI = 0; colI < displayFieldConfigurations.Count; colI++)
						{
							// Each field of the row is added to its own column in the matched row,
							// so a cell holds the sum over all logs in that date range.
							resultMatrix.Accumulate(colI, rowI, Convert.ToDouble(dr[displayFieldConfigurations[colI].FieldName]));
						}
					}
				}
			}

			return resultMatrix;
		}
		static LogMatchers.ResultMatrix Get_FIELDS(LogFilter.FilterNode pFilter, string pTopLevelVariant)
		{ // only top-level variants of Totals etc. requiring aggregate operator
			LogMatchers.ResultMatrix resultMatrix = null;

			List<Logbook.DisplayFieldConfiguration> displayFieldConfigurations = null;
			// Only the predefined range with code ALL is used, which gives a single row spanning
			// all dates; if no such range exists the list is empty and the method returns null.
			var dateRangeSets = Classes.DateRangeSet.GetPredefinedVariants().Where(x => x.Code == "ALL").ToList();
			switch (pTopLevelVariant)
			{
				default:
					break;
				case "FLIGHTTIME":
					displayFieldConfigurations = GetFlightTimeDisplayFieldConfigurations();
					break;
				case "TOLDG":
					displayFieldConfigurations = GetTakeoffsLandingsDisplayFieldConfigurations();
					break;
				case "MISCPOSINTEGER":
					displayFieldConfigurations = GetMiscNumericDisplayFieldConfigurations();
					break;
				case "MONEY":
					displayFieldConfigurations = GetMoneyDisplayFieldConfigurations();
					break;
				case "APPROACHES_GENERAL":
					displayFieldConfigurations = GetApproachesGeneralDisplayFieldConfigurations();
					break;
				case "APPROACHES_SPECIFIC":
					displayFieldConfigurations = GetApproachesSpecificDisplayFieldConfigurations(pFilter);
					break;
			}

			// Same accumulation as Get_DATES_FIELDS, but every matched row lands in the single ALL
			// row, giving one total per field.
			if (displayFieldConfigurations != null && displayFieldConfigurations.Count > 0 && dateRangeSets != null && dateRangeSets.Count > 0)
			{
				List<LogMatchers.Matcher> intervalMatchers = new List<LogMatchers.Matcher>();
				resultMatrix = new LogMatchers.ResultMatrix(displayFieldConfigurations.Count, dateRangeSets.Count);
				resultMatrix.ColumnTypes = displayFieldConfigurations.Select(x => x.FieldType).ToArray();
				for (int i = 0; i < displayFieldConfigurations.Count; i++)
				{
					resultMatrix.SetColumnCaption(i, displayFieldConfigurations[i].FormattedName);
				}
				for (int i = 0; i < dateRangeSets.Count; i++)
				{
					resultMatrix.SetRowCaption(i, dateRangeSets[i].Title);
					var intervalMatcher = new LogMatchers.DateRangeMatcher(dateRangeSets[i].Code);
					intervalMatchers.Add(intervalMatcher);
				}

				var valueProcessor = new LogMatchers.MultiRowValueProcessor(displayFieldConfigurations);

				// Rows outside the ALL range would still be skipped by the index check below.
				foreach (var dr in LogMatchers.ResultMatrix.GetDataTable(pFilter, displayFieldConfigurations, null, false, false, false))
				{
					// Construct the row in the results list.
					// The list positions are interpreted as going from most recent date range down to earlier date ranges.
					int rowI = LogMatchers.Matcher.GetMatchingIndex(intervalMatchers, dr);
					if (rowI >= 0)
					{
						valueProcessor.Process(dr);
						for (int colI = 0; colI < displayFieldConfigurations.Count; colI++)
						{
							resultMatrix.Accumulate(colI, rowI, Convert.ToDouble(dr[displayFieldConfigurations[colI].FieldName]));
						}
					}
				}
			}

			return resultMatrix;
		}
		static LogMatchers.ResultMatrix Get_DATES_ATTRIBUTES_FIELD(LogFilter.FilterNode pFilter, string pTopLevelVariant, string pDateAndGraphTypeVariant, string pFieldName)
		{
			LogMatchers.ResultMatrix resultMatrix = null;

			// An unknown field name falls back to TOTALFLIGHTTIME, so a bad FIELDNAME segment
			// still yields a flight time chart unless that configuration is missing too.
			var displayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldName);
			// Holds one record per distinct attribute value; each record becomes one column.
			CSGenericRecordList rowsList = null;
			List<Classes.DateRangeSet> dateRangeSets = null;
			string fieldPersonRoleID = string.Empty;
			var attributesListsToJoin = new List<string>();
			// The grouping flags, the join list and the characteristic rows set here are passed to
			// GetDataTable so its rows carry the data the matching attribute matchers need.
			bool groupBy_Model = false;
			bool groupBy_Manufacturer = false;
			bool isAircraftAirline = false;
			CSGenericRecordList gbCharacteristicsAllChars = null;

			if (pTopLevelVariant == "MANUFACTURER")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctAircraftManufacturers();
				groupBy_Manufacturer = true;
			}
			else if (pTopLevelVariant == "AIRCRAFTTYPE")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctAircraftTypes();
				groupBy_Model = true;
			}
			else if (pTopLevelVariant == "AIRCRAFT")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctAircraftRegistrations();
				groupBy_Model = true;
			}
			else if (pTopLevelVariant == "AIRLINE")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctTexts("AIRLINE");
				attributesListsToJoin.Add("AIRLINE");
			}
			else if (pTopLevelVariant == "AIRCRAFTAIRLINE")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctAircraftAirlines();
				isAircraftAirline = true;
			}
			else if (pTopLevelVariant == "HANDLINGROLE")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctFieldOptions("HANDLINGROLE");
				attributesListsToJoin.Add("HANDLINGROLE");
			}
			else if (pTopLevelVariant == "CHARACTERISTICS")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetAircraftCharacteristicVariants(null);
				gbCharacteristicsAllChars = rowsList;
			}
			else if (pTopLevelVariant.StartsWith("FIELDPERSON~"))
			{
				// For "FIELDPERSON~R1" the split gives ["FIELDPERSON", "R1"]; any other number of
				// tildes leaves rowsList null and the result null.
				var tmp = pTopLevelVariant.Split('~');
				if (tmp.Length == 2)
				{
					// The role ID is used three ways: to list distinct people, as the attribute
					// list to join, and as the field name the IntegerFieldMatcher checks.
					fieldPersonRoleID = tmp[1].ToUpperInvariant().Trim();
					var logFilter = new LogFilter.FilterEvaluator(pFilter);
					rowsList = logFilter.GetDistinctPeople(fieldPersonRoleID);
					attributesListsToJoin.Add(fieldPersonRoleID);
				}
			}

			var minMaxDates = GetMinMaxDates(pFilter);
			if (minMaxDates != null)
			{
				switch (pDateAndGraphTypeVariant)
				{
					default:
						break;
					case "YEARLY_LINE":
					case "YEARLY_AREA":
					case "YEARLY_BAR":
					case "YEARLY_STACKINGBAR":
					case "YEARLY_LINE_CUMULATIVE":
					case "YEARLY_AREA_CUMULATIVE":
					case "YEARLY_BAR_CUMULATIVE":
					case "YEARLY_STACKINGBAR_CUMULATIVE":
						dateRangeSets = Classes.DateRangeSet.GetYearlyRanges(minMaxDates.Item1, minMaxDates.Item2);
						break;
					case "MONTHLY_LINE":
					case "MONTHLY_AREA":
					case "MONTHLY_BAR":
					case "MONTHLY_STACKINGBAR":
					case "MONTHLY_LINE_CUMULATIVE":
					case "MONTHLY_AREA_CUMULATIVE":
					case "MONTHLY_BAR_CUMULATIVE":
					case "MONTHLY_STACKINGBAR_CUMULATIVE":
						dateRangeSets = Classes.DateRangeSet.GetMonthlyRanges(minMaxDates.Item1, minMaxDates.Item2);
						break;
				}
			}

			// All of attributes, date ranges and a resolved display field are required; any one
			// missing returns null.
			if (rowsList != null && rowsList.Count > 0 && dateRangeSets != null && dateRangeSets.Count > 0 && displayFieldConfiguration != null)
			{
				List<LogMatchers.Matcher> attributeMatchers = new List<LogMatchers.Matcher>();
				List<LogMatchers.Matcher> intervalMatchers = new List<LogMatchers.Matcher>();
				var displayFieldConfigurations = new List<Logbook.DisplayFieldConfiguration> { displayFieldConfiguration };
				// Columns are attribute values and rows are date ranges; a single CellType is set
				// because every cell holds the same field.
				resultMatrix = new LogMatchers.ResultMatrix(rowsList.Count, dateRangeSets.Count);
				resultMatrix.CellType = displayFieldConfiguration.FieldType;

				// Column i is filled from record i and its matcher is appended in the same pass,
				// keeping caption index and matcher index aligned.
				for (int i = 0; i < rowsList.Count; i++)
				{
					var rec = rowsList[i];
					string caption = string.Empty;
					LogMatchers.Matcher attributeMatcher = null;

					if (pTopLevelVariant == "MANUFACTURER")
					{
						caption = Convert.ToString(rec["MANUFACTURER"]);
						attributeMatcher = new LogMatchers.ManufacturerMatcher(Convert.ToInt32(rec["MANUFACTURERID"]));
					}
					else if (pTopLevelVariant == "AIRCRAFTTYPE")
					{
						// Manufacturer and model are joined, and the abbreviation is appended in
						// brackets only when present and different from the model: "M", "X1",
						// "X1A" gives "M X1 (X1A)", while "M", "X1", "X1" gives "M X1". Trim
						// removes the space left by an empty manufacturer.
						caption = (string.Join(" ", rec["MANUFACTURER"], rec["MODEL"])
							+ ((Convert.ToString(rec["ABBREVIATION"]) != string.Empty && Convert.ToString(rec["ABBREVIATION"]) != Convert.ToString(rec["MODEL"]))
								? $" ({rec["ABBREVIATION"]})"
								: string.Empty)).Trim();
						attributeMatcher = new LogMatchers.AircraftTypeMatcher(Convert.ToInt32(rec["AIRCRAFTTYPEID"]));
					}
					else if (pTopLevelVariant == "AIRCRAFT")
					{
						caption = Convert.ToString(rec["REGISTRATION"]);
						attributeMatcher = new LogMatchers.AircraftMatcher(Convert.ToInt32(rec["AIRCRAFTID"]));
					}
					else if (pTopLevelVariant == "AIRLINE")
					{
						caption = Convert.ToString(rec["THETEXT"]);
						attributeMatcher = new LogMatchers.AirlineMatcher(Convert.ToInt32(rec["TEXTLOOKUPID"]));
					}
					else if (pTopLevelVariant == "AIRCRAFTAIRLINE")
					{
						caption = Convert.ToString(rec["THETEXT"]);
						attributeMatcher = new LogMatchers.IntegerFieldMatcher("AIRCRAFTAIRLINE", Convert.ToInt32(rec["TEXTLOOKUPID"]));
					}
					else if (pTopLevelVariant == "HANDLINGROLE")
					{
						caption = Convert.ToString(rec["FIELDOPTION"]);
						attributeMatcher = new LogMatchers.IntegerFieldMatcher("HANDLINGROLE", Convert.ToInt32(rec["FIELDVALUE"]));
					}
					else if (pTopLevelVariant == "CHARACTERISTICS")
					{
						// A record with Present false gets "Not " prefixed, so one characteristic
						// can produce two columns, one for aircraft that have it and one for
						// aircraft that do not.
						caption = $"{(Convert.ToBoolean(rec["Present"]) ? string.Empty : "Not ")}{Convert.ToString(rec["DisplayName"])}";
						attributeMatcher = new LogMatchers.AircraftCharacteristicMatcher(Convert.ToString(rec["FieldName"]), Convert.ToBoolean(rec["Present"]));
					}
					else if (pTopLevelVariant.StartsWith("FIELDPERSON~"))
					{
						// The caption comes from the person list; if the ID is not found the
						// caption stays empty and becomes "(not specified)" below, but the matcher
						// is still built.
						var personInfo = DataModels.Person.ListEntry.GetById(Convert.ToInt32(rec["XID"]));
						if (personInfo != null)
						{
							caption = personInfo.DisplayName;
						}
						attributeMatcher = new LogMatchers.IntegerFieldMatcher(fieldPersonRoleID, Convert.ToInt32(rec["XID"]));
					}
					// Gives a readable column heading to attributes whose stored text is empty.
					if (caption == string.Empty)
					{
						caption = "(not specified)";
					}
					resultMatrix.SetColumnCaption(i, caption);
					attributeMatchers.Add(attributeMatcher);
				}
				for (int i = 0; i < dateRangeSets.Count; i++)
				{
					resultMatrix.SetRowCaption(i, dateRangeSets[i].Title);
					var intervalMatcher = new LogMatchers.DateRangeMatcher(dateRangeSets[i].Code);
					intervalMatchers.Add(intervalMatcher);
				}

				var valueProcessor = new LogMatchers.MultiRowValueProcessor(displayFieldConfigurations);

				foreach (var dr in LogMatchers.ResultMatrix.GetDataTable(pFilter, displayFieldConfigurations, attributesListsToJoin, groupBy_Model, groupBy_Manufacturer, isAircraftAirline, gbCharacteristicsAllChars))
				{
					// Construct the row in the results list.
					// The list positions are interpreted as going from most recent date range down to earlier date ranges.
					var colIs = LogMatchers.Matcher.GetMatchingIndexes(attributeMatchers, dr);
					// Rows matching no attribute are skipped before the date check, so they never
					// reach the value processor.
					if (colIs.Count > 0)
					{
						int rowI = LogMatchers.Matcher.GetMatchingIndex(intervalMatchers, dr);
						if (rowI >= 0)
						{
							valueProcessor.Process(dr);
							foreach (var colI in colIs)
							{
								// The same value is added to each matched column in the one
								// date-range row, so the column sums can exceed the overall total
								// when a row matches several attributes.
								resultMatrix.Accumulate(colI, rowI, Convert.ToDouble(dr[displayFieldConfiguration.FieldName]));
							}
						}
					}
				}
			}

			return resultMatrix;
		}
		static LogMatchers.ResultMatrix Get_ATTRIBUTES_FIELD(LogFilter.FilterNode pFilter, string pTopLevelVariant, string pFieldName)
		{
			LogMatchers.ResultMatrix resultMatrix = null;

			// As in Get_DATES_ATTRIBUTES_FIELD, an unknown field name falls back to
			// TOTALFLIGHTTIME.
			var displayFieldConfiguration = GetDisplayFieldConfigurationForFieldName(pFieldName);
			CSGenericRecordList rowsList = null;
			// The single ALL range makes this the all-dates form used for PIE graphs: one row, one
			// column per attribute value.
			List<Classes.DateRangeSet> dateRangeSets = Classes.DateRangeSet.GetPredefinedVariants().Where(x => x.Code == "ALL").ToList();
			string fieldPersonRoleID = string.Empty;
			var attributesListsToJoin = new List<string>();
			bool groupBy_Model = false;
			bool groupBy_Manufacturer = false;
			bool isAircraftAirline = false;
			CSGenericRecordList gbCharacteristicsAllChars = null;

			if (pTopLevelVariant == "MANUFACTURER")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctAircraftManufacturers();
				groupBy_Manufacturer = true;
			}
			else if (pTopLevelVariant == "AIRCRAFTTYPE")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctAircraftTypes();
				groupBy_Model = true;
			}
			else if (pTopLevelVariant == "AIRCRAFT")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctAircraftRegistrations();
				groupBy_Model = true;
			}
			else if (pTopLevelVariant == "AIRLINE")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctTexts("AIRLINE");
				attributesListsToJoin.Add("AIRLINE");
			}
			else if (pTopLevelVariant == "AIRCRAFTAIRLINE")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctAircraftAirlines();
				isAircraftAirline = true;
			}
			else if (pTopLevelVariant == "HANDLINGROLE")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetDistinctFieldOptions("HANDLINGROLE");
				attributesListsToJoin.Add("HANDLINGROLE");
			}
			else if (pTopLevelVariant == "CHARACTERISTICS")
			{
				var logFilter = new LogFilter.FilterEvaluator(pFilter);
				rowsList = logFilter.GetAircraftCharacteristicVariants(null);
				gbCharacteristicsAllChars = rowsList;
			}
			else if (pTopLevelVariant.StartsWith("FIELDPERSON~"))
			{
				var tmp = pTopLevelVariant.Split('~');
				if (tmp.Length == 2)
				{
					fieldPersonRoleID = tmp[1].ToUpperInvariant().Trim();
					var logFilter = new LogFilter.FilterEvaluator(pFilter);
					rowsList = logFilter.GetDistinctPeople(fieldPersonRoleID);
					attributesListsToJoin.Add(fieldPersonRoleID);
				}
			}

			// Unlike the dated builder, date ranges never depend on the filter's min and max dates
			// here, so an empty log still reaches this check and returns null only if there are no
			// attribute rows.
			if (rowsList != null && rowsList.Count > 0 && dateRangeSets != null && dateRangeSets.Count > 0 && displayFieldConfiguration != null)
			{
				List<LogMatchers.Matcher> attributeMatchers = new List<LogMatchers.Matcher>();
				List<LogMatchers.Matcher> intervalMatchers = new List<LogMatchers.Matcher>();
				var displayFieldConfigurations = new List<Logbook.DisplayFieldConfiguration> { displayFieldConfiguration };
				resultMatrix = new LogMatchers.ResultMatrix(rowsList.Count, dateRangeSets.Count);
				resultMatrix.CellType = displayFieldConfiguration.FieldType;

				for (int i = 0; i < rowsList.Count; i++)
				{
					var rec = rowsList[i];
					string caption = string.Empty;
					LogMatchers.Matcher attributeMatcher = null;

					if (pTopLevelVariant == "MANUFACTURER")
					{
						caption = Convert.ToString(rec["MANUFACTURER"]);
						attributeMatcher = new LogMatchers.ManufacturerMatcher(Convert.ToInt32(rec["MANUFACTURERID"]));
					}
					else if (pTopLevelVariant == "AIRCRAFTTYPE")
					{
						caption = (string.Join(" ", rec["MANUFACTURER"], rec["MODEL"])
							+ ((Convert.ToString(rec["ABBREVIATION"]) != string.Empty && Convert.ToString(rec["ABBREVIATION"]) != Convert.ToString(rec["MODEL"]))
								? $" ({rec["ABBREVIATION"]})"
								: string.Empty)).Trim();
						attributeMatcher = new LogMatchers.AircraftTypeMatcher(Convert.ToInt32(rec["AIRCRAFTTYPEID"]));
					}
					else if (pTopLevelVariant == "AIRCRAFT")
					{
						caption = Convert.ToString(rec["REGISTRATION"]);
						attributeMatcher = new LogMatchers.AircraftMatcher(Convert.ToInt32(rec["AIRCRAFTID"]));
					}
					else if (pTopLevelVariant == "AIRLINE")
					{
						caption = Convert.ToString(rec["THETEXT"]);
						attributeMatcher = new LogMatchers.AirlineMatcher(Convert.ToInt32(rec["TEXTLOOKUPID"]));
					}
					else if (pTopLevelVariant == "AIRCRAFTAIRLINE")
					{
						caption = Convert.ToString(rec["THETEXT"]);
						attributeMatcher = new LogMatchers.IntegerFieldMatcher("AIRCRAFTAIRLINE", Convert.ToInt32(rec["TEXTLOOKUPID"]));
					}
					else if (pTopLevelVariant == "HANDLINGROLE")
					{
						caption = Convert.ToString(rec["FIELDOPTION"]);
						attributeMatcher = new LogMatchers.IntegerFieldMatcher("HANDLINGROLE", Convert.ToInt32(rec["FIELDVALUE"]));
					}
					else if (pTopLevelVariant == "CHARACTERISTICS")
					{
						// DisplayName is interpolated directly here; a null value produces an
						// empty string, leaving just "Not " or nothing.
						caption = $"{(Convert.ToBoolean(rec["Present"]) ? string.Empty : "Not ")}{rec["DisplayName"]}";
						attributeMatcher = new LogMatchers.AircraftCharacteristicMatcher(Convert.ToString(rec["FieldName"]), Convert.ToBoolean(rec["Present"]));
					}
					else if (pTopLevelVariant.StartsWith("FIELDPERSON~"))
					{
						var personInfo = DataModels.Person.ListEntry.GetById(Convert.ToInt32(rec["XID"]));
						if (personInfo != null)
						{
							caption = personInfo.DisplayName;
						}
						attributeMatcher = new LogMatchers.IntegerFieldMatcher(fieldPersonRoleID, Convert.ToInt32(rec["XID"]));
					}
					if (caption == string.Empty)
					{
						caption = "(not specified)";
					}
					resultMatrix.SetColumnCaption(i, caption);
					attributeMatchers.Add(attributeMatcher);
				}
				for (int i = 0; i < dateRangeSets.Count; i++)
				{
					resultMatrix.SetRowCaption(i, dateRangeSets[i].Title);
					var intervalMatcher = new LogMatchers.DateRangeMatcher(dateRangeSets[i].Code);
					intervalMatchers.Add(intervalMatcher);
				}

				var valueProcessor = new LogMatchers.MultiRowValueProcessor(displayFieldConfigurations);

				// Each matched row adds its value to the ALL row of every attribute column it
				// matches, giving one pie slice total per attribute value.
				foreach (var dr in LogMatchers.ResultMatrix.GetDataTable(pFilter, displayFieldConfigurations, attributesListsToJoin, groupBy_Model, groupBy_Manufacturer, isAircraftAirline, gbCharacteristicsAllChars))
				{
					// Construct the row in the results list.
					// The list positions are interpreted as going from most recent date range down to earlier date ranges.
					var colIs = LogMatchers.Matcher.GetMatchingIndexes(attributeMatchers, dr);
					if (colIs.Count > 0)
					{
						int rowI = LogMatchers.Matcher.GetMatchingIndex(intervalMatchers, dr);
						if (rowI >= 0)
						{
							valueProcessor.Process(dr);
							foreach (var colI in colIs)
							{
								resultMatrix.Accumulate(colI, rowI, Convert.ToDouble(dr[displayFieldConfiguration.FieldName]));
							}
						}
					}
				}
			}

			return resultMatrix;
		}
	}
}
