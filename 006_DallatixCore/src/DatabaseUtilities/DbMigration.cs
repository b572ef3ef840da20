/*
 * Tracks a schema version number for a Vici.CoolStorage database context in a DATABASEPROPERTIES
 * name/value table, and runs the subclass's migration steps against it. The constructor makes sure
 * the table and its unique index exist. Migrate reads SCHEMA_VERSION, lets RunMigrations advance
 * mSchemaVersion, and then writes the value back. The AddColumnIfNotExists helpers issue ALTER
 * TABLE ADD COLUMN and turn any error, such as a column that already exists, into a return value
 * of false.
 */
using System;


namespace Dallatix.Core.DatabaseUtilities
{
  public abstract class DbMigration
  {
    protected string mContextName;
    protected int mSchemaVersion;

    private DbMigration() { mSchemaVersion = 0; }

    protected DbMigration(string pContextName) : this()
    {
      mContextName = pContextName;
      Vici.CoolStorage.CSDatabase.Context[mContextName].ExecuteNonQuery(
        @"CREATE TABLE IF NOT EXISTS DATABASEPROPERTIES(" +
        @"ID INTEGER PRIMARY KEY AUTOINCREMENT,"+
        @"PROPERTYNAME VARCHAR(255) NOT NULL DEFAULT '',"+
        @"PROPERTYVALUE VARCHAR(255) NOT NULL DEFAULT ''"+
        @")");

      // The unique index on PROPERTYNAME is what makes the INSERT OR REPLACE in WriteSchemaVersion
      // overwrite the existing SCHEMA_VERSION row instead of adding a second one.
      Vici.CoolStorage.CSDatabase.Context[mContextName].ExecuteNonQuery(
        @"CREATE UNIQUE INDEX IF NOT EXISTS IDX_DATABASEPROPERTIES_PROPERTYNAME "+
        @"ON DATABASEPROPERTIES (PROPERTYNAME)");

    }

    private void ReadSchemaVersion()
    {
      string schemaVer = Vici.CoolStorage.CSDatabase.Context[mContextName].GetScalar<string>(
        @"SELECT PROPERTYVALUE FROM DATABASEPROPERTIES WHERE PROPERTYNAME='SCHEMA_VERSION'"
        );

      // A missing row or a non-numeric value counts as version 0, so every migration step runs.
      if (schemaVer == null || !int.TryParse(schemaVer, out mSchemaVersion))
      {
        mSchemaVersion = 0;
      }
    }

    private void WriteSchemaVersion()
    {
      Vici.CoolStorage.CSDatabase.Context[mContextName].ExecuteNonQuery(
        string.Format(
        @"INSERT OR REPLACE INTO DATABASEPROPERTIES (PROPERTYNAME,PROPERTYVALUE) VALUES ('SCHEMA_VERSION','{0}')", mSchemaVersion
        ));
    }

    /// <summary>
    /// The read must come first because RunMigrations branches on mSchemaVersion. The write comes
    /// last, so an exception in RunMigrations leaves the stored version unchanged.
    /// </summary>
    public void Migrate()
    {
      ReadSchemaVersion();
      RunMigrations();
      WriteSchemaVersion();
    }

    protected abstract void RunMigrations();

    /// <summary>
    /// pDefaultString is pasted into the SQL as written, so text defaults need their own quotes
    /// ("''"), and null makes the column nullable. ("LOG", "X", "INTEGER", "0") gives "ALTER TABLE
    /// LOG ADD COLUMN X INTEGER NOT NULL DEFAULT 0".
    /// </summary>
    protected bool AddColumnIfNotExists(string pTableName, string pColumnName, string pTypeString, string pDefaultString)
    {
      bool result = false;
      try
      {
        string addColumnQuery = string.Format(
          @"ALTER TABLE {0} ADD COLUMN {1} {2} {3}",
          pTableName,
          pColumnName,
          pTypeString,
          (pDefaultString != null) ? "NOT NULL DEFAULT " + pDefaultString : "NULL"
          );

        Vici.CoolStorage.CSDatabase.Context[mContextName].ExecuteNonQuery(addColumnQuery);

        result = true;
      }
      catch (Exception)
      {
        result = false;
      }

      return result;
    }
    protected bool AddColumnIfNotExists(string pTableName, string pColumnName, string pTypeString)
    {
      return AddColumnIfNotExists(pTableName, pColumnName, pTypeString, null);
    }

  }
}
