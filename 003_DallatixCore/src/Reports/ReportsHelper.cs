using ReportEngine;
using Dallatix.Core.Ralrevia;
using System.Collections.Generic;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    public class ReportsHelper
    {
        #region protected properties

        /// <summary>
        /// Filled once, when the type is first used.
        /// </summary>
        private static Dictionary<string, string> previewReportDictionary = RalreviaHelper.Reports.GetReportsPreviewDictionary();

        #endregion protected properties



        /// <summary>
        /// Returns the template name and the report file: ("LOGBOOKVIEWREPORT", "") for the logbook
        /// view, ("__GENERIC__", file) when a preview file exists, and ("", "") otherwise.
        /// </summary>
        public static (string, string) GetPreviewTemplate(string pReportName)
        {
            var pReportFile = string.Empty;

            var name = (pReportName ?? string.Empty).Trim().ToUpperInvariant();

            if (name != "LOGBOOKVIEWREPORT")
            {
                // The lookup uses the raw name, not the trimmed upper-case one, so a match depends
                // on how the dictionary keys are written.
                previewReportDictionary.TryGetValue(pReportName, out pReportFile);
                if (!string.IsNullOrWhiteSpace(pReportFile))
                {
                    name = "__GENERIC__";
                }
                else
                {
                    name = string.Empty;
                }
            }

            return (name, pReportFile);
        }


    }
}
