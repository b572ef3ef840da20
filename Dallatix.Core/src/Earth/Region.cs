/*
 * Describes a rectangular latitude/longitude box. It is built either as the tightest box around a
 * set of waypoints or from two given corners in any order. Both constructors feed Initialize,
 * which clamps each value to ±90 and ±180, sorts each pair into minimum and maximum, and derives
 * the spans and the midpoint. Union widens one box to cover another by passing the outer bounds
 * back through the same path, leaving both inputs unchanged.
 */
using System;
using System.Collections.Generic;

namespace Dallatix.Core.Earth
{
    public class Region
    {
        public Region(IEnumerable<WayPoint> pWayPoints)
        {
            // The bounds start inverted so that the first waypoint replaces all four, and a single
            // waypoint gives a zero-size box at that point. With a null or empty sequence they
            // stay inverted, and Initialize's Min/Max sorting turns them into the whole globe:
            // latitude -90 to 90, longitude -180 to 180.
            double tLatLoIn = 90;
            double tLatHiIn = -90;
            double tLngLoIn = 180;
            double tLngHiIn = -180;
            if (pWayPoints != null)
            {
                foreach (WayPoint tWayPoint in pWayPoints)
                {
                    if (tWayPoint.Latitude < tLatLoIn)
                    {
                        tLatLoIn = tWayPoint.Latitude;
                    }
                    if (tWayPoint.Latitude > tLatHiIn)
                    {
                        tLatHiIn = tWayPoint.Latitude;
                    }
                    if (tWayPoint.Longitude < tLngLoIn)
                    {
                        tLngLoIn = tWayPoint.Longitude;
                    }
                    if (tWayPoint.Longitude > tLngHiIn)
                    {
                        tLngHiIn = tWayPoint.Longitude;
                    }
                }
            }
            Initialize(tLatLoIn, tLatHiIn, tLngLoIn, tLngHiIn);
        }

        public Region(double pLatitude1, double pLatitude2, double pLongitude1, double pLongitude2)
        {
            Initialize(pLatitude1, pLatitude2, pLongitude1, pLongitude2);
        }

        /// <summary>
        /// Arguments may come in either order because they are clamped first and then sorted. For
        /// example, (20, 10, 15, -5) gives latitude 10 to 20 and longitude -5 to 15.
        /// </summary>
        private void Initialize(double pLatitude1, double pLatitude2, double pLongitude1, double pLongitude2)
        {
            pLatitude1 = VerifyLatitude(pLatitude1);
            pLatitude2 = VerifyLatitude(pLatitude2);
            pLongitude1 = VerifyLongitude(pLongitude1);
            pLongitude2 = VerifyLongitude(pLongitude2);
            mMinLatitude = Math.Min(pLatitude1, pLatitude2);
            mMaxLatitude = Math.Max(pLatitude1, pLatitude2);
            mMinLongitude = Math.Min(pLongitude1, pLongitude2);
            mMaxLongitude = Math.Max(pLongitude1, pLongitude2);
            mLatitudeDelta = mMaxLatitude - mMinLatitude;
            mLongitudeDelta = mMaxLongitude - mMinLongitude;
            // The center is the midpoint of each span; for the box above it is (10 + 10/2, -5 +
            // 20/2) = (15, 5).
            mCenter = new WayPoint(mMinLatitude + ((mLatitudeDelta) / 2.0), mMinLongitude + ((mLongitudeDelta) / 2.0));
        }

        public Region Union(Region pOther)
        {
            // A null argument returns this same instance instead of a new region.
            Region tReturnRegion = this;
            if (pOther != null)
            {
                double tLo1 = Math.Min(mMinLatitude, pOther.mMinLatitude);
                double tHi1 = Math.Max(mMaxLatitude, pOther.mMaxLatitude);
                double tLo2 = Math.Min(mMinLongitude, pOther.mMinLongitude);
                double tHi2 = Math.Max(mMaxLongitude, pOther.mMaxLongitude);
                // The merged bounds are already in range and ordered, so the clamping and sorting
                // in Initialize change nothing here.
                tReturnRegion = new Region(tLo1, tHi1, tLo2, tHi2);
            }
            return tReturnRegion;
        }

        private double mMinLatitude;
        private double mMaxLatitude;
        private double mMinLongitude;
        private double mMaxLongitude;
        private double mLatitudeDelta;
        private double mLongitudeDelta;
        private WayPoint mCenter;

        public double LatitudeDelta { get { return mLatitudeDelta; } }
        public double LongitudeDelta { get { return mLongitudeDelta; } }
        public WayPoint Center { get { return mCenter; } }
        public double MinLatitude { get { return mMinLatitude; } }
        public double MaxLatitude { get { return mMaxLatitude; } }
        public double MinLongitude { get { return mMinLongitude; } }
        public double MaxLongitude { get { return mMaxLongitude; } }

        /// <summary>
        /// Clamps rather than rejects, so 95 becomes 90 and -100 becomes -90.
        /// </summary>
        private double VerifyLatitude(double pLatitude)
        {
            double tReturn = pLatitude;
            if (tReturn < -90)
            {
                tReturn = -90;
            }
            else if (tReturn > 90)
            {
                tReturn = 90;
            }
            return tReturn;
        }

        private double VerifyLongitude(double pLongitude)
        {
            double tReturn = pLongitude;
            if (tReturn < -180)
            {
                tReturn = -180;
            }
            else if (tReturn > 180)
            {
                tReturn = 180;
            }
            return tReturn;
        }

        private double VerifyLatitudeDelta(double pLatitudeDelta)
        {
            double tReturn = Math.Abs(pLatitudeDelta);
            if (tReturn > 180)
            {
                tReturn = 180;
            }
            return tReturn;
        }

        private double VerifyLongitudeDelta(double pLongitudeDelta)
        {
            double tReturn = Math.Abs(pLongitudeDelta);
            if (tReturn > 360)
            {
                tReturn = 360;
            }
            return tReturn;
        }

    }
}
