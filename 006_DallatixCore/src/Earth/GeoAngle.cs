/*
 * Splits a decimal angle into sign, degrees, minutes, seconds and milliseconds, and prints it
 * either with a leading minus or with a hemisphere letter.
 */
using System;

namespace Dallatix.Core.Earth
{
    public class GeoAngle
    {
        public bool IsNegative { get; set; }
        public int Degrees { get; set; }
        public int Minutes { get; set; }
        public int Seconds { get; set; }
        public int Milliseconds { get; set; }

        /// <summary>
        /// First folds the angle into -180..180 (190 becomes -170), then splits its absolute value.
        /// Example: -73.5 gives IsNegative true, Degrees 73, total seconds s = 1800, Minutes 30,
        /// Seconds 0 and Milliseconds 0; the millisecond part is truncated, not rounded.
        /// </summary>
        public static GeoAngle FromDouble(double angleInDegrees)
        {
            while (angleInDegrees < -180) angleInDegrees += 360;
            while (angleInDegrees > 180) angleInDegrees -= 360;

            GeoAngle result = new GeoAngle();
            result.IsNegative = angleInDegrees < 0;
            angleInDegrees = Math.Abs(angleInDegrees);
            result.Degrees = (int)Math.Floor(angleInDegrees);
            double decimals = angleInDegrees - result.Degrees;
            int s = (int)Math.Floor(decimals * 3600);
            result.Seconds = s % 60;
            result.Minutes = (int)Math.Floor(s / 60.0);
            decimals = decimals * 3600 - s;
            result.Milliseconds = (int)(1000 * decimals);
            return result;
        }

        public override string ToString()
        {
            string sign = IsNegative ? "-" : "";
            // Drops the milliseconds, so -73.5 prints as -73°30'00".
            return string.Format("{0}{1}°{2:00}'{3:00}\"", sign, Degrees, Minutes, Seconds);
        }
        

        public string ToString(string format)
        {
            switch (format)
            {
                case "NS": return string.Format("{0}°{1:00}'{2:00}.{3:000}\"{4}", Degrees, Minutes, Seconds, Milliseconds, IsNegative ? 'S' : 'N');
                case "WE": return string.Format("{0}°{1:00}'{2:00}.{3:000}\"{4}", Degrees, Minutes, Seconds, Milliseconds, IsNegative ? 'W' : 'E');
            }
            // Any format other than "NS" or "WE" ends here; those two replace the sign with S/N or
            // W/E and include milliseconds.
            throw new FormatException("Unsupported format: " + format);
            
        }
    }
}
