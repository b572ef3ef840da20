/*
 * Builds the HTML for master airport search results: a header row with ICAO, IATA and FAA icons
 * and Name and Location captions, then one row per filtered airport. Each row has a Select
 * rollover that links to ADDAIRPORT with the airport id, the encoded codes and long name, and a
 * country flag beside the formatted location. When pIsEmpty is set, a prompt asks for at least
 * three letters. When it is not set but the array is empty, "No results" is shown.
 */
using System;
using System.Net;
using Dallatix.Core.DataModels.MasterDatabase;
using Dallatix.Core.Ralrevia;
using TinyIoC;
using Vici.CoolStorage;

namespace Dallatix.Core
{
	public class MasterAirportsListGenarator
	{
		private static string mTableHeader;
		/// <summary>
		/// The header is built on the first read and stored in mTableHeader, so later reads return
		/// the stored string without rebuilding it.
		/// </summary>
		public static string TableHeader => mTableHeader ?? (mTableHeader = FormTableHeaderFields());

		private static string FormTableHeaderFields()
		{
			string header = "<tr bgcolor=#002E5F>" +
				"<td></td>" +
				"<td align=center height=\"25\"><img src=\"" + RalreviaHelper.Images.GH_ICAO.ToFileUrl() + "\"/></td>" +
				"<td align=center height=\"25\"><img src=\"" + RalreviaHelper.Images.GH_IATA.ToFileUrl() + "\"/></td>" +
				"<td align=center height=\"25\"><img src=\"" + RalreviaHelper.Images.GH_FAA.ToFileUrl() + "\"/></td>" +
				"<td align=center height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">Name</span></td>" +
				"<td align=center height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">Location</span></td>" +
				"<tr>";

			return header;
		}

		public static string GetMasterAirportsList(MasterAirport.ListEntry[] pFilteredElements, bool pIsEmpty)
		{
			string generatedHtml = string.Empty;

			// pIsEmpty is tested first; when it is true, pFilteredElements.Length is never read
			// and the search prompt is produced whatever the array holds.
			if (!pIsEmpty && pFilteredElements.Length != 0)
			{
				string style = "font-family:Segoe UI,Helvetica,Arial;font-size:16px;font-weight:bold;";

				generatedHtml += "<table cellpadding=0 cellspacing=0><table border=1 bordercolor=#E5E5E5 cellspacing=0 width=100%>";

				generatedHtml += TableHeader;

				// Each airport appends its row to the string in turn, so the rows keep the order
				// of pFilteredElements.
				for ( int currentEntry = 0; currentEntry < pFilteredElements.Length; ++ currentEntry )
				{
					// The Location cell nests a one-row table so the flag and the location text
					// sit side by side.
					generatedHtml += "<tr>" +
						"<td>&nbsp;" + HtmlGenerator.GetRolloverImage("masterAirportsListPage.html?ACTION=ADDAIRPORT&AIRPORTID=" + pFilteredElements[ currentEntry ].AIRPORTID.ToString(), RalreviaHelper.Images.BUTTON_SELECT_24_ROLLED.ToFileUrl(), RalreviaHelper.Images.BUTTON_SELECT_24_NORMAL.ToFileUrl(), "Select") + "&nbsp;</td>" +
						$"<td><span style=\"{style}\">&nbsp;{WebUtility.HtmlEncode(pFilteredElements[ currentEntry ].ICAOAIRPORTID)}&nbsp;</span></td>" +
						$"<td><span style=\"{style}\">&nbsp;{WebUtility.HtmlEncode(pFilteredElements[ currentEntry ].IATAAIRPORTID)}&nbsp;</span></td>" +
						$"<td><span style=\"{style}\">&nbsp;{WebUtility.HtmlEncode(pFilteredElements[ currentEntry ].FAAAIRPORTID)}&nbsp;</span></td>" +
						$"<td><span style=\"font-family:Vernada,Helvetica,sans-serif;font-size:12px;\">&nbsp;{WebUtility.HtmlEncode(pFilteredElements[ currentEntry ].DisplayNameLong)}&nbsp;</span></td>" +
						"<td><table><tr>" +
						"<td>&nbsp;<img src=\"" + RalreviaHelper.Flags.ForCountry(pFilteredElements[ currentEntry ].COUNTRYID).ToFileUrl() + "\"/>&nbsp;</td>" +
						$"<td><span style=\"font-family:Vernada,Helvetica,sans-serif;font-size:12px;\">&nbsp;{WebUtility.HtmlEncode(pFilteredElements[ currentEntry ].FormattedLocation)}&nbsp;</span></td>" +
						"</tr></table>" +
						"<tr>";
				}
				generatedHtml += "</table></table>";
			}
			else if (!pIsEmpty)
			{
				generatedHtml = "<center><h4><span class=\"font_style\">No results</span></h4></center>";
			}
			else
			{
				// The configured message is used when it is non-empty; otherwise the built-in
				// prompt text is the fallback.
				string searchMessage = !string.IsNullOrEmpty( RalreviaHelper.TextConstants.SEARCH_IN_PILOTNAV_MESSAGE ) ? RalreviaHelper.TextConstants.SEARCH_IN_PILOTNAV_MESSAGE : "To add an airport to your logbook from the PilotNav worldwide airport database, enter at least 3 letters from the airports code, name, or location.";
				generatedHtml = string.Format( "<center><h4><span class=\"font_style\">{0}<span></h4></center>", searchMessage );
			}
			return generatedHtml;
		}
	}
}
