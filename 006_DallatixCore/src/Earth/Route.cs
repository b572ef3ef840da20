/*
 * Holds an ordered list of waypoints and derives flight figures from it: coordinate validity,
 * total great-circle distance, leg count, distinct waypoints, per-waypoint distances, and day and
 * night time. FromFlight builds the list from a flight's airports, using WayPoint(0, 0) where an
 * airport is missing. The validity, distance and leg-count properties compute once on first read
 * and later reads return the kept value. ComputeNightTimeForRoute spreads the flight's start and
 * finish times over the waypoints by distance, then hands the timed list to DayNightCalculations
 * using the method named in Setting.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core.DataModels;
using System.Runtime.InteropServices;

namespace Dallatix.Core.Earth
{
    public class Route : List<WayPoint>
    {
        /// <summary>
        /// Caches for the three lazily computed properties; null means not yet computed.
        /// </summary>
        private bool? mHasValidCoordinates;
        private double? mTotalDistance;
        private int? mNbLegs;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Route()
            : base()
        { }

        /// <summary>
        /// Create a route from a Flight object. It uses a Flight's DepartureAirport,
        /// ArrivalAirport, and RouteViaItems.Airport to create waypoints. NOTE: If the
        /// flight doesn't have any of these airports, the reference is skipped, but 
        /// only those center points will be flown. In addition, if the ROUTE FIELD
        /// isn't cofigured in the logbook for the flight, the RouteVia's are ignored.
        /// </summary>
        public static Route FromFlight(Flight pFlight)
        {
            Route outRoute = new Route();

            // A null flight gives an empty route; otherwise the order is departure, then route-via
            // items, then arrival, and a missing airport still takes its slot as WayPoint(0, 0).
            if (pFlight != null)
            {
                Airport departureAirport = pFlight.DEPARTUREAIRPORT;
                if (departureAirport != null)
                    outRoute.Add(new WayPoint(departureAirport.Latitude, departureAirport.Longitude, departureAirport.DisplayNameCompressed, string.Empty));
                else
                    outRoute.Add(new WayPoint(0, 0));

                // Route-via items are added only when the logbook configuration has a ROUTEVIA
                // entry; each item maps to its airport's waypoint, or to WayPoint(0, 0) when it
                // has none.
                if (LogbookConfiguration.Instance["ROUTEVIA"] != null)
                {
                    outRoute.AddRange(pFlight.RouteViaItems.ToArray<WayPoint>(delegate(RouteVia p) { return (p.Airport != null) ? new WayPoint(p.Airport.Latitude, p.Airport.Longitude, p.Airport.DisplayNameCompressed, string.Empty) : new WayPoint(0, 0); }));
                }

                Airport arrivalAirport = pFlight.ARRIVALAIRPORT;
                if (arrivalAirport != null)
                    outRoute.Add(new WayPoint(arrivalAirport.Latitude, arrivalAirport.Longitude, arrivalAirport.DisplayNameCompressed, string.Empty));
                else
                    outRoute.Add(new WayPoint(0, 0));
            }

            return outRoute;
        }

        public bool HasValidCoordinates
        {
            get
            {
                if (!mHasValidCoordinates.HasValue)
                {
                    // An empty route is invalid; otherwise the route is valid only when every
                    // waypoint reports valid coordinates.
                    mHasValidCoordinates = (Count > 0);
                    for (int index = 0; index < Count; index++)
                    {
                        if (!this[index].HasValidCoordinates)
                        {
                            mHasValidCoordinates = false;
                            break;
                        }
                    }
                }
                return mHasValidCoordinates.Value;
            }
        }

        public double TotalDistance
        {
            get
            {
                if (!mTotalDistance.HasValue)
                {
                    // Sums great-circle legs in nautical miles; fewer than two waypoints, an
                    // invalid first waypoint or any invalid later one leaves the total at 0.
                    mTotalDistance = 0;
                    if (Count > 1 && this[0].HasValidCoordinates)
                    {
                        for (int index = 1; index < Count; index++)
                        {
                            if (this[index].HasValidCoordinates)
                            {
                                mTotalDistance += GreatCircle.DistanceInNM(this[index - 1].Latitude, this[index - 1].Longitude, this[index].Latitude, this[index].Longitude);
                            }
                            else
                            {
                                mTotalDistance = 0;
                                break;
                            }
                        }
                    }
                }
                return mTotalDistance.Value;
            }
        }

        public int NbLegs
        {
            get
            {
                if (!mNbLegs.HasValue)
                {
                    mNbLegs = 0;
                    // Waypoints that compare equal to WayPoint(0, 0), the placeholder FromFlight
                    // uses for missing airports, are dropped before counting.
                    WayPoint EMPTYWAYPOINT = new WayPoint(0, 0);
                    List<WayPoint> waypoints = new List<WayPoint>();
                    foreach (WayPoint wayPoint in this)
                    {
                        if (!wayPoint.Equals(EMPTYWAYPOINT))
                        {
                            waypoints.Add(wayPoint);
                        }
                    }

                    if (waypoints.Count > 0)
                    {
                        // Legs are the remaining waypoints minus one. A departure and arrival at
                        // the same airport gives one leg, which becomes zero when the setting for
                        // single-airport flights is on; an empty route gives 0.
                        mNbLegs = waypoints.Count - 1;
                        if (mNbLegs == 1 && Setting.CONSIDERFLIGHTWITHSINGLEAIRPORTZEROLEGS && waypoints[0].Equals(waypoints[1]))
                        {
                            mNbLegs = 0;
                        }
                    }
                }
                return mNbLegs.Value;
            }

        }

        public List<WayPoint> UniqueWayPoints
        {
            get
            {
                // Recomputed on each read; keeps first occurrences in route order under WayPoint
                // equality, so a round trip A-B-A yields A and B.
                List<WayPoint> retVal = new List<WayPoint>();
                foreach (WayPoint wayPoint in this)
                {
                    if (!retVal.Contains(wayPoint))
                    {
                        retVal.Add(wayPoint);
                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Gives each waypoint a time by spreading the flight's duration over the route in
        /// proportion to distance. The first waypoint gets the start time, and the ref flag reports
        /// whether the first and last waypoints both have valid coordinates.
        /// </summary>
        private List<LatitudeLongitudeTime> GetLatitudeLongitudeTimeList(DateTime pStartDateTime, DateTime pFinishDateTime, ref bool pRouteEndPointsHaveValidCoordinates)
        {
            var points = new List<LatitudeLongitudeTime>();
            pRouteEndPointsHaveValidCoordinates = false;

            if (Count > 0)
            {
                pRouteEndPointsHaveValidCoordinates = this[0].HasValidCoordinates && this[Count - 1].HasValidCoordinates;
                points.Add(new LatitudeLongitudeTime(this[0].Latitude, this[0].Longitude, pStartDateTime));

                if (Count > 1)
                {
                    // A finish earlier than the start is read as the next day, and the duration is
                    // rounded to whole minutes.
                    if (pFinishDateTime < pStartDateTime)
                    {
                        pFinishDateTime = pFinishDateTime.AddDays(1);
                    }

                    int lMinutes;
                    TimeSpan span = pFinishDateTime.Subtract(pStartDateTime);
                    lMinutes = Convert.ToInt32(span.TotalMinutes);

                    double totalDistance = 0;
                    double[] distBetweenWP = new double[Count - 1];

                    if (pRouteEndPointsHaveValidCoordinates)
                    {
                        double[] lats = new double[Count];
                        double[] lons = new double[Count];
                        lats[0] = this[0].Latitude;
                        lons[0] = this[0].Longitude;
                        double prevLat = lats[0];
                        double prevLon = lons[0];
                        // Invalid intermediate waypoints borrow the last valid coordinates for
                        // distance only, so the leg into one measures zero and it gets the
                        // previous point's time.
                        for (int lat = 0; lat < distBetweenWP.Length; lat++)
                        {
                            if (this[lat + 1].HasValidCoordinates)
                            {
                                prevLat = this[lat + 1].Latitude;
                                prevLon = this[lat + 1].Longitude;
                            }
                            lats[lat + 1] = prevLat;
                            lons[lat + 1] = prevLon;
                            distBetweenWP[lat] = GreatCircle.DistanceInNM(lats[lat], lons[lat], lats[lat + 1], lons[lat + 1]);
                            totalDistance += distBetweenWP[lat];
                        }
                    }
                    else
                    {
                        // With an invalid end waypoint all distances stay 0, so times fall back to
                        // even spacing below.
                        totalDistance = 0;
                    }

                    double percentFromFirstWP = 0;
                    double prevDist = 0;
                    for (int lat = 0; lat < distBetweenWP.Length; lat++)
                    {
                        // Under 0.01 NM in total, time is split evenly by leg: three waypoints
                        // over 120 minutes get 60 and 120. Otherwise the share is cumulative
                        // distance: legs of 100 and 300 NM put the second waypoint at 30 minutes
                        // and the last at 120.
                        if (totalDistance < 0.01)
                        {
                            percentFromFirstWP = (1.0 + lat) / distBetweenWP.Length;
                        }
                        else
                        {
                            prevDist += distBetweenWP[lat];
                            percentFromFirstWP = prevDist / totalDistance;
                        }
                        // Each stored point keeps the waypoint's own coordinates, not the borrowed
                        // ones. The final share is exactly 1 on both paths, so the last point gets
                        // the start plus the full rounded duration.
                        points.Add(new LatitudeLongitudeTime(this[lat + 1].Latitude, this[lat + 1].Longitude, pStartDateTime.AddMinutes((Convert.ToInt32(lMinutes * percentFromFirstWP)))));
                    }
                }
            }
            return points;
        }

        public bool ComputeNightTimeForRoute(DateTime pStartDateTime, DateTime pFinishDateTime, ref int pDayMinutes, ref int pNightMinutes, ref int pDayTO, ref int pNightTO, ref int pDayLdg, ref int pNightLdg)
        {
            bool computed = false;
            bool pRouteEndPointsHaveValidCoordinates = false;

            List<LatitudeLongitudeTime> latitudeLongitudeTimeList = GetLatitudeLongitudeTimeList(pStartDateTime, pFinishDateTime, ref pRouteEndPointsHaveValidCoordinates);

            // STATIC ignores coordinates and always computes. Any other value needs valid end
            // waypoints and otherwise returns false without touching the ref outputs.
            switch (Setting.NIGHTTIMECALCULATIONMETHOD)
            {
                case "STATIC":
                    DayNightCalculations.ComputeNightTimeForRouteStaticSunriseSunset(latitudeLongitudeTimeList,
                                                                                    Setting.STATICSUNSETMINUTES, Setting.STATICSUNRISEMINUTES,
                                                                                    ref pDayMinutes, ref pNightMinutes,
                                                                                    ref pDayTO, ref pNightTO,
                                                                                    ref pDayLdg, ref pNightLdg
                                                                                   );
                    computed = true;
                    break;
                default:
                    if (pRouteEndPointsHaveValidCoordinates)
                    {
                        DayNightCalculations.ComputeNightTimeForRouteCalculatedSunriseSunset(Setting.NIGHT_START_VARIANT, Setting.NIGHT_FINISH_VARIANT, Setting.SUNSET_OFFSET, Setting.SUNRISE_OFFSET,
                                                                                              latitudeLongitudeTimeList,
                                                                                              ref pDayMinutes, ref pNightMinutes,
                                                                                              ref pDayTO, ref pNightTO,
                                                                                              ref pDayLdg, ref pNightLdg
                                                                                             );
                        computed = true;
                    }
                    break;
            }

            return computed;
        }

        /// <summary>
        /// pWayPointIndex counts waypoints from 1: the loop adds the legs that end before that
        /// position, so 3 adds the legs first-to-second and second-to-third, giving the distance to
        /// the third waypoint.
        /// </summary>
        public double GetDistanceForWayPoint(int pWayPointIndex)
        {
            double retval = 0;

            if (Count > 1 && Count >= pWayPointIndex)
            {
                // An invalid first waypoint skips the opening leg and measures from the second
                // waypoint; any invalid waypoint met later resets the result to 0, and the value
                // is rounded to two decimals.
                int index = (!this[0].HasValidCoordinates) ? 2 : 1;
                for (; index < pWayPointIndex; index++)
                {
                    if (this[index].HasValidCoordinates)
                    {
                        retval += GreatCircle.DistanceInNM(this[index - 1].Latitude, this[index - 1].Longitude, this[index].Latitude, this[index].Longitude);
                    }
                    else
                    {
                        retval = 0;
                        break;
                    }
                }
            }
            return Math.Round(retval, 2);
        }

        /// <summary>
        /// Same walk as GetDistanceForWayPoint but returns only the last leg added: with legs of
        /// 100 and 50 NM and position 3, dist ends at 150 and prevdist at 100, giving 50.
        /// </summary>
        public double GetLegForWayPoint(int pWayPointIndex)
        {
            double retval = 0;

            double dist = 0;
            double prevdist = 0;

            if (Count > 1 && Count >= pWayPointIndex)
            {
                int index = (!this[0].HasValidCoordinates) ? 2 : 1;
                for (; index < pWayPointIndex; index++)
                {
                    if (this[index].HasValidCoordinates)
                    {
                        prevdist = dist;
                        dist += GreatCircle.DistanceInNM(this[index - 1].Latitude, this[index - 1].Longitude, this[index].Latitude, this[index].Longitude);
                    }
                    else
                    {
                        dist = 0;
                        break;
                    }
                }
            }
            // When no leg was added, or an invalid waypoint reset dist to 0, the result is 0.
            retval = (dist > prevdist) ? (dist - prevdist) : 0;
            return Math.Round(retval, 2);
        }

    }
}
