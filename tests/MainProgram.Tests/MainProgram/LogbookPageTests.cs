using System;
using System.Linq;
using Dallatix.Core.DataModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dallatix.Tests.MainProgram
{
    /// <summary>The logbook page's part, played as its script does, from Program.Main.</summary>
    [Collection("Main program")]
    public class LogbookPageTests
    {
        private readonly ProgramDriver mDriver;

        public LogbookPageTests(LogbookProgramFixture pFixture)
        {
            mDriver = pFixture.Driver;
            mDriver.WaitForPageCall("mainView_Loaded");
            mDriver.Call("MainView_Loaded");
        }

        /// <summary>Waits for the program's next call of the page function after pAfter calls and returns its first argument.</summary>
        private string Next(int pAfter, string pFunctionName, Func<string, bool> pCondition = null)
        {
            JObject found = null;
            ProgramDriver.Wait(() => (found = mDriver.PageCalls().Skip(pAfter).FirstOrDefault(c => (string)c["functionName"] == pFunctionName
                && (pCondition == null || pCondition((string)c["arguments"].FirstOrDefault())))) != null, pFunctionName);
            mDriver.WaitForView<FlightsView>();
            return (string)found["arguments"].FirstOrDefault();
        }

        [Fact]
        public void Logbook_DrawsTotalsFromAircraftList_FiltersByDate_RedrawsAfterDelete()
        {
            Flight flight = Flight.New().PopulateDefaultValues();
            flight.FLIGHTDATE = new DateTime(2024, 6, 1);
            flight.ACREG = ProgramDriver.NewAircraft("D-EDEL", "PA28");
            flight.TOTALFLIGHTTIME = 2;
            flight.Save();

            // The aircraft list opens the logbook and names the totals mode; the loaded page answers with it.
            mDriver.Call("LoadView", "AircraftListView");
            mDriver.Call("AircraftListView_Loaded");
            mDriver.WaitForView<AircraftListView>();
            int calls = mDriver.PageCalls().Count;
            mDriver.Follow("?ACTION=TOTALSBYAIRCRAFT");
            string mode = Next(calls, "flightsView_ShowDisplayMode");
            Next(calls, "flightsView_Loaded");
            mDriver.Call("FlightsView_Loaded");
            mDriver.Call("FlightsView_SwitchDisplayMode", mode);
            Assert.Contains("flights_totalsMode_initialize", Next(calls, "flightsView_InsertFlightsTable", t => t != ""));

            // The list mode, then the filter panel's dates and its Apply link.
            calls = mDriver.PageCalls().Count;
            mDriver.Call("FlightsView_SwitchDisplayMode", "normal");
            Next(calls, "flightsView_InsertFlightsTable", t => t.Contains("D-EFLY"));
            mDriver.Call("FlightsView_InitLogbookFilter");
            mDriver.Call("FlightsView_FromDateChanged", "01 Jun 2024");
            mDriver.Call("FlightsView_ToDateChanged", "01 Jun 2024");
            calls = mDriver.PageCalls().Count;
            mDriver.Follow("?ACTION=APPLYFILTER&EXPR=");
            Assert.DoesNotContain("D-EFLY", Next(calls, "flightsView_InsertFlightsTable", t => t.Contains("D-EDEL")));

            // Deleted after the alert: the program names the mode, the page answers, the table comes without the flight.
            mDriver.Follow("?ACTION=DELETE&XID=" + flight.ID);
            Next(calls, "showAlertNotification");
            calls = mDriver.PageCalls().Count;
            mDriver.Follow("?ACTION=FIRSTALERTBUTTONCLICKED");
            mDriver.Call("FlightsView_SwitchDisplayMode", Next(calls, "flightsView_ShowDisplayMode"));
            Assert.DoesNotContain("D-EDEL", Next(calls, "flightsView_InsertFlightsTable", t => t != ""));

            calls = mDriver.PageCalls().Count;
            mDriver.Follow("?ACTION=TURNOFFFILTER");
            Next(calls, "flightsView_InsertFlightsTable", t => t.Contains("D-EFLY"));
        }
    }
}
