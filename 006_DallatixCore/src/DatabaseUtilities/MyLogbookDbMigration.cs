/*
 * Brings the logbook database on the "_DEFAULT_" context up to schema version 10 through steps
 * guarded by mSchemaVersion < N. Each step adds columns, and step 6 also adds a table and indexes,
 * then sets the version. A database stored at version 3 therefore runs only steps 4 to 10, and a
 * fresh one runs all ten. When AddColumnIfNotExists finds a column that already exists, that call
 * only returns false and the version still advances, while a failing raw statement in step 6 stops
 * Migrate before the version is written.
 */
namespace Dallatix.Core.DatabaseUtilities
{
  public class MyLogbookDbMigration : DbMigration
  {
    public MyLogbookDbMigration()
      : base("_DEFAULT_")
    {
    }

    protected override void RunMigrations()
    {
      // The three-argument calls create nullable DATETIME columns. The others are NOT NULL with
      // the given default, and text defaults are passed as "''" so the SQL literal is an empty
      // string.
      if (mSchemaVersion < 1)
      {
        AddColumnIfNotExists("AIRCRAFT", "WEIGHT", "INTEGER", "0");
        AddColumnIfNotExists("AIRCRAFT", "LASTTOUCHED", "DATETIME");
        AddColumnIfNotExists("AIRCRAFTTYPES", "WEIGHT", "INTEGER", "0");
        AddColumnIfNotExists("AIRCRAFTTYPES", "LASTTOUCHED", "DATETIME");
        AddColumnIfNotExists("MYAIRPORTS", "LASTTOUCHED", "DATETIME");
        AddColumnIfNotExists("ETCPHOTOS", "UNIQUENAME", "VARCHAR(50)", "''");
        AddColumnIfNotExists("LOG", "HANDLINGROLE", "INTEGER", "0");
        AddColumnIfNotExists("LOGDOCUMENTS", "UNIQUENAME", "VARCHAR(50)", "''");
        AddColumnIfNotExists("LOGPHOTOS", "UNIQUENAME", "VARCHAR(50)", "''");
        AddColumnIfNotExists("PERSONS", "ISINACTIVE", "BOOL", "0");
        AddColumnIfNotExists("PERSONS", "LASTTOUCHED", "DATETIME");
        AddColumnIfNotExists("TTDTABLE", "HANDLINGROLE", "INTEGER", "0");
        // The version is set inside each block so that the next guard sees it, which chains the
        // blocks upward from the stored version.
        mSchemaVersion = 1;
      }
      // Step 2 adds one text column to LOG and one integer column to MYAIRPORTS.
      if (mSchemaVersion < 2)
      {
        AddColumnIfNotExists("LOG", "RECORDTYPE", "VARCHAR(10)", "''");
        AddColumnIfNotExists("MYAIRPORTS", "TZID", "INTEGER", "0");
        mSchemaVersion = 2;
      }
      // Step 3 adds the same flag column to both AIRCRAFTTYPES and AIRCRAFT, plus five text code
      // columns to MYAIRPORTS.
      if (mSchemaVersion < 3)
      {
        AddColumnIfNotExists("AIRCRAFTTYPES", "ISSUMMARIZESSEVERAL", "BOOL", "0");
        AddColumnIfNotExists("AIRCRAFT", "ISSUMMARIZESSEVERAL", "BOOL", "0");
        AddColumnIfNotExists("MYAIRPORTS", "DAFIF", "VARCHAR(10)", "''");
        AddColumnIfNotExists("MYAIRPORTS", "OLDFAA", "VARCHAR(10)", "''");
        AddColumnIfNotExists("MYAIRPORTS", "OLDICAO", "VARCHAR(10)", "''");
        AddColumnIfNotExists("MYAIRPORTS", "OTHERCODE1", "VARCHAR(10)", "''");
        AddColumnIfNotExists("MYAIRPORTS", "OTHERCODE2", "VARCHAR(10)", "''");
        mSchemaVersion = 3;
      }
      // Steps 4 and 5 add the same DOUBLE columns to LOG and TTDTABLE, so the two tables keep
      // matching column sets.
      if (mSchemaVersion < 4)
      {
        AddColumnIfNotExists("LOG", "FAACAT___W", "DOUBLE", "0");
        AddColumnIfNotExists("TTDTABLE", "FAACAT___W", "DOUBLE", "0");
        mSchemaVersion = 4;
      }
      if (mSchemaVersion < 5)
      {
        AddColumnIfNotExists("LOG", "FAACAT___X", "DOUBLE", "0");
        AddColumnIfNotExists("LOG", "FAACAT___Y", "DOUBLE", "0");
        AddColumnIfNotExists("LOG", "FAACAT___Z", "DOUBLE", "0");
        AddColumnIfNotExists("LOG", "FAACAT___1", "DOUBLE", "0");
        AddColumnIfNotExists("LOG", "FAACAT___2", "DOUBLE", "0");
        AddColumnIfNotExists("LOG", "FAACAT___3", "DOUBLE", "0");
        AddColumnIfNotExists("TTDTABLE", "FAACAT___X", "DOUBLE", "0");
        AddColumnIfNotExists("TTDTABLE", "FAACAT___Y", "DOUBLE", "0");
        AddColumnIfNotExists("TTDTABLE", "FAACAT___Z", "DOUBLE", "0");
        AddColumnIfNotExists("TTDTABLE", "FAACAT___1", "DOUBLE", "0");
        AddColumnIfNotExists("TTDTABLE", "FAACAT___2", "DOUBLE", "0");
        AddColumnIfNotExists("TTDTABLE", "FAACAT___3", "DOUBLE", "0");
        mSchemaVersion = 5;
      }
      // These statements are not wrapped in a catch like AddColumnIfNotExists, so an error here
      // propagates out of Migrate and version 6 is not stored. IF NOT EXISTS lets them run again
      // without error on a database that already has the table.
      if (mSchemaVersion < 6)
      {
        Vici.CoolStorage.CSDatabase.Context[mContextName].ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS SCHEDULES(ID INTEGER PRIMARY KEY AUTOINCREMENT,SCHEDULEFORMATID INTEGER NOT NULL DEFAULT 0,TEXTCONTENT TEXT NOT NULL DEFAULT '',CREATEDAT DATETIME NULL,GLOBALID_OF_ID VARCHAR(50) NOT NULL DEFAULT '')");
        Vici.CoolStorage.CSDatabase.Context[mContextName].ExecuteNonQuery(@"CREATE UNIQUE INDEX IF NOT EXISTS IDX_SCHEDULES_GLOBALID_OF_ID ON SCHEDULES (GLOBALID_OF_ID)");
        AddColumnIfNotExists("LOG", "SCHEDULEID", "INTEGER", "0");
        // This must follow the SCHEDULEID column added above, otherwise the index would name a
        // column that does not exist.
        Vici.CoolStorage.CSDatabase.Context[mContextName].ExecuteNonQuery(@"CREATE INDEX IF NOT EXISTS IDX_LOG_SCHEDULEID ON LOG (SCHEDULEID)");
        mSchemaVersion = 6;
      }
      if (mSchemaVersion < 7)
      {
        // These columns depend on the SCHEDULES table created in step 6, which always runs before
        // this block.
        AddColumnIfNotExists("SCHEDULES", "DATEFROM", "DATETIME");
        AddColumnIfNotExists("SCHEDULES", "DATETO", "DATETIME");
        AddColumnIfNotExists("SCHEDULES", "DESCRIPTION", "VARCHAR(255)", "''");

        // The same six DATEOFFSET columns are added to LOG here and to TTDTABLE below.
        AddColumnIfNotExists("LOG", "DEPARTURETIME_DATEOFFSET", "INTEGER", "0");
        AddColumnIfNotExists("LOG", "ARRIVALTIME_DATEOFFSET", "INTEGER", "0");
        AddColumnIfNotExists("LOG", "BLOCKTIMEOFF_DATEOFFSET", "INTEGER", "0");
        AddColumnIfNotExists("LOG", "BLOCKTIMEON_DATEOFFSET", "INTEGER", "0");
        AddColumnIfNotExists("LOG", "DUTYTIMESTART_DATEOFFSET", "INTEGER", "0");
        AddColumnIfNotExists("LOG", "DUTYTIMEFINISH_DATEOFFSET", "INTEGER", "0");

        AddColumnIfNotExists("TTDTABLE", "DEPARTURETIME_DATEOFFSET", "INTEGER", "0");
        AddColumnIfNotExists("TTDTABLE", "ARRIVALTIME_DATEOFFSET", "INTEGER", "0");
        AddColumnIfNotExists("TTDTABLE", "BLOCKTIMEOFF_DATEOFFSET", "INTEGER", "0");
        AddColumnIfNotExists("TTDTABLE", "BLOCKTIMEON_DATEOFFSET", "INTEGER", "0");
        AddColumnIfNotExists("TTDTABLE", "DUTYTIMESTART_DATEOFFSET", "INTEGER", "0");
        AddColumnIfNotExists("TTDTABLE", "DUTYTIMEFINISH_DATEOFFSET", "INTEGER", "0");

        AddColumnIfNotExists("AIRCRAFTTYPES", "ICAO", "VARCHAR(50)", "''");
        AddColumnIfNotExists("AIRCRAFTTYPES", "IATA", "VARCHAR(50)", "''");
        AddColumnIfNotExists("AIRCRAFTTYPES", "FAA", "VARCHAR(50)", "''");
        mSchemaVersion = 7;
      }
      if (mSchemaVersion < 8)
      {
        AddColumnIfNotExists("LOG", "FAATEX___A", "INTEGER", "0");
        AddColumnIfNotExists("LOG", "FAATEX___B", "INTEGER", "0");
        AddColumnIfNotExists("LOG", "FAATEX___C", "INTEGER", "0");
        AddColumnIfNotExists("LOG", "FAATEX___D", "INTEGER", "0");
        AddColumnIfNotExists("LOG", "FAATEX___E", "INTEGER", "0");
        mSchemaVersion = 8;
      }
      // LOG receives LASTTOUCHED only at this step, while the other tables got it in step 1.
      if (mSchemaVersion < 9)
      {
        AddColumnIfNotExists("LOG", "LASTTOUCHED", "DATETIME");
        mSchemaVersion = 9;
      }
      // A further step appended after this block with the guard < 11 would run on its own for
      // databases already at version 10.
      if (mSchemaVersion < 10)
      {
        AddColumnIfNotExists("AIRCRAFT", "INACTIVE", "BOOL", "0");
        mSchemaVersion = 10;
      }
    }
  }
}
