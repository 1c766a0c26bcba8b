namespace ZennoVex.Utility
{
    using System;

    /// <summary>
    /// Extension methods for performing mathematical operations.
    /// </summary>
    public static class MathUtility
    {
        /// <summary>
        /// Determines whether this float value is almost equal to another
        /// float value, based on a precision.
        /// </summary>
        /// <param name="value1">this value</param>
        /// <param name="value2">comparison value</param>
        /// <param name="digitsOfPrecision">based on powers of 10 (eg. 1 == precision of 0.1, 2 == precision of 0.01, 3 == precision of 0.001)</param>
        /// <returns>true if equal within precision, else false.</returns>
        public static bool AlmostEquals(this float value1, float value2, int digitsOfPrecision)
        {
            // Widened to double so both float overloads share the same comparison.
            return AlmostEquals((double)value1, (double)value2, digitsOfPrecision);
        }

        /// <summary>
        /// Determines whether this float value is almost equal to another
        /// float value, based on a precision.
        /// </summary>
        /// <param name="value1">this value</param>
        /// <param name="value2">comparison value</param>
        /// <param name="absolutePrecision">based on precision (eg. 0.1f is a precision to a tenth of a decimal point, 0.01f to the 100th point, and so on)</param>
        /// <returns>true if equal within precision, else false.</returns>
        public static bool AlmostEquals(this float value1, float value2, float absolutePrecision)
        {
            return AlmostEquals((double)value1, (double)value2, (double)absolutePrecision);
        }

        /// <summary>
        /// Determines whether this double value is almost equal to another
        /// double value, based on a precision.
        /// </summary>
        /// <param name="value1">this value</param>
        /// <param name="value2">comparison value</param>
        /// <param name="digitsOfPrecision">based on powers of 10 (eg. 1 == precision of 0.1, 2 == precision of 0.01, 3 == precision of 0.001)</param>
        /// <returns>true if equal within precision, else false.</returns>
        public static bool AlmostEquals(this double value1, double value2, int digitsOfPrecision)
        {
            // Tolerance is 10 to the minus digits: 2 digits gives 0.01, so 1.004 and 1.012 differ
            // by 0.008 and count as equal.
            double precision = Math.Pow(0.1, digitsOfPrecision);
            // The bound is inclusive. Math.Pow(0.1, n) is itself inexact, so differences lying
            // exactly on the boundary may go either way.
            return Math.Abs(value1 - value2) <= precision;
        }

        /// <summary>
        /// Determines whether this double value is almost equal to another
        /// double value, based on a precision.
        /// </summary>
        /// <param name="value1">this value</param>
        /// <param name="value2">comparison value</param>
        /// <param name="absolutePrecision">based on precision (eg. 0.1f is a precision to a tenth of a decimal point, 0.01f to the 100th point, and so on)</param>
        /// <returns>true if equal within precision, else false.</returns>
        public static bool AlmostEquals(this double value1, double value2, double absolutePrecision)
        {
            // Any comparison with NaN is false, so a NaN value or precision never counts as equal.
            return Math.Abs(value1 - value2) <= absolutePrecision;
        }
    }
}
