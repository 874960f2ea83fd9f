/// <summary>
/// Argument checks and callbacks shared by the ribbon item classes.
/// </summary>
internal static class GlobalFunctions
{
    /// <summary>
    /// A null callback, meaning no subscribers, is skipped, so callers need no null check.
    /// </summary>
    internal static void invokeCallback<T>(System.EventHandler<T> callback, object sender, T args) where T : System.EventArgs
    {
        if (callback != null)
        {
            callback(sender, args);
        }
    }

    /// <summary>
    /// Null and empty are reported with different Revit exception types; a string of only
    /// whitespace passes.
    /// </summary>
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
