/*
 * Builds the HTML section for the calendar page and the JSON event feed that fills it.
 * GetCalendarSectionHtml first saves the requested date and mode into static fields. It then calls
 * CalendarModeConfigureVariant, which cleans up the mode and, from settings and the configured log
 * fields, derives the event selection buttons, the colour, text colour and icon maps, the selected
 * events and the first day of the week. It writes these out as script variables, followed by the
 * header, the options bar, the calendar container, an optional notice about the active filter, and
 * an initialize call. GetResultJson stands on its own: it fetches timeline events for a date range
 * through the active logbook filter and serializes them into a JSON array.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using Dallatix.Core.Utilities;
using Dallatix.Core.DataModels;
using Dallatix.Core.DataModels.Auxiliary;
using Dallatix.Core.LogFilter;
using Dallatix.Core.Ralrevia;
using Dallatix.Core.Timeline;
using Vici.CoolStorage;

namespace Dallatix.Core
{
    /// <summary>
    /// All state lives in protected static fields, so every call to GetCalendarSectionHtml, from
    /// any caller, overwrites the same values.
    /// </summary>
    public class CalendarViewGenerator
    {
        #region CALENDAR MODE

        /// <summary>
        /// CalendarModeConfigureVariant normalizes this to one of day, week, month or year; any
        /// other value becomes month.
        /// </summary>
        protected static string mCalendarModeMode = string.Empty;
        /// <summary>
        /// Starts as today but is replaced on every call to GetCalendarSectionHtml.
        /// </summary>
        protected static DateTime mCalendarModeDate = DataManager.TodayAsUnspecifiedKind();

        /// <summary>
        /// These six fields are outputs of CalendarModeConfigureVariant and stay empty strings
        /// until it has run.
        /// </summary>
        protected static string mCalendarEventSelectionButtonsHtml = string.Empty;
        protected static string mCalendarEventColorsJson = string.Empty;
        protected static string mCalendarEventTextColorsJson = string.Empty;
        protected static string mCalendarEventIconsJson = string.Empty;
        protected static string mCalendarSelectedEventsJson = string.Empty;
        protected static string mCalendarWeekStartsOn = string.Empty;

        public static string GetCalendarSectionHtml(
            DateTime pCalendarModeDate,
            string pCalendarModeMode
            )
        {
            // The parameters must be stored before CalendarModeConfigureVariant runs, because that
            // method reads and may rewrite mCalendarModeMode.
            mCalendarModeDate = pCalendarModeDate;
            mCalendarModeMode = pCalendarModeMode;

            StringBuilder builder = new StringBuilder();

            // Must come before the script lines below, which read the fields it fills. Without it
            // the JSON fields would be empty, producing script such as "var x = ;".
            CalendarModeConfigureVariant();

            // Store a number of variables
            builder.AppendFormat("<script>var flights_calendarMode_mode = \"{0}\";</script>", StringsHelper.JsonEscapeString(mCalendarModeMode));
            // JavaScript Date months are zero-based, so one is subtracted from the month. For
            // example, March (Month 3) is emitted as 2.
            builder.AppendFormat("<script>var flights_calendarMode_date = new Date({0}, {1}, {2});</script>", mCalendarModeDate.Year, mCalendarModeDate.Month - 1, mCalendarModeDate.Day);
            // The colour, text colour and icon maps and the selected list are inserted unescaped
            // because they are already built as JSON object or array literals.
            builder.AppendFormat("<script>var flights_calendarMode_eventColors = {0};</script>", mCalendarEventColorsJson);
            builder.AppendFormat("<script>var flights_calendarMode_eventTextColors = {0};</script>", mCalendarEventTextColorsJson);
            builder.AppendFormat("<script>var flights_calendarMode_eventIcons = {0};</script>", mCalendarEventIconsJson);
            builder.AppendFormat("<script>var flights_calendarMode_selectedEvents = {0};</script>", mCalendarSelectedEventsJson);
            // Runs in the browser when the page loads. It relies on
            // flights_calendarMode_selectedEvents having been declared by the preceding script
            // line.
            builder.Append("<script>var flights_calendarMode_includeEventByEventType = flights_calendarMode_calculate_includeEventByEventType(flights_calendarMode_selectedEvents);</script>");
            // Unlike the JSON literals above, the week start is emitted as a quoted string, so it
            // is escaped.
            builder.AppendFormat("<script>var flights_calendarMode_weekStartsOn = \"{0}\";</script>", StringsHelper.JsonEscapeString(mCalendarWeekStartsOn));

            builder.Append("<table width=\"100%\" bgcolor=\"#1F5C99\">");
            builder.Append("<tr>");
            builder.Append("<td>");
            builder.Append("<table bgcolor=\"#1F5C99\">");
            builder.Append("<tr>");
            builder.Append("<td>");

            // The header icon is written only when an image path is configured. Otherwise the cell
            // stays empty and only the caption shows.
            if (RalreviaHelper.Images.CALENDAR_INNER_HEADER_ITEM != String.Empty)
            {
                builder.AppendFormat("<img src=\"{0}\" alt=\"Calendar\">", RalreviaHelper.Images.CALENDAR_INNER_HEADER_ITEM.ToFileUrl());
            }

            builder.Append("</td>");
            builder.Append("<td valign=\"MIDDLE\">");
            builder.Append("<div style=\"font-family:Segoe UI,Helvetica,Verdana; font-size:24px;color:#ffffff;padding-left:4px;\">Calendar</div>");
            builder.Append("</td>");
            builder.Append("</tr>");
            builder.Append("</table>");
            builder.Append("</td>");
            builder.Append("</tr>");
            builder.Append("</table>");

            builder.Append("<table cellspacing=\"0\" cellpadding=\"4\" border=\"0\" style=\"width:100%;padding: 5px;background-color:#e0f0ff;margin-top:0px;margin-bottom:0px;\" class=\"calendarOptionsContainer\">");
            builder.Append("<tr>");
            builder.Append("<td align=\"right\">");

            builder.Append("<table cellspacing=\"0\" cellpadding=\"1\" border=\"0\">");
            builder.Append("<tr>");

            builder.Append("<td style=\"background-color:#007499;padding:4px 6px;border:1px solid #007499;border-radius:4px 0 0 4px;\">");
            builder.Append("<span style=\"color:#fff;font-weight:bold;\">Show:&nbsp;</span>");
            builder.Append("</td>");
            builder.Append("<td style=\"background-color:#ffffff;padding:4px 6px;border:1px solid #007499;border-radius:0 4px 4px 0;\">");
            // The selection buttons are inserted raw. CalendarModeConfigureVariant builds them
            // from fixed variant keys and labels.
            builder.Append(mCalendarEventSelectionButtonsHtml);
            builder.Append("</td>");
            builder.Append("<td>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</td>");
            builder.Append("<td>");
            builder.Append("<a href=\"?ACTION=CURRENCY_SHOW\" class=\"SelectButton\" style=\"margin-bottom:0;\">Currency Tracking</a>");
            builder.Append("</td>");

            builder.Append("</tr>");
            builder.Append("</table>");

            builder.Append("</td>");
            builder.Append("</tr>");
            builder.Append("</table>");

            // The calendar widget binds to these class names and tab names. The right offsets
            // space the four view tabs 64px apart, from year at 12px up to day at 204px.
            builder.Append("<div class=\"dhx_cal_container\" style='width:100%; height:400px;'>");
            builder.Append("<div class=\"dhx_cal_navline\">");
            builder.Append("<div class=\"dhx_cal_prev_button\">&nbsp;</div>");
            builder.Append("<div class=\"dhx_cal_next_button\">&nbsp;</div>");
            builder.Append("<div class=\"dhx_cal_today_button\"></div>");
            builder.Append("<div class=\"dhx_cal_date\"></div>");
            builder.Append("<div class=\"dhx_cal_tab\" name=\"day_tab\" style=\"right:204px;\"></div>");
            builder.Append("<div class=\"dhx_cal_tab\" name=\"week_tab\" style=\"right:140px;\"></div>");
            builder.Append("<div class=\"dhx_cal_tab\" name=\"month_tab\" style=\"right:76px;\"></div>");
            builder.Append("<div class=\"dhx_cal_tab\" name=\"year_tab\" style=\"right:12px;\"></div>");
            builder.Append("</div>");
            builder.Append("<div class=\"dhx_cal_header\"></div>");
            builder.Append("<div class=\"dhx_cal_data\"></div>");
            builder.Append("</div>");

            // The filter notice and its turn-off link appear only while the logbook filter has a
            // description, which is when a filter is in effect.
            if (LogbookFilter.Instance.FilterHtmlDescription != String.Empty)
            {
                builder.Append("<br/><br/><div style=\"width:100%;background-color:#336699\">");
                builder.Append("<div style=\"color:#ffffff;padding:16px;position:relative;\">");
                builder.Append("<a href=\"?ACTION=TURNOFFFILTER\" class=\"buttonized\" style=\"position:absolute;top:16px;right:16px;\" title=\"Turn off the filter\">Turn Off Filter</a>");
                builder.Append("<p><span style=\"color:#aaffaa;\">The logbook filter is currently active.</span> Only the records that meet the following criteria are shown / considered:</p><br/>");
                builder.Append(LogbookFilter.Instance.FilterHtmlDescription);
                builder.Append("</div></div>");
            }

            // Emitted last so that the script variables and the container divs above already exist
            // when initialization runs.
            builder.Append("<script>flights_calendarMode_initialize();</script>");

            return builder.ToString();
        }

        /// <summary>
        /// Normalizes the mode and fills the static button, map, selection and week-start fields
        /// that GetCalendarSectionHtml emits. Each call rebuilds all of them from current settings
        /// and log field configuration.
        /// </summary>
        private static void CalendarModeConfigureVariant()
        {
            // Given a variant (day, week, month, year), configure field values and such.
            if (mCalendarModeMode != "day" && mCalendarModeMode != "week" && mCalendarModeMode != "month" && mCalendarModeMode != "year") { mCalendarModeMode = "month"; }

            // {0} is the variant key read by the page script through data-selection-variant, and
            // {1} is the visible label. The colour indicator starts white. Single quotes keep the
            // template free of escaped double quotes.
            string tTplItem = "<a href='javascript:void(0)' class='buttonized buttonEventSelection' data-selection-variant='{0}'><span style='display:inline-block;width:12px;height:12px;line-height:12px;margin-right:6px;background-color:#ffffff;' class='colorIndicator'>&nbsp;</span>{1}</a>";
            // Each template yields one "key":"value" pair for a JSON object. The values are
            // inserted without escaping.
            string tTplJson1 = "\"{0}\":\"{1}\"";
            string tTplJson2 = "\"{0}\":\"{1}\"";
            StringBuilder tCalendarEventSelectionButtons = new StringBuilder();
            List<string> tEventColorsJson = new List<string>();
            List<string> tEventTextColorsJson = new List<string>();
            List<string> tEventIconsJson = new List<string>();
            // Parses the comma-separated setting and keeps only known event types. For example, "
            // duty, medical ,foo" becomes "DUTY, MEDICAL ,FOO", is split and trimmed, and filters
            // to DUTY and MEDICAL. An empty setting splits to a single empty string, which the
            // filter removes.
            string[] tSelectedEvents = Setting.GetSettingValue("CALENDAR_SELECTEDEVENTS", "").Trim().ToUpperInvariant().Split(',').Select(x => x.Trim()).Where(x => Timeline.TimelineHelper.EVENT_TYPES.Contains(x)).ToArray();
            // When the setting yields no known type, every event type counts as selected.
            if (tSelectedEvents.Length == 0) { tSelectedEvents = TimelineHelper.EVENT_TYPES; }
            List<string> tHtmlGeneratedSelection = new List<string>();

            // Used only to decide whether duty events can be offered.
            List<LogFieldConfiguration> tLogFieldConfigurations = Flight.GetLogFields();

            // Buttons and map entries follow the order of EVENT_TYPES. A type without a case below
            // produces no button, no map entry and cannot be selected.
            foreach (string tEventType in TimelineHelper.EVENT_TYPES)
            {
                switch (tEventType)
                {
                    case "FLIGHT_LOGGED":
                        tHtmlGeneratedSelection.Add(tEventType);
                        tCalendarEventSelectionButtons.AppendFormat(tTplItem, "FLIGHT_LOGGED", "Logged Flights");
                        tCalendarEventSelectionButtons.AppendLine();
                        tEventColorsJson.Add(string.Format(tTplJson1, "FLIGHT_LOGGED", TimelineHelper.GetColorForEvent("FLIGHT_LOGGED")));
                        tEventTextColorsJson.Add(string.Format(tTplJson1, "FLIGHT_LOGGED", TimelineHelper.GetTextColorForEvent("FLIGHT_LOGGED")));
                        tEventIconsJson.Add(string.Format(tTplJson2, "FLIGHT_LOGGED", TimelineHelper.GetIconForEvent("FLIGHT_LOGGED")));
                        break;
                    case "FLIGHT_SCHEDULED":
                        tHtmlGeneratedSelection.Add(tEventType);
                        tCalendarEventSelectionButtons.AppendFormat(tTplItem, "FLIGHT_SCHEDULED", "Scheduled Flights");
                        tCalendarEventSelectionButtons.AppendLine();
                        tEventColorsJson.Add(string.Format(tTplJson1, "FLIGHT_SCHEDULED", TimelineHelper.GetColorForEvent("FLIGHT_SCHEDULED")));
                        tEventTextColorsJson.Add(string.Format(tTplJson1, "FLIGHT_SCHEDULED", TimelineHelper.GetTextColorForEvent("FLIGHT_SCHEDULED")));
                        tEventIconsJson.Add(string.Format(tTplJson2, "FLIGHT_SCHEDULED", TimelineHelper.GetIconForEvent("FLIGHT_SCHEDULED")));
                        break;
                    case "DUTY":
                        // Duty appears only when both DUTYTIMESTART and DUTYTIMEFINISH are
                        // configured log fields. Otherwise it gets no button and no map entries,
                        // and it is removed from the selection at the intersect below.
                        if (tLogFieldConfigurations.Any(x => x.FieldName == "DUTYTIMESTART"))
                        {
                            if (tLogFieldConfigurations.Any(x => x.FieldName == "DUTYTIMEFINISH"))
                            {
                                tHtmlGeneratedSelection.Add(tEventType);
                                tCalendarEventSelectionButtons.AppendFormat(tTplItem, "DUTY", "Duty");
                                tCalendarEventSelectionButtons.AppendLine();
                                tEventColorsJson.Add(string.Format(tTplJson1, "DUTY", TimelineHelper.GetColorForEvent("DUTY")));
                                tEventTextColorsJson.Add(string.Format(tTplJson1, "DUTY", TimelineHelper.GetTextColorForEvent("DUTY")));
                                tEventIconsJson.Add(string.Format(tTplJson2, "DUTY", TimelineHelper.GetIconForEvent("DUTY")));
                            }
                        }
                        break;
                    case "MILESTONE":
                        tHtmlGeneratedSelection.Add(tEventType);
                        tCalendarEventSelectionButtons.AppendFormat(tTplItem, "MILESTONE", "Career Milestones");
                        tCalendarEventSelectionButtons.AppendLine();
                        tEventColorsJson.Add(string.Format(tTplJson1, "MILESTONE", TimelineHelper.GetColorForEvent("MILESTONE")));
                        tEventTextColorsJson.Add(string.Format(tTplJson1, "MILESTONE", TimelineHelper.GetTextColorForEvent("MILESTONE")));
                        tEventIconsJson.Add(string.Format(tTplJson2, "MILESTONE", TimelineHelper.GetIconForEvent("MILESTONE")));
                        // Milestones get one button but three map entries. The _START and _FINISH
                        // keys carry their own colours and icons, while only MILESTONE goes into
                        // the selection list.
                        tEventColorsJson.Add(string.Format(tTplJson1, "MILESTONE_START", TimelineHelper.GetColorForEvent("MILESTONE_START")));
                        tEventTextColorsJson.Add(string.Format(tTplJson1, "MILESTONE_START", TimelineHelper.GetTextColorForEvent("MILESTONE_START")));
                        tEventIconsJson.Add(string.Format(tTplJson2, "MILESTONE_START", TimelineHelper.GetIconForEvent("MILESTONE_START")));
                        tEventColorsJson.Add(string.Format(tTplJson1, "MILESTONE_FINISH", TimelineHelper.GetColorForEvent("MILESTONE_FINISH")));
                        tEventTextColorsJson.Add(string.Format(tTplJson1, "MILESTONE_FINISH", TimelineHelper.GetTextColorForEvent("MILESTONE_FINISH")));
                        tEventIconsJson.Add(string.Format(tTplJson2, "MILESTONE_FINISH", TimelineHelper.GetIconForEvent("MILESTONE_FINISH")));
                        break;
                    case "MEDICAL":
                        tHtmlGeneratedSelection.Add(tEventType);
                        tCalendarEventSelectionButtons.AppendFormat(tTplItem, "MEDICAL", "Medical Certificates");
                        tCalendarEventSelectionButtons.AppendLine();
                        tEventColorsJson.Add(string.Format(tTplJson1, "MEDICAL", TimelineHelper.GetColorForEvent("MEDICAL")));
                        tEventTextColorsJson.Add(string.Format(tTplJson1, "MEDICAL", TimelineHelper.GetTextColorForEvent("MEDICAL")));
                        tEventIconsJson.Add(string.Format(tTplJson2, "MEDICAL", TimelineHelper.GetIconForEvent("MEDICAL")));
                        // Medical certificates follow the same pattern as milestones: one button
                        // and selection key, plus separate _START and _FINISH entries in each map.
                        tEventColorsJson.Add(string.Format(tTplJson1, "MEDICAL_START", TimelineHelper.GetColorForEvent("MEDICAL_START")));
                        tEventTextColorsJson.Add(string.Format(tTplJson1, "MEDICAL_START", TimelineHelper.GetTextColorForEvent("MEDICAL_START")));
                        tEventIconsJson.Add(string.Format(tTplJson2, "MEDICAL_START", TimelineHelper.GetIconForEvent("MEDICAL_START")));
                        tEventColorsJson.Add(string.Format(tTplJson1, "MEDICAL_FINISH", TimelineHelper.GetColorForEvent("MEDICAL_FINISH")));
                        tEventTextColorsJson.Add(string.Format(tTplJson1, "MEDICAL_FINISH", TimelineHelper.GetTextColorForEvent("MEDICAL_FINISH")));
                        tEventIconsJson.Add(string.Format(tTplJson2, "MEDICAL_FINISH", TimelineHelper.GetIconForEvent("MEDICAL_FINISH")));
                        break;
                }
            }

            mCalendarEventSelectionButtonsHtml = tCalendarEventSelectionButtons.ToString();
            // The doubled braces emit literal braces around the joined pairs. Two entries give
            // {"A":"x","B":"y"}, and no entries give {}.
            mCalendarEventColorsJson = string.Format("{{{0}}}", string.Join(",", tEventColorsJson));
            mCalendarEventTextColorsJson = string.Format("{{{0}}}", string.Join(",", tEventTextColorsJson));
            mCalendarEventIconsJson = string.Format("{{{0}}}", string.Join(",", tEventIconsJson));
            // The intersect keeps the order of the generated list, drops duplicates and removes
            // selected types that got no button. If nothing remains the result is [], because the
            // fallback to all types happens only when the setting itself yields nothing.
            mCalendarSelectedEventsJson = string.Format("[{0}]", string.Join(",", tHtmlGeneratedSelection.Intersect(tSelectedEvents).Select(x => string.Format("\"{0}\"", x))));
            // Any week start other than SUNDAY or MONDAY, after trimming and upper-casing, falls
            // back to SUNDAY.
            mCalendarWeekStartsOn = Setting.GetSettingValue("WEEK_STARTS_ON", "SUNDAY").Trim().ToUpperInvariant();
            if (mCalendarWeekStartsOn != "SUNDAY" && mCalendarWeekStartsOn != "MONDAY") { mCalendarWeekStartsOn = "SUNDAY"; }
        }

        /// <summary>
        /// Returns the events between the two dates as a JSON array. DateTime.MinValue and
        /// DateTime.MaxValue are passed on as null, meaning no lower or upper bound.
        /// </summary>
        public static string GetResultJson(DateTime pFromDate, DateTime pToDate)
        {
            // The current filter expression is parsed again on every call, so the feed always
            // follows whatever filter is active at that moment.
            FilterNode tInterpretedFilter = new FilterExpressionParser(LogbookFilter.Instance.FilterExpression).FilterNode;

            FlightFieldConfiguration[] tConfigurations = LogbookConfiguration.Instance.FlightFieldConfigurationList;
            // The event types are fixed here and do not depend on CALENDAR_SELECTEDEVENTS.
            // Selection is left to the client, which receives it through
            // flights_calendarMode_selectedEvents.
            List<TimelineEvent> tTimelineEvents = TimelineHelper.GetTimelineEvents(tConfigurations, tInterpretedFilter, pFromDate == DateTime.MinValue ? (DateTime?)null : pFromDate, pToDate == DateTime.MaxValue ? (DateTime?)null : pToDate, new[] { "FLIGHT_LOGGED", "FLIGHT_SCHEDULED", "DUTY", "MILESTONE", "MEDICAL" });

            // tFirst puts a comma before every object except the first, so the joined list is
            // valid inside the brackets added at the end.
            bool tFirst = true;
            StringBuilder tStringBuilder = new StringBuilder();
            foreach (TimelineEvent tTimelineEvent in tTimelineEvents)
            {
                if (tFirst) { tFirst = false; }
                else { tStringBuilder.Append(","); }

                DateTime tStartTime = new DateTime();
                DateTime tFinishTime = new DateTime();
                // A point event fills its whole day. An event at 14:30 becomes 00:00 on that day
                // to 00:00 on the next day.
                if (tTimelineEvent is TimelinePointEvent)
                {
                    tStartTime = tTimelineEvent.EventStartDate.Date;
                    tFinishTime = tStartTime.AddDays(1);
                }
                else
                {
                    // Events that are not point events are handled as range events and keep their
                    // own start and finish times.
                    TimelineRangeEvent tRangeEvent = (TimelineRangeEvent)tTimelineEvent;
                    tStartTime = tRangeEvent.EventStartDate;
                    tFinishTime = tRangeEvent.EventFinishDate;
                }

                string tColor = TimelineHelper.GetColorForEvent(tTimelineEvent.EventType);
                string tTextColor = TimelineHelper.GetTextColorForEvent(tTimelineEvent.EventType);

                tStringBuilder.Append("{");
                tStringBuilder.AppendFormat("\"id\":\"{0}\",", StringsHelper.JsonEscapeString(tTimelineEvent.EventUniqueName));
                tStringBuilder.AppendFormat("\"eventType\":\"{0}\",", StringsHelper.JsonEscapeString(tTimelineEvent.EventType));
                // The database id is written as a bare number, or as JSON null when the event has
                // none.
                tStringBuilder.AppendFormat("\"dbId\":{0},", tTimelineEvent.EventDatabaseId.HasValue ? tTimelineEvent.EventDatabaseId.Value.ToString() : "null");
                // Times are sent to the minute, as "yyyy-MM-dd HH:mm" strings.
                tStringBuilder.AppendFormat("\"start_date\":\"{0}\",", StringsHelper.JsonEscapeString(tStartTime.ToString("yyyy-MM-dd HH:mm")));
                tStringBuilder.AppendFormat("\"end_date\":\"{0}\",", StringsHelper.JsonEscapeString(tFinishTime.ToString("yyyy-MM-dd HH:mm")));
                // The color and textColor keys are left out entirely when the helper returns an
                // empty string.
                if (tColor != String.Empty) { tStringBuilder.AppendFormat("\"color\":\"{0}\",", StringsHelper.JsonEscapeString(tColor)); }
                if (tTextColor != String.Empty) { tStringBuilder.AppendFormat("\"textColor\":\"{0}\",", StringsHelper.JsonEscapeString(tTextColor)); }
                tStringBuilder.AppendFormat("\"text\":\"{0}\",", StringsHelper.JsonEscapeString(tTimelineEvent.EventCaption));
                // The last property has no trailing comma. Every optional property before it ends
                // with one, so the object stays valid JSON whether or not the colours are present.
                tStringBuilder.AppendFormat("\"descriptionHtml\":\"{0}\"", StringsHelper.JsonEscapeString(tTimelineEvent.EventDescriptionHtml));
                tStringBuilder.Append("}");
            }

            // With no events this returns "[]".
            return string.Format("[{0}]", tStringBuilder.ToString());
        }

        #endregion
    }
}
