// The map jobs of the local web-service stand-in (DallatixClientSupportHandler.aspx), in place of the product's map
// service. The token uat names the account (MXMEncoder("email=password")); each map is made from the account's
// logbook as its last sync left it here (LogbookStore): MYAIRPORTS, LOG (DEPARTUREAIRPORT, ARRIVALAIRPORT) and ROUTEVIA.
//  what=maps: action=async_kml_for_airport (airportid=N, or master_airport_id=N: the logbook airport made from that
//    master airport), async_kml_for_flight (xid=N: departure, the via airports in order, arrival) and async_kml_for_log
//    (every flight; showRoutes, showAirports, ffVariant 0 colour/1 width/2 nothing between ffColorMin and ffColorMax,
//    and airportIconSize 1 show how often a route or airport was flown; the log filter fe is not applied) make the KML
//    at once and answer the job's number, or nothing when the logbook lacks the record.
//  what=asyncjob: action=poll answers 1 (finished); get_outputtext the KML itself for ISEARTH=1, else a Google Maps
//    address showing the job's KML, which get_kml answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using Mono.Data.Sqlite;

namespace DallatixWeb
{
    public static class MapJobs
    {
        static readonly Random mRandom = new Random();

        class Airport
        {
            public string Name;
            public double Latitude, Longitude;
            public long MasterId;
            public string KmlCoordinates => Longitude.ToString("R", CultureInfo.InvariantCulture) + "," + Latitude.ToString("R", CultureInfo.InvariantCulture);
        }

        public static void Handle(HttpListenerContext pContext, Program.Account pAccount, string pDataFolder)
        {
            var query = pContext.Request.QueryString;
            string jobs = Directory.CreateDirectory(Path.Combine(pDataFolder, "mapjobs")).FullName;
            string job = int.TryParse(query["jobrunid"], out int jobRunId) ? Path.Combine(jobs, jobRunId.ToString(CultureInfo.InvariantCulture)) : null;
            string answer = null;
            if (query["action"] == "get_kml")
                answer = job != null && File.Exists(job + ".kml") ? File.ReadAllText(job + ".kml") : null;
            else if (pAccount == null)
                pContext.Response.StatusCode = 403;
            else if (query["what"] == "maps")
                answer = NewJob(pContext.Request, pAccount, jobs);
            else if (query["what"] == "asyncjob" && job != null && File.Exists(job + ".txt"))
                answer = query["action"] == "poll" ? "1" : query["action"] == "get_outputtext" ? File.ReadAllText(job + ".txt") : null;
            if (answer != null)
                Program.SendText(pContext, answer.StartsWith("<") ? "application/vnd.google-earth.kml+xml" : "text/plain", answer);
            else if (pContext.Response.StatusCode == 200)
                pContext.Response.StatusCode = 404;
        }

        /// <summary>Makes the job's KML and its output; the job's number, or "" when there is nothing to map.</summary>
        static string NewJob(HttpListenerRequest pRequest, Program.Account pAccount, string pJobs)
        {
            var query = pRequest.QueryString;
            string logbook = Path.Combine(pAccount.Folder, "mylogbook.sqlite");
            if (!File.Exists(logbook)) return string.Empty;
            var airports = new Dictionary<long, Airport>();
            var routes = new Dictionary<long, List<long>>();
            using (var connection = new SqliteConnection("Data Source=" + logbook + ";Pooling=False"))
            {
                connection.Open();
                Read(connection, "SELECT AIRPORTID, ICAOAIRPORTID, IATAAIRPORTID, FAAAIRPORTID, AIRPORT, LATITUDE, LONGITUDE, MASTER_AIRPORT_ID FROM MYAIRPORTS", r =>
                    airports[r.GetInt64(0)] = new Airport
                    {
                        Name = string.Join(" ", new[] { Text(r, 1) != string.Empty ? Text(r, 1) : Text(r, 2) != string.Empty ? Text(r, 2) : Text(r, 3), Text(r, 4) }.Where(t => t != string.Empty)),
                        Latitude = Number(r, 5), Longitude = Number(r, 6), MasterId = (long)Number(r, 7)
                    });
                // Each flight's route: departure, the via airports in order, arrival.
                Read(connection, "SELECT XID, DEPARTUREAIRPORT FROM LOG", r => routes[r.GetInt64(0)] = new List<long> { (long)Number(r, 1) });
                Read(connection, "SELECT XID, AIRPORTID FROM ROUTEVIA ORDER BY XID, ORDINAL", r => { if (routes.TryGetValue(r.GetInt64(0), out var route)) route.Add((long)Number(r, 1)); });
                Read(connection, "SELECT XID, ARRIVALAIRPORT FROM LOG", r => routes[r.GetInt64(0)].Add((long)Number(r, 1)));
            }
            long.TryParse(query["airportid"] ?? query["master_airport_id"] ?? query["xid"], out long id);
            List<List<Airport>> flights;
            switch (query["action"])
            {
                case "async_kml_for_airport":
                    Airport airport = query["airportid"] != null ? (airports.TryGetValue(id, out var found) ? found : null) : airports.Values.FirstOrDefault(a => a.MasterId == id && id != 0);
                    flights = airport == null ? null : new List<List<Airport>> { new List<Airport> { airport } };
                    break;
                case "async_kml_for_flight":
                    flights = routes.ContainsKey(id) ? new List<List<Airport>> { Known(routes[id], airports) } : null;
                    break;
                case "async_kml_for_log":
                    flights = routes.Values.Select(r => Known(r, airports)).ToList();
                    break;
                default:
                    flights = null;
                    break;
            }
            flights = flights?.Where(f => f.Count > 0).ToList();
            if (flights == null || flights.Count == 0) return string.Empty;

            int number = mRandom.Next(1, int.MaxValue);
            string job = Path.Combine(pJobs, number.ToString(CultureInfo.InvariantCulture));
            string kml = Kml(flights, query);
            File.WriteAllText(job + ".kml", kml);
            string kmlAddress = "http://" + pRequest.Url.Authority + "/DallatixClientSupportHandler.aspx?what=asyncjob&action=get_kml&jobrunid=" + number;
            File.WriteAllText(job + ".txt", query["ISEARTH"] == "1" ? kml : "https://maps.google.com/maps?q=" + Uri.EscapeDataString(kmlAddress));
            return number.ToString(CultureInfo.InvariantCulture);
        }

