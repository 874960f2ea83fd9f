namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Describes the availability status of the results.
    /// </summary>
    public enum ResultsStatus
    {
        /// <summary>
        /// Unknown is 0, the default of an unassigned field of this type.
        /// </summary>
        Unknown = 0,
        Available = 1,
        OutOfDate = 2,
        AvailableRemotely = 3,
        LocalUpToDate = Available,
        StoreUpToDate = AvailableRemotely,
        // A package the explorer no longer finds.
        NonExistent = 4
    }
}
