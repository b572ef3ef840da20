/*
 * Builds the HTML for the logbook people list in one of two modes. The management view has check
 * boxes, a See Flights link, and edit and delete buttons; select mode has a Select button and an
 * edit button. GetPeopleList stores the mode in the static mIsSelectMode before it appends
 * TableHeader, whose getter rebuilds the header from that field on every read, so the header and
 * the rows follow one mode. Inactive people are skipped unless the PERSONLISTINCLUDEINACTIVE
 * setting is on, and each shown person gets a photo, name, code and company logo or name. An empty
 * array gives a prompt with a link to add a new entry.
 */
using System.Net;
using System.Text;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.MasterDatabase;
using Dallatix.Core.Ralrevia;
using TinyIoC;
using Vici.CoolStorage;

namespace Dallatix.Core
{
	public class PeopleListGenerator
	{
		/// <summary>
		/// This field is set by each GetPeopleList call and read by both FormTableHeaderFields and
		/// the row loop. Because it is static, every caller shares it.
		/// </summary>
		private static bool mIsSelectMode;
		private static string mTableHeader;

		public static string TableHeader
		{
			// The header is rebuilt on every read rather than cached, because its columns depend
			// on mIsSelectMode, which can differ between calls.
			get {
				mTableHeader = FormTableHeaderFields();
				return mTableHeader;
			}
		}

