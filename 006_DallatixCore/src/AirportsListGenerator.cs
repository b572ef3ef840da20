/*
 * Builds the HTML table for the airport list page as one string, in a management mode or a select
 * mode chosen by the caller. GetAirportsList stores the mode in the shared static flag, then emits
 * the header from FormTableHeaderFields, a section of master-database exact matches, and a section
 * of the user's own airports. Each row's links lead back to airportListPage.html with an ACTION
 * and AIRPORTID query. The checkboxes call script functions supplied by HtmlGenerator's page
 * wrapper. Both sections must keep the header's column count: 9 cells in select mode and 13
 * otherwise.
 */
namespace Dallatix.Core
{
  using System;
  using System.Collections.Generic;
  using System.Net;
  
  using Vici.CoolStorage;

  using Dallatix.Core.Ralrevia;
  using Dallatix.Core.DataModels;
  
  public class AirportsListGenerator
  {
    /// <summary>
    /// Mode of the current render, shared between GetAirportsList and FormTableHeaderFields.
    /// GetAirportsList must assign it before building the header, because FormTableHeaderFields
    /// takes no parameter and reads only this field.
    /// </summary>
    private static bool mIsSelectMode;
    
    public AirportsListGenerator() { }

    /// <summary>
    /// Converts any value to text and HTML-encodes it, so names and IDs render as literal text.
    /// Convert.ToString turns a null object into an empty string, so a missing field gives an empty
    /// cell.
    /// </summary>
    private static string Encode(object pValue)
    {
      return WebUtility.HtmlEncode(Convert.ToString(pValue));
    }

    /// <summary>
    /// Builds the header row from mIsSelectMode. Select mode gives 9 columns: a blank cell, three
    /// ID code images, Name, Maps, Location, Weather and one trailing cell. Management mode puts
    /// the check-all box in place of the blank and adds a PilotNav column, a My Flights header
    /// spanning two cells and a second trailing cell, for 13. These counts must stay equal to
    /// lColumnSpanTotal and to the cells of every data row.
    /// </summary>
    private static string FormTableHeaderFields()
    {
      // The check-all input passes the group of row checkboxes named select, in the form myform,
      // to airportList_checkAll. That function ticks them all and sends CHECKALL with the new
      // value to airportListPage.html.
      var lContents =
        // header
        /* header */ "<tr bgcolor=#002E5F>" +
          /* check all */ ( !mIsSelectMode ? "<td class=\"list_header\"><input type=\"checkbox\" name=\"checkAllAirports\" onClick=\"airportList_checkAll(document.myform.select, document.myform.checkAllAirports.checked)\"></td>" : "<td class=\"list_header\"></td>" ) +
          /* <td align="center"> */ "<td class=\"list_header\" align=\"center\" height=\"35\"><img src=\"" + RalreviaHelper.Images.GH_ICAO.ToFileUrl() + "\"/></td>" +
          /* <td align="center"> */ "<td class=\"list_header\" align=\"center\" height=\"35\"><img src=\"" + RalreviaHelper.Images.GH_IATA.ToFileUrl() + "\"/></td>" +
          /* <td align="center"> */ "<td class=\"list_header\" align=\"center\" height=\"35\"><img src=\"" + RalreviaHelper.Images.GH_FAA.ToFileUrl() + "\"/></td>" +
          /* <td align="center"> */ ( !mIsSelectMode ? "<td class=\"list_header\" align=\"center\" height=\"35\"><img src=\"" + RalreviaHelper.Images.GH_PILOTNAV.ToFileUrl() + "\"/></td>" : "" ) +
          /* <td align="center"> */ "<td class=\"list_header\" align=\"center\" height=\"35\"><font color=\"#ffffff\" face=\"helvetica\">Name</td>" +
          /* <td align="center"> */ "<td class=\"list_header\" align=\"center\" height=\"35\"><font color=\"#ffffff\" face=\"helvetica\">Maps</td>" +
          /* <td align="center"> */ "<td class=\"list_header\" align=\"center\" height=\"35\"><font color=\"#ffffff\" face=\"helvetica\">Location</td>" +
          /* weather */ "<td class=\"list_header\" align=\"center\" height=\"35\"><font color=\"#ffffff\" face=\"helvetica\">&nbsp;Weather&nbsp;</td>" +
          /* 2 x <td align="center"> */ ( !mIsSelectMode ? "<td align=\"center\" height=\"35\" colspan=\"2\"><font color=\"#ffffff\" face=\"helvetica\">My Flights</td>" : "" ) +
          /* <td> */ "<td class=\"list_header\" height=\"35\"></td>" +
          /* <td> */ ( !mIsSelectMode ? "<td class=\"list_header\" height=\"35\"></td>" : "" ) +
        /* <tr> */ "<tr>";

      return lContents;
    }
    
