/*
 * Represents a route leg between two WayPoint objects. The two-point constructor derives the title
 * and subtitle by joining the points' own labels. The distance is computed lazily through
 * GreatCircle.DistanceInNM and cached until either endpoint is replaced. Equality and hashing
 * depend only on the two endpoints, which in turn compare by coordinates rounded to six decimals.
 */
using System;

namespace Dallatix.Core.Earth
{
    public class Segment : IEquatable<Segment>
    {
        private WayPoint mFromPoint;
        private WayPoint mToPoint;
        private string mTitle;
        private string mSubtitle;

        private double? mDistance;

        /// <summary>
        /// Joins the two titles with " - " only when both are non-blank, so "A" and "B" give "A -
        /// B", while "A" with a blank second title gives "A"; the subtitle is built the same way.
        /// Both titles are trimmed, so neither may be null once either is non-blank.
        /// </summary>
        public Segment(WayPoint pFromPoint, WayPoint pToPoint)
        {
            string lTitle = string.Empty;
            if (!string.IsNullOrWhiteSpace(pFromPoint.Title) || !string.IsNullOrWhiteSpace(pToPoint.Title))
            {
                lTitle = string.Format("{0}{1}{2}", pFromPoint.Title.Trim(), (string.IsNullOrWhiteSpace(pFromPoint.Title) || string.IsNullOrWhiteSpace(pToPoint.Title)) ? string.Empty : " - ", pToPoint.Title.Trim());
            }

            string lSubtitle = string.Empty;
            if (!string.IsNullOrWhiteSpace(pFromPoint.Subtitle) || !string.IsNullOrWhiteSpace(pToPoint.Subtitle))
            {
                lSubtitle = string.Format("{0}{1}{2}", pFromPoint.Subtitle.Trim(), (string.IsNullOrWhiteSpace(pFromPoint.Subtitle) || string.IsNullOrWhiteSpace(pToPoint.Subtitle)) ? string.Empty : " - ", pToPoint.Subtitle.Trim());
            }

            this.Initialize(pFromPoint, pToPoint, lTitle, lSubtitle);
        }

        public Segment(WayPoint pFromPoint, WayPoint pToPoint, string pTitle, string pSubtitle)
        {
            this.Initialize(pFromPoint, pToPoint, pTitle, pSubtitle);
        }

        private void Initialize(WayPoint pFromPoint, WayPoint pToPoint, string pTitle, string pSubtitle)
        {
            this.mFromPoint = pFromPoint;
            this.mToPoint = pToPoint;
            this.mTitle = pTitle;
            this.mSubtitle = pSubtitle;
            // A null distance means it has not been computed yet.
            this.mDistance = null;
        }

        public WayPoint FromPoint
        {
            get { return this.mFromPoint; }
            set
            {
                this.mFromPoint = value;
                this.mDistance = null; // invalidate, recalculate next time needed
            }
        }

        public WayPoint ToPoint
        {
            get { return this.mToPoint; }
            set
            {
                this.mToPoint = value;
                this.mDistance = null; // invalidate, recalculate next time needed
            }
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
        /// Computed on first read and then cached. Only assigning FromPoint or ToPoint clears the
        /// cache, so changing a point's Latitude or Longitude in place leaves the old value.
        /// </summary>
        public double Distance
        {
            get
            {
                if (!this.mDistance.HasValue)
                {
                    if (this.mFromPoint.HasValidCoordinates && this.mToPoint.HasValidCoordinates)
                    {
                        this.mDistance = GreatCircle.DistanceInNM(this.mFromPoint.Latitude, this.mFromPoint.Longitude, this.mToPoint.Latitude, this.mToPoint.Longitude);
                    }
                    else
                    {
                        // When either end sits at (0, 0), which counts as having no coordinates,
                        // the distance is 0 and is cached like any other result.
                        this.mDistance = 0.0;
                    }
                }
                return this.mDistance.Value;
            }
        }

        public bool HasValidCoordinates
        {
            get
            {
                return this.mFromPoint.HasValidCoordinates && this.mToPoint.HasValidCoordinates;
            }
        }

        #region IEquatable<Segment> Members

        /// <summary>
        /// A null argument gives false through object's reference comparison. Otherwise two
        /// segments are equal when both endpoints are equal by WayPoint.Equals, so titles are
        /// ignored and direction matters: A to B differs from B to A.
        /// </summary>
        public bool Equals(Segment other)
        {
            if (other == null) { return base.Equals(other); }
            return object.Equals(this.mFromPoint, other.mFromPoint) && object.Equals(this.mToPoint, other.mToPoint);
        }

        public override bool Equals(object other)
        {
            if (other == null) { return base.Equals(other); }
            if (!(other is Segment)) { return false; }
            return this.Equals(other as Segment);
        }

        #endregion

        /// <summary>
        /// Builds "h1_h2" from the endpoints' hash codes, using "null" for a missing endpoint, and
        /// hashes that string, so equal segments get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return string.Format("{0}_{1}",
                this.mFromPoint != null ? this.mFromPoint.GetHashCode().ToString() : "null",
                this.mToPoint != null ? this.mToPoint.GetHashCode().ToString() : "null").GetHashCode();
        }
    }
}
