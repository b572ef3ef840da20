/*
 * Builds the HTML for one page of a flight selection list: a table of up to ten flights, then a
 * row of page links. The caller passes the zero-based current page, the total page count, the
 * one-based range of page numbers to show and the current section. The method fetches the flight
 * entries for that page, then looks up the aircraft and airports for each row. Select buttons,
 * page links and section links all point back to selectFlightPage.html with an ACTION query value,
 * so that page handles every click.
 */
using System;
using System.Linq;
using System.Text;
using Dallatix.Core.Ralrevia;
using Vici.CoolStorage;

namespace Dallatix.Core
{
	public class SelectFlightPageGenerator
	{ 
		/// <summary>
		/// Shared by every caller; GetFlightsList keeps each fetched page in a local of the same name.
		/// </summary>
		static DataModels.Flight.ListEntry[] mFlights;
		public static string GetFlightsList(int pCurrentPage, int pNumberOfPages, int pFromPage, int pToPage, int pSection)
		{
			StringBuilder lContent = new StringBuilder();
			// Page size is fixed at ten. The offset passed to GetRange is pCurrentPage times this
			// size, so for pCurrentPage 2 the offset is 20.
			int lNumberOfFlightsPerPage = 10;

			DataModels.Flight.ListEntry[] mFlights = DataModels.Flight.ListEntry.GetRange(
				pCurrentPage * lNumberOfFlightsPerPage
				, lNumberOfFlightsPerPage
				, 0);

			// With no entries the method returns an empty string, and neither the table nor the
			// page links are written.
			if (mFlights.Length > 0)
			{
				lContent.Append("<table class=\"table_list_style\" border=\"1\" bordercolor=\"#FFFFFF\">");

				lContent.Append("<tr style=\"font-family:Segoe UI, Helvetica, Arial;font-size:12px;\">");

				lContent.Append("<th  class=\"list_header\" style=\"line-height:25px;color:#FFFFFF;width:100px;\">&nbsp;</th>");
				lContent.Append("<th  class=\"list_header\" style=\"line-height:25px;color:#FFFFFF;width:100px;\">Date</th>");
				lContent.Append("<th  class=\"list_header\" style=\"line-height:25px;color:#FFFFFF;width:100px;\">Registration</th>");
				lContent.Append("<th  class=\"list_header\" style=\"line-height:25px;color:#FFFFFF;width:100px;\">Type</th>");
				lContent.Append("<th  class=\"list_header\" style=\"line-height:25px;color:#FFFFFF;width:100px;\">From</th>");
				lContent.Append("<th  class=\"list_header\" style=\"line-height:25px;color:#FFFFFF;width:100px;\">Via</th>");
				lContent.Append("<th  class=\"list_header\" style=\"line-height:25px;color:#FFFFFF;width:100px;\">To</th>");
				lContent.Append("</tr>");

				for (int lIndex = 0; lIndex < mFlights.Length; lIndex++)
				{
					// Even rows get #EBFBFF and odd rows get #E6F5FF. The onmouseout handler puts
					// the same colour back after the hover colour.
					string lBackgroundColor = lIndex % 2 == 0 ? "#EBFBFF" : "#E6F5FF";
					lContent.AppendFormat("<tr onmouseover=\"$(this).css('background','#80E6FF');\" onmouseout=\"$(this).css('background','{0}');\" bgcolor=\"{0}\" style=\"font-family:Segoe UI, Helvetica, Arial;\">", lBackgroundColor);
					// The select button links back with ACTION=SELECTED and the flight's XID,
					// which is how the chosen flight is passed on.
					lContent.AppendFormat("<td align=\"center\" valign=\"middle\">{0}</td>", HtmlGenerator.GetRolloverImage(string.Format("selectFlightPage.html?ACTION=SELECTED&XID={0}", mFlights[lIndex].XID), Ralrevia.RalreviaHelper.Images.BUTTON_SELECT_24_ROLLED.ToFileUrl(), Ralrevia.RalreviaHelper.Images.BUTTON_SELECT_24_NORMAL.ToFileUrl(), "Select"));

					lContent.AppendFormat("<td align=\"center\">{0}</td>", mFlights[lIndex].FLIGHTDATE != null ? mFlights[lIndex].FLIGHTDATE.Value.ToString("dd MMM yyyy") : string.Empty);              
					// Aircraft and airports are looked up one row at a time. A null result renders
					// an empty cell instead of failing.
					DataModels.Aircraft.ListEntry lAircraft = DataModels.Aircraft.ListEntry.GetById(mFlights[lIndex].ACREG);
					lContent.AppendFormat("<td align=\"center\">{0}</td>", lAircraft != null ? lAircraft.REGISTRATION : string.Empty );
					lContent.AppendFormat("<td align=\"center\">{0}</td>", lAircraft != null ? lAircraft.MODEL : string.Empty);
					DataModels.Airport.ListEntry lAirport = DataModels.Airport.ListEntry.GetById(mFlights[lIndex].DEPARTUREAIRPORT);
					lContent.AppendFormat("<td align=\"center\">{0}</td>", lAirport != null ? lAirport.DisplayNameShort : string.Empty);
					lContent.AppendFormat("<td align=\"center\">{0}</td>", mFlights[lIndex].FormattedRouteDescription);
					lAirport = DataModels.Airport.ListEntry.GetById(mFlights[lIndex].ARRIVALAIRPORT);
					lContent.AppendFormat("<td align=\"center\">{0}</td>", lAirport != null ? lAirport.DisplayNameShort : string.Empty);

					lContent.Append("</tr>");
				}

				lContent.Append("</table>");

				lContent.Append("<div style=\"max-width:760px; word-wrap: break-word;\">");
				// The leading ellipsis links to the previous section. It appears only when the
				// first page number shown is 20 or more.
				if (pFromPage >= 20)
				{
					lContent.AppendFormat("<a style=\"text-decoration:none\" href=selectFlightPage.html?ACTION=GHANGESECTION&SECTION={0}><span style=\"font-weight:bold; color:#006699;\">. . .&nbsp;&nbsp;</span></a>", pSection - 1);
				}

				for (int lIndex = pFromPage; lIndex <= pToPage; lIndex++)
				{
					// Page numbers are one-based while pCurrentPage is zero-based. With
					// pCurrentPage 2, the link labelled 3 is drawn plain black and the others bold
					// blue.
					string lColor = (pCurrentPage + 1) == lIndex ? "color:black;" : "font-weight:bold; color:#006699;";
					lContent.AppendFormat("<a style=\"text-decoration:none\" href=selectFlightPage.html?ACTION=GHANGEPAGE&PAGE={0}><span style=\"{1}\">{0}&nbsp;&nbsp;</span></a>", lIndex, lColor);
				}

				// The trailing ellipsis links to the next section only while pages exist beyond
				// pToPage, for example pToPage 20 with pNumberOfPages 35.
				if (pToPage < pNumberOfPages)
				{
					lContent.AppendFormat("<a style=\"text-decoration:none\" href=selectFlightPage.html?ACTION=GHANGESECTION&SECTION={0}><span style=\"font-weight:bold; color:#006699;\">. . .&nbsp;&nbsp;</span></a>", pSection + 1);
				}

				lContent.Append("</div>");
			}

			return lContent.ToString();
		}
	}
}
