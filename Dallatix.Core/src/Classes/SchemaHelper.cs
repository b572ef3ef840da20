/*
 * Maps a database table name to a singular or plural display label. Matching is exact and
 * case-sensitive, so an unlisted name, a lowercase name or null falls through every case and
 * returns an empty string.
 */
namespace Dallatix.Core.Classes
{
    public class SchemaHelper
    {
        public static string GetHumanReadableNameForTable(string pTableName, bool pPlural = false)
        {
            string output = string.Empty;

            switch (pTableName)
            {
                case "AIRCRAFT":
                    // Aircraft has the same singular and plural form.
                    output = (pPlural ? "Aircraft" : "Aircraft");
                    break;

                case "AIRCRAFTTYPES":
                    output = (pPlural ? "Aircraft Types" : "Aircraft Type");
                    break;

                case "IAP":
                    output = (pPlural ? "Approaches" : "Approach");
                    break;

                // LOG holds several kinds of record, so its label names all three.
                case "LOG":
                    output = (pPlural ? "Flights, Scheduled Flights, or Prior Totals" : "Flight, Scheduled Flight, or Prior Total");
                    break;

                case "MILESTONES":
                    output = (pPlural ? "Career Milestones" : "Career Milestone");
                    break;

                case "MYAIRPORTS":
                    output = (pPlural ? "Airports" : "Airport");
                    break;

                case "PERSONS":
                    output = (pPlural ? "People" : "Person");
                    break;

                case "ROUTEVIA":
                    output = (pPlural ? "Flights" : "Flight");
                    break;

                case "RWY":
                    output = (pPlural ? "Runways" : "Runway");
                    break;
            }

            return output;
        }
    }
}
