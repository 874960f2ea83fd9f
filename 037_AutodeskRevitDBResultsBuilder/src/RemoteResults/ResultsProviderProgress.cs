namespace Autodesk.Revit.DB.ResultsBuilder.RemoteResults
{
    /// <summary>
    /// Struct to hold information regarding the progress of a ResultsProvider operation.  This information
    /// is encapsulated in a ResultsProviderEventArgs instance and is accessed through the
    /// ResultsProviderEventArgs.Progress property.
    /// </summary>
    public struct ResultsProviderProgress
    {
        /// <summary>
        /// Progress indicator
        /// </summary>
        public float Progress { get; set; }

        /// <summary>
        /// Results package descriptor associated with this provider event
        /// </summary>
        public ResultsPackageDescriptor Descriptor { get; set; }

        /// <summary>
        /// Package instance associated with this provider event
        /// </summary>
        public ResultsPackage Package { get; set; }
    }
}
