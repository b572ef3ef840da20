using System;
using System.Text;

namespace Dallatix.Core
{

    /// <summary>
    /// HTML convenience for the rest of the SDK.
    /// </summary>
    public class HtmlGenerator
    {

        /// <summary>
        /// Injected into every page by WrapBaseHtmlContent; class names such as table_list_style
        /// and list_header are used by the list generators.
        /// </summary>
        private static string mStyles = "<style type=\"text/css\">" +
                                 ".table_list_style { border-collapse: collapse; width: 100%; height: 10px; }" +
                                 ".list_header { border-width:1px; border-style:solid; border-color:#ffffff; background-color: #002E5F;}" +
                                 "a.LogLinkStyleA:hover { font-family:Verdana; font-size:10pt; font-style:normal; letter-spacing:normal; text-decoration:none; text-transform:none; color:#000066; ; background-color: #FFFF99}" + Environment.NewLine +
                                 "a.LogLinkStyleA {  font-family: Verdana, Helvetica, sans-serif; font-size: 10pt; color: #FFFFCC; text-decoration: none; background-color: #666699}" + Environment.NewLine +
                                 "a.LogLinkStyleA:visited {  font-family:  Verdana, Helvetica, sans-serif; font-size: 10pt; color: #FFFFCC; text-decoration: none; background-color: #666699}" + Environment.NewLine +
                                 "a.YellowOverLink:hover { font-family: Verdana; font-size:7pt; font-style:normal; letter-spacing:normal; text-decoration:none; text-transform:none; color:#000033; ; background-color: #FFFF99}" + Environment.NewLine +
                                 "a.YellowOverLink {  font-family:  Verdana, Helvetica, sans-serif; font-size: 7pt; color: #000033; text-decoration: none; background-color: #FFFFFF}" + Environment.NewLine +
                                 "a.YellowOverLink:visited {  font-family:  Verdana, Helvetica, sans-serif; font-size: 7pt; color: #000033; text-decoration: none; background-color: #FFFFFF}" + Environment.NewLine +
                                 "a.dallatixmenuheader:hover { font-family:Arial; font-size:11pt; font-style:normal; font-weight:bold; letter-spacing:normal; text-decoration:none; text-transform:none; color:#000066; ; background-color: #FFFFCC}" + Environment.NewLine +
                                 "a.dallatixmenuheader {  font-family: Arial, Helvetica, sans-serif; font-size: 11pt; font-weight: bold; color: #000033; text-decoration: none}" +
                                 "//-->" + Environment.NewLine +
                                 ".currency_title{color:rgb(0, 102, 153);font-weight:bold;font-family:Vernada,Arial,Helvetica,sans-serif;font-size:12px;}" +
                                 ".font_style{font-family:Helvetica,Segoe UI,Verdana;}" +
                                 "</style>";
        /// <summary>
        /// Each handler sends an action back by changing window.location, and the host reads it
        /// from the query string; page names and ACTION values here must match what the host
        /// handles.
        /// </summary>
        private static string mScripts = "<script TYPE=text/javascript>" +
                                 "function aircraftList_boxChecked(id)" +
                                 "{" +
                                 "window.location = \"aircraftsListPage.html?ACTION=CHECKAIRCRAFT&AIRCRAFTID=\" + id;" +
                                 "}" + Environment.NewLine +
                                 " function aircraftList_checkAll(field, checkvalue)" +
                                 "{" +
                                 "for (i = 0; i < field.length; i++)" +
                                 "field[i].checked = checkvalue;" +
                                 "window.location = \"aircraftsListPage.html?ACTION=CHECKALL&CHECKVALUE=\" + checkvalue;" +
                                 "}" + Environment.NewLine +
                                 " function airportList_boxChecked(id)" +
                                 "{" +
                                 "window.location = \"airportListPage.html?ACTION=CHECKAIRPORT&AIRPORTID=\" + id;" +
                                 "}" + Environment.NewLine +
                                 " function airportList_checkAll(field, checkvalue)" +
                                 "{" +
                                 "for (i = 0; i < field.length; i++)" +
                                 "field[i].checked = checkvalue;" +
                                 "window.location = \"airportListPage.html?ACTION=CHECKALL&CHECKVALUE=\" + checkvalue;" +
                                 "}" + Environment.NewLine +
                                 " function aircraftAction_boxChecked(checkvalue)" +
                                 "{" +
                                 "window.location = \"aircraftsListPage.html?ACTION=UPDATECHARACTERISTICS&VALUE=\" + checkvalue;" +
                                 "}" + Environment.NewLine +
                                 " function aircraftAction_continueAddPrefix(inputValue) {window.location = \"aircraftsListPage.html?ACTION=CONTINUEADDPREFIX&VALUE=\" + inputValue;}" + Environment.NewLine +
                                 " function aircraftAction_continueRemovePrefix(inputValue) {window.location = \"aircraftsListPage.html?ACTION=CONTINUEREMOVEPREFIX&VALUE=\" + inputValue;}" + Environment.NewLine +
                                 " function aircraftAction_continueAssignAirline(inputValue) {window.location = \"aircraftsListPage.html?ACTION=CONTINUEASSIGNAIRLINE&VALUE=\" + inputValue;}" + Environment.NewLine +
                                 " function aircraftAction_airlineBoxChecked(checkvalue)" +
                                 "{" +
                                 "window.location = \"aircraftsListPage.html?ACTION=UPDATEAIRLINES&VALUE=\" + checkvalue;" +
                                 "}" + Environment.NewLine +
                                 " function characteristicsValidation_boxChecked(id)" +
                                 "{" +
                                 "window.location = \"characteristicProblemsListPage.html?POSITION=\" + id;" +
                                 "}" + Environment.NewLine +
                                " function settingView_Clicked(optionName, optionValue) {" +
                                "window.SettingsWindowController.Clicked_(optionName, optionValue);" +
                                "}" + Environment.NewLine +
                                " function settingView_Changed(optionName, optionValue) {" +
                                "window.SettingsWindowController.Changed_(optionName, optionValue);" +
                                "}" + Environment.NewLine +
                               "function togglevisibility( targetId ){" + Environment.NewLine +
                                   "var target = document.getElementById( targetId );" + Environment.NewLine +
                                      "if (target.style.display == \"none\"){" + Environment.NewLine +
                                         "target.style.display = \"\";" + Environment.NewLine +
                                      "} else {" + Environment.NewLine +
                                         "target.style.display = \"none\";" + Environment.NewLine +
                                      "}" + Environment.NewLine +
                                "}" + Environment.NewLine +
                                 "</script> ";

