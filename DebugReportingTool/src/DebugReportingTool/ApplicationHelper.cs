using System;
using System.IO;

namespace DebugReportingTool
{
    /// <summary>
    /// Paths to the companion application's data files and to the report this tool writes. Every
    /// getter only combines strings and never checks that the file exists.
    /// </summary>
    class ApplicationHelper
    {
        private static string mDataRootFolder;
        private static string mLogFolder;

        /// <summary>
        /// SyncLog.txt file path.
        /// </summary>
        public static string SyncLogFilePath
        {
            get { return Path.Combine(DataRootFolder, "SyncLog.txt"); }
        }

        /// <summary>
        /// dallatix.config file path.
        /// </summary>
        public static string AppSettingsFilePath
        {
            get { return Path.Combine(DataRootFolder, "dallatix.config"); }
        }

        /// <summary>
        /// log file path.
        /// </summary>
        public static string LogFilePath
        {
            get { return Path.Combine(LogFolder, "dallatix_system.log"); }
        }

        /// <summary>
        /// SUBSCRIPTION_STATUS_WIZARD.htm file path.
        /// </summary>
        public static string SubscriptionStatusWizardPath
        {
            // The tmp subfolder also holds the description file that this tool writes.
            get { return Path.Combine(DataRootFolder, "tmp", "SUBSCRIPTION_STATUS_WIZARD.htm"); }
        }

        /// <summary>
        /// description file path.
        /// </summary>
        public static string DescriptionFilePath
        {
            get { return Path.Combine(DataRootFolder, "tmp", "description.txt"); }
        }

        /// <summary>
        /// report output file path.
        /// </summary>
        public static string OutputReportPath
        {
            // The date parts are not zero-padded, for example March 5, 2024 gives
            // dallatix_diagnostic-3-5-2024.rpt. A second report made on the same day replaces the
            // first one.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), string.Format("dallatix_diagnostic-{0}-{1}-{2}.rpt",DateTime.Now.Month,DateTime.Now.Day,DateTime.Now.Year)); }
        }

        /// <summary>
        /// Gets the data folder containing the configuration files.
        /// </summary>
        public static string DataRootFolder
        {
            get
            {
                if (mDataRootFolder == null)
                {
                    // Computed on first use and then cached for the rest of the process lifetime.
                    mDataRootFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Harbor Labs", "Dallatix");
                }
                return mDataRootFolder;
            }
        }

        /// <summary>
        /// Gets the log folder where all log file should be kept.
        /// </summary>
        public static string LogFolder
        {
            get
            {
                if (mLogFolder == null)
                {
                    mLogFolder = Path.Combine(DataRootFolder, "Log");
                }
                return mLogFolder;
            }
        }
    }
}
