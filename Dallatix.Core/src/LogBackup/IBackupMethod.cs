/*
 * Backup contract: creating reports success as a bool; restoring a named backup returns a string.
 */
namespace Dallatix.Core.LogBackup
{
    public interface IBackupMethod
    {
        bool CreateBackup(string pBackupName);
        string RestoreBackup(string pBackupName);
    }
}