		/// <summary>
		/// Get HTML code that implements common rollover image technique. </summary>
		/// <param name="pReference">Full href for image. </param>
		/// <param name="pImageRolloverName">Image to be used when mouse is over. </param>
		/// <param name="pImageNormalName">Image to be used when mouse is out. </param>
		/// <param name="pAlt">Title for image. </param>
		/// <returns>HTML fragment that describes the rollover image. </returns>
		public static string GetRolloverImage(string pReference, string pImageRolloverName, string pImageNormalName, string pAlt)
		{
			// Passing -1 for both sizes means no style attribute, so the image shows at its own
			// size.
			return GetRolloverImage(pReference, pImageRolloverName, pImageNormalName, pAlt, -1, -1);
		}

		/// <summary>
		/// Get HTML code that implements common rollover image technique. </summary>
		/// <param name="pReference">Full href for image. This should be an absolute plath so everything can be accessed relatively. </param>
		/// <param name="pImageRolloverName">Image to be used when mouse is over. This should be absolute path for the src attribute to work properly. </param>
		/// <param name="pImageNormalName">Image to be used when mouse is out. This should be absolute path for the src attribute to work properly. </param>
		/// <param name="pAlt">Title for image. </param>
		/// <param name="pWidth">Custom width for image. Applied only together with a positive height; zero or negative will result in original size for image. </param>
		/// <param name="pHeight">Custom height for image. Applied only together with a positive width; zero or negative will result in original size for image. </param>
		/// <returns>HTML fragment that describes the rollover image. </returns>
		public static string GetRolloverImage(string pReference, string pImageRolloverName, string pImageNormalName, string pAlt, int pWidth, int pHeight)
		{
			string dimentionsPart = string.Empty;

			// A size is applied only if both are positive; one positive value alone is ignored.
			if (pWidth > 0 && pHeight > 0) {
				dimentionsPart = string.Format("style=\"width:{0}px; height:{1}px;\"", pWidth, pHeight);
			}

			// Arguments go in without encoding, so callers must not pass quotes; the normal image
			// is used twice, for src and for mouse out.
			return string.Format("<a href= \"{0}\"><img src=\"{2}\" alt=\"{3}\" onmouseover=\"this.src='{1}'\" onmouseout=\"this.src='{2}'\" {4}></a>", pReference, pImageRolloverName, pImageNormalName, pAlt, dimentionsPart);
		}

		public static string WrapBaseHtmlContent (string pContent)
		{
			StringBuilder sb = new StringBuilder ();
			// The body is wrapped in a form named myform, which the airport check-all handler
			// reaches as document.myform.
			sb.AppendFormat ("<html><head><link rel=\"stylesheet\" type=\"text/css\" href=\"buttonized.css\"/><link rel=\"stylesheet\" type=\"text/css\" href=\"styles.css\"/>{0}</head><body><form name=\"myform\"> {1}", mStyles, mScripts);
			sb.Append (pContent);
			sb.Append ("</form></body></html>");
			return sb.ToString ();
		}
	}
}
