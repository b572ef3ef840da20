/*
 * Coordinates a WinForms host whose views are web pages: it owns the main form, opens views by
 * name through reflection and picks the first view at startup. ShowStartView drives startup by
 * resolving the reachability checker, setting the window title, starting a background fetch of
 * purchase options and waiting for license data and wizard pages. It then routes to the
 * subscription-status wizard, the sign-in wizard, the synchronize view or the main view. Settings
 * come from ApplicationData taken from the TinyIoC container. The class also decides and runs
 * automatic backups, opens URLs in the system browser and lets exit run only once.
 */
using System;
using System.Threading.Tasks;
using TinyIoC;
using System.Windows.Forms;
using System.IO;
using System.Net;
using Dallatix.Core;
using Dallatix.Core.Network;
using Dallatix.Core.DataModels;
using System.Web.Script.Serialization;
using System.Diagnostics;
using CommonLibrary.Logging;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

namespace Dallatix
{
    public class AppDelegate
    {
        #region Constants

        private const int WARNING_DAYS_TO_EXPIRE = 30;

        #endregion

        #region Instance Variables

        private ApplicationData appData = TinyIoCContainer.Current.Resolve<ApplicationData>();

        /// <summary>
        /// Starts true; OnExitCancel is the only code here that turns it off.
        /// </summary>
        private bool isExitConfirmActive = true;
        /// <summary>
        /// Set by the first ExitApplication call so later calls return at once.
        /// </summary>
        private bool mIsExiting;

        #endregion

        #region Members

        /// <summary>
        /// Assigned only in ShowStartView, yet the sign-in, subscription and flights navigation
        /// methods and the background product request all query it, so ShowStartView must run
        /// before any of them.
        /// </summary>
        private Dallatix.Core.Network.Reachability mReachability;
        private string mDallatixSubscriptionStatusHandlerUrl = "https://www.flightrecords.example/DallatixSubscriptionStatusHandler.aspx";
        private JavaScriptSerializer serializer;
        public Action OnBuyCompleted;

        #endregion

        #region Properties

        /// <summary>
        /// Persisted under "PRODUCT_DETAILS" and empty when never saved; RequestDallatixProductData
        /// writes it and the subscription wizard configuration reads it.
        /// </summary>
        public string ProductDetailsString
        {
            get => this.appData.GetApplicationSetting("PRODUCT_DETAILS", string.Empty);
            set => this.appData.SaveApplicationSetting("PRODUCT_DETAILS", value);
        }

        // BaseWebForm
        public BaseWebForm MainForm { get; private set; }

        // This is the webForm associated with the current view being displayed
        public BaseWebForm CurrentWebForm { get; set; }

        // ApplicationData
        public Dallatix.Core.ApplicationData ApplicationDataInstance => this.appData;

        /// <summary>
        /// Created on first access and reused afterwards, so every caller shares one serializer.
        /// </summary>
        public JavaScriptSerializer Serializer
        {
            get
            {
                if (this.serializer == null)
                {
                    this.serializer = new JavaScriptSerializer();
                }
                return this.serializer;
            }
        }

        public bool IsExitConfirmActive { get => this.isExitConfirmActive; set => this.isExitConfirmActive = value; }
        /// <summary>
        /// Returns the most recently constructed instance; when none exists it builds one, whose
        /// constructor stores itself in mInstance, so the next access returns that same object.
        /// </summary>
        public static AppDelegate Instance => mInstance != null ? mInstance : new AppDelegate();

        public string OSVersion
        {
            get
            {
                return Environment.OSVersion.VersionString;
            }
        }

        public string ApplicationVersionLong
        {
            get
            {
                return string.Format("Dallatix for Windows {0}", appData.ApplicationVersion);
            }
        }

        #endregion

        #region Singleton Object

        private static AppDelegate mInstance;


        #endregion
        
        #region Constructors

