/*
 * Represents a timeline event tied to a single date and turns it into a flat JSON object. The
 * constructor hands every value to TimelineEvent unchanged, and ToJson reads the inherited
 * properties back and builds the text by hand.
 */
using Dallatix.Core.Utilities;
using System;
using System.Text;

namespace Dallatix.Core.Timeline
{
    using static StringsHelper;

    /// <summary>
    /// A timeline event that happens at one specific point in time (i.e. date) only, e.g. an aircraft type being flown for the first time.
    /// </summary>
    public class TimelinePointEvent : TimelineEvent
    {
        #region Construction

        public TimelinePointEvent(string pEventUniqueName, string pEventType, int? pEventDatabaseId, DateTime pEventStartDate, string pEventCaption, string pEventDescriptionHtml, string pEventImageUrl, string pEventColor) :
            base(pEventUniqueName, pEventType, pEventDatabaseId, pEventStartDate, pEventCaption, pEventDescriptionHtml, pEventImageUrl, pEventColor)
        {
            // nothing
        }

        #endregion

        #region Public methods
        #endregion

        #region Overridden methods

        /// <summary>
        /// Every value, dates included, goes through StringsHelper.JsonEscapeString and is wrapped
        /// in double quotes, so all eight fields come out as JSON strings.
        /// </summary>
        public override string ToJson()
        {
            StringBuilder result = new StringBuilder();

            result.Append("{");
            result.AppendFormat("\"uniqueName\":\"{0}\",", StringsHelper.JsonEscapeString(EventUniqueName));
            result.AppendFormat("\"type\":\"{0}\",", StringsHelper.JsonEscapeString(EventType));
            // The machine-readable date is a four-digit year, two-digit month and two-digit day;
            // the formatted one below uses ToString without a format provider, so its month
            // abbreviation follows the current culture.
            result.AppendFormat("\"startDate\":\"{0}\",", StringsHelper.JsonEscapeString(EventStartDate.ToString("yyyy-MM-dd")));
            result.AppendFormat("\"startDateFormatted\":\"{0}\",", StringsHelper.JsonEscapeString(EventStartDate.ToString("dd MMM yyyy")));
            result.AppendFormat("\"caption\":\"{0}\",", StringsHelper.JsonEscapeString(EventCaption));
            result.AppendFormat("\"imageUrl\":\"{0}\",", StringsHelper.JsonEscapeString(EventImageUrl));
            result.AppendFormat("\"color\":\"{0}\",", StringsHelper.JsonEscapeString(EventColor));
            // This is the last field, so it has no trailing comma; any field added after it needs
            // a comma added here.
            result.AppendFormat("\"descriptionHtml\":\"{0}\"", StringsHelper.JsonEscapeString(EventDescriptionHtml));
            result.Append("}");

            return result.ToString();
        }

        #endregion
    }
}
