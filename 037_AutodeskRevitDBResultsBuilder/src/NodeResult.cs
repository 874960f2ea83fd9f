namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Represents a result of node element type checks.
    /// </summary>
    public class NodeResult: BaseGraph
    {
        private NodeResultType type;
        private XYZ value;

        /// <summary>
        /// The three numbers are kept together as one XYZ in the order x, y, z.
        /// </summary>
        internal NodeResult(ElementId elementId, ElementId loadId, double x, double y, double z, NodeResultType type)
            : base(elementId, loadId)
        {
            this.type = type;
            // The type and value are fixed here and have no setters.
            this.value = new XYZ(x, y, z);
        }

        /// <summary>
        /// Result value.
        /// </summary>
        public XYZ Value
        {
            get { return value; }
        }

        /// <summary>
        /// Result type.
        /// </summary>
        public NodeResultType ResultType
        {
            get { return type; }
        }
    }
}
