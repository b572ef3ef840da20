using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dallatix.Core.DataModels;
using Vici.CoolStorage;

namespace Dallatix.Core.Earth
{
    /// <summary>
    /// A collection of segments and waypoints found in all Flights - intended for display on a map
    /// </summary>
    public class SegmentWayPointCollection
    {
        /// <summary>
        /// Gets a segment-waypoint collection based on the routes for a list of Flights.
        /// </summary>
        /// <param name="pFligtIds">Already filtered database Ids of Flights</param>
        /// <returns>A SegmentWayPointCollection</returns>
        public static SegmentWayPointCollection GetDistinctForFlightFilter(int[] pFligtIds)
        {
            SegmentWayPointCollection tCollection = new SegmentWayPointCollection();
            using (var tTransaction = new CSTransaction(IsolationLevel.ReadCommitted))
            {
                for (int i = 0; i < pFligtIds.Length; i++)
                {
                    int tPknr = pFligtIds[i];
                    if (tPknr != 0)
                    {
                        var tRoute = CSDatabase.RunSingleQuery(string.Format("SELECT DEPARTUREAIRPORT, ARRIVALAIRPORT FROM LOG WHERE XID={0}", tPknr));

                        if (tRoute != null)
                        {
                            var tList = new List<int>();
                            Int32 tSegmentPk = Convert.ToInt32(tRoute["DEPARTUREAIRPORT"]);
                            if (tSegmentPk != 0)
                                tList.Add(tSegmentPk);

                            if (Setting.DISPLAYVIA)
                            {
                                // Via airports are added only when DISPLAYVIA is set, ordered by
                                // ORDINAL so the segments follow the flown sequence.
                                tList.AddRange(CSDatabase.GetScalarList<int>(string.Format("SELECT AIRPORTID FROM ROUTEVIA WHERE XID={0} ORDER BY ORDINAL", tPknr)).Where(o=> o != 0));
                            }

                            tSegmentPk = Convert.ToInt32(tRoute["ARRIVALAIRPORT"]);
                            if (tSegmentPk != 0)
                                tList.Add(tSegmentPk);

                            // Consecutive airports form segments. A single known airport produces
                            // a waypoint-free, segment-free entry.
                            for (int y = 1; y < tList.Count; y++)
                            {
                                tCollection.EnsureSegmentForAirportIds(tList[y-1], tList[y]);
                            }
                        }

                    }
                }

                tTransaction.Commit();
            }
            return tCollection;
        }

        private SegmentWayPointCollection()
        {

        }

        #region Privates

        private Dictionary<UInt64, Segment> mSegmentDictionary = new Dictionary<UInt64, Segment>();
        private Segment[] mSegments = null;
        private Dictionary<Int32, WayPoint> mWayPointDictionary = new Dictionary<Int32, WayPoint>();
        private WayPoint[] mWayPoints = null;

        #endregion

        /// <summary>
        /// A collection of unique Segments
        /// </summary>
        public Segment[] Segments
        {
            get
            {
                // Computed once from the dictionaries; EnsureSegmentForAirportIds does not clear
                // this cache, so arrays read before later additions stay stale. Null entries cache
                // failed lookups and are excluded here.
                if (mSegments == null)
                {
                    mSegments = mSegmentDictionary.Values.Where(o => o != null).ToArray();
                }
                return mSegments;
            }
        }

        private Segment EnsureSegmentForAirportIds(int pFromId, int pToId)
        {
            Segment tReturnSegment = null;
            // Packs the direction-sensitive pair into one key with the from-id shifted 32 bits.
            // Example: from 3, to 5 gives 0x300000005. Each id keeps its own 32 bits, so
            // distinct pairs never share a key.
            UInt64 tDictionaryKey = (UInt64)(UInt32)pToId | ((UInt64)(UInt32)pFromId << 32);
            if (mSegmentDictionary.ContainsKey(tDictionaryKey))
            {
                tReturnSegment = mSegmentDictionary[tDictionaryKey];
            }
            else
            {
                WayPoint tFromPoint = EnsureWayPointForAirportId(pFromId);
                WayPoint tToPoint = EnsureWayPointForAirportId(pToId);
                if (tFromPoint != null && tToPoint != null)
                {
                    tReturnSegment = new Segment(tFromPoint, tToPoint);
                }
                mSegmentDictionary[tDictionaryKey] = tReturnSegment; // Save it even if it is null so we don't have to try to find it again
            }
            return tReturnSegment;
        }

        /// <summary>
        /// A collection of unique WayPoints
        /// </summary>
        public WayPoint[] WayPoints
        {
            get
            {
                if (mWayPoints == null)
                {
                    mWayPoints = mWayPointDictionary.Values.Where(o => o != null).ToArray();
                }
                return mWayPoints;
            }
        }


        /// <summary>
        /// One waypoint per airport id, so the same airport shared by many segments is the same
        /// instance. Its title is the long airport name with no subtitle.
        /// </summary>
        private WayPoint EnsureWayPointForAirportId(int pAirportId)
        {
            WayPoint tReturnWayPoint = null;
            if (mWayPointDictionary.ContainsKey(pAirportId))
            {
                tReturnWayPoint = mWayPointDictionary[pAirportId];
            }
            else
            {
                if (pAirportId != 0)
                {
                    Airport.ListEntry tEntry = Airport.ListEntry.GetById(pAirportId);
                    if (tEntry != null)
                    {
                        tReturnWayPoint = new WayPoint(tEntry.LATITUDE, tEntry.LONGITUDE, tEntry.DisplayNameLong, string.Empty);
                    }
                }
                mWayPointDictionary[pAirportId] = tReturnWayPoint; // Save it even if it is null so we don't have to try to find it again
            }
            return tReturnWayPoint;
        }

    }
}
