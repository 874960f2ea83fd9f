// Stand-in for the extensions library's argument guards (Autodesk.Extensions.Check) and its
// null-test extension.
using System;

namespace Autodesk.Extensions
{
    public static class Check
    {
        public static void IsNotNull(object value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }

        public static void IsNotNullOrWhitespace(string value, string name)
        {
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("The value must not be empty.", name);
        }

        public static void IsPositive(int value, string name)
        {
            if (value <= 0)
                throw new ArgumentOutOfRangeException(name, value, "The value must be positive.");
        }

        public static void IsFalse(bool condition, string name)
        {
            if (condition)
                throw new ArgumentException("The condition must be false.", name);
        }
    }

    public static class ObjectExtensions
    {
        public static bool IsNotNull(this object value) => value != null;
        public static bool IsNull(this object value) => value == null;
    }
}
