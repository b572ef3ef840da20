/*
 * Runs one window that starts Dallatix with a debug argument and later packs its settings file,
 * log, sync log, subscription page and the text typed into the form into a password-protected
 * archive in the user's documents folder. File paths come from ApplicationHelper. The archive is
 * written by ZipHelper.CreateZipFile on a pool thread, which sends every control change back
 * through Invoke. The folder button stays hidden until an archive has been written, then shows
 * that archive selected in Explorer.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using DebugReportingTool.Properties;
using DebugReportingTool;

namespace QuanoNex
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
            this.Icon = Resources.icon;
            // Kept hidden until a report has been written, so Explorer is not pointed at a file
            // that does not exist yet.
            btnShowReport.Visible = false;
            progressBox.Image =  DebugReportingTool.Properties.Resources.info;
            statusLabel.Text = "Please launch Dallatix in debug mode using corresponding top button and then please try to recreate the issue. Then please fill the form (all fields are optional, but will help us a lot) and generate the report using the bottom button and then and send the report to Support team. Thank you for your patience and understanding.";
        }

        /// <summary>
        /// Any running Dallatix instance is killed first so the one started here is the only one,
        /// running with the debug argument. A failed start is swallowed and the status label is
        /// left unchanged.
        /// </summary>
        private void btnLanchDallatix_Click(object sender, EventArgs e)
        {
            try
            {
                CloseDallatixApplication();

                ProcessStartInfo lProcessInfo = new ProcessStartInfo()
                {
                    FileName = "Dallatix.exe",
                    Arguments = "debug"
                };
                // The file name is relative, so the start relies on Dallatix.exe being found from
                // the current directory or the system path.
                Process.Start(lProcessInfo);
            }
            catch (Exception)
            {

            }
        }

        private void btnSendInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // Dallatix is killed first so its settings and log files are no longer being
                // written while they are read into the archive.
                CloseDallatixApplication();

                // A file is listed only if it exists at this moment, so a missing file is left out
                // instead of making the archive fail. Files are added in this order: settings,
                // log, subscription page, sync log, then description.
                List<string> filePathList = new List<string>();

                if (File.Exists(ApplicationHelper.AppSettingsFilePath))
                {
                    filePathList.Add(ApplicationHelper.AppSettingsFilePath);
                }

                if (File.Exists(ApplicationHelper.LogFilePath))
                {
                    filePathList.Add(ApplicationHelper.LogFilePath);
                }

                if (File.Exists(ApplicationHelper.SubscriptionStatusWizardPath))
                {
                    filePathList.Add(ApplicationHelper.SubscriptionStatusWizardPath);
                }

                if (File.Exists(ApplicationHelper.SyncLogFilePath))
                {
                    filePathList.Add(ApplicationHelper.SyncLogFilePath);
                }

                // Only the first line written has no leading newline. For example, if only Issue
                // is filled in, the text starts with a line break followed by "Issue: ...".
                if (issue.Text != string.Empty || helpdeskId.Text != string.Empty || description.Text != string.Empty)
                {
                    StringBuilder lBuffer = new StringBuilder();
                    
                    if (helpdeskId.Text != string.Empty)
                    {
                        lBuffer.AppendFormat("Helpdesk Id: {0}", helpdeskId.Text);
                    }

                    if (issue.Text != string.Empty)
                    {
                        lBuffer.AppendFormat("{0}Issue: {1}", Environment.NewLine, issue.Text);
                    }

                    if (description.Text != string.Empty)
                    {
                        lBuffer.AppendFormat("{0}Description: {1}", Environment.NewLine, description.Text);
                    }

                    // This replaces any earlier description.txt. If the tmp folder is missing,
                    // WriteAllText throws and the outer catch shows the failure.
                    File.WriteAllText(ApplicationHelper.DescriptionFilePath, lBuffer.ToString());

                    filePathList.Add(ApplicationHelper.DescriptionFilePath);
                }

                // The list is empty only when none of the four files exist and all three fields
                // are blank. In that case the failure is shown right away.
                if (filePathList.Count > 0)
                {
                    // The handler returns right after queuing this work, so the form stays
                    // responsive while the archive is built.
                    ThreadPool.QueueUserWorkItem((v) =>
                    {
                        progressBox.Invoke(new MethodInvoker(() =>
                        {
                            progressBox.Image = Resources.animated_progress;
                        }));
                        statusLabel.Invoke(new MethodInvoker(() =>
                        {
                            statusLabel.Text = "Please wait...";
                        }));
                    
                        // An exception thrown here happens on the pool thread, outside the try
                        // block of this handler, so it is caught and reported here instead.
                        try
                        {
                        // OutputReportPath is read here and read again when the folder button is
                        // clicked. If the day changes in between, Explorer is pointed at the name
                        // for the new date.
                        ZipHelper.CreateZipFile(filePathList.ToArray(), ApplicationHelper.OutputReportPath, "<zip-password>");

                        statusLabel.Invoke(new MethodInvoker(() =>
                        {
                            statusLabel.Text = "Report has been generated";
                        }));
                        progressBox.Invoke(new MethodInvoker(() =>
                        {
                            progressBox.Image = Resources.success;
                        }));
                        btnShowReport.Invoke(new MethodInvoker(() =>
                        {
                            btnShowReport.Visible = true;
                        }));
                        }
                        catch (Exception)
                        {
                            // One Invoke also updates progressBox, because both controls belong to
                            // the same UI thread.
                            statusLabel.Invoke(new MethodInvoker(() =>
                            {
                                statusLabel.Text = "Failed to generate";
                                progressBox.Image = Resources.error;
                            }));
                        }
                    });
                }
                else
                {
                    // This runs on the UI thread, so the controls are set directly without Invoke.
                    statusLabel.Text = "Failed to generate";
                    progressBox.Image = Resources.error;
                }
            }
            catch (Exception)
            {
                statusLabel.Text = "Failed to generate";
                progressBox.Image = Resources.error;
                return;
            }
        }

        /// <summary>
        /// Kills every process named Dallatix without waiting for it to exit, so its files may
        /// still be held open briefly afterwards.
        /// </summary>
        private void CloseDallatixApplication()
        {
            // The name is matched without ".exe". When nothing is running, the array is empty and
            // nothing is killed. If Kill throws, the exception goes to the caller's catch: the
            // launch handler then skips starting Dallatix, and the report handler shows the
            // failure.
            Process[] Processes = Process.GetProcessesByName("Dallatix");
            foreach (Process proc in Processes)
            {
                proc.Kill();
            }
        }

        private void btnShowReport_Click(object sender, EventArgs e)
        {
            try
            {
                // /select opens the folder with the report highlighted. The quotes keep a path
                // that contains spaces together as one argument.
                String argument = "/select, \"" + ApplicationHelper.OutputReportPath + "\"";
                System.Diagnostics.Process.Start("explorer.exe", argument);
            }
            catch (Exception)
            {
            }
        }
    }
}
