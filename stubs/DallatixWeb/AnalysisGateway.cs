// The web-service stand-in's AnalysisGateway.aspx (token uat, as for the blob field and user file gateways): the
// currency analysis the program downloads during a sync, computed from the account's synced logbook.
//  action=getanalysisgroups: the analysis groups and their variants, without items;
//  action=getanalysis&identifier=FAACURRENCYSTATUS_GENERAL: that variant with its items: the take-offs and landings
//    of the flights in the last 90 days, day and night, against the three each that 14 CFR 61.57(a) and (b) ask for
//    to carry passengers; current until 90 days after the flight that made up the third.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Mono.Data.Sqlite;

namespace DallatixWeb
{
    public static class AnalysisGateway
    {
        const string Variant = "FAACURRENCYSTATUS_GENERAL";
        const int Days = 90, Required = 3;

        public static void Handle(HttpListenerContext pContext, Program.Account pAccount)
        {
            string action = pContext.Request.QueryString["action"];
            string xml = null;
            if (pAccount == null)
                pContext.Response.StatusCode = 403;
            else if (action == "getanalysisgroups")
                xml = "<analysisgroups><analysisgroup><title>FAA currency</title><analysisvariants>" + VariantXml(string.Empty) + "</analysisvariants></analysisgroup></analysisgroups>";
            else if (action == "getanalysis" && pContext.Request.QueryString["identifier"] == Variant)
                xml = VariantXml(Items(Path.Combine(pAccount.Folder, "mylogbook.sqlite"), DateTime.Today));
            else
                pContext.Response.StatusCode = 404;
            if (xml != null)
                Program.SendText(pContext, "text/xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml);
        }

        static string VariantXml(string pItems)
        {
            return "<analysisvariant><identifier>" + Variant + "</identifier><shorttitle>General</shorttitle><title>FAA currency status, general</title>"
                + "<analysisitems>" + pItems + "</analysisitems></analysisvariant>";
        }

        /// <summary>A section title and one item each for day (all take-offs and landings) and night.</summary>
        static string Items(string pLogbook, DateTime pToday)
        {
            var flights = new List<(DateTime date, long dayTakeoffs, long dayLandings, long nightTakeoffs, long nightLandings)>();
            if (File.Exists(pLogbook))
            {
                using (var connection = new SqliteConnection("Data Source=" + pLogbook + ";Pooling=False"))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = "SELECT FLIGHTDATE, IFNULL(DAYTAKEOFFS,0), IFNULL(DAYLANDINGS,0), IFNULL(NIGHTTAKEOFFS,0), IFNULL(NIGHTLANDINGS,0) FROM LOG WHERE FLIGHTDATE>=@Since AND FLIGHTDATE<@Tomorrow ORDER BY FLIGHTDATE DESC";
                    command.Parameters.Add(new SqliteParameter("@Since", pToday.AddDays(-Days).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
                    command.Parameters.Add(new SqliteParameter("@Tomorrow", pToday.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            flights.Add((DateTime.Parse(Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture), CultureInfo.InvariantCulture),
                                Convert.ToInt64(reader.GetValue(1)), Convert.ToInt64(reader.GetValue(2)), Convert.ToInt64(reader.GetValue(3)), Convert.ToInt64(reader.GetValue(4))));
                }
            }
            return Item("sectiontitle", "Carrying passengers (last " + Days + " days)", string.Empty, null, string.Empty)
                + Currency("Day", "14 CFR 61.57(a)", flights.ConvertAll(f => (f.date, f.dayTakeoffs + f.nightTakeoffs, f.dayLandings + f.nightLandings)))
                + Currency("Night", "14 CFR 61.57(b)", flights.ConvertAll(f => (f.date, f.nightTakeoffs, f.nightLandings)));
        }

        /// <summary>Current when the flights, newest first, add up to the required take-offs and landings.</summary>
        static string Currency(string pTitle, string pReference, List<(DateTime date, long takeoffs, long landings)> pFlights)
        {
            long takeoffs = 0, landings = 0;
            DateTime? expires = null;
            foreach (var flight in pFlights)
            {
                takeoffs += flight.takeoffs;
                landings += flight.landings;
                if (expires == null && takeoffs >= Required && landings >= Required)
                    expires = flight.date.Date.AddDays(Days);
            }
            string explanation = takeoffs + " take-offs and " + landings + " landings in the last " + Days + " days"
                + (expires == null ? "." : ": current until " + expires.Value.ToString("dd MMM yyyy", CultureInfo.InvariantCulture) + ".");
            return Item("item", pTitle, pReference, expires, explanation);
        }

        static string Item(string pType, string pTitle, string pReference, DateTime? pExpires, string pExplanation)
        {
            bool current = pExpires != null;
            return "<analysisitem>" + Element("itemtype", pType) + Element("title", pTitle) + Element("reference", pReference)
                + (pType == "item" ? Element("calculationmethod", "Method 1") + Element("status", current ? "Current" : "Not Current")
                    + Element("statusimage", current ? "STATUSICON_CHECK" : "STATUSICON_X")
                    + Element("expirationdate", current ? pExpires.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : string.Empty)
                    + Element("description", Required + " take-offs and " + Required + " landings within the preceding " + Days + " days") : string.Empty)
                + Element("explanation", pExplanation) + "</analysisitem>";
        }

        static string Element(string pName, string pValue)
        {
            return "<" + pName + ">" + System.Security.SecurityElement.Escape(pValue) + "</" + pName + ">";
        }
    }
}
