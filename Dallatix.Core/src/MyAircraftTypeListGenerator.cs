/*
 * Renders a filtered array of aircraft type entries as an HTML table, or, when the array is empty,
 * a rounded panel with a prompt and a new-entry link. The header row comes from the TableHeader
 * property, which rebuilds its markup on each read and stores it in a static field. Each data row
 * then adds a selection checkbox, the manufacturer logo or encoded name, the model with an
 * optional multi-crew icon, and links and rollover buttons whose query strings carry the entry's
 * AIRCRAFTTYPEID. Image paths pass through ToFileUrl before they go into src attributes.
 */
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vici.CoolStorage;

namespace Dallatix.Core
{
    /// <summary>
    /// All members shown are static, so callers use the generator without creating an instance.
    /// </summary>
    public class MyAircraftTypeListGenerator
    {
        /// <summary>
        /// Holds the most recently built header markup; the TableHeader getter overwrites it on
        /// every read, so what it returns is always freshly built.
        /// </summary>
        private static string mTableHeader = null;

        public static string TableHeader
        {
            // Calls FormTableHeaderFields on each access instead of reusing the stored value.
            get
            {
                mTableHeader = FormTableHeaderFields();
                return mTableHeader;
            }
        }

        /// <summary>
        /// The field is public and static, so one value is shared by every caller. The property
        /// below exposes it without a setter, but the field itself can still be assigned directly.
        /// </summary>
        public static bool anyRecordWithoutAirlineName = false;

        public static bool AnyRecordWithoutAirlineName
        {
            get { return anyRecordWithoutAirlineName; }
        }

