using System;
using System.Globalization;


namespace Dallatix.Core.Earth
{
    /// <summary>
    /// Great-circle helpers on a spherical Earth. Metre results use the WGS-84 equatorial radius.
    /// </summary>
    public static class GreatCircle
    {
        public const double EarthRadius = 6378137;
       
        /// <summary>
        /// Calcula a distancia ortodrômica entre dois pontos usando graus
        /// </summary>
        /// <param name="LatFromD">Latitude de Origem em Graus</param>
        /// <param name="LonFromD">Longitude de Origem em Graus</param>
        /// <param name="LatToD">Latitude de Destino em Graus</param>
        /// <param name="LonToD">Longitude de Destino em Graus</param>
        public static double DistanceInNM(double LatFromD, double LonFromD, double LatToD, double LonToD)
        {
            return RadiansToNM(DistanceInRadians(DegreesToRadians(LatFromD), DegreesToRadians(LonFromD), 
                DegreesToRadians(LatToD), DegreesToRadians(LonToD)));
        }
       
        /// <summary>
        /// Calcula a distancia ortodrômica entre dois pontos usando radianos
        /// </summary>
        /// <param name="LatFromR">Latitude de Origem em Radianos</param>
        /// <param name="LonFromR">Longitude de Origem em Radianos</param>
        /// <param name="LatToR">Latitude de Destino em Radianos</param>
        /// <param name="LonToR">Longitude de Destino em Radianos</param>
        public static double DistanceInRadians(double LatFromR, double LonFromR, double LatToR, double LonToR)
        {
            // Haversine distance as a central angle in radians.
            return 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin((LatFromR - LatToR) / 2), 2) + Math.Cos(LatFromR) *
                Math.Cos(LatToR) * Math.Pow(Math.Sin((LonFromR - LonToR) / 2), 2)));

        }

        /// <summary>
        /// Converte Radianos para Graus
        /// </summary>
        /// <param name="r">Radianos</param>
        public static double RadiansToDegrees(double r)
        {
                return r * 57.29577951308232;
        }
       
        /// <summary>
        /// Converte Graus para Radiano
        /// </summary>
        /// <param name="d">Graus</param>
        public static double DegreesToRadians(double d)
        {
                return d * 0.017453292519943295;
        }

        /// <summary>
        /// Converte Radianos para Milhas Náuticas
        /// </summary>
        /// <param name="r">Radianos</param>
        public static double RadiansToNM(double r)
        {

                // One arc-minute is taken as one nautical mile, so radians × 180 × 60 / π gives
                // nautical miles.
                return r * 180 * 60 / Math.PI;
        }

        /// <summary>
        /// Get the distance between two points
        /// </summary>
        public static double GetDistanceBetweenTwoPoints(WayPoint p1, WayPoint p2)
        {
            double latInRadians = DegreesToRadians(p2.Latitude - p1.Latitude);
            double longInRadians = DegreesToRadians(p2.Longitude - p1.Longitude);
            double p1LatInRadians = DegreesToRadians(p1.Latitude);
            double p2LatInRadians = DegreesToRadians(p2.Latitude);

            double a = Math.Sin(latInRadians / 2) * Math.Sin(latInRadians / 2) + Math.Sin(longInRadians / 2) * Math.Sin(longInRadians / 2) * Math.Cos(p1LatInRadians) * Math.Cos(p2LatInRadians);

            // Central angle through atan2, which stays accurate for short distances.
            double c = 2.0 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1.0 - a));
            return EarthRadius * c;
        }

        /// <summary>
        /// Destination point from range in metres and bearing in degrees clockwise from north.
        /// Longitude is normalised to [−π, π) before conversion; for a negative sum, C# % keeps the
        /// sign.
        /// </summary>
        public static WayPoint CalculateDerivedPosition(WayPoint source, double range, double bearing)
        {
            double brng = DegreesToRadians(bearing);
            double latitude = DegreesToRadians(source.Latitude);
            double longitude = DegreesToRadians(source.Longitude);
            double theta = range / EarthRadius;

            double lat2 = Math.Asin(Math.Sin(latitude) * Math.Cos(theta) + Math.Cos(latitude) * Math.Sin(theta) * Math.Cos(brng));
            double lon2 = Math.Atan2(Math.Sin(brng) * Math.Sin(theta) * Math.Cos(latitude), Math.Cos(theta) - Math.Sin(latitude) * Math.Sin(lat2));
            double lon3 = (longitude + lon2 + Math.PI) % (2.0 * Math.PI) - Math.PI;

            return new WayPoint(RadiansToDegrees(lat2), RadiansToDegrees(lon3));
        }

        /// <summary>
        /// Builds a bounding box from the points due north, east, south and west of the centre. It
        /// does not handle boxes that cross the antimeridian or reach a pole.
        /// </summary>
        public static string GetNearestPointsWhereQuery(WayPoint center, double radiusInMeters)
        {
            const double scaleUpMapSearch = 1;
            WayPoint  rightTop;
            WayPoint  leftBottom;
            
            rightTop = CalculateDerivedPosition(center, scaleUpMapSearch * radiusInMeters, 0);
            var rTop = CalculateDerivedPosition(center, scaleUpMapSearch * radiusInMeters, 90);
            leftBottom = CalculateDerivedPosition(center, scaleUpMapSearch * radiusInMeters, 180);
            var lBottom = CalculateDerivedPosition(center, scaleUpMapSearch * radiusInMeters, 270);
            
            Console.Write(string.Format("leftBottom: {0} , {1} rightTop: {2} , {3}", 
                leftBottom.Latitude, lBottom.Longitude, rightTop.Latitude, rTop.Longitude));

            return @" WHERE latitude > " + leftBottom.Latitude.ToString(CultureInfo.InvariantCulture) +
            " AND latitude < " + rightTop.Latitude.ToString(CultureInfo.InvariantCulture) + 
            " AND longitude < " + rTop.Longitude.ToString(CultureInfo.InvariantCulture) +
            " AND longitude > " + lBottom.Longitude.ToString(CultureInfo.InvariantCulture);
        }
    }
}
