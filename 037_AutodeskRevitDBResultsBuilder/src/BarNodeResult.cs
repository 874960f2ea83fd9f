namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Represents the result of linear element type checks at one bar node.
    /// </summary>
    public class BarNodeResult : BaseGraph
    {
        /// <summary>
        /// Single-value result at position x on the bar, for one element and one load; nothing here
        /// is changed after construction.
        /// </summary>
        private LinearResultType type;
        private double value;
        private double x;

        /// <summary>
        /// x and v are stored exactly as given, with no range or NaN checks.
        /// </summary>
        internal BarNodeResult(ElementId elementId, ElementId loadId, double x, double v, LinearResultType type)
            : base(elementId, loadId)
        {
            this.type = type;
            this.x = x;
            this.value = v;
        }

        /// <summary>
        /// Result value.
        /// </summary>
        public double Value
        {
            get { return value; }
        }

        /// <summary>
        /// Result type.
        /// </summary>
        public LinearResultType ResultType
        {
            get { return type; }
        }

        /// <summary>
        /// X coordinate.
        /// </summary>
        public double X
        {
            get { return x; }
        }
    }
}