        /// <summary>
        /// Each construction replaces the shared instance, creates a fresh main form and adds
        /// another message filter to the application.
        /// </summary>
        public AppDelegate()
        {
            InitializeInstance();

            // Initialize Message Filter
            Application.AddMessageFilter(new MyMessageFilter());
        }

        private void InitializeInstance()
        {
            mInstance = this;
            MainForm = new BaseWebForm();
        }

        #endregion

        #region Application Navigation Functions

        public void ShowView(ApplicationView viewTypeName, BaseWebForm webForm = null, bool loadOnly = false, bool initWithMainForm = true)
        {
            // A passed form wins; otherwise the shared main form is reused, or a new form is
            // created when initWithMainForm is false.
            if (webForm == null) webForm = initWithMainForm ? MainForm : new BaseWebForm();


            // The view class is found by name: ApplicationView.MainView resolves to
            // "Dallatix.MainView" and is built through its (form, bool) constructor, always with
            // false for the modal flag.
            var createObj = (BaseWebView)Type.GetType(string.Format("{0}.{1}", GetType().Namespace, viewTypeName))
                .GetConstructor(new[] { webForm.GetType(), typeof(bool) })
                .Invoke(new object[] { webForm, false });


            if (createObj != null)
                createObj.Show(!loadOnly);
        }

