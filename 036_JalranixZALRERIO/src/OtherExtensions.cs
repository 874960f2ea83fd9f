using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Extension class for different Revit classed of the Revit API
    /// </summary>
    public static class OtherExtensions
    {
        /// <summary>
        /// Extends a ReferenceWithContext by a null and valid check
        /// </summary>
        /// <param name="reference"></param>
        /// <returns>true, if the reference isn't null, and is valid</returns>
        public static bool isValid(this ReferenceWithContext reference)
        {
            // IsValidObject is only read after the null test, so a null reference returns false
            // without throwing.
            bool bIsValid = (reference != null && reference.IsValidObject);
            return (bIsValid);
        }
    }
}
