/*
 * Drives the backup and restore screen: ProcessRequest takes actions from the page and either
 * renders a section through CallJS or shows a confirmation alert. Each alert method stores a
 * BackupOption in mBackupOption, and a later FIRSTALERTBUTTONCLICKED action runs the step that
 * option names, so the alert must come before the click is handled. Local backups and restores go
 * through LogbookBackup with a folder or file dialog. Automatic backups are listed from
 * LogbookBackupFolder, and offsite safes are listed from an XML gateway response. Offsite upload
 * and download run on the thread pool, moving the file in chunks while reporting progress to the
 * page.
 */
using CommonLibrary.Logging;
using Newtonsoft.Json;
using Dallatix.Core;
using Dallatix.Core.LogBackup;
using Dallatix.Core.Network;
using Dallatix.Core.Ralrevia;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using TinyIoC;

namespace Dallatix
{
    /// <summary>
    /// Web view for backup and restore. The fields below carry state from a confirmation alert to
    /// the click that answers it, so only one pending operation is held at a time.
    /// </summary>
    internal class BackupView : BaseWebView
    {
        /// <summary>
        /// Pending operation chosen by the last alert shown, which FirstAlertButtonClicked switches
        /// on. RestoreLocalConfirm is an intermediate stage that leads to a second alert before
        /// RestoreLocal runs.
        /// </summary>
        private enum BackupOption
        {
            BackupLocal,
            RestoreLocal,
            RestoreLocalConfirm,
            BackupOffsite,
            RestoreOffsite,
            RestoreAutoBackup
        }

        #region Properties
        public override String Url
        {
            get { return AssetHelper.BackupViewUrl; }
        }

        public override String Path
        {
            get { return AssetHelper.BackupViewPath; }
        }
        #endregion

        #region Constants
        /// <summary>
        /// Upload block size in bytes (16 KiB). A 40,000-byte file goes up as 16384 + 16384 + 7232
        /// bytes in three POSTs.
        /// </summary>
        private const Int32 CHUNK_SIZE = 16384;
        #endregion

        #region Fields
        /// <summary>
        /// Set by each Show...Message method and read when the first alert button is clicked. As an
        /// enum field it starts as BackupLocal until an alert sets it.
        /// </summary>
        private BackupOption mBackupOption;
        /// <summary>
        /// Slot id from the WEBBACKUPID query value, kept until the confirming click passes it to
        /// OffsiteFunction. Empty slots beyond the server list use 0.
        /// </summary>
        private Int32 mWebBackupId;
        /// <summary>
        /// File name of the chosen automatic backup, joined with LogbookBackupFolder by
        /// RestoreAutoBackup.
        /// </summary>
        private String mAutoBackupName;
        /// <summary>
        /// Unescaped date text, used only inside the restore warning.
        /// </summary>
        private String mAutoBackupDate;

        #endregion

        #region Constructors

        public BackupView(BaseWebForm webForm, Boolean pIsModal) : base(webForm, pIsModal) { }

        #endregion

        #region Public Methods
        /// <summary>
        /// Entry point once the page has loaded; the screen opens on the notices section.
        /// </summary>
        public void BackupView_Loaded()
        {
            ShowNotices();
        }

        /// <summary>
        /// Dispatches one page request. An empty dictionary does nothing; otherwise the ACTION key
        /// must be present, and any action not listed is ignored. Some actions read extra keys:
        /// RESTOREAUTOBACKUP needs BACKUPNAME and DATE, and the two offsite actions need
        /// WEBBACKUPID, which Convert.ToInt32 rejects with an exception if it is not numeric.
        /// </summary>
        public override void ProcessRequest(Dictionary<String, String> pActionType)
        {
            if (pActionType.Count != 0)
            {
                String action = pActionType["ACTION"];
                switch (action)
                {
                    case "SHOWPRINT":
                        ShowPrintView();
                        break;

                    case "SHOWMYACCOUNT":
                        ShowMyAccountView();
                        break;

                    case "SHOWBACKUPMENU":
                        ShowBackupMenu();
                        break;

                    case "SHOWNOTICES":
                        ShowNotices();
                        break;

                    case "SHOWAUTOBACKUPS":
                        ShowAutoBackups();
                        break;

                    case "MAKELOCALBACKUP":
                        ShowLocalBackupMessage();
                        break;

                    case "RESTORELOCALBACKUP":
                        ShowRestoreBackupMessage();
                        break;

                    case "RESTOREAUTOBACKUP":
                        // The name matches a FileName value that ShowAutoBackups sends to the
                        // page. The date is stored before the alert so the warning text can
                        // include it.
                        mAutoBackupName = pActionType["BACKUPNAME"];
                        mAutoBackupDate = Uri.UnescapeDataString(pActionType["DATE"]);
                        ShowRestoreAutoBackupMessage();
                        break;

                    case "RESTOREFROMDAT":
                        ShowRestoreFromDAT();
                        break;

                    case "OFFSITEBACKUP":
                        ShowOffsiteBackup();
                        break;

                    // Runs whatever operation the most recent alert staged in mBackupOption.
                    case "FIRSTALERTBUTTONCLICKED":
                        FirstAlertButtonClicked();
                        break;

                    case "OPENBACKUPFOLDER":
                        OpenBackupFolder();
                        break;

                    case "CHANGEBACKUPFOLDER":
                        ChangeAutoBackupFolder();
                        break;

                    case "MAKEOFFSITEBACKUP":
                        // The id is saved now because the upload only runs on the later confirming
                        // click.
                        mWebBackupId = Convert.ToInt32(pActionType["WEBBACKUPID"]);
                        ShowBackupOffsiteBackupMessage();
                        break;

                    case "MAKEOFFSITERESTORE":
                        mWebBackupId = Convert.ToInt32(pActionType["WEBBACKUPID"]);
                        ShowRestoreOffsiteBackupMessage();
                        break;
                }
            }
        }

