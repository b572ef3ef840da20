/*
 * Builds the HTML table fragment for the airport list page, showing the user's own airports plus
 * exact ID matches from the master database that are not yet in the user's list. GetAirportsList
 * stores its mode flag in a static field first, then builds the header through
 * FormTableHeaderFields, which reads that flag, so each call's header and rows follow the same
 * mode. Master matches come first under their own divider row, then the user's airports, and both
 * tables are closed before an empty-list message is added. Row links and checkboxes drive the page
 * through query-string ACTION values and through script functions defined in HtmlGenerator.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Dallatix.Core.Ralrevia;

namespace Dallatix.Core
{
	/// <summary>
	///Generates HTML representation of list of airports. </summary>
	public class AirportsListGenerator
	{
		/// <summary>
		/// Static and shared by every call. It is written at the start of each GetAirportsList call
		/// and read by the header builder and by every row loop.
		/// </summary>
		private static bool mIsSelectMode;

		/// <summary>
		/// Produces one header row whose cells depend on mIsSelectMode. Regular mode adds the
		/// check-all box, the pilot nav, Maps (2 columns), Weather, My Flights (2 columns) and a
		/// second trailing blank cell, for 14 columns in all. Select mode keeps only a blank first
		/// cell, the three ID images, Name, Location and one trailing blank, for 7 columns. The
		/// check-all box passes every input named "select" in the form "myform" to
		/// airportList_checkAll.
		/// </summary>
		private static string FormTableHeaderFields()
		{
			return "<tr bgcolor=#002E5F>" +
				(mIsSelectMode ?
				 "<td class=\"list_header\"></td>" :
				 "<td align=\"center\" class=\"list_header\"><input type=\"checkbox\" name=\"checkAllAirports\" onClick=\"airportList_checkAll(document.myform.select, document.myform.checkAllAirports.checked)\"></td>") +
				 "<td class=\"list_header\" align=\"center\" height=\"25\"><img src=\"" +
				RalreviaHelper.Images.GH_ICAO.ToFileUrl() +
				 "\"/></td><td class=\"list_header\" align=\"center\" height=\"25\"><img src=\"" +
				RalreviaHelper.Images.GH_IATA.ToFileUrl() +
				 "\"/></td><td class=\"list_header\" align=\"center\" height=\"25\"><img src=\"" +
				RalreviaHelper.Images.GH_FAA.ToFileUrl() +
				 "\"/></td>" +
				 (mIsSelectMode ? string.Empty : "<td class=\"list_header\" align=\"center\" height=\"25\"><img src=\"" + RalreviaHelper.Images.GH_PILOTNAV.ToFileUrl() + "\"/></td>") +
				 "<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">Name</span></td>" +
				(mIsSelectMode ? string.Empty : "<td class=\"list_header\" align=\"center\" height=\"25\" colspan=\"2\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;Maps&nbsp;</span></td>") +
				"<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">Location</span></td>" +
				(mIsSelectMode ? string.Empty : "<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;Weather&nbsp;</span></td>") +
				(mIsSelectMode ? string.Empty : "<td align=\"center\" height=\"25\" colspan=\"2\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">My Flights</span></td>") +
				"<td class=\"list_header\" height=\"25\" width=\"27\"></td>" +
				(mIsSelectMode ? string.Empty : "<td class=\"list_header\" height=\"25\" width=\"27\"></td>") +
				"<tr>";
		}

		/// <summary>
		/// Gets the HTML representation for given airports in regular mode. </summary>
		/// <param name="pFilteredElements">Airports list to be shown. </param>
		/// <param name="pExactMatchesInMaster">Exact matches from master database that are NOT part of user's airports list. Though they don't belong to users database they don't cause any data duplication problems and will be added there as is. </param>
		/// <param name="pIsSelectMode">If true, single airport selection mode will be activated (obviously besides the regular view). </param>
		/// <returns>HTML fragment that describes the list of pFilteredElements. </returns>
		public static string GetAirportsList(DataModels.Airport.ListEntry[] pFilteredElements, DataModels.MasterDatabase.MasterAirport.ListEntry[] pExactMatchesInMaster, bool pIsSelectMode)
		{
			StringBuilder resultHtml = new StringBuilder();

			// The flag must be set before the header is built below, because FormTableHeaderFields
			// takes the mode only from this field.
			mIsSelectMode = pIsSelectMode;

			resultHtml.Append("<table class=\"table_list_style\" cellpadding=\"0\" cellspacing=\"0\">");
			resultHtml.Append("<table class=\"table_list_style\" border=\"1\" bordercolor=\"#FFFFFF\" cellspacing=\"0\" width=\"100%\">");
			resultHtml.Append(FormTableHeaderFields());
			// Colspan for the grey divider rows, so each label spans the table width in either
			// mode.
			int numCols = mIsSelectMode ? 9 : 13;
			string bigFontStyle = "font-family:Segoe UI,Helvetica,Arial;font-size:16px;font-weight:bold;";
			string smallFontStyle = "font-family:Vernada,Helvetica,sans-serif;font-size:12px;";

			// Both arrays are dereferenced without a null check, so callers must pass an empty
			// array rather than null when there are no entries.
			if (pExactMatchesInMaster.Length != 0) {
				resultHtml.Append("<tr>");
				resultHtml.AppendFormat("<td bgcolor=\"#E5E5E5\" colspan=\"{0}\">airports not yet in your airport list but with exact ID match (selecting will add to your airport list):</td>", numCols);
				resultHtml.Append("</tr>");

				for (int i = 0; i < pExactMatchesInMaster.Length; i++) {
					DataModels.MasterDatabase.MasterAirport.ListEntry entry = pExactMatchesInMaster[i];
					// Rows alternate between two blue shades by index. The index restarts in each
					// section, so the first user airport is always the lighter shade.
					string bgColor = i % 2 == 0 ? "#EBFBFF" : "#E6F5FF";
					resultHtml.AppendFormat("<tr onmouseover=\"$(this).css('background','#80E6FF');\" onmouseout=\"$(this).css('background','{0}');\" bgcolor=\"{0}\" style=\"font-family:Segoe UI, Helvetica, Arial;\">", bgColor);
					// Master rows get a Select image only in select mode. In regular mode an empty
					// cell takes the checkbox column, so these rows cannot be checked.
					if (mIsSelectMode) {
						string selectHtml = HtmlGenerator.GetRolloverImage("airportListPage.html?ACTION=MASTERSELECTED&AIRPORTID=" + entry.AIRPORTID.ToString(), RalreviaHelper.Images.BUTTON_SELECT_24_NORMAL.ToFileUrl(), RalreviaHelper.Images.BUTTON_SELECT_24_ROLLED.ToFileUrl(), "Select");
						resultHtml.AppendFormat("<td align=\"center\">{0}</td>", selectHtml);
					} else {
						resultHtml.Append("<td></td>");
					}
					resultHtml.AppendFormat("<td align=\"center\"><span style=\"{0}\">{1}</span></td>", bigFontStyle, WebUtility.HtmlEncode(entry.ICAOAIRPORTID));
					resultHtml.AppendFormat("<td align=\"center\"><span style=\"{0}\">{1}</span></td>", bigFontStyle, WebUtility.HtmlEncode(entry.IATAAIRPORTID));
					resultHtml.AppendFormat("<td align=\"center\"><span style=\"{0}\">{1}</span></td>", bigFontStyle, WebUtility.HtmlEncode(entry.FAAAIRPORTID));
					if (!mIsSelectMode) {
						// Master entries use MASTER-prefixed actions so the page can tell master
						// IDs apart from IDs in the user's list.
						resultHtml.AppendFormat("<td align=\"center\" ><a class=\"SelectButton2\" href=?ACTION=MASTERAIRINFO&AIRPORTID={0}>airport info</a></td>", entry.AIRPORTID);
					}
					// Master entries show DisplayNameCompressed, while user entries show AIRPORT.
					resultHtml.AppendFormat("<td nowrap><span style=\"{0}\">{1}</span></td>", smallFontStyle, WebUtility.HtmlEncode(entry.DisplayNameCompressed));

					if (!mIsSelectMode) {
						string googleMapsUrl = HtmlGenerator.GetRolloverImage("airportListPage.html?ACTION=MASTERVIEWINGOOGLEMAPS&AIRPORTID=" + entry.AIRPORTID.ToString(), RalreviaHelper.Images.LOG_GOOGLEMAPS_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_GOOGLEMAPS_NORMAL.ToFileUrl(), "View in Google Maps");
						resultHtml.AppendFormat("<td align=\"center\">{0}</td>", googleMapsUrl);
						string googleEarthUrl = HtmlGenerator.GetRolloverImage("?ACTION=MASTERVIEWINGOOGLEEARTH&AIRPORTID=" + entry.AIRPORTID.ToString(), RalreviaHelper.Images.LOG_GOOGLEEARTH_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_GOOGLEEARTH_NORMAL.ToFileUrl(), "View in Google Earth");
						resultHtml.AppendFormat("<td align=\"center\">{0}</td>", googleEarthUrl);
					}

					resultHtml.Append("<td>");
					resultHtml.Append(" <table class=\"table_list_style\"><tr>");

					//country flag cell
					string countryCode = RalreviaHelper.Flags.ForCountry(entry.COUNTRYID);
					// An empty result from the flag lookup means no country flag cell is added.
					// The location text is then the first cell of the nested table.
					if (countryCode != string.Empty) {
						resultHtml.AppendFormat("<td width=\"24px\"><img height=\"24px\" width=\"24px\" src=\"{0}\"/><td>", countryCode.ToFileUrl());
					}

					//states flag cell
					string stateCode = DataModels.Country.GetStateFlagFileBaseName(entry.STATE);
					// The state flag is looked up only when the state maps to a non-empty flag
					// base name, so entries with no usable state get no second flag cell.
					if (stateCode != string.Empty) {
						string stateFlag = RalreviaHelper.Flags.ForStateBaseName(stateCode);
						resultHtml.AppendFormat("<td width=\"24px\"><img height=\"24px\" width=\"24px\" src=\"{0}\"/><td>", stateFlag.ToFileUrl());
					}

					//formatted location info
					resultHtml.AppendFormat("<td><span style=\"{0}\">&nbsp;{1}</span></td>", smallFontStyle, WebUtility.HtmlEncode(entry.FormattedLocation));
					// Closes the nested location table, which sits inside one outer cell so the
					// flags and text stay together.
					resultHtml.Append(" </tr></table>");
					resultHtml.Append("</td>");

					if (!mIsSelectMode) {
						resultHtml.AppendFormat("<td align=\"center\" nowrap><a class=\"SelectButton2\" href=?ACTION=MASTERWEATHER&AIRPORTID={0}>METAR•TAF</a></td>", entry.AIRPORTID);
					}
					// These two empty cells line up under the two-column My Flights header. Only
					// user airports get List and Summary links there.
					if (!mIsSelectMode) {
						resultHtml.Append("<td></td>");
					}
					if (!mIsSelectMode) {
						resultHtml.Append("<td></td>");
					}
					// Add is placed where user rows have Edit, and the empty cell after it takes
					// the Delete column. In regular mode this keeps master rows at the same 14
					// cells as user rows; in select mode both row kinds have 7.
					resultHtml.AppendFormat("<td align=\"center\" nowrap><a class=\"SelectButton2\" href=?ACTION=ADDMASTER&AIRPORTID={0}>Add</a></td>", entry.AIRPORTID);
					if (!mIsSelectMode) {
						resultHtml.Append("<td></td>");
					}

					resultHtml.Append("</tr>");

				}
			}

			if (pFilteredElements.Length != 0) {

				// The "in your airport list" divider is needed only when the master section above
				// it was shown. Otherwise the user's rows follow the header directly.
				if (pExactMatchesInMaster.Length != 0) {
					resultHtml.Append("<tr>");
					resultHtml.AppendFormat("<td bgcolor=\"#E5E5E5\" colspan=\"{0}\">airports in your airport list:</td>", numCols);
					resultHtml.Append("</tr>");
				}

				for (int i = 0; i < pFilteredElements.Length; i++) {
					DataModels.Airport.ListEntry entry = pFilteredElements[i];
					string bgColor = i % 2 == 0 ? "#EBFBFF" : "#E6F5FF";
					resultHtml.AppendFormat("<tr onmouseover=\"$(this).css('background','#80E6FF');\" onmouseout=\"$(this).css('background','{0}');\" bgcolor=\"{0}\" style=\"font-family:Segoe UI, Helvetica, Arial;\">", bgColor);
					if (mIsSelectMode) {
						string selectHtml = HtmlGenerator.GetRolloverImage("?ACTION=SELECTED&AIRPORTID=" + entry.AIRPORTID.ToString(), RalreviaHelper.Images.BUTTON_SELECT_24_NORMAL.ToFileUrl(), RalreviaHelper.Images.BUTTON_SELECT_24_ROLLED.ToFileUrl(), "Select");
						resultHtml.AppendFormat("<td align=\"center\">{0}</td>", selectHtml);
					} else {
						// Each checkbox is named "select" so the header's check-all box reaches it
						// through document.myform.select. A click sends this airport's ID through
						// airportList_boxChecked, which navigates with ACTION=CHECKAIRPORT.
						resultHtml.AppendFormat("<td align=\"center\"><input type=\"checkbox\" name=\"select\" onClick=\"airportList_boxChecked({0})\"></td>", entry.AIRPORTID);
					}
					resultHtml.AppendFormat("<td align=\"center\"><span style=\"{0}\">{1}</span></td>", bigFontStyle, WebUtility.HtmlEncode(entry.ICAOAIRPORTID));
					resultHtml.AppendFormat("<td align=\"center\"><span style=\"{0}\">{1}</span></td>", bigFontStyle, WebUtility.HtmlEncode(entry.IATAAIRPORTID));
					resultHtml.AppendFormat("<td align=\"center\"><span style=\"{0}\">{1}</span></td>", bigFontStyle, WebUtility.HtmlEncode(entry.FAAAIRPORTID));
					if (!mIsSelectMode) {
						resultHtml.AppendFormat("<td align=\"center\" ><a class=\"SelectButton2\" href=?ACTION=AIRINFO&AIRPORTID={0}>airport info</a></td>", entry.AIRPORTID);
					}
					resultHtml.AppendFormat("<td nowrap><span style=\"{0}\">{1}</span></td>", smallFontStyle, WebUtility.HtmlEncode(entry.AIRPORT));

					if (!mIsSelectMode) {
						string googleMapsUrl = HtmlGenerator.GetRolloverImage("airportListPage.html?ACTION=VIEWINGOOGLEMAPS&AIRPORTID=" + entry.AIRPORTID.ToString(), RalreviaHelper.Images.LOG_GOOGLEMAPS_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_GOOGLEMAPS_NORMAL.ToFileUrl(), "View in Google Maps");
						resultHtml.AppendFormat("<td align=\"center\">{0}</td>", googleMapsUrl);
						string googleEarthUrl = HtmlGenerator.GetRolloverImage("?ACTION=VIEWINGOOGLEEARTH&AIRPORTID=" + entry.AIRPORTID.ToString(), RalreviaHelper.Images.LOG_GOOGLEEARTH_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_GOOGLEEARTH_NORMAL.ToFileUrl(), "View in Google Earth");
						resultHtml.AppendFormat("<td align=\"center\">{0}</td>", googleEarthUrl);
					}

					resultHtml.Append("<td>");
					resultHtml.Append(" <table class=\"table_list_style\"><tr>");

					//country flag cell
					string countryCode = RalreviaHelper.Flags.ForCountry(entry.COUNTRYID);
					if (countryCode != string.Empty) {
						resultHtml.AppendFormat("<td width=\"24px\"><img height=\"24px\" width=\"24px\" src=\"{0}\"/><td>", countryCode.ToFileUrl());
					}

					//states flag cell
					string stateCode = DataModels.Country.GetStateFlagFileBaseName(entry.STATE);
					if (stateCode != string.Empty) {
						string stateFlag = RalreviaHelper.Flags.ForStateBaseName(stateCode);
						resultHtml.AppendFormat("<td width=\"24px\"><img height=\"24px\" width=\"24px\" src=\"{0}\"/><td>", stateFlag.ToFileUrl());
					}

					//formatted location info
					resultHtml.AppendFormat("<td><span style=\"{0}\">&nbsp;{1}</span></td>", smallFontStyle, WebUtility.HtmlEncode(entry.FormattedLocation));
					resultHtml.Append(" </tr></table>");
					resultHtml.Append("</td>");

					if (!mIsSelectMode) {
						resultHtml.AppendFormat("<td align=\"center\" nowrap><a class=\"SelectButton2\" href=airportListPage.html?ACTION=WEATHER&AIRPORTID={0}>METAR•TAF</a></td>", entry.AIRPORTID);
					}
					if (!mIsSelectMode) {
						resultHtml.AppendFormat("<td align=\"center\"><a class=\"SelectButton2\" href=?ACTION=SEELIST&AIRPORTID={0}>List</a></td>", entry.AIRPORTID);
						resultHtml.AppendFormat("<td align=\"center\"><a class=\"SelectButton2\" href=?ACTION=SUMMARY&AIRPORTID={0}>Summary</a></td>", entry.AIRPORTID);
					}
					// Edit is the one action cell kept in both modes. In select mode it fills the
					// column that holds Add in master rows.
					string editHtml = HtmlGenerator.GetRolloverImage("?ACTION=EDIT&AIRPORTID=" + entry.AIRPORTID.ToString(), RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit");
					resultHtml.AppendFormat("<td align=\"center\">{0}</td>", editHtml);
					if (!mIsSelectMode) {
						string deleteHtml = HtmlGenerator.GetRolloverImage("?ACTION=DELETE&AIRPORTID=" + entry.AIRPORTID.ToString(), RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete");
						resultHtml.AppendFormat("<td align=\"center\">{0}</td>", deleteHtml);
					}

					resultHtml.Append("</tr>");
				}
			}
			resultHtml.Append("</table></table>");

			// The message is added only when both arrays are empty. It goes after the closed
			// tables, so the page still shows the header row above it.
			if (pFilteredElements.Length == 0 && pExactMatchesInMaster.Length == 0) {
				// Falls back to built-in English text when the shared text constants are null or
				// empty.
				string mainMessageText = string.IsNullOrEmpty(RalreviaHelper.TextConstants.AIRPORT_LIST_EMPTY) ? "There are no airports entries in your logbook yet." : RalreviaHelper.TextConstants.AIRPORT_LIST_EMPTY;
				string addEntryText = string.IsNullOrEmpty(RalreviaHelper.TextConstants.ADD_LIST_ENTRY_TITLE) ? "Click here to add one now" : RalreviaHelper.TextConstants.ADD_LIST_ENTRY_TITLE;
				resultHtml.Append("<div style=\"width:100%;height:100%;background-color:#8BC9E3;border-radius:10px;\">");
				// The message is positioned absolutely at 50% left and 45% top, and the negative
				// left margin pulls it back so it sits near the centre rather than starting there.
				resultHtml.AppendFormat("<span style=\"position:absolute;left:50%;top:45%;margin-left:-170px;color:#000000; font-family: Helvetica, Segue UI, Verdana;font-size: 14px;font-weight:bold;\">{0}<br/><br/>", mainMessageText);
				resultHtml.AppendFormat("<a href=\"?ACTION=NEW\" style=\"text-decoration:none; margin-left: 95px;\" class=\"buttonized1\">{0}</a></span>", addEntryText);
				resultHtml.Append("</div>");
			}
			return resultHtml.ToString();
		}
	}
}
