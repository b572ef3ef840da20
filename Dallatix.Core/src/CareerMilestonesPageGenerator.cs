/*
 * Builds the HTML for the career milestones page as one string: a header, a filter bar, a table of
 * milestones and a timeline. GetCareerMilestonesPage is the entry point and assembles the parts in
 * a fixed order, and that order matters because the parts pass data through static fields.
 * FiltrateContainerHtml creates the search bag that MilestonesContainerHtml applies.
 * MilestonesContainerHtml stores the filtered list that TimelineContainerHtml turns into timeline
 * JSON through GetTimelineJson and BuildTimelineEventList. In select mode the header and filter
 * bar are skipped, a default search bag is used, and each row gets a Select link instead of
 * status, scan, edit and delete cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vici.CoolStorage;
using Dallatix.Core.Classes.Milestones;
using Dallatix.Core.DataModels;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Utilities;

namespace Dallatix.Core
{
  public class CareerMilestonesPageGenerator
  {
    /// <summary>
    /// Resolved from the TinyIoC container at the start of every GetCareerMilestonesPage call.
    /// </summary>
    private static ApplicationData mApplicationData;

    /// <summary>
    /// Set by each GetCareerMilestonesPage call. It decides which columns the header and the rows
    /// emit, so both must test it the same way to keep the cell counts equal.
    /// </summary>
    private static bool mIsSelectMode;

    /// <summary>
    /// Key/value pairs where the key goes into the VALUE query parameter of a filter link and the
    /// value is the visible label. They are refilled every time FiltrateContainerHtml is read.
    /// </summary>
    private static List<KeyValuePair<string, string>> mCurrentRecentExpiredSelectorVariants;
    private static List<KeyValuePair<string, string>> mAgencySelectorVariants;
    private static List<KeyValuePair<string, string>> mTypeSelectorVariants;

    /// <summary>
    /// Filter state shared between the parts: set by FiltrateContainerHtml, or directly by
    /// GetCareerMilestonesPage in select mode, and then read by MilestonesContainerHtml.
    /// </summary>
    private static SearchTermBag mSearchTermBag;

    /// <summary>
    /// Output of MilestonesContainerHtml that TimelineContainerHtml reads later. It stays null
    /// until the table part has run at least once.
    /// </summary>
    private static List<Milestone> mFilteredMilestoneList;

    /// <summary>
    /// Appended inside the milestones table whenever the filtered list is empty, including when
    /// filters exclude every stored milestone. Its button links to ACTION=NEW like the filter bar's
    /// add button.
    /// </summary>
    private static string NoMilestonesToShowHtml
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        sb.Append("<table class=\"settingsnoticesubbox\" width=\"80%\">");
        sb.Append("<tr>");
        sb.Append("<td><br/><br/>There are no milestones in your list yet.<br/><br/>Please click the button below to add a new milestone.<br><br><center><a href=\"?ACTION=NEW\" style=\"color:#FFFFFF\" class=\"SelectButton\">Add new milestone</a></center><br><br></td>");
        sb.Append("</tr>");
        sb.Append("</table>");
        return sb.ToString();
      }
    }

    private static string HeaderContainerHtml
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        sb.Append("<table width=\"100%\" bgcolor=\"#1F5C99\">");
        sb.Append("<tr>");
        sb.Append("<td>");
        sb.Append("<table bgcolor=\"#1F5C99\">");
        sb.Append("<tr>");
        sb.Append("<td>");
        // The logo image is emitted only when an image path is set; otherwise the cell holds no
        // image and only the title text shows.
        if (RalreviaHelper.Images.MILESTONE_INNER_HEADER_ITEM != string.Empty)
        {
          sb.AppendFormat("<img src=\"{0}\" alt=\"Career Milestones\"/>", RalreviaHelper.Images.MILESTONE_INNER_HEADER_ITEM.ToFileUrl());
        }
        sb.Append("</td>");
        sb.Append("<td valign=\"MIDDLE=\">");
        sb.Append("<div style=\"font-family:Segoe UI,Helvetica,Verdana; font-size:24px;color:#ffffff;padding-left:4px;\">Career Milestones</div>");
        sb.Append("</td>");
        sb.Append("</tr>");
        sb.Append("</table>");
        sb.Append("</td>");
        sb.Append("</tr>");
        sb.Append("</table>");
        return sb.ToString();
      }
    }

    private static string FiltrateContainerHtml
    {
      get
      {
        // Side effect: this getter reloads the selector lists and replaces mSearchTermBag with a
        // new default bag, which MilestonesContainerHtml reads afterwards, so it must be evaluated
        // first.
        mCurrentRecentExpiredSelectorVariants = Milestone.GetCurrentRecentExpiredSearchVariants();
        mAgencySelectorVariants = Milestone.GetAgencySearchVariants(null);
        mTypeSelectorVariants = Milestone.GetTypeSearchVariants(null);

        mSearchTermBag = new SearchTermBag();

        StringBuilder sb = new StringBuilder();
        sb.Append("<table width=\"100%\">");
        sb.Append("<tr>");
        sb.Append("<td>");
        sb.Append("&nbsp;<a class=\"buttonized\" href=\"?ACTION=NEW\">Add new career milestone</a>");
        sb.Append("</td>");
        sb.Append("<td>");
        sb.Append("<span>&nbsp;Order:&nbsp;</span>");
        // Builds one option per sort variant, where Item1 is the value and Item2 the label. The
        // option whose value equals Setting.DSV_W_MILESTONE is marked selected.
        string sortByOptionsHtml =string.Join(Environment.NewLine,
          SearchTermBag.SortByVariants
            .Select(x => string.Format(
              "<option value=\"{0}\" {1}>by {2}</option>",
              x.Item1,
              x.Item1 == Setting.DSV_W_MILESTONE ? "selected" : "",
              x.Item2))
            .ToArray()
          );
        sb.Append("<select class='select-order'>" + sortByOptionsHtml + "</select>");
        sb.Append("</td>");
        sb.Append("<td align=\"right\">");
        sb.Append("<table cellpadding=\"0\" cellspacing=\"0\" border=\"0\">");
        sb.Append("<tr>");
        sb.Append("<td style=\"background-color:#007499;padding:10px 6px;border-radius:4px;\">");
        // Each filter button links back with its own ACTION and VALUE. The button matching the
        // bag's current value gets the lighter colour #33add6, all others #000033.
        foreach (KeyValuePair<string, string> currentRecentExpiredSelectorVariant in mCurrentRecentExpiredSelectorVariants)
        {
          string backgroundColor = mSearchTermBag.CurrentRecentExpired == currentRecentExpiredSelectorVariant.Key ? "#33add6" : "#000033";
          sb.AppendFormat("<a class=\"buttonized\" href=\"?ACTION=CHANGECURENTRECENTEXPIRED&VALUE={0}\" style=\"background-color:{1}\">&nbsp;{2}&nbsp;</a>&nbsp;", currentRecentExpiredSelectorVariant.Key, backgroundColor, currentRecentExpiredSelectorVariant.Value);
        }
        sb.Append("</td>");
        sb.Append("<td>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td>");
        sb.Append("<td style=\"background-color:#007499;padding:10px 6px;border-radius:4px;margin-right:5px;\">");
        foreach (KeyValuePair<string, string> agencySelectorVariant in mAgencySelectorVariants)
        {
          string backgroundColor = mSearchTermBag.Agency == agencySelectorVariant.Key ? "#33add6" : "#000033";
          // Agency keys and labels come from stored data, so both are HTML-encoded before they go
          // into the href and the link text.
          sb.AppendFormat("<a class=\"buttonized\" href=\"?ACTION=CHANGEAGENCY&VALUE={0}\" style=\"background-color:{1}\">&nbsp;{2}&nbsp;</a>&nbsp;", WebUtility.HtmlEncode(agencySelectorVariant.Key), backgroundColor, WebUtility.HtmlEncode(agencySelectorVariant.Value));
        }
        sb.Append("</td>");
        sb.Append("<td>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td>");
        sb.Append("<td style=\"background-color:#007499;padding:10px 6px;border-radius:4px;margin-right:5px;\">");
        foreach (KeyValuePair<string, string> typeSelectorVariant in mTypeSelectorVariants)
        {
          string backgroundColor = mSearchTermBag.Type == typeSelectorVariant.Key ? "#33add6" : "#000033";
          sb.AppendFormat("<a class=\"buttonized\" href=\"?ACTION=CHANGETYPE&VALUE={0}\" style=\"background-color:{1}\">&nbsp;{2}&nbsp;</a>&nbsp;", WebUtility.HtmlEncode(typeSelectorVariant.Key), backgroundColor, WebUtility.HtmlEncode(typeSelectorVariant.Value));
        }
        sb.Append("</tr>");
        sb.Append("</table>");
        sb.Append("</td>");
        sb.Append("</tr>");
        sb.Append("</table>");
        return sb.ToString();
      }
    }
    private static string MilestonesContainerHtml
    {
      get
      {
        StringBuilder sb = new StringBuilder();

        sb.Append("<div style=\"" +
          "text-align:center;" +
          "padding:10px;" +
          "margin-top:10px;" +
          "margin-bottom:10px;\">");
        sb.Append("<center>");
        sb.Append("<table cellspacing=\"1\" cellpadding=\"5\" class=\"table_list_style\" border=\"1\" bordercolor=\"#FFFFFF\">");

        sb.Append("<tr style=\"background-color:#FFFFFF; font-family:Segoe UI, Helvetica, Arial;font-size:13px;font-weight:bold;\">");
        // Select mode adds a leading blank column for the Select link and drops the four trailing
        // columns, matching the cells emitted per row below.
        if (mIsSelectMode)
        {
          sb.Append                      ("<th class=\"list_header\"></th>");
        }
        sb.Append                          ("<th class=\"list_header\" style=\"line-height:25px;color:#FFFFFF;width:100px;\">Agency</th>");
        sb.Append                          ("<th class=\"list_header\" style=\"line-height:25px;padding:2px;color:#FFFFFF;width:180px;\">Type</th>");
        sb.Append                          ("<th class=\"list_header\" style=\"line-height:25px;padding:2px;color:#FFFFFF;width:300px;\">Description</th>");
        sb.Append                          ("<th class=\"list_header\" style=\"line-height:25px;padding:2px;color:#FFFFFF;width:180px;\">Date</th>");
 
        if (!mIsSelectMode)
        {          
          sb.Append                          ("<th class=\"list_header\" style=\"line-height:25px;padding:2px;color:#FFFFFF;max-width:254px;min-width:254px;\">Expiration Date</th>");
          sb.Append                          ("<th class=\"list_header\" style=\"line-height:25px;padding:2px;color:#FFFFFF;width:90px;\">Scans</th>");
          sb.Append                          ("<th class=\"list_header\" style=\"line-height:25px;padding:2px;color:#FFFFFF;width:30px;\"></th>");
          sb.Append                          ("<th class=\"list_header\" style=\"line-height:25px;padding:2px;color:#FFFFFF;width:30px;\"></th>");
        }
        sb.Append                        ("</tr>");

        // Orders by flight date, falling back to the milestone's own date when there is no flight.
        // The trailing minus asks CoolStorage for descending order, so the newest milestones come
        // first.
        CSList<Milestone> milestoneListAll = CSObject<Milestone, int>.OrderedList("$IFNULL(AssociatedFlight.FLIGHTDATE, AssociatedDate)-");

        // Reads the search bag built in FiltrateContainerHtml, or in select mode, where that
        // property is never evaluated, the default bag set by GetCareerMilestonesPage.
        mFilteredMilestoneList = mSearchTermBag.Apply(milestoneListAll.ToList());

        // The scans query is only built when there are IDs, because an empty list would leave an
        // empty IN () clause.
        if (mFilteredMilestoneList.Any())   // there is non-zero number of records
        {
          // For example, filtered IDs 3, 7 and 9 give "3,7,9".
          string milestoneIDListAsString = string.Join(",", mFilteredMilestoneList.Select(x => x.ID));
          // A single query fetches every filtered milestone that has at least one scan; GROUP BY
          // returns each such ID once. Rows then check membership in this list instead of querying
          // one by one.
          List<int> milestoneIDListWithScans = CSDatabase.RunQuery("SELECT MILESTONEID FROM MILESTONESCANS WHERE MILESTONEID IN (" + milestoneIDListAsString + ") GROUP BY MILESTONEID ORDER BY MILESTONEID").Select(record => Convert.ToInt32(record["MILESTONEID"])).ToList();

          for (int index = 0; index < mFilteredMilestoneList.Count; index++)
          {
            Milestone _milestone = mFilteredMilestoneList[index];

            // Rows alternate colours: index 0 gets #EBFBFF, index 1 gets #E6F5FF, and so on.
            // onmouseout restores each row's own colour after the hover highlight.
            string bgcolor = index % 2 == 0 ? "#EBFBFF" : "#E6F5FF";
            sb.AppendFormat("<tr onmouseover=\"$(this).css('background','#80E6FF');\" onmouseout=\"$(this).css('background','{0}');\" bgcolor=\"{0}\" style=\"font-family:Segoe UI, Helvetica, Arial;\">", bgcolor);
            if (mIsSelectMode)
            {
              sb.AppendFormat("<td align=\"center\">{0}</td>", HtmlGenerator.GetRolloverImage(string.Format("careerMilestonesPage.html?ACTION=SELECTED&MILESTONEID={0}", _milestone.ID), RalreviaHelper.Images.BUTTON_SELECT_24_ROLLED.ToFileUrl(), RalreviaHelper.Images.BUTTON_SELECT_24_NORMAL.ToFileUrl(), "Select"));
            }
            // ForName is given an empty fallback, so an empty path means no logo is known and the
            // encoded agency name is shown instead.
            string imagePath = RalreviaHelper.AirlineCompanyLogos.ForName(_milestone.Agency, "");
            if (imagePath != string.Empty)
            {
              sb.AppendFormat("<td style=\"padding:3px;\"><img height=\"24px\" src=\"{0}\"></td>", imagePath.ToFileUrl());
            }
            else
            {
              sb.AppendFormat("<td>{0}</td>", WebUtility.HtmlEncode(_milestone.Agency));
            }
            sb.AppendFormat("<td style=\"padding:4px;\" >{0}</td>", WebUtility.HtmlEncode(_milestone.TypeName));
            sb.AppendFormat("<td style=\"padding:4px;\" >{0}</td>", WebUtility.HtmlEncode(_milestone.Description));
            // Flight date takes precedence over the milestone's own date, the same precedence used
            // in the sort and in the timeline. With neither date set, the cell is left empty.
            string dateDisplay = string.Empty;
            if (_milestone.AssociatedFlight != null && _milestone.AssociatedFlight.FLIGHTDATE.HasValue)
            {
              dateDisplay = _milestone.AssociatedFlight.FLIGHTDATE.FormatDateForDisplay();
            }
            else if (_milestone.AssociatedDate.HasValue)
            {
              dateDisplay = _milestone.AssociatedDate.FormatDateForDisplay();
            }
            sb.AppendFormat("<td style=\"padding:3px;\" align=\"center\">{0}</td>", dateDisplay);
            if (!mIsSelectMode)
            {
              string statusSmallestHtml = GetStatusSmallestHtml(_milestone);
              sb.AppendFormat("<td style=\"padding:4px;\" align=\"center\">{0}</td>", statusSmallestHtml);
              // The Scans link appears only for milestones returned by the scans query above.
              string scansAction = milestoneIDListWithScans.Contains(_milestone.ID) ? string.Format("<a href=\"?ACTION=SHOWSCANS&MILESTONEID={0}\">Scans</a>", _milestone.ID) : string.Empty;
              sb.AppendFormat("<td style=\"padding:4px;\" align=\"center\">{0}</td>", scansAction);
              string editAction = HtmlGenerator.GetRolloverImage("?ACTION=EDIT&MILESTONEID=" + _milestone.ID.ToString(), RalreviaHelper.Images.LOG_EDIT_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_EDIT_NORMAL.ToFileUrl(), "Edit");
              sb.AppendFormat("<td style=\"padding:4px;\">{0}</td>", editAction);
              string deleteAction = HtmlGenerator.GetRolloverImage("?ACTION=DELETE&MILESTONEID=" + _milestone.ID.ToString(), RalreviaHelper.Images.LOG_DELETE_ROLLED.ToFileUrl(), RalreviaHelper.Images.LOG_DELETE_NORMAL.ToFileUrl(), "Delete");
              sb.AppendFormat("<td style=\"padding:4px;\">{0}</td>", deleteAction);
            }
            sb.Append("</tr>");
          }
        }
        else
        {
          sb.Append(NoMilestonesToShowHtml);
        }
        sb.Append("</table>");
        sb.Append("</center>");
        sb.Append("</div>");
        return sb.ToString();
      }
    }
    private static string TimelineContainerHtml
    {
      get
      {
        // Must run after MilestonesContainerHtml, because it serialises mFilteredMilestoneList.
        // The variable script comes before the initializer call, so the JSON is defined by the
        // time that call runs.
        StringBuilder sb = new StringBuilder();
        sb.Append("<br/>");
        sb.Append("<div class=\"timelineContainer\" style=\"display:;\">");
        sb.Append("</div>");
        sb.AppendFormat("<script>var milestoneList_timelineJson = {0};</script>", GetTimelineJson(mFilteredMilestoneList));
        sb.Append("<script>milestoneList_timeline_initialize();</script>");
        return sb.ToString();
      }
    }
    
    /// <summary>
    /// Resets the shared static state for this render and then appends the parts in dependency
    /// order. Any new part that reads mSearchTermBag or mFilteredMilestoneList has to be placed
    /// after the part that sets it.
    /// </summary>
    public static string GetCareerMilestonesPage(bool pIsSelectMode)
    {
      mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();

      mIsSelectMode = pIsSelectMode;

      StringBuilder sb = new StringBuilder();
      sb.Append("<table width=\"100%\" border=\"0\" cellspacing=\"5\" cellpadding=\"5\">");

      // container for header
      if (!mIsSelectMode)
      {
        sb.Append("<tr>");
        sb.Append("<td>");
        sb.Append(HeaderContainerHtml);
        sb.Append("</td>");
        sb.Append("</tr>");
      }

      if (!mIsSelectMode)
      {
        // container for filtrate
        sb.Append("<tr bgcolor=\"#e0f0ff\">");
        sb.Append("<td style=\"height:40px;\">");
        sb.Append(FiltrateContainerHtml);
        sb.Append("</td>");
        sb.Append("</tr>");
      }
      else
      {
        // With the filter bar skipped, this supplies the default bag that MilestonesContainerHtml
        // needs, so select mode lists milestones under default filters.
        mSearchTermBag = new SearchTermBag();
      }

      // container for table milestones
      sb.Append("<tr>");
      sb.Append("<td>");
      sb.Append(MilestonesContainerHtml);
      sb.Append("</td>");
      sb.Append("</tr>");

      // container for timeline
      sb.Append("<tr>");
      sb.Append("<td>");
      sb.Append(TimelineContainerHtml);
      sb.Append("</td>");
      sb.Append("</tr>");

      sb.Append("</table>");

      return sb.ToString();
    }

    /// <summary>
    /// Returns an empty string when the milestone has no expiry date. Otherwise the expiry date is
    /// compared with today using strict less-than: a date before today is Expired, a date from
    /// today up to 29 days ahead is CurrentExpiresSoon, and a date exactly 30 or more days ahead is
    /// Current. For example, an expiry 10 days out gives CurrentExpiresSoon, while one expiring
    /// today is still CurrentExpiresSoon rather than Expired.
    /// </summary>
    public static string GetStatusSmallestHtml(Milestone pMilestone)
    {
      string statusSmallestHtml = string.Empty;
      if (pMilestone.ExpiresDate.HasValue)
      {
        DateTime today = DataManager.TodayAsUnspecifiedKind();
        DataModels.Analysis.AnalysisVariant.StatusVariant statusVariant = DataModels.Analysis.AnalysisVariant.StatusVariant.Unknown;
        DateTime expiresDate = pMilestone.ExpiresDate.Value;
        if (expiresDate < today)
        {
          statusVariant = DataModels.Analysis.AnalysisVariant.StatusVariant.Expired;
        }
        else if (expiresDate < today.AddDays(30))
        {
          statusVariant = DataModels.Analysis.AnalysisVariant.StatusVariant.CurrentExpiresSoon;
        }
        else
        {
          statusVariant = DataModels.Analysis.AnalysisVariant.StatusVariant.Current;
        }
        statusSmallestHtml = DataModels.Analysis.AnalysisItem.GetSmallestHtml(false, today, statusVariant, expiresDate);
      }
      return statusSmallestHtml;
    }

    /// <summary>
    /// Returns "[]" for a null list, and also for a list that is empty after filtering. Otherwise
    /// it returns an array of {"caption":..., "events":[...]} objects, one per agency.
    /// </summary>
    private static string GetTimelineJson(List<Milestone> pMilestoneList)
    {
      string json = "[]";
      if (pMilestoneList != null)
      {
        // Keeps only milestones that have a date and whose expiry, if set, is not before that
        // date. Groups are keyed on the normalised agency name, but each caption uses the raw
        // agency of the group's first member. Members are sorted by date and groups are ordered by
        // caption. For example, agencies "X Air" and "x air" that normalise alike form one group
        // captioned with whichever spelling appears first.
        List<KeyValuePair<string, List<Timeline.TimelineEvent>>> itemCaptionsMilestoneCaptions = pMilestoneList
          .Select(x => new { Date = x.AssociatedFlight?.FLIGHTDATE ?? x.AssociatedDate, ExpiresDate = x.ExpiresDate, Milestone = x })
          .Where(x => x.Date != null && (x.ExpiresDate == null || x.ExpiresDate.Value >= x.Date.Value))
          .GroupBy(x => Milestone.NormalizeName(x.Milestone.Agency), (x, y) => new KeyValuePair<string, List<Milestone>>(y.First().Milestone.Agency, y.OrderBy(z => z.Date).Select(z => z.Milestone).ToList()))
          .OrderBy(x => x.Key)
          .Select(x => new KeyValuePair<string, List<Timeline.TimelineEvent>>(x.Key, BuildTimelineEventList(x.Value)))
          .ToList();
        // Writes a comma before every group but the first, so the array never has a leading or
        // trailing comma.
        bool first = true;
        StringBuilder sb = new StringBuilder();
        sb.Append("[");
        foreach (KeyValuePair<string, List<Timeline.TimelineEvent>> itemCaptionsMilestoneCaption in itemCaptionsMilestoneCaptions)
        {
          if (first)
          {
            first = false;
          }
          else
          {
            sb.Append(",");
          }
          var milestoneCaption = itemCaptionsMilestoneCaption.Value;
          string milestoneCaptionJson = "[" + string.Join(",", milestoneCaption.Select(x => x.ToJson()).ToList()) + "]";
          sb.Append("{");
          // The caption comes from stored agency text and is escaped so quotes or backslashes
          // cannot break the JSON string.
          sb.AppendFormat("\"caption\":\"{0}\",", itemCaptionsMilestoneCaption.Key.JsonEscapeString());
          sb.AppendFormat("\"events\":{0}", milestoneCaptionJson);
          sb.Append("}");
        }
        sb.Append("]");
        json = sb.ToString();
      }
      return json;
    }

    /// <summary>
    /// Turns one agency's milestones into timeline events. Each milestone gets a range event from
    /// its date to its expiry when it has an expiry, and a point event otherwise. The event ID is
    /// "MILESTONE_" plus the milestone ID, e.g. ID 42 gives "MILESTONE_42".
    /// </summary>
    private static List<Timeline.TimelineEvent> BuildTimelineEventList(List<Milestone> pMilestoneList)
    {
      var timelineEventList = new List<Timeline.TimelineEvent>();
      DateTime today = DataManager.TodayAsUnspecifiedKind();
      if (pMilestoneList != null)
      {
        foreach (Milestone milestone in pMilestoneList)
        {
          // .Value assumes a date exists. GetTimelineJson guarantees this by filtering out
          // dateless milestones, and calling this method with such a milestone would throw
          // InvalidOperationException.
          DateTime date = (milestone.AssociatedFlight?.FLIGHTDATE ?? milestone.AssociatedDate).Value;
          DateTime? expiresDate = milestone.ExpiresDate;
          StringBuilder sb = new StringBuilder();
          if (expiresDate != null)
          {
            // The tooltip body shows the date range, or just the single date, in dd MMM yyyy form,
            // followed by the description when it is not empty. Every piece is HTML-encoded.
            sb.AppendFormat("<p>{0} - {1}</p>", WebUtility.HtmlEncode(date.ToString("dd MMM yyyy")), WebUtility.HtmlEncode(expiresDate.Value.ToString("dd MMM yyyy")));
          }
          else
          {
            sb.AppendFormat("<p>{0}</p>", WebUtility.HtmlEncode(date.ToString("dd MMM yyyy")));
          }
          if (milestone.Description != string.Empty)
          {
            sb.AppendFormat("<p>{0}</p>", WebUtility.HtmlEncode(milestone.Description));
          }

          string itemCaption = milestone.Agency;
          string milestoneCaption = milestone.TypeName;
          // A milestone with an empty type name is labelled "Event" on the timeline.
          if (milestoneCaption == string.Empty)
          {
            milestoneCaption = "Event";
          }
          string imagePath = RalreviaHelper.AirlineCompanyLogos.ForName(itemCaption, "");
          // Milestones whose expiry has already passed are drawn in a translucent version of the
          // same blue, so expired ranges look faded next to current ones.
          string colorValue = expiresDate != null && expiresDate.Value < today ? "rgba(0, 0, 102, 0.6)" : "#000066";

          if (expiresDate != null)
          {
            timelineEventList.Add(new Timeline.TimelineRangeEvent(String.Format("MILESTONE_{0}", milestone.ID), "MILESTONE", milestone.ID, date, expiresDate.Value, milestoneCaption, sb.ToString(), imagePath, colorValue));
          }
          else
          {
            timelineEventList.Add(new Timeline.TimelinePointEvent(String.Format("MILESTONE_{0}", milestone.ID), "MILESTONE", milestone.ID, date, milestoneCaption, sb.ToString(), imagePath, colorValue));
          }
        }
      }
      return timelineEventList;
    }
  }
}