        private void ShowPrintView()
        {
            ApplicationHelper.OpenUrl_Printing(String.Empty, true);
        }

        private void ShowMyAccountView()
        {
            new MyAccountView(CurrentWebForm, false).Show(false);
        }

        /// <summary>
        /// Shows the menu section. An empty header image setting is passed as an empty string
        /// rather than converted to a file URL.
        /// </summary>
        private void ShowBackupMenu()
        {
            // Get backup restore header
            String headerUrl = RalreviaHelper.Images.BACKUP_RESTORE_HEADER != String.Empty ? RalreviaHelper.Images.BACKUP_RESTORE_HEADER.ToFileUrl() : String.Empty;

            // Call JS
            CallJS("backupView_ShowMenu", headerUrl);
        }

        /// <summary>
        /// Same header rule as the menu, plus appData.UserFilesFolder as a second argument to the
        /// page.
        /// </summary>
        private void ShowNotices()
        {
            // Get backup restore header
            String headerUrl = RalreviaHelper.Images.BACKUP_RESTORE_HEADER != String.Empty ? RalreviaHelper.Images.BACKUP_RESTORE_HEADER.ToFileUrl() : String.Empty;

            // Call JS
            CallJS("backupView_ShowNotices", headerUrl, appData.UserFilesFolder);
        }

        /// <summary>
        /// Lists automatic backups newest first. Each entry becomes a JSON object with Date and
        /// FileName; the date is the UTC creation time as day, short month, year and 24-hour time.
        /// The enabled flag is sent as the lowercase text true or false.
        /// </summary>
        private void ShowAutoBackups()
        {
            // resolve autobackups.
            var files = GetLocalAutoBackupFiles()
             .Select(x => new { Date = x.CreationTimeUtc.ToString("dd MMM yyyy HH:mm"), FileName = x.Name });

            // Get backup restore header
            String headerUrl = RalreviaHelper.Images.BACKUP_RESTORE_HEADER != String.Empty ? RalreviaHelper.Images.BACKUP_RESTORE_HEADER.ToFileUrl() : String.Empty;

            // Call JS
            CallJS("backupView_ShowAutoBackups", headerUrl, ApplicationHelper.LogbookBackupFolder, ApplicationData.Instance.AutoBackupEnabled.ToString().ToLowerInvariant(), JsonConvert.SerializeObject(files));
        }

        /// <summary>
        /// Stages a local backup; the folder dialog opens only after the user confirms with the
        /// first button.
        /// </summary>
        private void ShowLocalBackupMessage()
        {
            mBackupOption = BackupOption.BackupLocal;

            // Show message to user
            // Txt - After you click ... Cancel
            String msg = "After you click 'OK', Dallatix will prompt you for the location where you want to make a backup to.  This can be a local folder on this device or your network or an attached storage device such as a storage drive, memory card, or memory stick.";
            ShowAlertNotification("Dallatix", msg, "OK", "Cancel", ViewName);
        }

        /// <summary>
        /// First of two confirmations for restoring from a chosen .SBU file. Confirming leads to
        /// ShowRestoreBackupConfirmMessage, not straight to the restore.
        /// </summary>
        private void ShowRestoreBackupMessage()
        {
            mBackupOption = BackupOption.RestoreLocalConfirm;

            // Show message to user
            // Txt - This feature will allow .... continue?
            String msg = "This feature will allow you to restore from a .SBU backup file. It is absolutely crucial that you know what you are doing and have made (preferably several) backups of your known good data before using this restore feature, as use of this restore feature could lead to loss or corruption of some or all of your data.   Are you sure you want to proceed?";
            ShowAlertNotification("Dallatix", msg, "Yes", "No", ViewName);
        }

