/*
 * Saves a flight between two airports and syncs it, then checks the map files the program hands to
 * the desktop. The airport map link leads to a KML holding one airport, and the logbook's earth
 * file holds the route and both airports.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using Dallatix.Core.DataModels;
using Dallatix.Tests.MainProgram;
using Xunit;

namespace Dallatix.Tests.Web
{
    /// <summary>The main program's map jobs against the web-service stand-in; a recording xdg-open stands for the desktop.</summary>
    [Collection("Web services")]
    public class MapJobsTests
    {
        private readonly WebProgramFixture mWeb;
        private ProgramDriver Driver => mWeb.Driver;

        public MapJobsTests(WebProgramFixture pFixture)
        {
            mWeb = pFixture;
            mWeb.EnsureSignedIn();
        }

        [Fact]
        public void AirportMapAndLogbookEarthFile_AreMadeFromSyncedAirportsAndFlights_AndOpened()
        {
            Flight flight = Flight.New().PopulateDefaultValues();
            flight.FLIGHTDATE = new DateTime(2024, 7, 1);
            flight.ACREG = ProgramDriver.NewAircraft("D-EMAP", "C172");
            flight.DEPARTUREAIRPORT = NewAirport("EDFE", 49.9619, 8.6436);
            flight.ARRIVALAIRPORT = NewAirport("LFSB", 47.59, 7.5292);
            flight.Save();
            mWeb.StartSync();
            Driver.WaitForView<MainView>();

            Driver.Call("LoadView", "AirportsListView");
            Driver.WaitForView<AirportsListView>();
            // The airport is looked up by ICAO code, since the map action expects its ID.
            string map = ProgramDriver.OpenedOnDesktop(() => Driver.Follow("?ACTION=VIEWINGOOGLEMAPS&AIRPORTID=" + Airport.List().Single(a => a.IcaoCode == "EDFE").ID))[0];
            Assert.StartsWith("https://maps.google.com/maps?q=", map);
            // Substring(31) drops the 31-character prefix asserted above; the part before the
            // first "&" is the q value, and unescaping it gives the KML address to download.
            string kml = new WebClient().DownloadString(Uri.UnescapeDataString(map.Substring(31).Split('&')[0]));
            Assert.Contains("<name>EDFE Egelsbach</name>", kml);
            // KML writes coordinates as longitude,latitude, the reverse of NewAirport's argument
            // order.
            Assert.Contains("<coordinates>8.6436,49.9619</coordinates>", kml);
            // The map holds only the chosen airport.
            Assert.DoesNotContain("LFSB", kml);

            // The logbook lists the synced flight; its airports have no FAA code.
            Driver.Call("LoadView", "FlightsView");
            Driver.WaitForView<FlightsView>();
            Driver.Call("FlightsView_Loaded");
            Driver.WaitForPageCall("flightsView_InsertFlightsTable", a => ((string)a[0]).Contains("D-EMAP"));
            Driver.Follow("?ACTION=MAPVIEW");
            Driver.WaitForView<GoogleEarthSettingsView>();
            // The parameters ask for routes and airports in earth form; the opened path is a local
            // file, read in full.
            string earth = File.ReadAllText(ProgramDriver.OpenedOnDesktop(() => Driver.Follow("?ACTION=VIEW_MAP&PARAMS=" + Uri.EscapeDataString("{\"SHOWROUTES\":\"1\",\"SHOWAIRPORTS\":\"1\",\"ISEARTH\":\"1\"}")))[0]);
            // The route runs from the departure airport to the arrival airport.
            Assert.Contains("<coordinates>8.6436,49.9619 7.5292,47.59</coordinates>", earth);
            Assert.Contains("<name>LFSB Basel</name>", earth);
        }

        private static Airport NewAirport(string pIcao, double pLatitude, double pLongitude)
        {
            Airport airport = Airport.New().PopulateDefaultValues();
            airport.IcaoCode = pIcao;
            // Any ICAO code other than EDFE is named Basel.
            airport.Name = pIcao == "EDFE" ? "Egelsbach" : "Basel";
            airport.Latitude = pLatitude;
            airport.Longitude = pLongitude;
            airport.Save();
            return airport;
        }
    }
}
