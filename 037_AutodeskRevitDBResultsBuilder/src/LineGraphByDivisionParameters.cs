namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Specifies the divisions of a curve into points that will be sampled.
    /// </summary>
    public class LineGraphByDivisionParameters : LineGraphParameters
    {
        /// <summary>
        /// Counts points, not intervals, and includes both ends, so 5 gives 4 equal intervals. A
        /// value of 2 or less makes LineGraph.Convert return the graph unchanged.
        /// </summary>
        private int numberOfDivisionPoints;

        /// <summary>
        /// Constructs a LineGraphByDivisionParameters object with an unknown unit system.
        /// </summary>
        public LineGraphByDivisionParameters(int numberOfDivisionPoints) : this(numberOfDivisionPoints, UnitsSystem.Unknown)
        {
         }

        /// <summary>
        /// Constructs a LineGraphByDivisionParameters object.
        /// </summary>
        /// <param name="numberOfDivisionPoints">The number of division points.</param>
        /// <param name="unitSystem">The unit system that will be used for the LineGraph.</param>
        public LineGraphByDivisionParameters(int numberOfDivisionPoints, UnitsSystem unitSystem) : base(unitSystem)
        {
            // Stored without checks, so zero and negative values are accepted.
            this.numberOfDivisionPoints = numberOfDivisionPoints;
        }

        /// <summary>
        /// Number of division points.
        /// </summary>
        public int NumberOfDivisionPoints
        {
            get { return numberOfDivisionPoints; }
        }
    }
}
