/*
 * Extension methods on lists of geometry objects. Most of them apply one per-element operation
 * (transform, translate, rotate, a containment or distance query) and hand back the same list,
 * returning null or a not-found value when the list is null. The bounding helpers fold per-element
 * boxes or rectangles by extending the first one with the min and max corners of each later one.
 * The polyline-list operations build on the per-polyline operators +, - and & and on each other:
 * subtract uses extents and copyFrom, getSingleKontur calls getContour, and getContour may pass
 * its faces to merge, which projects them onto a plane before uniting them. Outline goes through
 * AlignedBoundBlock, Combine, getDimensions and GetRectanglePoints to turn one combined box into a
 * closed rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Jalranix.ZALRERIO.Geometry
{
	public static class ItGeometryExtensions
	{
		/// <summary>
		/// Each segment is changed in place through its own transformBy. The list returned is the
		/// same instance that was passed in, so calls can be chained. A null list gives null.
		/// </summary>
		public static List<ItGeLineSeg2d> transformBy(this List<ItGeLineSeg2d> arrayLineSeg, ItGeMatrix2d mat)
		{
			if (arrayLineSeg == null)
				return null;
			for (int i = 0; i < arrayLineSeg.Count; i++)
				arrayLineSeg[i].transformBy(mat);

			return arrayLineSeg;
		}

		/// <summary>
		/// Uses the same in-place, chainable pattern as transformBy and shifts every segment by
		/// translateVec.
		/// </summary>
		public static List<ItGeLineSeg2d> translateBy(this List<ItGeLineSeg2d> arrayLineSeg, ItGeVector2d translateVec)
		{
			if (arrayLineSeg == null)
				return null;
			for (int i = 0; i < arrayLineSeg.Count; i++)
				arrayLineSeg[i].translateBy(translateVec);

			return arrayLineSeg;
		}

		/// <summary>
		/// Rotates each segment in place by angle. sort relies on this to move the list into a
		/// frame where dir lies along x and back out again.
		/// </summary>
		public static List<ItGeLineSeg2d> rotateBy(this List<ItGeLineSeg2d> arrayLineSeg, double angle)
		{
			if (arrayLineSeg == null)
				return null;
			for (int i = 0; i < arrayLineSeg.Count; i++)
				arrayLineSeg[i].rotateBy(angle);

			return arrayLineSeg;
		}

		/// <summary>
		/// The lines are rotated by -dir.angle so that dir lies along x, sorted with
		/// LineSeg2dComparer, and rotated back. In between, start and end are swapped where start
		/// lies to the right of end.
		/// </summary>
		public static void sort(this List<ItGeLineSeg2d> arrayLines, ItGeVector2d dir)
		{
			// The angle is read once, so the forward rotation and the final rotation back use
			// exactly opposite values.
			double angle = dir.angle();
			arrayLines.rotateBy(-angle);

			LineSeg2dComparer comparer = new LineSeg2dComparer();
			arrayLines.Sort(comparer);

			for (int i = 0; i < arrayLines.Count; i++)
			{
				// In the rotated frame, a segment whose start has the larger x gets both
				// coordinates of its ends swapped, so every segment then runs toward +x. For
				// example, start (5,0) and end (2,1) become start (2,1) and end (5,0). The swap
				// runs after Sort, so the comparer saw the segments before they were swapped.
				if (arrayLines[i].startPoint.x > arrayLines[i].endPoint.x)
				{
					double temp = arrayLines[i].startPoint.x;
					arrayLines[i].startPoint.x = arrayLines[i].endPoint.x;
					arrayLines[i].endPoint.x = temp;
					temp = arrayLines[i].startPoint.y;
					arrayLines[i].startPoint.y = arrayLines[i].endPoint.y;
					arrayLines[i].endPoint.y = temp;
				}
			}
			// Rotating back by the stored angle restores the placement, so only the order and
			// direction of the segments differ from the input.
			arrayLines.rotateBy(angle);
		}

		/// <summary>
		/// Generic over any ItGeEntity3d type, so a list of a derived type can be transformed
		/// without casting. Each element changes in place and the same list is returned.
		/// </summary>
		public static List<T> transformBy<T>(this List<T> curves, ItGeMatrix3d mat) where T : ItGeEntity3d
		{
			if (curves == null)
				return null;
			for (int i = 0; i < curves.Count; i++)
				curves[i].transformBy(mat);

			return curves;
		}

		/// <summary>
		/// The 3D counterpart of the segment translateBy: it works in place and passes a null list
		/// through as null.
		/// </summary>
		public static List<ItGeLineSeg3d> translateBy(this List<ItGeLineSeg3d> arrayLineSeg, ItGeVector3d translateVec)
		{
			if (arrayLineSeg == null)
				return null;
			for (int i = 0; i < arrayLineSeg.Count; i++)
				arrayLineSeg[i].translateBy(translateVec);

			return arrayLineSeg;
		}

		/// <summary>
		/// Accepts any IEnumerable and walks it once. The first curve's box seeds a new block built
		/// from it, and every later box grows that block through its min and max corners. A null
		/// input or an empty sequence returns null.
		/// </summary>
		public static ItGeBoundBlock3d boundBlock(this IEnumerable<ItGeCurve3d> arrayCurves)
		{
			ItGeBoundBlock3d theBox = null;
			if (arrayCurves == null)
				return null;
			foreach (ItGeCurve3d curve in arrayCurves)
			{
				ItGeBoundBlock3d box = curve.boundBlock();
				if (theBox == null)
					theBox = new ItGeBoundBlock3d(box);
				else
				{
					theBox.extend(box.minPoint);
					theBox.extend(box.maxPoint);
				}
			}
			return theBox;
		}

		/// <summary>
		/// Uses the same fold as the 3D overload, over a List of 2D curves. An empty list also
		/// yields null.
		/// </summary>
		public static ItGeBoundBlock2d boundBlock(this List<ItGeCurve2d> arrayCurves)
		{
			ItGeBoundBlock2d theBox = null;
			if (arrayCurves == null)
				return null;
			for (int i = 0; i < arrayCurves.Count; i++)
			{
				ItGeBoundBlock2d box = arrayCurves[i].boundBlock();
				if (theBox == null)
					theBox = new ItGeBoundBlock2d(box);
				else
				{
					theBox.extend(box.minPoint);
					theBox.extend(box.maxPoint);
				}
			}
			return theBox;
		}

		/// <summary>
		/// Transforms every 2D curve in place with the 2D matrix and returns the same list.
		/// </summary>
		public static List<ItGeCurve2d> transformBy(this List<ItGeCurve2d> arrayCurves, ItGeMatrix2d mat)
		{
			if (arrayCurves == null)
				return null;
			for (int i = 0; i < arrayCurves.Count; i++)
				arrayCurves[i].transformBy(mat);

			return arrayCurves;
		}

		/// <summary>
		/// Translates every 2D curve in place and returns the same list.
		/// </summary>
		public static List<ItGeCurve2d> translateBy(this List<ItGeCurve2d> arrayCurves, ItGeVector2d translateVec)
		{
			if (arrayCurves == null)
				return null;
			for (int i = 0; i < arrayCurves.Count; i++)
				arrayCurves[i].translateBy(translateVec);

			return arrayCurves;
		}

		/// <summary>
		/// Rotates every 2D curve in place by angle and returns the same list.
		/// </summary>
		public static List<ItGeCurve2d> rotateBy(this List<ItGeCurve2d> arrayCurves, double angle)
		{
			if (arrayCurves == null)
				return null;
			for (int i = 0; i < arrayCurves.Count; i++)
				arrayCurves[i].rotateBy(angle);

			return arrayCurves;
		}

		/// <summary>
		/// Applies a 2D matrix to each polyline in place.
		/// </summary>
		public static List<ItGePolyline2d> transformBy(this List<ItGePolyline2d> arrayPoly, ItGeMatrix2d mat)
		{
			if (arrayPoly == null)
				return null;
			for (int i = 0; i < arrayPoly.Count; i++)
				arrayPoly[i].transformBy(mat);

			return arrayPoly;
		}

		/// <summary>
		/// The 3D-matrix overload of the polyline transform. It also works element by element, in
		/// place.
		/// </summary>
		public static List<ItGePolyline2d> transformBy(this List<ItGePolyline2d> arrayPoly, ItGeMatrix3d mat)
		{
			if (arrayPoly == null)
				return null;
			for (int i = 0; i < arrayPoly.Count; i++)
				arrayPoly[i].transformBy(mat);

			return arrayPoly;
		}

		/// <summary>
		/// Collinear points are removed from polyCorrected, which is a polyline constructed from
		/// poly, rather than from poly itself. The result is true only when exactly four curves
		/// remain, for example a rectangle drawn with an extra midpoint on one side. Any other
		/// count returns false, while polyCorrected still holds the reduced polyline.
		/// </summary>
		public static bool removeCollinearPoints(this ItGePolyline2d poly, out ItGePolyline2d polyCorrected)
		{
			polyCorrected = new ItGePolyline2d(poly);
			polyCorrected.removeCollinearPoints();
			if (polyCorrected.numCurves != 4)
				return false;
			return true;
		}

		/// <summary>
		/// Returns the index of the first polyline that reports pt inside, with bContour passed on
		/// to each check. It returns -1 when no polyline contains the point or the list is null.
		/// Later polylines are not tested, so with nested polylines the list order decides which
		/// index comes back.
		/// </summary>
		public static int isInside(this List<ItGePolyline2d> arrayPoly, ItGePoint2d pt, bool bContour)
		{
			int result = -1;
			if (arrayPoly == null)
				return result;
			for (int i = 0; i < arrayPoly.Count; i++)
			{
				if (arrayPoly[i].isInside(pt, bContour))
				{
					result = i;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// The same first-match search for a 3D point.
		/// </summary>
		public static int isInside(this List<ItGePolyline2d> arrayPoly, ItGePoint3d pt, bool bContour)
		{
			int result = -1;
			if (arrayPoly == null)
				return result;
			for (int i = 0; i < arrayPoly.Count; i++)
			{
				if (arrayPoly[i].isInside(pt, bContour))
				{
					result = i;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true as soon as any polyline reports pt on it. A null or empty list gives false.
		/// </summary>
		public static bool isOn(this List<ItGePolyline2d> arrayPoly, ItGePoint2d pt)
		{
			if (arrayPoly == null)
				return false;
			foreach (ItGePolyline2d poly in arrayPoly)
			{
				if (poly.isOn(pt))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The same any-match test for a 3D point.
		/// </summary>
		public static bool isOn(this List<ItGePolyline2d> arrayPoly, ItGePoint3d pt)
		{
			if (arrayPoly == null)
				return false;
			foreach (ItGePolyline2d poly in arrayPoly)
			{
				if (poly.isOn(pt))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The smallest distance over all polylines, with the closest polyline's position in the list
		/// and its closest segment; on equal distances the earlier polyline is kept. It returns false
		/// with index -1 when no polyline gives a distance, or for a null list.
		/// </summary>
		public static bool getMinimumDistanceTo(this List<ItGePolyline2d> arrayPoly, ItGePoint2d pt, out double dMinDist, out int iClosestPolyIndex, out int iClosestSegIndex)
		{
			dMinDist = 0;
			iClosestPolyIndex = -1;
			iClosestSegIndex = -1;
			if (arrayPoly == null)
				return false;
			for (int i = 0; i < arrayPoly.Count; i++)
			{
				// The first distance found is always taken, because iClosestPolyIndex is still
				// negative, so the initial dMinDist of 0 never blocks it. Later distances replace
				// it only when Lt holds. For example, distances 3, 2, 2 end with index 1.
				if (arrayPoly[i].getMinimumDistanceTo(pt, out double dist, out int iSeg) && (iClosestPolyIndex < 0 || dist.Lt(dMinDist)))
				{
					dMinDist = dist;
					iClosestPolyIndex = i;
					iClosestSegIndex = iSeg;
				}
			}
			return iClosestPolyIndex >= 0;
		}

		public static bool getMinimumDistanceTo(this List<ItGePolyline2d> arrayPoly, ItGePoint3d pt, out double dMinDist, out int iClosestPolyIndex, out int iClosestSegIndex)
		{
			dMinDist = 0;
			iClosestPolyIndex = -1;
			iClosestSegIndex = -1;
			if (arrayPoly == null)
				return false;
			for (int i = 0; i < arrayPoly.Count; i++)
			{
				// Selection here works as in the 2D-point overload.
				if (arrayPoly[i].getMinimumDistanceTo(pt, out double dist, out int iSeg) && (iClosestPolyIndex < 0 || dist.Lt(dMinDist)))
				{
					dMinDist = dist;
					iClosestPolyIndex = i;
					iClosestSegIndex = iSeg;
				}
			}
			return iClosestPolyIndex >= 0;
		}

		/// <summary>
		/// Marks a polyline as a hole when any other polyline in the list contains it, testing
		/// every ordered pair. With a normal given, polylines whose normal is not parallel to it
		/// are skipped on both sides of a pair. This method only ever sets isHole to true, so flags
		/// set before the call stay set. The list must not be null.
		/// </summary>
		public static void markHoles(this List<ItGePolyline2d> arrayPoly, ItGeVector3d normal = null)
		{
			for (int i = 0; i < arrayPoly.Count; i++)
			{
				if (normal != null && !arrayPoly[i].normal.isParallelTo(normal))
					continue;
				for (int j = 0; j < arrayPoly.Count; j++)
				{
					if (i == j)
						continue;
					if (normal != null && !arrayPoly[j].normal.isParallelTo(normal))
						continue;
					if (arrayPoly[i].isContainedBy(arrayPoly[j]))
					{
						arrayPoly[i].isHole = true;
						// One containing polyline is enough, so the inner search stops.
						break;
					}
				}
			}
		}

		/// <summary>
		/// The first polyline's extents rectangle is taken as is and then extended by the
		/// bottom-left and upper-right corners of each later rectangle. An empty list returns null.
		/// A null list is not checked for.
		/// </summary>
		public static ItGeRectangle extents(this List<ItGePolyline2d> arrayPoly)
		{
			ItGeRectangle rect = null;
			for (int i = 0; i < arrayPoly.Count; i++)
			{
				if (rect == null)
					rect = arrayPoly[i].extents;
				else
				{
					ItGeRectangle rect2 = arrayPoly[i].extents;
					rect.extend(rect2.bottomLeft);
					rect.extend(rect2.upperRight);
				}
			}
			return rect;
		}

		public static ItGeBoundBlock3d getBoundBlock(this List<ItGePolyline2d> arrayPoly, bool bBox = false, ItGeMatrix3d matWcsToEcs = null)
		{
			if (arrayPoly == null)
				return null;
			// A WCS-to-ECS matrix forces the per-polyline boxes to be fetched with the
			// major-direction option on, whatever bBox says. In that case bBox only decides the
			// final setToBox call.
			bool bGetBoxMajorDirection = bBox;
			if (matWcsToEcs != null)
				bGetBoxMajorDirection = true;

			ItGeBoundBlock3d result = null;
			for (int i = 0; i < arrayPoly.Count; i++)
			{
				if (result == null)
				{
					// Each box is moved into the ECS before merging, so the extend calls compare
					// coordinates in one frame.
					result = arrayPoly[i].getBoundBlock(true, bGetBoxMajorDirection);
					if (matWcsToEcs != null)
						result.transformBy(matWcsToEcs);
				}
				else
				{
					ItGeBoundBlock3d temp = arrayPoly[i].getBoundBlock(true, bGetBoxMajorDirection);
					if (matWcsToEcs != null)
						temp.transformBy(matWcsToEcs);

					result.extend(temp.minPoint);
					result.extend(temp.maxPoint);
				}
			}
			// After combining, setToBox(bBox) is applied in the ECS, and the inverse matrix then
			// returns the block to world coordinates. For an empty list this is skipped because
			// result stays null.
			if (matWcsToEcs != null && result != null)
			{
				result.setToBox(bBox);
				result.transformBy(matWcsToEcs.inverse());
			}
			return result;
		}

		/// <summary>
		/// Returns null for an empty list or when no combined box can be built. Otherwise the box's
		/// corners become a closed five-point rectangle, which is turned into a 3D polyline and
		/// then into a 2D polyline.
		/// </summary>
		public static ItGePolyline2d Outline(this List<ItGePolyline2d> lstContours)
		{
			if (lstContours.none())
				return null;

			// create out of bound block a rectangle 
			var alignedBoundBlock = lstContours.AlignedBoundBlock();
			if (alignedBoundBlock == null)
				return null;
			getDimensions(alignedBoundBlock, out var pt0, out var dX, out var dY, out var xAxis, out var yAxis);

			var result = GetRectanglePoints(pt0, dY, yAxis, dX, xAxis);

			// create polyline from rectancle
			var poly3d = new ItGePolyline3d(result);
			var poly = new ItGePolyline2d(poly3d);
			return poly;
		}

		public static ItGeBoundBlock3d AlignedBoundBlock(this List<ItGePolyline2d> lstContours)
		{
			// Each contour is converted to a 3D polyline to reach its boundBlock, and Combine
			// folds the boxes. Combine extends the first box of its list, so the block returned is
			// that object.
			List<ItGePolyline3d> polylines = lstContours.Select(pl => pl.convertToPolyline3d()).ToList();

			List<ItGeBoundBlock3d> arrBboxes = polylines.Select(p3d => p3d.boundBlock).ToList();

			var box = arrBboxes.Combine();
			return box;
		}

		/// <summary>
		/// The five points run from the origin along yAxis, across to the far corner, back along
		/// xAxis, and to the origin again to close the loop. For example, origin (0,0,0), dX 4 on x
		/// and dY 2 on y give (0,0,0), (0,2,0), (4,2,0), (4,0,0), (0,0,0).
		/// </summary>
		static List<ItGePoint3d> GetRectanglePoints(ItGePoint3d boxOrigin, double dY, ItGeVector3d yAxis, double dX, ItGeVector3d xAxis)
		{
			var result = new List<ItGePoint3d>()
			{
				boxOrigin,
				boxOrigin + dY * yAxis,
				boxOrigin + dX * xAxis + dY * yAxis,
				boxOrigin + dX * xAxis,
				boxOrigin,
			};
			return result;
		}

		/// <summary>
		/// The ranges are the per-coordinate differences between the max and min points. When the z
		/// range does not Eq 0, the second side uses the z range and zAxis; otherwise it uses the y
		/// range and yAxis. For example, min (0,0,0) and max (4,3,2) give dX 4 and dY 2 along
		/// zAxis, while max (4,3,0) gives dY 3 along yAxis.
		/// </summary>
		static void getDimensions(ItGeBoundBlock3d box3d, out ItGePoint3d boxOrigin, out double dX, out double dY, out ItGeVector3d xAxis, out ItGeVector3d yAxis)
		{
			boxOrigin = box3d.origin; // origin is min point actually
			var zRange = box3d.maxPoint.z - box3d.minPoint.z;
			var yRange = box3d.maxPoint.y - box3d.minPoint.y;
			var xRange = box3d.maxPoint.x - box3d.minPoint.x;
			bool isFlat = !zRange.Eq(0);

			dX = xRange;
			dY = isFlat ? zRange : yRange;

			xAxis = box3d.xAxis;
			yAxis = isFlat ? box3d.zAxis : box3d.yAxis;
		}

		/// <summary>
		/// Appends to arrayPolyThis a new polyline filled by copyFrom for each source element.
		/// Existing elements are kept, so repeated calls accumulate. A null target returns null,
		/// and arrayPolyToCopy must not be null.
		/// </summary>
		public static List<ItGePolyline2d> copyFrom(this List<ItGePolyline2d> arrayPolyThis, List<ItGePolyline2d> arrayPolyToCopy)
		{
			if (arrayPolyThis == null)
				return null;
			for (int i = 0; i < arrayPolyToCopy.Count; i++)
			{
				ItGePolyline2d poly = new ItGePolyline2d();
				poly.copyFrom(arrayPolyToCopy[i]);
				arrayPolyThis.Add(poly);
			}
			return arrayPolyThis;
		}

		public static List<ItGePolyline2d> add(this List<ItGePolyline2d> arrayPoly1, List<ItGePolyline2d> arrayPoly2)
		{
			// With at most one polyline in total no union is needed. The result then holds a
			// polyline constructed from the one that exists, or is empty when both lists are
			// empty.
			if (arrayPoly1.Count + arrayPoly2.Count <= 1)
			{
				List<ItGePolyline2d> result = new List<ItGePolyline2d>();
				if (arrayPoly1.Count > 0)
					result.Add(new ItGePolyline2d(arrayPoly1[0]));
				if (arrayPoly2.Count > 0)
					result.Add(new ItGePolyline2d(arrayPoly2[0]));
				return result;
			}

			var polylines = new List<ItGePolyline2d>();
			polylines.AddRange(arrayPoly1);
			polylines.AddRange(arrayPoly2);
			if (polylines.Count < 1)
				return new List<ItGePolyline2d>();
			var polyline1 = polylines[0];
			if (polyline1 == null)
				return new List<ItGePolyline2d>();

			// The first polyline is taken out of the combined list and united with all the others
			// through the polyline + list operator.
			polylines.RemoveAt(0);
			return polyline1 + polylines;
		}

		public static List<ItGePolyline2d> intersect(this List<ItGePolyline2d> arrayPoly1, List<ItGePolyline2d> arrayPoly2)
		{
			// Returns null when arrayPoly2.none() holds. Otherwise each polyline of the first list
			// is intersected with the whole second list and the pieces are concatenated. A null
			// from any single & makes the whole call return null, and pieces already gathered are
			// dropped.
			if (arrayPoly2.none())
				return null;

			List<ItGePolyline2d> resultArray = new List<ItGePolyline2d>();
			for (int i = 0; i < arrayPoly1.Count; i++)
			{
				List<ItGePolyline2d> result = arrayPoly1[i] & arrayPoly2;
				if (result == null)
					return null;
				resultArray.AddRange(result);
			}
			return resultArray;
		}

		public static List<ItGePolyline2d> subtract(this List<ItGePolyline2d> arrayPoly1, List<ItGePolyline2d> arrayPoly2)
		{
			ItGeRectangle rect1 = arrayPoly1.extents();
			ItGeRectangle rect2 = arrayPoly2.extents();
			// When the overall extents of the two lists do not interfere, the result is copies of
			// arrayPoly1 and no boolean operation runs.
			if (rect1.interfere(rect2) == ItGeRectangle.InterferenceType.nNotInterfere)
			{
				List<ItGePolyline2d> result = new List<ItGePolyline2d>();
				result.copyFrom(arrayPoly1);
				return result;
			}

			List<ItGePolyline2d> resultArray = new List<ItGePolyline2d>();
			for (int i = 0; i < arrayPoly1.Count; i++)
			{
				// Each polyline has the whole second list subtracted from it. The pieces are
				// appended as copies, and a null from any subtraction makes the call return null.
				List<ItGePolyline2d> result = arrayPoly1[i] - arrayPoly2;
				if (result == null)
					return null;
				resultArray.copyFrom(result);
			}
			return resultArray;
		}

		public static List<ItGePolyline2d> getContour(this List<ItGePolyline2d> arrayPoly, ItGeVector3d viewDir, bool bConsiderSlantedFaces = false, bool bMerge = false, bool bHiddenFaces = true, ItGeMatrix3d transform = null, ItGePoint3d ptProjPlane = null)
		{
			var arrayPolyForProj = new List<ItGePolyline2d>();
			foreach (var poly in arrayPoly)
			{
				var dp = poly.normal.dotProduct(viewDir);
				// With bConsiderSlantedFaces, any face whose normal has a negative dot product
				// with viewDir is kept. Otherwise only a dot product that is Eq to -1.0 counts,
				// which for unit vectors means the face looks straight back at the viewer.
				if ((bConsiderSlantedFaces && dp.Lt(0)) ||
					(!bConsiderSlantedFaces && dp.Eq(-1.0)))
				{
					arrayPolyForProj.Add(new ItGePolyline2d(poly));
					// Unless the caller supplied a projection point, the first selected face's
					// start point fixes the plane used for merging.
					if (bMerge && ptProjPlane == null)
						ptProjPlane = new ItGePoint3d(poly.startPoint3d);
				}
			}

			if (bHiddenFaces && arrayPolyForProj.Count > 1)
			{
				var tmpArrayPoly = new List<ItGePolyline2d>();
				var plToBeRemoved = new List<ItGePolyline2d>();
				// The hidden-face pass runs from the last face to the first. A line from each
				// face's box midpoint, moved into world coordinates by the face's ecs, runs along
				// -viewDir and is tested against the plane of every other face.
				for (int i = arrayPolyForProj.Count - 1; i >= 0; i--)
				{
					var box1 = arrayPolyForProj[i].boundBlock;
					ItGePoint3d pt = new ItGePoint3d(box1.midPoint.x, box1.midPoint.y, 0);
					pt.transformBy(arrayPolyForProj[i].ecs);
					ItGeLine3d line3d = new ItGeLine3d(pt, -viewDir);

					for (int j = 0; j < arrayPolyForProj.Count; j++)
					{
						if (i != j && line3d.intersectWith(arrayPolyForProj[j].plane, out var ptInter))
						{
							// The same point is also considered as intersection
							if (ptInter.isEqualTo(pt))
								continue;

							// On a hit at a positive parameter inside face j, a copy of face i is
							// shifted onto j's plane, j is subtracted from it, and the remaining
							// pieces are shifted back. Face i is queued for removal. If nothing
							// remains, face i is removed at once and no more faces are tested
							// against it.
							if (line3d.paramOf(ptInter).Gt(0) && arrayPolyForProj[j].isInside(ptInter, true))
							{
								ItGePolyline2d plTransf = new ItGePolyline2d(arrayPolyForProj[i]);
								var closestPoint = line3d.closestPointTo(pt);
								var transl = ptInter - closestPoint;
								plTransf.origin += transl;

								var plDiff = plTransf - arrayPolyForProj[j];

								plToBeRemoved.Add(arrayPolyForProj[i]);
								if (plDiff.none())
								{
									arrayPolyForProj.RemoveAt(i);
									break;
								}

								plDiff.ForEach(cr => cr.origin -= transl);
								tmpArrayPoly.AddRange(plDiff);
							}
						}
					}
				}
				// Faces queued for removal are dropped and their visible pieces appended only
				// after the loops, so the pass never iterates over pieces it has just created.
				arrayPolyForProj.RemoveAll(p => plToBeRemoved.Contains(p));
				arrayPolyForProj.AddRange(tmpArrayPoly);
			}

			// The merged branch returns early, so transform is applied only to output that was not
			// merged.
			if (bMerge)
			{
				ItGePlane projPlane = new ItGePlane(ptProjPlane, -viewDir);
				return arrayPolyForProj.merge(projPlane);
			}
			if (transform != null)
				arrayPolyForProj.transformBy(transform);

			return arrayPolyForProj;
		}

		public static List<ItGePolyline2d> merge(this List<ItGePolyline2d> arrayPoly, ItGePlane projPlane)
		{
			// Each polyline's points are projected onto projPlane along its normal and rebuilt as
			// a 3D polyline that keeps the closed flag, then as a 2D polyline with the plane
			// normal. The first projected polyline is united with the rest; with zero or one
			// polyline the projected list is returned as is.
			ItGeMatrix3d mat = ItGeMatrix3d.projection(projPlane, -projPlane.normal);
			var arrayPoly2d = new List<ItGePolyline2d>();
			foreach (var poly in arrayPoly)
			{
				poly.getPoints(out List<ItGePoint3d> arrPts);
				var result = new List<ItGePoint3d>();
				foreach (var pt in arrPts)
				{
					pt.transformBy(mat);
					result.Add(pt);
				}
				var poly3d = new ItGePolyline3d(result, poly.isClosed);
				var poly2d = new ItGePolyline2d(poly3d, projPlane.normal);
				arrayPoly2d.Add(poly2d);
			}
			if (arrayPoly2d.Count <= 1)
				return arrayPoly2d;
			var poly1 = new ItGePolyline2d(arrayPoly2d[0]);
			arrayPoly2d.RemoveAt(0);
			return poly1 + arrayPoly2d;
		}

		public static ItGePolyline2d getSingleKontur(this List<ItGePolyline2d> arrayPoly, ItGeVector3d viewDir, bool bConsiderSlantedFaces = false, bool bMerge = false, ItGeMatrix3d transform = null, ItGePoint3d ptProjPlane = null)
		{
			// Calls getContour with hidden-face removal off. A single contour is returned
			// directly. With several, the first one whose area is the greatest by Gt wins, and if
			// no area exceeds 0 the first contour is returned. For example, areas 5, 8, 8 pick
			// index 1.
			var result = arrayPoly.getContour(viewDir, bConsiderSlantedFaces, bMerge, false, transform, ptProjPlane);
			if (result == null || result.Count < 1)
				return null;
			if (result.Count == 1)
				return result[0];
			int iIndexMaxArea = -1;
			double dMaxArea = 0;
			var arrayMoreAreaThanMax = new List<ItGePolyline2d>();
			for (int i = 0; i < result.Count; i++)
			{
				var dArea = result[i].area;
				if (dArea.Gt(dMaxArea))
				{
					dMaxArea = dArea;
					iIndexMaxArea = i;
				}
			}
			if (iIndexMaxArea < 0)
				iIndexMaxArea = 0;
			return result[iIndexMaxArea];
		}

		public static bool intersectWith(this List<ItGePolyline2d> arrayPoly, ItGeCurve2d curve, out List<ItGePoint2d> points)
		{
			// points is created on the first hit and stays null when no polyline intersects the
			// curve. Because bRes is accumulated with |=, AddRange runs for every polyline from
			// the first hit onward.
			points = null;
			bool bRes = false;
			foreach (var poly in arrayPoly)
			{
				bRes |= poly.intersectWith(curve, out var pts);
				if (bRes)
				{
					points = points ?? new List<ItGePoint2d>();
					points.AddRange(pts);
				}
			}
			return bRes;
		}

		public static bool intersectWith(this List<ItGePolyline2d> arrayPoly, ItGeCurve3d curve, out List<ItGePoint3d> points)
		{
			// This overload collects 3D points in the same way.
			points = null;
			bool bRes = false;
			foreach (var poly in arrayPoly)
			{
				bRes |= poly.intersectWith(curve, out var pts);
				if (bRes)
				{
					points = points ?? new List<ItGePoint3d>();
					points.AddRange(pts);
				}
			}
			return bRes;
		}

		public static string toString(this List<ItGePolyline2d> list)
		{
			StringBuilder content = new StringBuilder(string.Empty);
			return content.ToString();
		}

		public static string toString(this List<ItGePolyline3d> list)
		{
			StringBuilder content = new StringBuilder(string.Empty);
			return content.ToString();
		}

		public static bool getInterSegments(this List<ItGePolyline2d> arrayPoly, ItGeCurve2d curve, out List<ItGeCurve2d> arrSegments, bool bInner = true)
		{
			arrSegments = new List<ItGeCurve2d>();
			// Pieces from every polyline are collected. The result is false if any polyline's call
			// fails, but the pieces from the other polylines are still kept.
			bool bRes = true;
			foreach (var poly in arrayPoly)
			{
				if (poly.getInterSegments(curve, out var segments, bInner))
					arrSegments.AddRange(segments);
				else
					bRes = false;
			}
			return bRes;
		}

		public static bool getInterSegments(this List<ItGePolyline2d> arrayPoly, ItGeCurve3d curve, out List<ItGeCurve3d> arrSegments, bool bInner = true)
		{
			arrSegments = new List<ItGeCurve3d>();
			// The 3D-curve overload collects pieces in the same way.
			bool bRes = true;
			foreach (var poly in arrayPoly)
			{
				if (poly.getInterSegments(curve, out var segments, bInner))
					arrSegments.AddRange(segments);
				else
					bRes = false;
			}
			return bRes;
		}

		public static bool getInterSegments(this List<ItGePolyline2d> arrayPoly, ItGeLineSeg3d segment, out List<ItGeLineSeg3d> arrSegments, bool bInner = true)
		{
			arrSegments = new List<ItGeLineSeg3d>();

			// A null segment gives false and an empty list. Otherwise the segment is split at its
			// intersections with the polylines and at its own end points, and each span is kept or
			// dropped by a test at its midpoint. The kept parameters are then paired into output
			// segments, and the result is true only if at least one segment comes out.
			if (segment.isNull())
				return false;

			if (arrayPoly.intersectWith(segment, out var points))
			{
				points.Add(segment.startPoint);
				points.Add(segment.endPoint);
				bool bSorted = true;

				// Bubble sort of the intersection points by their parameter along the segment.
				// The segment's own end points take part as well.
				while (bSorted)
				{
					bSorted = false;
					for (int i = 0; i < points.Count - 1; i++)
					{
						var param1 = segment.paramOf(points[i]);
						var param2 = segment.paramOf(points[i + 1]);
						if (param2 < param1)
						{
							var ptTmp = points[i];
							points[i] = points[i + 1];
							points[i + 1] = ptTmp;
							bSorted = true;
						}
					}
				}

				#region Get non-duplicated segments
				// Kept spans are stored as start and end parameters. When a kept span starts where
				// the stored previous end lies (param1 Eq to a stored value), that end is removed
				// instead of adding param1, so touching spans join. For example, with 0, 0.3, 0.6,
				// 1 and the first two spans kept, the list ends as 0, 0.6.
				List<double> parameters = new List<double>();
				if (points.isNotNull() && points.Count > 1)
				{
					for (int i = 0; i < points.Count - 1; i++)
					{
						var param1 = segment.paramOf(points[i]);
						var param2 = segment.paramOf(points[i + 1]);
						var midPt = segment.evalPoint((param1 + param2) / 2);
						// A midpoint counts as inside a hole only strictly, with bContour false,
						// but as inside a solid polyline including its contour. With bInner, spans
						// inside a solid and outside every hole are kept; otherwise the complement
						// is kept.
						bool bInsideHole = arrayPoly.Any(pl => pl.isInside(midPt, false) && pl.isHole);
						bool bInsidePoly = arrayPoly.Any(pl => pl.isInside(midPt, true) && !pl.isHole);
						var iDupl = parameters.FindIndex(item => item.Eq(param1));
						if (bInner)
						{
							if (bInsidePoly && !bInsideHole)
							{
								if (iDupl > -1)
									parameters.RemoveAt(iDupl);
								else
									parameters.Add(param1);
								parameters.Add(param2);
							}
						}
						else
						{
							if (!bInsidePoly || bInsideHole)
							{
								if (iDupl > -1)
									parameters.RemoveAt(iDupl);
								else
									parameters.Add(param1);
								parameters.Add(param2);
							}
						}
					}
					// The pairs are read two at a time, so the output is built only when the count
					// is even.
					if (parameters.Count % 2 == 0)
					{
						for (int i = 0; i < parameters.Count - 1; i = i + 2)
							arrSegments.Add(new ItGeLineSeg3d(segment.evalPoint(parameters[i]), segment.evalPoint(parameters[i + 1])));
					}
					else
						ItDebug.assert(false, "list of parameters MUST be even!");
				}
				#endregion
			}
			return arrSegments.Count > 0;
		}

		public static ItGePolyline2d GetContourWithMaxArea(this List<ItGePolyline2d> contours)
		{
			if (contours.none())
				return null;
			// Starting from double.MinValue lets zero or negative areas win as well. The first
			// contour with the greatest area by Gt is returned, and an empty list gives null.
			var maxArea = double.MinValue;
			int iIndexMaxArea = -1;

			for (int i = 0; i < contours.Count; i++)
			{
				var dArea = contours.ElementAt(i).area;
				if (dArea.Gt(maxArea))
				{
					maxArea = dArea;
					iIndexMaxArea = i;
				}
			}

			if (iIndexMaxArea > -1)
				return contours.ElementAt(iIndexMaxArea);

			return null;
		}

		// transformBy
		public static List<ItGePoint3d> transformBy(this List<ItGePoint3d> arrayPoints, ItGeMatrix3d mat)
		{
			// Transforms each point in place and returns the same list. A null list gives null.
			if (arrayPoints == null)
				return null;
			for (int i = 0; i < arrayPoints.Count; i++)
				arrayPoints[i].transformBy(mat);
			return arrayPoints;
		}

		public static bool extents(this List<ItGePoint3d> arrayPoints, out ItGePoint3d ptMin, out ItGePoint3d ptMax)
		{
			ptMin = null;
			ptMax = null;
			// Min and max are tracked per axis independently, so neither has to be a point of the
			// list. For example, (1,5,0) and (3,2,0) give min (1,2,0) and max (3,5,0). A null or
			// empty list gives false with both outputs null.
			if (arrayPoints == null || arrayPoints.Count <= 0)
				return false;

			ptMin = new ItGePoint3d(arrayPoints[0]);
			ptMax = new ItGePoint3d(arrayPoints[0]);
			for (int i = 1; i < arrayPoints.Count; i++)
			{
				ptMin.x = Math.Min(ptMin.x, arrayPoints[i].x);
				ptMin.y = Math.Min(ptMin.y, arrayPoints[i].y);
				ptMin.z = Math.Min(ptMin.z, arrayPoints[i].z);
				ptMax.x = Math.Max(ptMax.x, arrayPoints[i].x);
				ptMax.y = Math.Max(ptMax.y, arrayPoints[i].y);
				ptMax.z = Math.Max(ptMax.z, arrayPoints[i].z);
			}
			return true;
		}

		/// <summary>
		/// This function will iterate through each list of points in
		/// "arrayPoints" and in each list will set each point to the result of
		/// multiplying that point by the input matrix "mat".  Returns the
		/// list of points transformed by the matrix, or null if the list is
		/// null.
		/// </summary>
		public static List<List<ItGePoint3d>> transformBy(this List<List<ItGePoint3d>> arrayPoints, ItGeMatrix3d mat)
		{
			if (arrayPoints == null)
				return null;
			foreach (var points in arrayPoints)
				points.transformBy(mat);
			return arrayPoints;
		}

		/// <summary>
		/// This function will set "ptMin" and "ptMax" to the minimum and
		/// maximum bounding points for the list of lists of points.
		/// It will first find the minimum and maximum bounding points for each list
		/// of points and then use those to find the overall bounds.
		/// If the list of points is empty (or if all of the
		/// lists of points are empty) the function will return false, indicating
		/// that the bounds were not set.  Otherwise the function will return true,
		/// indicating that the bounds were found.
		/// </summary>
		public static bool extents(this List<List<ItGePoint3d>> arrayPoints, out ItGePoint3d ptMin, out ItGePoint3d ptMax)
		{
			ptMin = null;
			ptMax = null;
			if (arrayPoints == null || arrayPoints.Count <= 0)
				return false;

			foreach (var points in arrayPoints)
			{
				// Inner lists that are empty or null report false and are skipped. That is why an
				// outer list holding only such lists ends with ptMin null and returns false.
				if (points.extents(out var ptMin2, out var ptMax2))
				{
					if (ptMin == null)
						ptMin = new ItGePoint3d(ptMin2);
					else
					{
						ptMin.x = Math.Min(ptMin.x, ptMin2.x);
						ptMin.y = Math.Min(ptMin.y, ptMin2.y);
						ptMin.z = Math.Min(ptMin.z, ptMin2.z);
					}
					if (ptMax == null)
						ptMax = new ItGePoint3d(ptMax2);
					else
					{
						ptMax.x = Math.Max(ptMax.x, ptMax2.x);
						ptMax.y = Math.Max(ptMax.y, ptMax2.y);
						ptMax.z = Math.Max(ptMax.z, ptMax2.z);
					}
				}
			}
			return ptMin != null;
		}

		/// <summary>
		/// Scans in list order and returns the first interval whose isInside accepts the value, so
		/// overlapping intervals are resolved by position. It returns null when no interval matches
		/// or the list is null.
		/// </summary>
		public static ItGeInterval findInterval(this List<ItGeInterval> intervals, double value)
		{
			if (intervals == null)
				return null;
			foreach (var interval in intervals)
			{
				if (interval.isInside(value))
					return interval;
			}
			return null;
		}

		/// <summary>
		/// Calls setToBox(false) on the first box and extends it with every later box's min and max
		/// points. The block returned is that same first object. When boxes.none() holds, it
		/// returns null.
		/// </summary>
		private static ItGeBoundBlock3d Combine(this List<ItGeBoundBlock3d> boxes)
		{
			if (boxes.none())
			{
				return null;
			}
			var first = boxes.First();
			first.setToBox(false);
			foreach (var b in boxes.Skip(1))
			{
				first.extend(b.minPoint);
				first.extend(b.maxPoint);
			}
			return first;
		}
	}
}
