/*
 * Brings the RALREVIA reference database up to schema version 3 through guarded steps in
 * RunMigrations, each of which reads and then raises the mSchemaVersion inherited from
 * DbMigration. Step 1 creates the binary data, airline logo, manufacturer and aircraft type tables
 * with their lookup indexes. Step 2 adds one flag column. Step 3 adds normalized copies of several
 * text columns and fills them from the existing rows. All SQL goes through
 * CSDatabase.Context[mContextName].
 */
using System.Collections.Generic;
using System.Text;
using Vici.CoolStorage;

namespace Dallatix.Core.DatabaseUtilities
{
    /// <summary>
    /// Migration for the reference database registered under the context name "RALREVIA"; each step
    /// runs only when the stored schema version is below its number, so steps must stay in
    /// ascending order and new ones go at the end.
    /// </summary>
    public class RalreviaDbMigration : DbMigration
    {
        public RalreviaDbMigration() : base("RALREVIA") { }

        /// <summary>
        /// Steps fall through. A database at version 0 runs all three blocks in one call, one at
        /// version 2 runs only the third, and one at version 3 runs none. Each block sets
        /// mSchemaVersion to its own number at the end, which is what lets the next check pass.
        /// </summary>
        protected override void RunMigrations()
        {
            if (mSchemaVersion < 1)
            {
                // IF NOT EXISTS on every table and index makes this step harmless when some of
                // these objects are already present.
                CSDatabase.Context[mContextName].ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS BINARYDATA(ID INTEGER,CATEGORY INTEGER,GROUPID INTEGER,IMAGENAME VARCHAR(255),DESCRIPTION VARCHAR(255),FILENAME VARCHAR(255),BINTYPE INTEGER,BINDATA BLOB,LASTMOD DATETIME,PRIMARY KEY(ID))");

                CSDatabase.Context[mContextName].ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS AIRLINECOMPANYLOGOS(ID INTEGER PRIMARY KEY AUTOINCREMENT,NORMALIZEDNAME VARCHAR(255) NOT NULL DEFAULT '',IMAGEBASENAME VARCHAR(255) NOT NULL DEFAULT '')");
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_AIRLINECOMPANYLOGOS_NORMALIZEDNAME ON AIRLINECOMPANYLOGOS (NORMALIZEDNAME)");

                CSDatabase.Context[mContextName].ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS MASTERMANUFACTURERS(MASTERMANUFACTURERID INTEGER,MANUFACTURER VARCHAR(50) NOT NULL DEFAULT '',ISCOMMON BOOL NOT NULL DEFAULT 0,PRIMARY KEY(MASTERMANUFACTURERID))");
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MASTERMANUFACTURERS_MANUFACTURER ON MASTERMANUFACTURERS (MANUFACTURER)");

                // Besides the key, MASTERMANUFACTURERID, the five text columns, SCORE and
                // SECONDARYTYPE, every column is a BOOL NOT NULL DEFAULT 0 flag. An inserted row
                // that names none of them therefore has all flags off. Steps 2 and 3 depend on
                // this table existing.
                CSDatabase.Context[mContextName].ExecuteNonQuery(@"CREATE TABLE IF NOT EXISTS MASTERAIRCRAFTTYPES(MASTERAIRCRAFTTYPEID INTEGER,MASTERMANUFACTURERID INTEGER NOT NULL DEFAULT 0,MODEL VARCHAR(50) NOT NULL DEFAULT '',ABBREVIATION VARCHAR(20) NOT NULL DEFAULT '',ICAO VARCHAR(50) NOT NULL DEFAULT '',IATA VARCHAR(50) NOT NULL DEFAULT '',FAA VARCHAR(50) NOT NULL DEFAULT '',ISAIRPLANE BOOL NOT NULL DEFAULT 0,ISHELICOPTER BOOL NOT NULL DEFAULT 0,ISGYROPLANE BOOL NOT NULL DEFAULT 0,ISGLIDER BOOL NOT NULL DEFAULT 0,ISBALLOON BOOL NOT NULL DEFAULT 0,ISGAS_BALLOON BOOL NOT NULL DEFAULT 0,ISHOT_AIR_BALLOON BOOL NOT NULL DEFAULT 0,ISSINGLE_ENGINE BOOL NOT NULL DEFAULT 0,ISMULTI_ENGINE BOOL NOT NULL DEFAULT 0,ISTWO_ENGINES BOOL NOT NULL DEFAULT 0,ISTHREE_ENGINES BOOL NOT NULL DEFAULT 0,ISFOUR_ENGINES BOOL NOT NULL DEFAULT 0,ISTURBINE BOOL NOT NULL DEFAULT 0,ISRECIPROCATING_ENGINE BOOL NOT NULL DEFAULT 0,ISRETRACTABLE BOOL NOT NULL DEFAULT 0,ISCOMPLEX BOOL NOT NULL DEFAULT 0,ISMICROLIGHT BOOL NOT NULL DEFAULT 0,ISULTRALIGHT BOOL NOT NULL DEFAULT 0,ISTRICYCLE_GEAR BOOL NOT NULL DEFAULT 0,ISON_SKIS BOOL NOT NULL DEFAULT 0,ISTAILWHEEL BOOL NOT NULL DEFAULT 0,ISBIPLANE BOOL NOT NULL DEFAULT 0,ISBLIMP BOOL NOT NULL DEFAULT 0,ISAIRSHIP BOOL NOT NULL DEFAULT 0,ISSEA BOOL NOT NULL DEFAULT 0,ISLAND BOOL NOT NULL DEFAULT 0,ISON_FLOATS BOOL NOT NULL DEFAULT 0,ISREQUIRES_TYPE_RATING BOOL NOT NULL DEFAULT 0,ISRADIAL_ENGINE BOOL NOT NULL DEFAULT 0,ISFUEL_INJECTED BOOL NOT NULL DEFAULT 0,ISCONSTANT_SPEED_PROPELLER BOOL NOT NULL DEFAULT 0,ISTURBOCHARGED BOOL NOT NULL DEFAULT 0,ISTURBOPROP BOOL NOT NULL DEFAULT 0,ISTURBOJET BOOL NOT NULL DEFAULT 0,ISAIRLINER BOOL NOT NULL DEFAULT 0,ISPRESSURIZED BOOL NOT NULL DEFAULT 0,ISEXPERIMENTAL BOOL NOT NULL DEFAULT 0,ISAEROBATIC BOOL NOT NULL DEFAULT 0,ISAGRICULTURAL BOOL NOT NULL DEFAULT 0,ISFIRE_FIGHTER BOOL NOT NULL DEFAULT 0,ISWARBIRD BOOL NOT NULL DEFAULT 0,ISHISTORICAL_AIRCRAFT BOOL NOT NULL DEFAULT 0,ISMILITARY BOOL NOT NULL DEFAULT 0,ISFIGHTER BOOL NOT NULL DEFAULT 0,ISTUBE_AND_FABRIC BOOL NOT NULL DEFAULT 0,ISHIGH_WING BOOL NOT NULL DEFAULT 0,ISLOW_WING BOOL NOT NULL DEFAULT 0,ISFMS BOOL NOT NULL DEFAULT 0,ISEFIS BOOL NOT NULL DEFAULT 0,ISWEIGHS_UNDER_12500 BOOL NOT NULL DEFAULT 0,ISWEIGHS_12500_TO_41000 BOOL NOT NULL DEFAULT 0,ISWEIGHS_41000_TO_255000 BOOL NOT NULL DEFAULT 0,ISWEIGHS_OVER_255000 BOOL NOT NULL DEFAULT 0,ISPOWERED_LIFT BOOL NOT NULL DEFAULT 0,ISMOTOR_GLIDER BOOL NOT NULL DEFAULT 0,ISSIMULATOR BOOL NOT NULL DEFAULT 0,ISHIGH_PERFORMANCE BOOL NOT NULL DEFAULT 0,ISMULTICREW BOOL NOT NULL DEFAULT 0,ISTETHEREDBALLOON BOOL NOT NULL DEFAULT 0,ISRIGID_AIRSHIP BOOL NOT NULL DEFAULT 0,ISSEMI_RIGID_AIRSHIP BOOL NOT NULL DEFAULT 0,ISSIMULATORLEVELA BOOL NOT NULL DEFAULT 0,ISSIMULATORLEVELB BOOL NOT NULL DEFAULT 0,ISSIMULATORLEVELC BOOL NOT NULL DEFAULT 0,ISSIMULATORLEVELD BOOL NOT NULL DEFAULT 0,ISPOWEREDPARACHUTE BOOL NOT NULL DEFAULT 0,ISWEIGHT_SHIFT_CONTROL BOOL NOT NULL DEFAULT 0,ISPCATD BOOL NOT NULL DEFAULT 0,ISUAV BOOL NOT NULL DEFAULT 0,ISVTOL BOOL NOT NULL DEFAULT 0,ISSTOL BOOL NOT NULL DEFAULT 0,ISCARBURATOR BOOL NOT NULL DEFAULT 0,ISTURBONORMALIZED BOOL NOT NULL DEFAULT 0,ISTURBOFAN BOOL NOT NULL DEFAULT 0,ISTURBOSHAFT BOOL NOT NULL DEFAULT 0,ISROCKET BOOL NOT NULL DEFAULT 0,ISRAMJET BOOL NOT NULL DEFAULT 0,ISDIESEL BOOL NOT NULL DEFAULT 0,ISELECTRIC BOOL NOT NULL DEFAULT 0,ISSOLAR BOOL NOT NULL DEFAULT 0,ISFADEC BOOL NOT NULL DEFAULT 0,ISAPU BOOL NOT NULL DEFAULT 0,ISAUTOPILOT BOOL NOT NULL DEFAULT 0,ISCDU BOOL NOT NULL DEFAULT 0,ISFLIGHT_DIRECTOR BOOL NOT NULL DEFAULT 0,ISGLASS_COCKPIT BOOL NOT NULL DEFAULT 0,ISTAA BOOL NOT NULL DEFAULT 0,ISVFR_GPS BOOL NOT NULL DEFAULT 0,ISIFR_GPS BOOL NOT NULL DEFAULT 0,ISWAAS BOOL NOT NULL DEFAULT 0,ISFLIR BOOL NOT NULL DEFAULT 0,ISRADAR_ALIMETER BOOL NOT NULL DEFAULT 0,ISGNSS BOOL NOT NULL DEFAULT 0,ISHUD BOOL NOT NULL DEFAULT 0,ISILS_CAT_II BOOL NOT NULL DEFAULT 0,ISILS_CAT_III BOOL NOT NULL DEFAULT 0,ISILS_CAT_IIIA BOOL NOT NULL DEFAULT 0,ISILS_CAT_IIIB BOOL NOT NULL DEFAULT 0,ISILS_CAT_IIIC BOOL NOT NULL DEFAULT 0,ISSIDESTICK BOOL NOT NULL DEFAULT 0,ISMEL BOOL NOT NULL DEFAULT 0,ISFIVE_ENGINES BOOL NOT NULL DEFAULT 0,ISSIX_ENGINES BOOL NOT NULL DEFAULT 0,ISSEVEN_ENGINES BOOL NOT NULL DEFAULT 0,ISEIGHT_ENGINES BOOL NOT NULL DEFAULT 0,ISNINE_ENGINES BOOL NOT NULL DEFAULT 0,ISTEN_ENGINES BOOL NOT NULL DEFAULT 0,ISAMPHIBIAN BOOL NOT NULL DEFAULT 0,ISON_SKIDS BOOL NOT NULL DEFAULT 0,ISFLYING_BOAT BOOL NOT NULL DEFAULT 0,ISWIDEBODY BOOL NOT NULL DEFAULT 0,ISCOMPOSITE_FUSELAGE BOOL NOT NULL DEFAULT 0,ISHIGH_COCKPIT BOOL NOT NULL DEFAULT 0,ISBALLISTIC_PARACHUTE BOOL NOT NULL DEFAULT 0,ISSWING_WING BOOL NOT NULL DEFAULT 0,ISORNITHOPTER BOOL NOT NULL DEFAULT 0,ISFLAPS BOOL NOT NULL DEFAULT 0,ISLSA BOOL NOT NULL DEFAULT 0,ISHEAVY BOOL NOT NULL DEFAULT 0,ISCARGO BOOL NOT NULL DEFAULT 0,ISCORPORATE BOOL NOT NULL DEFAULT 0,ISAMBULANCE BOOL NOT NULL DEFAULT 0,ISNATIONAL_SECURITY BOOL NOT NULL DEFAULT 0,ISLAW_ENFORCEMENT BOOL NOT NULL DEFAULT 0,ISBORDER_PATROL BOOL NOT NULL DEFAULT 0,ISSEARCH_AND_RESCUE BOOL NOT NULL DEFAULT 0,ISSIGINT BOOL NOT NULL DEFAULT 0,ISASW BOOL NOT NULL DEFAULT 0,ISAEW BOOL NOT NULL DEFAULT 0,ISCAP BOOL NOT NULL DEFAULT 0,ISTANKER BOOL NOT NULL DEFAULT 0,ISUTILITY BOOL NOT NULL DEFAULT 0,ISRESTRICTED BOOL NOT NULL DEFAULT 0,ISBANNER_TOW BOOL NOT NULL DEFAULT 0,ISTOWPLANE BOOL NOT NULL DEFAULT 0,ISSPACE BOOL NOT NULL DEFAULT 0,SCORE INTEGER NOT NULL DEFAULT 0,SECONDARYTYPE BOOL NOT NULL DEFAULT 0,PRIMARY KEY(MASTERAIRCRAFTTYPEID))");
                // The manufacturer link, MODEL and ABBREVIATION each get their own index, created
                // under the same IF NOT EXISTS guard as the table.
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MASTERAIRCRAFTTYPES_MASTERMANUFACTURERID ON MASTERAIRCRAFTTYPES (MASTERMANUFACTURERID)");
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MASTERAIRCRAFTTYPES_MODEL ON MASTERAIRCRAFTTYPES (MODEL)");
                CSDatabase.Context[mContextName].ExecuteNonQuery("CREATE INDEX IF NOT EXISTS IDX_MASTERAIRCRAFTTYPES_ABBREVIATION ON MASTERAIRCRAFTTYPES (ABBREVIATION)");

                mSchemaVersion = 1;
            }
            if (mSchemaVersion < 2)
            {
                // The column is added with default 0, so rows that existed before this step read
                // as false without a backfill.
                AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "ISSUMMARIZESSEVERAL", "BOOL", "0");

                mSchemaVersion = 2;
            }
            if (mSchemaVersion < 3)
            {
                // Every UPDATE produced by this step, for both tables, is gathered here and sent
                // together in a single RunBatch call at the end.
                var queries = new List<string>();

                // The backfill runs only when AddColumnIfNotExists returns true. When it returns
                // false, no manufacturer rows are rewritten.
                if (AddColumnIfNotExists("MASTERMANUFACTURERS", "MANUFACTURER_NORMALIZED", "VARCHAR(50)", "''"))
                {
                    var records = CSDatabase.Context[mContextName].RunQuery("SELECT MASTERMANUFACTURERID, MANUFACTURER FROM MASTERMANUFACTURERS");
                    foreach (var record in records)
                    {
                        // Each manufacturer gets one UPDATE keyed by its ID. The MANUFACTURER
                        // text, after RemoveNonLettersDigitsToUpper, is written between single
                        // quotes in the SQL text.
                        queries.Add(string.Format("UPDATE MASTERMANUFACTURERS SET MANUFACTURER_NORMALIZED='{0}' WHERE MASTERMANUFACTURERID={1}",
                                                    record["MANUFACTURER"].ToString().RemoveNonLettersDigitsToUpper(),
                                                    record["MASTERMANUFACTURERID"]));
                    }
                }

                {
                    // newColumns and origColumns are parallel lists: entry i of newColumns is
                    // filled from entry i of origColumns. Any new pair must be added to both lists
                    // in the same branch, or the UPDATEs would copy the wrong source columns.
                    var newColumns = new List<string>();
                    {
                        var origColumns = new List<string>();

                        if (AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "MODEL_NORMALIZED", "VARCHAR(50)", "''")) 
                        { 
                            newColumns.Add("MODEL_NORMALIZED"); 
                            origColumns.Add("MODEL"); 
                        }

                        if (AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "ABBREVIATION_NORMALIZED", "VARCHAR(25)", "''")) 
                        { 
                            newColumns.Add("ABBREVIATION_NORMALIZED"); 
                            origColumns.Add("ABBREVIATION"); 
                        }

                        if (AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "ICAO_NORMALIZED", "VARCHAR(50)", "''")) 
                        { 
                            newColumns.Add("ICAO_NORMALIZED"); 
                            origColumns.Add("ICAO"); 
                        }

