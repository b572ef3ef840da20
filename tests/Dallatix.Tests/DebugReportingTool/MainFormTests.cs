/*
 * Drives the debug reporting tool's MainForm through real button clicks. Each test points the
 * tool's static ApplicationHelper fields at a fresh temporary folder by reflection, shows the
 * form, clicks a button and pumps messages until a status text or file shows the job finished. On
 * success, the report test opens the written zip with SharpZipLib to check entry names, their
 * order and encryption. The launch test puts a shell script with the executable's name in the
 * current folder and on PATH, then restores both in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using QuanoNex;
using Xunit;

namespace Dallatix.Tests.DebugReportingTool
{
    // The tool's jobs, clicked on its own form. The data root is the tool's cached folder, pointed at a
    // temporary folder; the report goes where the tool writes it (the Personal folder) and is removed after.
    public class MainFormTests
    {
        /// <summary>
        /// Found by full type name; if that name changes this is null, and every reflective call
        /// below throws.
        /// </summary>
        static readonly Type Helper = typeof(MainForm).Assembly.GetType("DebugReportingTool.ApplicationHelper");

        static string NewDataRoot()
        {
            string lRoot = Path.Combine(Path.GetTempPath(), "drt-" + Guid.NewGuid().ToString("N"));
            // The "tmp" folder is made up front; the zip test expects the description file to be
            // written there.
            Directory.CreateDirectory(Path.Combine(lRoot, "tmp"));
            // Replaces the tool's cached data root; mLogFolder is reset to null alongside, so it
            // no longer holds an earlier test's root.
            Helper.GetField("mDataRootFolder", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, lRoot);
            Helper.GetField("mLogFolder", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return lRoot;
        }

        /// <summary>
        /// Reads a public static property of the helper by name; the cast throws if its value isn't
        /// a string.
        /// </summary>
        static string Get(string pName) => (string)Helper.GetProperty(pName).GetValue(null);

        /// <summary>
        /// Searches nested controls too; throws IndexOutOfRangeException when no control has that
        /// name.
        /// </summary>
        static Control Find(Form pForm, string pName) => pForm.Controls.Find(pName, true)[0];

        // Clicks a button and pumps messages until pDone holds (the report is zipped on a pool thread).
        static void Click(Form pForm, string pButton, Func<bool> pDone)
        {
            ((Button)Find(pForm, pButton)).PerformClick();
            // Waits 15 seconds at most; on timeout the loop just stops and the caller's assert
            // reports the failure.
            DateTime lEnd = DateTime.Now.AddSeconds(15);
            while (!pDone() && DateTime.Now < lEnd)
            {
                // Lets the form process queued messages while waiting, so label updates and click
                // handlers can run on this thread.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        [Fact]
        public void GenerateReport_NothingFoundAndFieldsEmpty_Fails()
        {
            // The root is set before the form is built, with nothing written in it and no fields
            // filled, so generation has nothing to report.
            NewDataRoot();
            using (MainForm lForm = new MainForm())
            {
                lForm.Show();
                Label lStatus = (Label)Find(lForm, "statusLabel");
                Click(lForm, "btnSendInfo", () => lStatus.Text == "Failed to generate");
                Assert.Equal("Failed to generate", lStatus.Text);
            }
        }

        [Fact]
        public void GenerateReport_ZipsFoundFilesAndDescription()
        {
            using (MainForm lForm = new MainForm())
            {
                lForm.Show();
                Label lStatus = (Label)Find(lForm, "statusLabel");
                // The root is switched after the form is shown, so the click sees the files
                // written below.
                string lRoot = NewDataRoot();
                Directory.CreateDirectory(Path.Combine(lRoot, "Log"));
                File.WriteAllText(Path.Combine(lRoot, "dallatix.config"), "<config/>");
                File.WriteAllText(Path.Combine(lRoot, "Log", "dallatix_system.log"), "log");
                File.WriteAllText(Path.Combine(lRoot, "SyncLog.txt"), "sync");
                Find(lForm, "issue").Text = "Crash";
                Find(lForm, "helpdeskId").Text = "HD-7";
                Find(lForm, "description").Text = "On save";
                // The report path is read before the click so the finally block can remove the
                // zip.
                string lReport = Get("OutputReportPath");
                Click(lForm, "btnSendInfo", () => lStatus.Text == "Report has been generated");
                Assert.Equal("Report has been generated", lStatus.Text);
                try
                {
                    using (ZipFile lZip = new ZipFile(lReport))
                    {
                        ZipEntry[] lEntries = lZip.Cast<ZipEntry>().ToArray();
                        // Assert.Equal compares sequences, so entry order matters: config, system
                        // log, sync log, then description.
                        Assert.Equal(new[] { "dallatix.config", "dallatix_system.log", "SyncLog.txt", "description.txt" }, lEntries.Select(e => e.Name));
                        Assert.All(lEntries, e => Assert.True(e.IsCrypted));
                    }
                    // The description is expected in the root's tmp folder, joined with the
                    // platform newline, helpdesk id first.
                    Assert.Equal(string.Join(Environment.NewLine, "Helpdesk Id: HD-7", "Issue: Crash", "Description: On save"),
                        File.ReadAllText(Path.Combine(lRoot, "tmp", "description.txt")));
                }
                finally
                {
                    File.Delete(lReport);
                }
            }
        }

        [Fact]
        public void GenerateReport_ReportCannotBeWritten_FailsAndTheToolStaysOpen()
        {
            using (MainForm lForm = new MainForm())
            {
                lForm.Show();
                Label lStatus = (Label)Find(lForm, "statusLabel");
                NewDataRoot();
                Find(lForm, "issue").Text = "Crash";
                // A folder in the report's place: the zip cannot be written.
                string lReport = Get("OutputReportPath");
                Directory.CreateDirectory(lReport);
                try
                {
                    Click(lForm, "btnSendInfo", () => lStatus.Text == "Failed to generate");
                    Assert.Equal("Failed to generate", lStatus.Text);
                }
                finally
                {
                    // The recursive delete removes the blocking folder so later tests can write a
                    // report at that path.
                    Directory.Delete(lReport, true);
                }
            }
        }

        [Fact]
        public void LaunchDallatix_StartsDallatixExeWithDebugArgument()
        {
            // A script named Dallatix.exe in the current folder and on the PATH records the arguments it is started with.
            string lDir = NewDataRoot();
            string lArgs = Path.Combine(lDir, "args.txt");
            string lExe = Path.Combine(lDir, "Dallatix.exe");
            // The script echoes its arguments into args.txt; it needs /bin/sh and chmod, so this
            // test relies on a Unix-like host.
            File.WriteAllText(lExe, "#!/bin/sh\necho \"$@\" > '" + lArgs + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x '" + lExe + "'").WaitForExit();
            string lPath = Environment.GetEnvironmentVariable("PATH");
            // Prepending puts this script ahead of any other program of the same name on PATH.
            Environment.SetEnvironmentVariable("PATH", lDir + Path.PathSeparator + lPath);
            string lCurrent = Environment.CurrentDirectory;
            Environment.CurrentDirectory = lDir;
            try
            {
                using (MainForm lForm = new MainForm())
                {
                    lForm.Show();
                    // Done only once args.txt exists and is non-empty, since the file may appear
                    // before echo has written to it.
                    Click(lForm, "btnLanchDallatix", () => File.Exists(lArgs) && File.ReadAllText(lArgs).Length > 0);
                }
                // Trim drops the newline echo appends.
                Assert.Equal("debug", File.ReadAllText(lArgs).Trim());
            }
            finally
            {
                // Restored in finally so later tests don't run from the temporary folder or with
                // the altered PATH.
                Environment.CurrentDirectory = lCurrent;
                Environment.SetEnvironmentVariable("PATH", lPath);
            }
        }
    }
}
