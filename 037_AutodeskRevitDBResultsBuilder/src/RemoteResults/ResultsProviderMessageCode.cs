namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// Values are explicit, so the codes stay stable if members are reordered.
    /// </summary>
    public enum ResultsProviderMessageCode : int
    {
        None = 0,                        // Default value

        UnknownProblem = 1,              // Generic code for general problem

        InternetNotConnected = 2,        // No internet connection detected
        WebServiceUnavailable = 3,       // Web service is not available
        ResultsNotFound = 4              // Desktop Connect results not found
    }
}
