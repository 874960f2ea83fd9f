/// <summary>
/// Argument checks shared by the ribbon item data classes.
/// </summary>
internal static class GlobalFunctions
{
    internal static void verifyParameterNonNullAndNotEmptyString(string value, string parameterName)
    {
        if (value == null)
        {
            throw new Autodesk.Revit.Exceptions.ArgumentNullException(parameterName);
        }
        if (value.Length == 0)
        {
            throw new Autodesk.Revit.Exceptions.ArgumentException(parameterName + " cannot be an empty string.", parameterName);
        }
    }
}
