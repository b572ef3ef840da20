/*
 * Keeps a rotating set of numbered copies of a database file in the backup folder, and can copy
 * the newest valid copy back over the live file. The constructor splits the database name into a
 * base name and an extension, then builds a regex that recognizes backup names of the form
 * base_N.ext. GetOrderedBackupNumberList scans the backup folder with that pattern and returns the
 * numbers in ascending order, and both public operations build on that list. CreateBackupInternal
 * copies the live file to the next number and then deletes the oldest copies beyond the limit.
 * RestoreBackupInternal walks the numbers from highest to lowest until the subclass's
 * GetValidationError returns an empty string. Both operations return false on an exception instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;


namespace Dallatix.Core.DatabaseUtilities
{
  public abstract class DbBackupHelper
  {
    protected ApplicationData mApplicationData;
    /// <summary>
    /// Used as is as the path of the live database, both as the copy source and as the restore
    /// target.
    /// </summary>
    protected string mDbName;
    protected string mBaseName;
    protected string mFileExtension;
    protected int mMaxNbOfBackups;

    private Regex mBackupNumberRx;

    /// <summary>
    /// An empty string accepts the file at the given path; any other value rejects it, and the
    /// restore then tries the next older number.
    /// </summary>
    protected abstract string GetValidationError(string pFileFullPath);

    protected DbBackupHelper(string pDbName, int pMaxNbOfBackups)
    {
      mApplicationData = TinyIoC.TinyIoCContainer.Current.Resolve<ApplicationData>();
      mDbName = pDbName;
      // Values below 1 become 1, so the copy that was just made is never among the files the
      // rotation deletes.
      mMaxNbOfBackups = (pMaxNbOfBackups >= 1) ? pMaxNbOfBackups : 1;

      mBaseName = Path.GetFileNameWithoutExtension(pDbName);
      mFileExtension = Path.GetExtension(pDbName);
      // Path.GetExtension keeps the leading dot, and the dot is removed so the patterns can add
      // their own; "data.db" gives base "data" and extension "db".
      if (mFileExtension.StartsWith("."))
      {
        mFileExtension = mFileExtension.Substring(1);
      }

      // Anchored at the end of the full path, group 1 captures the number, so "data_12.db" yields
      // "12".
      mBackupNumberRx = new Regex(
        string.Format(@"{0}_(\d+)\.{1}$", mBaseName, mFileExtension),
        RegexOptions.CultureInvariant | RegexOptions.IgnoreCase
        );

    }

    protected bool CreateBackupInternal()
    {
      bool result = false;

      try
      {
        // When the live database is missing, nothing is copied and false is returned.
        if (File.Exists(mDbName))
        {
          List<int> numbers = GetOrderedBackupNumberList();
          int newNumber = 0;
          if (numbers.Count > 0)
          {
            // The next number is one past the highest existing number, so [0, 3, 7] gives 8, and
            // an empty folder starts at 0.
            newNumber = numbers[numbers.Count - 1] + 1;
          }

          string newBackupFileFullPath = GetBackupFileFullPathByNumber(newNumber);
          File.Copy(mDbName, newBackupFileFullPath, true);
          // Both copies made by this class are passed to this ApplicationData hook once they are
          // written.
          mApplicationData.SpecialTreatmentForFileCreatedInDataFolder(newBackupFileFullPath);
          numbers.Add(newNumber);
          // The new number is appended so that the oldest numbers sit at the front. With a limit
          // of 3 and the list [5, 6, 7, 8], Count minus 3 is 1, so only 5 is deleted.
          for (int i = 0; i < numbers.Count - mMaxNbOfBackups; i++)
          {
            DeleteBackupFile(numbers[i]);
          }

          result = true;
        }
      }
      catch (Exception)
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

        List<int> numbers = GetOrderedBackupNumberList();

        string chosenBackupFileFullPath = null;

        // Newest first, so the first backup that passes validation is the most recent usable one.
        for (int i = numbers.Count - 1; i >= 0; i--)
        {
          string backupFileFullPath = GetBackupFileFullPathByNumber(numbers[i]);
          string validationError = GetValidationError(backupFileFullPath);
          if (string.Empty == validationError)
          {
            chosenBackupFileFullPath = backupFileFullPath;
            break;
          }
        }

        if (chosenBackupFileFullPath != null)
        {
          File.Copy(chosenBackupFileFullPath, mDbName, true);
          mApplicationData.SpecialTreatmentForFileCreatedInDataFolder(mDbName);
        }

        // This is reached even when no backup passes validation, so true means no exception was
        // raised, not that a copy was restored.
        result = true;
      }
      catch (Exception)
      {
        result = false;
      }
      return result;
    }

    private List<int> GetOrderedBackupNumberList()
    {
      List<int> result = new List<int>();

      // The wildcard only prefilters the files: "data_old.db" passes it, but the regex rejects it.
      // int.TryParse also drops digit runs too large for an int.
      foreach (string pathToName in Directory.GetFiles(mApplicationData.DbBackupFolder, string.Format("{0}_*.{1}", mBaseName, mFileExtension)))
      {
        if (File.Exists(pathToName))
        {
          Match m;
          m = mBackupNumberRx.Match(pathToName);
          if (m.Success)
          {
            int number = 0;
            if (int.TryParse(m.Groups[1].Value, out number))
            {
              result.Add(number);
            }
          }
        }
      }

      // Callers rely on this ascending order, taking the last element as the highest number and
      // deleting from the front as the oldest.
      result.Sort();
      return result;
    }

    private void DeleteBackupFile(int pBackupNumber)
    {
      string backupFileFullPath = GetBackupFileFullPathByNumber(pBackupNumber);
      try
      {
        // Errors are swallowed, so a file that cannot be deleted just remains and is counted again
        // at the next rotation.
        File.Delete(backupFileFullPath);
      }
      catch (Exception)
      {
      }
    }

    private string GetBackupFileFullPathByNumber(int pBackupNumber)
    {
      return mApplicationData.GetFullPathInDbBackupFolder(
        string.Format("{0}_{1}.{2}", mBaseName, pBackupNumber, mFileExtension)
        );
    }

  }
}
