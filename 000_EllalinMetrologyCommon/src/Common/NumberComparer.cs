namespace Ellalin.Metrology.Common
{
    using System;

    /// <summary>
    /// Compares floating-point values with a tolerance. ValueEquals and Compare use a tolerance
    /// relative to the larger magnitude of the two values; the *Abs forms use an absolute one.
    /// </summary>
    public static class NumberComparer
    {
        /// <summary>Relative tolerance of the double comparisons without a tolerance argument.</summary>
        private const double DefaultDoubleTolerance = 1e-9;

        /// <summary>Relative tolerance of the float comparison without a tolerance argument.</summary>
        private const float DefaultSingleTolerance = 1e-6f;

        /// <summary>Tells whether the values are equal within the default relative tolerance.</summary>
        public static bool ValueEquals(double value1, double value2)
        {
            return ValueEquals(value1, value2, DefaultDoubleTolerance);
        }

        /// <summary>Tells whether the values are equal within the default relative tolerance.</summary>
        public static bool ValueEquals(float value1, float value2)
        {
            return ValueEquals(value1, value2, DefaultSingleTolerance);
        }

        /// <summary>
        /// Tells whether the values differ by at most tolerance times the larger of their magnitudes.
        /// </summary>
        public static bool ValueEquals(double value1, double value2, double relativeTolerance)
        {
            if (value1 == value2)
            {
                return true;
            }

            double scale = Math.Max(Math.Abs(value1), Math.Abs(value2));
            return Math.Abs(value1 - value2) <= relativeTolerance * scale;
        }

        /// <summary>Tells whether the values differ by at most the absolute tolerance.</summary>
        public static bool ValueEqualsAbs(double value1, double value2, double tolerance)
        {
            return value1 == value2 || Math.Abs(value1 - value2) <= tolerance;
        }

        /// <summary>
        /// Returns 0 when the values are equal within the default relative tolerance, otherwise
        /// -1 or 1 as value1 is less or greater than value2.
        /// </summary>
        public static int Compare(double value1, double value2)
        {
            return ValueEquals(value1, value2) ? 0 : value1.CompareTo(value2);
        }

        /// <summary>
        /// Returns 0 when the values differ by at most the absolute tolerance, otherwise -1 or 1 as
        /// value1 is less or greater than value2.
        /// </summary>
        public static int CompareAbs(double value1, double value2, double tolerance)
        {
            return ValueEqualsAbs(value1, value2, tolerance) ? 0 : value1.CompareTo(value2);
        }
    }
}
