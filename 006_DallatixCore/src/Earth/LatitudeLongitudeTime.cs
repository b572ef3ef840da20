/*
 * A mutable point holding latitude and longitude in degrees plus a time, defaulting to 0, 0 and
 * DateTime.MinValue. Route produces lists of these, and DayNightCalculations reads consecutive
 * pairs as segment ends.
 */
using System;

namespace Dallatix.Core.Earth
{
	public class LatitudeLongitudeTime
	{
		private double mLatitude;
		private double mLongitude;
		private DateTime mTime;

		public LatitudeLongitudeTime()
		{
			mLatitude = 0.0;
			mLongitude = 0.0;
			mTime = DateTime.MinValue;
		}

		public LatitudeLongitudeTime(double pLatitude, double pLongitude, DateTime pTime)
		{
			mLatitude = pLatitude;
			mLongitude = pLongitude;
			mTime = pTime;
		}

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
	}
}
