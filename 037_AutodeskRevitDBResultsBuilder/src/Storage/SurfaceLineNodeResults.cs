/*
 * Holds one node of a surface line result. Its X, Y and Z coordinates are fixed by the constructor
 * and exposed read-only. Its line load and line reaction components are nullable and can be set
 * afterwards.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
	public class SurfaceLineNodeResults
	{
		double x;
		double y;
		double z;

		/// <summary>
		/// Each nullable component stays null until it is set, so a missing value stays distinct
		/// from zero.
		/// </summary>
		double? lx;
		double? ly;
		double? lz;
		double? rx;
		double? ry;
		double? rz;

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

		public SurfaceLineNodeResults(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		// Line load results, value can be null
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

		// Line reaction results, value can be null
		public double? ReactionX
		{
			get { return rx; }
			set { rx = value; }
		}
		public double? ReactionY
		{
			get { return ry; }
			set { ry = value; }
		}
		public double? ReactionZ
		{
			get { return rz; }
			set { rz = value; }
		}
	}
}
