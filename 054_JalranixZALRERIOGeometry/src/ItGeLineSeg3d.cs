/*
 * Wraps a native 3D line segment, reached through P/Invoke into AcGeWrapper.dll, whose pointer is
 * held in This and freed on Dispose or finalization. Constructors and the set overloads create or
 * rebuild the native segment and then record references for the start point, end point and edge
 * that travel alongside the geometry. Point getters ask the native side for coordinates and
 * reattach those references, while the start and end setters go through set(point, point), so
 * every write rebuilds the segment. The bound block, transform, 2D copy, Revit conversion and
 * planar overlap are built from the start and end points rather than from further native calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Geometry
{
	public class ItGeLineSeg3d : ItGeLinearEnt3d
	{
		#region PInvoke Singatures
		/// <summary>
		/// Wrapper objects passed where these signatures expect IntPtr (this, line, plane, curves)
		/// are converted implicitly to their native pointers.
		/// </summary>
		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_create();

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_createCopy(IntPtr entToCopy);

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_createPoints(IntPtr /*const AcGePoint3d&*/ pnt1, 
			IntPtr /*const AcGePoint3d&*/ pnt2);

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_createPointVector(IntPtr /*const AcGePoint3d&*/ pnt,
			IntPtr /*const AcGeVector3d&*/ vec);

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern void acgelineseg3d_free(IntPtr _this); //lineseg.pointer as gelineseg3d*

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern void acgelineseg3d_getBisector(IntPtr /*const AcGeLineSeg3d**/ line, 
			IntPtr /*AcGePlane**/ plane);

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_baryComb(IntPtr /* AcGeLineSeg3d** */ line, double blendCoeff);

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_startPoint(IntPtr /*const AcGeLineSeg3d**/ line);

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_midPoint(IntPtr /*const AcGeLineSeg3d**/ line);

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_endPoint(IntPtr /*const AcGeLineSeg3d**/ line);

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern double acgelineseg3d_length(IntPtr /*const AcGeLineSeg3d**/ line);
		
		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern double acgelineseg3d_lengthFromTo(IntPtr /*const AcGeLineSeg3d**/ line,
			double fromParam, double toParam, double tol);
		
		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_setPointPoint(IntPtr /*AcGeLineSeg3d**/ line, IntPtr /*const AcGePoint3d&*/ pnt1,
			IntPtr /*const AcGePoint3d&*/ pnt3);

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_setPointVector(IntPtr /*AcGeLineSeg3d**/ line, IntPtr /*const AcGePoint3d&*/ pnt,
			IntPtr /*const AcGeVector3d&*/ vec);

		/// <summary>
		/// Like the other set entry points, this returns a pointer that the callers store back into
		/// This.
		/// </summary>
		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_setCurveCurve(IntPtr /*AcGeLineSeg3d**/ line, 
			IntPtr /*const AcGeCurve3d1&*/ curve1, IntPtr /*const AcGeCurve3d2&*/ curve3, 
			out double param1, out double param3, [MarshalAs(UnmanagedType.Bool)]out bool success);

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_setCurvePoint(IntPtr /*AcGeLineSeg3d**/ line,
			IntPtr /*const AcGeCurve3d&*/ curve, IntPtr /*const AcGeCurve3d&AcGePoint3d&*/ point, 
			out double param, [MarshalAs(UnmanagedType.Bool)] out bool success);

		[DllImport("AcGeWrapper.dll", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr acgelineseg3d_assign(IntPtr /*AcGeLineSeg3d**/ lineThis, IntPtr /*const AcGeLineSeg3d&*/ lineOther);
		#endregion

		#region Constructors/Destructors:

		#region Constructors:

		public ItGeLineSeg3d()
			: base()
		{
			// A default native segment is created with no point or edge references.
			this.This = acgelineseg3d_create();
			refStartPoint = null;
			refEndPoint = null;
			refEdge = null;
		}

		public ItGeLineSeg3d(ItGeLineSeg3d line)
			: base()
		{
			// An uninitialized source is rejected before copying; the copy shares the source's
			// point and edge references.
			if(!line.Ok)
				throw new System.ArgumentNullException("line", "Source Line segment is not initialized");

			this.This = acgelineseg3d_createCopy(line);
			refStartPoint = line.refStartPoint;
			refEndPoint = line.refEndPoint;
			refEdge = line.refEdge;
		}

		public ItGeLineSeg3d(ItGePoint3d pnt, ItGeVector3d vec)
			: base()
		{
			if(pnt == null)
				throw new System.ArgumentNullException("pnt", "Source Point is not initialized");
			if(vec == null)
				throw new System.ArgumentNullException("vec", "Source Vector is not initialized");

			// Only the start reference is kept, because the end point is computed from the vector
			// and has no reference of its own.
			this.This = acgelineseg3d_createPointVector(new ItGePoint3dAlt(pnt), new ItGeVector3dAlt(vec));
			refStartPoint = pnt.reference;
			refEndPoint = null;
			refEdge = null;
		}

		public ItGeLineSeg3d(ItGePoint3d pnt1, ItGePoint3d pnt2)
			: base()
		{
			if(pnt1 == null || pnt2 == null)
				throw new System.ArgumentNullException("pnt1 or pnt2", "Source Point is not initialized");

			this.This = acgelineseg3d_createPoints(new ItGePoint3dAlt(pnt1), new ItGePoint3dAlt(pnt2));
			refStartPoint = pnt1.reference;
			refEndPoint = pnt2.reference;
			refEdge = null;
		}

		/// <summary>
		/// Adopts an existing native pointer; this object then frees it in Dispose.
		/// </summary>
		internal ItGeLineSeg3d(IntPtr _this)
			: base()
		{
			this.This = _this;
			refStartPoint = null;
			refEndPoint = null;
			refEdge = null;
		}

		#endregion

		#region Destructors:

        ~ItGeLineSeg3d()
		{
			// The finalizer frees the native segment through the same path as an explicit Dispose.
			Dispose();
		}

        public override void Dispose()
		{
			if(!Ok)
				return;

			// Zeroing This after the free keeps a later Dispose or the finalizer from freeing the
			// same pointer again, provided Ok reports false for a zero pointer.
			acgelineseg3d_free(This);
			This = IntPtr.Zero;
		}

		#endregion
		#endregion

		#region Functions:

		public ItGePlane getBisector()
		{
			ItGePlane plane = new ItGePlane();
			// The native call fills in the plane that is passed to it.
			acgelineseg3d_getBisector(this, plane);
			return plane;
		}

		public ItGePoint3d baryComb(double blendCoeff)
		{
			// The native side returns a new point pointer, which is wrapped in a new ItGePoint3d.
			IntPtr pnt = acgelineseg3d_baryComb(this, blendCoeff);
			ItGePoint3d newPnt = new ItGePoint3d(pnt);
			return newPnt;
		}
		#endregion

		#region Properties:

		public ItGePoint3d startPoint
		{
			get
			{
				// Each read makes a new point object, and the stored reference is attached because
				// the native geometry carries none.
				IntPtr pnt = acgelineseg3d_startPoint(this);
				ItGePoint3d newPnt = new ItGePoint3d(pnt);
				newPnt.reference = refStartPoint;
				return newPnt;
			}
			set
			{
				// Rebuilds the whole segment from the new start and the current end; a null value
				// throws inside set.
				this.set(value, endPoint);
				refStartPoint = value.reference;
			}
		}

		public ItGePoint3d midPoint
		{
			get
			{
				// The midpoint is computed geometry, so it carries no reference.
				IntPtr pnt = acgelineseg3d_midPoint(this);
				ItGePoint3d newPnt = new ItGePoint3d(pnt);
				return newPnt;
			}
		}

		public ItGePoint3d endPoint
		{
			get
			{
				IntPtr pnt = acgelineseg3d_endPoint(this);
				ItGePoint3d newPnt = new ItGePoint3d(pnt);
				newPnt.reference = refEndPoint;
				return newPnt;
			}
			set
			{
				this.set(startPoint, value);
				refEndPoint = value.reference;
			}
		}

		public IEnumerable<ItGePoint3d> Points
		{
			get
			{
				// Each access makes two native calls and returns fresh point objects.
				return new List<ItGePoint3d>{ startPoint, endPoint };
			}
		}

		public override List<ItGePoint3d> getSamplePoints(int numSample)
		{
			List<ItGePoint3d> vals;
			// Zero samples give an empty list and one sample gives only the start point; any other
			// count, negative ones included, goes to GetSamplePointsImpl with the two endpoints.
			if(numSample == 0)
			{
				vals = new List<ItGePoint3d>();
			}
			else if(numSample == 1)
			{
				vals = Points.Take(1).ToList();
			}
			else
			{
				vals = GetSamplePointsImpl(numSample, startPoint, endPoint);
			}

			return vals;
		}

		public virtual double length()
		{
			return acgelineseg3d_length(this);
		}

		public override double length(double fromParam, double toParam)
		{
			// The partial length uses the shared equalPoint tolerance from ItGeContext.
			return acgelineseg3d_lengthFromTo(this, fromParam, toParam, ItGeContext.Tol.equalPoint);
		}

		#endregion

		#region Modifiers:

		public ItGeLineSeg3d set(ItGePoint3d pnt, ItGeVector3d vec)
		{
			if(pnt == null)
				throw new System.ArgumentNullException("pnt", "Source Point is not initialized");
			if(vec == null)
				throw new System.ArgumentNullException("vec", "Source Vector is not initialized");

			// The end reference is cleared because the new end comes from the vector, and the edge
			// reference is cleared because the geometry changed.
			this.This = acgelineseg3d_setPointVector(this, new ItGePoint3dAlt(pnt), new ItGeVector3dAlt(vec));
			refStartPoint = pnt.reference;
			refEndPoint = null;
			refEdge = null;
			return this;
		}

		public ItGeLineSeg3d set(ItGePoint3d pnt1, ItGePoint3d pnt2)
		{
			if(pnt1 == null || pnt2 == null)
				throw new System.ArgumentNullException("pnt1 or pnt2", "Source Point is not initialized");

			// The new endpoints' references replace the old ones, and the edge reference is
			// dropped.
			this.This = acgelineseg3d_setPointPoint(this, new ItGePoint3dAlt(pnt1), new ItGePoint3dAlt(pnt2));
			refStartPoint = pnt1.reference;
			refEndPoint = pnt2.reference;
			refEdge = null;
			return this;
		}

		public ItGeLineSeg3d set(ItGeCurve3d curve1, ItGeCurve3d curve2, out double param1, out double param2, 
			out bool success)
		{
			if(!curve1.Ok || !curve2.Ok)
				throw new System.ArgumentNullException("curve1 or curve2", "Source Point is not initialized");

			// The native call reports success and the curve parameters through out values; all
			// references are cleared because the new endpoints come from the curves.
			this.This = acgelineseg3d_setCurveCurve(this, curve1, curve2, out param1, out param2, out success);
			refStartPoint = null;
			refEndPoint = null;
			refEdge = null;
			return this;
		}

		public ItGeLineSeg3d set(ItGeCurve3d curve, ItGePoint3d point, out double param, out bool success)
		{
			if(!curve.Ok)
				throw new System.ArgumentNullException("curve", "Source Point is not initialized");
			if(point == null)
				throw new System.ArgumentNullException("point", "Source Point is not initialized");

			this.This = acgelineseg3d_setCurvePoint(this, curve, new ItGePoint3dAlt(point), out param, out success);
			refStartPoint = null;
			refEndPoint = null;
			refEdge = null;
			return this;
		}

		#endregion

		#region ItGeEntity3d:

		public override bool copyFrom(ItGeEntity3d line)
		{
			// Returns false without changing anything when the source is uninitialized or is not a
			// line segment.
			if(!line.Ok || !(line is ItGeLineSeg3d))
				return false;

			// The native assign returns the pointer kept as This, after which the source's
			// references are copied over.
			this.This = acgelineseg3d_assign(this, line);
			ItGeCurve3d otherCurve = line as ItGeCurve3d;
			if(otherCurve != null)
			{
				refStartPoint = otherCurve.refStartPoint;
				refEndPoint = otherCurve.refEndPoint;
				refEdge = otherCurve.refEdge;
			}

			return true;
		}

		#region Transformers:

		public override ItGeBoundBlock3d boundBlock()
		{
			if(!Ok)
				throw new System.NullReferenceException("The Curve is not initialized");
			
			// A segment always lies inside the box spanned by its two endpoints.
			ItGeBoundBlock3d bBlock = new ItGeBoundBlock3d(startPoint, endPoint);
			return bBlock;
		}

		public override ItGeEntity3d transformBy(ItGeMatrix3d xfm)
		{
			if(!Ok)
				throw new System.NullReferenceException("This Entity is not initialized");
			
			if(xfm==null)
				throw new System.ArgumentNullException("xfm", "Source Matrix is not initialized");

			ItGePoint3d pnt1 = startPoint;
			pnt1.reference = refStartPoint;
			ItGePoint3d pnt2 = endPoint;
			pnt2.reference = refEndPoint;
			// The edge reference is saved because set(pnt1, pnt2) clears it; the point references
			// ride on pnt1 and pnt2 and are restored by set.
			string tempRefEdge = refEdge;

			// This segment is changed in place and returned, not copied.
			pnt1.transformBy(xfm);
			pnt2.transformBy(xfm);
			this.set(pnt1, pnt2);
			refEdge = tempRefEdge;
			return this;
		}

		public override ItGeEntity2d copy2d()
		{
			// The z coordinate is dropped; references are copied both onto the 2D points and onto
			// the new 2D segment.
			ItGePoint2d pnt1 = new ItGePoint2d(startPoint.x, startPoint.y);
			pnt1.reference = startPoint.reference;
			ItGePoint2d pnt2 = new ItGePoint2d(endPoint.x, endPoint.y);
			pnt2.reference = endPoint.reference;
			ItGeLineSeg2d line2d = new ItGeLineSeg2d(pnt1, pnt2);
			line2d.refStartPoint = refStartPoint;
			line2d.refEndPoint = refEndPoint;
			line2d.refEdge = refEdge;
			return line2d;
		}
		#endregion
		#region Operators:

		public override string ToString()
		{
			// Start and end are read separately, so the native side is queried once for each.
			string str = "LineSeg3d: " + startPoint?.ToString() + " --> " + endPoint?.ToString();
			return str;
		}

		#endregion
		#endregion

		#region Conversions:

		public override Curve asRevitCurve(Application app)
		{
			// Segments whose endpoint distance passes the Le check against app.ShortCurveTolerance
			// give null instead of a Revit line, so callers must handle a null curve.
			if(startPoint.distanceTo(endPoint).Le(app.ShortCurveTolerance))
				return null;

			// The points are handed to Line.CreateBound through a conversion from ItGePoint3d.
			return Line.CreateBound(startPoint, endPoint);
		}

		#endregion

		#region Intersections:

		public bool overlap2D(ItGeLineSeg3d line,
			out ItGeLineSeg3d overlap1, out ItGeLineSeg3d overlap2)
		{
			overlap1 = overlap2 = null;
			// Both lines are on the same plane :
			ItGeLinearEnt3d overlapLine;
			// The first attempt tests for overlap in 3D; on success both outputs are separate
			// copies of the same overlap.
			if(overlap(line, out overlapLine))
			{
				overlap1 = overlapLine.copy() as ItGeLineSeg3d;
				overlap2 = overlapLine.copy() as ItGeLineSeg3d;
				return true;
			}

			// Otherwise project both on Z - 0 plane :
			ItGeMatrix3d xfmThis = ItGeMatrix3d.translation(-startPoint.z * ItGeVector3d.kZAxis);
			// Each segment is shifted down by its own start z, so a segment with equal end heights
			// lands on z = 0; for example, a start at z = 5 gives a translation of (0, 0, -5).
			ItGeMatrix3d xfmOther = ItGeMatrix3d.translation(-line.startPoint.z * ItGeVector3d.kZAxis);
			// Clones are transformed so that neither input segment is moved.
			ItGeLineSeg3d thisClone = copy() as ItGeLineSeg3d;
			ItGeLineSeg3d lineClone = line.copy() as ItGeLineSeg3d;

			// If either copy is not a line segment, the method reports no overlap.
			if(thisClone == null || lineClone == null)
				return false;

			// The 2D overlap is tested on the flattened clones.
			thisClone.transformBy(xfmThis);
			lineClone.transformBy(xfmOther);

			// Now again get intersection :
			if(thisClone.overlap(lineClone, out overlapLine))
			{
				// overlap1 and overlap2 start as the same flattened overlap and are then lifted
				// separately.
				overlap1 = overlapLine.copy() as ItGeLineSeg3d;
				overlap2 = overlapLine.copy() as ItGeLineSeg3d;
				// Transform back to actual spot :
				overlap1.transformBy(xfmThis.inverse());
				// Each copy is moved back by its own segment's inverse shift, so with this segment
				// at z = 5 and the other at z = 2, overlap1 ends at z = 5 and overlap2 at z = 2.
				overlap2.transformBy(xfmOther.inverse());
				return true;
			}

			// No overlap in 3D or after flattening leaves both outputs null.
			return false;
		}

		#endregion
	}
}
