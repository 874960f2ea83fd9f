namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    /// <summary>
    /// Base class for a container of results for a bar. Do not use this class directly, use the
    /// inheriting classes.
    /// </summary>
    public class BarResultsBase
    {
        /// <summary>
        /// Constructor for a BarResultsBase object
        /// </summary>
        public BarResultsBase()
        {
        }
    }
}
