namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// The largest and smallest surface result at one node over several load cases.
    /// </summary>
    public class SurfaceNodeResultEnvelope : BaseGraph
    {
        private SurfaceResultType type;
        private double x;
        private double y;
        private double z;
        private double maxValue;
        private double minValue;

        /// <summary>
        /// Nothing checks that maxValue is not below minValue, and no display units are stored,
        /// unlike SurfaceNodeResult.
        /// </summary>
        internal SurfaceNodeResultEnvelope(ElementId elementId, ElementId loadId, double x, double y, double z, double maxValue, double minValue, SurfaceResultType type)
            : base(elementId, loadId)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.maxValue = maxValue;
            this.minValue = minValue;
            this.type = type;
        }

        /// <summary>
        /// Only widens the range. With max 4 and min 1, adding 7 makes max 7 and adding -2 makes
        /// min -2. A NaN changes neither.
        /// </summary>
        internal void AddComponenet(double value)
        {
            if (value > maxValue)
                maxValue = value;
            if (value < minValue)
                minValue = value;
        }

        public double X
        {
            get { return x; }
        }

        public double Y
        {
            get { return y; }
        }

        public double Z
        {
            get { return z; }
        }

        public double MaxValue
        {
            get { return maxValue; }
        }

        public double MinValue
        {
            get { return minValue; }
        }

        public SurfaceResultType ResultType
        {
            get { return type; }
        }
    }
}
