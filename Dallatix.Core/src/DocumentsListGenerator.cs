/*
 * Builds an HTML fragment that lists a flight's attached documents, with one table row per entry:
 * a thumbnail link, the encoded description and, when editable, edit and delete rollover buttons.
 * Each entry's unique name is turned into a file path through the ApplicationData resolved from
 * the TinyIoC container. Only files that IsImageFile accepts are shown as their own thumbnail; any
 * other file shows a fixed no-thumbnail image. An empty document list gives a centred placeholder
 * message instead of a table.
 */
using System.IO;
using System.Net;
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;
using TinyIoC;
using Vici.CoolStorage;

namespace Dallatix.Core
{
	public class DocumentsListGenerator
	{
		public static string GetDocumentsList(Flight pFlight, bool pIsEditable)
		{
			var vAppData = TinyIoCContainer.Current.Resolve<ApplicationData>();
			string generatedHtml = "";

			if (pFlight.LogDocuments.Count <= 0)
			{
				generatedHtml = "<div style=\"width:100%; margin-top:130px; color:#CCCCCC; text-align:center;\"><h3>There are no files/documents currently associated with this record</h3></div>";
			}
			else
			{
				generatedHtml = "<table cellpadding=0 cellspacing=0><table style=\"border:none;\" cellspacing=0 width=100%>";

				for (int currentPhoto = 0; currentPhoto < pFlight.LogDocuments.Count; ++currentPhoto)
				{
					var photoLocation = vAppData.GetUserFileLocationForUniqueName(pFlight.LogDocuments[ currentPhoto ].UniqueName);

					System.Drawing.Size imageSize;

					try
					{
						imageSize = HtmlImageHelper.GetDimensions(photoLocation);
					}
					catch (System.Exception)
					{
						// If reading the dimensions throws, 5x10 is used, so height is the larger
						// side and the image gets height=80.
						imageSize = new System.Drawing.Size(5, 10);
					}

					// The VIEW link carries the entry's unique name, while EDIT and DELETE carry
					// its position in LogDocuments. A taller image such as 600x800 gets height=80,
					// and a wider or square one gets width=80.
					generatedHtml +=
						"<tr>" +
						"<td style=\"padding: 5px;border-bottom:1pt solid #E5E5E5;\" align=center width=15% ><a href=documentsListPage.html?ACTION=VIEW&UNIQUENAME=" + pFlight.LogDocuments[currentPhoto].UniqueName + "><img " + (imageSize.Height > imageSize.Width ? "height=80" : "width=80") + " src=\"" + (IsImageFile(photoLocation) ? photoLocation.ToFileUrl(): RalreviaHelper.Images.NO_THUMBNAIL_128.ToFileUrl()) + "\"/></a></td>" +
						"<td style=\"padding: 5px;border-bottom:1pt solid #E5E5E5;\" width=100%><font size=4 face=helvetica>" + WebUtility.HtmlEncode(pFlight.LogDocuments[currentPhoto].Description) + "</font></td>" +
						( pIsEditable ? "<td style=\"padding: 5px;border-bottom:1pt solid #E5E5E5;\" align=center width=5% nowrap>" + HtmlGenerator.GetRolloverImage("documentsListPage.html?ACTION=EDIT&INDEX=" + currentPhoto.ToString(), RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit") + "&nbsp;" + HtmlGenerator.GetRolloverImage("documentsListPage.html?ACTION=DELETE&INDEX=" + currentPhoto.ToString(), RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete") + "</td>" : "" ) +
						"</tr>";
				}

				generatedHtml += "</table></table>";
			}
			return generatedHtml;
		}

		public static bool IsImageFile(string pFilePath)
		{
			// The extension is trimmed, stripped of its leading dot and lower-cased, so "scan.JPG"
			// gives "jpg". An empty path gives an empty extension, so the result is false.
			string extension = pFilePath != string.Empty ? Path.GetExtension(pFilePath).Trim().TrimStart(new char[] { '.' }).ToLowerInvariant() : string.Empty;

			bool result = false;

			if (extension == "jpg" || extension == "jpeg" || extension == "png" || extension == "gif")
			{
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}
	}
}
