/*
 * Bundles a record list with field and comment display settings and a comment-label flag as inputs
 * for a logbook report helper.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    using System.Collections.Generic;
    using Dallatix.Core.Logbook;

    public class LogbookReportHelperOptions
    {
        public CSGenericRecordList Records { get; set; }

        public List<DisplayFieldConfiguration> FieldSettings { get; set; }

        public List<DisplayFieldConfiguration> CommentsSettings { get; set; }

        public bool ShowCommentTypeLabel { get; set; }
    }
}
