using System;
using System.Linq;

namespace Dallatix.Core.Earth
{
    /// <summary>
    /// Represents the angles as Degrees, Minutes and Seconds
    /// </summary>
    public class GeoAngle
    {
        /// <summary>
        /// Gets or sets the is negative.
        /// </summary>
        /// <value>
        /// The is negative.
        /// </value>
        public bool IsNegative { get; set; }

        /// <summary>
        /// Gets or sets the degrees.
        /// </summary>
        /// <value>
        /// The degrees.
        /// </value>
        public int Degrees { get; set; }

        /// <summary>
        /// Gets or sets the minutes.
        /// </summary>
        /// <value>
        /// The minutes.
        /// </value>
        public int Minutes { get; set; }

        /// <summary>
        /// Gets or sets the seconds.
        /// </summary>
        /// <value>
        /// The seconds.
        /// </value>
        public int Seconds { get; set; }

        /// <summary>
        /// Gets or sets the milliseconds.
        /// </summary>
        /// <value>
        /// The milliseconds.
        /// </value>
        public int Milliseconds { get; set; }

        /// <summary>
        /// Converts from double.
        /// </summary>
        /// <param name="angleInDegrees">The angle in degrees.</param>
        /// <returns></returns>
        public static GeoAngle FromDouble(double angleInDegrees)
        {
            // Wraps the input into -180..180 by whole turns, so 190 becomes -170 and -540 becomes
            // -180; NaN passes both loops unchanged.
            while (angleInDegrees < -180)
            {
                angleInDegrees += 360;
            }

            while (angleInDegrees > 180)
            {
                angleInDegrees -= 360;
            }

            GeoAngle result = new GeoAngle();

            // The sign is kept apart so the degree, minute and second parts are all non-negative;
            // -0.5 gives IsNegative true with Degrees 0.
            result.IsNegative = angleInDegrees < 0;

            angleInDegrees = Math.Abs(angleInDegrees);

            result.Degrees = (int)Math.Floor(angleInDegrees);
            double minutesAndSeconds = angleInDegrees - result.Degrees;
            // Flooring to whole seconds keeps Seconds in 0..59 and Minutes in 0..59, since the
            // fraction is below 1; 12.5125 gives 45 seconds total, so 0 minutes 45 seconds.
            int totalSeconds = (int)Math.Floor(3600 * minutesAndSeconds);

            result.Seconds = totalSeconds % 60;
            result.Minutes = (int)Math.Floor(totalSeconds / 60.0);

            // The remainder below one second, always in 0..1, scaled to milliseconds and
            // truncated; floating error can shave a value such as 0.1 seconds down to 99
            // milliseconds.
            minutesAndSeconds = 3600 * minutesAndSeconds - totalSeconds;

            result.Milliseconds = (int)(1000 * minutesAndSeconds);

            return result;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The sign is printed ahead of the degrees, so an angle between -1 and 0 still prints
            // with a minus sign.
            string signToDisplay = (IsNegative) ? "-" : string.Empty;
            string result = string.Format("{0}{1}°{2:00}'{3:00}\"", signToDisplay, Degrees, Minutes, Seconds);

            return result;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public string ToString(string format)
        {
            string result;
            switch (format)
            {
                case "NS":
                    // The hemisphere letter carries the sign here, so Degrees is printed unsigned;
                    // 12.5125 south prints as 12°30'45.000"S.
                    result = string.Format("{0}°{1:00}'{2:00}.{3:000}\"{4}", Degrees, Minutes, Seconds, Milliseconds, (IsNegative) ? 'S' : 'N');
                    break;
                case "WE":
                    result = string.Format("{0}°{1:00}'{2:00}.{3:000}\"{4}", Degrees, Minutes, Seconds, Milliseconds, (IsNegative) ? 'W' : 'E');
                    break;
                default:
                    // Only "NS" and "WE" are accepted; any other format, including null, throws.
                    throw new NotImplementedException();
            }

            return result;
        }
    }
}
