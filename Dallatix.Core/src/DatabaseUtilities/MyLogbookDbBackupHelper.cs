/*
 * Applies the backup rotation to the logbook database with a limit of three copies. It also
 * records in ApplicationData when a backup last succeeded, which drives the once-a-day check.
 */
using System;
using TinyIoC;

namespace Dallatix.Core.DatabaseUtilities
{
    public class MyLogbookDbBackupHelper : DbBackupHelper
    {
        private MyLogbookDbBackupHelper() : base(DataManager.MyLogbookDbName, 3)
        {
        }

        public static void CreateBackup()
        {
            MyLogbookDbBackupHelper h = new MyLogbookDbBackupHelper();
            if (h.CreateBackupInternal())
            {
                ApplicationData appData = TinyIoCContainer.Current.Resolve<ApplicationData>();
                appData.LastMyLogbookBackupCreatedAt = DateTime.UtcNow;
            }
        }

        public static void RestoreBackup()
        {
            MyLogbookDbBackupHelper h = new MyLogbookDbBackupHelper();
            h.RestoreBackupInternal();
        }
        
        public static void CreateBackupIfNoBackupsForOneDay()
        {
            ApplicationData appData = TinyIoCContainer.Current.Resolve<ApplicationData>();
            // A null time, or a gap of more than one day in either direction because of Math.Abs,
            // triggers a backup: 25 hours after the last one qualifies, 23 hours does not.
            if (appData.LastMyLogbookBackupCreatedAt == null ||
                Math.Abs((DateTime.UtcNow - appData.LastMyLogbookBackupCreatedAt.Value).TotalDays) > 1)
            {
                CreateBackup();
            }
        }

        protected override string GetValidationError(string pFileFullPath)
        {
            return MyLogbookDbValidator.GetValidationError(pFileFullPath);
        }
    }
}
