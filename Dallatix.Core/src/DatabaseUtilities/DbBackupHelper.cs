/*
 * Keeps a rotating set of numbered copies of one database file in the backup folder given by
 * ApplicationData. It also restores the newest copy that a subclass's GetValidationError accepts.
 * Copies are named base_N.ext, and GetOrderedBackupNumberList recovers the N values from that
 * folder. CreateBackupInternal copies to the highest N plus one, then deletes the lowest numbers
 * beyond the limit. RestoreBackupInternal tries the numbers from highest to lowest, and subclasses
 * pass the file name and limit and then call these two protected methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using TinyIoC;

namespace Dallatix.Core.DatabaseUtilities
{
    public abstract class DbBackupHelper
    {
        protected ApplicationData mApplicationData;
        protected string mDbName;
        protected string mBaseName;
        protected string mFileExtension;
        protected int mMaxNbOfBackups;
        /// <summary>
        /// Captures the digits between base_ and .ext at the end of a path; for base "data" and
        /// extension "db", a path ending in data_12.db yields 12.
        /// </summary>
        private Regex mBackupNumberRx;

        protected DbBackupHelper(string pDbName, int pMaxNbOfBackups)
        {
            mApplicationData = TinyIoCContainer.Current.Resolve<ApplicationData>();
            mDbName = pDbName;
            // Values below 1 become 1, so pruning can never remove the copy just created, which
            // sits last in the list.
            mMaxNbOfBackups = pMaxNbOfBackups < 1 ? 1 : pMaxNbOfBackups;
            mBaseName = Path.GetFileNameWithoutExtension(pDbName);
            mFileExtension = Path.GetExtension(pDbName);
            // Path.GetExtension keeps the leading dot, which is dropped here because the search
            // pattern, the regex and the backup names each add their own literal dot.
            if (mFileExtension.StartsWith("."))
            {
                mFileExtension = mFileExtension.Substring(1);
            }
            mBackupNumberRx = new Regex(string.Format(@"{0}_(\d+)\.{1}$", mBaseName, mFileExtension), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        protected bool CreateBackupInternal()
        {
            bool result = false;
            try
            {
                // When the database file is missing, nothing is copied or pruned and false is
                // returned.
                if (File.Exists(mDbName))
                {
                    List<int> orderedBackupNumberList = GetOrderedBackupNumberList();
                    int nextBackupNumber = 0;
                    if (orderedBackupNumberList.Count > 0)
                    {
                        // The list is sorted ascending, so its last entry is the highest; with no
                        // backups, numbering starts at 0.
                        nextBackupNumber = orderedBackupNumberList[orderedBackupNumberList.Count - 1] + 1;
                    }
                    string backupFileFullPath = GetBackupFileFullPathByNumber(nextBackupNumber);
                    File.Copy(mDbName, backupFileFullPath, true);
                    mApplicationData.SpecialTreatmentForFileCreatedInDataFolder(backupFileFullPath);
                    orderedBackupNumberList.Add(nextBackupNumber);
                    // delete old backups if necessary
                    for (int i = 0; i < orderedBackupNumberList.Count - mMaxNbOfBackups; i++)
                    {
                        // Deletes the lowest numbers first: with 4, 5, 6, 7 after adding and a
                        // limit of 3, the loop runs once and removes 4, leaving 5, 6 and 7.
                        DeleteBackupFile(orderedBackupNumberList[i]);
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        protected bool RestoreBackupInternal()
        {
            bool result = false;
            try
            {
                List<int> orderedBackupNumberList = GetOrderedBackupNumberList();
                string backupFileFullPathToRestore = null;
                for (int i = orderedBackupNumberList.Count - 1; i >= 0; i--)
                {
                    string backupFileFullPath = GetBackupFileFullPathByNumber(orderedBackupNumberList[i]);
                    // The first backup from the newest down whose validation returns an empty
                    // string is chosen; older copies are tried only when every newer one fails.
                    if (string.Empty == GetValidationError(backupFileFullPath))
                    {
                        backupFileFullPathToRestore = backupFileFullPath;
                        break;
                    }
                }
                if (backupFileFullPathToRestore != null)
                {
                    File.Copy(backupFileFullPathToRestore, mDbName, true);
                    mApplicationData.SpecialTreatmentForFileCreatedInDataFolder(mDbName);
                }
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        protected abstract string GetValidationError(string pFileFullPath);

        private List<int> GetOrderedBackupNumberList()
        {
            List<int> result = new List<int>();
            string[] fileList = Directory.GetFiles(mApplicationData.DbBackupFolder, string.Format("{0}_*.{1}", mBaseName, mFileExtension));
            foreach (string fileFullPath in fileList)
            {
                if (File.Exists(fileFullPath))
                {
                    // The GetFiles pattern also admits names like base_old.ext; the regex keeps
                    // only purely numeric suffixes, and TryParse drops numbers too large for an
                    // int.
                    Match m = mBackupNumberRx.Match(fileFullPath);
                    if (m.Success)
                    {
                        int backupNumber = 0;
                        if (int.TryParse(m.Groups[1].Value, out backupNumber))
                        {
                            result.Add(backupNumber);
                        }
                    }
                }
            }
            // Numeric sort, so 10 follows 9 instead of following 1 as in a name sort.
            result.Sort();
            return result;
        }

        private void DeleteBackupFile(int pBackupNumber)
        {
            string backupFileFullPath = GetBackupFileFullPathByNumber(pBackupNumber);
            try
            {
                // Failures are swallowed so that one undeletable old copy does not make
                // CreateBackupInternal report failure.
                File.Delete(backupFileFullPath);
            }
            catch (Exception ex)
            {
            }
        }

        private string GetBackupFileFullPathByNumber(int pBackupNumber)
        {
            return mApplicationData.GetFullPathInDbBackupFolder(string.Format("{0}_{1}.{2}", mBaseName, pBackupNumber, mFileExtension));
        }
    }
}
