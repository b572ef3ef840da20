/*
 * Builds an HTML fragment that lists a flight's photos. Each row has a thumbnail that links to
 * VIEW by unique name, the encoded description and, when editable, edit and delete buttons. Photos
 * whose unique name resolves to an empty path are left out. With no photos at all, a centred
 * placeholder message is returned.
 */
using System.Net;
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;
using TinyIoC;
using Vici.CoolStorage;

namespace Dallatix.Core
{
    public class PhotosListGenerator
	{
		public static string GetPhotosList(Flight pFlight, bool pIsEditable)
		{
			string generatedHtml = "";

			var vAppData = TinyIoCContainer.Current.Resolve<ApplicationData>();

			if (pFlight.LogPhotos.Count <= 0)
			{
				generatedHtml += "<div style=\"width:100%; margin-top:140px; color:#CCCCCC; text-align:center;\"><h3><font face=helvetica>There are no photos/images currently associated with this record</font></h3></div>";
			}
			else
			{
				generatedHtml = "<table cellpadding=0 cellspacing=0><table style=\"border:none;\" cellspacing=0 width=100%>";

				for ( int currentPhoto = 0; currentPhoto < pFlight.LogPhotos.Count; ++ currentPhoto )
				{
					var photoLocation = vAppData.GetUserFileLocationForUniqueName(pFlight.LogPhotos[ currentPhoto ].UniqueName);

					// Entries with no resolved file are skipped, but the INDEX in the EDIT and
					// DELETE links stays the position in LogPhotos, not the row number shown.
					if (photoLocation.Equals(string.Empty) == false)
					{
						var imageSize = new System.Drawing.Size(0,0);
						try
						{
							imageSize = HtmlImageHelper.GetDimensions(photoLocation);
						}
						catch (System.Exception)
						{
							// On failure, 5x10 makes height the larger side, so the thumbnail is
							// sized by height=80.
							imageSize = new System.Drawing.Size(5,10);
						}

						// Taller images get height=80 and wider or square ones get width=80; for
						// example, 800x600 gives width=80.
						generatedHtml +=
							"<tr>" +
							"<td style=\"padding: 5px;border-bottom:1pt solid #E5E5E5;\" align=center width=15% ><a href=photosListPage.html?ACTION=VIEW&UNIQUENAME=" + pFlight.LogPhotos[ currentPhoto ].UniqueName + "><img " + (imageSize.Height > imageSize.Width ? "height=80" : "width=80") + " src=\"" + photoLocation.ToFileUrl() + "\"/></a></td>" +
							"<td style=\"padding: 5px;border-bottom:1pt solid #E5E5E5;\" width=100%><font size=4 face=helvetica>" + WebUtility.HtmlEncode(pFlight.LogPhotos[ currentPhoto ].Description) + "</font></td>" +
							(pIsEditable ? "<td style=\"padding: 5px;border-bottom:1pt solid #E5E5E5;\" align=center width=5% nowrap>" + HtmlGenerator.GetRolloverImage("photosListPage.html?ACTION=EDIT&INDEX=" + currentPhoto.ToString(), RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit") + "&nbsp;" + HtmlGenerator.GetRolloverImage("photosListPage.html?ACTION=DELETE&INDEX=" + currentPhoto.ToString(), RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete") + "</td>" : "") +
							"</tr>";
					}
				}

				generatedHtml += "</table></table>";
			}

			return generatedHtml;
		}
	}
}
