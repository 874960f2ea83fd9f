/*
 * Holds results at one surface node. The constructor sets the coordinates, which are then
 * read-only. Reaction forces, reaction moments and loads are nullable and callers set them one by
 * one.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    // Reaction and line load
	public class SurfaceNodeResults
    {
		double x;
		double y;
		double z;

		/// <summary>
		/// Three nullable triples back the reaction force, load and reaction moment properties; any
		/// component left unset reads as null, not zero.
		/// </summary>
		double? fx;
        double? fy;
        double? fz;
        double? lx;
        double? ly;
        double? lz;
        double? mx;
		double? my;
		double? mz;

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

		/// <summary>
		/// The constructor sets only the coordinates, so a new instance reports no reactions or
		/// loads until they are assigned.
		/// </summary>
		public SurfaceNodeResults(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public double? ReactionFx
		{
			get { return fx; }
			set { fx = value; }
		}
		public double? ReactionFy
		{
			get { return fy; }
			set { fy = value; }
		}
		public double? ReactionFz
		{
			get { return fz; }
			set { fz = value; }
		}

		public double? ReactionMx
		{
			get { return mx; }
			set { mx = value; }
		}
		public double? ReactionMy
		{
			get { return my; }
			set { my = value; }
		}
		public double? ReactionMz
		{
			get { return mz; }
			set { mz = value; }
		}

		public double? LoadX
		{
			get { return lx; }
			set { lx = value; }
		}
		public double? LoadY
		{
			get { return ly; }
			set { ly = value; }
		}
		public double? LoadZ
		{
			get { return lz; }
			set { lz = value; }
		}

    }
}
