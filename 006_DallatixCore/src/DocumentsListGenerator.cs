/*
 * Builds an HTML fragment that lists a flight's attached documents. Each row holds a thumbnail
 * linking to a VIEW action by UniqueName and the HTML-encoded description, and in editable mode
 * also edit and delete links keyed by list index. Files are located through ApplicationData by
 * UniqueName, and each image's dimensions decide whether the thumbnail is sized by width or by
 * height.
 */
using System;
using System.Drawing;
using System.Net;

using Dallatix.Core.DataModels;

namespace Dallatix.Core
{
  public class DocumentsListGenerator
  {
    public DocumentsListGenerator() { }

    public static string GetDocumentsList(Flight pFlight, bool pIsEditable)
    {

      ApplicationData data =  TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
      string result = "";
        // With no documents, only a single message row is returned, with no table wrapper.
        if (pFlight.LogDocuments.Count <= 0)
        {
          result = "<tr><td align=center><h3>There are no files/documents currently associated with this record</h3></td></tr>";
        }
        else
        {
          // Two tables are opened here and both are closed after the loop.
          result = "<table cellpadding=0 cellspacing=0><table style=\"border-width:1px; border-style:solid; border-color:#E5E5E5; border-collapse:collapse;\" cellspacing=0 width=100%>";

          for (int i = 0; i < pFlight.LogDocuments.Count; i++)
          {
            string fullPathToDoc = data.GetUserFileLocationForUniqueName(pFlight.LogDocuments[i].UniqueName);
            Size photoSize;
            try {
              photoSize = HtmlImageHelper.GetDimensions ( fullPathToDoc ) ;
            } catch (Exception) {
              // The fallback Size(5, 10) is taller than it is wide, so an unreadable image is
              // drawn with height=80.
              photoSize = new Size(5, 10);
            }
            // EDIT and DELETE carry the index i, so they refer to positions in
            // pFlight.LogDocuments. Landscape and square images (height <= width) are sized with
            // width=80.
            result += "<tr>" + (
              
              !pIsEditable ? "" :
                "<td style=\"border-width:1px; border-style:solid; border-color:#E5E5E5; border-collapse:collapse;\" align=center width=5% nowrap>" + HtmlGenerator.GetRolloverImage("documentsListPage.html?ACTION=EDIT&INDEX=" + i, "LOG_EDIT_ROLLED.jpg", "LOG_EDIT_NORMAL.jpg", "Edit") + "&nbsp;" +
                HtmlGenerator.GetRolloverImage("documentsListPage.html?ACTION=DELETE&INDEX=" + i, "LOG_DELETE_ROLLED.jpg", "LOG_DELETE_NORMAL.jpg", "Delete") + "</td>"
              )+
              "<td style=\"border-width:1px; border-style:solid; border-color:#E5E5E5; border-collapse:collapse;\" align=center width=15% ><a href=documentsListPage.html?ACTION=VIEW&UNIQUENAME=" + pFlight.LogDocuments[i].UniqueName + "><img " + ((photoSize.Height <= photoSize.Width) ? "width=80" : "height=80") + " src=\"" + fullPathToDoc + "\"/></a></td>" +
              "<td style=\"border-width:1px; border-style:solid; border-color:#E5E5E5; border-collapse:collapse;\" width=100%><font size=4 face=helvetica>" + WebUtility.HtmlEncode(pFlight.LogDocuments[i].Description) + "</font></td>" +
              "</tr>";
          }
          result += "</table>";
          result += "</table>";
        }
      return result;
    }
  }
}
