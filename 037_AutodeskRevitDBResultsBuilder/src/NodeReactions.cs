namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Represents the reactions at one node.
    /// </summary>
    public class NodeReactions: NodeResults
    {
        /// <summary>
        /// Added alongside the inherited point results; both default to 0, unlike the inherited
        /// nullable values, which default to null.
        /// </summary>
        private double ky;
        private double kz;

        /// <summary>
        /// Spring constant for Y
        /// </summary>
        public double Ky
        {
            get { return ky; }
            set { ky = value; }
        }

        /// <summary>
        /// Spring constant for Z
        /// </summary>
        public double Kz
        {
            get { return kz; }
            set { kz = value; }
        }
    }
}
