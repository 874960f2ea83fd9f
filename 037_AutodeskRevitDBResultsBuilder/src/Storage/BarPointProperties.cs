namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    /// <summary>
    /// Structural properties of a point in a bar
    /// </summary>
    public class BarPointProperties : BarProperties
    {
        /// <summary>
        /// The position is fixed when the object is built and has no setter.
        /// </summary>
        private double x;

        /// <summary>
        /// Location where results are calculated on the bar
        /// </summary>
        public double X
        {
            get
            {
                return x;
            }
        }

        /// <summary>
        /// Constructor for a BarPointProperties.
        /// </summary>
        /// <param name="x">Location where results are calculated on the bar</param>
        public BarPointProperties(double x)
        {
            this.x = x;
        }
    }
}
