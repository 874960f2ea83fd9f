using System;

namespace FreeFormRebar
{
    public static class DoubleUtils
    {
        /// <summary>
        /// The smaller of two values; values within the tolerance count as equal and the first is returned.
        /// </summary>
        public static double Min(double a, double b, double tolerance)
        {
            return Math.Abs(a - b) <= tolerance || a < b ? a : b;
        }

        /// <summary>
        /// The larger of two values; values within the tolerance count as equal and the first is returned.
        /// </summary>
        public static double Max(double a, double b, double tolerance)
        {
            return Math.Abs(a - b) <= tolerance || a > b ? a : b;
        }
    }
}
