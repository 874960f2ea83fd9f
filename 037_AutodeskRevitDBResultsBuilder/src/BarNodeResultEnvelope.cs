namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Represents the result of linear element type checks at one bar node in a load combination.
    /// </summary>
    public class BarNodeResultEnvelope : BaseGraph
    {
        private LinearResultType type;
        private double maxValue;
        private double minValue;
        private double x;

        /// <summary>
        /// maxValue and minValue seed the range that AddComponenet widens; seeding both with one
        /// component's value gives an exact envelope.
        /// </summary>
        internal BarNodeResultEnvelope(ElementId elementId, ElementId loadId, double x, double maxValue, double minValue, LinearResultType type)
            : base(elementId, loadId)
        {
            this.type = type;
            this.x = x;
            this.maxValue = maxValue;
            this.minValue = minValue;
        }

        /// <summary>
        /// Widens the range to include value. Example: range [2, 5] with value 7 becomes [2, 7],
        /// and value 3 leaves it unchanged. NaN fails both comparisons, so it changes neither
        /// bound.
        /// </summary>
        internal void AddComponenet(double value)
        {
            if (value > maxValue)
                maxValue = value;
            if (value < minValue)
                minValue = value;
        }

        /// <summary>
        /// The maximum result value.
        /// </summary>
        public double MaxValue
        {
            get { return maxValue; }
        }

        /// <summary>
        /// The minimum result value.
        /// </summary>
        public double MinValue
        {
            get { return minValue; }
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
