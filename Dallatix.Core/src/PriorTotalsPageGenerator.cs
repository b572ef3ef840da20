/*
 * Builds the HTML page for prior-total records: converted help text, then one table holding a
 * two-row column header, one row per record and a totals row. GetPriorTotalsPage stores the record
 * list in static state, which the row and cell builders then read, so it must run before them.
 * Header, data and totals builders each apply the same column filter (fields with totals, plus
 * ACTYPE and ACREG), so their cells line up only while that filter stays identical in all three.
 */
using System;
using System.Linq;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using static Dallatix.Core.Ralrevia.RalreviaHelper;
using Vici.CoolStorage;

namespace Dallatix.Core
{
    /// <summary>
    /// Builds the HTML page that lists the prior totals records and their totals.
    /// </summary>
    public class PriorTotalsPageGenerator
    {
        static string mHeaderBgColor = "#f3e6c1";
        /// <summary>
        /// Holds the list from the latest GetPriorTotalsPage call; it is shared by all callers, not
        /// passed per call.
        /// </summary>
        private static CSList<Flight> mFlights;

        /// <summary>
        /// pTotalOnPage becomes the single totals row labelled "Totals", with one value per
        /// HasTotal column in configuration order.
        /// </summary>
        public static string GetPriorTotalsPage(CSList<Flight> pFlights, string[] pTotalOnPage)
        {
            mFlights = pFlights;

            // The first item only gets a single break before its dash and later items get a blank
            // line, which is why the first-occurrence replace must run before the general Replace.
            string totalsHtml = TextConstants.HELP_PRIORTOTALS_HTML.ReplaceFirstOccurrance("<LI>",
                "<BR/>&nbsp;&nbsp; -  ").Replace("<LI>",
                    "<BR/><BR/>&nbsp;&nbsp; - ") +
                                "<BR/>";

            return ""
                + totalsHtml
                + "<table border=\"1\" bordercolor=\"black\" cellspacing=\"0\">"
                + "<tr>"
                + FormTableHeaderFields()
                + "</tr>"
                + "<tr>"
                + FormTableDataFields()
                + "</tr>"
                + "<tr>"
                + FormTotalsByValues(new[] { "Totals" }, pTotalOnPage )
                + "</tr>"
                + "</table>";
        }

        /// <summary>
        /// Emits two rows: the top one has Actions, two-row-high captions for fields without a
        /// section, and one spanning cell per run of consecutive same-section fields; the second
        /// has the captions of sectioned fields.
        /// </summary>
        private static string FormTableHeaderFields()
        {
            string tableRow = "<tr bgcolor=\"" + mHeaderBgColor + "\">";
            string tableRow3 = "<tr bgcolor=\"" + mHeaderBgColor + "\">";

            int fieldCount = LogbookConfiguration.Instance.FieldCount;

            int colspan = 0;

            string actionsColumn = "<td rowspan=\"2\" align=\"center\"><font face=\"helvetica\">Actions</font></td>";

            tableRow = tableRow + actionsColumn;

            string sectionName = string.Empty;

            for (var i = 0; i < fieldCount; i++)
            {
                FlightFieldConfiguration field = LogbookConfiguration.Instance[i];

                // Same filter as in FormTableDataFields and FormTotalsByValues; changing one alone
                // shifts columns.
                if (!field.HasTotal && field.FieldName != "ACTYPE" && field.FieldName != "ACREG")
                {
                    continue;
                }

                if (field.Section != "")
                {
                    // Example: sections A, A, B gives A's cell colspan 2 when B starts and B's
                    // cell colspan 1 at the final replace. A section reappearing after another one
                    // starts a new cell.
                    if (field.Section != sectionName)
                    {
                        if (sectionName != "")
                        {
                            // Earlier placeholders are already replaced, so only the newest
                            // section cell is patched.
                            tableRow = tableRow.Replace("@colspan", colspan.ToString());
                        }

                        colspan = 0;

                        tableRow = tableRow + "<td colspan=@colspan align=\"center\"><font face=\"helvetica\">" +
                                   field.Section + "</font></td>";

                        sectionName = field.Section;
                    }

                    colspan++;

                    tableRow3 = tableRow3 + "<td align=\"center\"><font face=\"helvetica\">" + field.Caption +
                                "</font></td>";
                }
                else
                {
                    tableRow = tableRow + "<td rowspan=\"2\" align=\"center\"><font face=\"helvetica\">" + field.Caption +
                               "</font></td>";
                }
            }

            // Patches the last section; without any sectioned field no placeholder exists and this
            // does nothing.
            tableRow = tableRow.Replace("@colspan", colspan.ToString());

            // Actions sits at both ends of the header, matching the action cells before and after
            // each data row.
            return tableRow + actionsColumn + tableRow3 + "</tr>";
        }

        /// <summary>
        /// With records, each row gets edit/delete cells at both ends around the filtered field
        /// cells; with none, a single message cell links to creating a new total.
        /// </summary>
        private static string FormTableDataFields()
        {
            string tableRow = string.Empty;

            int fieldCount = LogbookConfiguration.Instance.FieldCount;
            if (mFlights.CountFast != 0)
            {
                for (var i = 0; i < mFlights.CountFast; i++)
                {
                    tableRow += GetActionCollumnForFlight(mFlights[i].ID);

                    for (var j = 0; j < fieldCount; j++)
                    {
                        FlightFieldConfiguration field = LogbookConfiguration.Instance[j];

                        if (!field.HasTotal && field.FieldName != "ACTYPE" && field.FieldName != "ACREG")
                        {
                            continue;
                        }

                        tableRow = tableRow + "<td align=\"center\" nowrap=\"nowrap\"><font face=\"helvetica\">" +
                                   FlightCell(j, i) + "</font></td>";
                    }

                    tableRow += GetActionCollumnForFlight(mFlights[i].ID);

                    tableRow += "</tr>";
                }
            }
            else
            {
                // The span is based on the full configured field count, not the filtered column
                // count.
                tableRow = tableRow + "<td colspan=" + ( fieldCount + 3 ) + "><br/><p>&nbsp;&nbsp;There are no prior total records found. Click <a href=\"priorTotalPage.html?ACTION=NEW&XID=0\">New Total</a> to create one</p><br/></td></tr>";
            }

            return tableRow;
        }

