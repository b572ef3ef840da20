using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Dallatix.Core.LogBackup
{
    /// <summary>
    /// Handles backup of logbook data
    /// </summary>
    public class LogbookBackup
    {
        #region Field(s)
        private IBackupMethod mBackupMethod;
        private const string BACKUP_EXTENSION = "SBU";
        private const string OLD_BACKUP_EXTENSION = "DAT";
        #endregion

        #region Constructors
        /// <summary>
        /// A null method is allowed; backup then returns false and restore reports failure.
        /// </summary>
        public LogbookBackup(IBackupMethod pBackupMethod)
        {
            mBackupMethod = pBackupMethod;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Tells backup method to create a backup
        /// </summary>
        /// True if successful
        public bool ExecuteBackupProcess(string pBackupName)
        {
            // Stays false when no backup method was supplied.
            bool vBackupSuccess = false;

            if (mBackupMethod != null)
            {
                vBackupSuccess = mBackupMethod.CreateBackup(pBackupName);
            }

            return vBackupSuccess;
        }

        /// <summary>
        /// Tells backup method to restore from a backup file
        /// </summary>
        public string ExecuteRestoreProcess(string pBackupName)
        {
            string vErrorMessage = string.Empty;
            // Extension is compared case-insensitively and without its dot, so "x.sbu" and "X.SBU"
            // both give "SBU"; a name with no extension gives an empty string and is rejected
            // below.
            string vFileExtension = Path.GetExtension(pBackupName).ToUpperInvariant().Trim().Trim('.');

            // Make sure file is a SBU file
            if (string.IsNullOrEmpty(vFileExtension) || (vFileExtension != BACKUP_EXTENSION && vFileExtension != OLD_BACKUP_EXTENSION))
            {
                vErrorMessage = "Sorry, but the file you selected is not a valid backup file.  Please select a valid Dallatix SBU backup file.";
            }
            // Checks if file has a .dat extension
            else if (vFileExtension == OLD_BACKUP_EXTENSION)
            {
                vErrorMessage = "You appear to have selected a file with a .dat extension.   Please return to the previous menu and read about restoring such older backup files.";
            }
            else if (mBackupMethod == null)
            {
                vErrorMessage = "Unfortunately, restore from this file seems to have failed.  Please try another file or try again.";
            }
            else
            {
                // Returns sqlite path of backup if backup is found
                var vMyBackupFilePath = mBackupMethod.RestoreBackup(pBackupName);
                // An empty or null path from the backup method means no usable database was found,
                // so the local file is left untouched.
                if (!string.IsNullOrEmpty(vMyBackupFilePath))
                {
                    // Overwrite existing sqlite with backup sqlite
                    File.Copy(vMyBackupFilePath, DataManager.MyLogbookDbName, true);
                    // Connect Logbook
                    DataManager.ConnectMyLogbookDb();
                    // Reset AuxDp Storage Manager
                    Dallatix.Core.DataModels.Auxiliary.DutyPeriod.AuxDutyPeriodStorage.Reset();
                    // Overwrite isRestored flag to signal need to reload MyLogbook
                    DataManager.IsRestored = true;
                }
                else
                {
                    vErrorMessage = "Unfortunately, restore from this file seems to have failed.  Please try another file or try again.";
                }
            }

            return vErrorMessage;
        }

        /// <summary>
        /// Simple method to construct a backup file name with the current date 
        /// </summary>
        public string GetBackupFileFullPath(string pDirectoryPath)
        {
            // Produces e.g. "DALLATIX_LOGBOOK_BACKUP_MAR_7_2024_0905.SBU"; day is unpadded, and
            // two backups in the same minute share a name.
            return Path.Combine(pDirectoryPath, string.Format("DALLATIX_LOGBOOK_BACKUP_{0}_{1}_{2}_{3}.{4}", DateTime.Now.ToString("MMM",CultureInfo.InvariantCulture).ToUpperInvariant(), DateTime.Now.Day, DateTime.Now.Year, DateTime.Now.ToString("HHmm"),BACKUP_EXTENSION));
        }
        #endregion
    }
}
