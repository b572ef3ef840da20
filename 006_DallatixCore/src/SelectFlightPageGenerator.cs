/*
 * Renders one page of the flight list as an HTML table for picking a flight, followed by a row of
 * page links. GetFlightsList fetches ten flights for the requested zero-based page and looks up
 * each flight's aircraft and airports for display. Each row gets a select link back to
 * selectFlightPage.html carrying the flight XID. The page links are one-based and grouped into
 * sections, with ellipsis links that step to the previous or next section. NameDateValuePair is a
 * small holder for a name and a date.
 */
#region

using System;
using System.Linq;
using System.Text;
using System.Web;

using Dallatix.Core.Network;


using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;
using TinyIoC;

#endregion

namespace Dallatix.Core
{
    public class SelectFlightPageGenerator
    {
        #region Fields (1) 

        private static Flight.ListEntry[] mFlights;

        #endregion Fields 

        #region Constructors (1) 

        public SelectFlightPageGenerator()
        {
        }

        #endregion Constructors 

        #region Methods (1) 

        // Public Methods (1) 

       
        public static String GetFlightsList(int pCurrentPage, int pNumberOfPages, int pFromPage, int pToPage, int pSection)
        {
            StringBuilder result = new StringBuilder();

            // The page size is fixed at ten, and pCurrentPage is zero-based, so page 2 reads
            // records 20 to 29.
            int lCount = 10;

            Flight.ListEntry[] mFlights = Flight.ListEntry.GetRange(pCurrentPage * lCount, lCount, 0);
            
            // With no flights in range the method returns an empty string, with neither a table
            // nor page links.
            if (mFlights.Length > 0)
            {
                result.Append("<table style=\"border-spacing: 1px;border-collapse: collapse;border-top-width: 1px;border-right-width: 1px;border-bottom-width: 1px;border-left-width: 1px;\" cellspacing=\"1\" cellpadding=\"5\" border=\"1\" rules=\"all\" width=\"100%\">");
                result.Append(@"<tr style=""background-color:white;font-family:Segoe UI, Helvetica, Arial;font-size:11pt;"">");
                result.Append(@"<th style=""font-weight:bold;"" scope=""col"">&nbsp;</th>");
                result.Append(@"<th style=""font-weight:bold;"" scope=""col"">Date</th>");
                result.Append(@"<th style=""font-weight:bold;"" scope=""col"">Registration</th>");
                result.Append(@"<th style=""font-weight:bold;"" scope=""col"">Type</th>");
                result.Append(@"<th style=""font-weight:bold;"" scope=""col"">From</th>");
                result.Append(@"<th style=""font-weight:bold;"" scope=""col"">Via</th>");
                result.Append(@"<th style=""font-weight:bold;"" scope=""col"">To</th>");
                result.Append(@"</tr>");

                for (int i = 0; i < mFlights.Length; i++)
                {
                    // Odd-indexed rows get the green tint, so the rows alternate starting with
                    // white.
                    string lColour = (i % 2 != 0) ? "#DCFFED" : "#FFFFFF";
                    result.AppendFormat(@"<tr bgcolor=""{0}"">", lColour);

                    result.AppendFormat(@"<td align=""center"" valign=""middle"">{0}</td>", Dallatix.Core.Network.HtmlGenerator.GetRolloverImage(string.Format(@"selectFlightPage.html?ACTION=SELECTED&XID={0}", mFlights[i].XID), "select.png", "select_over.png", "Select"));
                    result.AppendFormat(@"<td align=""center"">{0}</td>", mFlights[i].FLIGHTDATE != null ? ((DateTime)mFlights[i].FLIGHTDATE).ToString("dd MMM yyyy") : string.Empty);

                    Aircraft.ListEntry lAircraft;
                    // Aircraft and airport lookups may return null, and the cell is then left
                    // empty.
                    lAircraft = Aircraft.ListEntry.GetById(mFlights[i].ACREG);
                    result.AppendFormat(@"<td align=""center"">{0}</td>", lAircraft == null ? String.Empty : HttpUtility.HtmlEncode(lAircraft.REGISTRATION));
                    result.AppendFormat(@"<td align=""center"">{0}</td>", lAircraft == null ? String.Empty : HttpUtility.HtmlEncode(lAircraft.MODEL));

                    Airport.ListEntry lAirport;
                    lAirport = Airport.ListEntry.GetById(mFlights[i].DEPARTUREAIRPORT);
                    result.AppendFormat(@"<td align=""center"">{0}</td>", (lAirport == null) ? String.Empty : HttpUtility.HtmlEncode(lAirport.DisplayNameShort));
                    result.AppendFormat(@"<td align=""center"">{0}</td>", mFlights[i].FormattedRouteDescription);
                    lAirport = Airport.ListEntry.GetById(mFlights[i].ARRIVALAIRPORT);
                    result.AppendFormat(@"<td align=""center"">{0}</td>", (lAirport == null) ? String.Empty : HttpUtility.HtmlEncode(lAirport.DisplayNameShort));

                    result.Append(@"</tr>");
                }
                result.Append(@"</table>");

                result.Append("<div style=\"max-width:760px; word-wrap: break-word;\">");
                // A pFromPage of 20 or more means earlier sections exist, so a leading ellipsis
                // link goes to the previous section.
                if (pFromPage >= 20)
                {
                    result.AppendFormat(@"<a style=""text-decoration:none"" href=selectFlightPage.html?ACTION=GHANGESECTION&SECTION={0}><span style=""font-weight:bold; color:#006699;"">. . .&nbsp;&nbsp;</span></a>", (pSection - 1));
                }
                for (int i = pFromPage; i <= pToPage; i++)
                {
                    // Link numbers are one-based, so the current page is drawn in black where i
                    // equals pCurrentPage + 1. With pCurrentPage 0, link 1 is black.
                    string lStyle = (pCurrentPage+1 != i) ? "font-weight:bold; color:#006699;" : "color:black;";
                    result.AppendFormat(@"<a style=""text-decoration:none"" href=selectFlightPage.html?ACTION=GHANGEPAGE&PAGE={0}><span style=""{1}"">{0}&nbsp;&nbsp;</span></a>", i, lStyle);
                }
                // A trailing ellipsis to the next section appears only while the last page shown
                // is below the total page count.
                if (pToPage < pNumberOfPages)
                {
                    result.AppendFormat(@"<a style=""text-decoration:none"" href=selectFlightPage.html?ACTION=GHANGESECTION&SECTION={0}><span style=""font-weight:bold; color:#006699;"">. . .&nbsp;&nbsp;</span></a>", (pSection + 1));
                }
                result.Append("</div>");
            }

            return result.ToString();
        }

        #endregion Methods 
    }

    #region Other Classes / Structs / etc (2) 

    public class NameDateValuePair
    {
        #region Fields (2) 

        private string mName;
        private DateTime mDateValue;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Defaults to an empty name and the current local time.
        /// </summary>
        public NameDateValuePair()
            : this(String.Empty, DateTime.Now)
        {
        }

        public NameDateValuePair(string pName, DateTime pDateValue)
        {
            mName = pName;
            mDateValue = pDateValue;
        }

        #endregion Constructors 

        #region Properties (2) 

        public string Name
        {
            get { return mName; }
            // Null is stored as an empty string, so after a set the getter does not return null.
            set { mName = value ?? string.Empty; }
        }

        public DateTime DateValue
        {
            get { return mDateValue; }
            set { mDateValue = value; }
        }

        #endregion Properties 
    }

    #endregion Other Classes / Structs / etc 
}
