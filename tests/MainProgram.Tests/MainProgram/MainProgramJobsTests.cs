/*
 * Drives the main program's views end to end through one ProgramDriver, started on a prepared
 * logbook and shared by the "Main program" collection, whose tests do not run in parallel. The
 * fixture's setup delegate fills the logbook with one aircraft, two flights of 1.5 hours and
 * stored credentials. Each test instance then waits for the page to report the main view loaded
 * and answers as the page would. Tests call view handlers by name, follow action URLs and wait for
 * the page calls the program makes back, then check the database. One test instead starts a
 * separate process with no logbook and reads its log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Newtonsoft.Json;
using Xunit;

namespace Dallatix.Tests.MainProgram
{
    /// <summary>A logbook with one aircraft and two flights, and stored credentials; the program started on it.</summary>
    public sealed class LogbookProgramFixture : IDisposable
    {
        public ProgramDriver Driver { get; } = new ProgramDriver(() =>
        {
            Aircraft aircraft = ProgramDriver.NewAircraft("D-EFLY", "C172");
            foreach (var date in new[] { new DateTime(2024, 5, 1), new DateTime(2024, 5, 2) })
            {
                // PopulateDefaultValues fills the new flight's defaults before the date, aircraft
                // and time are set.
                Flight flight = Flight.New().PopulateDefaultValues();
                flight.FLIGHTDATE = date;
                flight.ACREG = aircraft;
                flight.TOTALFLIGHTTIME = 1.5;
                flight.Save();
            }
            ApplicationData.Instance.UserEmail = "pilot@example.com";
            ApplicationData.Instance.UserPassword = "pilot1";
        });

        /// <summary>
        /// Disposing the fixture disposes the driver once the collection is done.
        /// </summary>
        public void Dispose() => Driver.Dispose();
    }

    /// <summary>
    /// DisableParallelization keeps these tests from running alongside any others while they share
    /// one program window.
    /// </summary>
    [CollectionDefinition("Main program", DisableParallelization = true)]
    public class MainProgramCollection : ICollectionFixture<LogbookProgramFixture> { }

    /// <summary>The main program's jobs, each from Program.Main with the page played by the driver.</summary>
    [Collection("Main program")]
    public class MainProgramJobsTests
    {
        private readonly ProgramDriver mDriver;

        public MainProgramJobsTests(LogbookProgramFixture pFixture)
        {
            mDriver = pFixture.Driver;
            // Offline with a logbook and credentials, the start opens the main view.
            mDriver.WaitForPageCall("mainView_Loaded");
            // The handler is called only after the page call has been seen, the order the page
            // itself uses.
            mDriver.Call("MainView_Loaded");
        }

        [Fact]
        public void Start_WithoutLogbookOrServer_SaysServerUnreachableAndExits()
        {
            string root;
            // A separate program run in "debug" mode, clicked through until it exits; exit code 1
            // is expected.
            using (Process program = DesktopJobsTests.Start("debug", out root))
            {
                DesktopJobsTests.ClickOkUntilExit(program);
                Assert.Equal(1, program.ExitCode);
            }
            // The system log under the run's Log folder must name the call made to fetch the
            // initial data.
            string log = File.ReadAllText(Path.Combine(root, "Log", "dallatix_system.log"));
            Assert.Contains("GetInitialDataFromDallatixWeb", log);
        }

        [Fact]
        public void OpenLogbook_ShowsFlightsTable()
        {
            Assert.StartsWith("Dallatix Pilot Logbook - PC Version", mDriver.Form.Text);
            mDriver.Call("LoadView", "FlightsView");
            mDriver.Call("FlightsView_Loaded");
            // The page call's first argument is the table text; splitting on the registration and
            // subtracting one counts its occurrences, 2 for the two flights.
            string table = (string)mDriver.WaitForPageCall("flightsView_InsertFlightsTable")[0];
            Assert.Equal(2, table.Split(new[] { "D-EFLY" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void AircraftList_NewSaveDelete()
        {
            mDriver.Call("LoadView", "AircraftListView");
            mDriver.Call("AircraftListView_Loaded");
            // Each Follow is issued only after waiting for the view it targets.
            mDriver.WaitForPageCall("aircraftListView_InsertAircraftList");
            mDriver.WaitForView<AircraftListView>();
            // The new aircraft reuses the type of the prepared one.
            int typeId = Aircraft.ReadFirst("REGISTRATION=@R", "@R", "D-EFLY").AircraftType.ID;

            // NEW: the operator-search dialog creates one aircraft.
            mDriver.Follow("?ACTION=NEW");
            mDriver.WaitForView<AircraftAddNewView>();
            // The dialog's values are JSON, URL-escaped into the VALUES query parameter.
            string values = JsonConvert.SerializeObject(new { registration = "D-ENEW", aircrafttypeid = typeId.ToString() });
            mDriver.Follow("?ACTION=CREATE_SINGLE_AIRCRAFT&VALUES=" + Uri.EscapeDataString(values));
            // The predicate skips earlier list calls and waits for the one whose table includes
            // the new registration.
            mDriver.WaitForPageCall("aircraftListView_InsertAircraftList", a => ((string)a[0]).Contains("D-ENEW"));
            mDriver.WaitForView<AircraftListView>();
            int id = Aircraft.ReadFirst("REGISTRATION=@R", "@R", "D-ENEW").ID;

            // SAVE through the aircraft editor.
            mDriver.Follow("?ACTION=EDIT&AIRCRAFTID=" + id);
            mDriver.WaitForPageCall("aircraftView_Loaded");
            mDriver.Call("AircraftView_Loaded");
            // Clearing the text at index "0" makes Save answer with the missing registration
            // message; the text is then set and saved again.
            mDriver.Call("AircraftView_TextChanged", "0", "");
            mDriver.Call("AircraftView_Save");
            mDriver.WaitForPageCall("showMessage", a => ((string)a[1]).Contains("Missing aircraft registration"));
            mDriver.Call("AircraftView_TextChanged", "0", "D-ESAV");
            mDriver.Call("AircraftView_Save");
            mDriver.WaitForPageCall("aircraftListView_InsertAircraftList", a => ((string)a[0]).Contains("D-ESAV"));
            Assert.Equal("D-ESAV", Aircraft.ReadSafe(id).Registration);
            mDriver.WaitForView<AircraftListView>();

            // DELETE, confirmed in the alert.
            mDriver.Follow("?ACTION=DELETE&AIRCRAFTID=" + id);
            // Deleting first raises an alert; following FIRSTALERTBUTTONCLICKED confirms it, and
            // Wait polls until the row is gone.
            mDriver.WaitForPageCall("showAlertNotification");
            mDriver.Follow("?ACTION=FIRSTALERTBUTTONCLICKED");
            ProgramDriver.Wait(() => Aircraft.ReadSafe(id) == null, "the aircraft to be deleted");
        }

        [Fact]
        public void AircraftEditor_NewTypeThenCancel_AsksBeforeDiscarding()
        {
            int id = ProgramDriver.NewAircraft("D-ETYP", "C150").ID;
            // A non-master type built in code and saved so its id can be selected below.
            var type = AircraftType.New().PopulateDefaultValues().WithManufacturer("Cessna").WithModel("C140").WithAbbreviation("C140");
            type.Save();
            // The list view is created and used on the form's thread through Invoke.
            mDriver.Form.Invoke((Action)(() => new AircraftListView(mDriver.Form, true).EditSingleRecord(id)));
            mDriver.OpenView("AircraftView");
            mDriver.Select<AircraftTypeListView>("SELECTTYPE", "SELECT&ISMASTER=FALSE&TYPEID=" + type.ID);
            // The calls made so far are counted so only those after Cancel are searched.
            int calls = mDriver.PageCalls().Count;
            mDriver.Call("AircraftView_Cancel");
            Assert.Contains(mDriver.PageCalls().Skip(calls), c => (string)c["functionName"] == "showUnsavedChangesConfirmationAlert");
            // Answers the confirmation by discarding the changes.
            mDriver.Call("AircraftView_CancelChangesClicked");
        }
    }

    internal static class ProcessExtensions
    {
        /// <summary>
        /// Blocks until the process ends, then returns its exit code.
        /// </summary>
        public static int WaitForExitCode(this Process pProcess)
        {
            pProcess.WaitForExit();
            return pProcess.ExitCode;
        }
    }
}
