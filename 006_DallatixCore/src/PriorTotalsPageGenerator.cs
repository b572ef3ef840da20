/*
 * Builds the prior-totals page: a help block, then one table with two header rows, one row per
 * prior-total flight record and a totals row. Columns come from LogbookConfiguration, and the
 * header, data and totals builders all skip fields without totals except ACTYPE and ACREG, which
 * keeps their cells lined up. GetPriorTotalsPage stores the flights in a static field that
 * FormTableDataFields and FlightCell read, so it has to set them before those run. Header and
 * totals cells use an @colspan placeholder that is replaced once the span is known.
 */
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using System;
using Vici.CoolStorage;
using System.Runtime.CompilerServices;
using System.Linq;

namespace Dallatix.Core
{
    public class PriorTotalsPageGenerator
    {
        /// <summary>
        /// Background color shared by the header rows and the totals label cell.
        /// </summary>
        private static string mHeaderBgColor = "#f3e6c1";
        /// <summary>
        /// Set by each GetPriorTotalsPage call and read by the row builders in that same call.
        /// </summary>
        private static CSList<Flight> mFlights;

        /// <summary>
        /// pTotalOnPage holds one value per totaled column, in configuration order; it forms the
        /// single "Totals" row.
        /// </summary>
        public static string GetPriorTotalsPage(CSList<Flight> pFlights, string[] pTotalOnPage)
        {
            mFlights = pFlights;
            
            string PriorTotalsPageHtml = string.Empty;
            PriorTotalsPageHtml += Ralrevia.RalreviaHelper.TextConstants.HELP_PRIORTOTALS_HTML;
                       
            PriorTotalsPageHtml += "<table border=\"1\" bordercolor=\"black\" cellspacing=\"0\">";
          
            PriorTotalsPageHtml += "<tr>";
            PriorTotalsPageHtml += FormTableHeaderFields();
            PriorTotalsPageHtml += "</tr>";

            PriorTotalsPageHtml += "<tr>";
            PriorTotalsPageHtml += FormTableDataFields();
            PriorTotalsPageHtml += "</tr>";

            PriorTotalsPageHtml += "<tr>";
            PriorTotalsPageHtml += FormTotalsByValues(new string[] { "Totals" }, pTotalOnPage);
            PriorTotalsPageHtml += "</tr>";
            PriorTotalsPageHtml += "</table>";
            return PriorTotalsPageHtml;
        }

        /// <summary>
        /// Returns two rows: section titles (with rowspan-2 cells for unsectioned fields) and
        /// captions for the sectioned fields, with an Actions column at each end.
        /// </summary>
        private static string FormTableHeaderFields()
        {
            string headerSectionStringHtml = "<tr bgcolor=\"" + mHeaderBgColor + "\">";            
            string headerCaptionStringHtml = "<tr bgcolor=\"" + mHeaderBgColor + "\">"; 

            int fieldCount = LogbookConfiguration.Instance.FieldCount;
            int itemsCount = 0;
            string actionTdHtml = "<td rowspan=\"2\" align=\"center\"><font face=\"helvetica\">Actions</font></td>";

            headerSectionStringHtml += actionTdHtml;

            string saveTitle = "";

            for (int index = 0; index < fieldCount; index++)
            {
                FlightFieldConfiguration fieldConf = LogbookConfiguration.Instance[index];                
                
                    // Same column filter as the data and totals rows; a change here must be made
                    // in all three or cells shift.
                    if (fieldConf.HasTotal == false)
                    {
                        switch (fieldConf.FieldName)
                        {
                            case "ACTYPE":
                            case "ACREG":
                                break;
                            default:
                                continue;
                        }
                    }
                

                if (fieldConf.Section != "")
                {
                    // A new section closes the previous group's span. With sections A (2 fields)
                    // then B (3 fields), A's placeholder becomes 2 when B starts and B's becomes 3
                    // after the loop.
                    if(fieldConf.Section != saveTitle)
                    {
                        // Only the newest group still has @colspan at this point, because earlier
                        // ones were already replaced.
                        if (saveTitle != "")
                            headerSectionStringHtml = headerSectionStringHtml.Replace("@colspan", itemsCount.ToString());

                        itemsCount = 0;
                        headerSectionStringHtml += "<td colspan=@colspan align=\"center\"><font face=\"helvetica\">" + fieldConf.Section + "</font></td>";
                        saveTitle = fieldConf.Section;
                    }
                    itemsCount++;
                    headerCaptionStringHtml += "<td align=\"center\"><font face=\"helvetica\">" + fieldConf.Caption + "</font></td>";
                }
                else
                {
                    // A field without a section spans both header rows, so it adds nothing to the
                    // caption row.
                    headerSectionStringHtml += "<td rowspan=\"2\" align=\"center\"><font face=\"helvetica\">" + fieldConf.Caption + "</font></td>";
                }
            }


            headerSectionStringHtml = headerSectionStringHtml.Replace("@colspan", itemsCount.ToString());
            
            return headerSectionStringHtml + actionTdHtml + headerCaptionStringHtml + "</tr>";
        }


