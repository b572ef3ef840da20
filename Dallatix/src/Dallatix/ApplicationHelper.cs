/*
 * Holds the Windows client's start-up wiring and its shell actions. StartUp turns on logging under
 * LogFolder, then registers the ApplicationData and Reachability implementations in the TinyIoC
 * container, then has DataManager set up and connect. Most OpenUrl_ helpers build a feature
 * address through GetClientFeatureUrl, which tags it with platform, hardware type and application
 * version. They pass it to the four-argument OpenUrl, which shows it either in an InnerWebView
 * over the main form or in the system browser. LogFolder and LogbookBackupFolder work out their
 * paths on first read and cache them in static fields.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CommonLibrary.Logging;
using Dallatix.Core;
using Dallatix.Core.Network;
using TinyIoC;
using Dallatix.Network;

namespace Dallatix
{
    public static class ApplicationHelper
    {
        /// <summary>
        /// Fixed value that GetClientFeatureUrl sends as the platform query parameter.
        /// </summary>
        public static String PLATFORM
        {
            get { return "WINDOWS"; }
        }

        /// <summary>
        /// Sent as the hardware_type query parameter of every client feature address.
        /// </summary>
        private const String HARDWARE_TYPE = "PC";

        /// <summary>
        /// Same start-up sequence with logging to file turned off.
        /// </summary>
        public static void StartUp()
        {
            StartUp(false);
        }

        public static void StartUp(bool pIsLoggingToFileEnabled)
        {
            // Set up logging. This should always be done before anything else.
            var vPath = Path.Combine(LogFolder, "Log");
            // The log path is the cached LogFolder with "Log" appended.
            DLogger.Initialize(vPath, pIsLoggingToFileEnabled, ignoreDebugMode: false);

            // Stops HttpWebRequest-based calls from sending the Expect: 100-continue header, so
            // request bodies go out without waiting for an interim server reply.
            System.Net.ServicePointManager.Expect100Continue = false;
            // Each call registers one ready-made instance, so every resolve of ApplicationData or
            // Reachability returns that same object.
            TinyIoCContainer.Current.Register<ApplicationData, ApplicationDataImplementation>(new ApplicationDataImplementation());
            TinyIoCContainer.Current.Register<Reachability, ReachabilityImplementation>(new ReachabilityImplementation());
            // Action logging is configured on the models before Connect is called.
            DataManager.ConfigureModelsForActionLogging();
            DataManager.Connect();
        }

        /// <summary>
        /// Null until the first read of LogFolder and never reset after that.
        /// </summary>
        private static String mLogFolder = null;
        /// <summary>
        /// Built from the local application data folder plus two fixed subfolders. Unlike
        /// LogbookBackupFolder, it creates no directory.
        /// </summary>
        public static String LogFolder
        {
            get
            {
                if (mLogFolder == null)
                {
                    String vLocalAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    mLogFolder = Path.Combine(vLocalAppDataFolder, "Harbor Labs", "Dallatix");
                }
                return mLogFolder;
            }
        }

        private static String mLogbookBackupFolder = null;
        /// <summary>
        /// On first read, the stored ApplicationData value is used unless it is null or whitespace.
        /// In that case the default "Dallatix Logbook Backups" folder under the Personal (My
        /// Documents) folder is used and written back. Either way the directory is created if
        /// absent and the path is logged; later reads return the cached field.
        /// </summary>
        public static string LogbookBackupFolder
        {
            get
            {
                if (mLogbookBackupFolder == null)
                {
                    if (String.IsNullOrWhiteSpace(ApplicationData.Instance.LogbookBackupFolder))
                    {
                        String vLocalMyDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        mLogbookBackupFolder = Path.Combine(vLocalMyDocumentsFolder, @"Dallatix Logbook Backups");

                        // Set ApplicationData to reflect default value
                        ApplicationData.Instance.LogbookBackupFolder = mLogbookBackupFolder;
                    }
                    else
                    {
                        mLogbookBackupFolder = ApplicationData.Instance.LogbookBackupFolder;
                    }

                    if (!Directory.Exists(mLogbookBackupFolder))
                    {
                        Directory.CreateDirectory(mLogbookBackupFolder);
                    }

                    DLogger.WriteLog("LogbookBackupFolder: {0}", mLogbookBackupFolder);
                }

                return mLogbookBackupFolder;
            }
            // Stores the value without creating the directory or logging it. Setting null makes
            // the next read work out the path again and overwrite the stored setting with the
            // default.
            set
            {
                // Save value
                mLogbookBackupFolder = value;
                ApplicationData.Instance.LogbookBackupFolder = mLogbookBackupFolder;
            }
        }

        /// <summary>
        /// Defaults to the internal view with no sync required.
        /// </summary>
        public static void OpenUrl(String pUrl)
        {
            OpenUrl(pUrl, true, false);
        }

        public static void OpenUrl(String pUrl, Boolean pInSyncRequired)
        {
            OpenUrl(pUrl, true, pInSyncRequired);
        }

        public static void OpenUrl(String pUrl, Boolean pInInternalView, Boolean pInSyncRequired)
        {
            OpenUrl(pUrl, pInInternalView, pInSyncRequired, null);
        }

        public static void OpenUrl(String pUrl, Boolean pInInternalView, Boolean pInSyncRequired, IReloadViewReceiver pReloadViewReceiver)
        {
            // Internal view: a new InnerWebView owned by the main form, which also receives the
            // sync flag and reload receiver. Otherwise the system browser opens the address, and
            // the sync flag and receiver go unused.
            if (pInInternalView)
            {
                var vInnerWebView = new InnerWebView(AppDelegate.Instance.MainForm, true)
                {
                    UrlToOpen = pUrl,
                    InSyncRequired = pInSyncRequired,
                    ReloadViewReceiver = pReloadViewReceiver
                };
                vInnerWebView.Show(false);
            }
            else
            {
                AppDelegate.Instance.OpenUrlInSystemBrowser(pUrl);
            }
        }

        public static void OpenUrl_Printing(String reportName = "", Boolean isSynqRequired = true)
        {
            // For example, reportName "X" appends "&report=X", while an empty or whitespace name
            // appends nothing.
            var vReportName = String.IsNullOrWhiteSpace(reportName) ? String.Empty : "&report=" + reportName;
            // The two-argument overload always uses the internal view, so isSynqRequired only sets
            // the sync flag.
            OpenUrl(GetClientFeatureUrl("PRINTING", vReportName), isSynqRequired);
        }

        public static void OpenUrl_ScheduleImporter(IReloadViewReceiver pReloadViewReceiver)
        {
            OpenUrl(GetClientFeatureUrl("AIRLINE_SCHEDULE_IMPORT"), true, false, pReloadViewReceiver);
        }

        public static void OpenUrl_LogImport()
        {
            OpenUrl(GetClientFeatureUrl("LOG_IMPORT"));
        }

        public static void OpenUrl_ImporterExporter(IReloadViewReceiver pReloadViewReceiver)
        {
            OpenUrl(GetClientFeatureUrl("LOG_EXPORT"), true, false, pReloadViewReceiver);
        }

        public static void OpenUrl_Dashboard(IReloadViewReceiver pReloadViewReceiver)
        {
            OpenUrl(GetClientFeatureUrl("DASHBOARD"), true, false, pReloadViewReceiver);
        }

        public static void OpenUrl_OtherRecordsAndTools(IReloadViewReceiver pReloadViewReceiver)
        {
            OpenUrl(GetClientFeatureUrl("OTHER_RECORDS_AND_TOOLS"), true, false, pReloadViewReceiver);
        }

        public static void OpenUrl_Summary()
        {
            OpenUrl(GetClientFeatureUrl("SUMMARY"), true);
        }

        public static void OpenUrl_Totals()
        {
            OpenUrl(GetClientFeatureUrl("TOTALS_VIEW"), true);
        }

        public static void OpenUrl_Graphs()
        {
            OpenUrl(GetClientFeatureUrl("GRAPHS_VIEW"), true);
        }

        public static void OpenUrl_Settings(IReloadViewReceiver pReloadViewReceiver)
        {
            OpenUrl(GetClientFeatureUrl("SETTINGS"), true, true, pReloadViewReceiver);
        }

        public static void OpenUrl_CurrencyList()
        {
            // Only this list passes its address through ServiceAddress.Resolve before opening it.
            OpenUrl(Core.Network.ServiceAddress.Resolve(GetClientFeatureUrl("CURRENCY_LIST")), true, true);
        }

        public static void OpenUrl_AircraftList(IReloadViewReceiver pReloadViewReceiver)
        {
            OpenUrl(GetClientFeatureUrl("AIRCRAFT_LIST"), true, false, pReloadViewReceiver);
        }

        public static void OpenUrl_AirportList(IReloadViewReceiver pReloadViewReceiver)
        {
            OpenUrl(GetClientFeatureUrl("AIRPORT_LIST"), true, false, pReloadViewReceiver);
        }

        public static void OpenUrl_AircraftTypeList()
        {
            OpenUrl(GetClientFeatureUrl("AIRCRAFT_TYPE_LIST"), true, true);
        }

        public static void OpenUrl_FlightDetailReport(String pReportScope, String pLogXid, String pFilterExpression)
        {
            // Builds a query suffix such as "&reportscope=A&logxid=B&lbctx=C". Scope and xid are
            // appended as given, without URL encoding.
            var vSb = new System.Text.StringBuilder();
            // reportscope
            vSb.AppendFormat("&reportscope={0}", pReportScope);
            // logxid
            vSb.AppendFormat("&logxid={0}", pLogXid);
            // lbctx (encoded filter expression)
            var vFilterExp = String.Empty;
            // Only the filter expression is URL-encoded. It is then prefixed with "fe=" and passed
            // through MXMEncoder.Encode to form lbctx.
            vFilterExp = System.Web.HttpUtility.UrlEncode(pFilterExpression);
            var vLbCtx = MXMEncoder.Encode("fe=" + vFilterExp);
            vSb.AppendFormat("&lbctx={0}", vLbCtx);

            OpenUrl(GetClientFeatureUrl("FLIGHT_DETAIL_REPORT", vSb.ToString()), true, true);
        }

        public static void OpenUrl_HelpDesk()
        {
            // Fixed external address opened in the system browser rather than the internal view.
            OpenUrl("http://www.logbook-support.example/helpdesk", false, false);
        }

        public static void OpenUrl_RoleSummaryValidation()
        {
            // Record type is taken from the current LogbookMode setting.
            OpenUrl(GetClientFeatureUrl("ROLE_SUMMARY_VALIDATION", String.Format("&recordtype={0}", ApplicationData.Instance.LogbookMode)), true);
        }

        public static void OpenUrl_SuggestChangeToMasterAirport(int pAirportId)
        {
            // The airport id is placed in the query string of an external page opened in the
            // system browser.
            OpenUrl(String.Format("http://www.airport-directory.example/DallatixUserAirportDataSuggestion.aspx?MASTER_AIRPORT_ID={0}", pAirportId), false, false);
        }

        public static void OpenUrl_KnowledgeBase()
        {
            // Feature address opened in the system browser, unlike the other feature helpers.
            OpenUrl(GetClientFeatureUrl("KNOWLEDGEBASE"), false, false);
        }

        public static void DisplayInitialScreen()
        {
            AppDelegate.Instance.ShowStartView();
        }

        private static String GetClientFeatureUrl(String feature, String additionalParameters)
        {
            // additionalParameters is appended verbatim, so callers start it with "&". For
            // example, "DASHBOARD" with no extras gives
            // "ClientFeatureHub.aspx?feature=DASHBOARD&platform=WINDOWS&hardware_type=PC&platform_version="
            // followed by the application version, which BuildDallatixWebUrl then turns into a
            // full address.
            return Core.Network.NetworkHelper.BuildDallatixWebUrl(String.Format("ClientFeatureHub.aspx?feature={0}&platform={1}&hardware_type={2}&platform_version={3}{4}", feature, PLATFORM, HARDWARE_TYPE, ApplicationData.Instance.ApplicationVersion, additionalParameters), true, true);
        }

        private static String GetClientFeatureUrl(String feature)
        {
            // Overload for features that need no extra query parameters.
            return GetClientFeatureUrl(feature, String.Empty);
        }

        public static void ViewDocument(String pFilePath)
        {
            // A null or empty path does nothing.
            if (!String.IsNullOrEmpty(pFilePath))
            {
                try
                {
                    // Only image files on an NT-family platform take the rundll32 route.
                    if (Helpers.UserFileHelper.IsImageFile(pFilePath) && Environment.OSVersion.Platform == PlatformID.Win32NT)
                    {
                        // Image files are best viewed with Windows Photo Viewer that comes with Windows 7
                        var vStartInfo = new System.Diagnostics.ProcessStartInfo
                        {
                            FileName = "rundll32.exe",
                            Arguments = String.Format(@"{0}\shimgvw.dll,ImageView_Fullscreen {1}", Environment.SystemDirectory, pFilePath)
                        };
                        var vProcess = new System.Diagnostics.Process
                        {
                            StartInfo = vStartInfo
                        };
                        // Starts the viewer and returns without waiting for it to exit.
                        vProcess.Start();
                    }
                    else
                    {
                        // Other files, and images outside Windows, open with whatever the shell
                        // associates with their extension.
                        AppDelegate.Instance.OpenUrlInSystemBrowser(pFilePath);
                    }
                }
                catch (Exception e)
                {
                    // Any failure to launch is logged and not rethrown, so callers get no error.
                    DLogger.WriteLog(e);
                }
            }
        }
    }
}
