/*
 * Pairs two waypoints as a directed segment with a display title and subtitle, and gives its
 * great-circle length in nautical miles. The two-point constructor joins the endpoints' titles and
 * subtitles, while the four-argument one takes them as given; both go through Initialize. The
 * distance is computed on first read and cached, and the FromPoint and ToPoint setters clear that
 * cache so it is recomputed. Equality and hashing depend only on the endpoints in order, not on
 * the texts.
 */
using System;

namespace Dallatix.Core.Earth
{
    /// <summary>
    /// An imaginary line between two geographic points on the earth
    /// </summary>
    public class Segment : IEquatable<Segment>
    {
        public Segment(WayPoint pFromPoint, WayPoint pToPoint)
        {
            string tTitle = string.Empty;
            if (!string.IsNullOrWhiteSpace(pFromPoint.Title) || !string.IsNullOrWhiteSpace(pToPoint.Title))
            {
                // Joins with " - " only when both sides have text. "Alpha" and "Bravo" give "Alpha
                // - Bravo", while "Alpha" and an empty title give just "Alpha".
                tTitle = string.Format("{0}{1}{2}", pFromPoint.Title.Trim(), !string.IsNullOrWhiteSpace(pFromPoint.Title) && !string.IsNullOrWhiteSpace(pToPoint.Title) ? " - " : string.Empty, pToPoint.Title.Trim());
            }
            string tSubtitle = string.Empty;
            if (!string.IsNullOrWhiteSpace(pFromPoint.Subtitle) || !string.IsNullOrWhiteSpace(pToPoint.Subtitle))
            {
                tSubtitle = string.Format("{0}{1}{2}", pFromPoint.Subtitle.Trim(), !string.IsNullOrWhiteSpace(pFromPoint.Subtitle) && !string.IsNullOrWhiteSpace(pToPoint.Subtitle) ? " - " : string.Empty, pToPoint.Subtitle.Trim());
            }
            Initialize(pFromPoint, pToPoint, tTitle, tSubtitle);
        }

        public Segment(WayPoint pFromPoint, WayPoint pToPoint, string pTitle, string pSubtitle)
        {
            Initialize(pFromPoint, pToPoint, pTitle, pSubtitle);
        }

        private void Initialize(WayPoint pFromPoint, WayPoint pToPoint, string pTitle, string pSubtitle)
        {
            mFromPoint = pFromPoint;
            mToPoint = pToPoint;
            mTitle = pTitle;
            mSubtitle = pSubtitle;
            mDistance = null;
        }

        #region Privates

        private WayPoint mFromPoint;
        private WayPoint mToPoint;
        private string mTitle;
        private string mSubtitle;
        private double? mDistance;

        #endregion

        public WayPoint FromPoint
        {
            get { return mFromPoint; }
            set
            {
                mFromPoint = value;
                mDistance = null;
            }
        }

        public WayPoint ToPoint
        {
            get { return mToPoint; }
            set
            {
                mToPoint = value;
                mDistance = null;
            }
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
        /// Returns the distance between the two waypoints in nautical miles. Returns 0 in case one or both waypoints do not have valid coordinates.
        /// </summary>
        public double Distance
        {
            get
            {
                // A zero result for missing coordinates is cached as well. Editing a point's
                // coordinates in place, rather than replacing it through FromPoint or ToPoint,
                // leaves the old value.
                if (!mDistance.HasValue)
                {
                    if (mFromPoint.HasValidCoordinates && mToPoint.HasValidCoordinates)
                    {
                        mDistance = GreatCircle.DistanceInNM(mFromPoint.Latitude, mFromPoint.Longitude, mToPoint.Latitude, mToPoint.Longitude);
                    }
                    else
                    {
                        mDistance = 0;
                    }
                }
                return mDistance.Value;
            }
        }

        /// <summary>
        /// Returns true if both waypoints have valid coordinates
        /// </summary>
        public bool HasValidCoordinates => mFromPoint.HasValidCoordinates && mToPoint.HasValidCoordinates;

        #region IEquatable Members

        public bool Equals(Segment other)
        {
            if (other == null)
            {
                // A null argument falls through to reference comparison and so gives false.
                return base.Equals(other);
            }
            else
            {
                // Direction matters, so A→B and B→A are different segments. WayPoint equality
                // compares coordinates to six decimals.
                return Object.Equals(mFromPoint, other.mFromPoint) && Object.Equals(mToPoint, other.mToPoint);
            }
        }

        public override bool Equals(object other)
        {
            if (other == null) return base.Equals(other);
            if (other is Segment) return this.Equals(other as Segment);
            return false;
        }

        public override int GetHashCode()
        {
            // Builds the hash from both endpoint hashes in order, so segments that are equal by
            // the rule above share a hash.
            return string.Format("{0}_{1}", mFromPoint == null ? "null" : mFromPoint.GetHashCode().ToString(), mToPoint == null ? "null" : mToPoint.GetHashCode().ToString()).GetHashCode();
        }

        #endregion

    }
}
