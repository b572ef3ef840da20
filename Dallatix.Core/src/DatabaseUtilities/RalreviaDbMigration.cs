/*
 * Creates and upgrades the RALREVIA tables through six numbered steps in RunMigrations. Each step
 * is guarded by mSchemaVersion from the DbMigration base and ends by raising it. Step 1 builds
 * BINARYDATA, AIRLINECOMPANYLOGOS, MASTERMANUFACTURERS and MASTERAIRCRAFTTYPES with their indexes,
 * and later steps add columns, an alias table and a DELETED table. Step 3 is the only one that
 * writes row data: it reads every manufacturer and aircraft type row, builds one UPDATE per row
 * filling new columns with values passed through RemoveNonLettersDigitsToUpper, and runs them all
 * in one batch.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Vici.CoolStorage;

namespace Dallatix.Core.DatabaseUtilities
{
    /// <summary>
    /// Upgrades the RALREVIA context one schema version at a time, in ascending order. New steps must
    /// be appended, never inserted.
    /// </summary>
    public class RalreviaDbMigration : DbMigration
    {
        public RalreviaDbMigration() : base("RALREVIA")
        {
        }

        /// <summary>
        /// A context at version 0 runs all six steps in one call, while one at version 4 runs only
        /// steps 5 and 6. Exceptions are not caught here and each step raises mSchemaVersion only
        /// at its end, so a failing statement leaves the number at the last completed step.
        /// </summary>
        protected override void RunMigrations()
        {
            // version 1
            if (mSchemaVersion < 1)
            {
                // general image/file table
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE TABLE IF NOT EXISTS BINARYDATA("
                    + "ID INTEGER,"
                    + "CATEGORY INTEGER,"
                    + "GROUPID INTEGER,"
                    + "IMAGENAME VARCHAR(255),"
                    + "DESCRIPTION VARCHAR(255),"
                    + "FILENAME VARCHAR(255),"
                    + "BINTYPE INTEGER,"
                    + "BINDATA BLOB,"
                    + "LASTMOD DATETIME,"
                    + "PRIMARY KEY(ID))");
                // airline company logos
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE TABLE IF NOT EXISTS AIRLINECOMPANYLOGOS("
                + "ID INTEGER PRIMARY KEY AUTOINCREMENT,"
                + "NORMALIZEDNAME VARCHAR(255) NOT NULL DEFAULT '',"
                + "IMAGEBASENAME VARCHAR(255) NOT NULL DEFAULT '')");
                // IF NOT EXISTS on every table and index in this step lets it be rerun after a
                // partial run without failing on objects already created.
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_AIRLINECOMPANYLOGOS_NORMALIZEDNAME ON AIRLINECOMPANYLOGOS (NORMALIZEDNAME)");
                // manufacturers database
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE TABLE IF NOT EXISTS MASTERMANUFACTURERS("
                    + "MASTERMANUFACTURERID INTEGER,"
                    + "MANUFACTURER VARCHAR(50) NOT NULL DEFAULT '',"
                    + "ISCOMMON BOOL NOT NULL DEFAULT 0,"
                    + "PRIMARY KEY(MASTERMANUFACTURERID))");
                // Step 1 indexes MANUFACTURER here and MODEL and ABBREVIATION on aircraft types;
                // the ICAO, IATA and FAA columns and the normalized columns added in step 3 get no
                // index.
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MASTERMANUFACTURERS_MANUFACTURER ON MASTERMANUFACTURERS (MANUFACTURER)");
                // aircraft types database
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE TABLE IF NOT EXISTS MASTERAIRCRAFTTYPES("
                    + "MASTERAIRCRAFTTYPEID INTEGER,"
                    + "MASTERMANUFACTURERID INTEGER NOT NULL DEFAULT 0,"
                    + "MODEL VARCHAR(50) NOT NULL DEFAULT '',"
                    + "ABBREVIATION VARCHAR(20) NOT NULL DEFAULT '',"
                    + "ICAO VARCHAR(50) NOT NULL DEFAULT '',"
                    + "IATA VARCHAR(50) NOT NULL DEFAULT '',"
                    + "FAA VARCHAR(50) NOT NULL DEFAULT '',"
                    + "ISAIRPLANE BOOL NOT NULL DEFAULT 0,"
                    + "ISHELICOPTER BOOL NOT NULL DEFAULT 0,"
                    + "ISGYROPLANE BOOL NOT NULL DEFAULT 0,"
                    + "ISGLIDER BOOL NOT NULL DEFAULT 0,"
                    + "ISBALLOON BOOL NOT NULL DEFAULT 0,"
                    + "ISGAS_BALLOON BOOL NOT NULL DEFAULT 0,"
                    + "ISHOT_AIR_BALLOON BOOL NOT NULL DEFAULT 0,"
                    + "ISSINGLE_ENGINE BOOL NOT NULL DEFAULT 0,"
                    + "ISMULTI_ENGINE BOOL NOT NULL DEFAULT 0,"
                    + "ISTWO_ENGINES BOOL NOT NULL DEFAULT 0,"
                    + "ISTHREE_ENGINES BOOL NOT NULL DEFAULT 0,"
                    + "ISFOUR_ENGINES BOOL NOT NULL DEFAULT 0,"
                    + "ISTURBINE BOOL NOT NULL DEFAULT 0,"
                    + "ISRECIPROCATING_ENGINE BOOL NOT NULL DEFAULT 0,"
                    + "ISRETRACTABLE BOOL NOT NULL DEFAULT 0,"
                    + "ISCOMPLEX BOOL NOT NULL DEFAULT 0,"
                    + "ISMICROLIGHT BOOL NOT NULL DEFAULT 0,"
                    + "ISULTRALIGHT BOOL NOT NULL DEFAULT 0,"
                    + "ISTRICYCLE_GEAR BOOL NOT NULL DEFAULT 0,"
                    + "ISON_SKIS BOOL NOT NULL DEFAULT 0,"
                    + "ISTAILWHEEL BOOL NOT NULL DEFAULT 0,"
                    + "ISBIPLANE BOOL NOT NULL DEFAULT 0,"
                    + "ISBLIMP BOOL NOT NULL DEFAULT 0,"
                    + "ISAIRSHIP BOOL NOT NULL DEFAULT 0,"
                    + "ISSEA BOOL NOT NULL DEFAULT 0,"
                    + "ISLAND BOOL NOT NULL DEFAULT 0,"
                    + "ISON_FLOATS BOOL NOT NULL DEFAULT 0,"
                    + "ISREQUIRES_TYPE_RATING BOOL NOT NULL DEFAULT 0,"
                    + "ISRADIAL_ENGINE BOOL NOT NULL DEFAULT 0,"
                    + "ISFUEL_INJECTED BOOL NOT NULL DEFAULT 0,"
                    + "ISCONSTANT_SPEED_PROPELLER BOOL NOT NULL DEFAULT 0,"
                    + "ISTURBOCHARGED BOOL NOT NULL DEFAULT 0,"
                    + "ISTURBOPROP BOOL NOT NULL DEFAULT 0,"
                    + "ISTURBOJET BOOL NOT NULL DEFAULT 0,"
                    + "ISAIRLINER BOOL NOT NULL DEFAULT 0,"
                    + "ISPRESSURIZED BOOL NOT NULL DEFAULT 0,"
                    + "ISEXPERIMENTAL BOOL NOT NULL DEFAULT 0,"
                    + "ISAEROBATIC BOOL NOT NULL DEFAULT 0,"
                    + "ISAGRICULTURAL BOOL NOT NULL DEFAULT 0,"
                    + "ISFIRE_FIGHTER BOOL NOT NULL DEFAULT 0,"
                    + "ISWARBIRD BOOL NOT NULL DEFAULT 0,"
                    + "ISHISTORICAL_AIRCRAFT BOOL NOT NULL DEFAULT 0,"
                    + "ISMILITARY BOOL NOT NULL DEFAULT 0,"
                    + "ISFIGHTER BOOL NOT NULL DEFAULT 0,"
                    + "ISTUBE_AND_FABRIC BOOL NOT NULL DEFAULT 0,"
                    + "ISHIGH_WING BOOL NOT NULL DEFAULT 0,"
                    + "ISLOW_WING BOOL NOT NULL DEFAULT 0,"
                    + "ISFMS BOOL NOT NULL DEFAULT 0,"
                    + "ISEFIS BOOL NOT NULL DEFAULT 0,"
                    + "ISWEIGHS_UNDER_12500 BOOL NOT NULL DEFAULT 0,"
                    + "ISWEIGHS_12500_TO_41000 BOOL NOT NULL DEFAULT 0,"
                    + "ISWEIGHS_41000_TO_255000 BOOL NOT NULL DEFAULT 0,"
                    + "ISWEIGHS_OVER_255000 BOOL NOT NULL DEFAULT 0,"
                    + "ISPOWERED_LIFT BOOL NOT NULL DEFAULT 0,"
                    + "ISMOTOR_GLIDER BOOL NOT NULL DEFAULT 0,"
                    + "ISSIMULATOR BOOL NOT NULL DEFAULT 0,"
                    + "ISHIGH_PERFORMANCE BOOL NOT NULL DEFAULT 0,"
                    + "ISMULTICREW BOOL NOT NULL DEFAULT 0,"
                    + "ISTETHEREDBALLOON BOOL NOT NULL DEFAULT 0,"
                    + "ISRIGID_AIRSHIP BOOL NOT NULL DEFAULT 0,"
                    + "ISSEMI_RIGID_AIRSHIP BOOL NOT NULL DEFAULT 0,"
                    + "ISSIMULATORLEVELA BOOL NOT NULL DEFAULT 0,"
                    + "ISSIMULATORLEVELB BOOL NOT NULL DEFAULT 0,"
                    + "ISSIMULATORLEVELC BOOL NOT NULL DEFAULT 0,"
                    + "ISSIMULATORLEVELD BOOL NOT NULL DEFAULT 0,"
                    + "ISPOWEREDPARACHUTE BOOL NOT NULL DEFAULT 0,"
                    + "ISWEIGHT_SHIFT_CONTROL BOOL NOT NULL DEFAULT 0,"
                    + "ISPCATD BOOL NOT NULL DEFAULT 0,"
                    + "ISUAV BOOL NOT NULL DEFAULT 0,"
                    + "ISVTOL BOOL NOT NULL DEFAULT 0,"
                    + "ISSTOL BOOL NOT NULL DEFAULT 0,"
                    + "ISCARBURATOR BOOL NOT NULL DEFAULT 0,"
                    + "ISTURBONORMALIZED BOOL NOT NULL DEFAULT 0,"
                    + "ISTURBOFAN BOOL NOT NULL DEFAULT 0,"
                    + "ISTURBOSHAFT BOOL NOT NULL DEFAULT 0,"
                    + "ISROCKET BOOL NOT NULL DEFAULT 0,"
                    + "ISRAMJET BOOL NOT NULL DEFAULT 0,"
                    + "ISDIESEL BOOL NOT NULL DEFAULT 0,"
                    + "ISELECTRIC BOOL NOT NULL DEFAULT 0,"
                    + "ISSOLAR BOOL NOT NULL DEFAULT 0,"
                    + "ISFADEC BOOL NOT NULL DEFAULT 0,"
                    + "ISAPU BOOL NOT NULL DEFAULT 0,"
                    + "ISAUTOPILOT BOOL NOT NULL DEFAULT 0,"
                    + "ISCDU BOOL NOT NULL DEFAULT 0,"
                    + "ISFLIGHT_DIRECTOR BOOL NOT NULL DEFAULT 0,"
                    + "ISGLASS_COCKPIT BOOL NOT NULL DEFAULT 0,"
                    + "ISTAA BOOL NOT NULL DEFAULT 0,"
                    + "ISVFR_GPS BOOL NOT NULL DEFAULT 0,"
                    + "ISIFR_GPS BOOL NOT NULL DEFAULT 0,"
                    + "ISWAAS BOOL NOT NULL DEFAULT 0,"
                    + "ISFLIR BOOL NOT NULL DEFAULT 0,"
                    + "ISRADAR_ALIMETER BOOL NOT NULL DEFAULT 0,"
                    + "ISGNSS BOOL NOT NULL DEFAULT 0,"
                    + "ISHUD BOOL NOT NULL DEFAULT 0,"
                    + "ISILS_CAT_II BOOL NOT NULL DEFAULT 0,"
                    + "ISILS_CAT_III BOOL NOT NULL DEFAULT 0,"
                    + "ISILS_CAT_IIIA BOOL NOT NULL DEFAULT 0,"
                    + "ISILS_CAT_IIIB BOOL NOT NULL DEFAULT 0,"
                    + "ISILS_CAT_IIIC BOOL NOT NULL DEFAULT 0,"
                    + "ISSIDESTICK BOOL NOT NULL DEFAULT 0,"
                    + "ISMEL BOOL NOT NULL DEFAULT 0,"
                    + "ISFIVE_ENGINES BOOL NOT NULL DEFAULT 0,"
                    + "ISSIX_ENGINES BOOL NOT NULL DEFAULT 0,"
                    + "ISSEVEN_ENGINES BOOL NOT NULL DEFAULT 0,"
                    + "ISEIGHT_ENGINES BOOL NOT NULL DEFAULT 0,"
                    + "ISNINE_ENGINES BOOL NOT NULL DEFAULT 0,"
                    + "ISTEN_ENGINES BOOL NOT NULL DEFAULT 0,"
                    + "ISAMPHIBIAN BOOL NOT NULL DEFAULT 0,"
                    + "ISON_SKIDS BOOL NOT NULL DEFAULT 0,"
                    + "ISFLYING_BOAT BOOL NOT NULL DEFAULT 0,"
                    + "ISWIDEBODY BOOL NOT NULL DEFAULT 0,"
                    + "ISCOMPOSITE_FUSELAGE BOOL NOT NULL DEFAULT 0,"
                    + "ISHIGH_COCKPIT BOOL NOT NULL DEFAULT 0,"
                    + "ISBALLISTIC_PARACHUTE BOOL NOT NULL DEFAULT 0,"
                    + "ISSWING_WING BOOL NOT NULL DEFAULT 0,"
                    + "ISORNITHOPTER BOOL NOT NULL DEFAULT 0,"
                    + "ISFLAPS BOOL NOT NULL DEFAULT 0,"
                    + "ISLSA BOOL NOT NULL DEFAULT 0,"
                    + "ISHEAVY BOOL NOT NULL DEFAULT 0,"
                    + "ISCARGO BOOL NOT NULL DEFAULT 0,"
                    + "ISCORPORATE BOOL NOT NULL DEFAULT 0,"
                    + "ISAMBULANCE BOOL NOT NULL DEFAULT 0,"
                    + "ISNATIONAL_SECURITY BOOL NOT NULL DEFAULT 0,"
                    + "ISLAW_ENFORCEMENT BOOL NOT NULL DEFAULT 0,"
                    + "ISBORDER_PATROL BOOL NOT NULL DEFAULT 0,"
                    + "ISSEARCH_AND_RESCUE BOOL NOT NULL DEFAULT 0,"
                    + "ISSIGINT BOOL NOT NULL DEFAULT 0,"
                    + "ISASW BOOL NOT NULL DEFAULT 0,"
                    + "ISAEW BOOL NOT NULL DEFAULT 0,"
                    + "ISCAP BOOL NOT NULL DEFAULT 0,"
                    + "ISTANKER BOOL NOT NULL DEFAULT 0,"
                    + "ISUTILITY BOOL NOT NULL DEFAULT 0,"
                    + "ISRESTRICTED BOOL NOT NULL DEFAULT 0,"
                    + "ISBANNER_TOW BOOL NOT NULL DEFAULT 0,"
                    + "ISTOWPLANE BOOL NOT NULL DEFAULT 0,"
                    + "ISSPACE BOOL NOT NULL DEFAULT 0,"
                    + "SCORE INTEGER NOT NULL DEFAULT 0,"
                    + "SECONDARYTYPE BOOL NOT NULL DEFAULT 0,"
                    + "PRIMARY KEY(MASTERAIRCRAFTTYPEID))");
                // The schema declares no foreign key between MASTERAIRCRAFTTYPES and
                // MASTERMANUFACTURERS; rows relate only through equal MASTERMANUFACTURERID values,
                // and this index covers that column on the aircraft type side.
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MASTERAIRCRAFTTYPES_MASTERMANUFACTURERID ON MASTERAIRCRAFTTYPES (MASTERMANUFACTURERID)");
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MASTERAIRCRAFTTYPES_MODEL ON MASTERAIRCRAFTTYPES (MODEL)");
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MASTERAIRCRAFTTYPES_ABBREVIATION ON MASTERAIRCRAFTTYPES (ABBREVIATION)");
                // set schema version to 1
                mSchemaVersion = 1;
            }

            // version 2
            if (mSchemaVersion < 2)
            {
                // Kept in its own step so databases already at version 1 gain the column; a new
                // database gets it here too, right after step 1 creates the table.
                AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "ISSUMMARIZESSEVERAL", "BOOL", "0");
                mSchemaVersion = 2;
            }

            // version 3
            if (mSchemaVersion < 3)
            {
                // Holds every UPDATE for both tables; nothing is written until the single RunBatch
                // call after all rows have been read.
                List<string> sqlStatements = new List<string>();

                // add manufacturer_normalized column in MASTERMANUFACTURERS
                AddColumnIfNotExists("MASTERMANUFACTURERS", "MANUFACTURER_NORMALIZED", "VARCHAR(50)", "''");
                {
                    // Manufacturer rows are read first, and each row contributes one UPDATE keyed
                    // by MASTERMANUFACTURERID.
                    foreach (CSGenericRecord r in CSDatabase.Context[mContextName].RunQuery("SELECT MASTERMANUFACTURERID, MANUFACTURER FROM MASTERMANUFACTURERS"))
                    {
                        // For a row with ID 7 this produces UPDATE MASTERMANUFACTURERS SET
                        // MANUFACTURER_NORMALIZED='<converted name>' WHERE MASTERMANUFACTURERID=7,
                        // the name being passed through RemoveNonLettersDigitsToUpper and placed
                        // between single quotes.
                        sqlStatements.Add(string.Format("UPDATE MASTERMANUFACTURERS SET MANUFACTURER_NORMALIZED='{0}' WHERE MASTERMANUFACTURERID={1}",
                            r["MANUFACTURER"].ToString().RemoveNonLettersDigitsToUpper(), r["MASTERMANUFACTURERID"]));
                    }
                }

                // add model_normalized, abbreviation_normalized, icao_normalized, iata_normalized, faa_normalized
                List<string> destFields = new List<string>();
                List<string> sourceFields = new List<string>();
                // Each normalized column is paired with its source column at the same index in the
                // two lists, and every column is backfilled so a step that stopped partway completes.
                AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "MODEL_NORMALIZED", "VARCHAR(50)", "''");
                {
                    // These braces are plain scope blocks, not the body of an if, and the call
                    // above is not tested, so all five pairs are registered on every run of this
                    // step.
                    destFields.Add("MODEL_NORMALIZED");
                    sourceFields.Add("MODEL");
                }
                // ABBREVIATION_NORMALIZED is VARCHAR(25) while its source ABBREVIATION was
                // declared VARCHAR(20); the other four normalized columns match their VARCHAR(50)
                // sources.
                AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "ABBREVIATION_NORMALIZED", "VARCHAR(25)", "''");
                {
                    destFields.Add("ABBREVIATION_NORMALIZED");
                    sourceFields.Add("ABBREVIATION");
                }
                AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "ICAO_NORMALIZED", "VARCHAR(50)", "''");
                {
                    destFields.Add("ICAO_NORMALIZED");
                    sourceFields.Add("ICAO");
                }
                AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "IATA_NORMALIZED", "VARCHAR(50)", "''");
                {
                    destFields.Add("IATA_NORMALIZED");
                    sourceFields.Add("IATA");
                }
                AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "FAA_NORMALIZED", "VARCHAR(50)", "''");
                {
                    destFields.Add("FAA_NORMALIZED");
                    sourceFields.Add("FAA");
                }
                if (destFields.Count > 0)
                {
                    // With the five pairs the query is SELECT
                    // MASTERAIRCRAFTTYPEID,MODEL,ABBREVIATION,ICAO,IATA,FAA FROM
                    // MASTERAIRCRAFTTYPES, so each source column is read under the same name used
                    // in r[sourceFields[i]] below.
                    string selCmd = "SELECT MASTERAIRCRAFTTYPEID," + string.Join(",", sourceFields) + " FROM MASTERAIRCRAFTTYPES";
                    foreach (CSGenericRecord r in CSDatabase.Context[mContextName].RunQuery(selCmd))
                    {
                        // One UPDATE per aircraft type row sets all normalized columns at once
                        // instead of one statement per column.
                        StringBuilder updCmd = new StringBuilder("UPDATE MASTERAIRCRAFTTYPES SET");
                        for (int i = 0; i < destFields.Count; i++)
                        {
                            // A comma goes before every pair but the first, giving SET
                            // MODEL_NORMALIZED='A', ABBREVIATION_NORMALIZED='B' and so on.
                            if (i != 0) { updCmd.Append(","); }
                            updCmd.AppendFormat(" {0}='{1}'", destFields[i], r[sourceFields[i]].ToString().RemoveNonLettersDigitsToUpper());
                        }
                        // The row's own key limits the update to that row; it is written without
                        // quotes because the column is declared INTEGER.
                        updCmd.AppendFormat(" WHERE MASTERAIRCRAFTTYPEID={0}", r["MASTERAIRCRAFTTYPEID"]);
                        sqlStatements.Add(updCmd.ToString());
                    }
                }
                // No batch is run when there are no rows to update.
                if (sqlStatements.Count > 0)
                {
                    // RunBatch receives the manufacturer updates followed by the aircraft type
                    // updates, in one call.
                    CSDatabase.Context[mContextName].RunBatch(sqlStatements);
                }
                // set schema version to 3
                mSchemaVersion = 3;
            }

            // version 4
            if (mSchemaVersion < 4)
            {
                // Three more BOOL flag columns beside those of step 1, each given the default 0
                // like ISSUMMARIZESSEVERAL in step 2.
                AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "ISAATD", "BOOL", "0");
                AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "ISBATD", "BOOL", "0");
                AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "ISFTD", "BOOL", "0");
                mSchemaVersion = 4;
            }

            // version 5
            if (mSchemaVersion < 5)
            {
                // MASTERAIRCRAFTTYPEALIASES relates to MASTERAIRCRAFTTYPES only through
                // MASTERAIRCRAFTTYPEID, which defaults to 0 with no foreign key; unlike step 3,
                // ALIAS_NORMALIZED is part of the table definition and this step fills no values
                // into it.
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE TABLE IF NOT EXISTS MASTERAIRCRAFTTYPEALIASES("
                    + "MASTERAIRCRAFTTYPEALIASID INTEGER,"
                    + "MASTERAIRCRAFTTYPEID INTEGER NOT NULL DEFAULT 0,"
                    + "ALIAS VARCHAR(50) NOT NULL DEFAULT '',"
                    + "ALIAS_NORMALIZED VARCHAR(50) NOT NULL DEFAULT '',"
                    + "PRIMARY KEY(MASTERAIRCRAFTTYPEALIASID))");
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MASTERAIRCRAFTTYPEALIASES_MASTERAIRCRAFTTYPEID ON MASTERAIRCRAFTTYPEALIASES (MASTERAIRCRAFTTYPEID)");
                mSchemaVersion = 5;
            }

            // version 6
            if (mSchemaVersion < 6)
            {
                // ID is the table's only key; DELID and TABLENAME get no index.
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE TABLE IF NOT EXISTS DELETED("
                    + "ID INTEGER,"
                    + "GROUPID INTEGER,"
                    + "TABLENAME VARCHAR(255),"
                    + "DELID INTEGER,"
                    + "DELDATE DATETIME,"
                    + "PRIMARY KEY(ID))");
                // After this assignment a fully migrated context holds 6.
                mSchemaVersion = 6;
            }
        }
    }
}
