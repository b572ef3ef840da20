/*
 * Represents a timeline event spanning two dates and turns it into a flat JSON object. The start
 * date and the shared values go to TimelineEvent, the finish date is kept here, and ToJson writes
 * both dates alongside the inherited fields.
 */
using Dallatix.Core.Utilities;
using System;
using System.Text;

namespace Dallatix.Core.Timeline
{
    using static StringsHelper;

    /// <summary>
    /// A timeline event that has a start and a finish date, e.g. a period of flights with an aircraft type.
    /// </summary>
    public class TimelineRangeEvent : TimelineEvent
    {
        #region Fields/properties

        /// <summary>
        /// Set only in the constructor; nothing here requires it to fall on or after
        /// EventStartDate.
        /// </summary>
        public readonly DateTime EventFinishDate;

        #endregion

        #region Construction

        public TimelineRangeEvent(string pEventUniqueName, string pEventType, int? pEventDatabaseId, DateTime pEventStartDate, DateTime pEventFinishDate, string pEventCaption, string pEventDescriptionHtml, string pEventImageUrl, string pEventColor) :
            base(pEventUniqueName, pEventType, pEventDatabaseId, pEventStartDate, pEventCaption, pEventDescriptionHtml, pEventImageUrl, pEventColor)
        {
            EventFinishDate = pEventFinishDate;
        }

        #endregion

        #region Public methods
        #endregion

        #region Overridden methods

        /// <summary>
        /// Writes the same fields as TimelinePointEvent.ToJson plus finishDate and
        /// finishDateFormatted, each value passed through StringsHelper.JsonEscapeString and
        /// quoted, so every field is a JSON string.
        /// </summary>
        public override string ToJson()
        {
            StringBuilder result = new StringBuilder();

            result.Append("{");
            result.AppendFormat("\"uniqueName\":\"{0}\",", StringsHelper.JsonEscapeString(EventUniqueName));
            result.AppendFormat("\"type\":\"{0}\",", StringsHelper.JsonEscapeString(EventType));
            result.AppendFormat("\"startDate\":\"{0}\",", StringsHelper.JsonEscapeString(EventStartDate.ToString("yyyy-MM-dd")));
            result.AppendFormat("\"startDateFormatted\":\"{0}\",", StringsHelper.JsonEscapeString(EventStartDate.ToString("dd MMM yyyy")));
            result.AppendFormat("\"finishDate\":\"{0}\",", StringsHelper.JsonEscapeString(EventFinishDate.ToString("yyyy-MM-dd")));
            // Like the start date, this pair gives a sortable year-month-day form and a display
            // form whose month abbreviation depends on the current culture.
            result.AppendFormat("\"finishDateFormatted\":\"{0}\",", StringsHelper.JsonEscapeString(EventFinishDate.ToString("dd MMM yyyy")));
            result.AppendFormat("\"caption\":\"{0}\",", StringsHelper.JsonEscapeString(EventCaption));
            result.AppendFormat("\"imageUrl\":\"{0}\",", StringsHelper.JsonEscapeString(EventImageUrl));
            result.AppendFormat("\"color\":\"{0}\",", StringsHelper.JsonEscapeString(EventColor));
            // The final field has no trailing comma; anything appended after it needs a comma
            // added here.
            result.AppendFormat("\"descriptionHtml\":\"{0}\"", StringsHelper.JsonEscapeString(EventDescriptionHtml));
            result.Append("}");

            return result.ToString();
        }

        #endregion
    }
}
