using System;
using System.Threading.Tasks;
using Dallatix.Core;
using Dallatix.Core.Reports;
using Newtonsoft.Json;

namespace Dallatix
{
    public partial class ReportOptionsView
    {
        // ------- LOGBOOK VIEW REPORT -------

        /// <summary>
        /// The generator JSON carries the chosen field and comment indexes (SelectedFields,
        /// SelectedComments). Settings are stored, the PDF is generated and opened, or the
        /// generator's error text is shown.
        /// </summary>
        private async void LogbookViewReport_View(string selectedReportOptionsJson, string selectedGeneratorOptionsJson)
        {
            var reportOptions = reportGenerator.UpdateReportOptionsFromJson(selectedReportOptionsJson);
            reportOptions.LogoPath = GetLogoPath(reportOptions.LogoName);

            ShowActivityIndicator("Please wait ...");

            var reportName = string.Format("report-{0}.pdf", DateTime.Now.ToString("yyyyMMddHHmmss"));
            var reportPath = GetReportPath(reportName);

            var generatorOptions = JsonConvert.DeserializeObject<LogbookViewGeneratorOptions>(selectedGeneratorOptionsJson);
            generatorOptions.ReportPath = reportPath;

            await reportGenerator.StoreReportSettingsAsync(generatorOptions);
            var error = await reportGenerator.GenerateAsync(generatorOptions);
            DisableActivityIndicator();

            if (string.IsNullOrWhiteSpace(error))
            {
                OpenFile(reportPath);
                return;
            }

            ShowMessage("Dallatix", error);
        }

        /// <summary>
        /// The file of the stored photo named photoName (upper-cased, as the photos are stored), or
        /// an empty string when there is none.
        /// </summary>
        private static string GetPhotoRelativePath(string photoName)
        {
            return GetEtcPhotoPath((photoName ?? string.Empty).Trim().ToUpperInvariant());
        }
    }
}