        public void LoadView(ApplicationView viewType, BaseWebForm webForm = null, bool initWithMainForm = true)
        {
            ShowView(viewType, webForm, true, initWithMainForm);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; startup routing happens only after the
        /// initial downloads finish.
        /// </summary>
        public async void ShowStartView()
        {
            mReachability = TinyIoCContainer.Current.Resolve<Dallatix.Core.Network.Reachability>();

            SetWindowTitle();
            RequestDallatixProductData();
            await GetInitialDataFromDallatixWeb();

            // A stored logbook database plus any credential sends the user on to the subscription
            // check, and anything else goes to sign-in.
            if (DataManager.ExistsMyLogbookDb && CredentialsAvailable())
            {
                ShowDemoSubscriptionView();
            }
            else
            {
                ShowSignInSignUpWizard();
            }
        }

        bool CredentialsAvailable()
            => !(String.IsNullOrEmpty(ApplicationData.Instance.UserEmail) && String.IsNullOrEmpty(ApplicationData.Instance.UserPassword));

        private void SetWindowTitle()
        {
            // The trim strips trailing spaces and hyphens, so with both names empty the title ends
            // at "Logbook" instead of with " -  ".
            var currentTitle = string.Format("Dallatix Pilot Logbook - {0} {1}", appData.FirstName, appData.LastName).TrimEnd(" - ".ToCharArray());
            CurrentWebForm.Text = currentTitle;
        }

        public void ShowSignInSignUpWizard()
        {
            if (mReachability.IsHostReachable("www.flightrecords.example"))
            {
                WizardHelper.AppendJSImportToPage(WizardHelper.SIGNUP_SIGNIN_WIZARD, AssetHelper.ScriptsPath, "SignUpWizardView", "main");
                // Doubled braces emit literal braces through string.Format, producing a script
                // that defines wizardConfiguration with the store name as its platform.
                string configuration = string.Format("<script>var wizardConfiguration = {{\"platform\":\"{0}\"}};</script>", WizardView.StoreName);
                WizardHelper.InsertWizardConfigurationInWizard(WizardHelper.SIGNUP_SIGNIN_WIZARD, configuration);

                var url = WizardHelper.GetUrlByPageName(WizardHelper.SIGNUP_SIGNIN_WIZARD);

                // When no saved page exists for the wizard, nothing is shown and the method simply
                // returns.
                if (!string.IsNullOrEmpty(url))
                {

                    WizardView newView = new WizardView(CurrentWebForm, false)
                    {
                        Url = url
                    };

                    newView.Show(true);
                }
            }
            else
            {
                // Offline at sign-in, the user cannot continue: acknowledging the message ends the
                // process with exit code 1.
                var answer = MessageBox.Show("DallatixWeb server is unreachable. Please check your network connection and try again.");

                if (answer == DialogResult.OK)
                {
                    Environment.Exit(1);
                }
            }
        }

        private void ShowDemoSubscriptionView()
        {
            if (mReachability.IsHostReachable("www.flightrecords.example"))
            {
                // Uses whatever product details are currently saved; the background request
                // started in ShowStartView may not have replaced them yet.
                var defaultConfiguration = WizardHelper.GenerateWizardConfigurationForSubscriptionStatusWizard(Instance.ProductDetailsString,
                    WizardView.StoreName, WizardHelper.NORMAL_DISPLAY_MODE);

                // The wizard is shown only when its page was saved and passes validation;
                // otherwise, or when offline, the user goes straight to the flights path.
                if (!string.IsNullOrEmpty(WizardHelper.GetUrlByPageName(WizardHelper.SUBSCRIPTION_STATUS_WIZARD)) && 
                    WizardHelper.IsWizardValid(WizardHelper.SUBSCRIPTION_STATUS_WIZARD))
                {
                    WizardHelper.LockWizard(WizardHelper.SUBSCRIPTION_STATUS_WIZARD);
                    WizardView.ShowSubscriptionStatusWizard(defaultConfiguration,
                        "SubscriptionStatusWizard", "main", "spin");
                }
                else
                {
                    ShowFlightsView();
                }
            }
            else
            {
                ShowFlightsView();
            }
        }

        public void ShowFlightsView()
        {
            if (mReachability.IsHostReachable("www.flightrecords.example"))
            {
                // Online, a missing local database or the startup-sync setting forces the
                // synchronize view first; offline always opens the main view.
                if (!DataManager.ExistsMyLogbookDb || Setting.WEB_SYNCHSTARTUP)
                {
                    ShowView(ApplicationView.SynchronizeView);
                }
                else
                {
                    ShowView(ApplicationView.MainView);
                }
            }
            else
            {
                ShowView(ApplicationView.MainView);
            }
        }

        async Task GetInitialDataFromDallatixWeb()
        {
            var stopwatch = Stopwatch.StartNew();

            // License data and three wizard pages are fetched concurrently.
            var tasks = new List<Task>
            {
                Task.Factory.StartNew(() => { LicenseCheckHelper.GetRequiredLicenseData(); }),
                WizardHelper.SavePageByConstantName(WizardHelper.SIGNUP_SIGNIN_WIZARD),
                WizardHelper.SavePageByConstantName(WizardHelper.INITIAL_SETUP_WIZARD),
                WizardHelper.SavePageByConstantName(WizardHelper.SUBSCRIPTION_STATUS_WIZARD)
            };

            // Awaiting WhenAny returns a finished task without rethrowing its exception, so a
            // failed download does not stop startup; the loop ends once all four tasks are done.
            while (tasks.Any())
            {
                var task = await Task.WhenAny(tasks);
                tasks.Remove(task);
            }

            stopwatch.Stop();

            DLogger.WriteLog($"Elapsed time for GetInitialDataFromDallatixWeb:      {stopwatch.Elapsed}\n");
        }

        // ---------------------------------AUTO BACKUP-----------------------------

        public bool IsAutoBackupNeeded
        {
            get
            {
                bool result = false;
                if(ApplicationData.Instance.AutoBackupEnabled && !ApplicationData.Instance.IsDemoAccount)
                {
                    var lastBackupDate = ApplicationData.Instance.LastAutoBackupCreatedAt;

                    // A missing date counts as zero days, and Abs makes a future timestamp count
                    // by its distance from now.
                    var lastBackupDifferenceInDays = lastBackupDate == null ? 0 : Math.Abs((DateTime.UtcNow - lastBackupDate.Value).TotalDays);

                    // For example, a backup 1 day old is redone only when a sync-up is pending, a
                    // backup 4 days old is always redone, and no backup at all always triggers
                    // one.
                    if(lastBackupDate == null || lastBackupDifferenceInDays > 3 || 
                        (lastBackupDifferenceInDays > 0.5 && DataManager.NeedsSyncUp))
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        public void CreateAutoBackupIfNeeded()
        {
            if (IsAutoBackupNeeded)
            {
                var backup = new Core.LogBackup.LogbookBackup(new Core.LogBackup.BitReversedZipMethod());
                var backupFilePath = backup.GetBackupFileFullPath(ApplicationHelper.LogbookBackupFolder);
                // The timestamp moves only on success, so a failed backup is attempted again at
                // the next check.
                if(backup.ExecuteBackupProcess(backupFilePath))
                    ApplicationData.Instance.LastAutoBackupCreatedAt = DateTime.UtcNow;
            }
        }

        #endregion

        #region Navigation Behavior

        public void Navigate(string url, BaseWebForm webForm)
        {
            webForm.Navigate(url);
        }

        public void Navigate(string url)
        {
            MainForm.Navigate(url);
        }

        #endregion

        #region Views Behavior

        private string GetViewByPath(string pViewPath)
        {
            string view = File.ReadAllText(pViewPath);
            return view;
        }

        #endregion

        /// <summary>
        /// Blocks the caller for about delay milliseconds while still pumping window messages;
        /// DoEvents runs at least once even when delay is 0.
        /// </summary>
        public static void DoDelayWithEvents(int delay = 100)
        {
            DateTime T1 = DateTime.Now.AddMilliseconds(delay);
            do
            {
                Application.DoEvents();
            } while (DateTime.Now < T1);
        }

        public void ExitApplication()
        {
            // Mono's Application.Exit raises FormClosing again, whose handler calls back here: as on .NET, it runs once.
            if (mIsExiting) return;
            mIsExiting = true;
            Application.Exit();
        }

        public void OnExitCancel()
        {
            IsExitConfirmActive = false;
        }

        public void OpenUrlInSystemBrowser(string url)
        {
            try
            {
                // Shell execution lets the operating system open the URL with its default handler.
                ProcessStartInfo info = new ProcessStartInfo(url)
                {
                    UseShellExecute = true
                };
                Process.Start(info); // System
            }
            catch (Exception)
            {
                // Used only when the shell cannot open the URL: Internet Explorer on Windows, xdg-open elsewhere.
                Process.Start(Environment.OSVersion.Platform == PlatformID.Win32NT ? @"IEXPLORE.EXE" : "xdg-open", "\"" + url + "\"");
            }
        }

        public void RequestDallatixProductData()
        {
            try
            {
                // Runs on the thread pool, so ShowStartView continues without waiting for the
                // response.
                ThreadPool.QueueUserWorkItem((v) =>
                {
                    try
                    {
                        if (mReachability.IsHostReachable("www.flightrecords.example"))
                        {
                            WebClient subscriptionStatusWebClient = new WebClient();
                            subscriptionStatusWebClient.QueryString.Add("action", "get_purchase_options");
                            // The expiry is sent only when known, formatted as eight digits in
                            // year-month-day order.
                            if(appData.DallatixUnifiedExpires.HasValue) 
                                subscriptionStatusWebClient.QueryString.Add("dallatixUnifiedExpires", 
                                    appData.DallatixUnifiedExpires.Value.ToString("yyyyMMdd"));
                            
                            // Outer brackets are removed, so a response like "[{...}]" is stored
                            // as "{...}".
                            string readString = subscriptionStatusWebClient.DownloadString(ServiceAddress.Resolve(mDallatixSubscriptionStatusHandlerUrl))
                                .Trim(new[] { '[' }).Trim(new[] { ']' }).Trim();
                            // An empty response or any exception leaves the previously saved
                            // product details in place.
                            if (!string.IsNullOrEmpty(readString))
                            {
                                this.ProductDetailsString = readString;
                            }
                        }
                    }
                    catch { }
                });
            }
            catch { }
        }

    }

}
