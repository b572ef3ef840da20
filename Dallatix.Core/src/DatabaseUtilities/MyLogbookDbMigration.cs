/*
 * Brings a logbook database forward through numbered schema steps, from the version held in
 * mSchemaVersion up to 43. RunMigrations checks mSchemaVersion against each step number in
 * ascending order. A step runs only when the stored version is below its number; it adds columns,
 * tables or indexes, then raises mSchemaVersion to its own number. One call therefore applies
 * every missing step in sequence. Column additions go through the inherited AddColumnIfNotExists,
 * while new tables and indexes are created with raw SQL sent through
 * CSDatabase.Context[mContextName]. Later steps depend on earlier ones; for example, columns are
 * added to SCHEDULES only after step 6 creates that table.
 */
using Vici.CoolStorage;
using Vici.Core;

namespace Dallatix.Core.DatabaseUtilities {
    /// <summary>
    /// Supplies only the list of steps; mSchemaVersion, mContextName and AddColumnIfNotExists come
    /// from DbMigration. This class never loads the version from the database or saves it back: it
    /// only compares and assigns the field.
    /// </summary>
    public class MyLogbookDbMigration : DbMigration {

        #region Core functionality

        /// <summary>
        /// Hands the literal "_DEFAULT_" to the base constructor and sets nothing else, so every
        /// value read during a run comes from DbMigration.
        /// </summary>
        public MyLogbookDbMigration() : base("_DEFAULT_") { 
        }

        #region Migrations are performed here

