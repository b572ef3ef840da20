/*
 * Builds HTML fragments for bulk aircraft type actions. The first is a delete confirmation that
 * splits the selected types into those that cannot and can be deleted. The second is an
 * Add/Remove/Keep form for every characteristic in the configured section trees. The third is a
 * summary of the changes a set of choices would make. Display names come from
 * AircraftType.ReadSafe for each key, the form layout from the AircraftCharacteristicConfiguration
 * singleton, and each field's starting state from AircraftType.GetInitialCharacteristicSetting
 * across all selected types.
 */
using Dallatix.Core.DataModels;
using System;
using System.Collections.Generic;
using System.Text;
using Vici.CoolStorage;

namespace Dallatix.Core
{
  public class AircraftTypeActionGenerator
  {
    /// <summary>
    /// Sorts each key into one of two accumulated strings by its flag: false goes to the
    /// cannot-be-deleted list, true to the deletable list, and which strings are non-empty decides
    /// the messages and buttons. For example {5:false, 7:true} gives the blocked list with 5, then
    /// the 'On the other hand' prompt with 7 and the Yes/No buttons; {5:false} alone gives only the
    /// blocked list and a return link.
    /// </summary>
    public static string GetActionDeletePage(Dictionary<int, bool> pAircraftTypeDeleteDictionary)
    {
      string lHtml = String.Empty;
      string lAircraftTypesCanBeDeletedFromAircraftHtml = String.Empty;
      string lAircraftTypesCanBeDeletedFromFlightHtml = String.Empty;

      // With no keys neither list string gets filled, so both blocks below are skipped and this
      // message is the whole page.
      if (pAircraftTypeDeleteDictionary.Count == 0)
      {
        lHtml += "You haven't selected any aircraft types to delete. Please return to the aircraft type list and select the aircraft types you wish to delete by checking the checkbox next to their record and try again.";
        lHtml += "<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft type list&nbsp;</a></p>";
      }
      else
      {
        foreach (int lAircraftTypeKey in pAircraftTypeDeleteDictionary.Keys)
        {
            AircraftType lAircraftType = AircraftType.ReadSafe(lAircraftTypeKey);
          if (!pAircraftTypeDeleteDictionary[lAircraftTypeKey])
          {
            lAircraftTypesCanBeDeletedFromAircraftHtml += "<li>" + lAircraftType.FormattedManufacturerModel;
          }
          else
          {
            lAircraftTypesCanBeDeletedFromFlightHtml += "<li>" + lAircraftType.FormattedManufacturerModel;
          }
        }
      }
      if (String.IsNullOrEmpty(lAircraftTypesCanBeDeletedFromAircraftHtml) == false)
      {
        lHtml += "The following aircraft type records are associated with flights or other records in your logbook and cannot be deleted at this time: ";
        lHtml += "<b><ul>" + lAircraftTypesCanBeDeletedFromAircraftHtml + "</ul></b>";
        // The return link is added here only when nothing is deletable; otherwise the block below
        // writes both the delete and return buttons.
        if (String.IsNullOrEmpty(lAircraftTypesCanBeDeletedFromFlightHtml))
        {
          lHtml += "<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft type list&nbsp;</a></p>";
        }
      }
      if (String.IsNullOrEmpty(lAircraftTypesCanBeDeletedFromFlightHtml) == false)
      {
        // The wording depends on whether a blocked list was already shown above, so the deletable
        // list reads as a contrast to it.
        if (String.IsNullOrEmpty(lAircraftTypesCanBeDeletedFromAircraftHtml) == false)
        {
          lHtml += "On the other hand, the following aircraft type records are not associated with flights or other records in your logbook and can be deleted. However, please use caution as this cannot be undone. Are you sure you want to permanently delete the following aircraft types from your logbook?";
          lHtml += "<b><ul>" + lAircraftTypesCanBeDeletedFromFlightHtml + "</ul></b>";
        }
        else
        {
          lHtml += "You have selected the following aircraft types to delete: ";
          lHtml += "<b><ul>" + lAircraftTypesCanBeDeletedFromFlightHtml + "</ul></b>";
          lHtml += "Are you sure you want to permanently delete these aircraft types from your \"aircraft type\" list? This cannot be undone.";
        }
        // The DELETE link carries no type keys in its query string.
        lHtml += "<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=DELETE\">&nbsp;YES, I AM SURE. Delete the above aircraft type now&nbsp;</a> &nbsp;";
        lHtml += "<a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;No, don't delete. Return to aircraft type list&nbsp;</a></p>";
      }
      return lHtml;
    }

