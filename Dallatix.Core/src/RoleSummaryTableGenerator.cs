/*
 * Renders a role summary table of flight times. It has a two-row header built from pSections, then
 * three rows: totals prior to this page, on this page, and overall. Each data cell sums the fields
 * listed in one entry of pSumFieldsList. GetInstance picks a subclass from the paper logbook
 * setting, and a subclass constructor, such as RoleSummaryAustralia's, fills both lists; the
 * protected base constructor leaves them null. Any failure while building, such as a field without
 * a valid index, is logged and the result is an empty string.
 */
using CommonLibrary;
using CommonLibrary.Logging;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dallatix.Core
{
    public class RoleSummaryTableGenerator
    {
        /// <summary>
        /// Returns null for any logbook setting that has no role summary layout, so callers must
        /// check the result. Canada and Australia each choose between two layouts using a further
        /// setting.
        /// </summary>
        public static RoleSummaryTableGenerator GetInstance()
        {
            RoleSummaryTableGenerator gen = null;

            switch (Setting.WHICH_PAPER_LOGBOOK)
            {
                case Setting.WhichLogbook.JAA_PROFESSIONAL: gen = new RoleSummaryJAAProfessional(); break;
                case Setting.WhichLogbook.JAA_PRIVATE: gen = new RoleSummaryJAAPrivate(); break;
                case Setting.WhichLogbook.CANADA:
                    if (Setting.CANADA_SHOW_SEP2)
                        gen = new RoleSummaryCanadaSecondPilot();
                    else
                        gen = new RoleSummaryCanada();
                    break;
                case Setting.WhichLogbook.AUSTRALIA:
                    if (Setting.AUSTRALIA_SHOW_SECOPILOT)
                        gen = new RoleSummaryAustraliaCoPilot();
                    else
                        gen = new RoleSummaryAustralia();
                    break;
                default:
                    gen = null; break;
            }

            return gen;
        }

        /// <summary>
        /// CSS class used for all header cells and for the label cell at the start of each data
        /// row.
        /// </summary>
        public string HeaderBgColorClass { get; set; } = "header-row-flight";

        /// <summary>
        /// Each section pairs a header label with its sub-column labels. An empty sub-list makes
        /// the label one cell that spans both header rows.
        /// </summary>
        protected List<Tuple<string, List<string>>> pSections;
        protected List<List<string>> pSumFieldsList;

        protected RoleSummaryTableGenerator()
        {
            pSections = null;
            pSumFieldsList = null;
        }

        /// <summary>
        /// The three arrays hold formatted time strings, indexed by the field positions
        /// RoleSummaryHelper returns. Rows are always emitted in this order: prior to this page,
        /// this page, then total, with the total row using a different cell class.
        /// </summary>
        public string GenerateRoleSummaryTable(string[] pIncTddTotalValues, string[] pTopTotalValues, string[] pTotalOnPage)
        {
            string html = string.Empty;
            try
            {
                StringBuilder str = new StringBuilder();

                str.Append("<table border=\"0\" cellspacing=\"0\" cellpadding=\"1\" style=\"border-collapse: collapse;\">");

                string headerHtml = GenerateTableHeader();
                str.Append(headerHtml);

                string totalTopHtml = GenerateTableRow(pTopTotalValues, "Prior to This Page", "footer-row-color1");
                str.Append(totalTopHtml);

                string totalCurrentHtml = GenerateTableRow(pTotalOnPage, "This Page", "footer-row-color1");
                str.Append(totalCurrentHtml);

                string totalGenHtml = GenerateTableRow(pIncTddTotalValues, "Total", "footer-row-color2");
                str.Append(totalGenHtml);

                str.Append("</table>");

                html = str.ToString();
            }
            catch (Exception ex)
            {
                // Any exception, including the missing-field one thrown in GenerateTableRow, is
                // logged and an empty string is returned instead of a partial table.
                DLogger.WriteLog(ex);
            }
            return html;


        }

        private string GenerateTableHeader()
        {
            StringBuilder str = new StringBuilder();

            str.Append("<tr>");

            // Walks the sections once for the top header row. Divider cells with rowspan 5 go
            // before the second section and around any section labelled All (but not after All
            // when it is last). Because each divider spans both header rows and all three data
            // rows, GenerateTableRow adds no divider cells. In the Australian layout this gives
            // one divider before I.C.U.S. and one on each side of All.
            for (int i = 0; i < pSections.Count; i++)
            {
                var section = pSections[i];
                string label = section.Item1;
                string className = HeaderBgColorClass;
                // Example: a section with five sub-labels gets colspan="5", while Co-pilot's empty
                // list gets rowspan="2" and adds no cells to the second row.
                string colSpan = (section.Item2.Count > 0) ? string.Format("colspan=\"{0}\"", section.Item2.Count) : "rowspan=\"2\"";

                // Add Divider above "All" column
                if (i == 1 || "All".Equals(label, StringComparison.InvariantCultureIgnoreCase))
                    str.Append("<td style=\"border-top-color: #eeeeee; border-bottom-color: #eeeeee; background-color: transparent; width: 6px;\" rowspan=\"5\">&nbsp;</td>");


                str.Append("<td class=\"" + className + "\" style=\"text-align:center;padding:1px;border: solid 2px #000000;\" " + colSpan + ">" + label + "</td>");

                // Add Divider after "All" column
                if ((i != pSections.Count - 1) && ("All".Equals(label, StringComparison.InvariantCultureIgnoreCase)))
                    str.Append("<td style=\"border-top-color: #eeeeee; border-bottom-color: #eeeeee; background-color: transparent; width: 6px;\" rowspan=\"5\">&nbsp;</td>");
                
            }
            str.Append("</tr>");

            // The second header row lists the sub-labels in section order.
            str.Append("<tr>");
            foreach (var section in pSections)
            {
                foreach (string subLabel in section.Item2)
                {
                    str.Append("<td class=\"" + HeaderBgColorClass + "\" style=\"text-align:center;padding:1px;border: solid 2px #000000;\">" + subLabel + "</td>");
                }
            }
            str.Append("</tr>");

            return str.ToString();
        }

        /// <summary>
        /// Each data cell adds up the times of its listed fields. Each field name is mapped to an
        /// index into pTotals, the formatted string at that index is parsed to a number, and the
        /// sum is formatted back.
        /// </summary>
        private string GenerateTableRow(string[] pTotals, string pLabel, string pCellColor)
        {
            StringBuilder str = new StringBuilder();

            str.Append("<tr>");
            str.Append("<td class=\"" + HeaderBgColorClass + "\" style=\"text-align:right;padding:1px;white-space:nowrap;border: solid 2px #000000;\">" + pLabel + "</td>");

            foreach (var sumFields in pSumFieldsList)
            {
                double sum = 0;
                foreach (var sumField in sumFields)
                {
                    int index = RoleSummaryHelper.GetIndexForFieldName(sumField);
                    // One field whose index falls outside pTotals aborts the whole table, because
                    // the exception propagates up to GenerateRoleSummaryTable.
                    if (index < 0 || index >= pTotals.Length)
                        throw new Exception("Needed field doesn't available in the logbook configuration");

                    sum += FlightTimeHelper.FromFormattedString(pTotals[index]);
                }

                string formatted = FlightTimeHelper.ToFormattedString(sum, false);
                string colorForText = "inherit";
                // When ToFormattedString returns an empty string, the cell shows a grey dash
                // instead of being blank.
                if(formatted == string.Empty)
                {
                    formatted = " - ";
                    colorForText = "#888888";
                }

                str.Append("<td class=\"" + pCellColor + "\" style=\"text-align:center;padding:1px;border: solid 2px #000000;color:" +  colorForText + "\">" + formatted + "</td>");
            }

            str.Append("</tr>");
            return str.ToString();
        }
    }
}