        /// <summary>
        /// Builds eight header columns to match the eight cells of each data row. They are a
        /// check-all box, Manufacturer, Model, a two-column Aircraft cell, See Flights and two
        /// narrow blank cells. The check-all click handler passes the form's select checkboxes and
        /// the check-all state to aircraftTypeList_checkAll.
        /// </summary>
        private static string FormTableHeaderFields()
        {
            StringBuilder fields = new StringBuilder();

            fields.AppendLine("<tr bgcolor=\"#002E5F\">");

            fields.AppendLine("<td align=\"center\" class=\"list_header\" style='width:24px'><input type=\"checkbox\" name=\"checkAllAircraft\" onClick=\"aircraftTypeList_checkAll(document.myform.select, document.myform.checkAllAircraft.checked)\">");
            fields.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\" style='width:200px;'><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;Manufacturer&nbsp;</span></td>");
            fields.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;Model&nbsp;</span></td>");
            // The colspan of 2 makes this header cover both the List link cell and the Add button
            // cell of every row.
            fields.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\" style='width:120px;' colspan='2'><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;Aircraft&nbsp;</span></td>");
            fields.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\" style='width:120px;'><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;See Flights&nbsp;</span></td>");
            // These two blank header cells sit above the Edit and Delete buttons.
            fields.AppendLine("<td class=\"list_header\" height=\"25\" width=\"27\"></td>");
            fields.AppendLine("<td class=\"list_header\" height=\"25\" width=\"27\"></td>");

            return fields.ToString();
        }

        /// <summary>
        /// Takes entries that are already filtered and returns either the full table or the
        /// empty-result panel. A null array throws on the Length check.
        /// </summary>
        public static string GetAircraftTypeList(AircraftType.ListEntry[] pFilteredElements)
        {
            StringBuilder html = new StringBuilder();

            if (pFilteredElements.Length > 0)
            {
                html.Append("<table class=\"table_list_style\" cellpadding=\"1\" cellspacing=\"1\">");

                html.Append(" <table class=\"table_list_style\" width=\"100%\" border=\"0\" style=\"width:100%;\">");
                html.Append(MyAircraftTypeListGenerator.TableHeader);

                for (int row = 0; row < pFilteredElements.Length; row++)
                {
                    AircraftType.ListEntry rowData = pFilteredElements[row];

                    string innerHtml = string.Empty;
                    // Shading alternates by index: rows 0, 2, 4 get #EBFBFF and rows 1, 3 get
                    // #E6F5FF. The same colour is used in onmouseout, so a row returns to its own
                    // shade after the hover colour.
                    string bgColor = (row % 2 == 0) ? "#EBFBFF" : "#E6F5FF";


                    html.AppendFormat("<tr onmouseover=\"$(this).css('background','#80E6FF');\" onmouseout=\"$(this).css('background','{0}');\" bgcolor=\"{0}\" style=\"font-family:Segoe UI, Helvetica, Arial;\">", bgColor);
                    // Every row checkbox is named select, which is what the header's check-all
                    // handler targets. The row's AIRCRAFTTYPEID is passed to
                    // aircraftTypeList_boxChecked so the page script knows which entry was ticked.
                    html.AppendFormat("<td align=\"center\"><input type=\"checkbox\" name=\"select\" onClick=\"aircraftTypeList_boxChecked({0})\"></td>", rowData.AIRCRAFTTYPEID);

                    // Looks up a logo by manufacturer name. An empty result means no logo, and the
                    // name is then HTML-encoded and shown as text.
                    string airlineLogo = RalreviaHelper.AirlineCompanyLogos.ForName(rowData.MANUFACTURER, "MANUFACTURER");

                    if (airlineLogo == string.Empty)
                    {
                        innerHtml = string.Format("<span style=\"font-family:Vernada,Helvetica,sans-serif;font-size:12px;\">{0}</span>", System.Net.WebUtility.HtmlEncode(rowData.MANUFACTURER));
                    }
                    else
                    {
                        // The logo path is converted to a file URL before it is placed in the src
                        // attribute.
                        innerHtml = string.Format("<img height=\"24px\" src = \"{0}\"/>", airlineLogo.ToFileUrl());
                    }

                    html.AppendFormat("<td  align=\"center\">&nbsp;{0}&nbsp;</td>", innerHtml);

                    html.Append("<td>");
                    html.Append("<table class=\"table_list_style\"><tr>");
                    // The model sits in a nested one-row table so the multi-crew icon can be
                    // right-aligned in a full-width cell beside it.
                    html.AppendFormat("<td nowrap=\"nowrap\"><span style=\"font-family:Vernada,Helvetica,sans-serif;font-size:12px;\">&nbsp;{0}&nbsp;</span></td>", System.Net.WebUtility.HtmlEncode(rowData.MODEL));
                    // Multi-crew entries get the icon at 56 by 24 pixels. Other entries get an
                    // empty cell, so the nested table keeps the same two-cell shape.
                    if (rowData.ISMULTICREW)
                        innerHtml = BuildImageTag((RalreviaHelper.Images.MULTICREW_ICON_24), 56, 24);
                    else
                        innerHtml = string.Empty;
                    html.AppendFormat("<td width=\"100%\" align=\"right\">{0}</td>", innerHtml);
                    html.Append("</tr></table>");
                    html.Append("</td>");

                    html.Append("<td align=\"center\" style='width:90px;' nowrap>&nbsp;");
                    html.AppendFormat("<a class=\"SelectButton2\" href=?ACTION=SEELISTAIRCRAFT&AIRCRAFTTYPEID={0}>List</a>&nbsp;", rowData.AIRCRAFTTYPEID);
                    html.Append("</td>");

                    // The Add button links to ADDAIRCRAFT with this type's id. It is given the
                    // highlighted and normal images and drawn at 25 by 25.
                    string ImageAdd = HtmlGenerator.GetRolloverImage("?ACTION=ADDAIRCRAFT&AIRCRAFTTYPEID=" + rowData.AIRCRAFTTYPEID.ToString(),//Href
                                                                    (RalreviaHelper.Images.BTN_ADD_HIGHLIGHTED).ToFileUrl(),//Image
                                                                    (RalreviaHelper.Images.BTN_ADD).ToFileUrl(),//Image
                                                                     "Add", 25, 25);
                    html.AppendFormat("<td style=\"width:30px;padding:1px;\" align=\"right\">{0}</td>", ImageAdd);

                    html.Append("<td align=\"center\" nowrap>&nbsp;");
                    html.AppendFormat("<a class=\"SelectButton2\" href=?ACTION=SEELISTMAN&AIRCRAFTTYPEID={0}>Man</a>&nbsp;", rowData.AIRCRAFTTYPEID);
                    html.AppendFormat("<a class=\"SelectButton2\" href=?ACTION=SEELISTMDL&AIRCRAFTTYPEID={0}>Mdl</a>&nbsp;", rowData.AIRCRAFTTYPEID);
                    html.Append("</td>");


                    // Edit and Delete use the same rollover helper without explicit sizes, linking
                    // to the EDIT and DELETE actions for this id.
                    innerHtml = HtmlGenerator.GetRolloverImage(
                                                    "?ACTION=EDIT&AIRCRAFTTYPEID=" + rowData.AIRCRAFTTYPEID.ToString(),//Href
                                                    (RalreviaHelper.Images.LOG_EDIT_ROLLED).ToFileUrl(),//Image
                                                    (RalreviaHelper.Images.LOG_EDIT_NORMAL).ToFileUrl(),//Image
                                                    "Edit");
                    html.AppendFormat("<td style=\"padding:1px;\" align=\"center\">{0}</td>", innerHtml);

                    innerHtml = HtmlGenerator.GetRolloverImage(
                                                    "?ACTION=DELETE&AIRCRAFTTYPEID=" + rowData.AIRCRAFTTYPEID.ToString(),//Href
                                                    (RalreviaHelper.Images.LOG_DELETE_ROLLED).ToFileUrl(),//Image
                                                    (RalreviaHelper.Images.LOG_DELETE_NORMAL).ToFileUrl(),//Image
                                                    "Delete");
                    html.AppendFormat("<td align=\"center\">{0}</td>", innerHtml);

                    html.Append("<tr>");

                }

                html.Append(" </table>");
                html.Append("</table>");
            }
            else
            {

                // When there are no entries, this panel replaces the table. The button caption
                // falls back to fixed text when ADD_LIST_ENTRY_TITLE is null or empty, and the
                // button links to ACTION=NEW.
                string not_found_message = "None of your aircraft types matches the search criteria that you have set <br/><br/> You can either change your search criteria or click the button below to add a new aircraft type.";
                string add_button_caption = string.IsNullOrEmpty(RalreviaHelper.TextConstants.ADD_LIST_ENTRY_TITLE) ? "Click here to add one now" : RalreviaHelper.TextConstants.ADD_LIST_ENTRY_TITLE;
                html.Append(@"      <div style=""width:100%;height:100%;background-color:#8BC9E3;border-radius:10px;"">");
                html.AppendFormat(@"<span style=""position:absolute;width:80%;left:10%;top:45%;color:#000000; font-family:Helvetica, Segue UI, Verdana;font-size: 14px;font-weight:bold;"">{0}<br/><br/>", not_found_message);
                html.AppendFormat(@"<a href=""?ACTION=NEW"" style=""text-decoration:none;"" class=""buttonized1"">{0}</a></span>", add_button_caption);
                html.Append("</div>");
            }

            return html.ToString();
        }


        /// <summary>
        /// Returns an img tag of the given pixel size, or an empty string when the source path is
        /// empty, so callers can insert the result without checking it.
        /// </summary>
        static string BuildImageTag(string pImageSrc, int pWidth, int pHeight)
        {
            var html = string.Empty;
            if (pImageSrc != string.Empty)
            {
                html = string.Format(@"<img width=""{0}px"" height=""{1}px"" src=""{2}"">", pWidth, pHeight, pImageSrc.ToFileUrl());
            }
            return html;
        }
    }
}
