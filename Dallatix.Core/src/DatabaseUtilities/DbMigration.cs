using System;
using Vici.CoolStorage;

namespace Dallatix.Core.DatabaseUtilities
{
    //Base class for database migrations.
    //Adding a schema version related to the required migrations to execute is the responsibility
    //the derived class.
    public  abstract class DbMigration
    {
        protected string mContextName;
        protected int mSchemaVersion;

        protected abstract void RunMigrations();

        private DbMigration()
        {
            mSchemaVersion = 0;
        }

        /// <summary>
        /// The properties table and unique index are created first so that the schema version can
        /// always be read and written.
        /// </summary>
        protected DbMigration(string pContextName):this()
        {
            mContextName = pContextName;
            //If the database properties table doesn't exist create it, fort tracking the schema version.
            CSDatabase.Context[mContextName].ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS DATABASEPROPERTIES(ID INTEGER PRIMARY KEY AUTOINCREMENT,PROPERTYNAME VARCHAR(255) NOT NULL DEFAULT '',PROPERTYVALUE VARCHAR(255) NOT NULL DEFAULT '')");
            // The unique index on PROPERTYNAME lets INSERT OR REPLACE overwrite SCHEMA_VERSION
            // instead of adding a duplicate row.
            CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE UNIQUE INDEX IF NOT EXISTS IDX_DATABASEPROPERTIES_PROPERTYNAME ON DATABASEPROPERTIES (PROPERTYNAME)");
        }

        private void ReadSchemaVersion()
        {
            string schemaVersion = CSDatabase.Context[mContextName]
                .GetScalar<string>("SELECT PROPERTYVALUE FROM DATABASEPROPERTIES WHERE PROPERTYNAME='SCHEMA_VERSION'");
            // A missing or non-numeric version counts as 0, so every migration runs on such a
            // database.
            if ((schemaVersion == null) || !int.TryParse(schemaVersion, out mSchemaVersion)) mSchemaVersion = 0;
        }

        private void WriteSchemaVersion()
        {
            CSDatabase.Context[mContextName].ExecuteNonQuery($"INSERT OR REPLACE INTO DATABASEPROPERTIES (PROPERTYNAME,PROPERTYVALUE) VALUES ('SCHEMA_VERSION','{mSchemaVersion}')");
        }

        /// <summary>
        /// Order matters: RunMigrations reads and raises mSchemaVersion, and only the final value
        /// is saved afterwards.
        /// </summary>
        public void Migrate()
        {
            ReadSchemaVersion();
            RunMigrations();
            WriteSchemaVersion();
        }


        /// <summary>
        /// Returns false when the column already exists or the table is missing, and throws on any
        /// other failure; a null default makes the column nullable, otherwise NOT NULL DEFAULT is
        /// used, so a string default must carry its own quotes, e.g. "''".
        /// </summary>
        protected bool AddColumnIfNotExists(string pTableName, string pColumnName, string pTypeString, string pDefaultString)
        {
            bool returnValue = false;

            try
            {
                string sql = $"ALTER TABLE {pTableName} ADD COLUMN {pColumnName} {pTypeString} {(pDefaultString == null ?"NULL":"NOT NULL DEFAULT "+pDefaultString)}";
                CSDatabase.Context[mContextName].ExecuteNonQuery(sql);
                returnValue = true;
            }
            catch (Exception ex){
                returnValue = false;
                for (Exception e = ex; e != null; e = e.InnerException)
                    if (e.Message != null && (e.Message.IndexOf("duplicate column name", StringComparison.OrdinalIgnoreCase) >= 0 || e.Message.IndexOf("no such table", StringComparison.OrdinalIgnoreCase) >= 0)) return returnValue;
                throw;
            }
            return returnValue;
        }

        protected bool AddColumnIfNotExists(string pTableName, string pColumnName, string pTypeString)
        {
            return AddColumnIfNotExists(pTableName, pColumnName, pTypeString, null);
        }


    }
}
