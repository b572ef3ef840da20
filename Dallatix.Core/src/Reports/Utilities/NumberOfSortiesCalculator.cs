using System;
using System.Linq;
using System.Collections.Generic;

using Vici.CoolStorage;

namespace Dallatix.Core.Reports.Utilities
{


    /// <summary>
    /// Counts sorties per flight from its route stops and caches the count per log id for the life
    /// of the instance.
    /// </summary>
    public class NumberOfSortiesCalculator
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pConfiguredFieldNames">the names of the fields configured for totals and detailed reports</param>
        /// <param name="pCountingSortiesMethod">counting sorties preference</param>
        public NumberOfSortiesCalculator(IEnumerable<string> pConfiguredFieldNames, int pCountingSortiesMethod)
        {
            // Route stops are read only when ROUTEVIA is among the configured fields. Otherwise
            // every flight counts as one sortie.
            mLogsRouteVia = pConfiguredFieldNames.Any(x =>
                x.Equals("ROUTEVIA", StringComparison.InvariantCultureIgnoreCase));
            mCountingSortiesMethod = pCountingSortiesMethod;
            mNumberOfSortiesCache = new Dictionary<int, int>();
        }

        /// <summary>
        /// Gets the number of sorties for the given log.
        /// </summary>
        /// <param name="pXID">the log's id</param>
        /// <returns>the number of sorties</returns>
        public int GetNumberOfSorties(int pXID)
        {
            int numberOfSorties = 1;

            // A cache hit sets numberOfSorties through the out parameter and skips the queries.
            // When the feature is off, the default of 1 is kept.
            if (mLogsRouteVia &&
                mCountingSortiesMethod > 0 &&
                !mNumberOfSortiesCache.TryGetValue(pXID, out numberOfSorties))
            {
                List<int> routedSourceDestAirports = new List<int>();

                // get origin and destination
                CSGenericRecord flightInfo = CSDatabase.RunSingleQuery(string.Format(
                    "SELECT DEPARTUREAIRPORT, ARRIVALAIRPORT FROM LOG WHERE XID={0}", pXID));
                int originId = 0;
                int destinationId = 0;
                // A null airport column becomes 0 and is left out of the stops list.
                if (flightInfo["DEPARTUREAIRPORT"] != null)
                {
                    originId = Convert.ToInt32(flightInfo["DEPARTUREAIRPORT"]);
                }
                if (flightInfo["ARRIVALAIRPORT"] != null)
                {
                    destinationId = Convert.ToInt32(flightInfo["ARRIVALAIRPORT"]);
                }
                if (originId != 0)
                {
                    routedSourceDestAirports.Add(originId);
                }

                // query airports activated between source and destination
                foreach (CSGenericRecord routedFlight in CSDatabase.RunQuery(string.Format(
                    "SELECT AIRPORTID FROM ROUTEVIA WHERE XID={0} ORDER BY Ordinal", pXID)))
                {
                    // Check that each key is not null to avoid unboxing errors
                    if (routedFlight["AIRPORTID"] != null)
                    {
                        // add elements to list;
                        int airportId = Convert.ToInt32(routedFlight["AIRPORTID"]);
                        if (airportId != 0)
                        {
                            routedSourceDestAirports.Add(airportId);
                        }
                    }
                }

                // add destination to the list
                if (destinationId != 0)
                {
                    routedSourceDestAirports.Add(destinationId);
                }

                // Counts stops including origin and destination. For example, origin, two via
                // stops and destination give 4 stops and 3 sorties. Two or fewer stops always
                // count as 1.
                if (routedSourceDestAirports.Count > 2)
                {
                    // An internal departure will increase by 1 the number
                    // of sortie; an external overflight will also increase
                    // by 1 the number of sortie.
                    // The number of sorties will be the number of stops
                    // minus one (for the arrival)
                    numberOfSorties = routedSourceDestAirports.Count - 1;
                }
                else
                {
                    numberOfSorties = 1;
                }

                // Only computed counts are cached. A flight with no route data is cached as 1.
                mNumberOfSortiesCache[pXID] = numberOfSorties;
            }

            return numberOfSorties;
        }

        private bool mLogsRouteVia;
        private int mCountingSortiesMethod;
        private Dictionary<int, int> mNumberOfSortiesCache;
    }
}
