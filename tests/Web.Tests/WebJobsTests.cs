/*
 * Runs the local web service on a free port, points the program's service address setting at it,
 * and starts the program with no logbook and no credentials. One WebProgramFixture is shared by
 * every class in the Web services collection, so the account, logbook and views carry over from
 * test to test. EnsureSignedIn does the first start once, and StartSync opens the sync view on the
 * form's thread and answers its load. The tests here then cover sign-in, demo limits, restoring by
 * sync, offsite backup and failed syncs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Network;
using Dallatix.Tests.MainProgram;
using Vici.CoolStorage;
using Xunit;

namespace Dallatix.Tests.Web
{
    /// <summary>
    /// The web-service stand-in (stubs/DallatixWeb) on a free local port, the service setting pointing at it, and
    /// the main program at its first start: no logbook, no credentials.
    /// </summary>
    public sealed class WebProgramFixture : IDisposable
    {
        public const string Password = "secret1";
        /// <summary>
        /// A new address for each fixture, so each run signs up an account the service has not
        /// seen.
        /// </summary>
        public string Email { get; } = "pilot" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
        public string ServerUrl { get; }
        public ProgramDriver Driver { get; }
        private readonly HttpListener mServer;
        /// <summary>
        /// mStarted without mSignedIn means a first start began and did not finish.
        /// </summary>
        private bool mStarted, mSignedIn;

        public WebProgramFixture()
        {
            // Binding to port 0 lets the system pick a free port; the probe is then stopped so the
            // service can listen on that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            mServer = DallatixWeb.Program.Start(port, Path.Combine(Path.GetTempPath(), "DallatixWeb_" + Guid.NewGuid().ToString("N")));
            ServerUrl = "http://127.0.0.1:" + port + "/";
            Environment.SetEnvironmentVariable(ServiceAddress.SETTING_NAME, ServerUrl);
            // The action given to the driver removes the logbook, blanks both credentials and
            // clears the AppDelegate instance.
            Driver = new ProgramDriver(() =>
            {
                DeleteLogbook();
                ApplicationData.Instance.UserEmail = string.Empty;
                ApplicationData.Instance.UserPassword = string.Empty;
                ResetAppDelegate();
            });
        }

        /// <summary>The program's logbook file is gone and no logbook is connected, as at a start without one.</summary>
        public static void DeleteLogbook()
        {
            File.Delete(DataManager.MyLogbookDbName);
            CSConfig.SetDB(null);
        }

        private static void ResetAppDelegate()
        {
            // Sets the private static mInstance field of AppDelegate to null through reflection.
            typeof(AppDelegate).GetField("mInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public bool ShowsPage(string pWizardName) => (Driver.Browser.Address ?? string.Empty).Contains(pWizardName + ".htm");

        /// <summary>The first start: the sign-in page signs up, the subscription page continues the demo, the sync makes the logbook.</summary>
        public void EnsureSignedIn()
        {
            lock (this)
            {
                // A first start that began and failed makes every later test fail at once instead
                // of trying again.
                Assert.False(mStarted && !mSignedIn, "the first start failed");
                if (mSignedIn) return;
                mStarted = true;
                ProgramDriver.Wait(() => ShowsPage(WizardHelper.SIGNUP_SIGNIN_WIZARD), "the sign-in page");
                // The account is created by posting to the service's sign-in endpoint, which must
                // answer OK, before the page signs in with the same email and password.
                using (var web = new WebClient())
                    Assert.Contains("OK", web.UploadString(ServerUrl + "SignIn.aspx", "action=signup&email=" + Uri.EscapeDataString(Email) + "&password=" + Password));
                Driver.Call("WizardView_SignInCompleted", Email, Password);
                ProgramDriver.Wait(() => ShowsPage(WizardHelper.SUBSCRIPTION_STATUS_WIZARD), "the subscription page");
                Driver.Call("WizardView_SubscriptionStatusContinueDemo");
                FinishSync();
                Driver.WaitForView<MainView>();
                mSignedIn = true;
            }
        }

        /// <summary>Opens the synchronization view; the page reports it loaded.</summary>
        public void StartSync()
        {
            Driver.Form.Invoke((Action)(() => AppDelegate.Instance.ShowView(ApplicationView.SynchronizeView)));
            FinishSync();
        }

        private void FinishSync()
        {
            Driver.WaitForView<SynchronizeView>();
            Driver.Call("SynchronizeView_Loaded");
        }

        public void Dispose()
        {
            // Closes the driver first, then clears the AppDelegate instance and the service
            // setting, and stops the service last.
            Driver.Dispose();
            ResetAppDelegate();
            Environment.SetEnvironmentVariable(ServiceAddress.SETTING_NAME, null);
            mServer.Close();
        }
    }

    /// <summary>
    /// DisableParallelization keeps these tests from running alongside other collections, since
    /// they share the program's static state.
    /// </summary>
    [CollectionDefinition("Web services", DisableParallelization = true)]
    public class WebServicesCollection : ICollectionFixture<WebProgramFixture> { }

    /// <summary>The main program's sign-in, licence and sync jobs against the web-service stand-in.</summary>
    [Collection("Web services")]
    public class WebJobsTests
    {
        private readonly WebProgramFixture mWeb;
        private ProgramDriver Driver => mWeb.Driver;

        public WebJobsTests(WebProgramFixture pFixture)
        {
            mWeb = pFixture;
            mWeb.EnsureSignedIn();
        }

        [Fact]
        public void FirstStart_SignsInSyncsAndOpensDemoLogbook()
        {
            // These only read the state EnsureSignedIn left: a logbook file, the sign-up email, a
            // demo account and a user ID from the service.
            Assert.True(DataManager.ExistsMyLogbookDb);
            Assert.Equal(mWeb.Email, ApplicationData.Instance.UserEmail);
            Assert.True(ApplicationData.Instance.IsDemoAccount);
            Assert.NotEqual(0, ApplicationData.Instance.UserId);
        }

        [Fact]
        public void NextStart_SubscriptionPageShowsDemoAndContinues()
        {
            // Shows the main view and then the start view, as at a next start of the program.
            Driver.Form.Invoke((Action)(() => AppDelegate.Instance.ShowView(ApplicationView.MainView)));
            Driver.Form.Invoke((Action)(() => AppDelegate.Instance.ShowStartView()));
            string path = WizardHelper.GetPagePathByName(WizardHelper.SUBSCRIPTION_STATUS_WIZARD);
            // Waits until the page file written for the subscription page holds the demo state,
            // not just until the page is shown.
            ProgramDriver.Wait(() => mWeb.ShowsPage(WizardHelper.SUBSCRIPTION_STATUS_WIZARD)
                && File.ReadAllText(path).Contains("\"dallatixUnifiedExpires\" : \"19800101\""), "the subscription page in the demo state");
            string page = File.ReadAllText(path);
            Assert.Contains("\"freeDemoAccountLogNbLimit\" : 10,", page);
            Driver.Call("WizardView_SubscriptionStatusContinueDemo");
            // Continuing may pass through the sync view; when it does, its load is answered before
            // waiting for the main view.
            ProgramDriver.Wait(() => Driver.CurrentView is MainView || Driver.CurrentView is SynchronizeView, "the logbook");
            if (Driver.CurrentView is SynchronizeView) Driver.Call("SynchronizeView_Loaded");
            Driver.WaitForView<MainView>();
        }

        [Fact]
        public void NewFlight_AtDemoLimit_ShowsSubscriptionPageInstead()
        {
            Aircraft aircraft = ProgramDriver.NewAircraft("D-ELIM", "PA28");
            while (Flight.GetNbRecords() < ApplicationData.Instance.FreeDemoAccountLogNbLimit - 1) AddFlight(aircraft);
            OpenFlights();
            Driver.Follow("?ACTION=NEW");
            Driver.WaitForView<FlightView>();

            // This flight reaches the limit, so New now shows the subscription page instead of a
            // flight view.
            AddFlight(aircraft);
            OpenFlights();
            Driver.Follow("?ACTION=NEW");
            ProgramDriver.Wait(() => mWeb.ShowsPage(WizardHelper.SUBSCRIPTION_STATUS_WIZARD), "the subscription page");
            Assert.IsNotType<FlightView>(Driver.CurrentView);
        }

        [Fact]
        public void Sync_BringsAircraftAndFlightBackAfterLocalLogbookIsDeleted()
        {
            Aircraft aircraft = ProgramDriver.NewAircraft("D-ESYN", "C152");
            Flight flight = AddFlight(aircraft);
            mWeb.StartSync();
            Driver.WaitForView<MainView>();

            // Deleting the local logbook leaves the service's copy as the only one.
            WebProgramFixture.DeleteLogbook();
            Assert.False(DataManager.ExistsMyLogbookDb);
            mWeb.StartSync();
            Driver.WaitForView<MainView>();
            Flight back = Flight.List().Single(f => f.GLOBALID == flight.GLOBALID);
            Assert.Equal("D-ESYN", back.ACREG.Registration);
            Assert.Equal("C152", back.ACREG.AircraftType.Model);
        }

        [Fact]
        public void OffsiteBackup_ListsSafesAndRefusesDemoAccount()
        {
            Driver.Call("LoadView", "BackupView");
            ProgramDriver.Wait(() => Driver.CurrentView.GetType().Name == "BackupView", "the backup view");
            Driver.Follow("?ACTION=OFFSITEBACKUP");
            // The safes list arrives as the first argument of the page call.
            Assert.Contains("Safe #5", (string)Driver.WaitForPageCall("backupView_AppendOffsiteBackupSafes")[0]);
            // Asking for a backup into safe 1 brings up an alert; confirming it ends with the
            // message refusing a demo account.
            Driver.Follow("?ACTION=MAKEOFFSITEBACKUP&WEBBACKUPID=1");
            Driver.WaitForPageCall("showAlertNotification");
            Driver.Follow("?ACTION=FIRSTALERTBUTTONCLICKED");
            Driver.WaitForPageCall("showMessage", a => ((string)a[1]).Contains("full (not demo) account"));
        }

        [Fact]
        public void Sync_FailsWithPresyncMessageAndOnForbidden()
        {
            string email = ApplicationData.Instance.UserEmail;
            // An unknown email makes the sync stop with a message; the right email is put back
            // before the login view is awaited.
            ApplicationData.Instance.UserEmail = "nobody@example.com";
            mWeb.StartSync();
            Driver.WaitForPageCall("showMessage", a => ((string)a[1]).StartsWith("No account exists"));
            ApplicationData.Instance.UserEmail = email;
            Driver.WaitForView<LoginView>();

            ApplicationData.Instance.UserPassword = "wrong";
            mWeb.StartSync();
            Driver.WaitForPageCall("showMessage", a => ((string)a[1]).StartsWith("Invalid credentials"));
            // A rejected password leaves the user ID at 0.
            Assert.Equal(0, ApplicationData.Instance.UserId);
            ApplicationData.Instance.UserPassword = WebProgramFixture.Password;
            Driver.WaitForView<LoginView>();
            // With the password restored, the sync reaches the main view and a user ID is set
            // again.
            mWeb.StartSync();
            Driver.WaitForView<MainView>();
            Assert.NotEqual(0, ApplicationData.Instance.UserId);
        }

        private static Flight AddFlight(Aircraft pAircraft)
        {
            Flight flight = Flight.New().PopulateDefaultValues();
            flight.FLIGHTDATE = new DateTime(2024, 6, 1);
            flight.ACREG = pAircraft;
            flight.TOTALFLIGHTTIME = 1.2;
            flight.Save();
            return flight;
        }

        private void OpenFlights()
        {
            Driver.Call("LoadView", "FlightsView");
            Driver.WaitForView<FlightsView>();
            // Calls recorded before FlightsView_Loaded are skipped, so only a table inserted for
            // this load ends the wait.
            int calls = Driver.PageCalls().Count;
            Driver.Call("FlightsView_Loaded");
            ProgramDriver.Wait(() => Driver.PageCalls().Skip(calls).Any(c => (string)c["functionName"] == "flightsView_InsertFlightsTable"), "the flights table");
        }
    }
}
