using System;
using System.Collections.Generic;
using System.Linq;

namespace ReportEngine
{
    /// <summary>
    /// Settings for one report run. Field name sets are normalized to trimmed upper-case so lookups
    /// by upper-cased name match regardless of the caller's spelling.
    /// </summary>
    public class ProviderConfiguration
    {
        public HashSet<string> AvailableInputFieldNames { get; }

        public HashSet<string> ReportFieldNames { get; }

        public HashSet<string> CommentFieldTypes { get; }

        public bool ShowCommentTypeLabel { get; }

        public string UtcFormat { get; }

        public int MinuteGranularity { get; }

        public bool HideTimeType { get; }
        public int FlightTimeFormat { get; }

        /// <summary>
        /// Setting allows us to specially modify the source of specific DurationFields. Typically we leave this as default.
        /// 
        /// For FAACAT we need to first override this and set OverrideSourceForFAACAT as well.
        /// </summary>
        public DurationSource DurationSource { get; set; } = DurationSource.Default;

        /// <summary>
        /// Setting this to true allows us to specially modify the source while we calculate some FAACAT fields. Typically this is kept false.
        /// 
        /// Please remember to change this back after your calculation - like a global setting. Doing calculations synchronously should be fine.
        /// </summary>
        public bool OverrideSourceForFAACAT { get; set; } = false;

        /// <summary>
        /// Settable after construction, like DurationSource, so it can be switched during a run.
        /// </summary>
        public StartFinishTimeSource StartFinishTimeSource { get; set; } = StartFinishTimeSource.Default;

        public ProviderConfiguration(
            IEnumerable<string> reportFieldNames,
            IEnumerable<string> availableInputFieldNames,
            IEnumerable<string> commentFieldTypes,
            bool showCommentTypeLabel,
            string utcFormat,
            int minuteGranularity,
            bool hideTimeType,
            int flightTimeFormat,
            DurationSource durationSource = DurationSource.Default,
            bool overrideSourceForFAACAT = false,
            StartFinishTimeSource startFinishTimeSource = StartFinishTimeSource.Default
        )
        {
            // Null lists become empty sets, and null or blank entries are dropped, so every set
            // here is non-null.
            ReportFieldNames = new HashSet<string>((reportFieldNames ?? new string[0])
                .Select(x => (x ?? string.Empty).Trim().ToUpperInvariant())
                .Where(x => x != string.Empty)
                .Distinct());

            AvailableInputFieldNames = new HashSet<string>((availableInputFieldNames ?? new string[0])
                .Select(x => (x ?? string.Empty).Trim().ToUpperInvariant())
                .Where(x => x != string.Empty)
                .Distinct());

            CommentFieldTypes = new HashSet<string>((commentFieldTypes ?? new string[0])
                .Select(x => (x ?? string.Empty).Trim().ToUpperInvariant())
                .Where(x => x != string.Empty)
                .Distinct());

            ShowCommentTypeLabel = showCommentTypeLabel;
            UtcFormat = utcFormat;
            MinuteGranularity = minuteGranularity;
            HideTimeType = hideTimeType;
            FlightTimeFormat = flightTimeFormat;
            // DurationSource only takes effect for FAACAT fields together with
            // OverrideSourceForFAACAT, which is mutable shared state; callers set it for a
            // calculation and reset it afterwards.
            DurationSource = durationSource;
            OverrideSourceForFAACAT = overrideSourceForFAACAT;

            StartFinishTimeSource = startFinishTimeSource;
        }
    }
}