                        if (AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "IATA_NORMALIZED", "VARCHAR(50)", "''")) 
                        { 
                            newColumns.Add("IATA_NORMALIZED"); 
                            origColumns.Add("IATA"); 
                        }

                        if (AddColumnIfNotExists("MASTERAIRCRAFTTYPES", "FAA_NORMALIZED", "VARCHAR(50)", "''")) 
                        { 
                            newColumns.Add("FAA_NORMALIZED"); 
                            origColumns.Add("FAA"); 
                        }

                        // Only the source columns whose normalized copy was just added are read.
                        // For example, if only MODEL_NORMALIZED and ICAO_NORMALIZED were added,
                        // the query is SELECT MASTERAIRCRAFTTYPEID,MODEL,ICAO FROM
                        // MASTERAIRCRAFTTYPES.
                        if (newColumns.Count > 0)
                        {
                            var query = "SELECT MASTERAIRCRAFTTYPEID," + string.Join(",", origColumns) + " FROM MASTERAIRCRAFTTYPES";
                            var records = CSDatabase.Context[mContextName].RunQuery(query);
                            foreach (var record in records)
                            {
                                var sb = new StringBuilder("UPDATE MASTERAIRCRAFTTYPES SET");
                                // Continuing that example, a row with ID 7 yields UPDATE
                                // MASTERAIRCRAFTTYPES SET MODEL_NORMALIZED='a',
                                // ICAO_NORMALIZED='b' WHERE MASTERAIRCRAFTTYPEID=7. Here a and b
                                // are the MODEL and ICAO values after
                                // RemoveNonLettersDigitsToUpper. The comma is emitted only before
                                // the second and later assignments.
                                for (int i = 0; i < newColumns.Count; i++)
                                {
                                    if (i != 0) sb.Append(",");
                                    sb.AppendFormat(" {0}='{1}'", newColumns[i], record[origColumns[i]].ToString().RemoveNonLettersDigitsToUpper());
                                }
                                sb.AppendFormat(" WHERE MASTERAIRCRAFTTYPEID={0}", record["MASTERAIRCRAFTTYPEID"]);
                                queries.Add(sb.ToString());
                            }
                        }
                        // When AddColumnIfNotExists returned false for all six columns, queries
                        // stays empty and no batch is sent.
                        if (queries.Count > 0)
                        {
                            CSDatabase.Context[mContextName].RunBatch(queries);
                        }

                        // The version becomes 3 whether or not any columns were added or any rows
                        // were rewritten.
                        mSchemaVersion = 3;
                    }
                }            
            }
        }
    }
}
