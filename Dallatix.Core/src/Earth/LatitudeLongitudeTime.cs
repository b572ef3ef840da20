/*
 * A mutable route point that pairs a position in decimal degrees with a time. The
 * DayNightCalculations route methods treat consecutive points as legs and use Time directly as
 * each leg's start and end.
 */
using System;

namespace Dallatix.Core.Earth
{
    public class LatitudeLongitudeTime
    {
        private double mLatitude;
        private double mLongitude;
        private DateTime mTime;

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

        public DateTime Time
        {
            get { return mTime; }
            set { mTime = value; }
        }

        /* Methods - Constructors*/
        public LatitudeLongitudeTime()
        {
            // The parameterless constructor places the point at 0, 0 with DateTime.MinValue as its
            // time.
            mLatitude = 0;
            mLongitude = 0;
            mTime = DateTime.MinValue;
        }

        public LatitudeLongitudeTime(
            double pLatitude,
            double pLongitude,
            DateTime pTime)
        {
            mLatitude = pLatitude;
            mLongitude = pLongitude;
            mTime = pTime;
        }

    }
}