        /// <summary>
        /// Each flight row is an actions cell, one cell per kept field and a second actions cell,
        /// matching the header's two Actions columns.
        /// </summary>
        private static string FormTableDataFields()
        {
            string dataHtml = string.Empty;
            int fieldCount = LogbookConfiguration.Instance.FieldCount;

            if (mFlights.CountFast != 0)
            {
                for (int flightNumber = 0; flightNumber < mFlights.CountFast; flightNumber++)
                {
                    dataHtml += GetActionCollumnForFlight(mFlights[flightNumber].ID);

                    for (int index = 0; index < fieldCount; index++)
                    {
                        FlightFieldConfiguration fieldConf = LogbookConfiguration.Instance[index];
                        if (fieldConf.HasTotal == false)
                        {
                            switch (fieldConf.FieldName)
                            {
                                case "ACTYPE":
                                case "ACREG":
                                    break;
                                default:
                                    continue;
                            }
                        }

                        dataHtml += "<td align=\"center\" nowrap=\"nowrap\"><font face=\"helvetica\">" + FlightCell(index, flightNumber) + "</font></td>";

                    }
                    dataHtml += GetActionCollumnForFlight(mFlights[flightNumber].ID);
                    dataHtml += "</tr>";
                }
            }
            else
            {
                // With no records one cell spans fieldCount + 3 columns and links to create a new
                // total.
                dataHtml += "<td colspan=" + (fieldCount + 3) + "><br/><p>There are no prior total records found.</p>";
                dataHtml += "<p>Click <a href=\"priorTotalPage.html?ACTION=NEW&XID=0\">New Total</a> to create one</p><br/></td></tr>";
            }

            return dataHtml;    
        }

        /// <summary>
        /// position is the configuration index, not the visible column number.
        /// </summary>
        private static string FlightCell(int position, int flightNumber)
        {
            string result = string.Empty;
            FlightFieldConfiguration fieldConf = LogbookConfiguration.Instance[position];
            switch (fieldConf.TypeName)
            {
                case "FLIGHTTIME":
                    // Flight-time fields on records with no ACREG read their text through
                    // GetFlightTimeTextDirectly; every other case uses FieldText.
                    if (mFlights[flightNumber].ACREG == null)
                    {
                        result = mFlights[flightNumber].GetFlightTimeTextDirectly(fieldConf.FieldName);                        
                    }
                    else
                    {
                        result = mFlights[flightNumber].FieldText[fieldConf.FieldName];
                    }
                    break;
                default:
                    result = mFlights[flightNumber].FieldText[fieldConf.FieldName];
                    break;
            }
            return result;
        }

        /// <summary>
        /// Edit and Delete links pass the record ID as XID, placed side by side in a borderless
        /// inner table.
        /// </summary>
        private static string GetActionCollumnForFlight(int pId)
        {
            string actionCollumn = "<td align=\"center\"><table border=\"0\"><td>";

            actionCollumn += HtmlGenerator.GetRolloverImage("priorTotalPage.html?ACTION=EDIT&XID=" + pId, "LOG_EDIT_ROLLED.jpg", "LOG_EDIT_NORMAL.jpg", "Edit");
            
            actionCollumn += "</td><td>";

            actionCollumn += HtmlGenerator.GetRolloverImage("priorTotalPage.html?ACTION=DELETE&XID=" + pId, "LOG_DELETE_ROLLED.jpg", "LOG_DELETE_NORMAL.jpg", "Delete");

            actionCollumn += "</td></table>";

            return actionCollumn;

        }

