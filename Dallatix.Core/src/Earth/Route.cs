/*
 * Holds an ordered list of waypoints for one flight and derives distances, leg counts and
 * time-stamped positions from it. FromFlight fills the list as departure, optional via points,
 * then arrival, putting a 0/0 waypoint wherever an airport is missing so positions stay aligned.
 * Distances come from GreatCircle in nautical miles, and 0/0 points count as missing coordinates
 * throughout. HasValidCoordinates, TotalDistance and NbLegs are computed on first read and kept in
 * nullable fields that nothing here clears, so they should be read only after the list is
 * complete. ComputeNightTimeForRoute turns the route plus a start and finish time into a
 * time-stamped track for DayNightCalculations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.Earth
{
    /// <summary>
    /// A collection of instances of the WayPoint class, used to describe a route.
    /// </summary>
    public class Route : List<WayPoint>
    {
        #region Static methods

        /// <summary>
        /// A null flight gives an empty route. Otherwise the route has at least two points, with
        /// departure first and arrival last.
        /// </summary>
        public static Route FromFlight(Flight pFlight)
        {
            Route tRoute = new Route();
            if (pFlight != null)
            {
                Airport tAirport = pFlight.DEPARTUREAIRPORT;
                if (tAirport != null)
                {
                    tRoute.Add(new WayPoint(tAirport.Latitude, tAirport.Longitude, tAirport.DisplayNameCompressed, tAirport.DisplayNameShort));
                }
                else
                {
                    tRoute.Add(new WayPoint(0, 0));
                }
                // Via points are added only when the logbook configuration has a ROUTEVIA entry,
                // and a via item without an airport also becomes a 0/0 placeholder.
                if (LogbookConfiguration.Instance["ROUTEVIA"] != null)
                {
                    tRoute.AddRange(pFlight.RouteViaItems.ToArray(p => p.Airport != null ? new WayPoint(p.Airport.Latitude, p.Airport.Longitude, p.Airport.DisplayNameCompressed, p.Airport.DisplayNameShort) : new WayPoint(0, 0)));
                }
                tAirport = pFlight.ARRIVALAIRPORT;
                if (tAirport != null)
                {
                    tRoute.Add(new WayPoint(tAirport.Latitude, tAirport.Longitude, tAirport.DisplayNameCompressed, tAirport.DisplayNameShort));
                }
                else
                {
                    tRoute.Add(new WayPoint(0, 0));
                }
            }
            return tRoute;
        }

        #endregion

        #region Privates

        private bool? mHasValidCoordinates;
        private double? mTotalDistance;
        private int? mNbLegs;

        #endregion

        public bool HasValidCoordinates
        {
            get
            {
                if (!mHasValidCoordinates.HasValue)
                {
                    // An empty route counts as not valid. Otherwise a single 0/0 point makes the
                    // whole route invalid.
                    mHasValidCoordinates = Count > 0;
                    for (int i = 0; i < Count; i++)
                    {
                        if (!this[i].HasValidCoordinates)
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
                    mTotalDistance = 0;
                    // Fewer than two points give 0. Any 0/0 point, including the first, also makes
                    // the total 0 rather than a partial sum.
                    if (Count > 1 && this[0].HasValidCoordinates)
                    {
                        for (int i = 1; i < Count; i++)
                        {
                            if (this[i].HasValidCoordinates)
                            {
                                mTotalDistance += GreatCircle.DistanceInNM(this[i - 1].Latitude, this[i - 1].Longitude, this[i].Latitude, this[i].Longitude);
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
                    // Equals compares coordinates to six decimals, so this drops every 0/0
                    // placeholder before counting.
                    WayPoint tEmptyPoint = new WayPoint(0, 0);
                    List<WayPoint> tList = new List<WayPoint>();
                    foreach (WayPoint tRoutePoint in this)
                    {
                        if (!tRoutePoint.Equals(tEmptyPoint))
                        {
                            tList.Add(tRoutePoint);
                        }
                    }
                    if (tList.Count > 0)
                    {
                        // Legs are the gaps between the remaining points: three real points give
                        // 2, one gives 0, and none leaves 0.
                        mNbLegs = tList.Count - 1;
                        // With the setting on, a route whose two real points are the same place,
                        // such as a flight back to its departure airport, counts as 0 legs.
                        if (mNbLegs == 1 && Setting.CONSIDERFLIGHTWITHSINGLEAIRPORTZEROLEGS && tList[0].Equals(tList[1]))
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
                // Keeps the first occurrence of each position in route order. Points with the same
                // coordinates but different titles count as duplicates.
                List<WayPoint> tReturnList = new List<WayPoint>();
                foreach (WayPoint tPoint in this)
                {
                    if (!tReturnList.Contains(tPoint))
                    {
                        tReturnList.Add(tPoint);
                    }
                }
                return tReturnList;
            }
        }

        /// <summary>
        /// Spreads the time between start and finish over the points in proportion to distance
        /// flown. For example, 60 minutes over legs of 100 and 200 NM stamps point 1 at start + 20
        /// and point 2 at start + 60. The out flag reports whether both end points have real
        /// coordinates.
        /// </summary>
        private List<LatitudeLongitudeTime> GetLatitudeLongitudeTimeList(DateTime pStartDateTime, DateTime pFinishDateTime, out bool pRouteEndPointsHaveValidCoordinates)
        {
            List<LatitudeLongitudeTime> tList = new List<LatitudeLongitudeTime>();
            pRouteEndPointsHaveValidCoordinates = false;
            if (Count > 0)
            {
                pRouteEndPointsHaveValidCoordinates = this[0].HasValidCoordinates && this[Count - 1].HasValidCoordinates;

                tList.Add(new LatitudeLongitudeTime(this[0].Latitude, this[0].Longitude, pStartDateTime));
                if (Count > 1)
                {
                    // A finish earlier than the start is taken as crossing midnight, so 23:30 to
                    // 00:30 becomes 60 minutes.
                    if (pFinishDateTime < pStartDateTime)
                    {
                        pFinishDateTime = pFinishDateTime.AddDays(1);
                    }
                    int tDiffMinutes = Convert.ToInt32(pFinishDateTime.Subtract(pStartDateTime).TotalMinutes);
                    
                    #region Compute Decimal Minutes
                    
                    double tTotalDistance = 0;
                    double[] tLegDistances = new double[Count - 1];
                    double[] tLatitudes = new double[Count];
                    double[] tLongitudes = new double[Count];
                    if (pRouteEndPointsHaveValidCoordinates)
                    {
                        tLatitudes[0] = this[0].Latitude;
                        tLongitudes[0] = this[0].Longitude;
                        double tLastLat = tLatitudes[0];
                        double tLastLon = tLongitudes[0];
                        for (int i = 0; i < tLegDistances.Length; i++)
                        {
                            // A 0/0 intermediate point reuses the last real position. This gives a
                            // zero-length leg, so that point gets the same time as the previous
                            // one.
                            if (this[i + 1].HasValidCoordinates)
                            {
                                tLastLat = this[i + 1].Latitude;
                                tLastLon = this[i + 1].Longitude;
                            }
                            tLatitudes[i + 1] = tLastLat;
                            tLongitudes[i + 1] = tLastLon;
                            tLegDistances[i] = GreatCircle.DistanceInNM(tLatitudes[i], tLongitudes[i], tLatitudes[i + 1], tLongitudes[i + 1]);
                            tTotalDistance += tLegDistances[i];
                        }
                    }
                    else
                    {
                        // With a missing end point, all positions are 0/0 and the total stays 0,
                        // which selects the even time split below.
                        for (int i = 0; i < Count; i++)
                        {
                            tLatitudes[i] = 0;
                            tLongitudes[i] = 0;
                        }
                        tTotalDistance = 0;
                    }
                    // Store the weighted decimal minutes position in the list
                    double tDecMins1 = 0;
                    double tDistanceSoFar = 0;
                    for (int i = 0; i < tLegDistances.Length; i++)
                    {
                        // When there is no usable distance, time is split evenly by leg count:
                        // three legs stamp the points at 1/3, 2/3 and the whole of the duration.
                        if (tTotalDistance < 0.01)
                        {
                            tDecMins1 = (1.0 + i) / tLegDistances.Length;
                        }
                        else
                        {
                            tDistanceSoFar += tLegDistances[i];
                            tDecMins1 = tDistanceSoFar / tTotalDistance;
                        }
                        // Minutes are rounded to whole numbers, so the last point lands on the
                        // start plus the full difference.
                        tList.Add(new LatitudeLongitudeTime(tLatitudes[i + 1], tLongitudes[i + 1], pStartDateTime.AddMinutes(Convert.ToInt32(tDiffMinutes * tDecMins1))));
                    }
                    #endregion
                }
            }
            return tList;
        }

        /// <summary>
        /// Returns true only when a calculation ran. The STATIC method runs regardless of
        /// coordinates, while the calculated method needs both end points to have real coordinates.
        /// Otherwise the ref counters are left untouched and false is returned.
        /// </summary>
        public bool ComputeNightTimeForRoute(DateTime pStartDateTime, DateTime pFinishDateTime, ref int pDayMinutes, ref int pNightMinutes, ref int pDayTO, ref int pNightTO, ref int pDayLdg, ref int pNightLdg)
        {
            bool tReturn = false;
            bool tPointsWithCoords = false;
            List<LatitudeLongitudeTime> tList = GetLatitudeLongitudeTimeList(pStartDateTime, pFinishDateTime, out tPointsWithCoords);
            if (Setting.NIGHTTIMECALCULATIONMETHOD == "STATIC")
            {
                DayNightCalculations.ComputeNightTimeForRouteStaticSunriseSunset(tList, Setting.STATICSUNSETMINUTES, Setting.STATICSUNRISEMINUTES, ref pDayMinutes, ref pNightMinutes, ref pDayTO, ref pNightTO, ref pDayLdg, ref pNightLdg);
                tReturn = true;
            }
            else
            {
                if (tPointsWithCoords)
                {
                    DayNightCalculations.ComputeNightTimeForRouteCalculatedSunriseSunset(Setting.NIGHT_START_VARIANT, Setting.NIGHT_FINISH_VARIANT, Setting.SUNSET_OFFSET, Setting.SUNRISE_OFFSET, tList, ref pDayMinutes, ref pNightMinutes, ref pDayTO, ref pNightTO, ref pDayLdg, ref pNightLdg);
                    tReturn = true;
                }
            }
            return tReturn;
        }

        /// <summary>
        /// Returns the cumulative distance from the start to the point at index pWayPointIndex - 1,
        /// rounded to two decimals; index 3 sums legs 0→1 and 1→2. A 0/0 first point skips leg 0→1,
        /// and any later 0/0 point in range resets the result to 0.
        /// </summary>
        public double GetDistanceForWayPoint(int pWayPointIndex)
        {
            double tTotalDistance = 0;
            // The check Count >= pWayPointIndex keeps every this[i] in range, since i stays below
            // the index.
            if (Count > 1 && Count >= pWayPointIndex)
            {
                int tStartPos = this[0].HasValidCoordinates ? 1 : 2;
                for (int i = tStartPos; i < pWayPointIndex; i++)
                {
                    if (this[i].HasValidCoordinates)
                    {
                        tTotalDistance += GreatCircle.DistanceInNM(this[i - 1].Latitude, this[i - 1].Longitude, this[i].Latitude, this[i].Longitude);
                    }
                    else
                    {
                        tTotalDistance = 0;
                        break;
                    }
                }
            }
            return Math.Round(tTotalDistance, 2);
        }

        /// <summary>
        /// Walks the legs the same way as GetDistanceForWayPoint, but returns only the last leg
        /// added: the total minus the total before that leg. A reset to 0, or no legs in range,
        /// gives 0.
        /// </summary>
        public double GetLegForWayPoint(int pWayPointIndex)
        {
            double tTotalDistance = 0;
            double tTotalDistancePrev = 0;
            if (Count > 1 && Count >= pWayPointIndex)
            {
                int tStartPos = this[0].HasValidCoordinates ? 1 : 2;
                for (int i = tStartPos; i < pWayPointIndex; i++)
                {
                    if (this[i].HasValidCoordinates)
                    {
                        tTotalDistancePrev = tTotalDistance;
                        tTotalDistance += GreatCircle.DistanceInNM(this[i - 1].Latitude, this[i - 1].Longitude, this[i].Latitude, this[i].Longitude);
                    }
                    else
                    {
                        tTotalDistance = 0;
                        break;
                    }
                }
            }
            return Math.Round(tTotalDistance > tTotalDistancePrev ? tTotalDistance - tTotalDistancePrev : 0, 2);
        }

    }
}
