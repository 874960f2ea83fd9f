using System;

namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// Argument guards.
    /// </summary>
    public static class Check
    {
        public static void IsNotNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        public static void AreEqual<T>(T actual, T expected, string message)
        {
            // The static object.Equals treats two nulls as equal and compares a null actual
            // without throwing.
            if (!Equals(actual, expected))
            {
                // The ArgumentException carries only the message, with no parameter name.
                throw new ArgumentException(message);
            }
        }
    }//class Check
}//namespace Autodesk.ExtractorUtility
