using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;
using System.Net;
using System.Text;

namespace Dallatix.Core
{
	/// <summary>
	///Generates HTML representation of list of aircraft types. </summary>
	public class AircraftTypeListGenerator
	{
		/// <summary>
		/// Cached across all calls and never reset; the header text is fixed, so building it once
		/// is enough.
		/// </summary>
		private static string mTableHeader = null;

		public AircraftTypeListGenerator()
		{
		}

		public static string TableHeader {
			get {
				// Not locked, so two first calls may both build the string; both results are
				// identical, so either assignment is fine.
				if (mTableHeader == null) {
					mTableHeader = FormTableHeaderFields();
				}
				return mTableHeader;
			}
		}

		private static string FormTableHeaderFields()
		{
			// The row closes with another opening tr, as every data row in this class does;
			// browsers treat it as the start of the next row.
			return "<tr bgcolor=\"#002E5F\"><td height=\"25\"></td><td align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">Manufacturer & Model</span></td><td height=\"25\"></td><tr>";
		}

		/// <summary>
		/// Gets the HTML representation for given aircraft types. </summary>
		/// <param name="pManufacturerName">Aircraft type's manufacturer, null fetches all. </param>
		/// <param name="pSearchString">Aircraft type's model, null fetches all.</param>
		/// <param name="pShowSecondaryType"> Passed to the master aircraft type search to include secondary types. </param>
		/// <returns>HTML fragment that describes the list of aircraft types.</returns>
		public static string GetAircraftTypeList(string pManufacturerName, string pSearchString, bool pShowSecondaryType)
		{
			StringBuilder resultHtml = new StringBuilder();

			resultHtml.Append("<table cellpadding=\"0\" cellspacing=\"0\">");
			// A second table is opened inside the first without a cell between them; the single
			// closing pair at the end of the method depends on this double opening.
			resultHtml.Append("<table border=\"1\" bordercolor=\"#FFFFFF\" cellspacing=\"0\" width=\"100%\">");
			resultHtml.Append(TableHeader);

			// dynamic user generated entries go first. not that it matters but hey...
			AircraftType.ListEntry[] resultList = AircraftType.ListEntry.Search(pManufacturerName, pSearchString, null, false);

			// User entries get their own colour alternation starting at index 0, and the master
			// loop below restarts it, so the stripe pattern can repeat at the seam.
			for (int i = 0; i < resultList.Length; i++) {
				string bgColor = i % 2 == 0 ? "#EBFBFF" : "#E6F5FF";
				resultHtml.AppendFormat("<tr bgcolor=\"{0}\">", bgColor);
				// select
				string selectHtml = string.Format("<a class='buttonizedGreen' href='?ACTION=SELECT&TYPEID={0}&ISMASTER=FALSE'>Select</a>", resultList[i].AIRCRAFTTYPEID);
				resultHtml.AppendFormat("<td align=\"center\">{0}</td>", selectHtml);

				// name
				resultHtml.AppendFormat("<td width=\"100%\"><span style=\"font-family:Vernada,Helvetica,sans-serif;font-size:16px;font-weight:bold;\">{0}</span></td>", WebUtility.HtmlEncode(resultList[i].FormattedManufacturerModel));

				// edit
				string editHtml = HtmlGenerator.GetRolloverImage(string.Format("typesListPage.html?ACTION=EDIT&TYPEID={0}", resultList[i].AIRCRAFTTYPEID), RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit");
				resultHtml.AppendFormat("<td align=\"center\">{0}</td>", editHtml);

				// An empty result from either search just adds no rows, and the header and both
				// table tags are still emitted.
				resultHtml.Append("<tr>");
			}

			// master/secondary ones must be appended after the primary ones.
			DataModels.Ralrevia.MasterAircraftType.ListEntry[] secondaryResults = DataModels.Ralrevia.MasterAircraftType.ListEntry.Search(pManufacturerName, pSearchString, pShowSecondaryType);

			for (int i = 0; i < secondaryResults.Length; i++) {
				string bgColor = i % 2 == 0 ? "#EBFBFF" : "#E6F5FF";
				resultHtml.AppendFormat("<tr bgcolor=\"{0}\">", bgColor);
				// select
				string selectHtml = string.Format("<a class='buttonizedGreen' href='?ACTION=SELECT&TYPEID={0}&ISMASTER=TRUE'>Select</a>", secondaryResults[i].MASTERAIRCRAFTTYPEID);
				resultHtml.AppendFormat("<td align=\"center\">{0}</td>", selectHtml);

				// name
				resultHtml.AppendFormat("<td width=\"100%\"><span style=\"font-family:Vernada,Helvetica,sans-serif;font-size:16px;color:#4d94db;font-weight:bold;\">{0}</span></td>", WebUtility.HtmlEncode(secondaryResults[i].FormattedManufacturerModel));

				// edit. no edit/delete here :)
				resultHtml.Append("<td align=\"center\"></td>");

				resultHtml.Append("<tr>");
			}

			// Closes both tables opened at the start; any change to the opening tags must be
			// mirrored here.
			resultHtml.Append("</table></table>");

			return resultHtml.ToString();
		}
	}
}