        /// <summary>
        /// Stages the restore of the automatic backup named in mAutoBackupName; the warning quotes
        /// mAutoBackupDate.
        /// </summary>
        private void ShowRestoreAutoBackupMessage()
        {
            mBackupOption = BackupOption.RestoreAutoBackup;

            // Show message to user
            String msg = "VERY VERY VERY VERY IMPORTANT WARNING:<br/><br/>YOU ARE ABOUT TO OVERWRITE YOUR CURRENT LOGBOOK DATA WITH THE SNAPSHOT/BACKUP OF YOUR LOGBOOK DATA DATED " + mAutoBackupDate + ".<br/>This will overwrite any data that you have currently in Dallatix with whatever is in this backup.<br/><br/>THIS IS IRREVERSABLE AND PERMANENT.<br/><br/>Are you sure you want to proceed?";
            ShowAlertNotification("Dallatix", msg, "Yes", "No", ViewName);
        }

        /// <summary>
        /// Stages an upload into the slot held in mWebBackupId.
        /// </summary>
        private void ShowBackupOffsiteBackupMessage()
        {
            mBackupOption = BackupOption.BackupOffsite;

            String msg = @"You about to create an offsite backup of your key logbook data.  This will typically take several minutes (depending on the speed of your Internet connection and the size of your logook file).<br/>Proceed?";            
            
            ShowAlertNotification("Dallatix", msg, "Yes", "No", ViewName);
        }

        /// <summary>
        /// Stages a download from the slot in mWebBackupId that replaces the local logbook data.
        /// </summary>
        private void ShowRestoreOffsiteBackupMessage()
        {
            mBackupOption = BackupOption.RestoreOffsite;

            String msg = "You are about to overwrite the logbook data file on your PC with a logbook data file from offsite backup.<br/>Are you absolutely, 100% sure you want to do this?";
            ShowAlertNotification("Dallatix", msg, "Yes", "No", ViewName);
        }

        private void ShowRestoreFromDAT()
        {
            // Get backup restore header
            String headerUrl = RalreviaHelper.Images.BACKUP_RESTORE_HEADER != String.Empty ? RalreviaHelper.Images.BACKUP_RESTORE_HEADER.ToFileUrl() : String.Empty;

            // Call JS
            CallJS("backupView_ShowRestoreFromDAT", headerUrl);
        }

