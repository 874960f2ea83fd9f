namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// The base containing information needed to create a LineGraph.
    /// </summary>
    public class LineGraphParameters
    {
        /// <summary>
        /// Unknown unless a value is given. Unlike the sampling settings in the subclasses, it can
        /// also be changed after construction.
        /// </summary>
        private UnitsSystem unitsSystem;

        /// <summary>
        /// Construct a LineGraphParameter object whose UnitSystem is set to Unknown.
        /// </summary>
        public LineGraphParameters() : this(UnitsSystem.Unknown) {  }

        /// <summary>
        /// Construct a LineGraphParameter object.
        /// </summary>
        /// <param name="unitsSystem">The UnitsSystem to be used for the LineGraph.</param>
        public LineGraphParameters(UnitsSystem unitsSystem)
        {
            this.unitsSystem = unitsSystem;
        }

        /// <summary>
        /// The unit system for the points in the LineGraph.
        /// </summary>
        public UnitsSystem UnitsSystem
        {
            get { return unitsSystem; }
            set { unitsSystem = value; }
        }
    }
}
