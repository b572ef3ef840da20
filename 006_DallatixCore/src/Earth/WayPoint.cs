/*
 * Holds a latitude/longitude pair with an optional title and subtitle, which Segment uses to build
 * its labels. Points compare and hash by their coordinates formatted to six decimals, and a point
 * exactly at (0, 0) counts as lacking coordinates.
 */
using System;

namespace Dallatix.Core.Earth
{
    public class WayPoint : IEquatable<WayPoint>
    {
        private double mLatitude;
        private double mLongitude;
        private string mTitle;
        private string mSubtitle;

        public WayPoint(double pLatitude, double pLongitude) : this(pLatitude, pLongitude, string.Empty, string.Empty) { }
        public WayPoint(double pLatitude, double pLongitude, string pTitle, string pSubtitle)
        {
            this.mLatitude = pLatitude;
            this.mLongitude = pLongitude;
            this.mTitle = pTitle;
            this.mSubtitle = pSubtitle;
        }

        public double Latitude
        {
            get { return this.mLatitude; }
            set { this.mLatitude = value; }
        }

        public double Longitude
        {
            get { return this.mLongitude; }
            set { this.mLongitude = value; }
        }

        public string Title
        {
            get { return this.mTitle; }
            set { this.mTitle = value; }
        }

        public string Subtitle
        {
            get { return this.mSubtitle; }
            set { this.mSubtitle = value; }
        }

        /// <summary>
        /// Only the exact point (0, 0) is invalid; (0, 5), for example, is valid.
        /// </summary>
        public bool HasValidCoordinates
        {
            get
            {
                return this.mLatitude != 0.0 || this.mLongitude != 0.0;
            }
        }

        #region IEquatable<WayPoint> Members

        public bool Equals(WayPoint other)
        {
            if (other == null) { return base.Equals(other); }
            // Coordinates that round to the same six decimals are equal, so 51.5000001 and
            // 51.5000004 both give 51.500000 and match; titles are ignored.
            return string.Format("{0:F6}_{1:F6}", this.mLatitude, this.mLongitude) == string.Format("{0:F6}_{1:F6}", other.mLatitude, other.mLongitude);
        }

        public override bool Equals(object other)
        {
            if (other == null) { return base.Equals(other); }
            if (!(other is WayPoint)) { return false; }
            return this.Equals(other as WayPoint);
        }

        #endregion

        /// <summary>
        /// Hashes the same formatted string that Equals compares, so equal points hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return string.Format("{0:F6}_{1:F6}", this.mLatitude, this.mLongitude).GetHashCode();
        }
    }
}
