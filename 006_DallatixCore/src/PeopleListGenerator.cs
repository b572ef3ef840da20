/*
 * Renders a list of people as an HTML table. Each row shows a photo, the name, the person code, a
 * company logo or the company name, a link to the person's flights, and an edit link. In select
 * mode each row starts with a select link; otherwise it ends with a delete link. GetPeopleList
 * stores the mode in the static mIsSelectMode before it reads TableHeader, and the header is
 * rebuilt on every access so its columns follow the current mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Net;
using Vici.CoolStorage;
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;

namespace Dallatix.Core
{
  public class PeopleListGenerator
  {
    /// <summary>
    /// Holds the mode of the most recent GetPeopleList call and is read by the header builder.
    /// </summary>
    private static bool mIsSelectMode = false;
    private static string mTableHeader;

    public PeopleListGenerator() { }

    public static string TableHeader {
      get {
        // Rebuilt on each access instead of cached, because the header's columns depend on
        // mIsSelectMode.
        mTableHeader = FormTableHeaderFields();
        return mTableHeader;
      }
    }

     
    private static string FormTableHeaderFields()
    {   
      // Select mode adds a leading cell and drops the trailing one, so both modes have 7 header
      // cells, matching the 7 cells of each row.
      string result = "<tr bgcolor=#002E5F>"
                       + (!mIsSelectMode ? "" : "<td class=\"list_header\"></td>")
                       + "<td class=\"list_header\" align=\"center\" height=\"35\"></td>"
                       + "<td class=\"list_header\" align=\"center\" height=\"35\"><font face=\"helvetica\" color=\"#ffffff\">Name</td>"
                       + "<td class=\"list_header\" align=\"center\" height=\"35\"><font face=\"helvetica\" color=\"#ffffff\">Employee / Pilot Code</td>"
                       + "<td class=\"list_header\"align=\"center\" height=\"35\"><font face=\"helvetica\" color=\"#ffffff\">Company / Organization</td>"
                       + "<td align=center height=\"35\"><font face=\"helvetica\" color=\"#ffffff\">See Flights</td>"
                       + "<td class=\"list_header\" height=\"35\"></td>"
                       + (mIsSelectMode ? "" : "<td class=\"list_header\" height=\"35\"></td>")
                       + "<tr>";
      return result;
    }

    
    public static string GetPeopleList(Person.ListEntry[] pFilteredElements, bool pIsSelectMode)
    {
      string result = string.Empty;
      // This must be set before TableHeader is read below, or the header would follow the previous
      // call's mode.
      mIsSelectMode = pIsSelectMode;
      ApplicationData data = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
      if (pFilteredElements.Length > 0)
      {
  
        result += "<table class=\"table_list_style\" cellpadding=\"0\" cellspacing=\"0\">";
        result += "<table class=\"table_list_style\" border=\"1\" bordercolor=\"#FFFFFF\" cellspacing=\"0\" width=\"100%\">";
        result += TableHeader;
        for (int i = 0; i < pFilteredElements.Length; i++)
        {
          string imageFileName = data.GetUserFileLocationForUniqueName(pFilteredElements[i].UNIQUENAME);
          // Falls back to the generic person image when no file is found for UNIQUENAME.
          if (string.IsNullOrEmpty(imageFileName)) imageFileName = RalreviaHelper.Images.NO_PHOTO_PERSON;
          CSList<Flight> flights = Flight.List().FilteredBy("NAMEOFPIC.ID=@Id or FAACREW___A.ID=@Id", "@Id", pFilteredElements[i].XID);
          // An empty string means there is no logo for the company, and the encoded company name
          // is shown instead.
          string logoImage =  RalreviaHelper.AirlineCompanyLogos.ForName( pFilteredElements[i].COMPANY);
          // Rows alternate colors by index: even rows are #FFFFFF and odd rows #FBFBFB, so the
          // first row is white.
          string color = ( i % 2 != 0) ? "#FBFBFB" : "#FFFFFF";
          // All actions identify the person by XID: SELECTED, SEELIST, EDIT, and DELETE outside
          // select mode.
          result += "<tr bgcolor=\"" + color + "\">"
                    + (!mIsSelectMode ? "" : "<td align=\"center\">" + HtmlGenerator.GetRolloverImage("peopleListPage.html?ACTION=SELECTED&PERSONID=" + pFilteredElements[i].XID, "select.png", "select_over.png", "Select") + "</td>")
                    + "<td align=\"center\"><img weight=\"48\" height=\"48\" src=\"" + imageFileName.ToFileUrl() + "\"/></td>" +
            "<td><b><font size=\"5\" face=\"helvetica\">" + WebUtility.HtmlEncode(pFilteredElements[i].DisplayName) + "</font></b></td>" +
            "<td align=\"center\"><h3><font size=\"5\" face=\"helvetica\">" + WebUtility.HtmlEncode(pFilteredElements[i].PERSONCODE) + "</font><h3></td>" +
            "<td align=\"center\">" + ( (!logoImage.Equals(string.Empty)) ? ("<img src=\"" + logoImage.ToFileUrl() + "\"/>") : ("<h3><font size=\"4\" face=\"helvetica\">" + WebUtility.HtmlEncode(pFilteredElements[i].COMPANY) + "</font></h3>") ) + "</td>" +
            "<td align=\"center\"><a class=\"SelectButton2\" href=\"peopleListPage.html?ACTION=SEELIST&PERSONID=" + pFilteredElements[i].XID + "\">List</a></td>"
                      + "<td align=\"center\">" + HtmlGenerator.GetRolloverImage("peopleListPage.html?ACTION=EDIT&PERSONID=" + pFilteredElements[i].XID, RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit") + "</td>"
                      + (!mIsSelectMode ? "<td align=\"center\">" + HtmlGenerator.GetRolloverImage("peopleListPage.html?ACTION=DELETE&PERSONID=" + pFilteredElements[i].XID, RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete") + "</td>" : "" )
                      + "<tr>";
        }
        result += "</table>";
        result += "</table>";
      }
      else
      {
        // With no entries, only a message is returned, with no table or header.
        result = "<center><h3>No results</h3></center>";
      }
      return result;
    }
  }
}
