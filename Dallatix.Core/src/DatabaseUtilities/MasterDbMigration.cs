/*
 * Brings the MASTER context up to schema version 3. Each step whose number is above the current
 * mSchemaVersion runs in order and then raises that value to the step's number, so a context at
 * version 1 runs only steps 2 and 3.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.DatabaseUtilities
{
    public class MasterDbMigration : DbMigration
    {
        public MasterDbMigration() : base("MASTER")
        {
        }

        protected override void RunMigrations()
        {
            // version 1
            if (mSchemaVersion < 1)
            {
                // IF NOT EXISTS lets this statement run again without error when the table is
                // already present.
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE TABLE IF NOT EXISTS TZ (TZID INTEGER NOT NULL DEFAULT 0, TZNAME VARCHAR(255) NOT NULL DEFAULT '', PRIMARY KEY(TZID))");
                AddColumnIfNotExists("AIRPORTS", "TZID", "INTEGER", "0");
                // Raised only after the step's statements have run, so an exception leaves the
                // previous number in place.
                mSchemaVersion = 1;
            }

            // version 2
            if (mSchemaVersion < 2)
            {
                AddColumnIfNotExists("AIRPORTS", "DAFIF", "VARCHAR(10)", "''");
                AddColumnIfNotExists("AIRPORTS", "OLDFAA", "VARCHAR(10)", "''");
                AddColumnIfNotExists("AIRPORTS", "OLDICAO", "VARCHAR(10)", "''");
                AddColumnIfNotExists("AIRPORTS", "OTHERCODE1", "VARCHAR(10)", "''");
                AddColumnIfNotExists("AIRPORTS", "OTHERCODE2", "VARCHAR(10)", "''");
                mSchemaVersion = 2;
            }

            // version 3
            if (mSchemaVersion < 3)
            {
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE TABLE IF NOT EXISTS FACILITYTYPES (ID INTEGER NOT NULL DEFAULT 0, DISPLAYNAME VARCHAR(255) NOT NULL DEFAULT '', PRIMARY KEY(ID))");
                AddColumnIfNotExists("AIRPORTS", "OPERATINGSTATUSID", "INTEGER", "0");
                AddColumnIfNotExists("AIRPORTS", "FACILITYTYPEID", "INTEGER", "0");
                mSchemaVersion = 3;
            }
        }
    }
}
