namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Argument checks of the ribbon item data classes.
    /// </summary>
    internal static class ArgumentValidation
    {
        internal static void checkNotNullOrEmpty(string value, string parameterName)
        {
            GlobalFunctions.verifyParameterNonNullAndNotEmptyString(value, parameterName);
        }
    }
}