        /// <summary>
        /// Each inner array makes one row: a label cell spanning the leading untotaled columns,
        /// then one value per totaled column taken in order, with filler cells covering gaps
        /// between them.
        /// </summary>
        private static string FormTotalsByValues(string[] pHeader, params string[][] pTotalsValues)
        {
            string totalsByDataHtml = "";

            // The new-total button spans every totals row.
            totalsByDataHtml += NewPriorTotalsButton(pTotalsValues.Count());

            int fieldCount = LogbookConfiguration.Instance.FieldCount;

            for (int lineNumber = 0; lineNumber < pTotalsValues.Count(); lineNumber++)
            {
                bool isFirstTd = true;
                int emptyCellCount = 0;
                int totalNumber = 0;
                totalsByDataHtml += lineNumber == 0 ? "" : "<tr>";

                totalsByDataHtml += "<td colspan=@colspan bgcolor=" + mHeaderBgColor + " style=\"text-align:right;\">";
                totalsByDataHtml += "<span style=\"line-height:28px;\">";
                totalsByDataHtml += "<font face=\"helvetica\">";

                for (int index = 0; index < fieldCount; index++)
                {
                    FlightFieldConfiguration fieldConf = LogbookConfiguration.Instance[index];

                       if (fieldConf.HasTotal == false)
                       {
                        switch (fieldConf.FieldName)
                        {
                            case "ACTYPE":
                            case "ACREG":
                                break;
                            default:
                                continue;
                        }
                    }

                   // FLIGHTNUMBER and DISTANCEFLOWN count as empty columns even when marked as
                   // totaled, so they consume no value.
                   switch (fieldConf.FieldName)
                    {
                        case "FLIGHTNUMBER":
                        case "DISTANCEFLOWN":
                            emptyCellCount++;
                            continue;
                    }
                 
                    if (fieldConf.HasTotal == true)
                    {
                        // The first totaled column fixes the label span. E.g. ACTYPE, ACREG, T1,
                        // FLIGHTNUMBER, T2 gives a label spanning 2, then T1, a filler cell of 1
                        // and T2, using values [0] and [1].
                        totalsByDataHtml = totalsByDataHtml.Replace("@colspan", emptyCellCount.ToString());


                        if (isFirstTd == true)
                        {
                            totalsByDataHtml += pHeader[lineNumber] + "</font></span></td>";
                            isFirstTd = false;
                            emptyCellCount = 0;
                        }

                        if (emptyCellCount != 0)
                        {
                            totalsByDataHtml += "<td colspan=\"" + emptyCellCount + "\"" + "  bgcolor=\"#336699\"></td>";
                            emptyCellCount = 0;
                        }

                        totalsByDataHtml += "<td align=\"center\" bgcolor=\"#ffffcc\"><font face=\"helvetica\">" + pTotalsValues[lineNumber][totalNumber] + "</font></td>";

                        totalNumber++;
                    }
                    else
                    {
                        // Untotaled columns after the last totaled one are counted but never
                        // written, so the row ends at the last value.
                        emptyCellCount++;
                    }

                }

                totalsByDataHtml += lineNumber == 0 ? NewPriorTotalsButton(pTotalsValues.Count()) : "";
                // The last row is left open because GetPriorTotalsPage adds the closing </tr>.
                totalsByDataHtml += lineNumber != pTotalsValues.Count() - 1 ? "</tr>" : " ";
            }

            return totalsByDataHtml;
        }

        /// <summary>
        /// pRowspan is the number of totals rows, so the button cell spans all of them.
        /// </summary>
        private static string NewPriorTotalsButton(int pRowspan)
        {
            string result = "<td rowspan=\"" + pRowspan + "\" align=\"center\" bgcolor=\"#000033\">";


            result += HtmlGenerator.GetRolloverImage("priorTotalPage.html?ACTION=NEW&XID=0", "LOG_NEWTOTAL_ROLLED.jpg", "LOG_NEWTOTAL_NORMAL.jpg", "New Flight");
            result += "</td>";
            return result;
        }
    }
}
