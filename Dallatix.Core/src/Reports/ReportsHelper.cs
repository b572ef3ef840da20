/*
 * Provides the preview template settings for reports by mapping a report name to a template kind
 * and a file. It uses the preview dictionary from RalreviaHelper and bundles those mappings with
 * the application's preview settings. The dictionary is fetched once, when the class is
 * initialised, and every call reuses it.
 */
using ReportEngine;
using Dallatix.Core.Ralrevia;
using System.Collections.Generic;
using System.Linq;
using Vici.CoolStorage;

namespace Dallatix.Core.Reports
{
    public class ReportsHelper
    {
        #region protected properties

        private static Dictionary<string, string> previewReportDictionary = RalreviaHelper.Reports.GetReportsPreviewDictionary();

        #endregion protected properties



        /// <summary>
        /// Returns (template, file). LOGBOOKVIEWREPORT, trimmed and compared ignoring case, gives
        /// its upper-case name and an empty file. Any other name with a non-blank file in the
        /// preview dictionary gives __GENERIC__ and that file, and otherwise the template is empty.
        /// The lookup uses pReportName as passed, not the trimmed name, and a miss leaves the file
        /// null.
        /// </summary>
        public static (string, string) GetPreviewTemplate(string pReportName)
        {
            var pReportFile = string.Empty;

            var name = (pReportName ?? string.Empty).Trim().ToUpperInvariant();

            if (name != "LOGBOOKVIEWREPORT")
            {
                if (pReportName != null)
                {
                    previewReportDictionary.TryGetValue(pReportName, out pReportFile);
                }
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

        /// <summary>
        /// The preview settings the report pages share (header variant, shown or not, height) and,
        /// under "Templates", each previewable report's template and file from GetPreviewTemplate.
        /// </summary>
        public static Dictionary<string, object> CreatePreviewConfigDictionary()
        {
            var templates = new Dictionary<string, object>();
            foreach (var reportName in previewReportDictionary.Keys.Concat(new[] { "LOGBOOKVIEWREPORT" }))
            {
                var (template, file) = GetPreviewTemplate(reportName);
                templates[reportName] = new Dictionary<string, string> { { "Template", template }, { "File", file ?? string.Empty } };
            }

            var appData = ApplicationData.Instance;
            return new Dictionary<string, object>
            {
                { "ReportPreviewHeader", appData.ReportPreviewHeader },
                { "ShowReportPreview", appData.ShowReportPreview },
                { "ReportPreviewHeight", appData.ReportPreviewHeight },
                { "Templates", templates }
            };
        }


    }
}
