/*
 * Checks two sync paths against the local web service: the currency list recomputing an analysis
 * from synced flights, and the choice offered when syncing a restored logbook. Both tests share
 * the signed-in fixture, so flights saved here stay in the logbook for later tests in the
 * collection.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Tests.MainProgram;
using Xunit;

namespace Dallatix.Tests.Web
{
    /// <summary>The currency list's analysis and the restored logbook's sync choice, against the web-service stand-in.</summary>
    [Collection("Web services")]
    public class CurrencyJobsTests
    {
        private readonly WebProgramFixture mWeb;
        private ProgramDriver Driver => mWeb.Driver;

        /// <summary>
        /// The fixture signs up and syncs once for the whole collection; after that, EnsureSignedIn
        /// returns at once.
        /// </summary>
        public CurrencyJobsTests(WebProgramFixture pFixture)
        {
            mWeb = pFixture;
            mWeb.EnsureSignedIn();
        }

        [Fact]
        public void CurrencyList_SyncComputesCurrencyFromTheFlights()
        {
            Aircraft aircraft = ProgramDriver.NewAircraft("D-ECUR", "C172");
            AddFlight(aircraft, DateTime.Today.AddDays(-10), 2);
            AddFlight(aircraft, DateTime.Today.AddDays(-20), 1);
            // The flight 120 days back falls outside the 90-day window, so only 2 + 1 = 3
            // take-offs and landings count.
            AddFlight(aircraft, DateTime.Today.AddDays(-120), 5);
            mWeb.StartSync();
            Driver.WaitForView<MainView>();

            Driver.Call("LoadView", "CurrencyListView");
            ProgramDriver.Wait(() => Driver.CurrentView is CurrencyListView, "the currency list");
            Driver.Call("CurrencyListView_Loaded");
            // Waits for the page to report that currency synchronization is off, then switches it
            // on.
            Driver.WaitForPageCall("currencyListView_InitSynchronizeCurrencies", a => (string)a[0] == "false");
            Driver.Call("CurrencyListView_SynchronizeCurrenciesChanged");
            // Counts the lists inserted so far, so that the wait after the sync needs a new
            // insert.
            int lists = Driver.PageCalls().Count(c => (string)c["functionName"] == "currencyListView_InsertCurrencyList");
            Driver.Follow("?ACTION=SYNC");
            Driver.WaitForView<SynchronizeView>();
            Driver.Call("SynchronizeView_Loaded");
            ProgramDriver.Wait(() => Driver.PageCalls().Count(c => (string)c["functionName"] == "currencyListView_InsertCurrencyList") > lists, "the list after the sync");

            string list = (string)Driver.WaitForPageCall("currencyListView_InsertCurrencyList")[0];
            Assert.Contains("FAA currency", list);
            // Follows the first analysis link found in the list HTML.
            Driver.Follow("?" + Regex.Match(list, "ACTION=VIEW&ANALYSISID=[0-9]+").Value);
            ProgramDriver.Wait(() => Driver.CurrentView.GetType().Name == "AnalysisView", "the analysis view");
            Driver.Call("AnalysisView_Loaded");
            string analysis = (string)Driver.WaitForPageCall("analysisView_InsertAnalysisInfo")[0];
            // The third most recent landing was 20 days ago, so currency lasts until 90 - 20 = 70
            // days from today.
            Assert.Contains("3 take-offs and 3 landings in the last 90 days: current until " + DateTime.Today.AddDays(70).ToString("dd MMM yyyy"), analysis);
            Assert.Contains("0 take-offs and 0 landings in the last 90 days.", analysis);
        }

        [Fact]
        public void RestoredLogbook_OverwritePcKeepsTheWebData()
        {
            Aircraft aircraft = ProgramDriver.NewAircraft("D-EKEP", "PA28");
            Flight onWeb = AddFlight(aircraft, new DateTime(2024, 5, 1), 1);
            mWeb.StartSync();
            Driver.WaitForView<MainView>();
            // Saved after the sync, this flight exists only on the computer.
            Flight onPc = AddFlight(aircraft, new DateTime(2024, 5, 2), 1);
            // Marking the logbook as restored makes the next sync ask how to combine the two
            // sides.
            DataManager.IsRestored = true;

            mWeb.StartSync();
            ProgramDriver.Wait(() => Driver.CurrentView is SyncVariantView, "the sync choice");
            Driver.Follow("?ACTION=OVERWRITEPC");
            Driver.WaitForPageCall("showAlertNotification", a => ((string)a[1]).Contains("on this computer will be overwritten"));
            Driver.Follow("?ACTION=FIRSTALERTBUTTONCLICKED");
            Driver.WaitForView<MainView>();
            // Overwriting the computer keeps the flight the web already had, drops the one saved
            // only locally and clears the restored mark.
            Assert.Contains(Flight.List(), f => f.GLOBALID == onWeb.GLOBALID);
            Assert.DoesNotContain(Flight.List(), f => f.GLOBALID == onPc.GLOBALID);
            Assert.False(DataManager.IsRestored);
        }

        private static Flight AddFlight(Aircraft pAircraft, DateTime pDate, int pDayLandings)
        {
            // Take-offs are set to the landing count, so each flight adds the same number of both.
            Flight flight = Flight.New().PopulateDefaultValues();
            flight.FLIGHTDATE = pDate;
            flight.ACREG = pAircraft;
            flight.TOTALFLIGHTTIME = 1.2;
            flight.DAYTAKEOFFS = pDayLandings;
            flight.DAYLANDINGS = pDayLandings;
            flight.Save();
            return flight;
        }
    }
}
