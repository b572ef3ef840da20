/*
 * Applies schema steps to the "MASTER" database, each guarded by mSchemaVersion. Step 1 creates
 * the TZ table and adds AIRPORTS.TZID with a default of 0. Step 2 adds five code columns to
 * AIRPORTS with empty-string defaults.
 */
namespace Dallatix.Core.DatabaseUtilities {
    public class MasterDbMigration : DbMigration {

        public MasterDbMigration() : base("MASTER") { }

        protected override void RunMigrations() {
            // At version 0 both blocks run in sequence; at version 1 only the second runs; at
            // version 2 neither runs.
            if (mSchemaVersion < 1) {

                // timezone master data
                //
                Vici.CoolStorage.CSDatabase.Context[this.mContextName].ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS TZ(TZID INTEGER NOT NULL DEFAULT 0,TZNAME VARCHAR(255) NOT NULL DEFAULT '', PRIMARY KEY(TZID))");

                // related columns in airport
                //
                AddColumnIfNotExists("AIRPORTS", "TZID", "INTEGER", "0");

                // The version is raised right away, so the next block tests the new value in the
                // same run; a new step belongs in a block guarded by mSchemaVersion < 3.
                mSchemaVersion = 1;
            }

            if (mSchemaVersion < 2) {
                // new codes for airports
                //
                AddColumnIfNotExists("AIRPORTS", "DAFIF", "VARCHAR(10)", "''");
                AddColumnIfNotExists("AIRPORTS", "OLDFAA", "VARCHAR(10)", "''");
                AddColumnIfNotExists("AIRPORTS", "OLDICAO", "VARCHAR(10)", "''");
                AddColumnIfNotExists("AIRPORTS", "OTHERCODE1", "VARCHAR(10)", "''");
                AddColumnIfNotExists("AIRPORTS", "OTHERCODE2", "VARCHAR(10)", "''");

                mSchemaVersion = 2;
            }
        }
    }
}
