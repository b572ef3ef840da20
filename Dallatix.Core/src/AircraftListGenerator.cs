/*
 * Renders the aircraft list as an HTML string: a header row plus one row per aircraft entry, or a
 * prompt panel linking to a new entry when the input array is empty. GetAircraftList stores the
 * select-mode flag in a static field before reading TableHeader, so FormTableHeaderFields builds
 * the header for the same mode the rows use. Select mode swaps the row checkbox for a Select
 * button and drops the See Flights and delete columns. The optional Internal Code, Serial Number
 * and Nickname columns appear only when Aircraft.GetUsedAircraftAuxiliaryIdentifierFields lists
 * them.
 */
using Dallatix.Core.DataModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dallatix.Core.Ralrevia;
using static Dallatix.Core.StringExtensions;

namespace Dallatix.Core
{
    /// <summary>
    /// When constructing Aircraft List in a different way than returning the whole table (i.e. sorted view, search, etc.) 
    /// don't forget to add a parameter 'pIsSelectMode' and make it work for flights lists created with 'SelectList' class.
    /// Now is used in SelectList, and in SortList, search, aircraft list created with javascript html builder could be updated too.
    /// </summary>
    public class AircraftListGenerator
    {
        #region Members
        /// <summary>
        /// Read by FormTableHeaderFields and by the row loop, and set only by GetAircraftList.
        /// Reading TableHeader on its own therefore gives the header for the mode of the last list
        /// generated, or non-select mode before any.
        /// </summary>
        private static bool mIsSelectMode = false;
        /// <summary>
        /// Overwritten on every TableHeader read; the stored value is never reused.
        /// </summary>
        private static string mTableHeader;

        /// <summary>
        /// Reset to false at the start of each GetAircraftList call and set while rows are
        /// rendered; AnyRecordWithoutAirlineName returns the same value.
        /// </summary>
        public static bool anyRecordWithoutAirlineName = false;
        #endregion

        /// <summary>Returns html inner string of the aircraft list table</summary>
        public static string TableHeader
        {
            // Rebuilt on each read so the header reflects the current mode and the auxiliary
            // identifier fields in use.
            get
            {
                mTableHeader = FormTableHeaderFields();
                return mTableHeader;
            }
        }

        public static bool AnyRecordWithoutAirlineName 
        {
            get
            {
                return anyRecordWithoutAirlineName;
            }
        }

        /// <summary>
        /// Header cells must follow the row cells of GetAircraftList in the same order. That order
        /// is selection, Registration, Internal Code, Manufacturer, Model, Serial Number, airline,
        /// Nickname, See Flights, edit, delete. Each optional column is gated by the same condition
        /// here and in the rows, or the columns shift.
        /// </summary>
        private static string FormTableHeaderFields()
        {
            var auxiliaryIdentifierFieldsInUse = Aircraft.GetUsedAircraftAuxiliaryIdentifierFields();

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<tr bgcolor=\"#002E5F\">");

            // In select mode the first column holds per-row Select buttons, so its header cell is
            // empty; otherwise it carries a check-all box.
            if (mIsSelectMode)
            {
                sb.AppendLine("<td class=\"list_header\" ></td>");
            }
            else
            {
                // The check-all box passes the form's select checkboxes to aircraftList_checkAll
                // with its own checked state; every row checkbox uses that name.
                sb.AppendLine("<td align=\"center\" class=\"list_header\"><input type=\"checkbox\" name=\"checkAllAircraft\" onClick=\"aircraftList_checkAll(document.myform.select, document.myform.checkAllAircraft.checked)\">");
            }

            // Header Title
            sb.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;Registration&nbsp;</span></td>");

            // Header Field - InternalCode
            if (auxiliaryIdentifierFieldsInUse.Contains("InternalCode"))
            {
                sb.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\" style='padding:0 2px;'><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;Internal Code&nbsp;</span></td>");
            }

            // Header Title
            sb.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;Manufacturer&nbsp;</span></td>");

            // Header Title
            sb.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;Model&nbsp;</span></td>");
            
