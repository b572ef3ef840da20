/*
 * Holds the page pieces shared by the generated HTML views: an inline style block, a script block
 * of navigation handlers, a rollover link builder, and a wrapper that places page content inside
 * one form. Each script function reacts to a click by sending the browser to a list page with an
 * ACTION or POSITION query. That navigation is how checkbox changes get back to the application.
 */
namespace Dallatix.Core
{
  using System;
  using System.Linq;
  using System.Text;

  public class HtmlGenerator
  {
    // make sure this gets included in every page
    private static string mStyles = "<style type=\"text/css\">.table_list_style { border-collapse: collapse; width: 100%; height: 10px; }.list_header { border-width:1px; border-style:solid; border-color:#ffffff; background-color: #002E5F;}</style>";
    /// <summary>
    /// These function names must match the ones the list generators put in onClick attributes, such
    /// as airportList_boxChecked and characteristicsValidation_boxChecked. The checkAll functions
    /// tick every box in the passed group before navigating.
    /// </summary>
    private static string mScripts = "<script TYPE=text/javascript>" +
      "function aircraftList_boxChecked(id){window.location = \"aircraftsListPage.html?ACTION=CHECKAIRCRAFT&AIRCRAFTID=\" + id;}" + Environment.NewLine +
      " function aircraftList_checkAll(field, checkvalue){for (i = 0; i < field.length; i++)field[i].checked = checkvalue;window.location = \"aircraftsListPage.html?ACTION=CHECKALL&CHECKVALUE=\" + checkvalue;}" + Environment.NewLine +
      " function airportList_boxChecked(id){window.location = \"airportListPage.html?ACTION=CHECKAIRPORT&AIRPORTID=\" + id;}" + Environment.NewLine +
      " function airportList_checkAll(field, checkvalue){for (i = 0; i < field.length; i++)field[i].checked = checkvalue;window.location = \"airportListPage.html?ACTION=CHECKALL&CHECKVALUE=\" + checkvalue;}" + Environment.NewLine +
      " function aircraftAction_boxChecked(checkvalue){window.location = \"aircraftsListPage.html?ACTION=UPDATECHARACTERISTICS&VALUE=\" + checkvalue;}" + Environment.NewLine +
      " function aircraftAction_continueAddPrefix(inputValue) {window.location = \"aircraftsListPage.html?ACTION=CONTINUEADDPREFIX&VALUE=\" + inputValue;}" + Environment.NewLine +
      " function aircraftAction_continueRemovePrefix(inputValue) {window.location = \"aircraftsListPage.html?ACTION=CONTINUEREMOVEPREFIX&VALUE=\" + inputValue;}" + Environment.NewLine +
      " function aircraftAction_continueAssignAirline(inputValue) {window.location = \"aircraftsListPage.html?ACTION=CONTINUEASSIGNAIRLINE&VALUE=\" + inputValue;}" + Environment.NewLine +
      " function aircraftAction_airlineBoxChecked(checkvalue){window.location = \"aircraftsListPage.html?ACTION=UPDATEAIRLINES&VALUE=\" + checkvalue;}" + Environment.NewLine +
      " function characteristicsValidation_boxChecked(id){window.location = \"characteristicProblemsListPage.html?POSITION=\" + id;}" + Environment.NewLine +
      "</script> ";

    /// <summary>
    /// Builds a link around an image whose source is pImageNormalName at rest and on mouse-out, and
    /// pImageRolloverName while hovered. Format slot {2} is used twice for that reason.
    /// </summary>
    public static string GetRolloverImage(string pReference, string pImageRolloverName, string pImageNormalName, string pAlt)
    {
      string lContents = string.Format(
      @"<a href= ""{0}""><img src=""{2}"" alt=""{3}"" onmouseover=""this.src='{1}'"" onmouseout=""this.src='{2}'""></a>", 
        pReference, pImageRolloverName, pImageNormalName, pAlt);
      return lContents;
    }
    
    /// <summary>
    /// The form is named myform because the airport list's check-all header addresses
    /// document.myform. The content is appended inside that form, after the styles and scripts in
    /// the head.
    /// </summary>
    public static string WrapBaseHtmlContent(string pContent)
    {
      var lContents = new System.Text.StringBuilder();
      lContents.AppendFormat("<html><head><link rel=\"stylesheet\" type=\"text/css\" href=\"buttonized.css\"/><link rel=\"stylesheet\" type=\"text/css\" href=\"styles.css\"/>{0}</head><body><form name=\"myform\"> {1}", mStyles, mScripts);
      lContents.Append(pContent);
      lContents.Append("</form></body></html>");
      return lContents.ToString();
    }
  }
}
