/*
 * Checks a SQLite file through CSDatabaseValidatorSQLite with a fixed list of seven table names.
 * GetValidationError reports any exception as a "Database validation failed" message instead of
 * throwing, and DbBackupHelper treats an empty result as a valid file.
 */
using System;
using Vici.CoolStorage;


namespace Dallatix.Core.DatabaseUtilities
{
  #region MyLogbookDB

  public class MyLogbookDbValidator : CSDatabaseValidatorSQLite
  {
    private MyLogbookDbValidator(string pFileFullPath) :
      base(pFileFullPath, new string[] {
        "AIRCRAFT",
        "AIRCRAFTTYPES",
        "LOG",
        "LOGFIELDSETTINGS",
        "MYAIRPORTS",
        "PERSONS",
        "SETTINGS",
      })
    { }

    public static string GetValidationError(string pFileFullPath)
    {
      string result = string.Empty;
      try
      {
        // The constructor is private, so this static method is the only way to run the check.
        MyLogbookDbValidator validator = new MyLogbookDbValidator(pFileFullPath);
        result = validator.GetValidationError();
      }
      catch (Exception e)
      {
        result = "Database validation failed: " + e.Message;
      }
      return result;
    }

  }

  #endregion

}
