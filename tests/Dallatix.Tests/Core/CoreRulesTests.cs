using System;
using System.IO;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.LogFilter;
using Vici.CoolStorage;
using Xunit;

namespace Dallatix.Tests.Core
{
    /// <summary>Rules the core's jobs rest on.</summary>
    [Collection("Core logbook")]
    public class CoreRulesTests
    {
        private readonly CoreLogbookFixture mFixture;

        public CoreRulesTests(CoreLogbookFixture pFixture) { mFixture = pFixture; }

        [Fact]
        public void NullValue_StoresNullAndReadsItBack()
        {
            Person person = Person.New().PopulateDefaultValues();
            person.LastName = "Nullvalue";
            person.Company = "ACME";
            person.Save();
            person.Company = string.Empty;
            person.Save();
            Assert.Equal(1, CSDatabase.GetScalar<int>("SELECT count(*) FROM PERSONS WHERE XID=@Id AND COMPANY IS NULL", "@Id", person.ID));
            Assert.Equal(string.Empty, Person.ReadSafe(person.ID).Company);

            // A column the migrations added as NOT NULL DEFAULT 0 takes its NullValue (false) again.
            Aircraft aircraft = CoreJobsTests.NewAircraft("N0NULL", "C182");
            aircraft.Inactive = true;
            aircraft.Save();
            aircraft.Inactive = false;
            aircraft.Save();
            Assert.False(Aircraft.ReadSafe(aircraft.ID).Inactive);
        }

        [Fact]
        public void Filters_ReachFlightsThroughAircraftTypeAndManufacturer()
        {
            Aircraft aircraft = CoreJobsTests.NewAircraft("F-GREL", "TB20");
            Flight flight = CoreJobsTests.NewFlight(new DateTime(2024, 5, 5), aircraft, 3, 2, 60, "10:00 UTC", "11:00 UTC");
            int manufacturerId = aircraft.AircraftType.Manufacturer.ID;

            var byManufacturer = Flight.ListEntry.GetList(new FilterExpressionParser("MANUFACTURERID=" + manufacturerId + "/AIRCRAFTTYPEID=" + aircraft.AircraftType.ID).FilterNode);
            Assert.Single(byManufacturer);
            Assert.Equal(flight.ID, byManufacturer[0].XID);
            Assert.Single(Flight.List("ACREG.AircraftType.Manufacturer.Name=@Name AND ACREG.Registration=@Reg", "@Name", "Cessna", "@Reg", "F-GREL"));
        }

        [Fact]
        public void DemoAccount_ReachesTheFlightLimit()
        {
            var appData = mFixture.AppData;
            appData.DallatixExpires = new DateTime(1980, 1, 1);
            appData.DallatixWebExpires = null;
            try
            {
                Assert.True(appData.IsDemoAccount);
                int limit = appData.FreeDemoAccountLogNbLimit;
                Aircraft aircraft = CoreJobsTests.NewAircraft("N0DEMO", "C152");
                while (CSDatabase.GetScalar<int>("SELECT count(*) FROM LOG") < limit - 1)
                    CoreJobsTests.NewFlight(new DateTime(2024, 7, 1), aircraft, 1, 1, 30, "10:00 UTC", "10:30 UTC");
                Assert.False(DataManager.DisallowNewFlightEntry);
                CoreJobsTests.NewFlight(new DateTime(2024, 7, 2), aircraft, 1, 1, 30, "10:00 UTC", "10:30 UTC");
                Assert.True(DataManager.DisallowNewFlightEntry);

                appData.DallatixExpires = DateTime.Today.AddYears(1);
                Assert.False(DataManager.DisallowNewFlightEntry);
            }
            finally
            {
                appData.DallatixExpires = DateTime.Today.AddYears(1);
            }
        }

        [Fact]
        public void Migration_BringsAnOldLogbookToTheCurrentSchema()
        {
            // An old logbook: the schema's version 0 tables (no DATABASEPROPERTIES) holding one aircraft.
            string current = mFixture.AppData.GetFullPathInTemporaryFolder("current.sqlite");
            string old = mFixture.AppData.GetFullPathInTemporaryFolder("old.sqlite");
            File.Copy(DataManager.MyLogbookDbName, current, true);
            CoreLogbookFixture.CreateDatabase(old, "logbook");
            using (var connection = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + old))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "INSERT INTO AIRCRAFT (REGISTRATION) VALUES ('G-OLDY')";
                command.ExecuteNonQuery();
            }
            try
            {
                File.Copy(old, DataManager.MyLogbookDbName, true);
                DataManager.ConnectMyLogbookDb();

                Assert.Equal("43", CSDatabase.GetScalar<string>("SELECT PROPERTYVALUE FROM DATABASEPROPERTIES WHERE PROPERTYNAME='SCHEMA_VERSION'"));
                // Columns of the first and last steps, with their defaults on the existing row.
                Assert.Equal(0, CSDatabase.GetScalar<int>("SELECT WEIGHT + INACTIVE + COUNTRYID FROM AIRCRAFT WHERE REGISTRATION='G-OLDY'"));
                Assert.Equal(0, CSDatabase.GetScalar<int>("SELECT count(HANDLINGROLE) FROM LOG"));
                Assert.Equal(0, CSDatabase.GetScalar<int>("SELECT count(*) FROM REPORTSETTINGS"));
            }
            finally
            {
                File.Copy(current, DataManager.MyLogbookDbName, true);
                DataManager.ConnectMyLogbookDb();
            }
        }
    }
}