    /// <summary>
    /// Lists the selected types, then builds one table in which each configuration section adds a
    /// header row and the rows from walking that section's tree. Sections and SectionTrees are
    /// paired by the same index i. An empty array yields only the no-selection message.
    /// </summary>
    public static string GetActionManageCharacteristicsPage(int[] pArrayOfSelectedAircraftTypes)
    {
      StringBuilder lSB = new StringBuilder();
      if (pArrayOfSelectedAircraftTypes.Length == 0)
      {
        lSB.Append("You haven't selected any aircraft types. Please return to the aircraft type list and select the aircraft types by checking the checkbox next to their record and try again.");
        lSB.Append("<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft type list&nbsp;</a></p>");
      }
      else
      {
        AircraftCharacteristicConfiguration lAircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;

        lSB.Append("You have selected the following aircraft types: ");
        lSB.Append("<b><ul>");
        foreach (int lAircraftTypeKey in pArrayOfSelectedAircraftTypes)
        {
          AircraftType lAircraftType = AircraftType.ReadSafe(lAircraftTypeKey);
          lSB.AppendFormat("<li>{0}", lAircraftType.FormattedManufacturerModel);
        }
        lSB.AppendFormat("</b></ul>");
        lSB.Append("<br/><p>Please specify the changes to be applied to characteristics of the selected aircraft types: </p><br/>");

        lSB.Append("<table style=\"border-collapse:collapse;\" cellspacing=\"1\" cellpadding=\"1\" border=\"0\">");
        for (int i = 0; i < lAircraftCharacteristicConfiguration.Sections.Length; i++)
        {
          lSB.AppendFormat("<tr bgcolor=\"#002E5F\"><th style=\"height:25px;font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">&nbsp;&nbsp;{0}&nbsp;&nbsp;</th><th style=\"width:90px;height:25px;font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">Add</th><th style=\"width:90px;height:25px;font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">Remove</th><th style=\"width:90px;height:25px;font-family:Segoe UI,Helvetica,Arial;font-size:12px;font-weight:bold;color:#FFFFFF;\">Keep as it is</th></tr>", lAircraftCharacteristicConfiguration.Sections[i]);
          // The stripe flag is reset for each section, so every section's first rendered row is
          // white and rows alternate from there.
          bool lIsOddRow = false;
          // Level 0 is the section root, which the helper does not render; its children start at
          // level 1.
          AppendAircraftCharacteristicTreeNodeHtml(lSB, pArrayOfSelectedAircraftTypes, lAircraftCharacteristicConfiguration.SectionTrees[i], 0, ref lIsOddRow);
        }
        lSB.Append("</table>");

        lSB.Append("<br/><br/><p><a class=\"buttonized\" onClick=\"aircraftTypeAction_continueManageCharacteristics();\"\">&nbsp;Continue&nbsp;</a> &nbsp;");
        lSB.Append("<a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;Return to aircraft type list&nbsp;</a></p>");
      }
      return lSB.ToString();
    }

    /// <summary>
    /// Writes one row per node depth first, so each child appears under its parent. A node is
    /// rendered only at level 1 or deeper and with a non-empty display name, but skipped nodes
    /// still have their children visited. The stripe flag is passed by ref so alternation carries
    /// across siblings and nesting, toggling only when a row is written.
    /// </summary>
    static void AppendAircraftCharacteristicTreeNodeHtml(StringBuilder pStringBuilder, int[] pArrayOfSelectedAircraftTypes, AircraftCharacteristic pNode, int pLevel, ref bool pIsOddRow)
    {
      if (pLevel > 0 && pNode.DisplayName != String.Empty)
      {
        string lInitialValue = AircraftType.GetInitialCharacteristicSetting(pNode.FieldName, pArrayOfSelectedAircraftTypes);
        string lBackgroundColor = pIsOddRow ? "#F6F6F6" : "#FFFFFF";
        // The three radios share the field name as group name, so one choice per field. The label
        // gets three &nbsp; per level, e.g. level 2 gives six. Initial "1" checks Add, "0" checks
        // Remove, "" checks Keep; whenever it is not empty Keep is hidden, so a field starting at
        // Add or Remove cannot be set back to Keep. Any other value leaves all three unchecked
        // with Keep hidden.
        pStringBuilder.AppendFormat("<tr style=\"border: 1px solid #d3d3d3;background-color:{0}\"><td style=\"border: 1px solid #d3d3d3;padding:2px\">{1}</td><td style=\"text-align:center;border: 1px solid #d3d3d3;padding:2px;\"><input type=\"radio\" name=\"{2}\" value=\"1\" onclick=\"aircraftType_manageCharacteristic_AddClicked('{2}');\" {3}></td><td style=\"text-align:center;border: 1px solid #d3d3d3;padding:2px;\"><input type=\"radio\" name=\"{2}\" value=\"0\" {4} onclick=\"aircraftType_manageCharacteristic_RemoveClicked('{2}');\"></td><td style=\"text-align:center;border: 1px solid #d3d3d3;padding:2px;\"><input type=\"radio\" name=\"{2}\" value=\"\" {5} {6}></td></tr>", lBackgroundColor, new string(' ', pLevel).Replace(" ", "&nbsp;&nbsp;&nbsp;") + pNode.DisplayName, pNode.FieldName, lInitialValue == "1" ? "checked" : string.Empty, lInitialValue == "0" ? "checked" : string.Empty, lInitialValue == string.Empty ? "checked" : string.Empty, lInitialValue == string.Empty ? string.Empty : " style=\"visibility:hidden;\"");
        pIsOddRow = !pIsOddRow;
      }

      if (pNode.HasChildren)
      {
        foreach (var lChild in pNode.Children)
        {
          AppendAircraftCharacteristicTreeNodeHtml(pStringBuilder, pArrayOfSelectedAircraftTypes, lChild, pLevel + 1, ref pIsOddRow);
        }
      }
    }

