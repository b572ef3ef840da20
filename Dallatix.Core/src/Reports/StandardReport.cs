/*
 * Builds a flight logbook report as one HTML or plain-text string. RenderReport calls LoadData
 * first. LoadData builds the date and record-type filter, keeps the selected display fields, fills
 * only the result matrices the configured report type needs, and sets the per-format templates and
 * fields-per-line count. The render methods read those matrices and templates, so they depend on
 * LoadData having run. Each populate method reads the filtered rows, matches them to matrix rows
 * (date ranges, aircraft groupings or one summary row) and sums the selected field values into a
 * ResultMatrix, optionally recording which aircraft were flown. Aircraft group, type and
 * registration names are loaded into instance caches the first time a name is looked up.
 */
using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;
using Dallatix.Core.LogMatchers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
	public class StandardReport
	{
		protected StandardReportConfiguration mConfiguration = null;
		protected RenderFormatVariant mRenderFormat = RenderFormatVariant.PlainText;
		/// <summary>
		/// Built in LoadData from the configured start and end dates and a record-type code, then
		/// shared by all three populate methods so every matrix sums the same rows.
		/// </summary>
		protected LogFilter.FilterNode mFilter = null;
		/// <summary>
		/// Selected fields in configuration order; a field's position in this list is its column
		/// index in every result matrix.
		/// </summary>
		protected List<Logbook.DisplayFieldConfiguration> mSelectedDisplayFieldConfigurationList = null;
		/// <summary>
		/// These three stay null when no field is selected or no matrix row can be built; the
		/// matching render method then outputs nothing for that section.
		/// </summary>
		protected ResultMatrix mResultMatrixByDate = null;
		protected ResultMatrix mResultMatrixByAircraft = null;
		protected ResultMatrix mResultMatrixSummary = null;

		/// <summary>
		/// Only stores the inputs; no data is read until RenderReport runs.
		/// </summary>
		public StandardReport(StandardReportConfiguration pConfiguration, RenderFormatVariant pRenderFormat)
		{
			mConfiguration = pConfiguration;
			mRenderFormat = pRenderFormat;
			mFilter = null;
			mSelectedDisplayFieldConfigurationList = null;
			mResultMatrixByDate = null;
			mResultMatrixByAircraft = null;
			mResultMatrixSummary = null;
		}

		/// <summary>
		/// Section order is pilot info, date range, grand totals, the type-specific body, and then
		/// the generation date; HTML output is wrapped in a page header and footer around all of
		/// them.
		/// </summary>
		public string RenderReport()
		{
			StringBuilder lBuilder = new StringBuilder();

			if (!LoadData())
				lBuilder.AppendLine("No data found");
			else
			{
				#region header
				if (RenderFormatVariant.Html == mRenderFormat)
				{
					lBuilder.Append("<html><head><title></title>");
					lBuilder.Append("<style>table,div {font-family: Helvetica, Verdana, Sans-Serif; font-size: 9pt;}</style>");
					lBuilder.Append("</head>");
					lBuilder.Append("<body style=\"font-family:Helvetica, Verdana, Sans-Serif;\">");
				}
				#endregion


				if (mConfiguration.DisplayPilotInfo)
					lBuilder.Append(RenderPilotInfo());

				if (mConfiguration.DisplayDateRange)
					lBuilder.Append(RenderDateRangeMessage());

				// Grand totals go above the detail section and only for the by-date and
				// by-aircraft types, because the career summary already renders the same summary
				// matrix as its body and would otherwise print it twice.
				if (mConfiguration.DisplayGrandTotals &&
					(StandardReportConfiguration.TypeVariant.ByDate == mConfiguration.ReportType ||
					StandardReportConfiguration.TypeVariant.ByAircraft == mConfiguration.ReportType))
					lBuilder.Append(RenderReportSummaryContent());

				switch (mConfiguration.ReportType)
				{
					case StandardReportConfiguration.TypeVariant.ByDate:
						lBuilder.Append(RenderReportByDateContent());
						break;
					case StandardReportConfiguration.TypeVariant.ByAircraft:
						lBuilder.Append(RenderReportByAircraftContent());
						break;
					case StandardReportConfiguration.TypeVariant.CareerSummary:
						lBuilder.Append(RenderReportSummaryContent());
						break;
				}

				if (mConfiguration.DisplayGenerationDate)
					lBuilder.Append(RenderGenerationDate());

				#region footer
				if (RenderFormatVariant.Html == mRenderFormat)
					lBuilder.Append("</body></html>");
				#endregion
			}

			return lBuilder.ToString();
		}

		bool LoadData()
		{
			// Both date comparisons are inclusive, so flights on StartDate and on EndDate are
			// counted.
			mFilter = new FlightDateComparisonNode(mConfiguration.StartDate, 
													FlightDateComparisonNode.ComparisonOperation.GreaterOrEqual).And(new FlightDateComparisonNode(mConfiguration.EndDate, 
																																						FlightDateComparisonNode.ComparisonOperation.LessOrEqual)).And(new FlightRecordTypeNode("FL"));
			mSelectedDisplayFieldConfigurationList = mConfiguration.FieldSettings.Where(x => x.Selected).ToList();

			// The summary matrix is filled for by-date and by-aircraft reports only when grand
			// totals are shown, which matches the check in RenderReport, so the summary is never
			// rendered without being filled.
			switch (mConfiguration.ReportType)
                {
				case StandardReportConfiguration.TypeVariant.ByDate:
					PopulateResultMatrixByDate();
					if (mConfiguration.DisplayGrandTotals)
						PopulateResultMatrixSummary();
					break;
				case StandardReportConfiguration.TypeVariant.ByAircraft:
					PopulateResultMatrixByAircraft();
					if (mConfiguration.DisplayGrandTotals)
						PopulateResultMatrixSummary();
					break;
				case StandardReportConfiguration.TypeVariant.CareerSummary:
					PopulateResultMatrixSummary();
					break;
			}

			switch (mRenderFormat)
			{
				case RenderFormatVariant.Html:
					{
						// HTML packs 4 or 3 fields per table row depending on a setting, and the
						// row width is split so field names share 70% and values share 30%; with 3
						// fields each name cell is 23.33% and each value cell is 10.00%.
						if (Setting.WHICH_PAPER_LOGBOOK == 100)
							mFieldsPerLine = 4;
						else
							mFieldsPerLine = 3;

						mOneFieldTemplate = OneFieldTemplate_Html;
						// The invariant culture keeps a dot as the decimal separator, which the
						// HTML width attribute needs in any UI culture.
						mOneFieldTemplate = mOneFieldTemplate.Replace("{{FieldWidth}}", (70.0 / mFieldsPerLine).ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "%");
						mOneFieldTemplate = mOneFieldTemplate.Replace("{{ValueWidth}}", (30.0 / mFieldsPerLine).ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + "%");

						mLineHeaderTemplate = LineHeaderTemplate_Html;
						break;
					}
				case RenderFormatVariant.PlainText:
					{
						// Plain text uses one field per group, so the row-closing logic in
						// RenderSingleReportLineContent resets after every field.
						mFieldsPerLine = 1;
						mOneFieldTemplate = OneFieldTemplate_PlainText;
						mLineHeaderTemplate = LineHeaderTemplate_PlainText;
						break;
					}
			}

			return true;
		}

		/// <summary>
		/// Columns are the selected fields and rows are date ranges taken from the data itself; the
		/// matrix stays null when no field is selected or no range is produced.
		/// </summary>
		void PopulateResultMatrixByDate()
        {
			ResultMatrix lResultMatrix = null;

			if (mSelectedDisplayFieldConfigurationList.Count > 0)
			{
				// Process runs on each matched row before its field values are read and summed.
				MultiRowValueProcessor lProcessor = new MultiRowValueProcessor(mSelectedDisplayFieldConfigurationList);						//To be used for every post-filtered flight record
				CSGenericRecordList lDataRows = ResultMatrix.GetDataTable(mFilter, mSelectedDisplayFieldConfigurationList, null, mConfiguration.DisplayAircraftTypes, false, false);

				List<Classes.DateRangeSet> lDateRangeConfigurationList = GetDateRangeConfigurations(lDataRows);

				if (lDateRangeConfigurationList.Count > 0)
				{
					List<Matcher> lMatcherList = new List<Matcher>();
					lResultMatrix = new ResultMatrix(mSelectedDisplayFieldConfigurationList.Count, lDateRangeConfigurationList.Count);
					lResultMatrix.ColumnTypes = mSelectedDisplayFieldConfigurationList.Select(x => x.FieldType).ToArray();                       //used for formatting purposes

					for (int i = 0; i <= mSelectedDisplayFieldConfigurationList.Count - 1; i++)
					{
						lResultMatrix.SetColumnCaption(i, mSelectedDisplayFieldConfigurationList[i].FormattedName);
					}

					for (int lRowIndex = 0; lRowIndex <= lDateRangeConfigurationList.Count - 1; lRowIndex++)
					{
						lResultMatrix.SetRowCaption(lRowIndex, lDateRangeConfigurationList[lRowIndex].Title);
						// Matchers are added in row order, so an index returned by
						// GetMatchingIndexes is directly a matrix row index.
						lMatcherList.Add(new DateRangeMatcher(lDateRangeConfigurationList[lRowIndex].Code));
					}

					foreach (CSGenericRecord lDataRow in lDataRows)
					{
						// A row can match several ranges, and each matching row receives its
						// values; rows that match none are skipped without being processed.
						List<int> lMatchingIndexes = Matcher.GetMatchingIndexes(lMatcherList, lDataRow);

						if (lMatchingIndexes.Count > 0)     //shortcut
						{
							lProcessor.Process(lDataRow);

							for (int lColumnIndex = 0; lColumnIndex <= mSelectedDisplayFieldConfigurationList.Count - 1; lColumnIndex++)
							{
								foreach (int lRowIndex in lMatchingIndexes)
								{
									// Field names are upper-cased to match the record's column
									// keys; the column value is converted to double before it is
									// summed.
									lResultMatrix.Accumulate(lColumnIndex, lRowIndex, Convert.ToDouble(lDataRow[mSelectedDisplayFieldConfigurationList[lColumnIndex].FieldName.ToUpperInvariant()]));
								}
							}

							// Records which aircraft type and registration were flown for every
							// date range this flight fell into.
							if (mConfiguration.DisplayAircraftTypes)
								AccumulateAircraftFlown(lResultMatrix, lMatchingIndexes, Convert.ToInt32(lDataRow["AIRCRAFTTYPEID"]), Convert.ToInt32(lDataRow["AIRCRAFTID"]));
						}
					}
				}
			}

			mResultMatrixByDate = lResultMatrix;
		}


		/// <summary>
		/// Finds the earliest and latest flight date among the rows, with the time of day removed,
		/// and asks DateRangeSet for ranges covering that span at the configured grouping; an
		/// unspecified-date range is put first when a row is flagged as undated.
		/// </summary>
		List<Classes.DateRangeSet> GetDateRangeConfigurations(CSGenericRecordList pDataRows)
        {
			List<Classes.DateRangeSet> lList = new List<Classes.DateRangeSet>();
			bool lHasDataWithoutFlightDate = false;

			// Inverted sentinels let the first date set both bounds; when no date is seen, min
			// stays above max and the check below adds no dated ranges, so empty input returns an
			// empty list.
			DateTime lMinDate = DateTime.MaxValue;
			DateTime lMaxDate = DateTime.MinValue;

			foreach(CSGenericRecord lRow in pDataRows)
            {
				DateTime? lFlightDate = Convert.ToDateTime(lRow["FLIGHTDATE"]);

				if (lFlightDate != null)
				{
					DateTime lFlightDate2 = ((DateTime)lFlightDate).Date;

                    // For example, flights on 2020-03-03 and 2021-01-15 give min 2020-03-03 and
                    // max 2021-01-15; with Year grouping the ranges span 2020 and 2021.
                    if (lMinDate > lFlightDate2) lMinDate = lFlightDate2;
                    if (lMaxDate < lFlightDate2) lMaxDate = lFlightDate2;
                }
				else
                {
					lHasDataWithoutFlightDate = true;
                }
			}

			if (lHasDataWithoutFlightDate)
            {
				lList.Add(Classes.DateRangeSet.GetUnspecifiedDateRange());
            }

			if (lMinDate <= lMaxDate)
            { 
			    switch (mConfiguration.GroupBy)
			    {
					case StandardReportConfiguration.GroupByVariant.Year:
						// No title formatter is passed for yearly ranges, unlike the other
						// groupings, which pass the title methods below.
						lList.AddRange(Classes.DateRangeSet.GetYearlyRanges(lMinDate, lMaxDate, null));
						break;
					case StandardReportConfiguration.GroupByVariant.Month:
						lList.AddRange(Classes.DateRangeSet.GetMonthlyRanges(lMinDate, lMaxDate, FormatMonthlyRangeTitle));
						break;
					case StandardReportConfiguration.GroupByVariant.Week:
						// Weekly ranges begin on the configured first day of the week, and
						// FormatWeeklyRangeTitle assumes a seven-day span from that start.
						lList.AddRange(Classes.DateRangeSet.GetWeeklyRanges(lMinDate, lMaxDate, mConfiguration.WeekStart, FormatWeeklyRangeTitle));
						break;
					case StandardReportConfiguration.GroupByVariant.Day:
						lList.AddRange(Classes.DateRangeSet.GetDailyRanges(lMinDate, lMaxDate, FormatDailyRangeTitle));
						break;
				}
            }

			return lList;
        }

		/// <summary>
		/// No culture is passed, so month names follow the current culture; a March 2021 start
		/// gives "March 2021" in English.
		/// </summary>
		public static string FormatMonthlyRangeTitle(DateTime pMonthStartDate)
        {
			return pMonthStartDate.ToString("MMMM yyyy");
        }

		public static string FormatWeeklyRangeTitle(DateTime pWeekStartDate)
		{
			// Spans the start day plus six days, so a week starting March 1, 2021 is titled "March
			// 1, 2021 - March 7, 2021".
			return pWeekStartDate.ToString("MMMM d, yyyy") + " - " + pWeekStartDate.AddDays(6).ToString("MMMM d, yyyy");
		}

		public static string FormatDailyRangeTitle(DateTime pDate)
		{
			return pDate.ToString("MMMM d, yyyy");
		}

		/// <summary>
		/// Rows form a tree of the enabled grouping levels in the fixed order group, type,
		/// registration, and each enabled level is nested under the one before it; this report type
		/// does not record aircraft flown.
		/// </summary>
		void PopulateResultMatrixByAircraft()
        {
			ResultMatrix lResultMatrix = null;

			if (mSelectedDisplayFieldConfigurationList.Count > 0)
			{
				MultiRowValueProcessor lProcessor = new MultiRowValueProcessor(mSelectedDisplayFieldConfigurationList);						//To be used for every post-filtered flight record
				CSGenericRecordList lDataRows = ResultMatrix.GetDataTable(mFilter, mSelectedDisplayFieldConfigurationList, null, true, true, false);

				List<string> lAircraftGroupingNames = new List<string>();

                if (mConfiguration.GroupByAircraftGroup)
                {
					lAircraftGroupingNames.Add("AIRCRAFTGROUP");
                }

				if (mConfiguration.GroupByAircraftType)
				{
					lAircraftGroupingNames.Add("AIRCRAFTTYPE");
				}

				if (mConfiguration.GroupByAircraftRegistration)
				{
					lAircraftGroupingNames.Add("AIRCRAFT");
				}

				// With no grouping level enabled, the list is empty and the matrix stays null, so
				// the by-aircraft body renders nothing.
				List<Tuple<int, int, string>> lAircraftGroupingConfigurationsList = lAircraftGroupingNames.Count > 0 ? GetAircraftGroupingConfigurations(lDataRows, lAircraftGroupingNames, 0) : new List<Tuple<int, int, string>>();

				if (lAircraftGroupingConfigurationsList.Count > 0)
				{
					List<Matcher> lMatcherList = new List<Matcher>();
					lResultMatrix = new ResultMatrix(mSelectedDisplayFieldConfigurationList.Count, lAircraftGroupingConfigurationsList.Count);
					lResultMatrix.ColumnTypes = mSelectedDisplayFieldConfigurationList.Select(x => x.FieldType).ToArray();                       //used for formatting purposes

					for (int i = 0; i <= mSelectedDisplayFieldConfigurationList.Count - 1; i++)
					{
						lResultMatrix.SetColumnCaption(i, mSelectedDisplayFieldConfigurationList[i].FormattedName);
					}

					for (int lRowIndex = 0; lRowIndex <= lAircraftGroupingConfigurationsList.Count - 1; lRowIndex++)
					{
						Tuple<int, int, string> lAircraftGrouping = lAircraftGroupingConfigurationsList[lRowIndex];
						// Item1 is both the row's tree depth and its index into
						// lAircraftGroupingNames, which decides the matcher kind; Item2 is the id
						// the matcher compares against.
						lResultMatrix.SetRowTreeLevel(lRowIndex, lAircraftGrouping.Item1);
						lResultMatrix.SetRowCaption(lRowIndex, lAircraftGrouping.Item3);

						switch (lAircraftGroupingNames[lAircraftGrouping.Item1])
						{
							case "AIRCRAFTGROUP":
								lMatcherList.Add(new AircraftGroupMatcher(lAircraftGrouping.Item2));
								break;
							case "AIRCRAFTTYPE":
								lMatcherList.Add(new AircraftTypeMatcher(lAircraftGrouping.Item2));
								break;
							case "AIRCRAFT":
								lMatcherList.Add(new AircraftMatcher(lAircraftGrouping.Item2));
								break;
						}
					}

					foreach (CSGenericRecord lDataRow in lDataRows)
					{
						// One flight can match a parent row and the child rows below it, and each
						// of those rows receives its values, so every level shows its own totals.
						List<int> lMatchingIndexes = Matcher.GetMatchingIndexes(lMatcherList, lDataRow);

						if (lMatchingIndexes.Count > 0)     //shortcut
						{
							lProcessor.Process(lDataRow);

							for (int lColumnIndex = 0; lColumnIndex <= mSelectedDisplayFieldConfigurationList.Count - 1; lColumnIndex++)
							{
								foreach (int lRowIndex in lMatchingIndexes)
								{
									lResultMatrix.Accumulate(lColumnIndex, lRowIndex, Convert.ToDouble(lDataRow[mSelectedDisplayFieldConfigurationList[lColumnIndex].FieldName.ToUpperInvariant()]));
								}
							}
						}
					}
				}
			}

			mResultMatrixByAircraft = lResultMatrix;
		}

        /// <summary>
        /// Recursively groups rows by the id column of the current level, orders the groups with id
        /// 0 first and then by display name, adds a (level, id, name) entry for each group, and
        /// recurses into that group's rows for the next level; the result is a depth-first list
        /// where children directly follow their parent.
        /// </summary>
        List<Tuple<int, int, string>> GetAircraftGroupingConfigurations(IEnumerable<CSGenericRecord> pDataRows, IList<string> pLevelTypes, int pCurrentLevel)
		{
			List<Tuple<int, int, string>> lList = new List<Tuple<int, int, string>>();

			string lLevelIdFieldName = null;
			Func<int, string> lLevelNameFunction = null;

			// Any level name not handled here leaves the field name null, so that level and
			// everything below it produce no entries.
			switch (pLevelTypes[pCurrentLevel])
			{
				case "AIRCRAFTGROUP":
					lLevelIdFieldName = "GROUPID";
					lLevelNameFunction = GetCachedAircraftGroupName;
					break;
				case "AIRCRAFTTYPE":
					lLevelIdFieldName = "AIRCRAFTTYPEID";
					lLevelNameFunction = GetCachedAircraftTypeName;
					break;
				case "AIRCRAFT":
					lLevelIdFieldName = "AIRCRAFTID";
					lLevelNameFunction = GetCachedAircraftRegistrationName;
					break;
			}

			if (lLevelIdFieldName != null && lLevelNameFunction != null)
			{ 
				foreach (Tuple<int, string, IEnumerable<CSGenericRecord>> lGroupRecords
					in pDataRows.GroupBy(x => Convert.ToInt32(x[lLevelIdFieldName]), (key, rows) => Tuple.Create(key, lLevelNameFunction(key), rows))
						.OrderBy(x => x.Item1 != 0 ? 1 : 0).ThenBy(x => x.Item2))
				{
					lList.Add(Tuple.Create(pCurrentLevel, lGroupRecords.Item1, lGroupRecords.Item2));

					if (pCurrentLevel + 1 < pLevelTypes.Count)
					{
						lList.AddRange(GetAircraftGroupingConfigurations(lGroupRecords.Item3, pLevelTypes, pCurrentLevel + 1));
					}
				}
			}

			return lList;
		}

		/// <summary>
		/// A single "Summary" row with no matchers: every filtered row is processed and added to
		/// row 0.
		/// </summary>
		void PopulateResultMatrixSummary()
		{
			ResultMatrix lResultMatrix = null;

			if (mSelectedDisplayFieldConfigurationList.Count > 0)
			{
				MultiRowValueProcessor lProcessor = new MultiRowValueProcessor(mSelectedDisplayFieldConfigurationList);						//To be used for every post-filtered flight record
				CSGenericRecordList lDataRows = ResultMatrix.GetDataTable(mFilter, mSelectedDisplayFieldConfigurationList, null, mConfiguration.DisplayAircraftTypes, false, false);

				lResultMatrix = new ResultMatrix(mSelectedDisplayFieldConfigurationList.Count, 1);
				lResultMatrix.ColumnTypes = mSelectedDisplayFieldConfigurationList.Select(x => x.FieldType).ToArray();                       //used for formatting purposes

				for (int i = 0; i <= mSelectedDisplayFieldConfigurationList.Count - 1; i++)
				{
					lResultMatrix.SetColumnCaption(i, mSelectedDisplayFieldConfigurationList[i].FormattedName);
				}

				lResultMatrix.SetRowCaption(0, "Summary");

				foreach (CSGenericRecord lDataRow in lDataRows)
				{
					lProcessor.Process(lDataRow);

					for (int lColumnIndex = 0; lColumnIndex <= mSelectedDisplayFieldConfigurationList.Count - 1; lColumnIndex++)
					{
						lResultMatrix.Accumulate(lColumnIndex, 0, Convert.ToDouble(lDataRow[mSelectedDisplayFieldConfigurationList[lColumnIndex].FieldName.ToUpperInvariant()]));
					}

					if (mConfiguration.DisplayAircraftTypes)
						AccumulateAircraftFlown(lResultMatrix, new List<int>() { 0 }, Convert.ToInt32(lDataRow["AIRCRAFTTYPEID"]), Convert.ToInt32(lDataRow["AIRCRAFTID"]));
				}
			}

			mResultMatrixSummary = lResultMatrix;
		}

		/// <summary>
		/// Keeps a per-row attribute that maps aircraft type id to the set of aircraft ids flown;
		/// the map is created the first time a row is touched. The sets drop duplicates, so many
		/// flights in one aircraft list it once, and flights with either id equal to 0 are skipped.
		/// </summary>
		void AccumulateAircraftFlown(ResultMatrix pMatrix, IEnumerable<int> pRowIndexes, int pAircraftTypeId, int pAircraftId)
        {
			if (pAircraftTypeId != 0 && pAircraftId != 0)
			{ 
				foreach (int lRowIndex in pRowIndexes)
                { 
					Dictionary<int, HashSet<int>> lDictionary = pMatrix.GetRowAttribute(lRowIndex, "AircraftFlown") as Dictionary<int, HashSet<int>>;

					if (lDictionary == null)
					{
						lDictionary = new Dictionary<int, HashSet<int>>();
						pMatrix.SetRowAttribute(lRowIndex, "AircraftFlown", lDictionary);
                    }

					if (lDictionary.ContainsKey(pAircraftTypeId))
					{
						lDictionary[pAircraftTypeId].Add(pAircraftId);
					}
					else
                    {
						lDictionary[pAircraftTypeId] = new HashSet<int>(new List<int>() { pAircraftId });
					}
				}
			}
		}

		/// <summary>
		/// The first call loads every group name into the cache; later calls only look names up. An
		/// unknown id returns an empty string rather than failing.
		/// </summary>
		string GetCachedAircraftGroupName(int pAircraftGroupId)
        {
			string lValue = string.Empty;

			if (mAircraftGroupNameById == null)
            {
				mAircraftGroupNameById = new Dictionary<int, string>();

				foreach (CSGenericRecord lDataRow in new LogFilter.FilterEvaluator(null).GetDistinctAircraftGroups())
				{
					mAircraftGroupNameById[Convert.ToInt32(lDataRow["GROUPID"])] = Convert.ToString(lDataRow["GROUPNAME"]);
				}

				// Id 0 is set after loading, so it is labelled "General" even if the loaded rows
				// also held id 0.
				mAircraftGroupNameById[0] = "General";
            }

			if (!mAircraftGroupNameById.TryGetValue(pAircraftGroupId, out lValue))
				lValue = string.Empty;

			return lValue;
		}

		string GetCachedAircraftTypeName(int pAircraftTypeId)
        {
			string lValue = string.Empty;

			if (mAircraftTypeNameById == null)
			{
				mAircraftTypeNameById = new Dictionary<int, string>();

				foreach (CSGenericRecord lDataRow in new LogFilter.FilterEvaluator(null).GetDistinctAircraftTypes())
				{
					// Type names are built from manufacturer, model and abbreviation according to
					// the configured display setting, so cached names follow that setting as it
					// was at the first lookup.
					mAircraftTypeNameById[Convert.ToInt32(lDataRow["AIRCRAFTTYPEID"])] = Aircraft.FormatAircraftTypeName(Setting.ACTYPEDISPLAY,                   
																											Convert.ToString(lDataRow["MANUFACTURER"]), 
																											Convert.ToString(lDataRow["MODEL"]),
																											Convert.ToString(lDataRow["ABBREVIATION"]));
				}

				mAircraftTypeNameById[0] = "Unspecified Aircraft Type";
			}

			if (!mAircraftTypeNameById.TryGetValue(pAircraftTypeId, out lValue))
				lValue = string.Empty;

			return lValue;
		}

		string GetCachedAircraftRegistrationName(int pAircraftRegistrationId)
		{
			string lValue = string.Empty;

			if (mAircraftRegistrationNameById == null)
			{
				mAircraftRegistrationNameById = new Dictionary<int, string>();

				foreach (CSGenericRecord lDataRow in new LogFilter.FilterEvaluator(null).GetDistinctAircraftRegistrations())
				{
					mAircraftRegistrationNameById[Convert.ToInt32(lDataRow["AIRCRAFTID"])] 
						= Convert.ToString(lDataRow["REGISTRATION"]);
				}

				mAircraftRegistrationNameById[0] = "Unspecified Aircraft Registration";
            }

			if (!mAircraftRegistrationNameById.TryGetValue(pAircraftRegistrationId, out lValue))
				lValue = string.Empty;

			return lValue;
		}

		/// <summary>
		/// Renders one block per date range row; a row whose fields are all zero renders as empty
		/// and is left out, together with its caption.
		/// </summary>
		string RenderReportByDateContent()
		{
			StringBuilder lBuilder = new StringBuilder();

			if (mResultMatrixByDate != null)
			{
				for (int lRowIndex = 0; lRowIndex <= mResultMatrixByDate.NbRows - 1; lRowIndex++)
				{
					string lReportLine = RenderSingleReportLineContent(mResultMatrixByDate, lRowIndex);

					if (lReportLine != string.Empty)
					{ 
						// The plain-text template text is the group-field placeholder, so this
						// Replace fills the caption into the HTML template and turns the
						// plain-text template into the caption itself; the table-width replace
						// changes nothing in plain text.
						string lReportCaption = mLineHeaderTemplate.Replace(LineHeaderTemplate_PlainText, mResultMatrixByDate.GetRowCaption(lRowIndex)).Replace("{{TableWidth}}", "100%");
						string lAircraftFlown = string.Empty;

                        if (mConfiguration.DisplayAircraftTypes)
							lAircraftFlown = RenderAircraftFlown(mResultMatrixByDate, lRowIndex);

                        switch (mRenderFormat)
						{
							case RenderFormatVariant.Html:
								{
									lBuilder.Append(lReportCaption);
									lBuilder.AppendLine();
									lBuilder.Append("<table width='100%'>");
									lBuilder.Append(lReportLine);
									lBuilder.Append("</table><br/>");
									lBuilder.AppendLine();
									lBuilder.Append(lAircraftFlown);
									lBuilder.Append("<br/>");
									lBuilder.AppendLine();
									break;
								}
							case RenderFormatVariant.PlainText:
								{
									lBuilder.Append(lReportCaption);
									lBuilder.AppendLine();
									lBuilder.Append(lReportLine);
									lBuilder.Append(lAircraftFlown);
									lBuilder.AppendLine();
									break;
                                }
						}
					}
				}                
			}

			return lBuilder.ToString();
		}

		string RenderReportByAircraftContent()
		{
			StringBuilder lBuilder = new StringBuilder();

			if (mResultMatrixByAircraft != null)
			{
				for (int lRowIndex = 0; lRowIndex <= mResultMatrixByAircraft.NbRows - 1; lRowIndex++)
				{
					string lReportLine = RenderSingleReportLineContent(mResultMatrixByAircraft, lRowIndex);

					if (lReportLine != string.Empty)
					{
						int lAircraftGroupingDepth = 100;
						// The width is fixed at 100, and the same value goes into both the caption
						// table and the field table.
						string lReportCaption = mLineHeaderTemplate.Replace(LineHeaderTemplate_PlainText, mResultMatrixByAircraft.GetRowCaption(lRowIndex)).Replace("{{TableWidth}}", $"{lAircraftGroupingDepth}%");

                        switch (mRenderFormat)
                        {
                            case RenderFormatVariant.Html:
                                {
									lBuilder.Append("<div align='right'>");
									lBuilder.Append(lReportCaption);
									lBuilder.AppendLine();
									lBuilder.AppendFormat("<table width='{0}%'>", lAircraftGroupingDepth);
									lBuilder.Append(lReportLine);
									lBuilder.Append("</table></div><br/>");
									lBuilder.AppendLine();
                                }
                                break;
                            case RenderFormatVariant.PlainText:
                                {
                                    lBuilder.Append(lReportCaption);
                                    lBuilder.AppendLine();
                                    lBuilder.Append(lReportLine);
                                    lBuilder.AppendLine();
                                }
                                break;
                        }
					}
				}
			}

			return lBuilder.ToString();
		}

		/// <summary>
		/// Same layout as the by-date body but for the single summary row; it serves both as the
		/// grand totals and as the career summary body.
		/// </summary>
		string RenderReportSummaryContent()
		{
			StringBuilder lBuilder = new StringBuilder();

			if (mResultMatrixSummary != null)
			{
				for (int lRowIndex = 0; lRowIndex <= mResultMatrixSummary.NbRows - 1; lRowIndex++)
				{
					string lReportLine = RenderSingleReportLineContent(mResultMatrixSummary, lRowIndex);

					if (lReportLine != string.Empty)
					{
						string lReportCaption = mLineHeaderTemplate.Replace(LineHeaderTemplate_PlainText, mResultMatrixSummary.GetRowCaption(lRowIndex)).Replace("{{TableWidth}}", "100%");
						string lAircraftFlown = string.Empty;

						if (mConfiguration.DisplayAircraftTypes)
							lAircraftFlown = RenderAircraftFlown(mResultMatrixSummary, lRowIndex);

						switch (mRenderFormat)
						{
							case RenderFormatVariant.Html:
								{
									lBuilder.Append(lReportCaption);
									lBuilder.AppendLine();
									lBuilder.Append("<table width='100%'>");
									lBuilder.Append(lReportLine);
									lBuilder.Append("</table><br/>");
									lBuilder.AppendLine();
									lBuilder.Append(lAircraftFlown);
									lBuilder.Append("<br/>");
									lBuilder.AppendLine();
									break;
								}
							case RenderFormatVariant.PlainText:
								{
									lBuilder.Append(lReportCaption);
									lBuilder.AppendLine();
									lBuilder.Append(lReportLine);
									lBuilder.Append(lAircraftFlown);
									lBuilder.AppendLine();
									break;
								}
						}
					}
				}
			}

			return lBuilder.ToString();
		}
	
		/// <summary>
		/// Lays out the row's columns as cells, mFieldsPerLine to a group, showing zero values only
		/// when DisplayZeroField is set. It returns an empty string when no column is above zero,
		/// even if zero fields were laid out, which is how callers drop empty rows.
		/// </summary>
		string RenderSingleReportLineContent(ResultMatrix pMatrix, int pRowIndex)
		{
			StringBuilder lBuilder = new StringBuilder();
			bool lHasData = false;
			int lFieldCount = 0;

			for (int lColumnsIndex = 0; lColumnsIndex <= pMatrix.NbColumns - 1; lColumnsIndex++)
			{
				double lRecordValue = pMatrix[lColumnsIndex, pRowIndex];
				lHasData = lHasData || lRecordValue > 0;

				if (mConfiguration.DisplayZeroField || lRecordValue > 0)
				{
					// The column type chooses the formatter; a type not listed gives an empty
					// value, but the field name is still shown.
					string lDataType = pMatrix.ColumnTypes[lColumnsIndex];

					string lValue = string.Empty;

					switch (lDataType)
					{
						case "FLIGHTTIME":
							// Convert.ToInt32 rounds to the nearest even integer, so a sum of 2.5
							// becomes 2 and 3.5 becomes 4 before formatting.
							lValue = FlightTimeHelper.ToFormattedString(Convert.ToInt32(lRecordValue));
							break;
						case "POSINTEGER":
						case "FLIGHTDISTANCE":
						case "BOOL":
							lValue = Convert.ToInt32(lRecordValue).ToString();
							break;
						case "DISTANCE":
							lValue = DistanceHelper.ToFormattedString(lRecordValue, false);
							break;
						case "MONEY":
							lValue = lRecordValue.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
							break;
					}

					if (lFieldCount == 0)
					{
						if (mRenderFormat == RenderFormatVariant.Html)
							lBuilder.Append("<tr>");

						lFieldCount = 0;
					}

					// For HTML with 3 fields per line and 5 shown fields, this gives a full row of
					// 3 cells, then a row of 2 that the block below pads with one blank cell pair.
					lBuilder.Append(mOneFieldTemplate.Replace("{{FieldValue}}", lValue).Replace("{{FieldName}}", pMatrix.GetColumnCaption(lColumnsIndex)));
					lFieldCount++;

					if (lFieldCount == mFieldsPerLine)
					{
						if (mRenderFormat == RenderFormatVariant.Html)
							lBuilder.Append("</tr>");

						lFieldCount = 0;
					}
				}
			}

			if (lFieldCount > 0 && mRenderFormat == RenderFormatVariant.Html)
			{
				for (int i = lFieldCount; i <= mFieldsPerLine - 1; i++)
				{
					lBuilder.Append(mOneFieldTemplate.Replace("{{FieldValue}}", "&nbsp;").Replace("{{FieldName}}", "&nbsp;"));
				}

				lBuilder.Append("</tr>");
			}

			if (!lHasData)
				return string.Empty;
			else
				return lBuilder.ToString();
		}
        /// <summary>
        /// With registrations enabled, lists each flown type with its sorted registrations;
        /// otherwise gives a comma-joined, sorted list of type names. An empty result is returned
        /// without the surrounding label, so nothing is printed for rows with no aircraft recorded.
        /// </summary>
        string RenderAircraftFlown(ResultMatrix pMatrix, int pRowIndex)
        {
            var lValue = string.Empty;
            Dictionary<int, HashSet<int>> lDictionary = pMatrix.GetRowAttribute(pRowIndex, "AircraftFlown") as Dictionary<int, HashSet<int>>;

            if (lDictionary != null)
			{
                string lFormat = string.Empty;

                switch (mRenderFormat)
                {
                    case RenderFormatVariant.Html:
                        lFormat = "<table><tr><td><table><tr><td valign=\"top\" align=\"right\" nowrap>Aircraft Types Flown:</td><td align=\"left\">{{AirTypes}}</td></tr></table></td></tr></table>";
                        break;
                    case RenderFormatVariant.PlainText:
                        lFormat = Environment.NewLine + "Aircraft Types Flown:" + Environment.NewLine + "{{AirTypes}}" + Environment.NewLine;
                        break;
                }

                if (mConfiguration.DisplayAircraftRegistrations)
				{
					// Names come from the caches, so an id missing from them shows as an empty
					// name and sorts before the others under the default string comparison.
					Tuple<string, string[]>[] lSummary = lDictionary
											.Select(x => Tuple.Create(GetCachedAircraftTypeName(x.Key), 
																	x.Value.Select(y => GetCachedAircraftRegistrationName(y)).OrderBy(y => y).ToArray()))
											.OrderBy(x => x.Item1).ToArray();


                    if (lSummary.Length > 0)
                    {
                        switch (mRenderFormat)
                        {
                            case RenderFormatVariant.Html:
                                {
                                    var lBuilder = new StringBuilder();
                                    lBuilder.Append("<ul>");
                                    foreach (var lElement in lSummary)
                                    {
                                        lBuilder.Append($"<li>{lElement.Item1}: {string.Join(", ", lElement.Item2)}</li>");
                                    }
                                    lBuilder.Append("</ul>");

                                    lValue = lBuilder.ToString();
                                }

                                break;
                            case RenderFormatVariant.PlainText:
                                {
                                    var lBuilder = new StringBuilder();
                                    foreach (var lElement in lSummary)
                                    {
                                        lBuilder.Append("   " + lElement.Item1);
                                        lBuilder.AppendLine();
                                        // Plain text puts each registration on its own line,
                                        // indented further than its type name.
                                        lBuilder.Append(string.Join(Environment.NewLine, lElement.Item2.Select(x => "      " + x)));
                                        lBuilder.AppendLine();
                                    }

                                    lValue = lBuilder.ToString();
                                }

                                break;
                        }
                    }
                }
				else if (mConfiguration.DisplayAircraftTypes)
                {
                    lValue = string.Join(", ", lDictionary.Keys.Select(x => GetCachedAircraftTypeName(x)).OrderBy(x => x));
				}

				if (lValue != string.Empty)
					lValue = lFormat.Replace("{{AirTypes}}", lValue);
			}

            return lValue;
        }

		string RenderPilotInfo()
		{
			StringBuilder lBuilder = new StringBuilder();

			// Accepts any newline style, trims each line and drops blank ones; the first remaining
			// line is treated as the name line that can be shown in bold.
			string[] lPilotLines = (mConfiguration.PilotInfo ?? string.Empty).Trim().Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None).Select(x => x.Trim()).Where(x => x != string.Empty).ToArray();

			if (lPilotLines.Length != 0)
			{
                if (mRenderFormat == RenderFormatVariant.Html)
                {
                    string lPilotAlign = "center";

                    switch (mConfiguration.PilotAlign)
                    {
                        case StandardReportConfiguration.HorizontalAlignVariant.Left:
                            lPilotAlign = "left";
                            break;
                        case StandardReportConfiguration.HorizontalAlignVariant.Right:
                            lPilotAlign = "right";
                            break;
                        default:
                            lPilotAlign = "center";
                            break;
                    }

                    lBuilder.AppendFormat("<table cellpadding=\"0\" width=\"100%\"><tr align=\"{0}\"><td>", lPilotAlign);

                    // A size of "0" means no size attribute is written, so the font tag keeps the
                    // page's default size.
                    if (mConfiguration.PilotInfoFontSize != "0")
                        lBuilder.AppendFormat("<font size=\"{0}\">", mConfiguration.PilotInfoFontSize);
                    else
                        lBuilder.AppendFormat("<font>");

                    if (mConfiguration.PilotInfoNameInBold)
                        lBuilder.AppendFormat("<b>{0}</b><br>", lPilotLines[0]);
                    else
                        lBuilder.AppendFormat("{0}<br>", lPilotLines[0]);

                    for (int i = 1; i <= lPilotLines.Length - 1; i++)
                    {
                        lBuilder.AppendFormat("{0}<br>", lPilotLines[i]);
                    }

                    lBuilder.AppendFormat("</font>");
                    lBuilder.Append("</td></tr></table><br/>");
                }
                else
                {
                    // Plain text writes the lines as they are, followed by two blank lines to
                    // separate them from the report body.
                    for (int i = 0; i <= lPilotLines.Length - 1; i++)
						lBuilder.AppendLine(lPilotLines[i]);

					lBuilder.AppendLine();

					lBuilder.AppendLine();
				}
			}

			return lBuilder.ToString();
		}

		/// <summary>
		/// Uses today's date formatted in the current culture, as a centred table in HTML or as
		/// text padded with blank lines in plain text.
		/// </summary>
		string RenderGenerationDate()
		{
			string lValue = string.Empty;

			if (mRenderFormat == RenderFormatVariant.Html)
				lValue = "<table cellpadding=\"4\" width=\"100%\"><tr align=\"center\"><td>Report generated by flightlog.example on " + DateTime.Today.ToString("MMMM d, yyyy") + "</td></tr></table>";
			else
				lValue = Environment.NewLine + Environment.NewLine + "Report generated by flightlog.example " + Environment.NewLine + " on " + DateTime.Today.ToString("MMMM d, yyyy") + "."
																							+ Environment.NewLine + Environment.NewLine;

			return lValue;
		}

		/// <summary>
		/// Shows the configured start and end dates, which are the same inclusive bounds LoadData
		/// puts into the filter.
		/// </summary>
		public string RenderDateRangeMessage()
		{
			string lMessage = string.Empty;

			if (mRenderFormat == RenderFormatVariant.Html)
				lMessage = Environment.NewLine + "<table cellpadding=\"0\" cellspacing=\"0\" width=\"100%\" style=\"margin-bottom:9pt;\"><tr align=\"left\"><td><b>Date range:</b> from " + mConfiguration.StartDate.ToString("MMMM d, yyyy") + " to " + mConfiguration.EndDate.ToString("MMMM d, yyyy") + "</td></tr></table>" + Environment.NewLine;
			else
				lMessage = Environment.NewLine + mConfiguration.StartDate.ToString("MMMM d, yyyy") + " to " + mConfiguration.EndDate.ToString("MMMM d, yyyy") + Environment.NewLine;

			return lMessage;
		}

		const int GroupLevelMargin = 5;

		/// <summary>
		/// TableWidth and GroupField are filled for each caption by the render methods.
		/// </summary>
		const string LineHeaderTemplate_Html = "<table width='{{TableWidth}}'><tr><td align='left'><b>{{GroupField}}</b><br/><hr color='#000000' width='100%'></td></tr></table>";
		const string LineHeaderTemplate_PlainText = "{{GroupField}}";

		/// <summary>
		/// FieldWidth and ValueWidth are filled once in LoadData, and FieldName and FieldValue for
		/// each cell in RenderSingleReportLineContent.
		/// </summary>
		const string OneFieldTemplate_Html = "<td align='right' width='{{FieldWidth}}'>{{FieldName}}</td><td align='right' width='{{ValueWidth}}'>{{FieldValue}}</td>";
		const string OneFieldTemplate_PlainText = "  {{FieldName}}:  {{FieldValue}}";

		/// <summary>
		/// Set by LoadData according to the render format; before LoadData runs they hold 0 and
		/// null.
		/// </summary>
		int mFieldsPerLine = 0;
		string mOneFieldTemplate = null;
		string mLineHeaderTemplate = null;

		/// <summary>
		/// Null until the matching GetCached method runs; after the first load they are reused for
		/// the rest of this report's lifetime.
		/// </summary>
		Dictionary<int, string> mAircraftGroupNameById = null;
		Dictionary<int, string> mAircraftTypeNameById = null;
        Dictionary<int, string> mAircraftRegistrationNameById = null;
    }
}
