using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dallatix.Tests.MainProgram
{
    /// <summary>A report from the print screen, produced by the main program as the page asks for it.</summary>
    [Collection("Main program")]
    public class ReportJobTests
    {
        private readonly ProgramDriver mDriver;

        public ReportJobTests(LogbookProgramFixture pFixture)
        {
            mDriver = pFixture.Driver;
            mDriver.WaitForPageCall("mainView_Loaded");
            mDriver.Call("MainView_Loaded");
        }

        [Fact]
        public void SimpleLogbook_ViewReport_WritesPdfWithTheFlights()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var before = Directory.GetFiles(folder, "report-*.pdf");
            mDriver.Call("LoadView", "FlightsView");
            mDriver.Call("FlightsView_Loaded");
            mDriver.WaitForPageCall("flightsView_InsertFlightsTable");
            mDriver.WaitForView<FlightsView>();
            mDriver.Follow("?ACTION=PRINT");
            mDriver.WaitForView<SelectReportView>();
            mDriver.Call("SelectReportView_ShowReportOptions", "Simple logbook", "SIMPLELOGBOOK", "SIMPLELOGBOOK", "");
            mDriver.WaitForView<ReportOptionsView>();
            mDriver.Call("ReportOptionsView_Loaded");
            JArray options = mDriver.WaitForPageCall("reportOptionsView_UpdateReportOptions");

            // The page sends back the options and the indexes of the checked fields.
            var fields = JArray.Parse((string)options[0]).First(d => (string)d["name"] == "Fields")["variants"];
            string generatorOptions = JsonConvert.SerializeObject(new { SelectedFields = fields.Where(v => (bool)v["item3"]).Select(v => (int)v["item1"]) });
            mDriver.Follow("?ACTION=VIEW_REPORT&REPORT_OPTIONS=" + Uri.EscapeDataString((string)options[1]) + "&GENERATOR_OPTIONS=" + Uri.EscapeDataString(generatorOptions));

            string pdf = null, text = null;
            ProgramDriver.Wait(() => (pdf = Directory.GetFiles(folder, "report-*.pdf").Except(before).FirstOrDefault()) != null && (text = PdfText(pdf)).Contains("D-EFLY"), "the report");
            File.Delete(pdf);
            Assert.Equal(2, text.Split(new[] { "D-EFLY" }, StringSplitOptions.None).Length - 1);
        }

        private static string PdfText(string pPath)
        {
            using (Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pPath + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string text = pdftotext.StandardOutput.ReadToEnd();
                pdftotext.WaitForExit();
                return text;
            }
        }
    }
}
