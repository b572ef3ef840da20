/*
 * Builds the HTML table of the logbook page for a list of flights and returns it as one string.
 * GetFlightsTable resolves the application data and picks the header colour by logbook mode. It
 * then joins a prior-totals row, the two-row column header, one row per flight and two bottom
 * totals rows. The row builders share static fields (flights, header colour, application data,
 * prior-totals flag), and GetFlightsTable must set them before the builders and IsScheduledMode
 * can work. Flight rows come from batched queries that are turned into dictionaries keyed by
 * flight or lookup ID before any row is written, plus one approach query per flight when that
 * setting is on. Column layout follows LogbookConfiguration, and hidden fields are skipped.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Ralrevia;
using TinyIoC;
using Vici.CoolStorage;

namespace Dallatix.Core
{
	/// <summary>
	/// Every member is static, so the fields below are shared by all callers and overwritten by
	/// each GetFlightsTable call.
	/// </summary>
	public class LogbookTableGenerator
	{
		static CSList<Flight>	mFlights;
		static string			mTableHeader;
		/// <summary>
		/// Chosen per mode by GetFlightsTable and used by the header rows and the totals label
		/// cells.
		/// </summary>
		static string			mHeaderBgColor;
		/// <summary>
		/// Set only by the overload that takes pIsPriorTotalButtonVisible, and forced off in
		/// scheduled mode; the other overload leaves it as the last call set it, false before any
		/// call.
		/// </summary>
		static bool				mIsPriorTotalButtonVisible = false;

		/// <summary>
		/// Resolved from the TinyIoC container at the start of each GetFlightsTable call;
		/// IsScheduledMode reads it, so NewFlightButton and the action cells need it set first.
		/// </summary>
		static ApplicationData mApplicationData;

		/// <summary>
		/// Rebuilt on every read from the current configuration, the hidden-field list and
		/// mHeaderBgColor, so it reflects the colour chosen by the most recent GetFlightsTable
		/// call.
		/// </summary>
		public static string TableHeader
		{
			get
			{
				mTableHeader = FormTableHeaderFields();
				return mTableHeader;
			}
		}

		/// <summary>
		/// Compares LogbookMode with the scheduled-flight record type; this needs mApplicationData,
		/// which is set only inside GetFlightsTable.
		/// </summary>
		private static bool IsScheduledMode
		{
			get { return mApplicationData.LogbookMode.Equals(RecordTypeHelper.FlightScheduled); }
		}

		/// <summary>
		/// Builds one totals row per entry of pTotalsValues, labelled by the matching pHeader
		/// entry, and aligns each value under its column. Values are indexed by totalled field in
		/// configuration order, hidden ones included. Example: DATE, visible FLIGHTNUMBER and ACREG
		/// have no totals, then come totalled TFT, hidden totalled NIGHT, totalled PIC and
		/// untotalled ROUTE. The label cell gets colspan 3, TFT shows values[0], NIGHT uses
		/// values[1] without a cell, PIC shows values[2], and the closing cell gets colspan 2.
		/// </summary>
		private static string FormTotalsByValues(string[] pHeader, params string[][] pTotalsValues)
		{
			StringBuilder lTotalsRow = new StringBuilder();

			int lRowCount = pTotalsValues.Count();
			// The New Flight cell spans every totals row, so its rowspan is the number of value
			// arrays; it is written here on the left and again at the end of the first row.
			lTotalsRow.Append(NewFlightButton(lRowCount));

			// FieldCount includes hidden fields; visibility is checked per field inside the loop.
			int lFieldCount = LogbookConfiguration.Instance.FieldCount;
			for (int i = 0; i < pTotalsValues.Count(); i++)
			{
				// Per-row state: lIsFirstTotal means the label cell is still open, lTempTotalRows
				// counts visible untotalled columns not yet covered by a cell, and lTotalsIndex
				// walks pTotalsValues[i].
				bool lIsFirstTotal = true;
				int lTempTotalRows = 0;
				int lTotalsIndex = 0; // The index to pTotalValues

				// this has to happen first
				lTotalsRow.Append((i == 0) ? string.Empty : "<tr>");
				// The label cell's width stays as the @colspan placeholder until the first
				// totalled field shows how many columns come before it; the caller opens the first
				// row's <tr>.
				lTotalsRow.AppendFormat("<td colspan=@colspan bgcolor=\"{0}\" style=\"text-align:right;\">", mHeaderBgColor);

				// Normally, we would only display the Prior Totals button on the multi-page logbook.  
				// The mIsPriorTotalButtonVisible flag can be used to indicate that we really want to display Prior Totals
				// For specific occasions
				if (pHeader[i].Equals("Totals Brought Forward") && mIsPriorTotalButtonVisible)
				{
					// Floated left inside the label cell, so the label text stays right-aligned
					// beside it.
					lTotalsRow.Append("<a style=\"float:left;\" class=\"buttonized\" href=\"currentLogbookPage.html?ACTION=PRIORTOTALS\">&nbsp;Prior Totals&nbsp;</a>");
				}

				lTotalsRow.Append("<span style=\"line-height:28px;\"><font face=helvetica>");

				for (int j = 0; j < lFieldCount; j++)
				{
					FlightFieldConfiguration fieldConfig = LogbookConfiguration.Instance[j];

					switch (fieldConfig.FieldName)
					{
						// Flight number and distance flown count as a column here when they are
						// visible, and never get a total.
						case "FLIGHTNUMBER":
						case "DISTANCEFLOWN":
							if (!Setting.HIDEFIELD_LIST[fieldConfig.FieldName])
								lTempTotalRows++;
							continue;
					}

					if (fieldConfig.HasTotal)
					{
						if (lIsFirstTotal)
						{
							// Replace scans the whole builder, but earlier rows' placeholders are
							// already replaced, so only this row's label cell changes; it spans
							// the visible untotalled columns before the first totalled field.
							lTotalsRow = lTotalsRow.Replace("@colspan", lTempTotalRows.ToString());
							lTotalsRow.AppendFormat("{0}</font></span></td>", pHeader[i]);
							lIsFirstTotal = false;
							lTempTotalRows = 0;
						}

						// Fills the gap of visible untotalled columns between two totalled ones
						// with one blank cell.
						if (lTempTotalRows != 0)
						{
							lTotalsRow.AppendFormat("<td colspan=\"{0}\" bgcolor=\"#336699\"></td>", lTempTotalRows);
							lTempTotalRows = 0;
						}

						// Check to see if this field needs to be hidden
						if (!Setting.HIDEFIELD_LIST[fieldConfig.FieldName])
						{
							lTotalsRow.AppendFormat("<td align=center bgcolor=\"#ffffcc\"><font face=\"helvetica\">{0}</font></td>", pTotalsValues[i][lTotalsIndex]);
						}

						// Advances even for hidden fields, because the value arrays hold one entry
						// per totalled field whether it is shown or not.
						lTotalsIndex++;
					}
					else
						if (!Setting.HIDEFIELD_LIST[fieldConfig.FieldName])
						lTempTotalRows++;
				}

				// The closing cell covers the visible untotalled columns after the last total,
				// plus one for the remarks column that FormTableHeaderFields adds after the
				// fields.
				lTotalsRow.AppendFormat("<td colspan=\"{0}\"  bgcolor=\"#336699\">", ++lTempTotalRows);
				// The right-hand New Flight cell is written only in the first row, where its
				// rowspan covers the rows below.
				lTotalsRow.Append((i == 0) ? NewFlightButton(lRowCount) : string.Empty);
				// The last row is left open; GetFlightsTable closes it.
				lTotalsRow.Append((i != (pTotalsValues.Count() - 1)) ? "</tr>" : string.Empty);
			}

			return lTotalsRow.ToString();
		}

		/// <summary>
		/// Returns one cell with a rollover link to a new scheduled flight in scheduled mode, or to
		/// a new flight otherwise; pRowspan lets it stand beside several totals rows.
		/// </summary>
		private static string NewFlightButton(int pRowspan)
		{
			string rString = "<td rowspan=\"" + pRowspan + "\" align=\"center\" bgcolor=\"#000033\">";
			if (IsScheduledMode)
				rString += HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=NEWSCHEDULE&XID=0", Ralrevia.RalreviaHelper.Images.LOG_NEWSCHEDULE_ROLLED.ToFileUrl(), Ralrevia.RalreviaHelper.Images.LOG_NEWSCHEDULE_NORMAL.ToFileUrl(), "New Scheduled Flight");
			else
				rString += HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=NEW&XID=0", Ralrevia.RalreviaHelper.Images.LOG_NEWFLIGHT_ROLLED.ToFileUrl(), Ralrevia.RalreviaHelper.Images.LOG_NEWFLIGHT_NORMAL.ToFileUrl(), "New Flight");

			rString += "</td>";
			return rString;
		}

		/// <summary>
		/// Builds the two header rows. A field with a section gets its caption in the second row,
		/// under a section cell in the first row whose colspan counts consecutive visible fields of
		/// that section. A field without a section takes both rows. Example: visible DATE (no
		/// section), TFT and PIC in section Time, NIGHT in section Conditions. The first row is
		/// Actions, DATE, Time colspan 2, Conditions colspan 1, Remarks, Actions, and the second
		/// row is TFT, PIC, NIGHT. A section that comes back after another one starts a new cell.
		/// </summary>
		private static string FormTableHeaderFields()
		{
			string captionRow = "<tr bgcolor=\"" + mHeaderBgColor + "\">";
			string sectionRow = "<tr bgcolor=\"" + mHeaderBgColor + "\">";

			int lFieldCount = LogbookConfiguration.Instance.FieldCount;

			int captionColspan = 0;

			// Used at both ends of the first row, matching the action columns of the flight rows.
			const string actions = "<td rowspan=\"2\" align=\"center\"><font face=\"helvetica\">Actions</font></td>";
			// Add the Action column
			captionRow += actions;

			string section = "";
			for (int i = 0; i < lFieldCount; i++)
			{
				FlightFieldConfiguration field = LogbookConfiguration.Instance[i];

				// Check to see if this field needs to be hidden
				if (Setting.HIDEFIELD_LIST[field.FieldName])
					continue;

				if (field.Section != "")
				{
					if (field.Section != section)
					{
						// Only the previous section's cell still carries the placeholder, so this
						// sets its width before a new one is added; on the first section there is
						// nothing to replace yet.
						if (section != "")
							captionRow = captionRow.Replace("@colspan", captionColspan.ToString());

						captionColspan = 0;

						captionRow += "<td colspan=@colspan align=\"center\"><font face=\"helvetica\">" + field.Section + "</font></td>";
						section = field.Section;
					}
					captionColspan++;
					sectionRow += "<td align=\"center\"><font face=\"helvetica\">" + field.Caption + "</font></td>";
				}
				else
				{
					captionRow += "<td rowspan=\"2\" align=\"center\"><font face=\"helvetica\">" + field.Caption + "</font></td>";
				}
			}

			// Sets the width of the last section cell; if no visible field has a section, there is
			// no placeholder and this changes nothing.
			captionRow = captionRow.Replace("@colspan", captionColspan.ToString());

			// Remarks / Atts
			captionRow += "<td rowspan=2" + "><font face=helvetica>Remarks / Endorsements / Certificates / Journal / Photos, etc.</font></td>";

			// The right-hand Actions cell ends the first row, and the second row with the section
			// captions follows.
			return captionRow + actions + sectionRow + "</tr>";
		}

		/// <summary>
		/// Generate the total lines and contents, independent of this class to enable paging for large amount of database records.
		/// </summary>
		/// <param name="pFlights">Flights coolstorage list. Used to query for the database values for each column.</param>
		/// <param name="pIncTddTotalValues">Grand/incremental totals value. Displayed on bottom of the table</param>
		/// <param name="pTopTotalValues">Prior totals value. Displayed on top of the table.</param>
		/// <param name="pTotalOnPage">Total numbers on the current page (paging). Displayed on the bottom of the table.</param>
		/// <returns></returns>
		public static string GetFlightsTable(
			CSList<Flight> pFlights, string[] pIncTddTotalValues
			, string[] pTopTotalValues, string[] pTotalOnPage, bool pIsPriorTotalButtonVisible, string pFilterDescription = "")
		{
			// determine if we are in flights or Scheduled mode
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

			// Prior totals are never offered in scheduled mode; the flag goes into the static
			// field before delegating, because the overload called next does not set it.
			mIsPriorTotalButtonVisible = pIsPriorTotalButtonVisible && !IsScheduledMode;

			return GetFlightsTable(pFlights, pIncTddTotalValues, pTopTotalValues, pTotalOnPage, pFilterDescription);
		}

		/// <summary>
		/// Generate the total lines and contents, independent of this class to enable paging for large amount of database records.
		/// </summary>
		/// <param name="pFlights">Flights coolstorage list. Used to query for the database values for each column.</param>
		/// <param name="pIncTddTotalValues">Grand/incremental totals value. Displayed on bottom of the table</param>
		/// <param name="pTopTotalValues">Prior totals value. Displayed on top of the table.</param>
		/// <param name="pTotalOnPage">Total numbers on the current page (paging). Displayed on the bottom of the table.</param>
		/// <returns></returns>
		public static string GetFlightsTable(
			CSList<Flight> pFlights, string[] pIncTddTotalValues
			, string[] pTopTotalValues, string[] pTotalOnPage, string pFilterDescription = "")
		{
			// Kept for FormTableDataFields, which reads the flight IDs from it.
			mFlights = pFlights;

			// Resolved again here because this overload can also be called directly.
			mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();

			// Header and label cells are green in scheduled mode and blue otherwise.
			if (IsScheduledMode)
			{
				mHeaderBgColor = "#ccffcc";
			}
			else
			{
				mHeaderBgColor = "#bbd9ee";
			}

			StringBuilder lTable = new StringBuilder();
			lTable.Append("<table border=\"1\" bordercolor=\"black\" cellspacing=\"0\">");
			lTable.Append("<tr>");
			// Top: a single totals row labelled Totals Brought Forward, filled from
			// pTopTotalValues.
			lTable.Append(FormTotalsByValues(new string[] { "Totals Brought Forward" }, pTopTotalValues));
			// Read only after mHeaderBgColor is set, because the property rebuilds the header with
			// it.
			lTable.Append(TableHeader);
			lTable.Append("</tr>");
			lTable.Append("</tr>");
			lTable.Append(FormTableDataFields());
			// Bottom: page totals, then grand totals, as two rows that share the New Flight cells.
			lTable.Append(FormTotalsByValues(new string[] { "Totals This Page", "Grand Totals Including This Page" }, pTotalOnPage, pIncTddTotalValues));
			lTable.Append("</tr>");
			lTable.Append("</table>");
			// Appended after the table as given, so it may carry its own markup.
			lTable.Append(pFilterDescription);

			return lTable.ToString();
		}

		/// <summary>
		/// Writes one row per flight: actions, one cell per visible configured field, a remarks
		/// cell with icons and an optional approach list, and actions again. All page data comes
		/// from batched queries on the ID list of mFlights, turned into dictionaries so that each
		/// cell is a lookup. The only per-flight query is the approach list when
		/// SHOW_IAP_LIST_IN_COMMENTS is set. Row order follows Flight.ConfiguredOrderByClauseSql,
		/// not the order of mFlights.
		/// </summary>
		private static string FormTableDataFields()
		{
			string lRows = string.Empty;
			int lFieldCount = LogbookConfiguration.Instance.FieldCount;

			// Get the flights.
			string lFlightsJoinedBy = string.Join(",", mFlights.Select(x => x.ID));

			List<string> lAircraftFieldNames = new List<string>();
			List<string> lAirportFieldNames = new List<string>();
			List<string> lPersonFieldNames = new List<string>();
			List<string> lTextLookupFieldNames = new List<string>();
			List<int> lAircraftIDs = new List<int>();
			List<int> lAirportIDs = new List<int>();
			List<int> lPersonIDs = new List<int>();
			List<int> lTextLookupIDs = new List<int>();

			// Set when a field of type ROUTEVIA exists; such a field is not a LOG column, and its
			// airports come from the ROUTEVIA table instead.
			bool lHasMultipleAirports = false;

			// Select all flight fields from LOG for the flights.
			string lSql = "SELECT XID";

			// Category cells read TOTALFLIGHTTIME from each record, so the column is selected here
			// whenever IsLoggingTotalFlightTime is false.
			if (!LogbookConfiguration.Instance.IsLoggingTotalFlightTime)
			{
				//Always add TotalFlightTime at the end - for above/below gaining/losing the Description
				lSql += ",TOTALFLIGHTTIME";
			}

			for (int i = 0; i < LogbookConfiguration.Instance.FieldCount; i++)
			{
				FlightFieldConfiguration fieldConfig = LogbookConfiguration.Instance[i];

				// Every field except ROUTEVIA ones becomes a selected column, hidden fields
				// included, so later reads by field name find their column.
				switch (fieldConfig.TypeName)
				{
					case "ROUTEVIA":
						{
							lHasMultipleAirports = true;
							break;
						}
					default:
						{
							lSql += "," + fieldConfig.FieldName;
							break;
						}
				}

				// Field names are collected per lookup kind so that their IDs can be resolved with
				// one list call each further down.
				switch (fieldConfig.TypeName)
				{
					case "ACREGISTRATION":
						lAircraftFieldNames.Add(fieldConfig.FieldName);
						break;
					case "AIRPORT":
						lAirportFieldNames.Add(fieldConfig.FieldName);
						break;
					case "PERSON":
						lPersonFieldNames.Add(fieldConfig.FieldName);
						break;
					case "TEXT":
					case "STEXT10":
					case "SIMULATORTYPE":
						lTextLookupFieldNames.Add(fieldConfig.FieldName);
						break;
					default:
						//The others (e.g. TimeOfDay) are directly displayed
						break;
				}
			}

			// CATCLASSPARADE is selected for the category cells; the ID list is placed into the
			// SQL text directly.
			lSql += ",CATCLASSPARADE FROM [LOG] WHERE XID IN (" + lFlightsJoinedBy + ") " + Flight.ConfiguredOrderByClauseSql;

			// Info query.
			CSGenericRecordList lInfoFlights = CSDatabase.RunQuery(lSql);


			// ETC Text query.
			CSGenericRecordList lEtcText = CSDatabase.RunQuery("SELECT XID, ETCTEXTTYPE FROM ETCTEXT WHERE XID IN (" + lFlightsJoinedBy +
				") ORDER BY XID");

			// Maps each flight ID to its ETC text types; flights without any are absent from the
			// dictionary.
			Dictionary<int, int[]> lEtcTextTypes =
				lEtcText.GroupBy(x => Convert.ToInt32(x["XID"]), y => Convert.ToInt32(y["ETCTEXTTYPE"]), (xid, etctexttypes) => new { XID = xid, EtcTextTypes = etctexttypes })
				.ToDictionary(x => x.XID, x => x.EtcTextTypes.ToArray());

			// Logphotos query.
			CSGenericRecordList lLogPhotos = CSDatabase.RunQuery(
				"SELECT XID, count(*) NBLOGPHOTOS FROM LOGPHOTOS WHERE XID IN (" + lFlightsJoinedBy + 
				") GROUP BY XID ORDER BY XID");

			// One entry per flight that has photos, holding its photo count.
			Dictionary<int, int> lLogPhotoInfo = lLogPhotos.ToDictionary(record => Convert.ToInt32(record["XID"]), record => Convert.ToInt32(record["NBLOGPHOTOS"]));

            
            //Documents 
            CSGenericRecordList lLogDocuments = CSDatabase.RunQuery(
				"SELECT XID, FILEPATH FROM LOGDOCUMENTS WHERE XID IN (" + lFlightsJoinedBy +
				") ORDER BY XID");

			// For each flight, the file paths are reduced to document counts per file type, and
			// each type later gets one icon in the remarks cell.
			Dictionary<int, Dictionary<Dallatix.Core.DataModels.LogDocument.FileTypeVariants, int>> lLogDocumentNbByFileTypes = 
				lLogDocuments.GroupBy(record => Convert.ToInt32(record["XID"]), record => record["FILEPATH"].ToString(), (xid, filepaths) => new {XID = xid, NbByFileType = Dallatix.Core.DataModels.LogDocument.ParseNbByFileTypes(filepaths.ToArray())})
                .ToDictionary(x => x.XID, x => x.NbByFileType);


			// Airports query.
			Dictionary<int, int[]> lAirports = null;

			CSGenericRecordList lRouteVia;

			if (lHasMultipleAirports)
			{
				lRouteVia = CSDatabase.RunQuery("SELECT XID, AIRPORTID FROM ROUTEVIA WHERE XID IN (" + lFlightsJoinedBy +
												") ORDER BY XID, ORDINAL");

				// Ordering by XID then ORDINAL, with GroupBy keeping source order inside a group,
				// gives each flight's airports in route order.
				lAirports = lRouteVia.GroupBy(x => Convert.ToInt32(x["XID"]), y => Convert.ToInt32(y["AIRPORTID"]), (xid, airportids) => new { XID = xid, AirportIDs = airportids })
					.ToDictionary(x => x.XID, x => x.AirportIDs.ToArray());

				// Route airports join the airport lookup, so their names come from the same cache.
				lAirportIDs.AddRange(lRouteVia.Select(x => Convert.ToInt32(x["AIRPORTID"])));
			}

			// IDs from every lookup field of every row are gathered, so each entity kind needs
			// only one GetList call; duplicates are passed along as collected.
			foreach (string lFieldName in lAircraftFieldNames)
				lAircraftIDs.AddRange(lInfoFlights.Select(x => Convert.ToInt32(x[lFieldName])));

			var lAircraftList = Aircraft.ListEntry.GetList(lAircraftIDs.ToArray());

			// Keyed by AIRCRAFTID; a cell whose ID is missing from the map shows empty.
			var lAircraftCacheMap = new Dictionary<int, Dallatix.Core.DataModels.Aircraft.ListEntry>(lAircraftList.ToDictionary(x => x.AIRCRAFTID, x => x));

			foreach (string lFieldName in lAirportFieldNames)
				lAirportIDs.AddRange(lInfoFlights.Select(x => Convert.ToInt32(x[lFieldName])));

			var lAirportList = Dallatix.Core.DataModels.Airport.ListEntry.GetList(lAirportIDs.ToArray());

			var lAirportCacheMap = new Dictionary<int, Dallatix.Core.DataModels.Airport.ListEntry>(lAirportList.ToDictionary(x => x.AIRPORTID, x => x));

			foreach (string lFieldName in lPersonFieldNames)
				lPersonIDs.AddRange(lInfoFlights.Select(x => Convert.ToInt32(x[lFieldName])));

			var lPersonList = Dallatix.Core.DataModels.Person.ListEntry.GetList(lPersonIDs.ToArray());

			var lPersonCacheMap = new Dictionary<int, Dallatix.Core.DataModels.Person.ListEntry>(lPersonList.ToDictionary(x => x.XID, x => x));

			foreach (string lFieldName in lTextLookupFieldNames)
				lTextLookupIDs.AddRange(lInfoFlights.Select(x => Convert.ToInt32(x[lFieldName])));

			var lTextLookupList = Dallatix.Core.DataModels.TextLookup.ListEntry.GetList(lTextLookupIDs.ToArray());

			var lTextLookupCacheMap = new Dictionary<int, Dallatix.Core.DataModels.TextLookup.ListEntry>(lTextLookupList.ToDictionary(x => x.TEXTLOOKUPID, x => x));
			
			// Process the data.
			if (lInfoFlights.Count > 0)
			{
				foreach (var record in lInfoFlights)
				{
					int lXId = Convert.ToInt32(record["XID"]);
					// Built once per flight and used for both the first and the last cell of the
					// row.
					string lActionBar = GetActionCollumnForFlight(lXId);

					lRows += "<tr>";

					lRows += "<td nowrap>";
					lRows += lActionBar;
					lRows += "</td>";

					// Column order follows the configuration and hidden fields are skipped,
					// matching the header rows.
					for (int i = 0; i < lFieldCount; i++)
					{
						string fieldValueString = string.Empty;

						FlightFieldConfiguration fieldConfig = LogbookConfiguration.Instance[i];
						string fieldType = fieldConfig.TypeName;
						string fieldName = fieldConfig.FieldName;

						// Check to see if this field needs to be hidden
						if (Setting.HIDEFIELD_LIST[fieldName])
							continue;

						// The TOTALFLIGHTTIME We add to the end of an SQL query is the value logged in the DB, NOT the calculated TFT
						if (fieldConfig.IsCategoryField)
						{
							// If current field contains this category (above parade sql)
							if (record["CATCLASSPARADE"].ToString().Contains(fieldName.Substring(9))) // CATCLASS (= 9 chars)
							{
								// Example: a field named CATCLASSXYZ shows the flight's
								// TOTALFLIGHTTIME if CATCLASSPARADE contains XYZ, and zero time
								// otherwise.
								fieldValueString = FlightTimeHelper.ToFormattedString((double)record["TOTALFLIGHTTIME"]);
							}
							else
							{
								fieldValueString = FlightTimeHelper.ToFormattedString(0.0);
							}
						}
						else
						{
							switch (fieldType)
							{
								//Check if this is an aircraft or airport related field and replace the ID with its appropriate values
								case "ACREGISTRATION":
									{
										// An ID absent from the map, such as zero, gives an empty
										// cell.
										int fieldValue = Convert.ToInt32(record[fieldName]);
										fieldValueString = lAircraftCacheMap.ContainsKey(fieldValue) ?  lAircraftCacheMap[fieldValue].REGISTRATION : string.Empty;
										break;
									}
								case "ACTYPE": 
								{
									// The model comes from the ACREG column, so it appears only
									// when that column is selected and its ID was collected by an
									// ACREGISTRATION field.
									int fieldValue = Convert.ToInt32(record["ACREG"]);
									fieldValueString = lAircraftCacheMap.ContainsKey(fieldValue) ? lAircraftCacheMap[fieldValue].MODEL : string.Empty;
									break;
								}
								case "AIRPORT":
									{
										int fieldValue = Convert.ToInt32(record[fieldName]);
										fieldValueString = lAirportCacheMap.ContainsKey(fieldValue) ? lAirportCacheMap[fieldValue].DisplayNameShort : string.Empty;
										break;
									}
								case "ROUTEVIA":
									{
										// lAirports is not null here, because a ROUTEVIA field
										// sets lHasMultipleAirports; a flight with no route
										// airports keeps an empty value, and an unknown airport ID
										// leaves an empty segment.
										if( lAirports.ContainsKey(lXId) )
											fieldValueString = string.Join("&nbsp;-&nbsp;", lAirports[lXId].Select(x => lAirportCacheMap.ContainsKey(x) ? lAirportCacheMap[x].DisplayNameShort : string.Empty ));

										// Separators go on both ends: airports A and B give -A-B-,
										// with non-breaking spaces around each dash.
										if (fieldValueString != string.Empty)
											fieldValueString = "&nbsp;-&nbsp;" + fieldValueString + "&nbsp;-&nbsp;";
										break;
									}
								case "PERSON":
									{
										int fieldValue = Convert.ToInt32(record[fieldName]);
										fieldValueString = lPersonCacheMap.ContainsKey(fieldValue) ? lPersonCacheMap[fieldValue].DisplayName : string.Empty;
										break;
									}
								case "TEXT":
								case "STEXT10":
								case "SIMULATORTYPE":
									{
										int fieldValue = Convert.ToInt32(record[fieldName]);

										switch (fieldName)
										{
											case "AIRLINE":
												// An airline that has a logo is shown as the image,
												// otherwise by its text.
												string lAirlineName = lTextLookupCacheMap.ContainsKey(fieldValue) ? lTextLookupCacheMap[fieldValue].THETEXT : string.Empty;
												string lAirlineLogoPath = Ralrevia.RalreviaHelper.AirlineCompanyLogos.ForName(lAirlineName);
												fieldValueString = lAirlineLogoPath != string.Empty ? "<img src ='" + lAirlineLogoPath.ToFileUrl() + "'/>" : lAirlineName;
												break;
											default:
												fieldValueString = lTextLookupCacheMap.ContainsKey(fieldValue) ? lTextLookupCacheMap[fieldValue].THETEXT : string.Empty;
												break;
										}

										break;
									}

								//Fields that need a special method just to format their values are checked too.
								case "DATE":
									// These direct casts need the column to come back as exactly
									// that type, or an InvalidCastException is thrown.
									fieldValueString = DateHelper.ToFormattedString((DateTime?)record[fieldName]);
									break;
								case "POSINTEGER":
									fieldValueString = PosIntegerHelper.ToFormattedString(Convert.ToInt32(record[fieldName]));
									break;
								case "FLIGHTTIME":
									fieldValueString = FlightTimeHelper.ToFormattedString((double)record[fieldName]);
									break;
								case "MONEY":
									fieldValueString = MoneyHelper.ToFormattedString((double)record[fieldName]);
									break;
								case "TIMEOFDAY":
									fieldValueString = TimeOfDayHelper.GetValidatedFormatted((string)record[fieldName]);
									break;
								case "BOOL":
									fieldValueString = ((bool)record[fieldName]) ? "TRUE" : "FALSE";
									break;
								case "DISTANCE":
									{
										if (fieldName == "FLIGHTDISTANCE")
											fieldValueString = DistanceHelper.ToFormattedString((double)record[fieldName], false);
										else
											//For the other distance fields, we can't convert it here because it may be a manually typed value (e.g. total distance)
											fieldValueString = record[fieldName].ToString();
										break;
									}
								default:
									{
										//These are our field option fields. Replaced with the actual field option text.
										if (FieldOption.IsFieldOptionField(fieldType))
											fieldValueString = FieldOption.GetNameForValue(Convert.ToInt32(record[fieldName]), fieldType);
										else
											fieldValueString = string.Empty;
									}
									break;
							}
						}

						// An empty value becomes a non-breaking space so the cell still renders.
						lRows += string.Format("<td style='text-align:center;font-family:Helvetica,sans-serif;' nowrap>{0}</td>", (fieldValueString == string.Empty) ? "&nbsp;" : fieldValueString);
					}

					lRows += "<td nowrap>";

					// Set once any icon is written, so that the approach list then starts on a new
					// line.
					bool bShouldGoOnNewlineForNextExtraInfo = false;

					// Extra info on same row
					if (lEtcTextTypes.ContainsKey(lXId))
					{
						// Iterate through the types of /ETC text
						foreach (int eType in lEtcTextTypes[lXId])
						{
							// Only types inside TypeNames and listed as user-editable get an icon,
							// linking to this flight and type.
							if (eType >= 0 && eType < EtcText.TypeNames.Length && 
								EtcText.UserEditableTypeList.Any(x => x.TypeId == eType))
							{
								lRows += " ";
								string etcImageSource = string.Empty;
								switch (eType)
								{
									case 0:
										etcImageSource = Ralrevia.RalreviaHelper.Images.ETCTEXTTYPE_ICON_0;
										break;
									case 1:
										etcImageSource = Ralrevia.RalreviaHelper.Images.ETCTEXTTYPE_ICON_1;
										break;
									case 2:
										etcImageSource = Ralrevia.RalreviaHelper.Images.ETCTEXTTYPE_ICON_2;
										break;
									case 3:
										etcImageSource = Ralrevia.RalreviaHelper.Images.ETCTEXTTYPE_ICON_3;
										break;
									case 4:
										etcImageSource = Ralrevia.RalreviaHelper.Images.ETCTEXTTYPE_ICON_4;
										break;
									case 5:
										etcImageSource = Ralrevia.RalreviaHelper.Images.ETCTEXTTYPE_ICON_5;
										break;
									case 6:
										etcImageSource = Ralrevia.RalreviaHelper.Images.ETCTEXTTYPE_ICON_6;
										break;
									case 7:
										etcImageSource = Ralrevia.RalreviaHelper.Images.ETCTEXTTYPE_ICON_7;
										break;
									case 8:
										etcImageSource = Ralrevia.RalreviaHelper.Images.ETCTEXTTYPE_ICON_8;
										break;
								}
								etcImageSource = etcImageSource.ToFileUrl();
								lRows += HtmlGenerator.GetRolloverImage(
										"currentLogbookPage.html?ACTION=ETCTEXT&XID=" + lXId + "&TYPE=" + eType,
										etcImageSource, etcImageSource, EtcText.TypeNames[eType]);
								bShouldGoOnNewlineForNextExtraInfo = true;
							}
						}
					}

					// Photo count followed by a single photo icon.
					if (lLogPhotoInfo.ContainsKey(lXId))
					{
						lRows += " ";
						lRows += lLogPhotoInfo[lXId];
						lRows += HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=PHOTOS&XID=" + lXId, Ralrevia.RalreviaHelper.Images.PHOTO_ICON.ToFileUrl(), Ralrevia.RalreviaHelper.Images.PHOTO_ICON.ToFileUrl(), "Photos");
						bShouldGoOnNewlineForNextExtraInfo = true;
					}

					// File Types.
					if (lLogDocumentNbByFileTypes.ContainsKey(lXId))
					{
						// Each file type adds its count, then an icon whose link ACTION names that
						// type.
						foreach (var fileTypeKvp in lLogDocumentNbByFileTypes[lXId])
						{
							lRows += " ";
							lRows += fileTypeKvp.Value;

							string iconImageFile = string.Empty;
							string iconFileType = string.Empty; 

							switch (fileTypeKvp.Key) 
							{ 
								case Dallatix.Core.DataModels.LogDocument.FileTypeVariants.Image:
									iconImageFile = Ralrevia.RalreviaHelper.Images.FILETYPE_ICON_IMG_SMALL.ToFileUrl();
									iconFileType = "IMAGES"; 
									break;
								case Dallatix.Core.DataModels.LogDocument.FileTypeVariants.PDF: 
									iconImageFile = Ralrevia.RalreviaHelper.Images.FILETYPE_ICON_PDF_SMALL.ToFileUrl();
									iconFileType = "PDF";  
										break;
								case Dallatix.Core.DataModels.LogDocument.FileTypeVariants.WordDocument:
									iconImageFile = Ralrevia.RalreviaHelper.Images.FILETYPE_ICON_DOC_SMALL.ToFileUrl();
									iconFileType = "DOC";
									break;
								default:
									iconImageFile = Ralrevia.RalreviaHelper.Images.FILETYPE_ICON_OTHER_SMALL.ToFileUrl();
									iconFileType = "OTHER"; 
									break;
							}

							lRows += HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=" + iconFileType + "&XID=" + lXId, iconImageFile, iconImageFile, string.Empty);

							bShouldGoOnNewlineForNextExtraInfo = true;
						}
					}

					// Runs one query per flight, inside the row loop.
					if (Setting.SHOW_IAP_LIST_IN_COMMENTS)
					{
						// Count the approaches of this flight per approach type, airport and runway, with the names of the type and the runway
						CSGenericRecordList lClist = CSDatabase.RunQuery(
											"SELECT T.Nb, LTRIM(RTRIM(IFNull(IAPTypes.IAPType, ''))) IAPTypeName, MyAirports.AirportId"
											+ ", LTRIM(RTRIM(IFNull(RWY.RWYI, ''))) RWYDisplayName FROM ( SELECT count(IAP.IAPId) As Nb, IAP.IAPTypeId, IAP.AirportId, IAP.RWYId FROM IAP"
											+ " WHERE IAP.XID=@XID GROUP BY IAP.IAPTypeId,IAP.AirportId,IAP.RWYId ) as T LEFT JOIN IAPTypes ON T.IAPTypeId=IAPTypes.IAPTypeId"
											+ " LEFT JOIN MyAirports ON T.AirportId=MyAirports.AirportId LEFT JOIN RWY ON T.RWYId=RWY.RWYId",
											"@XID", lXId);

						StringBuilder iaplist = new StringBuilder();
						foreach (var cItem in lClist)
						{
							// Each group writes its count when above one, then the type name, the
							// runway and the airport short name. Example: two approaches of type T
							// on runway R at airport P give "2 T R P<br/>".
							int lNb = 0;
							int.TryParse(cItem["Nb"].ToString(), out lNb);
							if (lNb > 1)
								iaplist.AppendFormat("{0} ", lNb);

							// The Iap type
							if (cItem["IAPTypeName"] != null && cItem["IAPTypeName"].ToString() != string.Empty)
								iaplist.AppendFormat("{0} ", cItem["IAPTypeName"]);

							// The Runway
							if (cItem["IAPTypeName"] != null && cItem["RWYDisplayName"].ToString() != string.Empty)
								iaplist.AppendFormat("{0} ", cItem["RWYDisplayName"]);

							//The Airport where the Iap is done
							if (cItem["AIRPORTID"] != null)
							{
								// lNb is reused here to hold the airport ID.
								int.TryParse(cItem["AIRPORTID"].ToString(), out lNb);
								Dallatix.Core.DataModels.Airport.ListEntry lAirport = Dallatix.Core.DataModels.Airport.ListEntry.GetById(lNb);
								iaplist.AppendFormat("{0}", lAirport.DisplayNameShort);
							}

							// Once the builder holds any text, this adds a line break after every
							// later group as well.
							if (iaplist.ToString() != string.Empty)
								iaplist.Append("<br/>");
						}

						// Add Approach title to string if there were approaches
						if (iaplist.ToString() != string.Empty)
						{
							// The line break is added only if icons were written before the
							// approach list.
							if( bShouldGoOnNewlineForNextExtraInfo )
								lRows += "<br/>";
							lRows += string.Format("<b>Approaches:</b><br/>{0}", iaplist.ToString());
						}
					}
					lRows += "</td>";

					lRows += "<td nowrap>";
					lRows += lActionBar;
					lRows += "</td>";

					lRows += "</tr>";
				}
			}
			// .. Or no flights were found.
			else
			{
				// The colspan is the configured field count, hidden fields included, plus three
				// for both action columns and the remarks column; only flights mode offers a New
				// Flight link.
				if (!IsScheduledMode)
					lRows += "<td colspan=" + (lFieldCount + 3) + "><br/><p align=\"center\">No flight records found for the current filter. Click <a href=currentLogbookPage.html?ACTION=NEW&XID=0>New Flight</a> to create one</p><br/></td></tr>";
				else
					lRows += "<td colspan=" + (lFieldCount + 3) + "><br/><p align=\"center\">There are no matching scheduled flights for the filter conditions that you have set.</p><br/></td></tr>";
			}

			return lRows;
		}

		/// <summary>
		/// Builds a borderless nested table of action links for one flight ID: Edit, Delete and
		/// Google Maps in both modes, Copy and Return only in flights mode, and Log it only in
		/// scheduled mode.
		/// </summary>
		private static string GetActionCollumnForFlight(int pId)
		{
			string rActionCell =
				"<table border=\"0\"><tr>" +
				"<td>" +
				(HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=EDIT&XID=" + pId, Ralrevia.RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(),
					Ralrevia.RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit")) +
				"</td>" +
				"<td>" +
				(HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=DELETE&XID=" + pId, Ralrevia.RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(),
					Ralrevia.RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete")) +
				"</td>" +
				"<td>" +
				(HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=VIEWINGOOGLEMAPS&XID=" + pId, Ralrevia.RalreviaHelper.Images.LOG_GOOGLEMAPS_ROLLED.ToFileUrl(),
					Ralrevia.RalreviaHelper.Images.LOG_GOOGLEMAPS_NORMAL.ToFileUrl(), "View in Google Maps")) +
				"</td>" +
				(
					IsScheduledMode ? string.Empty : (
				"<td>" +

					HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=COPY&XID=" + pId, Ralrevia.RalreviaHelper.Images.LOG_COPYFLIGHT_ROLLED.ToFileUrl(),
					Ralrevia.RalreviaHelper.Images.LOG_COPYFLIGHT_NORMAL.ToFileUrl(), "Copy") + "</td>"
					)
				) +
				(
					IsScheduledMode ? string.Empty : (
				"<td>" +

					HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=RETURN&XID=" + pId, Ralrevia.RalreviaHelper.Images.LOG_RETURNFLIGHT_ROLLED.ToFileUrl(),
					Ralrevia.RalreviaHelper.Images.LOG_RETURNFLIGHT_NORMAL.ToFileUrl(), "Return") + "</td>"
					)
				) +
				(
					!IsScheduledMode ? string.Empty : (
				"<td>" +

					HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=LOGIT&XID=" + pId, Ralrevia.RalreviaHelper.Images.LOG_LOGIT_ROLLED.ToFileUrl(),
					Ralrevia.RalreviaHelper.Images.LOG_LOGIT_NORMAL.ToFileUrl(), "Log it") + "</td>"
					)
				) +
				"</tr></table>";
			return rActionCell;
		}
	}
}
