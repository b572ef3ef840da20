/*
 * Builds the same HTML layout as the documents list, but for a flight's photos. Entries whose
 * location lookup returns an empty string are left out of the output.
 */
using System;
using System.Drawing;
using System.Net;

using Dallatix.Core.DataModels;

namespace Dallatix.Core
{
  public class PhotosListGenerator
  {
    public PhotosListGenerator() { }

    public static string GetPhotosList(Flight pFlight, bool pIsEditable)
    {
      string result = "";
      ApplicationData data = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
      // With no photos, only a single message row is returned, with no table wrapper.
      if (pFlight.LogPhotos.Count <= 0)
      {
        result += "<tr><td align=center><h3><font face=helvetica>There are no photos/images currently associated with this record</font></h3></td></tr>";
      }
      else
      {
        result = "<table cellpadding=0 cellspacing=0><table style=\"border-width:1px; border-style:solid; border-color:#E5E5E5; border-collapse:collapse;\" cellspacing=0 width=100%>";

        for (int i = 0; i < pFlight.LogPhotos.Count; i++)
        {
          string fullPathToPhoto = data.GetUserFileLocationForUniqueName(pFlight.LogPhotos[i].UniqueName);
          // Skipped photos keep their index, so if photo 1 is skipped, the next row still links
          // INDEX=2 and indexes stay aligned with pFlight.LogPhotos.
          if (!fullPathToPhoto.Equals(String.Empty))
          {
            Size photoSize;
            try {
              photoSize = HtmlImageHelper.GetDimensions (fullPathToPhoto);
            } catch (Exception) {
              // The fallback Size(5, 10) is taller than it is wide, so the thumbnail gets
              // height=80.
              photoSize = new Size(5, 10);
            }
            result += "<tr>" + (
              
              !pIsEditable ? "" :
                "<td style=\"border-width:1px; border-style:solid; border-color:#E5E5E5; border-collapse:collapse;\" align=center width=5% nowrap>" + HtmlGenerator.GetRolloverImage("photosListPage.html?ACTION=EDIT&INDEX=" + i, "LOG_EDIT_ROLLED.jpg", "LOG_EDIT_NORMAL.jpg", "Edit") + "&nbsp;" +
                HtmlGenerator.GetRolloverImage("photosListPage.html?ACTION=DELETE&INDEX=" + i, "LOG_DELETE_ROLLED.jpg", "LOG_DELETE_NORMAL.jpg", "Delete") + "</td>"
              ) +
            "<td style=\"border-width:1px; border-style:solid; border-color:#E5E5E5;\" align=center width=15% ><a href=photosListPage.html?ACTION=VIEW&UNIQUENAME=" + pFlight.LogPhotos[i].UniqueName + "><img " + ((photoSize.Height <= photoSize.Width) ? "width=80" : "height=80") + " src=\"" + fullPathToPhoto + "\"/></a></td>" +
            "<td style=\"border-width:1px; border-style:solid; border-color:#E5E5E5;\" width=100%><font size=4 face=helvetica>" + WebUtility.HtmlEncode(pFlight.LogPhotos[i].Description) + "</font></td>" +
            "</tr>";
          }
        }
        // Closes the two tables opened before the loop.
        result += "</table>";
        result += "</table>";
      }

      return result;
    }
  }
}