        /// <summary>
        /// Builds the offsite safes panel. The backup host must be reachable; the method then
        /// fetches the slot list for the encoded user email, with the current tick count as rd so
        /// each request URL differs. The XML root carries allowedBackups and child backup elements.
        /// One table cell is rendered per allowed slot, and the row is handed to the page before
        /// the panel itself is shown.
        /// </summary>
        private void ShowOffsiteBackup()
        {
            // check for offline status
            if (TinyIoCContainer.Current.Resolve<Reachability>().IsHostReachable("www.offsite-backup.example"))
            {
                ApplicationData appData = TinyIoCContainer.Current.Resolve<ApplicationData>();
                // Template arguments are {0} the gateway base, {1} the encoded email and {2} the
                // tick count. ServiceAddress.Resolve maps the built address before the request.
                String offlineGateWay = "{0}OffsiteBackupGateway.aspx?action=listbackups&ud={1}&rd={2}";
                String productionGateway = "https://www.offsite-backup.example/";                
                String encryptedUserName = appData.UserEmail.SimpleEncode();
                // The request is synchronous, so this call blocks until the gateway answers.
                HttpWebResponse response = (HttpWebResponse)(HttpWebRequest.Create(ServiceAddress.Resolve(String.Format(offlineGateWay, productionGateway, encryptedUserName, DateTime.Now.Ticks.ToString()))).GetResponse());
                XmlDocument document = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities while
                // loading.
                document.XmlResolver = null;

                using (Stream stream = response.GetResponseStream())
                {
                    // A response that is not valid XML is logged and leaves document null, so
                    // nothing is rendered and no message is shown.
                    try
                    {
                        document.Load(stream);
                    }
                    catch (Exception ex)
                    {
                        DLogger.WriteLog(ex);
                        document = null;
                    }
                }

                if (document != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<tr>");

                    Int32 numberOfBackupOffsite;                    
                    // The slot count falls back to 5 when allowedBackups is not an integer. It
                    // decides how many cells are drawn, whatever number of backup elements came
                    // back.
                    if (!Int32.TryParse(document.DocumentElement.Attributes["allowedBackups"].Value.Trim(), out numberOfBackupOffsite))
                    {
                        numberOfBackupOffsite = 5;
                    }
                    // Only backup elements directly under a root named backups are read, in
                    // document order, and that order sets the safe numbers.
                    XmlNodeList backupList = document.SelectNodes("backups/backup");
                    XmlNode backupItem = null;                    

                    // With allowedBackups 5 and three backup elements, cells 1 to 3 come from the
                    // XML and cells 4 and 5 are drawn empty with slot id 0. Cells alternate
                    // backup_even and backup_odd, starting with even at index 0.
                    for (Int32 i = 0; i < numberOfBackupOffsite; i++)
                    {
                        if (i < backupList.Count)
                        {
                            backupItem = backupList[i];
                            if (backupItem != null)
                            {
                                String webBackupId = backupItem.Attributes["webBackupId"].Value;

                                sb.AppendFormat("<td class=\"{0}\" valign=\"top\">", (i % 2 == 1) ? "backup_odd" : "backup_even");
                                sb.Append("<table width=\"100%\" cellspacing=\"0\" cellpadding=\"3\" border=\"0\" style=\"padding:5px;\">");
                                sb.Append("<tr>");
                                sb.AppendFormat("<td style=\"text-align:center;font-size:20px;padding-bottom:40px;\" colspan=\"2\">Safe #{0}</td>", i + 1);
                                sb.Append("</tr>");

                                // An empty slot offers only Backup; a filled slot shows its
                                // creation time and offers both Backup and Restore. The links use
                                // the same ACTION and WEBBACKUPID keys that ProcessRequest reads.
                                if (backupItem.Attributes["isEmpty"].Value == "1")
                                {
                                    sb.Append("<tr>");
                                    sb.AppendFormat("<td class=\"backup_offsite_backup_label_empty\" colspan=\"2\">{0}</td>", "empty");
                                    sb.Append("</tr>");
                                    sb.Append("<tr>");
                                    sb.AppendFormat("<td align=\"left\"><br/><br/><a href=\"?ACTION=MAKEOFFSITEBACKUP&WEBBACKUPID={0}\" style=\"{1}\">Backup</a></td>", webBackupId, "color:#0000ff;text-decoration:none;");
                                }
                                else
                                {
                                    // dateCreated must match yyyyMMddTHHmmss exactly or ParseExact
                                    // throws. It is displayed with a UTC suffix and is not
                                    // converted.
                                    DateTime dateCreated = DateTime.ParseExact(backupItem.Attributes["dateCreated"].Value, "yyyyMMddTHHmmss", CultureInfo.InvariantCulture);

                                    sb.Append("<tr>");
                                    sb.AppendFormat("<td class=\"backup_offsite_backup_label\" colspan=\"2\">{0}</td>", (dateCreated.ToString("dd MMM yyyy HH:mm") + " UTC"));
                                    sb.Append("</tr>");
                                    sb.Append("<tr>");
                                    sb.AppendFormat("<td align=\"left\"><br/><br/><a href=\"?ACTION=MAKEOFFSITEBACKUP&WEBBACKUPID={0}\" style=\"{1}\">Backup</a></td>", webBackupId, "color:#0000ff;text-decoration:none;");
                                    sb.AppendFormat("<td align=\"right\"><br/><br/><a href=\"?ACTION=MAKEOFFSITERESTORE&WEBBACKUPID={0}\" style=\"{1}\">Restore</a></td>", webBackupId, "color:#0000ff;text-decoration:none;");
                                }

                                sb.Append("</tr>");
                                sb.Append("</table>");
                                sb.Append("</td>");
                            }
                        }
                        else
                        {
                            // Slots beyond the returned list have no server id, so their Backup
                            // link carries 0.
                            sb.AppendFormat("<td class=\"{0}\" valign=\"top\">", (i % 2 == 1) ? "backup_odd" : "backup_even");
                            sb.Append("<table width=\"100%\" cellspacing=\"0\" cellpadding=\"3\" border=\"0\" style=\"padding:5px;\">");
                            sb.Append("<tr>");
                            sb.AppendFormat("<td style=\"text-align:center;font-size:20px;padding-bottom:40px;\" colspan=\"2\">Safe #{0}</td>", i + 1);
                            sb.Append("</tr>");

                            sb.Append("<tr>");
                            sb.AppendFormat("<td class=\"backup_offsite_backup_label_empty\" colspan=\"2\">{0}</td>", "empty");
                            sb.Append("</tr>");
                            sb.Append("<tr>");
                            sb.AppendFormat("<td align=\"left\"><br/><br/><a href=\"?ACTION=MAKEOFFSITEBACKUP&WEBBACKUPID={0}\" style=\"{1}\">Backup</a></td>", 0, "color:#0000ff;text-decoration:none;");

                            sb.Append("</tr>");
                            sb.Append("</table>");
                            sb.Append("</td>");
                        }
                    }

                    sb.Append("</tr>");

                    // The safes row is sent before the panel is shown.
                    CallJS("backupView_AppendOffsiteBackupSafes", sb.ToString());

                    // Get offsite backup top
                    String offsiteBackupTopUrl = RalreviaHelper.Images.OFFSITE_BACKUP_TOP != String.Empty ? RalreviaHelper.Images.OFFSITE_BACKUP_TOP.ToFileUrl() : String.Empty;

                    // Call JS
                    CallJS("backupView_ShowOffsiteBackup", offsiteBackupTopUrl);
                }
            }
            else
            {
                // Show message to user
                // Txt - Sorry, I could not connect ... later.
                String msg = "Sorry, I could not connect to the Offsite Backup system.  You must be online to use this feature.  If you are online, the system may be temporarily unavailable and so please try again later.";
                // When the host is unreachable, no request is made and only this message appears.
                ShowMessage("Dallatix", msg);
            }
        }