            // Header Field - SerialNumber
            if (auxiliaryIdentifierFieldsInUse.Contains("SerialNumber"))
            {
                sb.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\" style='padding:0 2px;'><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;padding:2px 0;\">&nbsp;Serial Number&nbsp;</span></td>");
            }

            // Header Title
            sb.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;" + System.Net.WebUtility.HtmlEncode(Aircraft.AirlineFieldDisplayNameWithDefault) + "&nbsp;</span></td>");

            // Header Field - Nickname
            if (auxiliaryIdentifierFieldsInUse.Contains("Nickname"))
            {
                sb.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;Nickname&nbsp;</span></td>");
            }

            if (!mIsSelectMode)
            {
                // Header Title
                sb.AppendLine("<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;See Flights&nbsp;</span></td>");
            }

            // Column for the edit button, which rows have in both modes.
            sb.AppendLine("<td class=\"list_header\" height=\"25\" width=\"27\"></td>");

            // The delete column exists only outside select mode, matching the per-row delete
            // button.
            if (!mIsSelectMode)
            {
                //Delete icon
                sb.AppendLine("<td class=\"list_header\" height=\"25\" width=\"27\"></td>");
            }

            return sb.ToString();
        }

        /// <summary>to add new data in warning table as : isMilitary, isSummarizesSeveral, isPCATD, isUAV, isSim ... etc
        /// add parameter 'pIsSelectMode' - need for mode, and passing to FormTableHeaderFields method</summary>
        public static string GetAircraftList(Aircraft.ListEntry[] pFilteredElements, bool pIsSelectMode)
        {
            var sb = new StringBuilder();
            // Set before TableHeader is read below so the header and the rows use the same mode.
            mIsSelectMode = pIsSelectMode;
            // Cleared per call so the flag only describes the list being built now.
            anyRecordWithoutAirlineName = false;

            // An empty array renders the prompt panel instead of a table.
            if (pFilteredElements.Length > 0)
            {
                // Queried here for the rows and again inside FormTableHeaderFields for the header;
                // both must return the same set for the columns to line up.
                var auxiliaryIdentifierFieldsInUse = Aircraft.GetUsedAircraftAuxiliaryIdentifierFields();

                // Start Table
                sb.Append("<table class=\"table_list_style\" cellpadding=\"1\" cellspacing=\"1\">");

                // Table Style
                sb.Append(" <table class=\"table_list_style\" width=\"100%\" border=\"0\" style=\"width:100%;\">");

                // Field Heads
                sb.Append(AircraftListGenerator.TableHeader);

                // Records
                for (int v = 0; v < pFilteredElements.Length; v++)
                {
                    // Inactive entries are skipped unless the AIRCRAFTLISTINCLUDEINACTIVE setting
                    // is on.
                    if (Dallatix.Core.DataModels.Setting.AIRCRAFTLISTINCLUDEINACTIVE ||
                        pFilteredElements[v].INACTIVE == false)
                    {
                        Aircraft.ListEntry tempAircraft = pFilteredElements[v];
                        string entryInHtml = string.Empty;

                        //Even or Odd Color indicator
                        string bg_color = (v % 2 == 0) ? "#EBFBFF" : "#E6F5FF";

                        // Row background alternates by array index v: even v gets #EBFBFF and odd
                        // v gets #E6F5FF. Mouseover sets #80E6FF through jQuery, and mouseout
                        // restores the row's own colour.
                        sb.AppendFormat("<tr onmouseover=\"$(this).css('background','#80E6FF');\" onmouseout=\"$(this).css('background','{0}');\" bgcolor=\"{0}\" style=\"font-family:Segoe UI, Helvetica, Arial;\">", bg_color);

                        // Select mode links to ?ACTION=SELECTED with the aircraft id; otherwise a
                        // checkbox named select reports the id to aircraftList_boxChecked.
                        if (mIsSelectMode)
                        {
                            //Select button  
                            string select_str = HtmlGenerator.GetRolloverImage("?ACTION=SELECTED&AIRCRAFTID=" + tempAircraft.AIRCRAFTID.ToString(), RalreviaHelper.Images.BUTTON_SELECT_24_ROLLED.ToFileUrl(), RalreviaHelper.Images.BUTTON_SELECT_24_NORMAL.ToFileUrl(), "Select");
                            sb.AppendFormat("<td align=\"center\">{0}</td>", select_str);
                        }
                        else
                        {
                            //CheckBoxes         
                            sb.AppendFormat("<td align=\"center\"><input type=\"checkbox\" name=\"select\" onClick=\"aircraftList_boxChecked({0})\"></td>", tempAircraft.AIRCRAFTID);
                        }

                        #region format registration number and flags
                        // The registration cell holds a nested one-row table containing the flag
                        // or summary icon, the registration text, then icon cells for
                        // simulator/PCATD, UAV and military.
                        sb.Append("<td><table class=\"table_list_style\"><tr>");

                        // Show Summarizes Several or Place name flag image
                        if (tempAircraft.ISSUMMARIZESSEVERAL)
                        {
                            // An entry that summarizes several aircraft shows that icon in place
                            // of a flag.
                            entryInHtml = BuildImageTag(RalreviaHelper.Images.SUMMARIZES_SEVERAL_24x24, 24, 24);
                        }
                        else
                        {
                            var flagName = RalreviaHelper.Flags.ForBaseName(tempAircraft.BaseFlagName);
                            // An empty flag lookup falls back to the unspecified flag so the cell
                            // still gets an image.
                            if (flagName == string.Empty)
                            {
                                // Redundant safeguard: fall back to the unspecified flag.
                                flagName = RalreviaHelper.Flags.GetUnspecifiedFlagName();
                            }

                            entryInHtml = BuildImageTag(flagName, 24, 24);
                        }

                        sb.AppendFormat("<td>&nbsp;{0}</td>", entryInHtml);

                        // Registration Number = Tail Number
                        sb.Append("<td nowrap=\"nowrap\">");
                        // Registration and the other free-text values are HTML-encoded before
                        // insertion.
                        sb.AppendFormat("<span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:16px;font-weight:bold;\">&nbsp;{0}&nbsp;</span>", System.Net.WebUtility.HtmlEncode(tempAircraft.REGISTRATION));
                        sb.Append("</td>");

                        // Simulator Flag
                        entryInHtml = string.Empty;
                        sb.AppendFormat("<td width=\"100%\" align=\"right\">{0}</td>", entryInHtml);

                        // Glider Flag
                        entryInHtml = string.Empty;
                        sb.AppendFormat("<td width=\"100%\" align=\"right\"><span style=\"padding-left:2px;\">{0}</span></td>", entryInHtml);

                        // PCATD takes precedence over simulator. An entry with both flags gets the
                        // PCATD icon, and the simulator icon appears only for simulators that are
                        // not PCATD.
                        if (tempAircraft.IsSimulator && !tempAircraft.ISPCATD)
                        {
                            entryInHtml = string.Format("<div style=\"padding:1px\">{0}</div>", BuildImageTag(RalreviaHelper.Images.SIM_ICON_24, 48, 24));
                        }
                        else if (tempAircraft.ISPCATD)
                        {
                            entryInHtml = string.Format("<div style=\"padding:1px\">{0}</div>", BuildImageTag(RalreviaHelper.Images.PCATD_ICON_24, 48, 24));
                        }
                        else
                        {
                            entryInHtml = string.Empty;
                        }
                        sb.AppendFormat("<td width=\"100%\" align=\"right\">{0}</td>", entryInHtml);

                        // UAV Flag
                        if (tempAircraft.ISUAV)
                        {
                            entryInHtml = string.Format("<div style=\"padding:1px\">{0}</div>", BuildImageTag(RalreviaHelper.Images.UAV_ICON_24, 48, 24));
                        }
                        else
                        {
                            entryInHtml = string.Empty;
                        }
                        sb.AppendFormat("<td width=\"100%\" align=\"right\">{0}</td>", entryInHtml);

                        // Military Flag
                        if (tempAircraft.ISMILITARY)
                        {
                            entryInHtml = string.Format("<div style=\"padding:1px\">{0}</div>", BuildImageTag(RalreviaHelper.Images.MILITARY_ICON_24, 48, 24));
                        }
                        else
                        {
                            entryInHtml = string.Empty;
                        }
                        sb.AppendFormat("<td width=\"100%\" align=\"right\">{0}</td>", entryInHtml);

                        // Finish Registration Number Format
                        sb.Append("</tr></table>");

                        #endregion

                        // InternalCode
                        if (auxiliaryIdentifierFieldsInUse.Contains("InternalCode"))
                        {
                            // The internal code is rendered bold at 16px like the registration,
                            // and only when that column is in use.
                            sb.AppendFormat("<td align=\"center\" nowrap=\"nowrap\">&nbsp;<b style='font-family:Segoe UI,Helvetica,Arial;font-size:16px;font-weight:bold;'>{0}</b>&nbsp;</td>", System.Net.WebUtility.HtmlEncode(tempAircraft.INTERNALCODE));
                        }

                        // Manufacturer

                        //check if it has a manufacturer logo
                        var tempImageString = RalreviaHelper.AirlineCompanyLogos.ForName(tempAircraft.MANUFACTURER, "MANUFACTURER");
                        // An empty logo lookup means no manufacturer logo, so the encoded
                        // manufacturer name is shown as text instead.
                        if (tempImageString == string.Empty)
                        {
                            entryInHtml = string.Format("<span style=\"font-family:Vernada,Helvetica,sans-serif;font-size:12px;\">{0}</span>", System.Net.WebUtility.HtmlEncode(tempAircraft.MANUFACTURER));
                        }
                        else
                        {
                            // Logos get a fixed 24px height, and their width follows the image.
                            entryInHtml = string.Format("<img height=\"24px\" src = \"{0}\"/>", tempImageString.ToFileUrl());
                        }

                        sb.AppendFormat("<td  align=\"center\" nowrap=\"nowrap\">&nbsp;{0}&nbsp;</td>", entryInHtml);

                        // Model & Multi-Crew Display
                        sb.Append("<td><table class=\"table_list_style\"><tr>");
                        sb.AppendFormat("<td nowrap=\"nowrap\"><span style=\"font-family:Vernada,Helvetica,sans-serif;font-size:12px;\">&nbsp;{0}&nbsp;</span></td>", System.Net.WebUtility.HtmlEncode(tempAircraft.MODEL));

                        // Multi-crew entries get a wider 56x24 icon beside the model text.
                        if (tempAircraft.ISMULTICREW)
                        {
                            entryInHtml = BuildImageTag(RalreviaHelper.Images.MULTICREW_ICON_24, 56, 24);
                        }
                        else
                        {
                            entryInHtml = string.Empty;
                        }
                        sb.AppendFormat("<td width=\"100%\" align=\"right\">{0}</td></tr></table></td>", entryInHtml);


                        // SerialNumber
                        if (auxiliaryIdentifierFieldsInUse.Contains("SerialNumber"))
                        {
                            // Serial number cell only when the column is in use, mirroring the
                            // header.
                            sb.AppendFormat("<td align=\"center\" nowrap=\"nowrap\">&nbsp;{0}&nbsp;</td>", System.Net.WebUtility.HtmlEncode(tempAircraft.SERIALNUMBER));
                        }

                        // Airline Logo Display
                        //check if it has airline logo
                        string logoFileName = RalreviaHelper.AirlineCompanyLogos.ForName(tempAircraft.AIRLINENAME, "");
                        // Without an airline logo the name is shown as text. A null or empty name
                        // at this point is what sets anyRecordWithoutAirlineName, and only for
                        // rows that passed the inactive filter.
                        if (logoFileName == string.Empty)
                        {
                            if (string.IsNullOrEmpty(tempAircraft.AIRLINENAME))
                                anyRecordWithoutAirlineName = true;

                            entryInHtml = string.Format("<span style=\"font-family:Vernada,Helvetica,sans-serif;font-size:12px;\">{0}</span>", System.Net.WebUtility.HtmlEncode(tempAircraft.AIRLINENAME));
                        }
                        else
                        {
                            entryInHtml = string.Format("<img height=\"24px\" src = \"{0}\"/>", logoFileName.ToFileUrl());
                        }

                        sb.AppendFormat("<td  align=\"center\">&nbsp;{0}&nbsp;</td>", entryInHtml);

                        // Nickname
                        if (auxiliaryIdentifierFieldsInUse.Contains("Nickname"))
                        {
                            sb.AppendFormat("<td align=\"center\" nowrap=\"nowrap\">&nbsp;{0}&nbsp;</td>", System.Net.WebUtility.HtmlEncode(tempAircraft.NICKNAME));
                        }

                        // The See Flights cell links to four list views (SEELISTMAN, SEELISTMDL,
                        // SEELISTAIR, SEELISTREG), each carrying the aircraft id.
                        if (!mIsSelectMode)
                        {
                            // MAN father, MDL father, AIR father, REG father
                            sb.Append("<td align=\"center\" nowrap>&nbsp;");
                            sb.AppendFormat("<a class=\"SelectButton2\" href=?ACTION=SEELISTMAN&AIRCRAFTID={0}>Man</a>&nbsp;", tempAircraft.AIRCRAFTID);
                            sb.AppendFormat("<a class=\"SelectButton2\" href=?ACTION=SEELISTMDL&AIRCRAFTID={0}>Mdl</a>&nbsp;", tempAircraft.AIRCRAFTID);
                            sb.AppendFormat("<a class=\"SelectButton2\" href=?ACTION=SEELISTAIR&AIRCRAFTID={0}>Air</a>&nbsp;", tempAircraft.AIRCRAFTID);
                            sb.AppendFormat("<a class=\"SelectButton2\" href=?ACTION=SEELISTREG&AIRCRAFTID={0}>Reg</a>&nbsp;", tempAircraft.AIRCRAFTID);
                            sb.Append("</td>");
                        }

                        //Edit Icon
                        string pencil_str = HtmlGenerator.GetRolloverImage("?ACTION=EDIT&AIRCRAFTID=" + tempAircraft.AIRCRAFTID.ToString(), RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit");
                        // Edit button appears in both modes, under the header's edit column.
                        sb.AppendFormat("<td style=\"padding:1px;\" align=\"center\">{0}</td>", pencil_str);

                        // Delete button only outside select mode, matching the header's delete
                        // column.
                        if (!mIsSelectMode)
                        {
                            //Delete Icon
                            string delete_str = HtmlGenerator.GetRolloverImage("?ACTION=DELETE&AIRCRAFTID=" + tempAircraft.AIRCRAFTID.ToString(), RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete");
                            sb.AppendFormat("<td align=\"center\">{0}</td>", delete_str);
                        }

                        sb.Append("<tr>");
                    }
                }
                sb.Append(" </table>");
                sb.Append("</table>");
            }
            else
            {
                // Empty text constants fall back to built-in English messages.
                string listEmptyMessage = string.IsNullOrEmpty(RalreviaHelper.TextConstants.AIRCRAFT_LIST_EMPTY) ? "There are no aircraft entries in your logbook yet." : RalreviaHelper.TextConstants.AIRCRAFT_LIST_EMPTY;
                string addEntryContentMessage = string.IsNullOrEmpty(RalreviaHelper.TextConstants.ADD_LIST_ENTRY_TITLE) ? "Click here to add one now" : RalreviaHelper.TextConstants.ADD_LIST_ENTRY_TITLE;

                // The panel is a rounded box whose message is absolutely positioned near the page
                // centre, with a button linking to ?ACTION=NEW.
                sb.Append("      <div style=\"width:100%;height:100%;background-color:#8BC9E3;border-radius:10px;\">");
                sb.AppendFormat("<span style=\"position:absolute;left:50%;top:45%;margin-left:-170px;color:#000000; font-family:Helvetica, Segue UI, Verdana;font-size: 14px;font-weight:bold;\">{0}<br/><br/>", listEmptyMessage);
                sb.AppendFormat("<a href=\"?ACTION=NEW\" style=\"text-decoration:none;margin-left: 95px;\" class=\"buttonized1\">{0}</a></span>", addEntryContentMessage);
                sb.Append("</div>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string for an empty source, so callers can pass a lookup result without
        /// checking it. Otherwise it builds an img tag with pixel width and height and the source
        /// converted by ToFileUrl.
        /// </summary>
        private static string BuildImageTag(string pImageSrc, int pWidth, int pHeight)
        {
            string output = string.Empty;

            if (pImageSrc != string.Empty)
            {
                output = string.Format("<img width=\"{0}px\" height=\"{1}px\" src=\"{2}\">", pWidth, pHeight, pImageSrc.ToFileUrl());
            }

            return output;
        }
    }
}
