/*
 * Checks rules of the logbook core on the shared logbook of the "Core logbook" collection. Filter
 * expressions must reach flights through an aircraft's type and manufacturer, and an old logbook
 * must be migrated to schema 43 when it is connected. Master airports must be sorted by name when
 * no display order is stored, a flight time typed under format 5 must keep its minutes, and
 * decimal degrees must turn into degree, minute and second text. Tests that change shared state
 * (the logbook file, stored settings, the flight time format) put it back in a finally block, so
 * later tests in the collection see the logbook unchanged.
 */
using System;
using System.IO;
using System.Linq;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Earth;
using Dallatix.Core.LogFilter;
using Vici.CoolStorage;
using Xunit;

namespace Dallatix.Tests.Core
{
    /// <summary>Rules the core's jobs rest on.</summary>
    [Collection("Core logbook")]
    public class CoreRulesTests
    {
        /// <summary>
        /// The collection's fixture, given to each test instance; this class uses it for its
        /// temporary folder.
        /// </summary>
        private readonly CoreLogbookFixture mFixture;

        public CoreRulesTests(CoreLogbookFixture pFixture) { mFixture = pFixture; }

        [Fact]
        public void Filters_ReachFlightsThroughAircraftTypeAndManufacturer()
        {
            Aircraft aircraft = CoreJobsTests.NewAircraft("F-GREL", "TB20");
            Flight flight = CoreJobsTests.NewFlight(new DateTime(2024, 5, 5), aircraft, 3, 2, 60, "10:00 UTC", "11:00 UTC");
            int manufacturerId = aircraft.AircraftType.Manufacturer.ID;

            // The filter text joins two conditions with '/', both naming this aircraft's own ids,
            // so the single entry must be the flight just saved, and its XID is that flight's ID.
            var byManufacturer = Flight.ListEntry.GetList(new FilterExpressionParser("MANUFACTURERID=" + manufacturerId + "/AIRCRAFTTYPEID=" + aircraft.AircraftType.ID).FilterNode);
            Assert.Single(byManufacturer);
            Assert.Equal(flight.ID, byManufacturer[0].XID);
            // The same kind of lookup through the object query language: a dotted path from the
            // flight's ACREG reaches the manufacturer's name, and the parameters are given as name
            // and value pairs.
            Assert.Single(Flight.List("ACREG.AircraftType.Manufacturer.Name=@Name AND ACREG.Registration=@Reg", "@Name", "Cessna", "@Reg", "F-GREL"));
        }

        [Fact]
        public void Migration_BringsAnOldLogbookToTheCurrentSchema()
        {
            // An old logbook: the schema's version 0 tables (no DATABASEPROPERTIES) holding one aircraft.
            string current = mFixture.AppData.GetFullPathInTemporaryFolder("current.sqlite");
            string old = mFixture.AppData.GetFullPathInTemporaryFolder("old.sqlite");
            // The live logbook is copied aside first so the finally block can restore it whatever
            // the assertions do.
            File.Copy(DataManager.MyLogbookDbName, current, true);
            CoreLogbookFixture.CreateDatabase(old, "logbook");
            // The row goes in through a raw SQLite connection on the old file, without connecting
            // the data layer to it; the using block closes the connection before the file is
            // copied.
            using (var connection = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + old))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "INSERT INTO AIRCRAFT (REGISTRATION) VALUES ('G-OLDY')";
                command.ExecuteNonQuery();
            }
            try
            {
                // Overwriting the logbook file and reconnecting makes the data layer open the old
                // file, and the assertions below expect it migrated.
                File.Copy(old, DataManager.MyLogbookDbName, true);
                DataManager.ConnectMyLogbookDb();

                Assert.Equal("43", CSDatabase.GetScalar<string>("SELECT PROPERTYVALUE FROM DATABASEPROPERTIES WHERE PROPERTYNAME='SCHEMA_VERSION'"));
                // Columns of the first and last steps, with their defaults on the existing row.
                Assert.Equal(0, CSDatabase.GetScalar<int>("SELECT WEIGHT + INACTIVE + COUNTRYID FROM AIRCRAFT WHERE REGISTRATION='G-OLDY'"));
                // count(HANDLINGROLE) counts only non-null values, so 0 means the column exists
                // and is null on every log row; without the column the query would fail.
                Assert.Equal(0, CSDatabase.GetScalar<int>("SELECT count(HANDLINGROLE) FROM LOG"));
                Assert.Equal(0, CSDatabase.GetScalar<int>("SELECT count(*) FROM REPORTSETTINGS"));
            }
            finally
            {
                // Puts the current-schema logbook back and reconnects, so the collection's later
                // tests run on it again.
                File.Copy(current, DataManager.MyLogbookDbName, true);
                DataManager.ConnectMyLogbookDb();
            }
        }

        [Fact]
        public void MasterAirports_WithAnEmptyDisplayOrderAreListedByName()
        {
            Setting.SetSettingValue("AIRPORTDISPLAYORDER", string.Empty);
            // The memoized setting is dropped so the empty order is read on the next lookup, not a
            // cached value.
            Setting.ResetMemoization();
            try
            {
                // With an empty search text the three master airports come back sorted
                // alphabetically by name.
                Assert.Equal(new[] { "Charles de Gaulle", "Frankfurt Main", "John F Kennedy Intl" },
                    Dallatix.Core.DataModels.MasterDatabase.MasterAirport.ListEntry.Search(string.Empty).Select(a => a.AIRPORT));
            }
            finally
            {
                // Restores the 'CFIN' order and clears the memo again so later readers see it.
                Setting.SetSettingValue("AIRPORTDISPLAYORDER", "CFIN");
                Setting.ResetMemoization();
            }
        }

        [Fact]
        public void FlightTime_EnteredWithWholeMinutesFormatKeepsItsMinutes()
        {
            // The format is a static setting, so its value is saved for the finally block.
            int format = Setting.FLIGHTTIME_FORMAT;
            try
            {
                Setting.FLIGHTTIME_FORMAT = 5;
                // Under format 5, "1:35" is read as hours and minutes: 1 × 60 + 35 = 95 minutes.
                Assert.Equal(95, FlightTimeHelper.FromFormattedStringAccordingToSetting("1:35"));
            }
            finally
            {
                Setting.FLIGHTTIME_FORMAT = format;
            }
        }

        [Fact]
        public void Coordinates_InDegreesMinutesSecondsForATenthOfADegree()
        {
            // 0.1 degree is 0.1 × 60 = 6 minutes and 0 seconds; a positive value gives N for
            // latitude and E for longitude.
            Assert.Equal("23°6'0\"N", LatitudeLongitudeFunctions.LatitudeDMS("23.1"));
            Assert.Equal("23°6'0\"E", LatitudeLongitudeFunctions.LongitudeDMS("23.1"));
            // Fractional seconds are cut to the text's 15 characters: "23°6'0.00000000".
            Assert.StartsWith("23°6'0.0", LatitudeLongitudeFunctions.LatitudeDMSD("23.1"));
            Assert.StartsWith("23°6'0.0", LatitudeLongitudeFunctions.LongitudeDMSD("23.1"));
        }
    }
}
