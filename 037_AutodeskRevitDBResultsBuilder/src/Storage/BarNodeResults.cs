#region Using directives
#endregion

namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    /// <summary>
    /// Container of results for a node in a bar
    /// </summary>
    public class BarNodeResults
    {
        #region Fields
        private double x;
        /// <summary>
        /// Each reaction and load value is null until set, so a missing value can be told apart
        /// from 0.
        /// </summary>
        private double? fx, fy, fz, mx, my, mz, lx, ly, lz;
        #endregion
      
        #region Constructors
        /// <summary>
        /// Constructor for a BarNodeResults.
        /// </summary>
        /// <param name="x">Location where results are calculated on the bar</param>
        public BarNodeResults(double x)
        {
            this.x = x;
        }
        #endregion

        #region Properties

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
        /// Reaction in X direction
        /// </summary>
        public double? ReactionFx
        {
            get { return fx; }
            set { fx = value; }
        }

        /// <summary>
        /// Reaction in Y direction
        /// </summary>
        public double? ReactionFy
        {
            get { return fy; }
            set { fy = value; }
        }

        /// <summary>
        /// Reaction in Z direction
        /// </summary>
        public double? ReactionFz
        {
            get { return fz; }
            set { fz = value; }
        }

        /// <summary>
        /// Reaction about X direction
        /// </summary>
        public double? ReactionMx
        {
            get { return mx; }
            set { mx = value; }
        }

        /// <summary>
        /// Reaction about Y direction
        /// </summary>
        public double? ReactionMy
        {
            get { return my; }
            set { my = value; }
        }

        /// <summary>
        /// Reaction about Z direction
        /// </summary>
        public double? ReactionMz
        {
            get { return mz; }
            set { mz = value; }
        }

        /// <summary>
        /// Concentrated load in X direction
        /// </summary>
        public double? LoadX
        {
            get { return lx; }
            set { lx = value; }
        }

        /// <summary>
        /// Concentrated load in Y direction
        /// </summary>
        public double? LoadY
        {
            get { return ly; }
            set { ly = value; }
        }

        /// <summary>
        /// Concentrated load in Z direction
        /// </summary>
        public double? LoadZ
        {
            get { return lz; }
            set { lz = value; }
        }
        #endregion
    }
}