        /// <summary>
        /// Acts on the option staged by the last alert. For a local restore this runs twice: the
        /// first click moves RestoreLocalConfirm to RestoreLocal through a second alert, and the
        /// next click opens the file picker.
        /// </summary>
        private void FirstAlertButtonClicked()
        {
            switch (mBackupOption)
            {
                case BackupOption.BackupLocal:
                    MakeLocalBackup();
                    break;

                case BackupOption.RestoreLocal:
                    RestoreLocalBackup();
                    break;

                case BackupOption.RestoreLocalConfirm:
                    ShowRestoreBackupConfirmMessage();
                    break;

                case BackupOption.BackupOffsite:
                    OffsiteFunction(BackupOption.BackupOffsite, mWebBackupId);
                    break;

                case BackupOption.RestoreOffsite:
                    OffsiteFunction(BackupOption.RestoreOffsite, mWebBackupId);
                    break;

                case BackupOption.RestoreAutoBackup:
                    RestoreAutoBackup();
                    break;
            }
        }

        /// <summary>
        /// Second confirmation. Switching mBackupOption to RestoreLocal here means the next
        /// first-button click performs the restore.
        /// </summary>
        private void ShowRestoreBackupConfirmMessage()
        {
            mBackupOption = BackupOption.RestoreLocal;

            // Show message to user
            // Txt - Just to confirm(experience has shown this to be necessary) ... continue? 
            String msg = "Just to confirm (experience has shown this to be necessary), but are you 100% sure that you have read the warnings offered in the first page of the backup/restore screens and understand that data loss or corruption may occur if you use this restore feature?  If you have any doubts at all, please contact our technical support before using this feature.  Do you want to continue?  If you click 'yes', you will be presented with a dialog box from which you can select a .SBU backup file to restore.";
            ShowAlertNotification("Dallatix", msg, "Yes", "No", ViewName);
        }

        /// <summary>
        /// Hands the backup folder path to the system opener; any failure is only logged.
        /// </summary>
        private void OpenBackupFolder()
        {
            try
            {
                AppDelegate.Instance.OpenUrlInSystemBrowser(ApplicationHelper.LogbookBackupFolder);
            }
            catch (Exception ex)
            {
                DLogger.WriteLog(ex);
            }
        }

        /// <summary>
        /// Lets the user pick the automatic backup folder, starting at the current one. On OK with
        /// a path it stores the folder and reloads the list; on cancel nothing changes.
        /// </summary>
        private void ChangeAutoBackupFolder()
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.SelectedPath = ApplicationHelper.LogbookBackupFolder;
            fbd.ShowNewFolderButton = true;
            if (fbd.ShowDialog() == DialogResult.OK && !String.IsNullOrEmpty(fbd.SelectedPath))
            {
                ApplicationHelper.LogbookBackupFolder = fbd.SelectedPath;
                ShowAutoBackups();
            }
        }

        /// <summary>
        /// Writes a backup into a folder the user picks, starting at the Personal folder, with
        /// LogbookBackup choosing the file name within it. Cancelling does nothing. Demo accounts
        /// get a notice instead of a backup, and the result of ExecuteBackupProcess picks the
        /// success or failure message.
        /// </summary>
        private void MakeLocalBackup()
        {
            LogbookBackup logbookBackup = new LogbookBackup(new BitReversedZipMethod());
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            fbd.ShowNewFolderButton = true;
            if (fbd.ShowDialog() == DialogResult.OK && !String.IsNullOrEmpty(fbd.SelectedPath))
            {
                String backupFileName = logbookBackup.GetBackupFileFullPath(fbd.SelectedPath);
                if (!ApplicationData.Instance.IsDemoAccount)
                {
                    if (logbookBackup.ExecuteBackupProcess(backupFileName))
                    {
                        // Show message to user
                        // Txt - Backup successful.
                        String msg = "Backup successful.";
                        ShowMessage("Dallatix", msg);
                    }
                    else
                    {
                        // Show message to user
                        // Txt - Backup failed.
                        String msg = "Backup failed.";
                        ShowMessage("Dallatix", msg);
                    }
                }
                else
                {
                    // Show message to user
                    // Txt - Thank ... in demo mode.
                    String msg = "Thank you for evaluating Dallatix!  The feature you selected is not available while in demo mode.";
                    ShowMessage("Dallatix", msg);
                }
            }
        }

