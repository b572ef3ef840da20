/*
 * Tests the main program as a desktop process. Some tests drive the fixture's program through
 * ProgramDriver; others start a separate Dallatix.exe under mono with HOME and XDG_DATA_HOME
 * pointed at a fresh temp home, so its data folder is isolated. StartAndClose copies the settings
 * and logbook, waits for the main window and the log line, sends a WM_DELETE_WINDOW request over
 * Xlib, and requires exit code 0. xdotool finds windows and clicks message boxes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dallatix.Tests.MainProgram
{
    /// <summary>The main program on the desktop: closing its window, links and files, automatic backups, debug mode.</summary>
    [Collection("Main program")]
    public class DesktopJobsTests
    {
        private readonly ProgramDriver mDriver;

        public DesktopJobsTests(LogbookProgramFixture pFixture)
        {
            mDriver = pFixture.Driver;
            mDriver.WaitForPageCall("mainView_Loaded");
            mDriver.Call("MainView_Loaded");
        }

        [Fact]
        public void CloseWindow_EndsProgramWithSettingsWhole()
        {
            ISet<string> keys = SettingNames(ApplicationData.Instance.DataRootFolder);
            // Every setting name in this program's config must still be in the config of the
            // program that was closed.
            Assert.Superset(keys, SettingNames(StartAndClose()));
        }

        /// <summary>
        /// Collects the key attribute of every add element in dallatix.config; repeated keys
        /// collapse into one.
        /// </summary>
        private static ISet<string> SettingNames(string pDataFolder)
            => new HashSet<string>(XDocument.Load(Path.Combine(pDataFolder, "dallatix.config")).Descendants("add").Select(a => (string)a.Attribute("key")));

        // The "debug" start, which writes the log, is MainProgramJobsTests.Start_WithoutLogbookOrServer_SaysServerUnreachableAndExits.
        [Fact]
        public void NoDebugArgument_WritesNoLogFile()
        {
            using (Process program = Start("", out string root))
            {
                // Without a logbook or server the program shows a message box and exits.
                ClickOkUntilExit(program);
                // The log is written only with the "debug" argument.
                Assert.False(File.Exists(Path.Combine(root, "Log", "dallatix_system.log")));
            }
        }

        /// <summary>Without logbook or server the program says so and exits once the user clicks the message box's
        /// OK, the only window named OK.</summary>
        internal static void ClickOkUntilExit(Process pProgram)
        {
            // xdotool exits with 0 once a window named exactly "OK" was found and clicked. It is
            // retried because the box may not exist yet, and the loop stops early if the program
            // has already ended.
            ProgramDriver.Wait(() => Process.Start(new ProcessStartInfo("xdotool", "search --name \"^OK$\" mousemove --window %1 5 5 click 1") { UseShellExecute = false }).WaitForExitCode() == 0 || pProgram.HasExited, "the message box");
            Assert.True(pProgram.WaitForExit(20000));
        }

        [Fact]
        public void LinksAndFiles_AreHandedToTheDesktop()
        {
            string document = Path.Combine(ApplicationData.Instance.UserFilesFolder, "DESKTOPDOC.PDF");
            // The upper-case file name matches UNIQUENAME=DESKTOPDOC below.
            File.WriteAllText(document, "%PDF-1.4");

            // Each is handed over whole, as one argument.
            string[] opened = ProgramDriver.OpenedOnDesktop(() =>
            {
                mDriver.Call("LoadView", "AircraftTypeListView");
                mDriver.Follow("?ACTION=SUGGEST_AIRCRAFT_TYPE");
                mDriver.Call("LoadView", "BackupView");
                mDriver.Follow("?ACTION=OPENBACKUPFOLDER");
                mDriver.Call("LoadView", "FlightsView");
                // Opens the documents of the logbook's first flight.
                mDriver.Follow("?ACTION=DOC&XID=" + Flight.List().First().ID);
                // The view changes without a page call to wait for, so the type name is polled.
                ProgramDriver.Wait(() => mDriver.CurrentView.GetType().Name == "DocumentListView", "the documents");
                mDriver.Follow("?ACTION=VIEW&UNIQUENAME=DESKTOPDOC");
            }, 3);
            // The three items appear in the order the actions ran: suggestion link, backup folder,
            // document path.
            Assert.Equal(new[] { "http://aircraft-data.example/AircraftTypeDataSuggest/", ApplicationHelper.LogbookBackupFolder, document }, opened);
        }

        [Fact]
        public void AutomaticBackup_IsListedAndRestored()
        {
            // A new empty folder makes a count of one file prove that the automatic backup was
            // made.
            ApplicationHelper.LogbookBackupFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DallatixBackups " + Guid.NewGuid().ToString("N"))).FullName;
            mDriver.Call("LoadView", "AutoBackupView");
            mDriver.Call("AutoBackupView_Loaded");
            ProgramDriver.Wait(() => Directory.GetFiles(ApplicationHelper.LogbookBackupFolder).Length == 1, "the automatic backup");
            mDriver.WaitForView<MainView>();
            // The aircraft is added after the backup, so a successful restore must remove it.
            ProgramDriver.NewAircraft("D-EBAK", "C182");

            mDriver.Call("LoadView", "BackupView");
            mDriver.Follow("?ACTION=SHOWAUTOBACKUPS");
            // Argument 3 is a JSON array of backups; Single requires exactly one.
            string name = (string)JArray.Parse((string)mDriver.WaitForPageCall("backupView_ShowAutoBackups")[3]).Single()["FileName"];
            mDriver.Follow("?ACTION=RESTOREAUTOBACKUP&BACKUPNAME=" + name + "&DATE=today");
            mDriver.WaitForPageCall("showAlertNotification", a => ((string)a[1]).Contains("DATED today"));
            mDriver.Follow("?ACTION=FIRSTALERTBUTTONCLICKED");
            // This message only appears after the alert's first button confirms the restore.
            mDriver.WaitForPageCall("showMessage", a => (string)a[1] == "Restore successful.");
            Assert.DoesNotContain(Aircraft.List(), a => a.Registration == "D-EBAK");
        }

        /// <summary>Starts Dallatix.exe with its data folder in a new home, holding the given files of this program's data folder.</summary>
        internal static Process Start(string pArguments, out string pRoot, params string[] pFiles)
        {
            string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DallatixHome_" + Guid.NewGuid().ToString("N"))).FullName;
            // The program takes its data folder under XDG_DATA_HOME; tests read its log and config
            // from here.
            pRoot = Directory.CreateDirectory(Path.Combine(home, ".local", "share", "Harbor Labs", "Dallatix")).FullName;
            // Files are copied from this test process's data folder.
            foreach (string file in pFiles)
                File.Copy(Path.Combine(ApplicationData.Instance.DataRootFolder, file), Path.Combine(pRoot, file));
            // Dallatix.exe is run from the test's base directory.
            var start = new ProcessStartInfo("mono", "Dallatix.exe " + pArguments) { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, ".local", "share");
            // MONO_IOMAP=all makes Mono tolerate Windows-style separators and case in paths.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(start);
        }

        /// <summary>Starts Dallatix.exe on a copy of this logbook and settings, closes its main view's window as a window manager does, and returns its data folder.</summary>
        private static string StartAndClose()
        {
            // Windows open before the start, so the new main window is the difference.
            string[] before = MainWindows();
            using (Process program = Start("debug", out string root, "dallatix.config", "mylogbook.sqlite"))
            {
                string window = null;
                ProgramDriver.Wait(() => (window = MainWindows().Except(before).FirstOrDefault()) != null, "the main window");
                // The log exists only because of the "debug" argument; mainView_Loaded there means
                // the main view has loaded.
                ProgramDriver.Wait(() => File.ReadAllText(Path.Combine(root, "Log", "dallatix_system.log")).Contains("mainView_Loaded"), "the main view");
                // The window manager's close request: a WM_DELETE_WINDOW client message.
                IntPtr display = XOpenDisplay(null);
                // A 64-bit XEvent where each field occupies one long: type, serial, send_event,
                // display, window, message_type, format, then the data.
                var message = new long[24];
                message[0] = 33; // ClientMessage
                // xdotool prints the window id in decimal.
                message[4] = long.Parse(window);
                message[5] = (long)XInternAtom(display, "WM_PROTOCOLS", false);
                // A format of 32 means the data is read as longs.
                message[6] = 32;
                message[7] = (long)XInternAtom(display, "WM_DELETE_WINDOW", false);
                // With no event mask and no propagation, the event goes to the client owning the
                // window.
                XSendEvent(display, (IntPtr)message[4], false, IntPtr.Zero, message);
                XCloseDisplay(display);
                bool ended = program.WaitForExit(10000);
                // Kill keeps a hung program from outliving the test before the assertion fails.
                if (!ended) program.Kill();
                Assert.True(ended, "still running 10 s after the close");
                Assert.Equal(0, program.ExitCode);
                return root;
            }
        }

        /// <summary>
        /// xdotool prints one matching window id per line; empty output yields an empty array.
        /// </summary>
        private static string[] MainWindows()
        {
            using (Process search = Process.Start(new ProcessStartInfo("xdotool", "search --name \"^Dallatix Pilot Logbook\"") { UseShellExecute = false, RedirectStandardOutput = true }))
                return search.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        [DllImport("libX11")] private static extern IntPtr XOpenDisplay(string pName);
        [DllImport("libX11")] private static extern IntPtr XInternAtom(IntPtr pDisplay, string pName, bool pOnlyIfExists);
        /// <summary>
        /// The event array is passed as the XEvent pointer.
        /// </summary>
        [DllImport("libX11")] private static extern int XSendEvent(IntPtr pDisplay, IntPtr pWindow, bool pPropagate, IntPtr pMask, long[] pEvent);
        [DllImport("libX11")] private static extern int XCloseDisplay(IntPtr pDisplay);
    }
}
