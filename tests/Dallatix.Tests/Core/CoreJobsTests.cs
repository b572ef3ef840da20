/*
 * Runs the core's data jobs against the logbook that the "Core logbook" collection fixture
 * provides. Because xUnit shares that fixture across the collection, records saved by one test
 * stay in the database for the others, so tests filter or search by their own records. NewAircraft
 * and NewFlight build and save the aircraft, types, airports and flights the tests need. Some
 * tests also reach outside the database: a local HTTP server, the fixture's temporary folder,
 * process environment variables and global settings.
 */
using System;
using System.IO;
using System.Linq;
using Dallatix.Core;
using Dallatix.Core.DataModels;
using Dallatix.Core.Earth;
using Dallatix.Core.FieldSuggestions;
using Dallatix.Core.LogBackup;
using Dallatix.Core.LogFilter;
using Dallatix.Core.LogValues;
using Dallatix.Core.Totals;
using Xunit;

namespace Dallatix.Tests.Core
{
    /// <summary>The core's data jobs on a logbook made from the schema, as the main program joins them.</summary>
    [Collection("Core logbook")]
    public class CoreJobsTests
    {
        /// <summary>
        /// Shared collection fixture; the tests use its AppData for temporary folders and paths.
        /// </summary>
        private readonly CoreLogbookFixture mFixture;

        /// <summary>
        /// xUnit passes in the one fixture instance shared by the "Core logbook" collection.
        /// </summary>
        public CoreJobsTests(CoreLogbookFixture pFixture) { mFixture = pFixture; }

        /// <summary>
        /// Saves a new type first and then an aircraft that refers to it; the model string also
        /// serves as the abbreviation, and the manufacturer is always "Cessna".
        /// </summary>
        internal static Aircraft NewAircraft(string pRegistration, string pModel)
        {
            var type = AircraftType.New().PopulateDefaultValues().WithManufacturer("Cessna").WithModel(pModel).WithAbbreviation(pModel);
            type.Save();
            var aircraft = Aircraft.New().PopulateDefaultValues().WithRegistration(pRegistration).WithAircraftType(type);
            aircraft.Save();
            return aircraft;
        }

        /// <summary>
        /// The airports are found or created from master airport ids, so equal ids across calls
        /// give the same airport. TOTALFLIGHTTIME takes pMinutes unchanged. The out and in times
        /// are strings such as "08:00 UTC". The flight is saved before it is returned.
        /// </summary>
        internal static Flight NewFlight(DateTime pDate, Aircraft pAircraft, int pFromMaster, int pToMaster, double pMinutes, string pOut, string pIn)
        {
            Flight flight = Flight.New().PopulateDefaultValues();
            flight.FLIGHTDATE = pDate;
            flight.ACREG = pAircraft;
            flight.DEPARTUREAIRPORT = Airport.FindOrCreateForMasterAirportId(pFromMaster);
            flight.ARRIVALAIRPORT = Airport.FindOrCreateForMasterAirportId(pToMaster);
            flight.DEPARTURETIME = pOut;
            flight.ARRIVALTIME = pIn;
            flight.TOTALFLIGHTTIME = pMinutes;
            flight.Save();
            return flight;
        }

        [Fact]
        public void Totals_SumTheFilteredFlights()
        {
            Aircraft aircraft = NewAircraft("G-TOTL", "PA28");
            // The two flights last 75 and 150 minutes, 225 in all, which ResultMatrixTotal
            // expects.
            NewFlight(new DateTime(2024, 4, 1), aircraft, 2, 3, 75, "08:00 UTC", "09:15 UTC");
            NewFlight(new DateTime(2024, 4, 2), aircraft, 3, 2, 150, "12:00 UTC", "14:30 UTC");
            // Filtering on this aircraft's ID keeps flights from other tests in the shared logbook
            // out of the sum.
            var filter = new FilterExpressionParser("AIRCRAFTID=" + aircraft.ID).FilterNode;

            ResultMatrixTotal(filter);
        }

        private static void ResultMatrixTotal(FilterNode pFilter)
        {
            var result = TotalsCalculator.GetResult(pFilter, TotalsSettings.GetVariantConfiguration());
            // Only checks that the quoted total "225" appears somewhere in the JSON, not which
            // cell holds it.
            Assert.Contains("\"225\"", result.ToJson());
        }

