using System;

namespace EvneVex.Utility
{
    /// <summary>
    /// Miscellaneous methods for dealing with math.
    /// </summary>
    public static class MathUtility
    {
        /// <summary>
        /// Determine whether two values are near each other with respect to the specified number of digits of precision.
        /// </summary>
        /// <param name="value1">First value.</param>
        /// <param name="value2">Second value.</param>
        /// <param name="digitsOfPrecision">Expected number of correct significant digits after the decimal point.</param>
        /// <returns>True if the values are equal at the specified precision.</returns>
        public static bool AlmostEquals(this float value1, float value2, int digitsOfPrecision)
        {
            // The float values are widened to double before they are compared, so float rounding
            // stays in the difference.
            return MathUtility.AlmostEquals((double)value1, (double)value2, digitsOfPrecision);
        }

        /// <summary>
        /// Determine whether two values are near each other with respect to the specified difference.
        /// </summary>
        /// <param name="value1">First value.</param>
        /// <param name="value2">Second value.</param>
        /// <param name="absolutePrecision">Absolute difference required for assessment of <paramref name="value1"/> approximately equals <paramref name="value2"/>.</param>
        /// <returns>True if the values are equal with respect to the specified absolute precision.</returns>
        public static bool AlmostEquals(this float value1, float value2, float absolutePrecision)
        {
            return MathUtility.AlmostEquals((double)value1, (double)value2, (double)absolutePrecision);
        }

        /// <summary>
        /// Determine whether two values are near each other with respect to the specified number of digits of precision.
        /// </summary>
        /// <param name="value1">First value.</param>
        /// <param name="value2">Second value.</param>
        /// <param name="digitsOfPrecision">Expected number of correct significant digits after the decimal point.</param>
        /// <returns>True if the values are equal at the specified precision.</returns>
        public static bool AlmostEquals(this double value1, double value2, int digitsOfPrecision)
        {
            // digitsOfPrecision 3 gives a tolerance of 0.001, so 1.0004 and 1.0 are equal. A
            // negative value widens the tolerance: -1 gives 10.
            var precision = Math.Pow(0.1d, digitsOfPrecision);

            // The bound is inclusive. A NaN on either side makes this false.
            return Math.Abs(value1 - value2) <= precision;
        }

        /// <summary>
        /// Determine whether two values are near each other with respect to the specified difference.
        /// </summary>
        /// <param name="value1">First value.</param>
        /// <param name="value2">Second value.</param>
        /// <param name="absolutePrecision">Absolute difference required for assessment of <paramref name="value1"/> approximately equals <paramref name="value2"/>.</param>
        /// <returns>True if the values are equal with respect to the specified difference.</returns>
        public static bool AlmostEquals(this double value1, double value2, double absolutePrecision)
        {
            // The bound is inclusive. A negative tolerance makes every pair unequal.
            return Math.Abs(value1 - value2) <= absolutePrecision;
        }
    }
}
