/*
 * Builds the HTML for one page of the logbook: a "Totals Brought Forward" row, a two-row column
 * header, one row per flight, two closing totals rows, then an optional role summary table and a
 * filter notice. GetFlightsTable is the entry point. It stores the page's flights, header colour
 * class, filter flag and prior-totals flag in static fields, and the helpers it calls read those
 * fields, so they give correct output only after GetFlightsTable has set them. Totals rows, header
 * and data rows each walk LogbookConfiguration's fields in the same order and skip fields hidden
 * by Setting.HIDEFIELD_LIST, which keeps their columns aligned. FormTableDataFields runs one query
 * against LOG for the page's flight IDs, gathers related IDs and per-flight counts into
 * dictionaries with a few batch lookups, and then renders each cell by the field's configured
 * type. GetFlightNumber lazily builds a map from XID to running position, and GetFlightsTable
 * clears it on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.Logbook;
using Dallatix.Core.Ralrevia;
using Vici.Core;
using Vici.CoolStorage;

namespace Dallatix.Core
{
    /// <summary>
    /// Every member is static, so the cached header, flight list, colour class and flight-number
    /// map are shared by all callers and persist between calls.
    /// </summary>
    public class LogbookTableGenerator
    {
        /// <summary>
        /// TableHeader that returns full string every time
        /// </summary>
        public static string TableHeader
        {
            // Rebuilds the header on every read from the current configuration and mHeaderBgColor.
            // The cached field is overwritten each time and is never returned stale.
            get { mTableHeader = FormTableHeaderFields(); return mTableHeader; }
        }

        /// <summary>
        /// Set by GetFlightsTable. FormTableDataFields uses only the XIDs of these entries, to
        /// build the IN list for its queries.
        /// </summary>
        private static Dallatix.Core.DataModels.Flight.ListEntry[] mFlights;
        /// <summary>
        /// Holds the most recently generated header. The TableHeader getter regenerates it on every
        /// read.
        /// </summary>
        private static string mTableHeader;
        
        /// <summary>
        /// CSS class for header and totals label cells. It is "header-row-scheduled" in scheduled
        /// mode and "header-row-flight" otherwise, and it is set at the start of every
        /// GetFlightsTable call.
        /// </summary>
        private static string mHeaderBgColor;
        /// <summary>
        /// Only the overload that takes pIsPriorTotalButtonVisible writes this. A call to the other
        /// overload keeps whatever value an earlier call left.
        /// </summary>
        private static bool mIsPriorTotalButtonVisible;
        /// <summary>
        /// Written only while rendering a duty duration cell that shows a warning marker. It
        /// becomes the duty ID when the duty continues onto a later page, becomes 0 when the duty
        /// only started on an earlier page, and keeps its old value otherwise.
        /// </summary>
        private static int previousPageDutyIdToSpan;
        /// <summary>
        /// True when GetFlightsTable received a non-empty filter description. It selects which
        /// message an empty page shows.
        /// </summary>
        private static bool mIsFilterEnabled;
        /// <summary>
        /// Lazy cache for GetFlightNumber. Null means the map must be rebuilt on the next lookup,
        /// and GetFlightsTable sets it to null on each call.
        /// </summary>
        private static Dictionary<int, int> mFlightNumberByXid;

        /// <summary>
        /// Compares the application's current logbook mode with the scheduled record type. Links,
        /// colours, buttons and empty-page messages throughout the class depend on it.
        /// </summary>
        private static bool IsScheduledMode
        {
            get
            {
                // Equals is called on LogbookMode, so a null mode would throw here rather than
                // count as not scheduled.
                return ApplicationData.Instance.LogbookMode.Equals(RecordTypeHelper.FlightScheduled);
            }
        }

        /// <summary>
        /// Writes one totals row per label in pHeader. pTotalsValues[i] holds one value for every
        /// field with HasTotal, in configuration order, and this includes hidden fields. The label
        /// cell spans the visible untotalled fields before the first totalled field, and filler
        /// cells cover each later run of visible untotalled fields. Example: with fields A, B
        /// visible and untotalled, C totalled, D hidden and totalled, E visible and untotalled, F
        /// totalled, the row is a label spanning 2, C's value at index 0, index 1 consumed silently
        /// for D, a filler spanning 1, F's value at index 2, and a final filler spanning 1.
        /// </summary>
        private static string FormTotalsByValues(string[] pHeader, params string[][] pTotalsValues)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // The row count becomes the rowspan of the New Flight cells, so one button on each
            // side covers every totals row written by this call.
            int rowsFordata = pTotalsValues.Count(); 
            // This left-hand New Flight cell sits under the left Actions column and is written
            // once, before any row. The first row's opening <tr> is not written here.
            stringBuilder.Append(NewFlightButton(rowsFordata));

            int allFields = LogbookConfiguration.Instance.FieldCount;
            for (int i = 0; i < pTotalsValues.Count(); i++)
            {
                bool first = true;
                int colspan = 0;
                int totalVisibleFields = 0;
                
                // Only rows after the first open their own <tr>.
                stringBuilder.Append(i != 0 ? "<tr>": string.Empty);
                // The @colspan placeholder stays in the text until the first totalled field is
                // reached, because only then is the number of leading untotalled columns known.
                stringBuilder.AppendFormat("<td colspan=@colspan class=\"{0}\" style=\"text-align:right;\" nowrap>", mHeaderBgColor);

                // The Prior Totals link is matched by label text, so it appears only on the
                // brought-forward row and only when the prior-totals flag is set.
                if (pHeader[i].Equals("Totals Brought Forward") && mIsPriorTotalButtonVisible)
                {
                    stringBuilder.Append("<a style=\"float:left;margin-left:5px;margin-top:4px;\" class=\"buttonized\" href=\"currentLogbookPage.html?ACTION=PRIORTOTALS\">&nbsp;Prior Totals&nbsp;</a>");
                }
                stringBuilder.Append("<span style=\"line-height:28px;font-size: 12px;\"><font face=helvetica>");
                for (int j = 0; j < allFields; j++)
                {
                    FlightFieldConfiguration lFlightFieldConfiguration = LogbookConfiguration.Instance[j];
                    if (lFlightFieldConfiguration.HasTotal)
                    {
                        // The label is written when the first totalled field appears. If no field
                        // has HasTotal, the placeholder is never filled and no label is written.
                        if (first)
                        {
                            // Replace works on the whole builder. Earlier rows have already had
                            // their placeholder filled, so only this row's placeholder is still
                            // present to change.
                            stringBuilder = stringBuilder.Replace("@colspan", colspan.ToString());
                            stringBuilder.AppendFormat("&nbsp;&nbsp;&nbsp;{0}&nbsp;</font></span></td>", pHeader[i]);
                            first = false;
                            colspan = 0;
                        }

                        // A non-zero count here means visible untotalled fields lie between two
                        // totalled ones. One filler cell spans all of them.
                        if (colspan != 0)
                        {
                            stringBuilder.AppendFormat("<td colspan=\"{0}\" class=\"header-row-color2\"></td>", colspan);
                            colspan = 0;
                        }
                        // Hidden totalled fields produce no cell, but totalVisibleFields still
                        // advances below so the value array keeps one slot per totalled field.
                        if (!Setting.HIDEFIELD_LIST[lFlightFieldConfiguration.FieldName])
                        {
                            stringBuilder.AppendFormat("<td class=\"totalValues\"><font face=\"helvetica\">&nbsp;{0}&nbsp;</font></td>",
                                                        pTotalsValues[i][totalVisibleFields]);
                        }
                        totalVisibleFields++;
                    }
                    else if (!Setting.HIDEFIELD_LIST[lFlightFieldConfiguration.FieldName])
                    {
                        colspan++;
                    }
                }
                
                // The pre-increment adds one column beyond the trailing visible untotalled fields.
                // That extra column lines up with the remarks column that the header adds after
                // all fields.
                stringBuilder.AppendFormat("<td colspan=\"{0}\"  class=\"header-row-color2\">", ++colspan);

                // The right-hand New Flight cell is added only on the first row, because its
                // rowspan already covers the rest.
                stringBuilder.Append(i == 0 ? NewFlightButton(rowsFordata) : string.Empty);
                // The last row is left without </tr>; GetFlightsTable appends it after the call.
                stringBuilder.Append(i == (pTotalsValues.Count() - 1) ? string.Empty : "</tr>");
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns one cell holding a rollover button that spans pRowspan rows. In scheduled mode
        /// it links to NEWSCHEDULE with the scheduled-flight images, otherwise to NEW, and it
        /// always passes XID=0.
        /// </summary>
        private static string NewFlightButton(int pRowspan)
        {
            string lNewFlightButton = string.Format("<td class=\"{0}\" rowspan=\"{1}\" align=\"center\">", 
                "header-row-color1", pRowspan);

            if (LogbookTableGenerator.IsScheduledMode)
            {
                lNewFlightButton += HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=NEWSCHEDULE&XID=0", Ralrevia.RalreviaHelper.Images.LOG_NEWSCHEDULE_ROLLED.ToFileUrl(), Ralrevia.RalreviaHelper.Images.LOG_NEWSCHEDULE_NORMAL.ToFileUrl(), "New Scheduled Flight");
            }
            else
            {
                lNewFlightButton += HtmlGenerator.GetRolloverImage("currentLogbookPage.html?ACTION=NEW&XID=0", Ralrevia.RalreviaHelper.Images.LOG_NEWFLIGHT_ROLLED.ToFileUrl(), Ralrevia.RalreviaHelper.Images.LOG_NEWFLIGHT_NORMAL.ToFileUrl(), "New Flight");
            }

            lNewFlightButton += "</td>";
            return lNewFlightButton;
        }

        /// <summary>
        /// Builds two header rows in one string. Row one holds the left Actions cell, a rowspan-2
        /// cell for each visible field that has no section, a group cell for each run of
        /// consecutive fields that share a section, the remarks cell and the right Actions cell.
        /// Row two holds the captions of the sectioned fields. Example: fields X (no section), A
        /// and B (section S), C (section T), Y (no section) give row one as Actions, X, S spanning
        /// 2, T spanning 1, Y, Remarks, Actions, and row two as A, B, C.
        /// </summary>
        private static string FormTableHeaderFields()
        {
            string lHeadFields1 = string.Format("<tr class='header-row {0}'>", mHeaderBgColor);
            string lHeadFields2 = string.Format("<tr class='header-row {0}'>", mHeaderBgColor);
            int lAllFields = LogbookConfiguration.Instance.FieldCount;
            // Counts the fields in the current section group. This count is written into that
            // group's @colspan placeholder once the group ends.
            int lColspan = 0;
            
            lHeadFields1 += "<td rowspan=\"2\" align=\"center\"><font face=\"helvetica\">Actions</font></td>";
            // An empty string means no group is open. An unsectioned field resets it, so one
            // section name split by an unsectioned field produces two separate group cells.
            string currentSection = "";
            for (int i = 0; i < lAllFields; i++)
            {
                FlightFieldConfiguration lFlightFieldConfiguration = LogbookConfiguration.Instance[i];
                if (!Setting.HIDEFIELD_LIST[lFlightFieldConfiguration.FieldName])
                {
                    if (lFlightFieldConfiguration.Section != "")
                    {
                        if (lFlightFieldConfiguration.Section != currentSection)
                        {
                            // A new section is starting. If a group was open, its placeholder is
                            // filled now, before the new group's placeholder is appended, so each
                            // Replace fills exactly one cell.
                            if (currentSection != "")
                            {
                                lHeadFields1 = lHeadFields1.Replace("@colspan", lColspan.ToString());
                            }
                            lColspan = 0;

                            System.Text.StringBuilder sectionName = new StringBuilder();
                            // The "Category / Class" group gets a help link. When block duration
                            // is logged it also gets a Flight/Block toggle that shows which time
                            // source the automatic category fields use.
                            if (lFlightFieldConfiguration.Section.StartsWith("Category / Class"))
                            {
                                sectionName.Append(lFlightFieldConfiguration.Section);
                                sectionName.Append("&nbsp;<a href='?ACTION=SHOWCATEGORYCLASSETCHELP'><img src='../../../CoreAssets/dallatix/images/help_9x9.png' style='border:0 none;'/></a>");
                                if (LogbookConfiguration.Instance.IsLoggingBlockDuration)
                                {
                                    var blockField = LogbookConfiguration.Instance["BLOCKDURATION"];
                                    var flightField = LogbookConfiguration.Instance["TOTALFLIGHTTIME"];
                                    // The display names are built from section and caption and are
                                    // only used inside the title attributes of the toggle buttons.
                                    string blockFieldDisplayName = WebUtility.HtmlEncode(DisplayFieldConfiguration.MakeFormattedName(blockField.Section, blockField.Caption));
                                    string flightFieldDisplayName = WebUtility.HtmlEncode(DisplayFieldConfiguration.MakeFormattedName(flightField.Section, flightField.Caption));
                                    sectionName.Append(" ").Append("<span class='smallButtonGroup'>");
                                    // The active button is plain. The other button calls a page
                                    // script with "F" or "B" to switch the source. A setting that
                                    // starts with neither letter leaves both buttons clickable.
                                    if (Setting.SOURCE_FOR_FAACAT.StartsWith("F"))
                                    {
                                        sectionName.Append("<span class='button buttonActive' title='&quot;" + WebUtility.HtmlEncode(flightFieldDisplayName) + "&quot; values are used for automatically calculated Category / Class / etc fields'>");
                                    }
                                    else
                                    {
                                        sectionName.Append("<span class='button' title='Click here to use &quot;" + WebUtility.HtmlEncode(flightFieldDisplayName) + "&quot; values for automatically calculated Category / Class / etc fields' onclick='flights_normalMode_setPrimarySourceForFAACAT(\"F\");'>");
                                    }
                                    sectionName.Append("Flight");
                                    sectionName.Append("</span>");

                                    if (Setting.SOURCE_FOR_FAACAT.StartsWith("B"))
                                    {
                                        sectionName.Append("<span class='button buttonActive' title='&quot;" + WebUtility.HtmlEncode(blockFieldDisplayName) + "&quot; values are used for automatically calculated Category / Class / etc fields'>");
                                    }
                                    else
                                    {
                                        sectionName.Append("<span class='button' title='Click here to use &quot;" + WebUtility.HtmlEncode(blockFieldDisplayName) + "&quot; values for automatically calculated Category / Class / etc fields' onclick='flights_normalMode_setPrimarySourceForFAACAT(\"B\");'>");
                                    }
                                    sectionName.Append("Block");
                                    sectionName.Append("</span>");

                                    sectionName.Append("</span>");
                                }
                            }
                            else
                            {
                                sectionName.Append(lFlightFieldConfiguration.Section);
                            }
                            lHeadFields1 += string.Format("<td colspan=@colspan align=\"center\"><font face=\"helvetica\">&nbsp;{0}&nbsp;</font></td>", sectionName.ToString());

                            currentSection = lFlightFieldConfiguration.Section;
                        }
                        lColspan++;
                        lHeadFields2 += string.Format("<td align=\"center\"><font face=\"helvetica\">&nbsp;{0}&nbsp;</font></td>", lFlightFieldConfiguration.Caption);
                    }
                    else
                    {
                        // An unsectioned field takes both header rows. It closes any open group:
                        // the placeholder is filled with that group's count and the count is
                        // reset.
                        lHeadFields1 += string.Format("<td rowspan=\"2\" align=\"center\"><font face=\"helvetica\">&nbsp;{0}&nbsp;</font></td>", lFlightFieldConfiguration.Caption);
                        currentSection = string.Empty;
                        lHeadFields1 = lHeadFields1.Replace("@colspan", lColspan.ToString());
                        lColspan = 0;
                    }
                }
            }
            // Fills the placeholder of a group that runs up to the last visible field.
            lHeadFields1 = lHeadFields1.Replace("@colspan", lColspan.ToString());
            lHeadFields1 += "<td rowspan=2><font face=helvetica>&nbsp;Remarks / Endorsements / Certificates / Journal / Photos, etc.&nbsp;</font></td>";
            // The right-hand Actions cell ends row one, and the second-row captions follow it.
            return string.Format("{0}{1}{2}</tr>", lHeadFields1, "<td rowspan=\"2\" align=\"center\"><font face=\"helvetica\">Actions</font></td>", lHeadFields2);
        }

        /// <summary>
        /// Sets the prior-totals flag before delegating. The flag is always false in scheduled
        /// mode, whatever the caller passes.
        /// </summary>
        public static string GetFlightsTable(Dallatix.Core.DataModels.Flight.ListEntry[] pFlights,
            string[] pIncTddTotalValues, 
            string[] pTopTotalValues,
            string[] pTotalOnPage,
            bool pIsPriorTotalButtonVisible,
            string pFilterDescription = ""
            )
        {
            mIsPriorTotalButtonVisible = pIsPriorTotalButtonVisible && !IsScheduledMode;
            return GetFlightsTable(
                pFlights, 
                pIncTddTotalValues, 
                pTopTotalValues,
                pTotalOnPage,
                pFilterDescription);
        }

        /// <summary>
        /// Produces the full page markup. It sets the shared static state first, because
        /// FormTotalsByValues, TableHeader and FormTableDataFields all read it. It then appends the
        /// brought-forward totals, the header, the flight rows and the page and grand totals,
        /// followed by the optional role summary and filter notice.
        /// </summary>
        public static string GetFlightsTable(Dallatix.Core.DataModels.Flight.ListEntry[] pFlights,
            string[] pIncTddTotalValues,
            string[] pTopTotalValues,
            string[] pTotalOnPage,
            string pFilterDescription = "")
        {
            mFlights = pFlights;
            // Any non-empty description counts as an active filter. It is compared with
            // string.Empty, so a null description would also count as active.
            mIsFilterEnabled = pFilterDescription != string.Empty;
            mHeaderBgColor = IsScheduledMode ? "header-row-scheduled" : "header-row-flight";
            StringBuilder lTableContent = new StringBuilder();

            // flight numbers
            mFlightNumberByXid = null;

            lTableContent.Append("<table border=\"1\" bordercolor=\"black\" cellspacing=\"0\">");
            // Opens the first totals row, which FormTotalsByValues leaves for the caller.
            lTableContent.Append("<tr>");
            lTableContent.Append(FormTotalsByValues(new[] { "Totals Brought Forward" }, pTopTotalValues));
            lTableContent.Append(TableHeader);
            lTableContent.Append("</tr>");
            lTableContent.Append("</tr>");
            lTableContent.Append(FormTableDataFields());
            // The two labels pair by index with the page totals and the grand totals arrays, so
            // the arrays must be passed in this order.
            lTableContent.Append(FormTotalsByValues(new[] { "Totals This Page", "Grand Totals Including This Page" }, pTotalOnPage, pIncTddTotalValues));
            lTableContent.Append("</tr>");
            lTableContent.Append("</table>");

            // Role Summary Table
            RoleSummaryTableGenerator roleSummaryGenerator = RoleSummaryTableGenerator.GetInstance();
            // GetInstance can return null, and then the role summary section and its
            // troubleshooting link are skipped.
            if (roleSummaryGenerator != null)
            {
                // The summary table uses the same colour class as the main table, so it matches
                // logged or scheduled mode.
                roleSummaryGenerator.HeaderBgColorClass = mHeaderBgColor;
                lTableContent.Append("<br/>");
                string roleSummaryHTML = roleSummaryGenerator.GenerateRoleSummaryTable(pIncTddTotalValues, pTopTotalValues, pTotalOnPage);
                lTableContent.Append(roleSummaryHTML);

                // The troubleshooting link appears only when a summary was produced and the helper
                // reports that its totals differ from total flight time or block duration in the
                // grand totals.
                if (roleSummaryHTML != string.Empty
                    && RoleSummaryHelper.AllAllDoesNotMatchTotalFlightTimeOrBlockDuration(pIncTddTotalValues))
                {
                    lTableContent.Append("<br/>");
                    lTableContent.Append("<a class=\"styledLink\" href=\"?ACTION=ROLE_SUMMARY_VALIDATION\">Totals don't add up? ");
                    lTableContent.Append("<span style=\"text-decoration:underline;\">Click here</span>");
                    lTableContent.Append(" for info and to troubleshoot</a>");
                    lTableContent.Append("<br/><br/>");
                }
            }

            // Filter indicator
            if (pFilterDescription != string.Empty)
            {
                lTableContent.Append("<br/><br/><div class=\"header-row-color2\" style=\"width:100%;\">");
                lTableContent.Append("<div style=\"color:#ffffff;padding:16px;position:relative;\">");
                lTableContent.Append("<a href=\"?ACTION=TURNOFFFILTER\" class=\"buttonized\" style=\"position:absolute;top:16px;right:16px;\" title=\"Turn off the filter\">Turn Off Filter</a>");
                lTableContent.Append("<p><span style=\"color:#aaffaa;\">The logbook filter is currently active.</span> Only the records that meet the following criteria are shown / considered:</p><br/>");
                lTableContent.Append(pFilterDescription);
                lTableContent.Append("</div></div>");
            }

            return lTableContent.ToString();
        }

        /// <summary>
        /// Renders all flight rows. It selects the configured columns for the page's XIDs, ordered
        /// by the configured sort clause. Related data is fetched in bulk: ETC text types, photo
        /// counts, document counts by file type, route-via airports, and aircraft, airport, person
        /// and text-lookup records by ID. Each row then gets a left action column, one cell per
        /// visible field, a remarks cell and a right action column. When duty start and finish are
        /// logged, duty cells of consecutive flights in one duty period are merged with rowspan.
        /// With no rows, a single message row is returned instead.
        /// </summary>
        private static string FormTableDataFields()
        {
            TimeOfDayFormatter ltimeFormatter = TimeOfDayFormatter.GetDefault();
            string htmlSTR = string.Empty;
            int NumFields = LogbookConfiguration.Instance.FieldCount;
            // The IN list is built from mFlights, but row order comes from the ORDER BY clause and
            // not from the order of the array.
            string listOfId = string.Join(",", mFlights.Select(x => x.XID));
            List<string> aircraftField = new List<string>();
            List<string> airportField = new List<string>();
            List<string> personField = new List<string>();
            List<string> textLookupField = new List<string>();

            List<int> listOfAircraftId = new List<int>();
            List<int> listOfAirportIds = new List<int>();
            List<int> listOfPersonIds = new List<int>();
            List<int> listOfTextLookupIds = new List<int>(); 
            bool routeViaField = false;


            // TOTALFLIGHTTIME and BLOCKDURATION are added explicitly when they are not logged
            // fields, because category cells read both columns on every row. FLIGHTDATE and ACREG
            // are read later but are only selected if they are among the configured fields.
            string queryString = "SELECT XID";
            if (!LogbookConfiguration.Instance.IsLoggingTotalFlightTime)
            {
                queryString += ",TOTALFLIGHTTIME";
            }
            if (!LogbookConfiguration.Instance.IsLoggingBlockDuration)
            {
                queryString += ",BLOCKDURATION";
            }
            if (LogbookConfiguration.Instance.IsLoggingDutyStartFinish)
            {
                queryString += ",DUTYPERIODID";
            }

            for (int j = 0; j < LogbookConfiguration.Instance.FieldCount; j++)
            {
                FlightFieldConfiguration lFFC = LogbookConfiguration.Instance[j];
                // ROUTEVIA values live in their own table, one row per via airport, so they are
                // not selected from LOG and are fetched separately below.
                if (lFFC.TypeName == "ROUTEVIA")
                {
                    routeViaField = true;
                }
                else
                {
                    queryString += "," + lFFC.FieldName;
                }

                // extract ID field
                switch (lFFC.TypeName) 
                {
                    case "ACREGISTRATION":
                        aircraftField.Add(lFFC.FieldName);
                        break;
                    case "AIRPORT":
                        airportField.Add(lFFC.FieldName);
                        break;
                    case "PERSON":
                        personField.Add(lFFC.FieldName);
                        break;
                    case "TEXT":
                    case "STEXT10":
                    case "SIMULATORTYPE":
                        textLookupField.Add(lFFC.FieldName);
                        break;
                }
            }

            // CATCLASSPARADE is always selected. Category cells test whether it contains their
            // field's suffix.
            queryString += string.Format(",CATCLASSPARADE FROM [LOG] WHERE XID IN ({0}) {1}", listOfId, DataModels.Flight.ConfiguredOrderByClauseSql);

            // The result is a list, so it is enumerated several times below: once per ID-bearing
            // field, once for duty counts and once for rendering.
            var dataReader = CSDatabase.RunQuery(queryString);

            // Maps each flight XID to the ETC text types it has. Flights with no ETC text have no
            // key, which the remarks code checks with ContainsKey.
            Dictionary<int, int[]> listOfEtcTextTypeByFlightId = 
                CSDatabase.RunQuery("SELECT XID, ETCTEXTTYPE FROM ETCTEXT WHERE XID IN (" + listOfId + ") ORDER BY XID")
                    .GroupBy(
                            csRecord => Convert.ToInt32(csRecord["XID"]),
                            csRecord => Convert.ToInt32(csRecord["ETCTEXTTYPE"]),
                            (flightId, etcTextTypes) => new { XID = flightId, EtcTextTypes = etcTextTypes }
            ).ToDictionary(x => x.XID, x => x.EtcTextTypes.ToArray());

            // Maps each XID to its photo count. Flights without photos are absent, not zero.
            Dictionary<int, int> listOfLogPhotosByFlightId = CSDatabase.RunQuery("SELECT XID, count(*) NBLOGPHOTOS FROM LOGPHOTOS WHERE XID IN (" + listOfId + ") GROUP BY XID ORDER BY XID")
                .ToDictionary(
                        csRecord => Convert.ToInt32(csRecord["XID"]),
                        csRecord => Convert.ToInt32(csRecord["NBLOGPHOTOS"])
            );

            // Groups document file paths per flight and lets ParseNbByFileTypes turn them into a
            // count per file type, which the remarks cell shows as number and icon pairs.
            Dictionary<int, Dictionary<DataModels.LogDocument.FileTypeVariants, int>> listOfLogDocumentsByFlightId = CSDatabase
                .RunQuery("SELECT XID, FILEPATH FROM LOGDOCUMENTS WHERE XID IN (" + listOfId + ") ORDER BY XID")
                .GroupBy(
                         csRecord => Convert.ToInt32(csRecord["XID"]),
                         csRecord => csRecord["FILEPATH"].ToString(),
                         (flightId, filePaths) => new { XID = flightId, NbByFileType = DataModels.LogDocument.ParseNbByFileTypes(filePaths.ToArray()) }
                ).ToDictionary(
                        x => x.XID,
                        x => x.NbByFileType
                );

            // Stays null unless a ROUTEVIA field exists. The ROUTEVIA case below is only reached
            // for such a field, so it never reads the null map.
            Dictionary<int, int[]> listOfAirportIdByFlightId = null;
            if (routeViaField)
            {
                // ORDINAL ordering keeps the via airports in flight order inside each group.
                var result = CSDatabase.RunQuery("SELECT XID, AIRPORTID FROM ROUTEVIA WHERE XID IN (" + listOfId + ") ORDER BY XID, ORDINAL");
                listOfAirportIdByFlightId = result.GroupBy(
                        csRecord => Convert.ToInt32(csRecord["XID"]), 
                        csRecord => Convert.ToInt32(csRecord["AIRPORTID"]),
                        (flightId, airportIds) => new { XID = flightId, AirportIDs = airportIds }
                        ).ToDictionary(x => x.XID, x => x.AirportIDs.ToArray());

                // Via airport IDs join the airport ID list, so a single GetList call resolves both
                // airport fields and via points.
                listOfAirportIds.AddRange(result.Select(x => Convert.ToInt32(x["AIRPORTID"])));
            }

            foreach (string aircraftFieldName in aircraftField)
            {
                listOfAircraftId.AddRange(dataReader.Select(x => Convert.ToInt32(x[aircraftFieldName])));
            }

            // The aircraft cache also serves the ACTYPE field, which looks up the row's ACREG
            // value in it.
            var listOfCacheForAircraft = Dallatix.Core.DataModels.Aircraft.ListEntry.GetList(listOfAircraftId.ToArray())
                                                                                    .ToDictionary(x => x.AIRCRAFTID, x => x);

            foreach (string airportFieldName in airportField)
            {
                listOfAirportIds.AddRange(dataReader.Select(x => Convert.ToInt32(x[airportFieldName])));
            }

            var airportCacheMap = Dallatix.Core.DataModels.Airport.ListEntry.GetList(listOfAirportIds.ToArray())
                                                                        .ToDictionary(x => x.AIRPORTID, x => x);

            foreach (string personFieldName in personField)
            {
                listOfPersonIds.AddRange(dataReader.Select(x => Convert.ToInt32(x[personFieldName])));
            }
         
            var listOfCacheForPerson = Dallatix.Core.DataModels.Person.ListEntry.GetList(listOfPersonIds.ToArray())
                                                                            .ToDictionary(x => x.XID, x => x);

            foreach (string textLookupFieldName in textLookupField)
            {
                listOfTextLookupIds.AddRange(dataReader.Select(x => Convert.ToInt32(x[textLookupFieldName])));
            }
            var listOfCacheForTextLookup = Dallatix.Core.DataModels.TextLookup.ListEntry.GetList(listOfTextLookupIds.ToArray())
                                                                                        .ToDictionary(x => x.TEXTLOOKUPID, x => x);
            

            // Cache query that might be repeated and hit database
            bool isLoggingDutyStartFinish = LogbookConfiguration.Instance.IsLoggingDutyStartFinish;
            bool canSpan = false;
            int spanCounter = 0;

            // An empty result skips all per-row work and renders the empty-page message instead.
            if (dataReader.Count > 0)
            {
                // Zero-based index of the current row on this page. The duty warning markers
                // compare it with the page row count.
                int pageNumberForFlight = 0;
                Dictionary<int, int> numberOfFlightInDutyId = new Dictionary<int, int>();

                // Counts the flights in the first contiguous run of each duty ID on the page,
                // which becomes that duty's rowspan. Example: duty IDs 5, 5, 7, 5 give 5 → 2 and 7
                // → 1, because the last 5 follows a 7 and is not counted. Key 0 is seeded so rows
                // with no duty need no ContainsKey check, and it is forced back to 0 afterwards so
                // such rows never span.
                if (isLoggingDutyStartFinish)
                {
                    numberOfFlightInDutyId.Add(0, 0);
                    int lastDutyPeriodId = 0;
                    foreach (var item in dataReader)
                    {
                        int thisDutyPeriodId = Convert.ToInt32(item["DUTYPERIODID"]);
                        if (numberOfFlightInDutyId.ContainsKey(thisDutyPeriodId))
                        {
                            if (lastDutyPeriodId == thisDutyPeriodId)
                            {
                                numberOfFlightInDutyId[thisDutyPeriodId]++;
                            }
                        }
                        else
                        {
                            numberOfFlightInDutyId.Add(thisDutyPeriodId, 1);
                        }
                        lastDutyPeriodId = thisDutyPeriodId;
                    }
                    numberOfFlightInDutyId[0] = 0;
                }
                // The first row has no predecessor on the page, so GetPreviousEntryForDate
                // supplies the entry it compares against when deciding whether Move Up is offered.
                int firstXid = Convert.ToInt32(dataReader.First()["XID"]);
                object firstFlightDateValue = dataReader.First()["FLIGHTDATE"];
                DateTime? firstFlightDate = firstFlightDateValue == null ? (DateTime?)null : ObjectConverter.Convert<DateTime?>(firstFlightDateValue);
                var lastFlightForCurrentEntry = Dallatix.Core.DataModels.Flight.ListEntry.GetPreviousEntryForDate(firstXid, firstFlightDate);
                var lastTouchDutyIdOnQuery = new List<int>();

                foreach (var row in dataReader)
                {
                    int xid = Convert.ToInt32(row["XID"]);
                    object flightDateValue = row["FLIGHTDATE"];
                    DateTime? flightDate = flightDateValue == null ? (DateTime?)null : ObjectConverter.Convert<DateTime?>(flightDateValue);
                    int dutyPeriodId = 0;
                    if (isLoggingDutyStartFinish)
                    {
                        dutyPeriodId = Convert.ToInt32(row["DUTYPERIODID"]);
                    }
                    // Only rows in a real duty period (non-zero ID) take part in cell spanning.
                    bool span = isLoggingDutyStartFinish && dutyPeriodId != 0;
                    int rowspan = span == false ? 0 : numberOfFlightInDutyId[dutyPeriodId];

                    // Move buttons depend on neighbouring records with the same calendar date. A
                    // same-date predecessor gives MoveUp, a same-date successor gives MoveDown,
                    // and both give MoveUpDown. Example: three flights on one date show Down,
                    // Up/Down and Up in order.
                    DataModels.Flight.MoveOption lMoveOption = DataModels.Flight.MoveOption.Nothing;
                    if (lastFlightForCurrentEntry != null 
                        && lastFlightForCurrentEntry.FLIGHTDATE.HasValue 
                        && flightDate.HasValue 
                        && lastFlightForCurrentEntry.FLIGHTDATE.Value.Date == flightDate.Value.Date)
                    {
                        lMoveOption = DataModels.Flight.MoveOption.MoveUp;
                    }

                    // The current row becomes the predecessor for the next iteration. It is loaded
                    // by ID once per row.
                    lastFlightForCurrentEntry = Dallatix.Core.DataModels.Flight.ListEntry.GetById(Convert.ToInt32(row["XID"]));

                    Dallatix.Core.DataModels.Flight.ListEntry nextFlightForCurrentEntry = null;
                    // For the last row on the page, the successor comes from GetNextEntryForDate,
                    // so a same-date flight on the next page still enables Move Down. Other rows
                    // use the next row in the result.
                    if (dataReader.Last() == row)
                    {
                        nextFlightForCurrentEntry = Dallatix.Core.DataModels.Flight.ListEntry.GetNextEntryForDate(Convert.ToInt32(row["XID"]), flightDate);
                    }
                    else
                    {
                        // IndexOf scans the list for every row, so the cost grows with the square
                        // of the page size.
                        int currentIndex = dataReader.IndexOf(row);
                        currentIndex++;
                        if (currentIndex < dataReader.Count && currentIndex >= 0)
                        {
                            nextFlightForCurrentEntry = Dallatix.Core.DataModels.Flight.ListEntry.GetById(Convert.ToInt32(dataReader[currentIndex]["XID"]));
                        }
                    }

                    if (nextFlightForCurrentEntry != null 
                        && nextFlightForCurrentEntry.FLIGHTDATE.HasValue 
                        && flightDate.HasValue 
                        && nextFlightForCurrentEntry.FLIGHTDATE.Value.Date == flightDate.Value.Date)
                    {
                        lMoveOption = lMoveOption == DataModels.Flight.MoveOption.MoveUp ? DataModels.Flight.MoveOption.MoveUpDown : DataModels.Flight.MoveOption.MoveDown;
                    }

                    // The action markup is built once and written into both the leftmost and the
                    // rightmost cell of the row.
                    string flightRecordActionColumn = GetActionCollumnForFlight(xid, lMoveOption);
                    htmlSTR += "<tr>";
                    htmlSTR += string.Format("<td nowrap>{0}</td>", flightRecordActionColumn);//action collumn

                    for(int j = 0; j < LogbookConfiguration.Instance.FieldCount; j++)
                    {
                        bool isDutyStartOrFinishField = false;
                        string htmlTagForRowSpan = string.Empty;
                        string fieldValueInHTML = string.Empty;
                        
                        FlightFieldConfiguration lFF = LogbookConfiguration.Instance[j];
                        string fieldValue = lFF.TypeName;
                        string fieldName = lFF.FieldName;

                        // Hidden fields emit no cell at all, which matches the header and totals
                        // rows that skip the same fields.
                        if (!Setting.HIDEFIELD_LIST[fieldName])
                        {
                            string htmlTextCellFormat = "<td {1}style='text-align:center;font-family:Helvetica,sans-serif;' nowrap>&nbsp;{0}&nbsp;</td>";
                            // Display value of some fields and convert to textual from nummerical
                            if (lFF.IsCategoryField) // does not required XID or even fieldValue for that matter
                            {
                                if (row["CATCLASSPARADE"].ToString().Contains(fieldName.Substring(9)))
                                {
                                    // Both columns are present on every row, either as configured
                                    // fields or because the query adds them when the matching
                                    // IsLogging flag is false.
                                    int rawFlightMinutes = Convert.ToInt32(row["TOTALFLIGHTTIME"]);
                                    int blockMinutes = Convert.ToInt32(row["BLOCKDURATION"]);
                                    fieldValueInHTML = FlightTimeHelper.ToFormattedString(FlightTimeHelper.GetTimeForFAACAT(rawFlightMinutes, blockMinutes));
                                }
                                else
                                {
                                    fieldValueInHTML = FlightTimeHelper.ToFormattedString(0);
                                }
                            }
                            else switch (fieldValue)
                            {
                                // The aircraft type is derived from the row's ACREG column through
                                // the aircraft cache, using the ACTYPEDISPLAY setting. An unknown
                                // ID gives an empty cell.
                                case "ACTYPE":
                                    {
                                        int key = Convert.ToInt32(row["ACREG"]);
                                        string value = string.Empty;
                                        if (listOfCacheForAircraft.ContainsKey(key))
                                        {
                                            value = WebUtility.HtmlEncode(listOfCacheForAircraft[key].GetAircraftTypeName(Setting.ACTYPEDISPLAY));
                                        }
                                        fieldValueInHTML = value;
                                        break;
                                    }
                                case "ACREGISTRATION":
                                    {
                                        int key = Convert.ToInt32(row[fieldName]);
                                        fieldValueInHTML = listOfCacheForAircraft.ContainsKey(key) ? WebUtility.HtmlEncode(listOfCacheForAircraft[key].REGISTRATION) : string.Empty;
                                        break;
                                    }
                                case "AIRPORT":
                                    {
                                        int key = Convert.ToInt32(row[fieldName]);
                                        fieldValueInHTML = airportCacheMap.ContainsKey(key) ? WebUtility.HtmlEncode(airportCacheMap[key].DisplayNameShort) : string.Empty;
                                        break;
                                    }
                                case "ROUTEVIA":
                                    {
                                        // A flight with no via airports has no key and leaves the
                                        // cell empty. Unknown airport IDs become empty segments
                                        // between delimiters.
                                        if (listOfAirportIdByFlightId.ContainsKey(xid))
                                        {
                                            fieldValueInHTML =  string.Join(ViaDelimiter, listOfAirportIdByFlightId[xid].Select(x => airportCacheMap.ContainsKey(x) ? WebUtility.HtmlEncode(airportCacheMap[x].DisplayNameShort) : string.Empty));
                                            // With VIADELIMB set, the delimiter also wraps both
                                            // ends. Example: points P and Q with delimiter "&gt;"
                                            // become "P&gt;Q", and then "&gt;P&gt;Q&gt;".
                                            if (fieldValueInHTML != string.Empty && Setting.VIADELIMB == true)
                                            {
                                                fieldValueInHTML = string.Format("{1}{0}{1}", fieldValueInHTML, ViaDelimiter);
                                            }
                                        }
                                        break;
                                    }
                                case "DISTANCE":
                                    {
                                        // The direct cast unboxes, so it needs the column to
                                        // arrive as a double. Other distance fields go through
                                        // Convert.ToInt32.
                                        if (fieldName == "FLIGHTDISTANCE")  // this field is stored as floating point
                                        {
                                            fieldValueInHTML = DistanceHelper.ToFormattedString((double)row[fieldName], false);
                                        }
                                        else    // all other distance fields are stored as integer
                                        {
                                            fieldValueInHTML = DistanceHelper.ToFormattedString(Convert.ToInt32(row[fieldName]), false);
                                        }
                                        break;
                                    }
                                case "PERSON":
                                    {
                                        int key = Convert.ToInt32(row[fieldName]);
                                        fieldValueInHTML = listOfCacheForPerson.ContainsKey(key) ? WebUtility.HtmlEncode(listOfCacheForPerson[key].DisplayName) : string.Empty;
                                        break;
                                    }
                                case "FLIGHTTIME":
                                    {
                                        // DUTYDURATION is marked so that, on spanned rows, its
                                        // value is replaced by the whole duty period's duration
                                        // below.
                                        isDutyStartOrFinishField = fieldName.Equals("DUTYDURATION");
                                        fieldValueInHTML = FlightTimeHelper.ToFormattedString((double)row[fieldName]);
                                        break;
                                    }
                                case "TEXT":
                                case "STEXT10":
                                case "SIMULATORTYPE":
                                    {
                                        int key = Convert.ToInt32(row[fieldName]);
                                        // Airline cells show the logo image when ForName finds one
                                        // for the looked-up name, and the encoded name otherwise.
                                        if (fieldName == "AIRLINE")
                                        {
                                            string airlineName = listOfCacheForTextLookup.ContainsKey(key) ? listOfCacheForTextLookup[key].THETEXT : string.Empty;

                                            string logoPath = Dallatix.Core.Ralrevia.RalreviaHelper.AirlineCompanyLogos.ForName(airlineName);
                                            if (String.IsNullOrEmpty(logoPath))
                                            {
                                                // if no logo is detected use plain text instead
                                                fieldValueInHTML = WebUtility.HtmlEncode(airlineName);
                                            }
                                            else
                                            {
                                                fieldValueInHTML = String.Format("<img src ='{0}'/>", logoPath.ToFileUrl());
                                            }
                                        }
                                        else
                                        {
                                            fieldValueInHTML = listOfCacheForTextLookup.ContainsKey(key) ? WebUtility.HtmlEncode(listOfCacheForTextLookup[key].THETEXT) : string.Empty;
                                        }
                                        break;
                                    }
                                case "DATE":
                                    {
                                        object dateValue = row[fieldName];
                                        DateTime? dt = dateValue == null ? (DateTime?)null : ObjectConverter.Convert<DateTime?>(dateValue);
                                        fieldValueInHTML = DateHelper.FormatDateForDisplay(dt);
                                        break;
                                    }
                                case "POSINTEGER":
                                    {
                                        // The flight number is computed from the record's position
                                        // in the whole log, not read from the column. It is 0 when
                                        // the XID is not in the map.
                                        if (fieldName == "FLIGHTNUMBER")
                                        {
                                            fieldValueInHTML = GetFlightNumber(Convert.ToInt32(row["XID"])).ToString();
                                        }
                                        else
                                        {
                                            fieldValueInHTML = PosIntegerHelper.ToFormattedString(Convert.ToInt32(row[fieldName]));
                                        }
                                        break;
                                    }
                                case "MONEY":
                                    {
                                        fieldValueInHTML = MoneyHelper.ToFormattedString((double)row[fieldName]);
                                        break;
                                    }
                                case "TIMEOFDAY":
                                    {
                                        // Duty start and finish cells are marked for the same
                                        // merging as duty duration. The direct cast requires the
                                        // column to arrive as a string.
                                        isDutyStartOrFinishField = fieldName.Equals("DUTYTIMESTART") || fieldName.Equals("DUTYTIMEFINISH");
                                        fieldValueInHTML = ltimeFormatter.Format((string)row[fieldName]);
                                        break;
                                    }
                                case "BOOL":
                                    {
                                        string value;
                                        // True values show a black dot image, and false values
                                        // leave the cell empty.
                                        if (Vici.Core.ObjectConverter.Convert<bool>(row[fieldName]))
                                        {
                                            value = string.Format("<img src=\"{0}\"/>", Ralrevia.RalreviaHelper.Images.BLACK_BALL.ToFileUrl());
                                        }
                                        else
                                        {
                                            value = string.Empty;
                                        }
                                        fieldValueInHTML = value;
                                        break;
                                    }
                                default:
                                    {
                                        // Any other type name is shown through its field option
                                        // label when it is a field option type, and left blank
                                        // otherwise.
                                        if (FieldOption.IsFieldOptionField(fieldValue))
                                        {
                                            string value = FieldOption.GetNameForValue(Convert.ToInt32(row[fieldName]), fieldValue);
                                            fieldValueInHTML = value;
                                        }
                                        else
                                        {
                                            fieldValueInHTML = string.Empty;
                                        }
                                        break;
                                    }
                            }

                            // Spanning of duty start/finish fields
                            if (span)
                            {
                                // Only duty start, finish and duration cells are merged. All other
                                // cells of a spanned row render normally.
                                if (isDutyStartOrFinishField)
                                {
                                    Dallatix.Core.DataModels.Auxiliary.DutyPeriod dutyPeriod = Dallatix.Core.DataModels.Auxiliary.DutyPeriod.AuxDutyPeriodStorage.Instance[dutyPeriodId];
                                    // canSpan is true for the rows after the first in a merged
                                    // run. An empty format string drops the cell, because the
                                    // first row's cell already covers this row through rowspan.
                                    if (canSpan)
                                    {
                                        htmlTextCellFormat = string.Empty;
                                    }
                                    else
                                    {
                                        // A duty ID seen earlier on this page gets no rowspan. A
                                        // later, separate run of the same duty then renders
                                        // single-row cells.
                                        if (dutyPeriodId != 0 && !lastTouchDutyIdOnQuery.Contains(dutyPeriodId))
                                        {
                                            htmlTagForRowSpan = string.Format("rowspan='{0}'", rowspan);
                                        }
                                        else
                                        {
                                            htmlTagForRowSpan = string.Empty;
                                        }
                                        switch (fieldName)
                                        {
                                            case "DUTYDURATION":
                                                {
                                                    // The duty-wide duration replaces the row's own
                                                    // value unless it is 0, in which case the row value
                                                    // stays.
                                                    if (dutyPeriod.DurationMinutes != 0)
                                                    {
                                                        fieldValueInHTML = FlightTimeHelper.ToFormattedString(dutyPeriod.DurationMinutes);
                                                    }
                                                    // Warning markers tell the reader that the duty
                                                    // spills across pages. "*" means the duty began on
                                                    // an earlier page, "**" that it continues on a later
                                                    // page, and "***" both. Example: on a 10-row page a
                                                    // duty starting at index 8 with 3 flights gives 10 -
                                                    // 8 = 2 < 3, so "**". A duty at index 0 spanning 2
                                                    // rows out of 4 flights gives "*".
                                                    bool otherPageBeforeThisPage = pageNumberForFlight == 0;
                                                    bool otherPageAfterThisPage = (dataReader.Count - pageNumberForFlight) < dutyPeriod.FlightsCount;
                                                    bool otherPageBeforeAndAfter = otherPageBeforeThisPage && (rowspan < dutyPeriod.FlightsCount);
                                                    string symbolWarning = string.Empty;
                                                    bool showWarning = true;
                                                    if (otherPageBeforeAndAfter && otherPageAfterThisPage)
                                                    {
                                                        symbolWarning = "***";
                                                    }
                                                    else if (otherPageAfterThisPage)
                                                    {
                                                        symbolWarning = "**";
                                                    }
                                                    else if (otherPageBeforeAndAfter)
                                                    {
                                                        symbolWarning = "*";
                                                    }
                                                    else
                                                    {
                                                        showWarning = false;
                                                    }

                                                    if (showWarning)
                                                    {
                                                        fieldValueInHTML += string.Format("&nbsp;<sup>{0}<sup>", symbolWarning);
                                                        previousPageDutyIdToSpan = otherPageAfterThisPage ? dutyPeriodId : otherPageBeforeAndAfter ? 0 : previousPageDutyIdToSpan;
                                                    }

                                                    break;
                                                }
                                            case "DUTYTIMESTART":
                                                {
                                                    // Start and finish come from the duty period record,
                                                    // so the merged cell shows the duty's times rather
                                                    // than this flight's own values.
                                                    fieldValueInHTML = ltimeFormatter.Format(dutyPeriod.DutyTimeStart);
                                                    break;
                                                }
                                            case "DUTYTIMEFINISH":
                                                {
                                                    fieldValueInHTML = ltimeFormatter.Format(dutyPeriod.DutyTimeFinish);
                                                    break;
                                                }
                                        }
                                    }
                                }
                            }

                            // An empty value becomes &nbsp; so the cell keeps its borders. {1}
                            // receives the rowspan attribute, or an empty string.
                            htmlSTR += string.Format(htmlTextCellFormat, fieldValueInHTML == string.Empty ? "&nbsp;" : fieldValueInHTML, htmlTagForRowSpan);
                        }
                    }
                    // The remarks cell collects ETC text, photo and document links and, when
                    // enabled, an approaches summary. It falls back to a blank when all of these
                    // are empty.
                    htmlSTR += "<td nowrap>";

                    var otherMarkup = new StringBuilder();

                    // Set by ETC text, photos and documents alike. It decides whether a line break
                    // precedes the approaches block.
                    bool somethingInRemarksNotOnlyPhoto = false;

                    ///////////////////////////////////////////////////////////
                    // ETC text
                    if (listOfEtcTextTypeByFlightId.ContainsKey(xid))
                    {
                        string expandedETCSB = string.Empty;
                        string abbreviatedETCSB = string.Empty;
                        var listOfLists = listOfEtcTextTypeByFlightId[xid];

                        for (int i = 0; i < listOfLists.Length; i++)
                        {
                            var etcTextType = listOfLists[i];

                            // Types outside TypeNames or not in the user-editable list are
                            // skipped, so they add no markup and do not set the flag.
                            if ((etcTextType < 0  || etcTextType >= DataModels.EtcText.TypeNames.Length)
                                || DataModels.EtcText.UserEditableTypeList.Any(x => x.TypeId == etcTextType) == false)
                            {
                                continue;
                            }

                            // Each ETC text type has its own setting. "YES" shows the text inline,
                            // and anything else, including the default "NO", shows a linked icon.
                            string showExpanded = Setting.GetSettingValue("EXPANDETCTEXT" + etcTextType, "NO").ToUpperInvariant();
                            if (showExpanded == "YES")
                            {


                                // "YES" and "MORETHANONE" both show a type header here for every
                                // expanded entry. "NOTCOMMENTS" shows one for every type except 1.
                                if (Setting.ETCTEXTSHOWHEADERS == "YES"
                                    || Setting.ETCTEXTSHOWHEADERS == "MORETHANONE"
                                    || (Setting.ETCTEXTSHOWHEADERS == "NOTCOMMENTS" && etcTextType != 1))
                                {
                                    expandedETCSB += "<tr><td style=\"font-weight:bold;font-size:10px;border:0px;text-align:left;\">" + WebUtility.HtmlEncode(DataModels.EtcText.TypeNames[etcTextType]) + ":</td></tr>";
                                }
                                // Reads the flight and its text for each expanded entry, so every
                                // expanded type costs lookups per row.
                                expandedETCSB += "<tr><td style=\"font-size:10px;border:0px;text-align:left;" + (Setting.ETCTEXTKEEPLINEBREAKS ? "white-space:pre;" : "white-space:nowrap;") + "\">" + WebUtility.HtmlEncode(DataModels.EtcText.GetEtcTextForFlightAndType(Dallatix.Core.DataModels.Flight.ReadSafe(xid), etcTextType)) + "</td></tr>";

                            }
                            else
                            {
                                string showIconType = string.Empty;
                                // Icons exist for types 0 through 8. Any other accepted type
                                // passes an empty icon path to the rollover image.
                                switch (etcTextType)
                                {
                                    case 0:
                                        showIconType = RalreviaHelper.Images.ETCTEXTTYPE_ICON_0;
                                        break;
                                    case 1:
                                        showIconType = RalreviaHelper.Images.ETCTEXTTYPE_ICON_1;
                                        break;
                                    case 2:
                                        showIconType = RalreviaHelper.Images.ETCTEXTTYPE_ICON_2;
                                        break;
                                    case 3:
                                        showIconType = RalreviaHelper.Images.ETCTEXTTYPE_ICON_3;
                                        break;
                                    case 4:
                                        showIconType = RalreviaHelper.Images.ETCTEXTTYPE_ICON_4;
                                        break;
                                    case 5:
                                        showIconType = RalreviaHelper.Images.ETCTEXTTYPE_ICON_5;
                                        break;
                                    case 6:
                                        showIconType = RalreviaHelper.Images.ETCTEXTTYPE_ICON_6;
                                        break;
                                    case 7:
                                        showIconType = RalreviaHelper.Images.ETCTEXTTYPE_ICON_7;
                                        break;
                                    case 8:
                                        showIconType = RalreviaHelper.Images.ETCTEXTTYPE_ICON_8;
                                        break;
                                }
                                showIconType = showIconType.ToFileUrl();
                                abbreviatedETCSB += "<td style=\"padding:1px;\">" + HtmlGenerator.GetRolloverImage(
                                                                                        string.Format("currentLogbookPage.html?ACTION=ETCTEXT&XID={0}&TYPE={1}", xid, etcTextType),
                                                                                        showIconType,
                                                                                        showIconType,
                                                                                        DataModels.EtcText.TypeNames[etcTextType])
                                                                                    + "</td>";
                            }
                            somethingInRemarksNotOnlyPhoto = true;
                        }
                        // Expanded entries and icons are each wrapped in their own table only when
                        // non-empty, and the expanded table comes first.
                        if (expandedETCSB != string.Empty)
                        {
                            expandedETCSB = string.Format("<table cellspacing=\"0\" style=\"border:0px; padding:2px;\">{0}</table>", expandedETCSB);
                        }
                        if (abbreviatedETCSB != string.Empty)
                        {
                            abbreviatedETCSB = string.Format("<table cellspacing=\"0\" cellpadding=\"0\" style=\"border:0px; padding:2px;\"><tr>{0}</tr></table>", abbreviatedETCSB);
                        }

                        otherMarkup.Append(expandedETCSB);
                        otherMarkup.Append(abbreviatedETCSB);
                    }

                    ///////////////////////////////////////////////////////////
                    // Logged Photos
                    if (listOfLogPhotosByFlightId.ContainsKey(xid))
                    {
                        // Shows the photo count as text followed by the photo icon link.
                        otherMarkup.Append(" ");
                        otherMarkup.Append(listOfLogPhotosByFlightId[xid]);
                        otherMarkup.Append(HtmlGenerator.GetRolloverImage(
                                                            "currentLogbookPage.html?ACTION=PHOTOS&XID=" + xid,
                                                            RalreviaHelper.Images.PHOTO_ICON.ToFileUrl(),
                                                            RalreviaHelper.Images.PHOTO_ICON.ToFileUrl(),
                                                            "Photos"));
                        somethingInRemarksNotOnlyPhoto = true;
                    }

                    ///////////////////////////////////////////////////////////
                    // Logged Documents
                    if (listOfLogDocumentsByFlightId.ContainsKey(xid))
                    {
                        // Each file type gets its count and an icon. The type also selects the
                        // ACTION value (IMAGES, PDF, DOC or OTHER) that the link uses.
                        foreach (DataModels.LogDocument.FileTypeVariants fileType in listOfLogDocumentsByFlightId[xid].Keys)
                        {
                            otherMarkup.Append(" ");
                            otherMarkup.Append(listOfLogDocumentsByFlightId[xid][fileType]);

                            string docTypeAsset = string.Empty;
                            string docTypeParam = string.Empty;
                            switch (fileType)
                            {
                                case DataModels.LogDocument.FileTypeVariants.Image:
                                    docTypeAsset = RalreviaHelper.Images.FILETYPE_ICON_IMG_SMALL.ToFileUrl();
                                    docTypeParam = "IMAGES";
                                    break;
                                case DataModels.LogDocument.FileTypeVariants.PDF:
                                    docTypeAsset = RalreviaHelper.Images.FILETYPE_ICON_PDF_SMALL.ToFileUrl();
                                    docTypeParam = "PDF";
                                    break;
                                case DataModels.LogDocument.FileTypeVariants.WordDocument:
                                    docTypeAsset = RalreviaHelper.Images.FILETYPE_ICON_DOC_SMALL.ToFileUrl();
                                    docTypeParam = "DOC";
                                    break;
                                default:
                                    docTypeAsset = RalreviaHelper.Images.FILETYPE_ICON_OTHER_SMALL.ToFileUrl();
                                    docTypeParam = "OTHER";
                                    break;
                            }
                            otherMarkup.Append(HtmlGenerator.GetRolloverImage(
                                                                string.Format("currentLogbookPage.html?ACTION={0}&XID={1}", docTypeParam, xid),
                                                                docTypeAsset,
                                                                docTypeAsset,
                                                                string.Empty));
                            somethingInRemarksNotOnlyPhoto = true;
                        }
                    }

                    ///////////////////////////////////////////////////////////
                    // Approaches
                    if (Setting.SHOW_IAP_LIST_IN_COMMENTS == true)
                    {
                        var approaches = CSDatabase.RunQuery(
                            "SELECT "
                            + "T.Nb, LTRIM(RTRIM(IFNull(IAPTypes.IAPType, ''))) IAPTypeName, MyAirports.AirportId, LTRIM(RTRIM(IFNull(RWY.RWYI, ''))) RWYDisplayName,"
                            + "T.ISAUTOLAND, T.ISCIRCLING, T.ISGOAROUND, T.ISMISSEDAPPROACH, T.ISPRM, T.ISEFVS, T.ISHANDFLOWN, T.ISCOUPLED, T.ISFLIGHTDIRECTOR, T.ISVERTICALGUIDANCE, T.ISLNAVCOUPLEDONLY, T.ISPILOTMONITORING, T.ISAUTOTHROTTLE, T.ISFLS, T.ISFINALAPPROACH "
                            + "FROM ( "
                                + "SELECT count(IAP.IAPId) As Nb, IAP.IAPTypeId, IAP.AirportId, IAP.RWYId, "
                                + "IAP.ISAUTOLAND, IAP.ISCIRCLING, IAP.ISGOAROUND, IAP.ISMISSEDAPPROACH, IAP.ISPRM, IAP.ISEFVS, IAP.ISHANDFLOWN, IAP.ISCOUPLED, IAP.ISFLIGHTDIRECTOR, IAP.ISVERTICALGUIDANCE, IAP.ISLNAVCOUPLEDONLY, IAP.ISPILOTMONITORING, IAP.ISAUTOTHROTTLE, IAP.ISFLS, IAP.ISFINALAPPROACH "
                                + "FROM IAP WHERE IAP.XID=@XID "
                                + "GROUP BY IAP.IAPTypeId,IAP.AirportId,IAP.RWYId, "
                                + "IAP.ISAUTOLAND, IAP.ISCIRCLING, IAP.ISGOAROUND, IAP.ISMISSEDAPPROACH, IAP.ISPRM, IAP.ISEFVS, IAP.ISHANDFLOWN, IAP.ISCOUPLED, IAP.ISFLIGHTDIRECTOR, IAP.ISVERTICALGUIDANCE, IAP.ISLNAVCOUPLEDONLY, IAP.ISPILOTMONITORING, IAP.ISAUTOTHROTTLE, IAP.ISFLS, IAP.ISFINALAPPROACH "
                            + ") as T "
                            + "LEFT JOIN IAPTypes ON T.IAPTypeId=IAPTypes.IAPTypeId "
                            + "LEFT JOIN MyAirports ON T.AirportId=MyAirports.AirportId "
                            + "LEFT JOIN RWY ON T.RWYId=RWY.RWYId",
                            "@XID", xid);

                        var approachBlock = new StringBuilder();

                        foreach (var result in approaches)
                        {

                            int x = 0;
                            // A missing or unparsable count leaves x at 0, so no prefix is
                            // written.
                            int.TryParse(result["Nb"].ToString(), out x); //If failed, x=0
                            if (x > 1)
                            {
                                approachBlock.AppendFormat("{0} ", x);
                            }

                            if (result["IAPTypeName"] != null && result["IAPTypeName"].ToString() != string.Empty)
                            {
                                approachBlock.AppendFormat("{0} ", WebUtility.HtmlEncode(result["IAPTypeName"].ToString()));
                            }

                            if (result["IAPTypeName"] != null && result["RWYDisplayName"].ToString() != string.Empty)
                            {
                                approachBlock.AppendFormat("{0} ", WebUtility.HtmlEncode(result["RWYDisplayName"].ToString()));
                            }

                            if (result["AIRPORTID"] != null)
                            {
                                int.TryParse(result["AIRPORTID"].ToString(), out x);
                                // The airport is loaded by ID for every approach line rather than
                                // taken from the airport cache.
                                Dallatix.Core.DataModels.Airport.ListEntry airport = Dallatix.Core.DataModels.Airport.ListEntry.GetById(x);
                                approachBlock.AppendFormat("{0} ", WebUtility.HtmlEncode(airport.DisplayNameShort));
                            }

                            if (result["ISAUTOLAND"] != null && ObjectConverter.Convert<bool>(result["ISAUTOLAND"]))
                            {
                                approachBlock.Append("Autoland ");
                            }
                            if (result["ISCIRCLING"] != null && ObjectConverter.Convert<bool>(result["ISCIRCLING"]))
                            {
                                approachBlock.Append("Circling ");
                            }
                            if (result["ISGOAROUND"] != null && ObjectConverter.Convert<bool>(result["ISGOAROUND"]))
                            {
                                approachBlock.Append("Go Around ");
                            }
                            if (result["ISMISSEDAPPROACH"] != null && ObjectConverter.Convert<bool>(result["ISMISSEDAPPROACH"]))
                            {
                                approachBlock.Append("Missed Approach ");
                            }
                            if (result["ISPRM"] != null && ObjectConverter.Convert<bool>(result["ISPRM"]))
                            {
                                approachBlock.Append("PRM ");
                            }
                            if (result["ISEFVS"] != null && ObjectConverter.Convert<bool>(result["ISEFVS"]))
                            {
                                approachBlock.Append("EFVS ");
                            }
                            if (result["ISHANDFLOWN"] != null && ObjectConverter.Convert<bool>(result["ISHANDFLOWN"]))
                            {
                                approachBlock.Append("Hand-Flown ");
                            }
                            if (result["ISCOUPLED"] != null && ObjectConverter.Convert<bool>(result["ISCOUPLED"]))
                            {
                                approachBlock.Append("Coupled ");
                            }
                            if (result["ISFLIGHTDIRECTOR"] != null && ObjectConverter.Convert<bool>(result["ISFLIGHTDIRECTOR"]))
                            {
                                approachBlock.Append("Flight Director ");
                            }
                            if (result["ISVERTICALGUIDANCE"] != null && ObjectConverter.Convert<bool>(result["ISVERTICALGUIDANCE"]))
                            {
                                approachBlock.Append("Vertical Guidance ");
                            }
                            if (result["ISLNAVCOUPLEDONLY"] != null && ObjectConverter.Convert<bool>(result["ISLNAVCOUPLEDONLY"]))
                            {
                                approachBlock.Append("LNAV Coupled Only ");
                            }
                            if (result["ISPILOTMONITORING"] != null && ObjectConverter.Convert<bool>(result["ISPILOTMONITORING"]))
                            {
                                approachBlock.Append("Pilot Monitoring ");
                            }
                            if (result["ISAUTOTHROTTLE"] != null && ObjectConverter.Convert<bool>(result["ISAUTOTHROTTLE"]))
                            {
                                approachBlock.Append("Autothrottle ");
                            }
                            if (result["ISFLS"] != null && ObjectConverter.Convert<bool>(result["ISFLS"]))
                            {
                                approachBlock.Append("FLS ");
                            }
                            if (result["ISFINALAPPROACH"] != null && ObjectConverter.Convert<bool>(result["ISFINALAPPROACH"]))
                            {
                                approachBlock.Append("Final Approach ");
                            }
                            // The check reads the whole builder, so once anything has been
                            // written, every later result ends with a line break, even one that
                            // added no text.
                            if (approachBlock.ToString() != string.Empty)
                            {
                                approachBlock.Append("<br/>");
                            }
                        }
                        if (approachBlock.ToString() != string.Empty)
                        {
                            // Separates the approaches block from ETC text, photo or document
                            // content written earlier in the cell.
                            if (somethingInRemarksNotOnlyPhoto)
                            {
                                otherMarkup.Append("<br/>");
                            }
                            otherMarkup.AppendFormat("<div style=\"padding:2px;\"><span style=\"font-weight:bold;font-size:10px;border:0px;text-align:left;\">Approaches:</span><br/><span style=\"font-size:10px;border:0px;text-align:left;\">{0}</span></div>", approachBlock.ToString());
                        }
                    }

                    if (otherMarkup.ToString().Trim() == string.Empty)
                    {
                        htmlSTR += "&nbsp";
                    }
                    else
                    {
                        htmlSTR += otherMarkup;
                    }

                    htmlSTR += "</td>";
                    // The right-hand action column repeats the markup built for the left one.
                    htmlSTR += string.Format("<td nowrap>{0}</td>", flightRecordActionColumn);//action collumn
                    htmlSTR += "</tr>";

                    // Tracks merged duty rows for the next row. Example with rowspan 3: after the
                    // first row, spanCounter becomes 2 and canSpan becomes true. After the second,
                    // 2 < 3 keeps it true and the counter becomes 3. After the third, 3 < 3 clears
                    // it, so the next row renders its duty cells again.
                    if (span)
                    {
                        if (canSpan)
                        {
                            canSpan = spanCounter < rowspan;
                            spanCounter++;
                        }
                        else
                        {
                            spanCounter = 2;
                            canSpan = rowspan > 1;
                        }
                    }
                    else
                    {
                        canSpan = false;
                    }
                    // Marks the duty as seen, so a later non-contiguous run on this page gets no
                    // rowspan.
                    if (isLoggingDutyStartFinish && dutyPeriodId != 0)
                    {
                        lastTouchDutyIdOnQuery.Add(dutyPeriodId);
                    }

                    pageNumberForFlight++;
                }
            }
            else
            {
                // The empty-page message depends on mode and on whether a filter is active. Only
                // the scheduled, unfiltered case adds schedule import and return links.
                string message;
                if (!IsScheduledMode)
                {
                    if (mIsFilterEnabled)
                    {
                        message = "No flight records found for the current filter. Click <a class='styledLink' href=currentLogbookPage.html?ACTION=NEW&XID=0>New Flight</a> to create one.";
                    }
                    else
                    {
                        message = "There are no flights yet in your logbook. <a class='styledLink' href=currentLogbookPage.html?ACTION=NEW&XID=0>Click here</a>  to add a flight now.";
                    }
                }
                else
                {
                    if (mIsFilterEnabled)
                    {
                        message = "There are no matching scheduled flights for the filter conditions that you have set.";
                    }
                    else
                    {
                        // The null-conditional leaves the count null when no record-type query
                        // result exists, and string.Format then prints nothing in its place.
                        var confirmedFlightCount = Dallatix.Core.DataModels.Flight.FlightsByRecordType(RecordTypeHelper.FlightLogged)?.CountFast;
                        message = new StringBuilder()
                            .AppendLine("<div style='margin:10px;'><p>")
                            .AppendLine("This is your flight schedule. You currently have no scheduled flights. <a class='styledLink' href=?ACTION=NEWSCHEDULE&XID=0>Click here</a> to add a scheduled flight now.")
                            .AppendLine("You can also <a class='styledLink' href=?ACTION=SCHEDULEIMPORTER>import your flight schedule</a> from dozens of airlines and other providers.")
                            .AppendLine("</p><br/>")
                            .AppendLine("<p>")
                            .AppendLine(string.Format("You currently have <b>{0}</b> flights recorded in your logbook.  <a class='styledLink' href='javascript:flightsView_btnLoggedClicked();'>Click here</a> to return to your logbook.", confirmedFlightCount))
                            .AppendLine("</p></div>")
                            .ToString();
                    }
                }

                // The message cell's span uses the total configured field count, including hidden
                // fields.
                htmlSTR += string.Format("<td colspan={0}><br/><p>&nbsp;&nbsp;{1}</p><br/></td></tr>", NumFields + 3, message);
            }

            return htmlSTR;
        }

        
        /// <summary>
        /// Returns a small table of rollover buttons linking to page actions for one record. Edit
        /// uses EDITSCHEDULE in scheduled mode. Copy, copy duty, return and print appear only when
        /// their settings or images allow, and Log it appears only in scheduled mode. Outside
        /// scheduled mode, the move arrows are placed in an extra column according to pMoveOption.
        /// </summary>
        private static string GetActionCollumnForFlight(int pId, DataModels.Flight.MoveOption pMoveOption)
        {
            StringBuilder lActions = new StringBuilder();
            string lActionTemplate = HtmlGenerator.GetRolloverImage(
                string.Format("?ACTION={0}&XID={1}", IsScheduledMode ? "EDITSCHEDULE" : "EDIT", pId),
                RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(),
                "Edit");
            // Each button cell has rowspan 2, so the extra arrow column can use two stacked rows
            // beside them.
            lActions.AppendFormat("<td rowspan=\"2\">{0}</td>", lActionTemplate);

            lActionTemplate = HtmlGenerator.GetRolloverImage(
                "?ACTION=DELETE&XID=" + pId, 
                RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(),
                "Delete");
            lActions.AppendFormat("<td rowspan=\"2\">{0}</td>", lActionTemplate);

            lActionTemplate = HtmlGenerator.GetRolloverImage(
                "?ACTION=VIEWINGOOGLEMAPS&XID=" + pId, 
                RalreviaHelper.Images.LOG_GOOGLEMAPS_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_GOOGLEMAPS_NORMAL.ToFileUrl(),
                "View in Google Maps");
            lActions.AppendFormat("<td rowspan=\"2\">{0}</td>", lActionTemplate);

            if (IsGoogleEarthVisible)
            {
                lActionTemplate = HtmlGenerator.GetRolloverImage(
                    "?ACTION=VIEWINGOOGLEEARTH&XID=" + pId, 
                    RalreviaHelper.Images.LOG_GOOGLEEARTH_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_GOOGLEEARTH_NORMAL.ToFileUrl(),
                    "View in Google Earth");
                lActions.AppendFormat("<td rowspan=\"2\">{0}</td>", lActionTemplate);
            }

            if (Setting.DISPLAYCOPYFLIGHT)
            {
                lActionTemplate = HtmlGenerator.GetRolloverImage(
                    "?ACTION=COPY&XID=" + pId, 
                    RalreviaHelper.Images.LOG_COPYFLIGHT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_COPYFLIGHT_NORMAL.ToFileUrl(),
                    "Copy");
                lActions.AppendFormat("<td rowspan=\"2\">{0}</td>", lActionTemplate);
            }

            if (IsCopyDutyVisible)
            {
                lActionTemplate = HtmlGenerator.GetRolloverImage(
                    "?ACTION=COPYDUTY&XID=" + pId, 
                    RalreviaHelper.Images.LOG_COPYDUTY_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_COPYDUTY_NORMAL.ToFileUrl(),
                    "Copy");
                lActions.AppendFormat("<td rowspan=\"2\">{0}</td>", lActionTemplate);
            }

            if (Setting.DISPLAYRETURNFLIGHT)
            {
                lActionTemplate = HtmlGenerator.GetRolloverImage(
                    "?ACTION=RETURN&XID=" + pId, 
                    RalreviaHelper.Images.LOG_RETURNFLIGHT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_RETURNFLIGHT_NORMAL.ToFileUrl(),
                    "Return");
                lActions.AppendFormat("<td rowspan=\"2\">{0}</td>", lActionTemplate);
            }

            if (IsScheduledMode)
            {
                lActionTemplate = HtmlGenerator.GetRolloverImage(
                    "?ACTION=LOGIT&XID=" + pId, 
                    RalreviaHelper.Images.LOG_LOGIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_LOGIT_NORMAL.ToFileUrl(),
                    "Log it");
                lActions.AppendFormat("<td rowspan=\"2\">{0}</td>", lActionTemplate);
            }

            // The print button is added only when a print image is defined.
            if (RalreviaHelper.Images.LOG_PRINT_NORMAL != string.Empty)
            {
                lActionTemplate = HtmlGenerator.GetRolloverImage(
                    "?ACTION=FLIGHTREPORT&XID=" + pId,
                    RalreviaHelper.Images.LOG_PRINT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_PRINT_NORMAL.ToFileUrl(),
                    "Flight report");
                lActions.AppendFormat("<td rowspan=\"2\">{0}</td>", lActionTemplate);
            }

            // Scheduled records never get move arrows. Only logged mode decides the layout from
            // the move option.
            if (!IsScheduledMode)
            {
                string moveUp = HtmlGenerator.GetRolloverImage(
                    "?ACTION=MOVEUP&XID=" + pId, 
                    RalreviaHelper.Images.LOG_MOVEUP_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_MOVEUP_NORMAL.ToFileUrl(),
                    "Move Up", 11, 11);
                string moveDown = HtmlGenerator.GetRolloverImage(
                    "?ACTION=MOVEDOWN&XID=" + pId, 
                    RalreviaHelper.Images.LOG_MOVEDOWN_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_MOVEDOWN_NORMAL.ToFileUrl(),
                    "Move Down", 11, 11);
                switch (pMoveOption)
                {
                    case DataModels.Flight.MoveOption.MoveDown:
                        // Down only: the top arrow cell is empty and the down arrow sits at the
                        // bottom of the second row.
                        lActions = new StringBuilder(string.Format(
                            "<table border=\"0\"><tr>{0}<td></td></tr><tr><td style=\"vertical-align:bottom;\">{1}</td></tr></table>", 
                            lActions.ToString(), moveDown));
                        break;
                    case DataModels.Flight.MoveOption.MoveUp:
                        lActions = new StringBuilder(string.Format(
                            "<table border=\"0\"><tr>{0}<td>{1}</td></tr><tr><td></td></tr></table>", 
                            lActions.ToString(),moveUp));
                        break;
                    case DataModels.Flight.MoveOption.MoveUpDown:
                        lActions = new StringBuilder(string.Format(
                            "<table border=\"0\"><tr>{0}<td>{1}</td></tr><tr><td>{2}</td></tr></table>", 
                            lActions.ToString(), moveUp, moveDown));
                        break;
                    case DataModels.Flight.MoveOption.Nothing:
                        lActions = new StringBuilder(string.Format(
                            "<table border=\"0\"><tr>{0}</tr></table>", 
                            lActions.ToString()));
                        break;
                }
            }
            else
            {
                lActions = new StringBuilder(string.Format("<table border=\"0\"><tr>{0}</tr></table>", lActions.ToString()));
            }

            return lActions.ToString();
        }

        /// <summary>
        /// Copy duty requires the display setting, a non-empty icon and smart duty time
        /// calculation, all three.
        /// </summary>
        private static bool IsCopyDutyVisible
        {
            get
            {
                return Setting.DISPLAYCOPYDUTY 
                    && string.IsNullOrEmpty(RalreviaHelper.Images.LOG_COPYDUTY_NORMAL) == false
                    && Dallatix.Core.DataModels.Auxiliary.DutyPeriod.UseSmartDutyTimeCalculation;
            }
        }

        /// <summary>
        /// Always true, so the Google Earth button is added for every record.
        /// </summary>
        private static bool IsGoogleEarthVisible { get { return true; } }

        /// <summary>
        /// Maps the VIADELIM setting to the HTML placed between via airports. "A" gives an arrow
        /// entity, "S" a space, "G" a right-arrow character and "BR" a line break. "-" and any
        /// unknown value give a spaced hyphen.
        /// </summary>
        private static string ViaDelimiter
        {
            get
            {
                string value = string.Empty;
                switch (Setting.VIADELIM)
                {
                    case "A":
                        value = "&gt;";
                        break;
                    case "-":
                        value = "&nbsp;-&nbsp;";
                        break;
                    case "S":
                        value = "&nbsp;";
                        break;
                    case "G":
                        value = "&#8594;";
                        break;
                    case "BR":
                        value = "<br/>";
                        break;
                    default:
                        value = "&nbsp;-&nbsp;";
                        break;

                }

                return value;
            }
        }

        /// <summary>
        /// Returns the 1-based position of pXID among the current mode's records in the configured
        /// sort order, or 0 if the record is not found. In "FL" mode, records with an empty type
        /// count as logged. Any mode other than "FL" or "FS" leaves the map empty, so every lookup
        /// returns 0.
        /// </summary>
        public static int GetFlightNumber(int pXID)
        {
            int result = 0;
            
            // The map is built on the first call after GetFlightsTable clears it, and then serves
            // every later lookup until the next clear.
            if (mFlightNumberByXid == null)
            {
                mFlightNumberByXid = new Dictionary<int, int>();

                string filter = string.Empty;
                switch (ApplicationData.Instance.LogbookMode)
                {
                    case "FL":
                        filter = "WHERE RECORDTYPE='' OR RECORDTYPE='FL'";
                        break;
                    case "FS":
                        filter = "WHERE RECORDTYPE='FS'";
                        break;
                }

                if (filter != string.Empty)
                {
                    // Reuses the same ORDER BY clause as the page query, so numbers follow the
                    // order in which rows are displayed.
                    filter = string.Format("SELECT XID FROM LOG {0} {1}", filter, DataModels.Flight.ConfiguredOrderByClauseSql);
                    CSGenericRecordList dataReader = CSDatabase.RunQuery(filter);
                    int flightNumber = 0;
                    foreach (var item in dataReader)
                    {
                        flightNumber++;
                        int xid = Convert.ToInt32(item["XID"]);
                        // The running counter assigns 1 to the first record in sort order, 2 to
                        // the next, and so on.
                        mFlightNumberByXid[xid] = flightNumber;
                    }
                }
            }

            if (mFlightNumberByXid.ContainsKey(pXID))
            {
                result = mFlightNumberByXid[pXID];
            }

            return result;
        }
    }
}
