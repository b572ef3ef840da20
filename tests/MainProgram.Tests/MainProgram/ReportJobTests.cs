/*
 * Drives the main program through its report pages and reads back, as text, each PDF it opens.
 * Every report test first goes from the flights view to the report selection view. From there it
 * either follows the page's view-report link with options built from the page's own report-options
 * call, or, in the print view, clicks tabs and view buttons. OpenedReport catches the file the
 * program hands to the desktop, converts it with pdftotext and deletes it, so each assertion works
 * on plain text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dallatix.Tests.MainProgram
{
    /// <summary>Reports produced by the main program as the page asks for them, each opened as the program opens a PDF.</summary>
    [Collection("Main program")]
    public class ReportJobTests
    {
        private readonly ProgramDriver mDriver;

        /// <summary>
        /// xUnit builds the class once per test, so each test starts by waiting for the main page
        /// to report it loaded and answering with MainView_Loaded.
        /// </summary>
        public ReportJobTests(LogbookProgramFixture pFixture)
        {
            mDriver = pFixture.Driver;
            mDriver.WaitForPageCall("mainView_Loaded");
            mDriver.Call("MainView_Loaded");
        }

        [Fact]
        public void SimpleLogbook_ViewReport_WritesPdfWithTheFlights()
        {
            // The page sends back the options and the indexes of the checked fields.
            string text = ViewReport("SIMPLELOGBOOK", o => new { SelectedFields = Checked(o, "Fields") });
            // Counts occurrences of the registration: Split yields one more piece than there are
            // matches, so two matches give three pieces and 3 - 1 = 2; no match gives one piece
            // and a count of 0.
            Assert.Equal(2, text.Split(new[] { "D-EFLY" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void TotalsReport_AircraftTypesByDates_WritesPdfWithTheTypesTotals()
        {
            // The page sends the checked rows and columns, the field, and the rows and columns of the report's name.
            string text = ViewReport("TOTALSREPORT_AT_D", o => new { SelectedRows = Checked(o, "Rows"), SelectedColumns = Checked(o, "Columns"),
                SelectedFieldIndex = (int)JObject.Parse((string)o[1])["Field"], RowsSetting = 1, ColumnsSetting = 0 });
            Assert.Contains("C172", text);
        }

        [Fact]
        public void AirlineAppsReadyReport_ViewReport_WritesPdfWithTheTypesTimes()
        {
            string text = ViewReport("AIRLINEAPPSREADYREPORT", o => new { GuidOption = 0, LpaOption = 0 });
            Assert.Contains("C172", text);
        }

        [Fact]
        public void PrintScreen_ReportsOfOtherFamilies_WritePdfsAndTheProgramKeepsRunning()
        {
            OpenSelectReport();
            mDriver.Call("SelectReportView_ShowLegacyReports");
            mDriver.WaitForView<PrintView>();
            mDriver.Call("PrintView_Loaded");
            mDriver.Call("PrintView_JeppesenStyleTabClicked");
            // Each report button is wrapped in OpenedReport, so the next tab is clicked only after
            // the previous PDF has been read and deleted.
            string jeppesen = OpenedReport(() => mDriver.Call("PrintView_JeppesenViewReport"));
            mDriver.Call("PrintView_StandardTabClicked");
            mDriver.Call("PrintView_StandardDateQuickButtonClicked", "5");
            mDriver.Call("PrintView_SelectFieldsToDisplay", "true");
            string standard = OpenedReport(() => mDriver.Call("PrintView_StandardViewReport"));
            mDriver.Call("PrintView_LogbookViewTabClicked");
            string logbook = OpenedReport(() => mDriver.Call("PrintView_LogbookViewReport"));
            // Jeppesen style lists the flights, the standard report totals them by date, the logbook view by its time fields.
            Assert.Contains("D-EFLY", jeppesen);
            Assert.Contains("May 2, 2024", standard);
            Assert.Contains("0:03", logbook);
            // After the three reports the print view is still current, which is how the test
            // checks that the program kept running.
            Assert.IsType<PrintView>(mDriver.CurrentView);
        }

        private void OpenSelectReport()
        {
            mDriver.Call("LoadView", "FlightsView");
            mDriver.Call("FlightsView_Loaded");
            mDriver.WaitForPageCall("flightsView_InsertFlightsTable");
            mDriver.WaitForView<FlightsView>();
            mDriver.Follow("?ACTION=PRINT");
            mDriver.WaitForView<SelectReportView>();
        }

        /// <summary>Picks the report, then follows the page's "View report" link with the generator options it builds.</summary>
        private string ViewReport(string pReport, Func<JArray, object> pGeneratorOptions)
        {
            OpenSelectReport();
            // Page calls made before the report is chosen are skipped below, so an options call
            // left over from an earlier test cannot be taken.
            int calls = mDriver.PageCalls().Count;
            mDriver.Call("SelectReportView_ShowReportOptions", pReport, pReport, pReport, "");
            mDriver.WaitForView<ReportOptionsView>();
            mDriver.Call("ReportOptionsView_Loaded");
            JArray options = null;
            // Polls until the page has sent its report options; argument 0 describes the option
            // groups that Checked reads, and argument 1 is the report options JSON passed back
            // unchanged in the link.
            ProgramDriver.Wait(() => (options = mDriver.PageCalls().Skip(calls).Where(c => (string)c["functionName"] == "reportOptionsView_UpdateReportOptions")
                .Select(c => (JArray)c["arguments"]).FirstOrDefault()) != null, "the report options");
            return OpenedReport(() => mDriver.Follow("?ACTION=VIEW_REPORT&REPORT_OPTIONS=" + Uri.EscapeDataString((string)options[1])
                + "&GENERATOR_OPTIONS=" + Uri.EscapeDataString(JsonConvert.SerializeObject(pGeneratorOptions(options)))));
        }

        private static int[] Checked(JArray pOptions, string pName)
        {
            // Parses the option groups, takes the one named pName and returns item1 of each
            // variant whose item3 is true; First throws when no group has that name.
            return JArray.Parse((string)pOptions[0]).First(d => (string)d["name"] == pName)["variants"].Where(v => (bool)v["item3"]).Select(v => (int)v["item1"]).ToArray();
        }

        /// <summary>The text of the PDF the program opens after the action.</summary>
        private static string OpenedReport(Action pAction)
        {
            string pdf = ProgramDriver.OpenedOnDesktop(pAction)[0];
            // The trailing "-" makes pdftotext write the text to standard output instead of to a
            // file.
            using (Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Output is read to the end before WaitForExit, since waiting first could block
                // once the pipe buffer fills.
                string text = pdftotext.StandardOutput.ReadToEnd();
                pdftotext.WaitForExit();
                File.Delete(pdf);
                return text;
            }
        }
    }
}
