/*
 * Holds results at one surface point: its coordinates plus nullable components grouped as internal
 * forces and displacements, each with a get/set property. Unlike the node result classes, X, Y and
 * Z can be changed after construction. Every nullable value stays null until assigned, so callers
 * can tell a missing component from a zero.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
	public class SurfacePointResults
    {
		// Internal forces
		double? mxx;
		double? myy;
		double? mxy;
		double? fxx;
		double? fyy;
		double? fxy;
		double? qxx;
		double? qyy;

		double? sxx;
		double? syy;
		double? sxy;
		double? txx;
		double? tyy;


		// Displacements
		double? ux;
        double? uy;
        double? uz;
        double? rx;
        double? ry;
        double? rz;

        double x;
        double y;
		double z;


		/// <summary>
		/// The constructor sets only the coordinates. For example, new SurfacePointResults(1, 2, 0)
		/// gives X 1, Y 2 and Z 0, with Mxx, UX and every other component null.
		/// </summary>
		public SurfacePointResults(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public double? Mxx
		{
			get { return mxx; }
			set { mxx = value; }
		}

		public double? Myy
		{
			get { return myy; }
			set { myy = value; }
		}

		public double? Mxy
		{
			get { return mxy; }
			set { mxy = value; }
		}

		public double? Fxx
		{
			get { return fxx; }
			set { fxx = value; }
		}

		public double? Fyy
		{
			get { return fyy; }
			set { fyy = value; }
		}

		public double? Fxy
		{
			get { return fxy; }
			set { fxy = value; }
		}

		/// <summary>
		/// Displacement properties map one to one onto ux through rz; each may be left null when a
		/// result carries no displacement.
		/// </summary>
		public double? UX
        {
            get { return ux; }
            set { ux = value; }
        }

        public double? UY
        {
            get { return uy; }
            set { uy = value; }
        }

        public double? UZ
        {
            get { return uz; }
            set { uz = value; }
        }

        public double? RX
        {
            get { return rx; }
            set { rx = value; }
        }

        public double? RY
        {
            get { return ry; }
            set { ry = value; }
        }

        public double? RZ
        {
            get { return rz; }
            set { rz = value; }
        }

        /// <summary>
        /// Coordinates can be reassigned here, so a stored point can be moved without re-creating
        /// its results.
        /// </summary>
        public double X
        {
            get { return x; }
            set { x = value; }
        }

        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        public double Z
        {
            get { return z; }
            set { z = value; }
        }

		public double? Qxx
		{
			get { return qxx; }
			set { qxx = value; }
		}

		public double? Qyy
		{
			get { return qyy; }
			set { qyy = value; }
		}

		public double? Sxx
		{
			get { return sxx; }
			set { sxx = value; }
		}

		public double? Syy
		{
			get { return syy; }
			set { syy = value; }
		}

		public double? Sxy
		{
			get { return sxy; }
			set { sxy = value; }
		}

		public double? Txx
		{
			get { return txx; }
			set { txx = value; }
		}

		public double? Tyy
		{
			get { return tyy; }
			set { tyy = value; }
		}
	}
}
