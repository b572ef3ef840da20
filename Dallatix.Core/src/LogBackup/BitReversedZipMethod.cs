using System.Collections.Generic;
using System.IO;
using Dallatix.Core.Utilities;
using CommonLibrary.Logging;

namespace Dallatix.Core.LogBackup
{
    /// <summary>
    /// Backup method to create a byte reversed binary file that encodes an entire MyLogbook zip archive.
    /// </summary>
    public class BitReversedZipMethod : IBackupMethod
    {
        #region IBackupMethod Members
        /// <summary>
        /// Create a backup.
        /// </summary>
        /// <param name="pBackupName">The name of the backup file</param>
        /// <returns>True if the backup was created</returns>
        public bool CreateBackup(string pBackupName)
        {
            // Any failure is logged and reported as false rather than thrown.
            try
            {
                string lTempName = Path.Combine(ApplicationData.Instance.TemporaryRootFolder,
                                                            "tempBackup.zip");
                // Create a temp backup
                ZipHelper.CreateZipFile(new string[] { DataManager.MyLogbookDbName }, lTempName);

                FileStream lReadStream = File.OpenRead(lTempName);
                // The whole archive is read into memory, so files of 2 GB or more overflow this
                // int.
                int lLength = (int)lReadStream.Length;
                // An empty zip produces no backup file, yet the method still returns true.
                if (lLength > 0)
                {
                    byte[] lBytes = new byte[lLength];
                    // A single Read call is assumed to fill the whole buffer.
                    lReadStream.Read(lBytes, 0, (int)lLength);
                    // Reverse the byte order
                    System.Array.Reverse(lBytes);
                    lReadStream.Close();

                    FileStream lStream = File.Create(pBackupName);
                    lStream.Write(lBytes, 0, lLength);
                    lStream.Close();
                }

                // The temp name is fixed, so two backups running at the same time would overwrite
                // each other's file.
                File.Delete(lTempName);
                return true;
            }
            catch (System.Exception x)
            {
                DLogger.WriteLog(x);
                return false;
            }
        }

        /// <summary>
        /// Restore from a backup.
        /// </summary>
        /// <param name="pBackupName">Name of the backup file</param>
        /// <returns>String with the path to the restored file</returns>
        public string RestoreBackup(string pBackupName)
        {
            // An empty string means the restore failed or the archive held no entries.
            string lResult = string.Empty;
            try
            {
                string lName = Path.Combine(ApplicationData.Instance.TemporaryRootFolder, "tempRestore.zip");
                FileStream lReadStream = File.OpenRead(pBackupName);
                int lLength = (int)lReadStream.Length;
                if (lLength > 0)
                {
                    byte[] lBytes = new byte[lLength];
                    lReadStream.Read(lBytes, 0, (int)lLength);
                    // Reverse the byte order
                    System.Array.Reverse(lBytes);
                    lReadStream.Close();
                    FileStream lWriteStream = File.Create(lName);
                    lWriteStream.Write(lBytes, 0, lLength);
                    lWriteStream.Close();

                    // Now that we have the zip file extract it
                    List<string> lFiles = ZipHelper.UnZip(lName);
                    if (lFiles.Count > 0)
                    {
                        // Only the first extracted file is returned; any other entries are
                        // ignored.
                        lResult = lFiles[0];
                    }

                    // The temp zip is deleted only on success; if an exception is thrown it stays
                    // behind until the next restore overwrites it.
                    File.Delete(lName);
                }
                return lResult;
            }
            catch (System.Exception x)
            {
                DLogger.WriteLog(x);
                return string.Empty;
            }
        }
        #endregion
    }
}