        /// <summary>
        /// Restores from a user-picked .SBU file, and cancelling leaves the name empty so nothing
        /// happens. ExecuteRestoreProcess returns null or empty on success; any other text is shown
        /// to the user as the failure reason.
        /// </summary>
        private void RestoreLocalBackup()
        {
            LogbookBackup logbookBackup = new LogbookBackup(new BitReversedZipMethod());
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Select SBU Dallatix Backup file to restore";
            ofd.Filter = "Dallatix Backup File (*.SBU)|*.SBU";
            ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            DialogResult dr = ofd.ShowDialog();
            String backupFileName = String.Empty;
            if (dr == DialogResult.OK)
            {
                backupFileName = ofd.FileName;
            }

            if (!String.IsNullOrWhiteSpace(backupFileName))
            {
                if (!ApplicationData.Instance.IsDemoAccount)
                {
                    String msg = logbookBackup.ExecuteRestoreProcess(backupFileName);
                    if (String.IsNullOrEmpty(msg))
                    {
                        // Show message to user
                        // Txt - Restore successful.
                        msg = "Restore successful.";
                        ShowMessage("Dallatix", msg);
                    }
                    else
                    {
                        ShowMessage("Dallatix", msg);
                    }
                }
                else
                {
                    // Show message to user
                    // Txt - Thank ... in demo mode.
                    String msg = "Thank you for evaluating Dallatix!  The feature you selected is not available while in demo mode.";
                    ShowMessage("Dallatix", msg);
                }
            }
        }

        /// <summary>
        /// Restores the automatic backup in mAutoBackupName from the backup folder. If the file is
        /// no longer there, the method returns without any message. Otherwise it follows the same
        /// demo check and message handling as RestoreLocalBackup.
        /// </summary>
        private void RestoreAutoBackup()
        {
            LogbookBackup logbookBackup = new LogbookBackup(new BitReversedZipMethod());
            String backupFileName = System.IO.Path.Combine(ApplicationHelper.LogbookBackupFolder, mAutoBackupName);
            if (File.Exists(backupFileName))
            {
                if (!ApplicationData.Instance.IsDemoAccount)
                {
                    String msg = logbookBackup.ExecuteRestoreProcess(backupFileName);
                    if (String.IsNullOrEmpty(msg))
                    {
                        // Show message to user
                        // Txt - Restore successful.
                        msg = "Restore successful.";
                        ShowMessage("Dallatix", msg);
                    }
                    else
                    {
                        ShowMessage("Dallatix", msg);
                    }
                }
                else
                {
                    // Show message to user
                    // Txt - Thank ... in demo mode.
                    String msg = "Thank you for evaluating Dallatix!  The feature you selected is not available while in demo mode.";
                    ShowMessage("Dallatix", msg);
                }
            }
        }

        /// <summary>
        /// Called by the page with one parameter. Only the text true, after trimming and in any
        /// casing, enables automatic backups; every other value disables them.
        /// </summary>
        public void BackupView_EnableAutoBackup()
        {
            String enableString = CurrentWebForm.ParametersHolderArray[0].ToString().Trim().ToLowerInvariant();
            Boolean enable = enableString == "true";
            ApplicationData.Instance.AutoBackupEnabled = enable;
        }

        /// <summary>
        /// Runs the confirmed offsite operation only when the host is reachable and the account is
        /// not a demo account. When either check fails, the demo case is tested first, so a demo
        /// user gets the account message even when offline.
        /// </summary>
        private void OffsiteFunction(BackupOption pBackupOption, Int32 pWebBackupId)
        {
            if (TinyIoCContainer.Current.Resolve<Reachability>().IsHostReachable("www.offsite-backup.example")
                && !ApplicationData.Instance.IsDemoAccount)
            {
                switch (pBackupOption)
                {
                    case BackupOption.BackupOffsite:
                        MakeOffsiteBackup(pWebBackupId);
                        break;

                    case BackupOption.RestoreOffsite:
                        RestoreOffsiteBackup(pWebBackupId);
                        break;
                }
            }
            else
            {
                // Show demo mode message to user
                // Txt - Sorry, I could ... this feature.
                String msg = String.Empty;
                if (ApplicationData.Instance.IsDemoAccount)
                {
                    msg = "Sorry, I could not connect to the Offsite Backup system.  You must be online and using a full (not demo) account to use this feature.";
                }
                else
                {
                    msg = "Sorry, I could not connect to the Offsite Backup system.  You must be online to use this feature.  If you are online, the system may be temporarily unavailable and so please try again later.";
                }

                ShowMessage("Dallatix", msg);
            }
        }

