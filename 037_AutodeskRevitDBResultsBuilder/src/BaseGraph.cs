namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Provides the element ID and the load ID for the result.
    /// </summary>
    public class BaseGraph
    {
        /// <summary>
        /// Both ids are fixed at construction and have no setters; a result for another load needs
        /// a new object.
        /// </summary>
        private ElementId elementId;
        private ElementId loadId;

        /// <summary>
        /// Constructs the base graph object.
        /// </summary>
        /// <param name="elementId">The element id.</param>
        /// <param name="loadId">The load id.</param>
         internal BaseGraph(ElementId elementId, ElementId loadId)
        {
            this.elementId = elementId;
            this.loadId = loadId;
        }

        /// <summary>
        /// The element id.
        /// </summary>
        public ElementId ElementId
        {
            get { return elementId; }
        }

        /// <summary>
        /// The load id.
        /// </summary>
        public ElementId LoadId
        {
            get { return loadId; }
        }
    }
}
