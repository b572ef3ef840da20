/*
 * Builds HTML fragments for the confirmation pages of the airport delete and merge actions. Each
 * method reads the selected airports through Airport.ReadSafe and HTML-encodes their long display
 * names into list items. It also adds buttons whose links return to airportActionPage.html with an
 * ACTION query value (RETURNTOLIST, DELETE, CONTINUE or MERGE) for the next step. Merging takes
 * two pages: the one-argument overload lists the choices, and the two-argument overload confirms
 * the merge once a record to keep has been picked.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Resources;
using Dallatix.Core.DataModels;
using Vici.CoolStorage;

namespace Dallatix.Core
{
  public class AirportActionGenerator
  {
    /// <summary>
    /// The dictionary maps airport ids to a flag. False puts the airport in the list that is still
    /// referenced and cannot be deleted, and true puts it in the list offered for deletion. The
    /// page wording depends on which of the two lists ends up non-empty.
    /// </summary>
    public static string GetActionDeletePage(Dictionary<int, bool> pAirportDeleteDictionary)
    {
      string tReturnStr = string.Empty;
      string tAssociatedAirports = string.Empty;
      string tUnassociatedAirports = string.Empty;

      // With nothing selected, both lists stay empty, so only this message and its return button
      // are emitted and the blocks below add nothing.
      if (pAirportDeleteDictionary.Count == 0)
      {
        tReturnStr += "You haven't selected any airport to delete. Please return to the airport list and select the airports you wish to delete by checking the checkbox next to their record and try again."; 
        tReturnStr += "<br/><br/><p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
      }
      else
      {
        foreach (int id in pAirportDeleteDictionary.Keys)
        {
          Airport tAirport = Airport.ReadSafe(id);
          if (!pAirportDeleteDictionary[id])
            tAssociatedAirports += "<li>" + WebUtility.HtmlEncode(tAirport.DisplayNameLong);
          else
            tUnassociatedAirports += "<li>" + WebUtility.HtmlEncode(tAirport.DisplayNameLong);
        }
      }

      if (!string.IsNullOrEmpty(tAssociatedAirports))
      {
        tReturnStr += "The following airport records are associated with flights or other records in your logbook and cannot be deleted at this time: ";
        tReturnStr += "<b><ul>" + tAssociatedAirports + "</ul></b>";
        // The return-only button is added here only when nothing is deletable. Otherwise the
        // confirm block below adds its own return button, so the page never shows two.
        if(string.IsNullOrEmpty(tUnassociatedAirports))
          tReturnStr += "<br/><br/><p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
      }

      if (!string.IsNullOrEmpty(tUnassociatedAirports))
      {
        // When some airports were blocked, the wording contrasts the deletable ones with them;
        // when none were blocked, a plain confirmation is shown.
        if (!string.IsNullOrEmpty(tAssociatedAirports))
        {
          tReturnStr += "On the other hand, the following airport records are not associated with flights or other records in your logbook and can be deleted. However, please use caution as this cannot be undone. Are you sure you want to permanently delete the following airports from your logbook?";
          tReturnStr += "<b><ul>" + tUnassociatedAirports + "</ul></b>";
        }
        else
        {
          tReturnStr += "You have selected the following airport to delete: ";
          tReturnStr += "<b><ul>" + tUnassociatedAirports + "</ul></b>";
          tReturnStr += "Are you sure you want to permanently delete this airport from your \"airports\" list? This cannot be undone. ";
        }
        tReturnStr += "<br/><br/><p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=DELETE\">&nbsp;YES, I AM SURE. Delete the above airport now&nbsp;</a> &nbsp;";
        tReturnStr += "<a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;No, don't delete. Return to airport list&nbsp;</a></p>";
      }

      return tReturnStr;
    }

    /// <summary>
    /// First merge page. Fewer than two ids cannot be merged, so zero and one selection each get
    /// their own message and only a return button.
    /// </summary>
    public static string GetActionMergePage(int[] pArrayOfSelectedAirports)
    { 
      String tReturnStr = string.Empty;

      if (pArrayOfSelectedAirports.Length == 0)
      {
        tReturnStr += "<p>You haven't selected any airports to merge. Please return to the airport list and select the airports you wish to merge by checking the checkbox next to their record and try again. </p>";
        tReturnStr += "<p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
      }
      else if (pArrayOfSelectedAirports.Length == 1)
      {
        tReturnStr += "<p>You have selected only one airport. Please return to the airport list and select the airports you wish to merge by checking the checkbox next to their record and try again. </p>";
        tReturnStr += "<p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
      }
      else
      {
        tReturnStr += "<p>You have selected the following airports to merge:</p><b><ul>";
        foreach (int id in pArrayOfSelectedAirports)
        {
          Airport tAirport = Airport.ReadSafe(id);
          // Every airport gets a radio button in the shared group "merge", so only one can be
          // checked at a time. Clicking it passes the airport id as a string to
          // window.AirportActionViewController.Changed_.
          tReturnStr += "<li><input type=\"radio\" name=\"merge\" onclick=\"window.AirportActionViewController.Changed_('" + id.ToString() + "');\">" + WebUtility.HtmlEncode(tAirport.DisplayNameLong) + "</br>";
        }
        tReturnStr += "</ul></b><p>Please select the airport record to remain. Other airport records will be deleted, and all references to them will be replaced with the selected airport</p>";
        tReturnStr += "<p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=CONTINUE\">&nbsp;Continue&nbsp;</a> &nbsp;";
        tReturnStr += "<a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
      }

      return tReturnStr;
    }

    /// <summary>
    /// Second merge page. pSelectedId names the airport that stays, and every other id in the array
    /// is listed as one to be deleted and have its references replaced.
    /// </summary>
    public static string GetActionMergePage(int[] pArrayOfSelectedAirports, int pSelectedId)
    {
      String tReturnStr = string.Empty;

      if (pArrayOfSelectedAirports.Length == 0)
      {
        tReturnStr += "<p>You haven't selected any airports to merge. Please return to the airport list and select the airports you wish to merge by checking the checkbox next to their record and try again. </p>";
        tReturnStr += "<p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;Return to airport list&nbsp;</a></p>";
      }
      else
      {
        // The kept airport is read first because its name goes into the question above the list.
        Airport lSelectedAirport = Airport.ReadSafe(pSelectedId);

        tReturnStr += "<p>Are you sure you want to permanently delete these airports AND replace all the references to them with <b>" + WebUtility.HtmlEncode(lSelectedAirport.DisplayNameLong) + "</b>? This cannot be undone. </p><b><ul>";
        foreach (int id in pArrayOfSelectedAirports)
        {
          // Skipping the kept id keeps it out of the deletion list. For example, ids {3, 7, 9}
          // with pSelectedId 7 list only 3 and 9. If pSelectedId is not in the array at all, every
          // selected airport is listed.
          if (id != pSelectedId)
          {  
            Airport tAirport = Airport.ReadSafe(id);
            tReturnStr += "<li>" + WebUtility.HtmlEncode(tAirport.DisplayNameLong);
          }
        }
        tReturnStr += "<p><a class=\"buttonized\" href=\"airportActionPage.html?ACTION=MERGE\">&nbsp;YES, I AM SURE. Merge the above airports now&nbsp;</a> &nbsp;";
        tReturnStr += "<a class=\"buttonized\" href=\"airportActionPage.html?ACTION=RETURNTOLIST\">&nbsp;No don't merge. Return to airport list&nbsp;</a></p>";
      }

      return tReturnStr;
    }

  }
}