    /// <summary>
    /// Renders the master-match section first and the user's airport section second, each row
    /// following the header's cell order. pIsSelectMode chooses a picker view, whose rows link to
    /// SELECTED or MASTERSELECTED, or a management view with checkboxes and info, List, Summary and
    /// Delete links. The Length of both arrays is read, so neither may be null.
    /// </summary>
    public static string GetAirportsList(Dallatix.Core.DataModels.Airport.ListEntry[] pFilteredElements, Dallatix.Core.DataModels.MasterDatabase.MasterAirport.ListEntry[] pExactMatchesInMaster, bool pIsSelectMode)
    {
      string lContents = string.Empty;
            // Copied to the static field because FormTableHeaderFields reads the mode from there;
            // the local copy is used while building the rows.
            bool lIsSelectMode = mIsSelectMode = pIsSelectMode;

            lContents += "<table class=\"table_list_style\" cellpadding=\"0\" cellspacing=\"0\"><table class=\"table_list_style\" border=\"1\" bordercolor=\"#FFFFFF\" cellspacing=\"0\" width=\"100%\">";

      lContents += FormTableHeaderFields();

      // Width for the full-row section headings, matching the header's cell count: 9 in select
      // mode, 13 otherwise.
      var lColumnSpanTotal = lIsSelectMode ? 9 : 13;
      #region member query results
      // Master entries are airports matched by exact ID in the master database but not yet in the
      // user's list; their links use the MASTER-prefixed actions or ADDMASTER.
      if (pExactMatchesInMaster.Length > 0)
      {
        lContents += "<tr><td bgcolor=\"#E5E5E5\" colspan=\"" + lColumnSpanTotal + "\">airports not yet in your airport list but with exact ID match (selecting will add to your airport list):</td></tr>";
        // In management mode each master row fills 13 cells: an empty first cell, three IDs, info,
        // name, maps, location, weather, two blanks under My Flights, Add, and a final blank.
        // Select mode puts a select button first and drops info and the blanks, giving 9.
        for (var lCtr = 0; lCtr < pExactMatchesInMaster.Length; lCtr++)
        {
          var lCountryFlagPath = RalreviaHelper.Flags.ForCountry(pExactMatchesInMaster[lCtr].COUNTRYID);
          // A flag cell is added only when a flag path is found; with an empty path the location
          // cell holds just the text.
          var lHtmlCountryFlag = lCountryFlagPath != string.Empty ? "<td width=\"24px\"><img height=\"24px\" width=\"24px\" src=\"" + lCountryFlagPath.ToFileUrl() + "\"/><td>" : string.Empty;
          var lStateFlagPath = Country.GetStateFlagFileBaseName(pExactMatchesInMaster[lCtr].STATE);
          var lHtmlStateFlag = lStateFlagPath != string.Empty ? "<td width=\"24px\"><img height=\"24px\" width=\"24px\" src=\"" + RalreviaHelper.Flags.ForStateBaseName(lStateFlagPath).ToFileUrl() + "\"/><td>" : string.Empty;
          // Stripes rows by position within this section: index 0 is #FFFFFF, index 1 is #FBFBFB,
          // and so on. The counter restarts at 0 in the next section.
          var bgColor = lCtr % 2 != 0 ? "#FBFBFB" : "#FFFFFF";

          /* row */ lContents += "<tr bgcolor=\"" + bgColor + "\">" +
          /* <td align="center"> */ ( !lIsSelectMode ? "<td></td>" : "<td align=\"center\">" + HtmlGenerator.GetRolloverImage
              ("airportListPage.html?ACTION=MASTERSELECTED&AIRPORTID=" + pExactMatchesInMaster[lCtr].AIRPORTID,
              "select.png", "select_over.png", "Select") + "</td>" ) +
          /* <td align="center"> */ "<td align=\"center\"><b><font size=\"4\" face=\"helvetica\">" + Encode(pExactMatchesInMaster[lCtr].ICAOAIRPORTID) + "</font></b></td>" +
          /* <td align="center"> */ "<td align=\"center\"><b><font size=\"4\" face=\"helvetica\">" + Encode(pExactMatchesInMaster[lCtr].IATAAIRPORTID) + "</font></b></td>" +
          /* <td align="center"> */ "<td align=\"center\"><b><font size=\"4\" face=\"helvetica\">" + Encode(pExactMatchesInMaster[lCtr].FAAAIRPORTID) + "</font></b></td>" +
          /* info */ ( !lIsSelectMode ? "<td align=\"center\" ><a class=\"SelectButton2\" href=airportListPage.html?ACTION=MASTERAIRINFO&AIRPORTID=" + (pExactMatchesInMaster[lCtr].AIRPORTID) + ">airport info</a></td>" : "" ) +
          /* name */ "<td nowrap><font size=\"3\" face=\"helvetica\">" + Encode(pExactMatchesInMaster[lCtr].DisplayNameCompressed) + "</font></td>" +
          /* <td align="center"> */ "<td align=\"center\">" + HtmlGenerator.GetRolloverImage
              ("airportListPage.html?ACTION=MASTERVIEWINGOOGLEMAPS&AIRPORTID=" + pExactMatchesInMaster[lCtr].AIRPORTID, 
              RalreviaHelper.Images.LOG_GOOGLEMAPS_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_GOOGLEMAPS_NORMAL.ToFileUrl(), "View in Google Maps") + "</td>" +
          /* location */ "<td><table class=\"table_list_style\"><tr>" + lHtmlCountryFlag + lHtmlStateFlag + "<td><font size=\"3\" face=\"helvetica\">" + Encode(pExactMatchesInMaster[lCtr].FormattedLocation) + "</font></td></tr></table>" +
          /* weather */ "<td align=\"center\" nowrap><a class=\"SelectButton2\" href=airportListPage.html?ACTION=MASTERWEATHER&AIRPORTID=" + (pExactMatchesInMaster[lCtr].AIRPORTID) + ">METAR•TAF</a></td>" +
          /* blank */ ( !lIsSelectMode ? "<td></td>" : string.Empty ) +
          /* blank */ ( !lIsSelectMode ? "<td></td>" : string.Empty ) +
          /* add */ "<td align=\"center\" nowrap><a class=\"SelectButton2\" href=airportListPage.html?ACTION=ADDMASTER&AIRPORTID=" + (pExactMatchesInMaster[lCtr].AIRPORTID) + ">Add</a></td>" +
          /* blank */ ( !lIsSelectMode ? "<td></td>" : string.Empty ) +
          /* </row> */ "</tr>";
        }
      }
      #endregion

            // The user's own airports. In management mode each row fills 13 cells: checkbox, three
            // IDs, info, name, maps, location, weather, List, Summary, Edit and Delete. Select
            // mode replaces the checkbox with a select button and drops info, List, Summary and
            // Delete, giving 9. Edit sits in the same column as Add in the master section.
            if (pFilteredElements.Length > 0)
      {
        var lWatch = System.Diagnostics.Stopwatch.StartNew();
        // This heading appears only when the master section was shown above, so a list with no
        // master matches starts directly with its rows.
        if (pExactMatchesInMaster.Length > 0) lContents += "<tr><td bgcolor=\"#E5E5E5\" colspan=\"" + lColumnSpanTotal + "\">airports in your airport list:</td></tr>";
        for (var lCtr = 0; lCtr < pFilteredElements.Length; lCtr++)
        {
          var lCountryFlagPath = RalreviaHelper.Flags.ForCountry(pFilteredElements[lCtr].COUNTRYID);
          var lHtmlCountryFlag = lCountryFlagPath != string.Empty ? "<td width=\"24px\"><img height=\"24px\" width=\"24px\" src=\"" + lCountryFlagPath.ToFileUrl() + "\"/><td>" : string.Empty;
          var lStateFlagPath = Country.GetStateFlagFileBaseName(pFilteredElements[lCtr].STATE);
          var lHtmlStateFlag = lStateFlagPath != string.Empty ? "<td width=\"24px\"><img height=\"24px\" width=\"24px\" src=\"" + RalreviaHelper.Flags.ForStateBaseName(lStateFlagPath).ToFileUrl() + "\"/><td>" : string.Empty;
          var bgColor = lCtr % 2 != 0 ? "#FBFBFB" : "#FFFFFF";

          /* row */ lContents += "<tr bgcolor=\"" + bgColor + "\">" +
          /* select */ ( !lIsSelectMode ? "<td><input type=\"checkbox\" name=\"select\" onClick=\"airportList_boxChecked(" + pFilteredElements[lCtr].AIRPORTID + ")\"></td>" : "<td align=\"center\">" + HtmlGenerator.GetRolloverImage
              ("airportListPage.html?ACTION=SELECTED&AIRPORTID=" + pFilteredElements[lCtr].AIRPORTID, 
              RalreviaHelper.Images.BUTTON_SELECT_24_NORMAL.ToFileUrl(), RalreviaHelper.Images.BUTTON_SELECT_24_ROLLED.ToFileUrl(), "Select") + "</td>" ) +
          /* <td align="center"> */ "<td align=\"center\"><b><font size=\"4\" face=\"helvetica\">" + Encode(pFilteredElements[lCtr].ICAOAIRPORTID) + "</font></b></td>" +
          /* <td align="center"> */ "<td align=\"center\"><b><font size=\"4\" face=\"helvetica\">" + Encode(pFilteredElements[lCtr].IATAAIRPORTID)  +"</font></b></td>" +
          /* <td align="center"> */ "<td align=\"center\"><b><font size=\"4\" face=\"helvetica\">" + Encode(pFilteredElements[lCtr].FAAAIRPORTID)  +"</font></b></td>" +
          /* info */ ( !lIsSelectMode ? "<td align=\"center\" ><a class=\"SelectButton2\" href=airportListPage.html?ACTION=AIRINFO&AIRPORTID=" + pFilteredElements[lCtr].AIRPORTID + ">airport info</a></td>" : "" ) +
          /* name */ "<td nowrap><font size=\"3\" face=\"helvetica\">" + Encode(pFilteredElements[lCtr].DisplayNameCompressed) +"</font></td>" +
          /* <td align="center"> */ "<td align=\"center\">" + HtmlGenerator.GetRolloverImage
              ("airportListPage.html?ACTION=VIEWINGOOGLEMAPS&AIRPORTID=" + pFilteredElements[lCtr].AIRPORTID,
              RalreviaHelper.Images.LOG_GOOGLEMAPS_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_GOOGLEMAPS_NORMAL.ToFileUrl(), "View in Google Maps") + "</td>" +
          /* location */ "<td><table class=\"table_list_style\"><tr>" + lHtmlCountryFlag + lHtmlStateFlag + "<td><font size=\"3\" face=\"helvetica\">" +  Encode(pFilteredElements[lCtr].FormattedLocation) + "</font></td></tr></table>" +
          /*weather */ "<td align=\"center\" nowrap><a class=\"SelectButton2\" href=airportListPage.html?ACTION=WEATHER&AIRPORTID=" + (pFilteredElements[lCtr].AIRPORTID) + ">METAR•TAF</a></td>" +
          /* list */ ( !lIsSelectMode ? "<td align=\"center\"><a class=\"SelectButton2\" href=airportListPage.html?ACTION=SEELIST&AIRPORTID=" + pFilteredElements[lCtr].AIRPORTID + ">List</a></td>" : "" ) +
          /* summary */ ( !lIsSelectMode ? "<td align=\"center\"><a class=\"SelectButton2\" href=airportListPage.html?ACTION=SUMMARY&AIRPORTID=" + pFilteredElements[lCtr].AIRPORTID + ">Summary</a></td>" : "" ) +
          /* edit */ "<td align=\"center\">" + HtmlGenerator.GetRolloverImage
              ("airportListPage.html?ACTION=EDIT&AIRPORTID=" + pFilteredElements[lCtr].AIRPORTID, 
              RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit") + "</td>" +
          /* delete */ ( !lIsSelectMode ? "<td align=\"center\">" + HtmlGenerator.GetRolloverImage
              ("airportListPage.html?ACTION=DELETE&AIRPORTID=" + pFilteredElements[lCtr].AIRPORTID, 
              RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete") + "</td>" : "" ) +
          /* </tr> */ "</tr>";
        }
        lWatch.Stop();
      }
      lContents += "</table></table>";

            // When both arrays are empty, the header-only table built so far is thrown away and
            // replaced by a plain No results message.
            if (pFilteredElements.Length  == 0 && pExactMatchesInMaster.Length == 0) lContents = "<center><h3><font face=\"helvetica\">No results</font></h3></center>";

            return lContents;
    }
  }
}
