/*
 * Represents a geographic point with a display title and subtitle, where exactly 0/0 stands for
 * missing coordinates. Equality and hashing both use the coordinates formatted to six decimals.
 * Titles are therefore ignored, and values that agree to six decimals match.
 */
using System;

namespace Dallatix.Core.Earth
{
    /// <summary>
    /// A point on the earth, defined by latitude and longitude
    /// </summary>
    public class WayPoint : IEquatable<WayPoint>
    {

        public WayPoint(double pLatitude, double pLongitude)
            : this(pLatitude, pLongitude, string.Empty, string.Empty)
        {
        }

        public WayPoint(double pLatitude, double pLongitude, string pTitle, string pSubtitle)
        {
            mLatitude = pLatitude;
            mLongitude = pLongitude;
            mTitle = pTitle;
            mSubtitle = pSubtitle;
        }

        #region Privates

        private double mLatitude;
        private double mLongitude;
        private string mTitle;
        private string mSubtitle;

        #endregion

        public double Latitude
        {
            get { return mLatitude; }
            set { mLatitude = value; }
        }

        public double Longitude
        {
            get { return mLongitude; }
            set { mLongitude = value; }
        }

        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }

        public string Subtitle
        {
            get { return mSubtitle; }
            set { mSubtitle = value; }
        }

        /// <summary>
        /// Returns true if the waypoint has valid coordinates, i.e. coordinates that are not 0/0
        /// </summary>
        public bool HasValidCoordinates
        {
            get
            {
                // Only the exact pair 0/0 is invalid. A point on the equator or on the prime
                // meridian alone still counts as valid.
                return !(mLatitude == 0 && mLongitude == 0);
            }
        }

        #region IEquatable Members

        public bool Equals(WayPoint other)
        {
            if (other == null)
            {
                // A null argument gives false through reference comparison.
                return base.Equals(other);
            }
            else
            {
                // For example, 10.0000001 and 10.0000004 both format as 10.000000 and compare
                // equal.
                return string.Format("{0:F6}_{1:F6}", mLatitude, mLongitude) == string.Format("{0:F6}_{1:F6}", other.mLatitude, other.mLongitude);
            }
        }

        public override bool Equals(object other)
        {
            if (other == null) return base.Equals(other);
            if (other is WayPoint) return this.Equals(other as WayPoint);
            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same string as Equals, so equal points share a hash. Changing Latitude or
            // Longitude changes the hash, so a point should not be moved while it is held in a
            // hashed collection.
            return string.Format("{0:F6}_{1:F6}", mLatitude, mLongitude).GetHashCode();
        }

        #endregion

    }
}