        static List<Airport> Known(List<long> pRoute, Dictionary<long, Airport> pAirports)
        {
            return pRoute.Where(pAirports.ContainsKey).Select(a => pAirports[a]).ToList();
        }

        /// <summary>A placemark for each airport and a line for each route (the same route flown again is one line), sized or coloured by how often.</summary>
        static string Kml(List<List<Airport>> pFlights, System.Collections.Specialized.NameValueCollection pQuery)
        {
            var kml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document><name>Dallatix</name>\n");
            var airports = pFlights.SelectMany(f => f.Distinct()).GroupBy(a => a).ToList();
            var routes = pFlights.Where(f => f.Count > 1).GroupBy(f => string.Join(" ", f.Select(a => a.KmlCoordinates))).ToList();
            if (pQuery["showAirports"] != "0")
            {
                int most = airports.Max(a => a.Count());
                foreach (var airport in airports)
                {
                    double scale = pQuery["airportIconSize"] == "1" ? 1 + (double)(airport.Count() - 1) / Math.Max(1, most - 1) : 1;
                    kml.AppendFormat(CultureInfo.InvariantCulture, "<Placemark><name>{0}</name><Style><IconStyle><scale>{1:0.##}</scale></IconStyle></Style><Point><coordinates>{2}</coordinates></Point></Placemark>\n",
                        SecurityElement.Escape(airport.Key.Name), scale, airport.Key.KmlCoordinates);
                }
            }
            if (pQuery["showRoutes"] != "0" && routes.Count > 0)
            {
                int most = routes.Max(r => r.Count());
                int[] min = Colour(pQuery["ffColorMin"], 0x0000FF), max = Colour(pQuery["ffColorMax"], 0xFF0000);
                foreach (var route in routes)
                {
                    double share = (double)(route.Count() - 1) / Math.Max(1, most - 1);
                    int[] colour = pQuery["ffVariant"] == "0" ? min.Select((m, i) => (int)(m + (max[i] - m) * share)).ToArray() : max;
                    double width = pQuery["ffVariant"] == "1" ? 2 + 4 * share : 3;
                    kml.AppendFormat(CultureInfo.InvariantCulture, "<Placemark><name>{0} ({1}x)</name><Style><LineStyle><color>ff{2:x2}{3:x2}{4:x2}</color><width>{5:0.##}</width></LineStyle></Style><LineString><tessellate>1</tessellate><coordinates>{6}</coordinates></LineString></Placemark>\n",
                        SecurityElement.Escape(string.Join(" - ", route.First().Select(a => a.Name))), route.Count(), colour[2], colour[1], colour[0], width, route.Key);
                }
            }
            return kml.Append("</Document></kml>\n").ToString();
        }

        /// <summary>Red, green and blue of an HTML colour "#RRGGBB", or of pDefault.</summary>
        static int[] Colour(string pHtml, int pDefault)
        {
            int rgb = pHtml != null && pHtml.StartsWith("#") && int.TryParse(pHtml.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int value) ? value : pDefault;
            return new[] { rgb >> 16 & 255, rgb >> 8 & 255, rgb & 255 };
        }

        static void Read(SqliteConnection pConnection, string pSql, Action<SqliteDataReader> pRow)
        {
            using (var command = new SqliteCommand(pSql, pConnection))
            using (var reader = command.ExecuteReader())
                while (reader.Read()) pRow(reader);
        }

        static string Text(SqliteDataReader pReader, int pColumn)
        {
            return pReader.IsDBNull(pColumn) ? string.Empty : Convert.ToString(pReader.GetValue(pColumn), CultureInfo.InvariantCulture).Trim();
        }

        static double Number(SqliteDataReader pReader, int pColumn)
        {
            return pReader.IsDBNull(pColumn) ? 0 : Convert.ToDouble(pReader.GetValue(pColumn), CultureInfo.InvariantCulture);
        }
    }
}
