/*
 * Holds the read-only data shared by every timeline event, with the JSON rendering left to each
 * subclass through ToJson.
 */
namespace Dallatix.Core.Timeline {
    using System;

    /// <summary>
    /// An event in the timeline
    /// </summary>
    public abstract class TimelineEvent {
        public readonly string EventUniqueName;
        public readonly string EventType;
        public readonly int? EventDatabaseId;
        public readonly DateTime EventStartDate;
        public readonly string EventCaption;
        public readonly string EventDescriptionHtml;
        public readonly string EventImageUrl;
        public readonly string EventColor;

        /// <summary>
        /// Converts the event into the TimelineJS-compatible JSON string
        /// </summary>
        /// <returns></returns>
        public abstract string ToJson();

        /// <summary>
        /// Each string argument is trimmed, and a null one becomes an empty string, so subclasses
        /// and ToJson can read these fields without null checks. Only the database id may stay
        /// null, and the start date is stored exactly as passed.
        /// </summary>
        protected TimelineEvent(string pEventUniqueName, string pEventType, int? pEventDatabaseId, DateTime pEventStartDate, string pEventCaption, string pEventDescriptionHtml, string pEventImageUrl, string pEventColor) {
            EventUniqueName = (pEventUniqueName ?? string.Empty).Trim();
            EventType = (pEventType ?? string.Empty).Trim();
            EventDatabaseId = pEventDatabaseId;
            EventStartDate = pEventStartDate;
            EventCaption = (pEventCaption ?? string.Empty).Trim();
            EventDescriptionHtml = (pEventDescriptionHtml ?? string.Empty).Trim();
            EventImageUrl = (pEventImageUrl ?? string.Empty).Trim();
            EventColor = (pEventColor ?? string.Empty).Trim();
        }
    }
}
