/*
 * Renders airport search results from the master list as HTML. The output is a header row with
 * code images and the Name and Location titles, followed by one row per entry. Each row has a
 * Select rollover link carrying AIRPORTID, then the ICAO, IATA and FAA codes, the long name, and a
 * country flag beside the location, with all text HTML-encoded. The header is cached in a static
 * field on first use, and pIsEmpty chooses between a "No results" message and a prompt to type
 * more.
 */
using System;
using System.Net;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.MasterDatabase;
using Dallatix.Core.Ralrevia;

namespace Dallatix.Core
{
  public class MasterAirportsListGenarator
  {
    private static string mTableHeader;

    public MasterAirportsListGenarator() { }

    public static string TableHeader
    {
      get
      {
        // Built on first access and reused by every later call, since it takes no inputs.
        if (mTableHeader == null) mTableHeader = FormTableHeaderFields();
        return mTableHeader;
      }
    }


    private static string FormTableHeaderFields()
    {
      // The header cells line up with the row cells: a blank cell above the Select link, then
      // ICAO, IATA, FAA, Name and Location.
      string result = "<tr bgcolor=#002E5F>"
                       + "<td></td>"
                       + "<td align=center height=35><img src=\"" + RalreviaHelper.Images.GH_ICAO.ToFileUrl()  + "\"/></td>"
                       + "<td align=center height=35><img src=\"" + RalreviaHelper.Images.GH_IATA.ToFileUrl() + "\"/></td>"
                       + "<td align=center height=35><img src=\"" + RalreviaHelper.Images.GH_FAA.ToFileUrl() + "\"/></td>"
                       + "<td align=center height=35><font face=helvetica color=#ffffff>Name</td>"
                       + "<td align=center height=35><font face=helvetica color=#ffffff>Location</td><tr>";
 	    return result;
    }


    public static string GetMasterAirportsList(MasterAirport.ListEntry[] pFilteredElements, bool pIsEmpty)
    {
      string result = "";
      // pIsEmpty is tested first: when it is true, the prompt is returned and pFilteredElements is
      // never read. When it is false, an empty array gives "No results".
      if ( !pIsEmpty && pFilteredElements.Length > 0)
      {
        result += "<table cellpadding=0 cellspacing=0>";
        result += "<table border=1 bordercolor=#E5E5E5 cellspacing=0 width=100%>";
        result += TableHeader;
        for (int i = 0; i < pFilteredElements.Length; i++)
        {
          // The Location cell nests its own table so the flag from COUNTRYID sits beside the
          // location text.
          result += "<tr>" +
            "<td>" + HtmlGenerator.GetRolloverImage("masterAirportsListPage.html?ACTION=ADDAIRPORT&AIRPORTID=" + pFilteredElements[i].AIRPORTID,
                    RalreviaHelper.Images.BUTTON_SELECT_24_ROLLED.ToFileUrl(), RalreviaHelper.Images.BUTTON_SELECT_24_NORMAL.ToFileUrl(), "Select") + "</td>" +
            "<td><font size=4 face=helvetica>" + WebUtility.HtmlEncode(pFilteredElements[i].ICAOAIRPORTID) + "</font></td>" +
            "<td><font size=4 face=helvetica>" + WebUtility.HtmlEncode(pFilteredElements[i].IATAAIRPORTID) + "</font></td>" +
            "<td><font size=4 face=helvetica>" + WebUtility.HtmlEncode(pFilteredElements[i].FAAAIRPORTID) + "</font></td>" +
            "<td><font size=4 face=helvetica>" + WebUtility.HtmlEncode(pFilteredElements[i].DisplayNameLong) + "</font></td>" +
            "<td>" +
            "<table>" +
            "<tr>" +
            "<td><img src=\"" + RalreviaHelper.Flags.ForCountry( pFilteredElements[i].COUNTRYID).ToFileUrl() + "\"/></td>" +
            "<td><font size=4 face=helvetica>" + WebUtility.HtmlEncode(pFilteredElements[i].FormattedLocation) + "</font></td>" +
            "</tr>" +
            "</table>" +
            "<tr>";
        }
        result += "</table>";
        result += "</table>";
      }
      else if (!pIsEmpty)
      {
        result = "<center><h3><font face=helvetica>No results</font></h3></center>";
      }
      else
      {
        result = "<center><h3><font face=helvetica>Enter at least 3 characters</font></h3></center>";
      }

      return result;
    }

  }
}