        /// <summary>
        /// Every step has the same shape: a guard on mSchemaVersion being below N, the work, and
        /// then assigning N as the last statement. Keeping the assignment last matters. If any call
        /// inside a step throws, nothing here catches it, so the method exits with mSchemaVersion
        /// still at the previous step's number. Worked example: a database at version 40 skips
        /// steps 1 to 40, runs 41, 42 and 43, and ends at 43. A new step must be appended after the
        /// last one with the next number.
        /// </summary>
        protected override void RunMigrations() {
            // Step 1 adds a mix of columns across AIRCRAFT, AIRCRAFTTYPES, MYAIRPORTS, ETCPHOTOS,
            // LOG, LOGDOCUMENTS, LOGPHOTOS, PERSONS and TTDTABLE. The fourth argument is SQL text
            // used as the default: INTEGER and BOOL columns get "0" and VARCHAR columns get the
            // quoted literal "''". The DATETIME columns are added with only three arguments, so no
            // default expression is passed for them.
            if (mSchemaVersion < 1) {
                AddColumnIfNotExists("AIRCRAFT", "WEIGHT", "INTEGER", "0");
                AddColumnIfNotExists("AIRCRAFT", "LASTTOUCHED", "DATETIME");
                AddColumnIfNotExists("AIRCRAFTTYPES", "WEIGHT", "INTEGER", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "LASTTOUCHED", "DATETIME");
                AddColumnIfNotExists("MYAIRPORTS", "LASTTOUCHED", "DATETIME");
                AddColumnIfNotExists("ETCPHOTOS", "UNIQUENAME", "VARCHAR(50)", "''");
                // LOG and TTDTABLE both receive HANDLINGROLE here. Most later steps that touch LOG
                // add the same column to TTDTABLE too: 14 of the 20 steps that add LOG columns do
                // so.
                AddColumnIfNotExists("LOG", "HANDLINGROLE", "INTEGER", "0");
                AddColumnIfNotExists("LOGDOCUMENTS", "UNIQUENAME", "VARCHAR(50)", "''");
                AddColumnIfNotExists("LOGPHOTOS", "UNIQUENAME", "VARCHAR(50)", "''");
                AddColumnIfNotExists("PERSONS", "ISINACTIVE", "BOOL", "0");
                AddColumnIfNotExists("PERSONS", "LASTTOUCHED", "DATETIME");
                AddColumnIfNotExists("TTDTABLE", "HANDLINGROLE", "INTEGER", "0");
                // Because the version is assigned only after all twelve calls, a run that fails
                // partway re-enters the whole of step 1 next time. The additions that already
                // succeeded are then requested again through AddColumnIfNotExists.
                mSchemaVersion = 1;
            }
            // Step 2 adds LOG.RECORDTYPE as VARCHAR(10) and MYAIRPORTS.TZID as INTEGER. RECORDTYPE
            // is one of the LOG columns that no step gives to TTDTABLE.
            if (mSchemaVersion < 2) {
                AddColumnIfNotExists("LOG", "RECORDTYPE", "VARCHAR(10)", "''");
                AddColumnIfNotExists("MYAIRPORTS", "TZID", "INTEGER", "0");
                mSchemaVersion = 2;
            }
            // Step 3 adds the ISSUMMARIZESSEVERAL flag to both AIRCRAFTTYPES and AIRCRAFT, plus
            // five VARCHAR(10) code columns on MYAIRPORTS, each with a quoted default.
            if (mSchemaVersion < 3) {
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISSUMMARIZESSEVERAL", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISSUMMARIZESSEVERAL", "BOOL", "0");
                AddColumnIfNotExists("MYAIRPORTS", "DAFIF", "VARCHAR(10)", "''");
                AddColumnIfNotExists("MYAIRPORTS", "OLDFAA", "VARCHAR(10)", "''");
                AddColumnIfNotExists("MYAIRPORTS", "OLDICAO", "VARCHAR(10)", "''");
                AddColumnIfNotExists("MYAIRPORTS", "OTHERCODE1", "VARCHAR(10)", "''");
                AddColumnIfNotExists("MYAIRPORTS", "OTHERCODE2", "VARCHAR(10)", "''");
                mSchemaVersion = 3;
            }
            // Step 4 starts the FAACAT___ series of DOUBLE columns with the W suffix on LOG and
            // TTDTABLE. The series grows in steps 5, 20, 26, 29 and 37. Worked count: 1 + 6 + 1 +
            // 3 + 1 + 1 gives 13 FAACAT___ columns per table once step 37 has run (W, X, Y, Z and
            // 1 through 9).
            if (mSchemaVersion < 4) {
                AddColumnIfNotExists("LOG", "FAACAT___W", "DOUBLE", "0");
                AddColumnIfNotExists("TTDTABLE", "FAACAT___W", "DOUBLE", "0");
                mSchemaVersion = 4;
            }
            // Step 5 adds six more FAACAT___ columns (X, Y, Z, 1, 2, 3) to each of LOG and
            // TTDTABLE, twelve calls in all. Both tables end the step with the same seven
            // FAACAT___ columns.
            if (mSchemaVersion < 5) {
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
            // Step 6 builds a whole new table, so it sends CREATE TABLE text directly instead of
            // column additions. The IF NOT EXISTS clauses let these statements be repeated
            // harmlessly if the step is re-entered after a failure. ID uses INTEGER PRIMARY KEY
            // AUTOINCREMENT, which is SQLite syntax under which the database assigns increasing
            // row ids.
            if (mSchemaVersion < 6) {
                CSDatabase.Context[mContextName].ExecuteNonQuery(
                    "CREATE TABLE IF NOT EXISTS SCHEDULES(" +
                    "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                    "SCHEDULEFORMATID INTEGER NOT NULL DEFAULT 0," +
                    "TEXTCONTENT TEXT NOT NULL DEFAULT ''," +
                    "CREATEDAT DATETIME NULL," +
                    "GLOBALID_OF_ID VARCHAR(50) NOT NULL DEFAULT ''" +
                    ")"
                );
                // The unique index means no two SCHEDULES rows may share a GLOBALID_OF_ID value.
                // Every row that omits the column receives the same default, so only one such row
                // can exist, and a second insert without its own value fails the constraint.
                CSDatabase.Context[mContextName].ExecuteNonQuery(
                    "CREATE UNIQUE INDEX IF NOT EXISTS IDX_SCHEDULES_GLOBALID_OF_ID ON SCHEDULES (GLOBALID_OF_ID)"
                );
                // The column must exist before the next statement runs, because CREATE INDEX on
                // LOG (SCHEDULEID) fails on a missing column.
                AddColumnIfNotExists("LOG", "SCHEDULEID", "INTEGER", "0");
                CSDatabase.Context[mContextName].ExecuteNonQuery(
                    "CREATE INDEX IF NOT EXISTS IDX_LOG_SCHEDULEID ON LOG (SCHEDULEID)"
                );
                // From this point SCHEDULES and its index exist; steps 7, 19, 22, 39 and 40 rely
                // on that when they add SCHEDULES columns.
                mSchemaVersion = 6;
            }
            // Step 7 adds DATEFROM, DATETO and DESCRIPTION to SCHEDULES, which exists only because
            // step 6 ran first; moving this step ahead of step 6 would aim those additions at a
            // missing table. It also adds six *_DATEOFFSET INTEGER columns to each of LOG and
            // TTDTABLE and three VARCHAR(50) code columns to AIRCRAFTTYPES.
            if (mSchemaVersion < 7) {
                AddColumnIfNotExists("SCHEDULES", "DATEFROM", "DATETIME");
                AddColumnIfNotExists("SCHEDULES", "DATETO", "DATETIME");
                AddColumnIfNotExists("SCHEDULES", "DESCRIPTION", "VARCHAR(255)", "''");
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
            // Step 8 adds FAATEX___A to E only to LOG. TTDTABLE receives the same five columns in
            // step 14, so a database at versions 8 to 13 has them on LOG alone.
            if (mSchemaVersion < 8) {
                AddColumnIfNotExists("LOG", "FAATEX___A", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___B", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___C", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___D", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___E", "INTEGER", "0");
                mSchemaVersion = 8;
            }
            // Step 9 gives LOG the LASTTOUCHED DATETIME column that step 1 already added to
            // AIRCRAFT, AIRCRAFTTYPES, MYAIRPORTS and PERSONS. As there, no default argument is
            // passed.
            if (mSchemaVersion < 9) {
                AddColumnIfNotExists("LOG", "LASTTOUCHED", "DATETIME");
                mSchemaVersion = 9;
            }
            // Step 10 adds INACTIVE to AIRCRAFT as a BOOL defaulting to "0". PERSONS has its own
            // ISINACTIVE column from step 1, so the two tables use different column names.
            if (mSchemaVersion < 10) {
                AddColumnIfNotExists("AIRCRAFT", "INACTIVE", "BOOL", "0");
                mSchemaVersion = 10;
            }
            // Step 11 adds a DOUBLE column to CUSTOMCURRENCYRULES. No step here creates that
            // table, nor IAP, MILESTONES or MEDICALDATA, so they must already exist before these
            // additions run.
            if (mSchemaVersion < 11) {
                AddColumnIfNotExists("CUSTOMCURRENCYRULES", "REFERENCEVALUEFLOAT", "DOUBLE", "0");
                mSchemaVersion = 11;
            }
            // Step 12 adds DSECOPILOT and NSECOPILOT as DOUBLE on both LOG and TTDTABLE.
            if (mSchemaVersion < 12) {
                AddColumnIfNotExists("LOG", "DSECOPILOT", "DOUBLE", "0");
                AddColumnIfNotExists("LOG", "NSECOPILOT", "DOUBLE", "0");
                AddColumnIfNotExists("TTDTABLE", "DSECOPILOT", "DOUBLE", "0");
                AddColumnIfNotExists("TTDTABLE", "NSECOPILOT", "DOUBLE", "0");
                mSchemaVersion = 12;
            }
            // Step 13 adds the first IAP flag, ISCIRCLING. Further IAP flags arrive in steps 18,
            // 30, 34 and 41.
            if (mSchemaVersion < 13) {
                AddColumnIfNotExists("IAP", "ISCIRCLING", "BOOL", "0");
                mSchemaVersion = 13;
            }
            // Step 14 has two parts: seven FAABOOL___ flags (A to G) on both LOG and TTDTABLE, and
            // the TTDTABLE copies of the FAATEX___ A to E integers that LOG received in step 8.
            // After this step both tables hold the same FAATEX___ set.
            if (mSchemaVersion < 14) {
                AddColumnIfNotExists("LOG", "FAABOOL___A", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___B", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___C", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___D", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___E", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___F", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___G", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___A", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___B", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___C", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___D", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___E", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___F", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___G", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___A", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___B", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___C", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___D", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___E", "INTEGER", "0");
                mSchemaVersion = 14;
            }
            // Step 15 adds three BOOL columns, ISFTD, ISAATD and ISBATD, to both AIRCRAFT and
            // AIRCRAFTTYPES.
            if (mSchemaVersion < 15) {
                AddColumnIfNotExists("AIRCRAFT", "ISFTD", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISAATD", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISBATD", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFTD", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISAATD", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISBATD", "BOOL", "0");
                mSchemaVersion = 15;
            }
            // Step 16 adds HOLDING and COURSETRACKING flags to LOG and TTDTABLE.
            if (mSchemaVersion < 16) {
                AddColumnIfNotExists("LOG", "HOLDING", "BOOL", "0");
                AddColumnIfNotExists("LOG", "COURSETRACKING", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "HOLDING", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "COURSETRACKING", "BOOL", "0");
                mSchemaVersion = 16;
            }
            // Step 17 adds six NVG INTEGER counters to each of LOG and TTDTABLE, twelve in all,
            // plus two BOOL columns on MILESTONES.
            if (mSchemaVersion < 17) {
                AddColumnIfNotExists("LOG", "NVGTAKEOFFS", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "NVGLANDINGS", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "NVGHOVERINGTASKS", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "NVGDEPAREAARRTASKS", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "NVGTRANSITIONINGTASKS", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "NVGOPERATIONS", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "NVGTAKEOFFS", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "NVGLANDINGS", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "NVGHOVERINGTASKS", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "NVGDEPAREAARRTASKS", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "NVGTRANSITIONINGTASKS", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "NVGOPERATIONS", "INTEGER", "0");
                AddColumnIfNotExists("MILESTONES", "FAANVGPROFICIENCYCHECKAIRPLANES", "BOOL", "0");
                AddColumnIfNotExists("MILESTONES", "FAANVGPROFICIENCYCHECKHELICOPTERS", "BOOL", "0");
                mSchemaVersion = 17;
            }
            // Step 18 adds the IAP flag ISPRM.
            if (mSchemaVersion < 18) {
                AddColumnIfNotExists("IAP", "ISPRM", "BOOL", "0");
                mSchemaVersion = 18;
            }
            // Step 19 touches four tables. It adds five INTEGER columns on CUSTOMCURRENCYRULES and
            // LOG.IMPORTIDENTIFIER as VARCHAR(255). It also adds MEDICALDATA.EXAMINATIONDATE with
            // no default argument, and SCHEDULES.APICONSUMERID, which again depends on step 6
            // having created SCHEDULES.
            if (mSchemaVersion < 19) {
                AddColumnIfNotExists("CUSTOMCURRENCYRULES", "AIRPORTID", "INTEGER", "0");
                AddColumnIfNotExists("CUSTOMCURRENCYRULES", "AIRPORTTAKEOFFSLANDINGSCALCULATIONMETHOD", "INTEGER", "0");
                AddColumnIfNotExists("CUSTOMCURRENCYRULES", "AIRPORTOPTION", "INTEGER", "0");
                AddColumnIfNotExists("CUSTOMCURRENCYRULES", "AIRPORTALTITUDE", "INTEGER", "0");
                AddColumnIfNotExists("CUSTOMCURRENCYRULES", "AIRPORTALTITUDEUNITS", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "IMPORTIDENTIFIER", "VARCHAR(255)", "''");
                AddColumnIfNotExists("MEDICALDATA", "EXAMINATIONDATE", "DATETIME");
                AddColumnIfNotExists("SCHEDULES", "APICONSUMERID", "INTEGER", "0");
                mSchemaVersion = 19;
            }
            // Step 20 adds FAACAT___4 to LOG and TTDTABLE, continuing the digit run that step 5
            // stopped at 3.
            if (mSchemaVersion < 20) {
                AddColumnIfNotExists("LOG", "FAACAT___4", "DOUBLE", "0");
                AddColumnIfNotExists("TTDTABLE", "FAACAT___4", "DOUBLE", "0");
                mSchemaVersion = 20;
            }
            // Step 21 is the largest column step. The FAAINT___ INTEGER series with suffixes H
            // through Z and 1 through 4 is 19 letters plus 4 digits, giving 23 columns per table
            // and 46 calls for LOG and TTDTABLE together. It also adds two TEXT list columns to
            // CUSTOMCURRENCYRULES.
            if (mSchemaVersion < 21) {
                AddColumnIfNotExists("LOG", "FAAINT___H", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___I", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___J", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___K", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___L", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___M", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___N", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___O", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___P", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___Q", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___R", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___S", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___T", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___U", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___V", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___W", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___X", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___Y", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___Z", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___1", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___2", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___3", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAAINT___4", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___H", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___I", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___J", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___K", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___L", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___M", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___N", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___O", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___P", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___Q", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___R", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___S", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___T", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___U", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___V", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___W", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___X", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___Y", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___Z", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___1", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___2", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___3", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAAINT___4", "INTEGER", "0");
                AddColumnIfNotExists("CUSTOMCURRENCYRULES", "HOLDERSOPERATINGCAPACITYLIST", "TEXT", "''");
                AddColumnIfNotExists("CUSTOMCURRENCYRULES", "HANDLINGROLELIST", "TEXT", "''");
                mSchemaVersion = 21;
            }
            // Step 22 adds three INTEGER counters and APIOPERATORNAME to SCHEDULES, and
            // LOG.CREATEDAT, a DATETIME passed without a default argument.
            if (mSchemaVersion < 22) {
                AddColumnIfNotExists("SCHEDULES", "NBINSERTED", "INTEGER", "0");
                AddColumnIfNotExists("SCHEDULES", "NBUPDATED", "INTEGER", "0");
                AddColumnIfNotExists("SCHEDULES", "NBDELETED", "INTEGER", "0");
                AddColumnIfNotExists("SCHEDULES", "APIOPERATORNAME", "VARCHAR(255)", "''");
                AddColumnIfNotExists("LOG", "CREATEDAT", "DATETIME");
                mSchemaVersion = 22;
            }
            // Step 23 adds two INTEGER id columns to MYAIRPORTS, each defaulting to "0".
            if (mSchemaVersion < 23) {
                AddColumnIfNotExists("MYAIRPORTS", "OPERATINGSTATUSID", "INTEGER", "0");
                AddColumnIfNotExists("MYAIRPORTS", "FACILITYTYPEID", "INTEGER", "0");
                mSchemaVersion = 23;
            }
            // Step 24 adds three text columns to AIRCRAFT with different declared sizes:
            // VARCHAR(20), VARCHAR(50) and VARCHAR(100).
            if (mSchemaVersion < 24) {
                AddColumnIfNotExists("AIRCRAFT", "INTERNALCODE", "VARCHAR(20)", "''");
                AddColumnIfNotExists("AIRCRAFT", "SERIALNUMBER", "VARCHAR(50)", "''");
                AddColumnIfNotExists("AIRCRAFT", "NICKNAME", "VARCHAR(100)", "''");
                mSchemaVersion = 24;
            }
            // Step 25 adds MYAIRPORTS.NOTES as TEXT with a quoted default.
            if (mSchemaVersion < 25) {
                AddColumnIfNotExists("MYAIRPORTS", "NOTES", "TEXT", "''");
                mSchemaVersion = 25;
            }
            // Step 26 extends FAACAT___ with 5, 6 and 7 on both LOG and TTDTABLE.
            if (mSchemaVersion < 26) {
                AddColumnIfNotExists("LOG", "FAACAT___5", "DOUBLE", "0");
                AddColumnIfNotExists("LOG", "FAACAT___6", "DOUBLE", "0");
                AddColumnIfNotExists("LOG", "FAACAT___7", "DOUBLE", "0");
                AddColumnIfNotExists("TTDTABLE", "FAACAT___5", "DOUBLE", "0");
                AddColumnIfNotExists("TTDTABLE", "FAACAT___6", "DOUBLE", "0");
                AddColumnIfNotExists("TTDTABLE", "FAACAT___7", "DOUBLE", "0");
                mSchemaVersion = 26;
            }
            // Steps 27 and 28 give USAGETAG to the three tables that step 1 gave UNIQUENAME:
            // ETCPHOTOS first, then LOGDOCUMENTS and LOGPHOTOS. Each is VARCHAR(255) with a quoted
            // default.
            if (mSchemaVersion < 27) {
                AddColumnIfNotExists("ETCPHOTOS", "USAGETAG", "VARCHAR(255)", "''");
                mSchemaVersion = 27;
            }
            if (mSchemaVersion < 28) {
                AddColumnIfNotExists("LOGDOCUMENTS", "USAGETAG", "VARCHAR(255)", "''");
                AddColumnIfNotExists("LOGPHOTOS", "USAGETAG", "VARCHAR(255)", "''");
                mSchemaVersion = 28;
            }
            // Step 29 adds FAACAT___8 to both LOG and TTDTABLE.
            if (mSchemaVersion < 29) {
                AddColumnIfNotExists("LOG", "FAACAT___8", "DOUBLE", "0");
                AddColumnIfNotExists("TTDTABLE", "FAACAT___8", "DOUBLE", "0");
                mSchemaVersion = 29;
            }
            // Step 30 adds the IAP flag ISEFVS.
            if (mSchemaVersion < 30) {
                AddColumnIfNotExists("IAP", "ISEFVS", "BOOL", "0");
                mSchemaVersion = 30;
            }
            // Step 31 adds two BOOL columns to MILESTONES, which already received two flags in
            // step 17.
            if (mSchemaVersion < 31) {
                AddColumnIfNotExists("MILESTONES", "FAAEFVSREFRESHERCOURSEAIRPLANES", "BOOL", "0");
                AddColumnIfNotExists("MILESTONES", "FAAEFVSREFRESHERCOURSEHELICOPTERS", "BOOL", "0");
                mSchemaVersion = 31;
            }
            // Step 32 creates COUNTSAS. Unlike SCHEDULES and REPORTSETTINGS, its ID is declared
            // without the AUTOINCREMENT keyword, and every column is NOT NULL with a default.
            if (mSchemaVersion < 32) {
                CSDatabase.Context[mContextName].ExecuteNonQuery(
                    "CREATE TABLE IF NOT EXISTS COUNTSAS(" +
                        "ID INTEGER NOT NULL DEFAULT 0," +
                        "AGENCY VARCHAR(255) NOT NULL DEFAULT ''," +
                        "DISPLAYNAME VARCHAR(255) NOT NULL DEFAULT ''," +
                        "ORDINAL INTEGER NOT NULL DEFAULT 0, " +
                    "PRIMARY KEY(ID)" +
                    ")"
                );
                // As with the CREATE TABLE above, IF NOT EXISTS means a re-entered step 32 does
                // not stop on an index that already exists.
                CSDatabase.Context[mContextName].ExecuteNonQuery(
                    "CREATE UNIQUE INDEX IF NOT EXISTS IDX_COUNTSAS_ID ON COUNTSAS (ID)"
                );
                // COUNTSASLIST is a plain TEXT column; no constraint in these steps ties its
                // contents to COUNTSAS rows.
                AddColumnIfNotExists("MILESTONES", "COUNTSASLIST", "TEXT", "''");
                mSchemaVersion = 32;
            }
            // Step 33 extends two series on both LOG and TTDTABLE: FAABOOL___ H to O (8 flags) and
            // FAATEX___ F to O (10 integers), 36 calls in total. After it, each table has
            // FAABOOL___ A to O and FAATEX___ A to O, 15 of each.
            if (mSchemaVersion < 33) {
                AddColumnIfNotExists("LOG", "FAABOOL___H", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___I", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___J", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___K", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___L", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___M", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___N", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAABOOL___O", "BOOL", "0");
                AddColumnIfNotExists("LOG", "FAATEX___F", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___G", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___H", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___I", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___J", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___K", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___L", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___M", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___N", "INTEGER", "0");
                AddColumnIfNotExists("LOG", "FAATEX___O", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___H", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___I", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___J", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___K", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___L", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___M", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___N", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAABOOL___O", "BOOL", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___F", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___G", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___H", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___I", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___J", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___K", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___L", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___M", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___N", "INTEGER", "0");
                AddColumnIfNotExists("TTDTABLE", "FAATEX___O", "INTEGER", "0");
                mSchemaVersion = 33;
            }
            // Step 34 adds seven BOOL flags to IAP at once.
            if (mSchemaVersion < 34) {
                AddColumnIfNotExists("IAP", "ISHANDFLOWN", "BOOL", "0");
                AddColumnIfNotExists("IAP", "ISCOUPLED", "BOOL", "0");
                AddColumnIfNotExists("IAP", "ISFLIGHTDIRECTOR", "BOOL", "0");
                AddColumnIfNotExists("IAP", "ISVERTICALGUIDANCE", "BOOL", "0");
                AddColumnIfNotExists("IAP", "ISLNAVCOUPLEDONLY", "BOOL", "0");
                AddColumnIfNotExists("IAP", "ISPILOTMONITORING", "BOOL", "0");
                AddColumnIfNotExists("IAP", "ISAUTOTHROTTLE", "BOOL", "0");
                mSchemaVersion = 34;
            }
            // Step 35 adds one BOOL column to PERSONS.
            if (mSchemaVersion < 35) {
                AddColumnIfNotExists("PERSONS", "PTAPINVITATIONREQUESTED", "BOOL", "0");
                mSchemaVersion = 35;
            }
            // Step 36 adds the same 17 BOOL columns, in the same order, to AIRCRAFT and
            // AIRCRAFTTYPES, 34 calls in all. This matches the pairing of those two tables in
            // steps 3 and 15.
            if (mSchemaVersion < 36) {
                AddColumnIfNotExists("AIRCRAFT", "ISFFSLEVELB", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFFSLEVELBG", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFFSLEVELC", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFFSLEVELCG", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFFSINTERIMLEVELC", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFFSLEVELD", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFFSLEVELDG", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFFSSPECIALCATEGORY", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFNPTLEVELII", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFNPTLEVELIIANDMCC", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFNPTLEVELIIIANDMCC", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFTDLEVEL1", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFTDLEVEL2", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFTDLEVEL2G", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFTDLEVEL3", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFFS", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFT", "ISFNPT", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFFSLEVELB", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFFSLEVELBG", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFFSLEVELC", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFFSLEVELCG", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFFSINTERIMLEVELC", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFFSLEVELD", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFFSLEVELDG", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFFSSPECIALCATEGORY", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFNPTLEVELII", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFNPTLEVELIIANDMCC", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFNPTLEVELIIIANDMCC", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFTDLEVEL1", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFTDLEVEL2", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFTDLEVEL2G", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFTDLEVEL3", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFFS", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "ISFNPT", "BOOL", "0");
                mSchemaVersion = 36;
            }
            // Step 37 adds FAACAT___9, the last FAACAT___ column in these steps.
            if (mSchemaVersion < 37) {
                AddColumnIfNotExists("LOG", "FAACAT___9", "DOUBLE", "0");
                AddColumnIfNotExists("TTDTABLE", "FAACAT___9", "DOUBLE", "0");
                mSchemaVersion = 37;
            }
            // Step 38 adds FAVORITE flags to AIRCRAFT, AIRCRAFTTYPES, MYAIRPORTS and PERSONS, plus
            // two VARCHAR(255) columns on MYAIRPORTS.
            if (mSchemaVersion < 38) {
                AddColumnIfNotExists("AIRCRAFT", "FAVORITE", "BOOL", "0");
                AddColumnIfNotExists("AIRCRAFTTYPES", "FAVORITE", "BOOL", "0");
                AddColumnIfNotExists("MYAIRPORTS", "COUNTY", "VARCHAR(255)", "''");
                AddColumnIfNotExists("MYAIRPORTS", "FAVORITE", "BOOL", "0");
                AddColumnIfNotExists("MYAIRPORTS", "STATELONG", "VARCHAR(255)", "''");
                AddColumnIfNotExists("PERSONS", "FAVORITE", "BOOL", "0");
                mSchemaVersion = 38;
            }
            // Step 39 adds a BOOL DELETED column to SCHEDULES. It also gives CUSTOMCURRENCYRULES
            // an INTEGER TIMEPERIODOPTION and two DATETIME columns passed without defaults.
            if (mSchemaVersion < 39) {
                AddColumnIfNotExists("SCHEDULES", "DELETED", "BOOL", "0");
                AddColumnIfNotExists("CUSTOMCURRENCYRULES", "TIMEPERIODOPTION", "INTEGER", "0");
                AddColumnIfNotExists("CUSTOMCURRENCYRULES", "FROMEXACTDATE", "DATETIME");
                AddColumnIfNotExists("CUSTOMCURRENCYRULES", "TOEXACTDATE", "DATETIME");
                mSchemaVersion = 39;
            }
            // Step 40 adds ten columns to SCHEDULES: eight VARCHAR(255), the BOOL INDRAFTSTATE and
            // the INTEGER ADMINSTATUS.
            if (mSchemaVersion < 40) {
                AddColumnIfNotExists("SCHEDULES", "UNIQUENAME", "VARCHAR(255)", "''");
                AddColumnIfNotExists("SCHEDULES", "EXTERNALSOURCENAME", "VARCHAR(255)", "''");
                AddColumnIfNotExists("SCHEDULES", "EXTERNALSOURCEVARIATIONNAME", "VARCHAR(255)", "''");
                AddColumnIfNotExists("SCHEDULES", "INDRAFTSTATE", "BOOL", "0");
                AddColumnIfNotExists("SCHEDULES", "DOWNLOADUNIQUENAME", "VARCHAR(255)", "''");
                AddColumnIfNotExists("SCHEDULES", "DOWNLOADAIRLINENAME", "VARCHAR(255)", "''");
                AddColumnIfNotExists("SCHEDULES", "DOWNLOADAIRLINEDISPLAYNAME", "VARCHAR(255)", "''");
                AddColumnIfNotExists("SCHEDULES", "DOWNLOADAIRLINEVARIANTNAME", "VARCHAR(255)", "''");
                AddColumnIfNotExists("SCHEDULES", "DOWNLOADAIRLINEVARIANTDISPLAYNAME", "VARCHAR(255)", "''");
                AddColumnIfNotExists("SCHEDULES", "ADMINSTATUS", "INTEGER", "0");
                mSchemaVersion = 40;
            }
            // Step 41 adds ISFLS and ISFINALAPPROACH to IAP, bringing the flags these steps add to
            // IAP to twelve.
            if (mSchemaVersion < 41) {
                AddColumnIfNotExists("IAP", "ISFLS", "BOOL", "0");
                AddColumnIfNotExists("IAP", "ISFINALAPPROACH", "BOOL", "0");
                mSchemaVersion = 41;
            }
            // Step 42 adds an INTEGER COUNTRYID to AIRCRAFT, defaulting to "0".
            if (mSchemaVersion < 42) {
                AddColumnIfNotExists("AIRCRAFT", "COUNTRYID", "INTEGER", "0");
                mSchemaVersion = 42;
            }
            // This is currently the last step. After it finishes, a fully migrated database is at
            // schema version 43.
            if (mSchemaVersion < 43) {
                // Report options (ReportSetting): one named parameter and its value per row.
                CSDatabase.Context[mContextName].ExecuteNonQuery(
                    "CREATE TABLE IF NOT EXISTS REPORTSETTINGS(" +
                    "ID INTEGER PRIMARY KEY AUTOINCREMENT," +
                    "GLOBALID_OF_ID VARCHAR(50) DEFAULT ''," +
                    "PARNAME VARCHAR(255) DEFAULT ''," +
                    "PARVALUE TEXT DEFAULT ''" +
                    ")"
                );
                // The index on PARNAME is not unique, so several rows may share a parameter name.
                // Unlike SCHEDULES, this table puts no unique index on GLOBALID_OF_ID, and its
                // columns have defaults but no NOT NULL.
                CSDatabase.Context[mContextName].ExecuteNonQuery(
                    "CREATE INDEX IF NOT EXISTS IDX_REPORTSETTINGS_PARNAME ON REPORTSETTINGS (PARNAME)"
                );
                // Any starting value below 43 leaves the method with mSchemaVersion at 43. A start
                // at 43 or above runs no step and leaves the field unchanged.
                mSchemaVersion = 43;
            }
        }

        #endregion
        #endregion
    }
}