        /// <summary>
        /// position indexes the field configuration and flightNumber the record list. Flight-time
        /// fields of records with a null ACREG read text through GetFlightTimeTextDirectly; every
        /// other case uses FieldText.
        /// </summary>
        private static string FlightCell(int position, int flightNumber)
        {
            string columnText = string.Empty;

            FlightFieldConfiguration field = LogbookConfiguration.Instance[position];

            if (field.TypeName == "FLIGHTTIME")
            {
                if(mFlights[flightNumber].ACREG == null)
                {
                    columnText = mFlights[flightNumber].GetFlightTimeTextDirectly(field.FieldName);
                }
                else
                {
                    columnText = mFlights[flightNumber].FieldText[field.FieldName];
                }
            }
            else
            {
                columnText = mFlights[flightNumber].FieldText[field.FieldName];
            }

            return columnText;
        }

        /// <summary>
        /// Wraps edit and delete rollover links, each carrying the record ID as XID, in a small
        /// borderless table.
        /// </summary>
        private static string GetActionCollumnForFlight(int pId)
        {
            string tableRowStart = "<td align=\"center\"><table border=\"0\"><td>";
            string tableRowEnd = "</table>";
            string actionsColumn =
                tableRowStart
                + HtmlGenerator.GetRolloverImage("priorTotalPage.html?ACTION=EDIT&XID="+pId , Images.LOG_EDIT_ROLLED.ToFileUrl(), Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit")
                + "</td>"
                + "<td>"
                + HtmlGenerator.GetRolloverImage("priorTotalPage.html?ACTION=DELETE&XID="+pId , Images.LOG_DELETE_ROLLED.ToFileUrl(), Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete")
                + "</td>"
                + tableRowEnd;

            return actionsColumn;
        }

        /// <summary>
        /// For each values array, a label cell spans the columns before the first total, gap cells
        /// cover runs of non-total columns between totals, and each HasTotal column takes the next
        /// value via counter, so each array needs at least that many entries. Example: ACTYPE,
        /// ACREG, TOTAL, NIGHT gives a label spanning 2 and then values [0] and [1].
        /// </summary>
        private static string FormTotalsByValues(string[] pHeader, params string[][] pTotalsValues)
        {
            string totals = "";
            // Its rowspan equals the number of totals rows, so this button and the one added after
            // the first row each cover all of them.
            totals += NewPriorTotalsButton( pTotalsValues.Count() );

            int fieldCount = LogbookConfiguration.Instance.FieldCount;

            for (var i = 0; i < pTotalsValues.Count(); i++)
            {
                bool firstTime = true;
                int colspan = 0;
                int counter = 0;

                // The first row's opening tag comes from GetPriorTotalsPage.
                totals += i != 0
                    ? "<tr>"
                    : "";

                totals = totals + "<td colspan=@colspan bgcolor=" + mHeaderBgColor +
                                      " style=\"text-align:right;\">";

                totals += "<span style=\"line-height:28px;\"><font face=\"helvetica\">";

                for (var j = 0; j < fieldCount; j++)
                {
                    FlightFieldConfiguration field = LogbookConfiguration.Instance[j];

                    if (!field.HasTotal && field.FieldName != "ACTYPE" && field.FieldName != "ACREG")
                    {
                        continue;
                    }

                    // FLIGHTNUMBER only joins the span and never shows a value, even when it has a
                    // total.
                    if ( field.FieldName == "FLIGHTNUMBER" )
                    {
                        colspan++;
                    }
                    else if (field.HasTotal)
                    {
                        // Only the label cell holds the placeholder, so after the first total this
                        // replace finds nothing.
                        totals = totals.Replace("@colspan", colspan.ToString());

                        if (firstTime)
                        {
                            totals = totals + pHeader[i] + "</font></span></td>";

                            firstTime = false;
                            colspan = 0;
                        }

                        // Non-total columns after the last total get no gap cell.
                        if (colspan != 0)
                        {
                            totals = totals + "<td colspan=\"" + colspan.ToString() +
                                     "\"  bgcolor=\"#336699\"></td>";

                            colspan = 0;
                        }

                        totals = totals + "<td align=\"center\" bgcolor=\"#ffffcc\"><font face=\"helvetica\">" +
                                 pTotalsValues[i][counter] + "</font></td>";

                        counter++;
                    }
                    else
                    {
                        colspan++;
                    }
                }


                totals += i == 0 ? NewPriorTotalsButton( pTotalsValues.Count() ) : "";

                // The last row stays open because the caller appends the closing tag.
                totals += i == pTotalsValues.Count() - 1 ? " " : "</tr>";
            }

            return totals;
        }

        private static string NewPriorTotalsButton(int pRowspan)
        {
            string actionsColumn =
                "<td rowspan=\"" + pRowspan + "\" align=\"center\" bgcolor=\"#000033\">"
                + HtmlGenerator.GetRolloverImage("priorTotalPage.html?ACTION=NEW&XID=0", Images.LOG_NEWTOTAL_ROLLED.ToFileUrl(), Images.LOG_NEWTOTAL_NORMAL.ToFileUrl(), "New Flight")
                + "</td>";

            return actionsColumn;

        }

    }
}
