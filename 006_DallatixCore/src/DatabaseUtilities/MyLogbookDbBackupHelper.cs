/*
 * Binds the backup logic to the logbook database named by DataManager.MyLogbookDbName, keeping at
 * most 3 copies and validating restore candidates with MyLogbookDbValidator. Each static entry
 * point creates a new helper. CreateBackup stores the UTC time in ApplicationData only when the
 * backup succeeds, and that timestamp drives the once-a-day check.
 */
using System;


namespace Dallatix.Core.DatabaseUtilities
{
  public class MyLogbookDbBackupHelper : DbBackupHelper
  {
    private MyLogbookDbBackupHelper()
      : base(DataManager.MyLogbookDbName, 3)
    {
    }

    public static void CreateBackup()
    {
      MyLogbookDbBackupHelper helper = new MyLogbookDbBackupHelper();
      if (helper.CreateBackupInternal())
      {
        ApplicationData data = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
        data.LastMyLogbookBackupCreatedAt = DateTime.UtcNow;
      }
    }

    public static void RestoreBackup()
    {
      MyLogbookDbBackupHelper helper = new MyLogbookDbBackupHelper();
      helper.RestoreBackupInternal();
    }

    public static void CreateBackupIfNoBackupsForOneDay()
    {
      ApplicationData data = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
      DateTime? lastBackupCreatedAt = data.LastMyLogbookBackupCreatedAt;
      // Math.Abs also triggers a backup when the stored time lies more than a day in the future,
      // for example after the clock was set back.
      if (!lastBackupCreatedAt.HasValue || Math.Abs((DateTime.UtcNow - lastBackupCreatedAt.Value).TotalDays) > 1.0)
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
