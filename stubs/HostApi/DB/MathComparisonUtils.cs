// Stand-in for the host API's tolerant number comparisons (MathComparisonUtils): two numbers closer
// than the host's comparison tolerance count as equal.
using System;

namespace Autodesk.Revit.DB
{
    public static class MathComparisonUtils
    {
        private const double Tolerance = 1e-9;

        public static bool IsAlmostEqual(double a, double b) => Math.Abs(a - b) <= Tolerance * Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));
        public static bool IsGreaterThan(double a, double b) => a > b && !IsAlmostEqual(a, b);
        public static bool IsLessThan(double a, double b) => a < b && !IsAlmostEqual(a, b);
        public static bool IsGreaterThanOrAlmostEqual(double a, double b) => !IsLessThan(a, b);
        public static bool IsLessThanOrAlmostEqual(double a, double b) => !IsGreaterThan(a, b);
    }
}