        /// <summary>
        /// Creates a fresh backup in LogbookBackupFolder, then uploads it in CHUNK_SIZE blocks to
        /// slot pWebBackupId. The progress dialog is shown first and hidden again on a local
        /// failure, which returns before any upload. The loop runs on a thread-pool thread, so this
        /// method returns at once; when the loop ends, the dialog is hidden and the safes panel
        /// reloaded.
        /// </summary>
        private void MakeOffsiteBackup(Int32 pWebBackupId)
        {
            // Show progress dialog
            CallJS("backupView_ShowProgressDialog");

            // Generate backup file
            LogbookBackup backup = new LogbookBackup(new BitReversedZipMethod());
            String backupFullName = backup.GetBackupFileFullPath(ApplicationHelper.LogbookBackupFolder);
            if (!backup.ExecuteBackupProcess(backupFullName))
            {
                CallJS("backupView_HideProgressDialog");
                ShowMessage("Dallatix", "Backup failed.");
                return;
            }

            // In the query, s is the slot id, ud the encoded email and rd the tick count. Every
            // chunk posts to this same URL, and the headers tell the server where the block
            // belongs.
            String uploadUrl = String.Format("{0}OffsiteBackupGateway.aspx?action=putbackup&s={1}&ud={2}&rd={3}",
                                                "https://www.offsite-backup.example/",
                                                pWebBackupId,
                                                ApplicationData.Instance.UserEmail.SimpleEncode(),
                                                DateTime.Now.Ticks.ToString());

            Int32 currentOffset = 0;
            Int32 currentBlockLength = 0;
            Int32 totalUploadedLength = 0;

            FileInfo fileInfo = new FileInfo(backupFullName);
            Int32 fileLength = (Int32)fileInfo.Length;

            ThreadPool.QueueUserWorkItem(new WaitCallback(v =>
            {
                Boolean moreData = true;
                while (moreData)
                {
                    // The block size is CHUNK_SIZE or the remaining bytes. A zero-length file
                    // gives a block of 0, and the loop stops before any request.
                    if ((fileLength - currentOffset) > CHUNK_SIZE)
                    {
                        currentBlockLength = CHUNK_SIZE;
                    }
                    else
                    {
                        currentBlockLength = fileLength - currentOffset;
                    }

                    if (currentBlockLength <= 0)
                    {
                        break;
                    }

                    Byte[] buffer = new Byte[currentBlockLength];
                    // The file is reopened for each block and read from currentOffset.
                    using (BinaryReader reader = new BinaryReader(new FileStream(backupFullName, FileMode.Open)))
                    {
                        reader.BaseStream.Seek(currentOffset, SeekOrigin.Begin);
                        reader.Read(buffer, 0, currentBlockLength);
                    }

                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ServiceAddress.Resolve(uploadUrl));
                    request.Method = "POST";
                    request.ContentLength = currentBlockLength;
                    // x-upload-done is yes only on the block that reaches the end of the file.
                    // With 40,000 bytes that is the third block, at offset 32768 with 7232 bytes;
                    // x-upload-offset gives the block start.
                    request.Headers.Add("x-upload-done", fileLength <= currentOffset + currentBlockLength ? "yes" : "no");
                    request.Headers.Add("x-upload-offset", Convert.ToString(currentOffset));
                    using (Stream writer = request.GetRequestStream())
                    {
                        writer.Write(buffer, 0, buffer.Length);
                        writer.Close();
                    }
                    // Each block waits for the server's reply before the next one is read.
                    request.GetResponse().Close();

                    totalUploadedLength += currentBlockLength;

                    // After the first 16384 of 40,000 bytes, percent is 40 (40.96 truncated) and
                    // the text reads 16KB of 39KB, since both sizes use integer division by 1024.
                    Int32 percent = (Int32)(((Double)totalUploadedLength / (Double)fileLength) * 100.0);
                    String text = String.Format("Uploading file... {0}KB of {1}KB ({2}%)", totalUploadedLength / 1024, fileLength / 1024, percent);
                    CallJS("backupView_SetProgress", percent, text);

                    // moreData is tested against the end of the block just sent, before
                    // currentOffset advances.
                    moreData = fileLength > currentOffset + currentBlockLength;
                    currentOffset += currentBlockLength;
                }

                // Hide progress dialog
                CallJS("backupView_HideProgressDialog");

                // Reloads the safes panel from the server after the last block.
                ShowOffsiteBackup();
            }));
        }

        /// <summary>
        /// Downloads the backup in slot pWebBackupId into MYLOGBOOK_RESTORED.SBU in
        /// LogbookBackupFolder, replacing any earlier file of that name, then restores from it. The
        /// work runs on the thread pool with the progress dialog shown throughout.
        /// </summary>
        private void RestoreOffsiteBackup(Int32 pWebBackupId)
        {
            // Show progress dialog
            CallJS("backupView_ShowProgressDialog");

            String downloadUrl = String.Format("{0}OffsiteBackupGateway.aspx?action=getbackup&s={1}&ud={2}&rd={3}",
                                                "https://www.offsite-backup.example/",
                                                pWebBackupId,
                                                ApplicationData.Instance.UserEmail.SimpleEncode(),
                                                DateTime.Now.Ticks.ToString());



            String backupFileName = System.IO.Path.Combine(ApplicationHelper.LogbookBackupFolder, "MYLOGBOOK_RESTORED.SBU");

            Int32 currentOffset = 0;
            Int32 totalDownloadededLength = 0;
            Int32 fileLength = 0;
            Int32 responseLength = 0;

            ThreadPool.QueueUserWorkItem(new WaitCallback(v =>
            {
                // File.Create creates or truncates the target before the first block is written.
                using (FileStream fileContent = System.IO.File.Create(backupFileName))
                {
                    do
                    {
                        // Each round posts an empty body with x-download-offset. The reply carries
                        // the total size in x-download-filelength and the block as its body.
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ServiceAddress.Resolve(downloadUrl));
                        request.Method = "POST";
                        request.ContentLength = 0;
                        request.Headers.Add("x-download-offset", Convert.ToString(currentOffset));
                        WebResponse response = request.GetResponse();

                        // A missing or non-numeric length header becomes 0, which ends the loop
                        // after this block.
                        if (!Int32.TryParse(response.Headers["x-download-filelength"], out fileLength))
                        {
                            fileLength = 0;
                        }
                        using (Stream responseStream = response.GetResponseStream())
                        {
                            // The offset advances by the reported Content-Length, while the bytes
                            // written are those actually read from the stream.
                            responseLength = (Int32)response.ContentLength;
                            Byte[] buffer = null;
                            using (MemoryStream memStream = new MemoryStream())
                            {
                                responseStream.CopyTo(memStream);
                                buffer = memStream.ToArray();
                            }

                            // Each block is written at the offset it was requested for.
                            fileContent.Seek(currentOffset, SeekOrigin.Begin);
                            fileContent.Write(buffer, 0, buffer.Length);
                        }

                        currentOffset += responseLength;
                        totalDownloadededLength += responseLength;

                        // Progress uses the server's total: with 50,000 bytes in all and 20,000
                        // received, it reports 40%.
                        Int32 percent = (Int32)(((Double)totalDownloadededLength / (Double)fileLength) * 100.0);
                        String text = String.Format("Downloading file... {0}KB of {1}KB ({2}%)", totalDownloadededLength / 1024, fileLength / 1024, percent);
                        CallJS("backupView_SetProgress", percent, text);
                    }
                    while (fileLength > currentOffset);
                }

                // Hide progress dialog
                CallJS("backupView_HideProgressDialog");

                // Start restore process
                LogbookBackup logbookBackup = new LogbookBackup(new BitReversedZipMethod());
                // The restore runs only after the whole file is written and its stream closed.
                // Null or empty means success; any other text is shown as is.
                String responseMsg = logbookBackup.ExecuteRestoreProcess(backupFileName);
                if (String.IsNullOrEmpty(responseMsg))
                {
                    // Show message to user
                    // Txt - Your selected ... file.
                    String msg = "Your selected backup logbook has now been successfully restored and is now the active logbook file.";
                    ShowMessage("Dallatix", msg);
                }
                else
                {
                    ShowMessage("Dallatix", responseMsg);
                }
            }));
        }

        /// <summary>
        /// Returns .sbu files in the backup folder, in any casing, sorted by creation time with the
        /// newest first. Any error, such as a missing folder, yields an empty array, so the list
        /// shows no entries instead of failing.
        /// </summary>
        private FileInfo[] GetLocalAutoBackupFiles()
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(ApplicationHelper.LogbookBackupFolder);
                return directoryInfo.GetFiles().Where(x => x.Extension.Equals(".sbu", StringComparison.OrdinalIgnoreCase)).OrderByDescending(x => x.CreationTimeUtc).ToArray();
            }
            catch
            {
                return new FileInfo[0];
            }
        }
        #endregion
    }
}
