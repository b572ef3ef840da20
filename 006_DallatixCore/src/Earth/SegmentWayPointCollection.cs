/*
 * Collects the distinct legs flown by the flights a filter selects, turning each flight's
 * departure, optional via stops and arrival airports into consecutive from/to pairs.
 * GetDistinctForFlightFilter reads the flight IDs and route airports inside a read-committed
 * transaction and passes each adjacent pair to EnsureSegmentForAirportIds. That method caches
 * segments by ordered airport pair and gets its end points from EnsureWayPointForAirportId, which
 * caches way points by airport ID. Both caches also store null for airports that can't be
 * resolved, so failed lookups are not repeated. The Segments and WayPoints arrays drop those nulls
 * and are built once, on first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Vici.CoolStorage;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.Earth
{
    /// <summary>
    /// Transient structure used by <see cref="Trip"/> to collect-up's unique, distinct
    /// see <seealso cref="Segment"/> instances.  This class supports avoiding the building
    /// of multiples of segments (well, actually "Lines") as well as segments (actually
    /// "Lines") whose endpoints are flipped as well as Waypoints that are co-incident and
    /// presumed to "the same"
    /// </summary>
    public class SegmentWayPointCollection
    {
        #region	Private Members - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
        /// <summary>
        /// Keyed by the ordered airport pair, from ID in the high 32 bits and to ID in the low 32,
        /// so (A,B) and (B,A) are separate entries; a null value marks a pair whose end points
        /// could not both be resolved.
        /// </summary>
        private Dictionary<ulong, Segment> mSegmentDictionary;
        private Segment[] mSegments;

        /// <summary>
        /// Keyed by airport ID; a null value marks an ID of zero or one that
        /// Airport.ListEntry.GetById did not find.
        /// </summary>
        private Dictionary<int, WayPoint> mWayPointDictionary;
        private WayPoint[] mWayPoints;

        #endregion	Private Members - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 

        #region	Constructions - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

        /// <summary>
        /// Private, so instances are built only by GetDistinctForFlightFilter, which makes every
        /// Ensure call before the collection is returned.
        /// </summary>
        private SegmentWayPointCollection()
        {
            mSegmentDictionary = new Dictionary<ulong, Segment>();
            mWayPointDictionary = new Dictionary<int, WayPoint>();
        }
        #endregion	Constructions - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

        public static SegmentWayPointCollection GetDistinctForFlightFilter( CSFilter pFilter )
        {
            SegmentWayPointCollection	lDistinct = new SegmentWayPointCollection();
            using ( CSTransaction lTransaction = new CSTransaction( System.Data.IsolationLevel.ReadCommitted ) )
            {
                object[]	lFlightIds = Flight.GetScalarList( "ID", pFilter.Expression, pFilter.Parameters );
                foreach ( object lFlightIdValue in lFlightIds )
                {
                    // A null ID becomes 0 and the flight is skipped.
                    int	lFlightId = lFlightIdValue == null ? 0 : Convert.ToInt32( lFlightIdValue );
                    if ( lFlightId != 0 )
                    {
                        var lRecord = CSDatabase.RunSingleQuery( string.Format( "SELECT DEPARTUREAIRPORT, ARRIVALAIRPORT FROM LOG WHERE XID={0}", lFlightId ) );
                        // A null record means no LOG row for this flight, so it adds nothing.
                        if (lRecord!=null)
                        {
                            var	lAirportIds = new List<int>();
                            int	lDepartureAirportId	= Convert.ToInt32( lRecord["DEPARTUREAIRPORT"] );
                            if (lDepartureAirportId!=0)
                            {
                                lAirportIds.Add(lDepartureAirportId);
                            }

                            // Via airports go between departure and arrival in ORDINAL order, with
                            // zero IDs dropped.
                            if (Setting.DISPLAYVIA)
                            {
                                lAirportIds.AddRange( CSDatabase.GetScalarList<int>( string.Format( "SELECT AIRPORTID FROM ROUTEVIA WHERE XID={0} ORDER BY ORDINAL", lFlightId ) ).Where( o => o != 0 ) );
                            }

                            int	lArrivalAirportId	= Convert.ToInt32( lRecord["ARRIVALAIRPORT"] );
                            if (lArrivalAirportId!=0)
                            {
                                lAirportIds.Add(lArrivalAirportId);
                            }

                            // Each adjacent pair becomes one segment: departure 5, via 9, arrival
                            // 7 gives [5, 9, 7] and segments (5,9) and (9,7). A list with fewer
                            // than two airports adds none.
                            for ( int lCounter = 1; lCounter < lAirportIds.Count; lCounter++ )
                            {
                                lDistinct.EnsureSegmentForAirportIds( lAirportIds[ lCounter -1 ], lAirportIds[ lCounter ] );
                            }
                        }
                    }
                }

                lTransaction.Commit();
            }

            return lDistinct;
        }

        #region	Public - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

        public Segment[] Segments
        {
            get { return	mSegments ?? ( mSegments = mSegmentDictionary.Values.Where( o => o != null ).ToArray() ); }
        }

        private Segment EnsureSegmentForAirportIds( int pFromId, int pToId )
        {
            // Casting to uint first keeps a negative ID from sign-extending into the high half;
            // from 3 and to 8 give key 0x0000000300000008.
            ulong	lKey = (ulong) (uint) pToId | ( (ulong) (uint) pFromId << 32 );

            Segment	lSegment;
            if (mSegmentDictionary.ContainsKey(lKey))
            {
                lSegment	= mSegmentDictionary[ lKey ];
            } 
            else
            {
                var lFromWayPoint	= EnsureWayPointForAirportId( pFromId );
                var lToWayPoint		= EnsureWayPointForAirportId( pToId );

                if (lFromWayPoint!=null && lToWayPoint!=null)
                {
                    lSegment	= new Segment( lFromWayPoint, lToWayPoint );
                }
                else
                {
                    lSegment	= null;
                }

                // The result is stored even when null, so a pair with an unknown airport is not
                // retried.
                mSegmentDictionary[ lKey ] = lSegment;
            }

            return	lSegment;
        }

        public WayPoint[] WayPoints
        {
            get { return mWayPoints ?? ( mWayPoints = mWayPointDictionary.Values.Where( o => o != null ).ToArray() ); }
        }

        private WayPoint EnsureWayPointForAirportId( int pAirportId )
        {
            WayPoint	lWayPoint;

            if (mWayPointDictionary.ContainsKey(pAirportId))
            {
                lWayPoint	= mWayPointDictionary[ pAirportId ];
            }
            else
            {
                // ID zero is never looked up and is cached as null.
                if (pAirportId!=0)
                {
                    var lAirport = Airport.ListEntry.GetById( pAirportId );
                    if (lAirport!=null)
                    {
                        lWayPoint	= new WayPoint( lAirport.LATITUDE, lAirport.LONGITUDE, lAirport.DisplayNameLong, string.Empty );
                    }
                    else
                    {
                        lWayPoint	= null;
                    }
                }
                else
                {
                    lWayPoint	= null;
                }

                mWayPointDictionary[ pAirportId ] = lWayPoint;
            }

            return	lWayPoint;
        }

        #endregion	Public - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 

    }
}
