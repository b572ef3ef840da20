using System;

namespace Dallatix.Core.Earth
{
	/// <summary>
	/// Spherical-earth helpers. Angles in radians are used as arcs of a unit sphere.
	/// </summary>
	public static class GreatCircle
	{	
		/// <summary>
		/// Distance from LatFromD/LonFromD to LatToD/LonToD in nautical miles
		/// </summary>
		public static double DistanceInNM(double LatFromD, double LonFromD, double LatToD, double LonToD)
		{
			return RadiansToNM(DistanceInRadians(DegreesToRadians(LatFromD), DegreesToRadians(LonFromD), DegreesToRadians(LatToD), DegreesToRadians(LonToD)));
		}
		/// <summary>
		/// Distance from LatFromR/LonFromR to LatToR/LonToR on a Great Circle in radians
		/// </summary>
		public static double DistanceInRadians(double LatFromR, double LonFromR, double LatToR, double LonToR)
		{
			// Haversine formula; it stays accurate for short distances, where the law-of-cosines
			// form loses precision.
			return 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin((LatFromR - LatToR) / 2),2) + Math.Cos(LatFromR) * Math.Cos(LatToR) * Math.Pow(Math.Sin((LonFromR - LonToR) / 2),2)));
		}
		/// <summary>
		/// Convert a number of radians to decimal degrees
		/// </summary>
		/// <param name="r">Value in radians to convert</param>
		/// <returns>Value in degrees</returns>
		public static double RadiansToDegrees(double r)
		{
			return r * (180 / Math.PI);
		}
		/// <summary>
		/// Convert an value in decimal degrees to radians
		/// </summary>
		/// <param name="d">Value in decimal degrees</param>
		/// <returns>Value in radians</returns>
		public static double DegreesToRadians(double d)
		{
			return d * (Math.PI / 180);
		}
		/// <summary>
		/// Convert a number of radians to nautical miles
		/// </summary>
		/// <param name="r">Value in radians to convert</param>
		/// <returns>Value in nautical miles</returns>
		public static double RadiansToNM(double r)
		{

			// One arc minute is one nautical mile, so 1 radian is about 3437.75 NM.
			return r * 180 * 60 / Math.PI;

		}
	}
}
