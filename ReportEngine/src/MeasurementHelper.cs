/*
 * Converts between UnitsNet lengths and plain numbers in the unit the user picked: centimeters,
 * millimeters, inches or DTP points. Results that leave this class as numbers are rounded to two
 * decimals. The Margin and Size overloads call the single-length conversion once per side, and the
 * DTP-point overload wraps its number as a length before doing the same. It also rounds a number
 * up to a step and returns a short label for each unit.
 */
using System;

namespace ReportEngine
{
    public static class MeasurementHelper
    {
        /// <summary>
        /// Any unit not listed, including DTPpoint, falls back to points. For example, 20 pt in
        /// centimeters is about 0.7056, which rounds to 0.71. Math.Round here uses its default
        /// midpoint rule.
        /// </summary>
        public static double ToMeasured(UnitsNet.Length value, MeasurementUnit measurementUnit)
        {
            double result;

            switch (measurementUnit)
            {
                case MeasurementUnit.Centimeters:
                    result = value.Centimeters;
                    break;

                case MeasurementUnit.Millimeters:
                    result = value.Millimeters;
                    break;

                case MeasurementUnit.Inches:
                    result = value.Inches;
                    break;

                case MeasurementUnit.DTPpoint:
                default:
                    result = value.DtpPoints;
                    break;
            }

            return Math.Round(result, 2);
        }

        /// <summary>
        /// The array order is Left, Top, Right, Bottom, which is not the constructor's left, right,
        /// top, bottom order. Readers of the array must index it in this order.
        /// </summary>
        public static double[] ToMeasured(Margin value, MeasurementUnit measurementUnit)
        {
            return new double[]
                {
                    ToMeasured(value.Left, measurementUnit),
                    ToMeasured(value.Top, measurementUnit),
                    ToMeasured(value.Right, measurementUnit),
                    ToMeasured(value.Bottom, measurementUnit)
                };
        }

        /// <summary>
        /// Extension form for Size that returns a two-element array of width then height, each
        /// rounded like the single-length overload.
        /// </summary>
        public static double[] ToMeasured(this Size value, MeasurementUnit measurementUnit)
        {
            return new double[]
                {
                    ToMeasured(value.Width, measurementUnit),
                    ToMeasured(value.Height, measurementUnit)
                };
        }

        /// <summary>
        /// Converts number of dtp points to the measured value of TPP measurement unit.
        /// </summary>
        /// <param name="value">The number of dtp points.</param>
        /// <param name="measurementUnit">The value that represents the measurement unit, for example cm, mm, in, etc.</param>
        /// <returns>The measured value of TPP unit.</returns>
        public static double DtpPointsValueToMeasured(double value, MeasurementUnit measurementUnit)
        {
            // Routing through ToMeasured gives the same unit fallback and two-decimal rounding;
            // for example, 72 points in inches gives 1.
            var length = UnitsNet.Length.FromDtpPoints(value);

            return ToMeasured(length, measurementUnit);
        }

        /// <summary>
        /// Scales the raw number by a fixed factor per unit without going through UnitsNet. For
        /// example, 20 becomes 1 for centimeters, 10 for millimeters, 0.2 for inches, and stays 20
        /// for points or any unlisted unit.
        /// </summary>
        public static double DescriptorValueToMeasured(double value, MeasurementUnit measurementUnit)
        {
            double result;

            switch (measurementUnit)
            {
                case MeasurementUnit.Centimeters:
                    result = value * 0.05;
                    break;

                case MeasurementUnit.Millimeters:
                    result = value * 0.5;
                    break;

                case MeasurementUnit.Inches:
                    result = value * 0.01;
                    break;

                case MeasurementUnit.DTPpoint:
                default:
                    result = value;
                    break;
            }

            return Math.Round(result, 2);
        }

        /// <summary>
        /// Inverse of ToMeasured, but with no rounding; unlisted units are read as points.
        /// </summary>
        public static UnitsNet.Length FromMeasuredToLength(double value, MeasurementUnit measurementUnit)
        {
            switch (measurementUnit)
            {
                case MeasurementUnit.Centimeters:
                    return UnitsNet.Length.FromCentimeters(value);

                case MeasurementUnit.Millimeters:
                    return UnitsNet.Length.FromMillimeters(value);

                case MeasurementUnit.Inches:
                    return UnitsNet.Length.FromInches(value);

                case MeasurementUnit.DTPpoint:
                default:
                    return UnitsNet.Length.FromDtpPoints(value);
            }
        }

        /// <summary>
        /// A zero step returns the number unchanged and avoids division by zero. Otherwise the
        /// number rounds toward positive infinity: 7 with step 5 gives ceiling(1.4) × 5 = 10, and
        /// -7 gives -5.
        /// </summary>
        public static double RoundUpToNearest(double number, double roundTo)
        {
            if (roundTo == 0)
            {
                return number;
            }

            return Math.Ceiling(number / roundTo) * roundTo;
        }

        /// <summary>
        /// Unlike the conversions, an unlisted unit gets an empty label here rather than the points
        /// label.
        /// </summary>
        public static string GetAbbreviation(MeasurementUnit measurementUnit)
        {
            switch (measurementUnit)
            {
                case MeasurementUnit.Centimeters:
                    return "cm";

                case MeasurementUnit.Millimeters:
                    return "mm";

                case MeasurementUnit.Inches:
                    return "in";

                case MeasurementUnit.DTPpoint:
                    return "pt";

                default:
                    return string.Empty;
            }
        }
    }
}
