using System;


namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Represents a result at a point.
    /// </summary>
    public class PointResults
    {
        /// <summary>
        /// Every component starts as null and stays null until it is set, so a value that was never
        /// given can be told apart from a real 0.
        /// </summary>
        private Nullable<double> fx;
        private Nullable<double> fy;
        private Nullable<double> fz;
        /// <summary>
        /// Moments about each axis, kept apart from the forces above.
        /// </summary>
        private Nullable<double> mx;
        private Nullable<double> my;
        private Nullable<double> mz;
        /// <summary>
        /// Displacements; like the other components, they are stored exactly as set, with no unit
        /// conversion.
        /// </summary>
        private Nullable<double> ux;
        private Nullable<double> uy;
        private Nullable<double> uz;
        /// <summary>
        /// Rotations, separate from the moments despite the shared axis letters.
        /// </summary>
        private Nullable<double> rx;
        private Nullable<double> ry;
        private Nullable<double> rz;
        /// <summary>
        /// These back LoadX, LoadY and LoadZ, whose property names do not follow the field names.
        /// </summary>
        private Nullable<double> lx;
        private Nullable<double> ly;
        private Nullable<double> lz;

        /// <summary>
        /// Force X
        /// </summary>
        public Nullable<double> Fx
        {
            get { return fx; }
            set { fx = value; }
        }

        /// <summary>
        /// Force Y
        /// </summary>
        public Nullable<double> Fy
        {
            get { return fy; }
            set { fy = value; }
        }

        /// <summary>
        /// Force Z
        /// </summary>
        public Nullable<double> Fz
        {
            get { return fz; }
            set { fz = value; }
        }

        /// <summary>
        /// Moment X
        /// </summary>
        public Nullable<double> Mx
        {
            get { return mx; }
            set { mx = value; }
        }

        /// <summary>
        /// Moment Y
        /// </summary>
        public Nullable<double> My
        {
            get { return my; }
            set { my = value; }
        }

        /// <summary>
        /// Moment Z
        /// </summary>
        public Nullable<double> Mz
        {
            get { return mz; }
            set { mz = value; }
        }

        /// <summary>
        /// Displacement X
        /// </summary>
        public Nullable<double> Ux
        {
            get { return ux; }
            set { ux = value; }
        }

        /// <summary>
        /// Displacement Y
        /// </summary>
        public Nullable<double> Uy
        {
            get { return uy; }
            set { uy = value; }
        }

        /// <summary>
        /// Displacement Z
        /// </summary>
        public Nullable<double> Uz
        {
            get { return uz; }
            set { uz = value; }
        }

        /// <summary>
        /// Rotation X
        /// </summary>
        public Nullable<double> Rx
        {
            get { return rx; }
            set { rx = value; }
        }

        /// <summary>
        /// Rotation Y
        /// </summary>
        public Nullable<double> Ry
        {
            get { return ry; }
            set { ry = value; }
        }

        /// <summary>
        /// Rotation Z
        /// </summary>
        public Nullable<double> Rz
        {
            get { return rz; }
            set { rz = value; }
        }

        /// <summary>
        /// Load X
        /// </summary>
        public Nullable<double> LoadX
        {
            get { return lx; }
            set { lx = value; }
        }

        /// <summary>
        /// Load Y
        /// </summary>
        public Nullable<double> LoadY
        {
            get { return ly; }
            set { ly = value; }
        }

        /// <summary>
        /// Load Z
        /// </summary>
        public Nullable<double> LoadZ
        {
            get { return lz; }
            set { lz = value; }
        }
    }
}
