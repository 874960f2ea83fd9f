namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    /// <summary>
    /// Base structural properties defined for a bar location. Do not use this class directly, use the 
    /// inheriting classes.
    /// </summary>
    public class BarProperties
    {
        #region Private Variables
        private double ky;
        private double kz;
        private double iy;
        private double iz;
        private double ax;
        #endregion

        #region Public Property Definitions

        /// <summary>
        /// Shear factor in parallel of the x-axis cross section
        /// </summary>
        public double Ky
        {
            get { return ky; }
            set { ky = value; }
        }

        /// <summary>
        /// Shear factor in perpendicular of the x-axis cross section
        /// </summary>
        public double Kz
        {
            get { return kz; }
            set { kz = value; }
        }

        /// <summary>
        /// Second moment of the area about the y-axis of the cross section
        /// </summary>
        public double Iy
        {
            get { return iy; }
            set { iy = value; }
        }

        /// <summary>
        /// Second moment of the area about the z-axis of the cross section
        /// </summary>
        public double Iz
        {
            get { return iz; }
            set { iz = value; }
        }

        /// <summary>
        /// Cross sectional area
        /// </summary>
        public double Ax
        {
            get { return ax; }
            set { ax = value; }
        }

	    #endregion
    }
}