		private static string FormTableHeaderFields()
		{
			// The header columns match the rows: select mode has six columns (no check-all box, no
			// See Flights, no second button column), and the management view has eight.
			string header = "<tr bgcolor=#002E5F>" +
				( mIsSelectMode ? "<td class=\"list_header\" ></td>" : "<td align=\"center\" class=\"list_header\"><input type=\"checkbox\" name=\"checkAllPeople\" onClick=\"peopleList_checkAll(document.myform.select, document.myform.checkAllPeople.checked)\">" ) +
				"<td class=\"list_header\" align=\"center\" height=\"25\" width=\"82\"></td>" +
				"<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">Name</span></td>" +
				"<td class=\"list_header\" align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">Employee / Pilot Code</span></td>" +
				"<td class=\"list_header\"align=\"center\" height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">Company / Organization</span></td>" +
				( mIsSelectMode ? string.Empty : "<td align=center height=\"25\"><span style=\"font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">See Flights</span></td>" ) +
				"<td class=\"list_header\" height=\"25\" width=\"27\"></td>" +
				( mIsSelectMode ? string.Empty : "<td class=\"list_header\" height=\"25\" width=\"27\"></td>" ) +
				"<tr>";

			return header;
		}

		public static string GetPeopleList(Person.ListEntry[] pFilteredElements, bool pIsSelectMode)
		{
			var sb = new StringBuilder();

			// This must be set before TableHeader is read below, since the header's columns follow
			// this field.
			mIsSelectMode = pIsSelectMode;

			var vAppData = TinyIoCContainer.Current.Resolve<ApplicationData>();

			if (pFilteredElements.Length != 0)
			{
				var style = "font-family: Segoe UI,Helvetica,Arial;font-size:16px;font-weight:bold;";

				sb.Append("<table class=\"table_list_style\" cellpadding=\"0\" cellspacing=\"0\">");
				sb.Append("<table class=\"table_list_style\" border=\"1\" bordercolor=\"#FFFFFF\" cellspacing=\"0\" width=\"100%\">");

				sb.Append(TableHeader);

				for (int vNdx = 0; vNdx < pFilteredElements.Length; ++vNdx)
				{
					// Inactive entries are left out unless the setting includes them.
					if (!Setting.PERSONLISTINCLUDEINACTIVE && pFilteredElements[ vNdx ].ISINACTIVE)
					{
						continue;
					}

					var person = pFilteredElements[ vNdx ];
					// Shading follows the array index, not the count of rows written. For example,
					// if index 1 is skipped, the shown indices 0 and 2 both get #EBFBFF.
					string rowBgColor = vNdx % 2 == 0 ? "#EBFBFF" : "#E6F5FF";

					// The mouse-over highlight calls jQuery's $ and puts back the row's own colour
					// on mouse-out.
					sb.AppendFormat( "<tr onmouseover=\"$(this).css('background','#80E6FF');\" onmouseout=\"$(this).css('background','{0}');\" bgcolor=\"{0}\" style=\"font-family:Segoe UI, Helvetica, Arial;\">", rowBgColor );

					if (mIsSelectMode)
					{
						var img = HtmlGenerator.GetRolloverImage("?ACTION=SELECTED&PERSONID=" + person.XID.ToString(), RalreviaHelper.Images.BUTTON_SELECT_24_ROLLED.ToFileUrl(), RalreviaHelper.Images.BUTTON_SELECT_24_NORMAL.ToFileUrl(), "Select");
						sb.AppendFormat("<td align=\"center\">{0}</td>", img);
					}
					else
					{
						sb.AppendFormat("<td align=\"center\"><input type=\"checkbox\" name=\"select\" onClick=\"peopleList_boxChecked({0})\"></td>", person.XID);
					}

					var imgPath = vAppData.GetUserFileLocationForUniqueName(person.UNIQUENAME);
					// When no stored file path comes back for the person's unique name, the
					// default no-photo image is used.
					if (string.IsNullOrEmpty(imgPath))
					{
						imgPath = RalreviaHelper.Images.NO_PHOTO_PERSON;
					}
					sb.AppendFormat("<td align=\"center\"><img weight=\"48\" height=\"48\" src=\"{0}\"/></td>", imgPath.ToFileUrl());
					sb.AppendFormat("<td><span style=\"{0}\">{1}</span></td>", style, WebUtility.HtmlEncode(person.DisplayName));
					sb.AppendFormat("<td align=\"center\"><span style=\"{0}\">{1}</span></td>", style, WebUtility.HtmlEncode(person.PERSONCODE));
					// ForName is given an empty default; when it returns an empty path, the
					// encoded company name is written instead of an image.
					var companyPath = RalreviaHelper.AirlineCompanyLogos.ForName(person.COMPANY, "");

					sb.Append("<td align=\"center\">");

					if (companyPath == string.Empty)
					{
						sb.AppendFormat("<span style=\"{0}\">{1}</span>", style, WebUtility.HtmlEncode(person.COMPANY));
					}
					else
					{
						sb.AppendFormat("<img src=\"{0}\"/>", companyPath.ToFileUrl());
					}

					sb.Append("</td>");

					// See Flights and Delete are only written outside select mode, matching the
					// header columns added under the same condition.
					if (!mIsSelectMode)
					{
						sb.AppendFormat("<td align=\"center\"><a class=\"SelectButton2\" href=\"?ACTION=SEELIST&PERSONID={0}\">List</a></td>", person.XID);
					}

					var editImg = HtmlGenerator.GetRolloverImage("?ACTION=EDIT&PERSONID=" + person.XID.ToString(), RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit");
					sb.AppendFormat("<td align=\"center\">{0}</td>", editImg);

					if (!mIsSelectMode)
					{
						var delImg = HtmlGenerator.GetRolloverImage("?ACTION=DELETE&PERSONID=" + person.XID.ToString(), RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete");
						sb.AppendFormat("<td align=\"center\">{0}</td>", delImg);
					}

					sb.Append("</tr>");
				}

				sb.Append("</table></table>");
			}
			else
			{
				// The configured text constants are used when they are set, and built-in English
				// text is the fallback for each.
				var message = string.IsNullOrEmpty( RalreviaHelper.TextConstants.PEOPLE_LIST_EMPTY ) ? "There are no people entries in your logbook yet." : RalreviaHelper.TextConstants.PEOPLE_LIST_EMPTY;
				var addEntryTitle = string.IsNullOrEmpty( RalreviaHelper.TextConstants.ADD_LIST_ENTRY_TITLE ) ? "Click here to add one now" : RalreviaHelper.TextConstants.ADD_LIST_ENTRY_TITLE;
				sb.Append( "<div style=\"width:100%;height:100%;background-color:#8BC9E3;border-radius:10px;\">" );
				sb.AppendFormat( "<span style=\"position:absolute;left:50%;top:45%;margin-left:-170px;color:#000000; font-family:Helvetica, Segue UI, Verdana;font-size: 14px;font-weight:bold;\">{0}<br/><br/>", message );
				sb.AppendFormat( "<a href=\"?ACTION=NEW\" style=\"text-decoration:none;margin-left: 95px;\" class=\"buttonized1\">{0}</a></span>", addEntryTitle );
				sb.Append( "</div>" );
			}

			return sb.ToString();
		}
	}
}
