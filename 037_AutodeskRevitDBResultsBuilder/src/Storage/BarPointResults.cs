namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    /// <summary>
    /// Container of results at a point in a bar
    /// </summary>
    public class BarPointResults : PointResults
    {
        #region Private Variables
        private double x;
        /// <summary>
        /// Every stress, coefficient and reaction is nullable, and null means not provided.
        /// </summary>
        private double? smax, smin, smaxmy, smaxmz, sminmy, sminmz, sfx, red, reax, reay, reaz;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for a BarPointResults.
        /// </summary>
        /// <param name="x">Location where results are calculated on the bar</param>
        public BarPointResults(double x)
        {
            this.x = x;
        }
        #endregion

        #region Public Properties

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
        /// Maximum normal stress at the point
        /// </summary>
        public double? Smax
        {
            get { return smax; }
            set { smax = value; }
        }

        /// <summary>
        /// Minimum normal stress at the point
        /// </summary>
        public double? Smin
        {
            get { return smin; }
            set { smin = value; }
        }

        /// <summary>
        /// Combined normal stress from the x-axis bending moment at the maximum normal stress point
        /// </summary>
        public double? SmaxMy
        {
            get { return smaxmy; }
            set { smaxmy = value; }
        }

        /// <summary>
        /// Combined normal stress from the y-axis bending moment at the maximum normal stress point
        /// </summary>
        public double? SmaxMz
        {
            get { return smaxmz; }
            set { smaxmz = value; }
        }

        /// <summary>
        /// Combined normal stress from the x-axis bending moment at the minimum normal stress point
        /// </summary>
        public double? SminMy
        {
            get { return sminmy; }
            set { sminmy = value; }
        }

        /// <summary>
        /// Combined normal stress from the y-axis bending moment at the minimum normal stress point
        /// </summary>
        public double? SminMz
        {
            get { return sminmz; }
            set { sminmz = value; }
        }

        /// <summary>
        /// Stress from the x-axis axial force
        /// </summary>
        public double? SFx
        {
            get { return sfx; }
            set { sfx = value; }
        }

        /// <summary>
        /// Warping reduction coefficient
        /// </summary>
        public double? ReductionCoefficient
        {
            get { return red; }
            set { red = value; }
        }

        /// <summary>
        /// Reaction force from the x-axis axial force
        /// </summary>
        public double? ReactionX
        {
            get { return reax; }
            set { reax = value; }
        }

        /// <summary>
        /// Reaction force from the y-axis shear force
        /// </summary>
        public double? ReactionY
        {
            get { return reay; }
            set { reay = value; }
        }

        /// <summary>
        /// Reaction force from the z-axis shear force
        /// </summary>
        public double? ReactionZ
        {
            get { return reaz; }
            set { reaz = value; }
        }

        #endregion
    }
}