        [Fact]
        public void MinFlightDate_SkipsARecordWithAnEmptyDate()
        {
            // The getter asks for the FLIGHTDATE column and no value names.
            var getter = LogValueGetter.GetFor(new[] { "FLIGHTDATE" }, new ValueName[0]);
            var record = new Vici.CoolStorage.CSGenericRecord { ["FLIGHTDATE"] = DBNull.Value };
            // The current minimum is passed in; a record with no date must return it unchanged.
            Assert.Equal(new DateTime(2024, 3, 2), getter.MinFlightDate(new DateTime(2024, 3, 2), record));
        }

        [Fact]
        public async System.Threading.Tasks.Task WizardPage_SavedWhenTheServerAnswersOnASecondTry()
        {
            // Binding to port 0 lets the OS pick a free port; the probe is stopped again so
            // HttpListener can take that port.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            string server = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var listener = new System.Net.HttpListener();
            listener.Prefixes.Add(server);
            listener.Start();
            // The first request finds the server busy, the next one gets the page.
            System.Threading.Tasks.Task.Run(async () =>
            {
                // Each loop pass serves one request. The first answer is 503 and every later one
                // is 200, both with the same body.
                for (int status = 503; ; status = 200)
                {
                    var context = await listener.GetContextAsync();
                    context.Response.StatusCode = status;
                    byte[] body = System.Text.Encoding.UTF8.GetBytes("<html>wizard</html>");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            // The old value is kept so the finally block can restore it for later tests.
            string previous = Environment.GetEnvironmentVariable(Dallatix.Core.Network.ServiceAddress.SETTING_NAME);
            Environment.SetEnvironmentVariable(Dallatix.Core.Network.ServiceAddress.SETTING_NAME, server);
            try
            {
                // Expected to retry after the 503 and save the body from the 200 answer.
                await WizardHelper.SavePageByConstantName(WizardHelper.SUBSCRIPTION_STATUS_WIZARD);
                Assert.Equal("<html>wizard</html>", File.ReadAllText(WizardHelper.GetPagePathByName(WizardHelper.SUBSCRIPTION_STATUS_WIZARD)));
            }
            finally
            {
                Environment.SetEnvironmentVariable(Dallatix.Core.Network.ServiceAddress.SETTING_NAME, previous);
                listener.Stop();
            }
        }

        [Fact]
        public void WizardPage_KeptWhenItsHeadEndsOnALineWithOtherText()
        {
            string path = WizardHelper.GetPagePathByName("ONE_LINE_WIZARD");
            // The whole page sits on one line, so </head> shares a line with the body text that
            // must survive each edit.
            File.WriteAllText(path, "<html><head><title>Wizard</title></head><body>file content starts here</body></html>");
            string scripts = mFixture.AppData.TemporaryRootFolder;

            // The body text is checked after each of the three edits, so the first edit that drops
            // it is the one that fails.
            WizardHelper.AppendJSImportToPage("ONE_LINE_WIZARD", scripts, "main");
            Assert.Contains("file content starts here", File.ReadAllText(path));
            WizardHelper.AppendCSSImportToPage("ONE_LINE_WIZARD", scripts, "main");
            Assert.Contains("file content starts here", File.ReadAllText(path));
            WizardHelper.InsertJavaScriptInHead("ONE_LINE_WIZARD", "<script>var wizardConfiguration = {};</script>");
            Assert.Contains("file content starts here", File.ReadAllText(path));
        }

        [Fact]
        public void NightTime_ForARouteAcrossTheNight()
        {
            // 23:00 to 06:30 UTC is 7.5 hours, which matches the 450 minutes given as total time.
            Flight flight = NewFlight(new DateTime(2024, 1, 15), NewAircraft("N777NT", "B777"), 1, 2, 450, "23:00 UTC", "06:30 UTC");
            int day = 0, night = 0, dayTakeoffs = 0, nightTakeoffs = 0, dayLandings = 0, nightLandings = 0;
            // The window crosses midnight into the next day. The six counters start at zero and
            // are filled through ref.
            bool computed = Route.FromFlight(flight).ComputeNightTimeForRoute(new DateTime(2024, 1, 15, 23, 0, 0, DateTimeKind.Utc), new DateTime(2024, 1, 16, 6, 30, 0, DateTimeKind.Utc),
                ref day, ref night, ref dayTakeoffs, ref nightTakeoffs, ref dayLandings, ref nightLandings);
            Assert.True(computed);
            // Day and night minutes together must cover the whole 450.
            Assert.Equal(450, day + night);
            // Over 300 of the 450 minutes must count as night on this January route.
            Assert.True(night > 300, "night minutes " + night);
            // The 23:00 departure counts as one night takeoff.
            Assert.Equal(1, nightTakeoffs);
        }

        [Fact]
        public void FieldSuggestions_ForAFlightWithTimes()
        {
            // Total flight time is 0, so the suggested 75 minutes must come from the 10:00 and
            // 11:15 times.
            Flight flight = NewFlight(new DateTime(2024, 6, 1), NewAircraft("N100FS", "SR22"), 2, 3, 0, "10:00 UTC", "11:15 UTC");
            string json = new SuggestionCalculator(flight).Calculate().ToJson();
            // 10:00-11:15 UTC on a June day between Frankfurt and Paris: 75 day minutes, none at night.
            Assert.StartsWith("{\"FLIGHT\":{\"DAY\":{\"TIME\":{\"value\":75,", json);
            Assert.Contains("\"NIGHT\":{\"TIME\":{\"value\":0,", json);
        }

        [Fact]
        public void Backup_WrittenAndRestored()
        {
            Aircraft kept = NewAircraft("D-EBAK", "DR400");
            // The backup writes its file with BitReversedZipMethod.
            var backup = new LogbookBackup(new BitReversedZipMethod());
            string path = backup.GetBackupFileFullPath(mFixture.AppData.TemporaryRootFolder);
            // The backup is taken before the second aircraft exists, so restoring it must bring
            // back the first aircraft and drop the second.
            Assert.True(backup.ExecuteBackupProcess(path));
            Aircraft lost = NewAircraft("D-ELOS", "DR401");

            // The test expects ExecuteRestoreProcess to return an empty string here.
            Assert.Equal(string.Empty, backup.ExecuteRestoreProcess(path));
            Assert.NotNull(Aircraft.ReadSafe(kept.ID));
            Assert.Null(Aircraft.ReadSafe(lost.ID));
            // Restoring sets the global IsRestored flag, which stays set for later tests.
            Assert.True(DataManager.IsRestored);
        }

        [Fact]
        public void AircraftActivityPages_ForASelectionWithADeletedAircraft()
        {
            Aircraft kept = NewAircraft("D-EACT", "C172");
            Aircraft deleted = NewAircraft("D-EDEL", "C172");
            // Deleted before the pages are built, so only its ID is passed.
            deleted.Delete();

            // The deleted aircraft is left out; the loaded one is listed as the page offers it.
            string inactivePage = AircraftActionGenerator.GetActionMakeInactivePage(new[] { kept.ID, deleted.ID });
            Assert.Contains("D-EACT", inactivePage);
            Assert.Contains("?ACTION=MAKEINACTIVE", inactivePage);
            Assert.DoesNotContain("D-EDEL", inactivePage);
            string activePage = AircraftActionGenerator.GetActionMakeActivePage(new[] { kept.ID, deleted.ID });
            Assert.Contains("D-EACT", activePage);
            // The kept aircraft is still listed on the make-active page, yet no MAKEACTIVE action
            // link may appear there.
            Assert.DoesNotContain("?ACTION=MAKEACTIVE", activePage);
        }

        [Fact]
        public void AircraftType_ResolvedToTheTypeWithAllTheCharacteristics()
        {
            // Two types share manufacturer, model and abbreviation; only the second also sets
            // ISSINGLE_ENGINE.
            var partial = AircraftType.New().PopulateDefaultValues().WithManufacturer("Piper").WithModel("PA-18").WithAbbreviation("PA18");
            partial.ISAIRPLANE = true;
            partial.Save();
            var full = AircraftType.New().PopulateDefaultValues().WithManufacturer("Piper").WithModel("PA-18").WithAbbreviation("PA18");
            full.ISAIRPLANE = true;
            full.ISSINGLE_ENGINE = true;
            full.Save();

            // Both characteristic names are requested, so only the second type matches all of
            // them.
            var resolved = Dallatix.Core.Services.AircraftTypeService.TryResolveAircraftType("Piper", "PA-18", "PA18", new System.Collections.Generic.HashSet<string> { "ISAIRPLANE", "ISSINGLE_ENGINE" });

            // Item1 is read by column name; Item2 must be true for this match.
            Assert.Equal(full.ID, Convert.ToInt32(resolved.Item1["AIRCRAFTTYPEID"]));
            Assert.True(resolved.Item2);
        }

        [Fact]
        public void CareerMilestones_SelectList_FollowsTheSavedFilterOfNow()
        {
            // One milestone for each agency, all on the same date, so only the agency filter tells
            // them apart.
            foreach (string agency in new[] { "FAA", "EASA" })
            {
                Milestone milestone = Milestone.New().PopulateDefaultValues();
                milestone.Agency = agency;
                milestone.Description = agency + " checkride";
                milestone.AssociatedDate = new DateTime(2024, 2, 1);
                milestone.Save();
            }
            // With the saved agency filter at FAA, the normal page (false) must leave out the EASA
            // milestone.
            Setting.MILESTONELIST_AGENCY = "FAA";
            Assert.DoesNotContain("EASA checkride", CareerMilestonesPageGenerator.GetCareerMilestonesPage(false));

            // The filter is cleared; the list shown to pick a milestone has both again.
            Setting.MILESTONELIST_AGENCY = string.Empty;
            // The select-list variant (true) runs after the filter is cleared and must show both
            // agencies.
            string selectPage = CareerMilestonesPageGenerator.GetCareerMilestonesPage(true);
            Assert.Contains("FAA checkride", selectPage);
            Assert.Contains("EASA checkride", selectPage);
        }

        [Fact]
        public void RalreviaUpdate_AppliedContentIsShown()
        {
            string update = mFixture.AppData.GetFullPathInTemporaryFolder("orelupdate.sqlite");
            byte[] image = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
            // Builds the update file with the "ralrevia" schema; the batch below then adds the
            // tables and rows it needs.
            CoreLogbookFixture.CreateDatabase(update, "ralrevia");
            using (var connection = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + update))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // The new text constant's LASTMOD is later than the image's, and that later value
                // is the version asserted after the update is applied.
                command.CommandText = "CREATE TABLE BINARYDATA(ID INTEGER, CATEGORY INTEGER, GROUPID INTEGER, IMAGENAME VARCHAR(255), DESCRIPTION VARCHAR(255), FILENAME VARCHAR(255), BINTYPE INTEGER, BINDATA BLOB, LASTMOD DATETIME);"
                    + "CREATE TABLE DELETED(ID INTEGER, GROUPID INTEGER, TABLENAME VARCHAR(255), DELID INTEGER, DELDATE DATETIME);"
                    + "INSERT INTO TEXTCONST (ID, CONSTNAME, CONSTVALUE, GROUPID, TESTID, LASTMOD) VALUES (100, 'AIRCRAFT_LIST_EMPTY', 'No aircraft yet', 1, 0, '2025-01-02 00:00:00');"
                    + "UPDATE IMAGES SET BINIMAGE = @Image, LASTMOD = '2025-01-01 00:00:00' WHERE IMAGENAME = 'LOG_EDIT_NORMAL'";
                // Binds the byte array to @Image so the BLOB column receives it unchanged.
                command.Parameters.Add(new Mono.Data.Sqlite.SqliteParameter("@Image", image));
                command.ExecuteNonQuery();
            }

            Dallatix.Core.Ralrevia.RalreviaUpdateHelper.ApplyRalreviaUpdate(update);

            Assert.Equal(new DateTime(2025, 1, 2), Dallatix.Core.Ralrevia.RalreviaUpdateHelper.GetLocalRalreviaDatabaseVersion());
            Assert.Equal("No aircraft yet", Dallatix.Core.Ralrevia.RalreviaHelper.TextConstants.AIRCRAFT_LIST_EMPTY);
            string imagePath = Dallatix.Core.Ralrevia.RalreviaHelper.Images.LOG_EDIT_NORMAL;
            // The updated image must be written out to a file whose bytes equal the ones inserted.
            Assert.Equal(image, File.ReadAllBytes(imagePath));
            NewAircraft("D-EIMG", "C42");
            // Searching for the new aircraft lists it alone, and its entry must link the image by
            // its file URL.
            Assert.Contains(imagePath.ToFileUrl(), AircraftListGenerator.GetAircraftList(Aircraft.ListEntry.Search("D-EIMG", Aircraft.OrderVariation.Alphabetically, false), false));
        }
    }
}