    /// <summary>
    /// Lists the selected types, then only the characteristics whose chosen value differs from
    /// their starting setting; the map is keyed by field name, and display names come from the
    /// configuration singleton. Unlike the form overload, an empty type array is not special-cased.
    /// </summary>
    public static string GetActionManageCharacteristicsPage(int[] pArrayOfSelectedAircraftTypes, Dictionary<string, bool> pCharacteristicSettings)
    {
      StringBuilder lSB = new StringBuilder();

      AircraftCharacteristicConfiguration lAircraftCharacteristicConfiguration = AircraftCharacteristicConfiguration.Instance;

      lSB.Append("For each aircraft type in the list below:");
      lSB.Append("<b><ul>");
      foreach (int lAircraftTypeKey in pArrayOfSelectedAircraftTypes)
      {
          AircraftType lAircraftType = AircraftType.ReadSafe(lAircraftTypeKey);
        lSB.AppendFormat("<li>{0}</li>", lAircraftType.FormattedManufacturerModel);
      }
      lSB.AppendFormat("</ul></b><br/>");

      string lCharacteristicsAddedHtml = string.Empty;
      string lCharacteristicsRemovedHtml = string.Empty;
      int lCharacteristicsAddedHtmlCount = 0;
      int lCharacteristicsRemovedHtmlCount = 0;
      foreach(var lEntry in pCharacteristicSettings)
      {
        // True counts as an addition unless the start is already "1", false as a removal unless it
        // is already "0". For example a field starting at "" and set true is listed as added, one
        // starting at "1" and set true is left out.
        string lInitialValue = AircraftType.GetInitialCharacteristicSetting(lEntry.Key, pArrayOfSelectedAircraftTypes);
        if(lEntry.Value==true && lInitialValue!="1")
        {
          lCharacteristicsAddedHtmlCount++;
          lCharacteristicsAddedHtml += "<li>" + lAircraftCharacteristicConfiguration.GetDisplayNameForFieldName(lEntry.Key) + "</li>";
        }
        else if (lEntry.Value == false && lInitialValue != "0")
        {
          lCharacteristicsRemovedHtmlCount++;
          lCharacteristicsRemovedHtml += "<li>" + lAircraftCharacteristicConfiguration.GetDisplayNameForFieldName(lEntry.Key) + "</li>";
        }
      }
      // The counters only drive the plural: one entry gives 'characteristic', two or more
      // 'characteristics'. With both at zero no list appears, but the prompt and buttons below are
      // still written.
      if(lCharacteristicsAddedHtmlCount>0)
      {
        lSB.AppendFormat("the following characteristic{0} will be <b>added</b>:", lCharacteristicsAddedHtmlCount>1?"s":string.Empty);
        lSB.Append("<b><ul>");
        lSB.Append(lCharacteristicsAddedHtml);
        lSB.AppendFormat("</ul></b><br/>");
      }
      if (lCharacteristicsRemovedHtmlCount > 0)
      {
        lSB.AppendFormat("and the following characteristic{0} will be <b>removed</b>:", lCharacteristicsRemovedHtmlCount > 1 ? "s" : string.Empty);
        lSB.Append("<b><ul>");
        lSB.Append(lCharacteristicsRemovedHtml);
        lSB.AppendFormat("</ul></b><br/>");
      }

      lSB.Append("<p>Would you like to also update the characteristics of aircraft records that belong to this type ?</p>");
      lSB.Append("<p>In most cases, you should probably check the box below, but please be aware of the consequences of doing so:</p>");
      lSB.Append("<ul><li>If you check the box: you will lose any custom changes you may have made to particular aircraft records. You can then recreate these changes by editing the individual aircraft records if you want to restore these.</li>");
      lSB.Append("<li>If you don't check the box: the individual aircraft records will not be updated to match this edited type record. If you wish to apply the changes you just made to the type record to the individual aircraft, visit the 'aircraft' screen and edit the individual aircraft records.</li></ul>");
      // The checkbox has no name and only calls a page script; the MANAGECHARACTERISTIC link
      // carries no checkbox state.
      lSB.Append("<p><label><input type='checkbox' onclick=\"aircraftTypeAction_updateAircraftCharacteristics(this);\" /> &nbsp; Update aircraft characteristics </label></p>");

      lSB.Append("<br/><br/><p><a class=\"buttonized\" href=\"?ACTION=MANAGECHARACTERISTIC\">&nbsp;YES, I AM SURE. Update characteristics now&nbsp;</a> &nbsp;");
      lSB.Append("<a class=\"buttonized\" href=\"?ACTION=RETURNTOLIST\">&nbsp;No, don't update characteristics. Return to aircraft type list&nbsp;</a></p>");

      return lSB.ToString();
    }
  }
}
