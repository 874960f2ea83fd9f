/*
 * Draws geometry into a Revit document as model lines so that it can be inspected: points,
 * segments, polygons, boxes, curves, edges and faces each become one or more ModelCurve elements
 * on a SketchPlane created for them. Most instance drawing paths end in DrawLine, which builds a
 * bounded Line, gets a sketch plane from NewSketchPlaneToLine and calls NewModelCurve. DrawPoly
 * instead goes through CreateModelLineArray, which can place a whole curve array on one shared
 * plane. Creating these elements changes the document, so callers need an open Revit transaction.
 * The static trace overloads form a separate path: each returns early unless bDoIt is true, breaks
 * its input into simpler pieces down to points and point pairs, and scales coordinates by
 * traceScaleFactor.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using Color = Autodesk.Revit.DB.Color;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Each instance is bound to the one Document passed to the constructor, and every element it
    /// draws is created in that document.
    /// </summary>
    public class ItCreator
    {
        /// <summary>
        /// Keeps two handles to the same document: the creation document (_doc), used for
        /// NewModelCurve and NewModelCurveArray, and the database document (mDoc), used for
        /// SketchPlane.Create. It also keeps the creation application. The null check reports
        /// through ItDebug.assert and does not throw.
        /// </summary>
        public ItCreator(Document doc)
        {
            ItDebug.assert(doc.isNotNull(), "document is null in ");
            _app = doc.Application.Create;
            _doc = doc.Create;
            mDoc = doc;
        }

        /// <summary>
        /// Returns a new SketchPlane whose plane contains the whole line. If the two end points
        /// share an X value, the line lies in the plane x = s.X, so BasisX through s is a valid
        /// normal. Shared Y and shared Z are handled the same way with BasisY and BasisZ. For
        /// example, s=(0,0,0) and e=(5,3,0) differ in X and Y but share Z, so the normal is BasisZ.
        /// </summary>
        private SketchPlane NewSketchPlaneToLine(Autodesk.Revit.DB.Line line)
        {
            XYZ s = line.GetEndPoint(0);
            XYZ e = line.GetEndPoint(1);
            XYZ n;

            // Eq is used to compare the coordinates, and the axes are tested in the order X, Y, Z.
            // A line that is constant in several coordinates gets the first matching axis.
            if (s.X.Eq(e.X))
            {
                n = XYZ.BasisX;
            }
            else if (s.Y.Eq(e.Y))
            {
                n = XYZ.BasisY;
            }
            else if (s.Z.Eq(e.Z))
            {
                n = XYZ.BasisZ;
            }
            else
            {
                // For a line that is constant in no coordinate, the normal is the cross product of
                // the two position vectors. That normal is perpendicular to both s and e, so
                // n·(e−s) is zero and the plane through s also contains e.
                n = s.CrossProduct(e).Normalize();
            }

            // The plane is anchored at the start point, so every branch above yields a plane that
            // contains both end points.
            Plane plane = Plane.CreateByNormalAndOrigin(n, s);
            // Each call adds a new SketchPlane element to mDoc. Nothing is reused between calls.
            return SketchPlane.Create(mDoc, plane);
        }

        /// <summary>
        /// Tries to place all curves on one sketch plane in a single NewModelCurveArray call. The
        /// plane is taken from the first two curves when both are Lines and their directions
        /// differ. Otherwise it falls back to drawing each line separately through DrawLine. An
        /// empty array or an array of one curve goes straight to the fallback loop.
        /// </summary>
        private void CreateModelLineArray(CurveArray curveArray, Color? col = null)
        {
            if (curveArray.Size > 1)
            {
                Autodesk.Revit.DB.Line first = curveArray[0] as Autodesk.Revit.DB.Line;
                Autodesk.Revit.DB.Line second = curveArray[1] as Autodesk.Revit.DB.Line;

                if (first != null && second != null)
                {
                    // The directions are normalized so that IsAlmostEqualTo compares only
                    // direction and not length.
                    XYZ d1 = (first.GetEndPoint(1) - first.GetEndPoint(0)).Normalize();
                    XYZ d2 = (second.GetEndPoint(1) - second.GetEndPoint(0)).Normalize();

                    // Two lines with the same direction would give a zero cross product and no
                    // usable normal, so that case uses the per-line fallback.
                    if (d1.IsAlmostEqualTo(d2) == false)
                    {
                        XYZ n = d1.CrossProduct(d2);
                        // The plane goes through the end of the first line. In DrawPoly's chains
                        // the second line touches that point, so the plane then contains both
                        // lines.
                        Plane plane = Plane.CreateByNormalAndOrigin(n, first.GetEndPoint(1));
                        SketchPlane sPlane = SketchPlane.Create(mDoc, plane);
                        ModelCurveArray modelCurveArray = _doc.NewModelCurveArray(curveArray, sPlane);
                        if (modelCurveArray == null)
                        {
                            // A null result from NewModelCurveArray is turned into an exception,
                            // so the caller never sees a half-silent failure on this path.
                            throw new System.Exception("CreateModelLineArray unsuccessful");
                        }
                        return;
                    }
                }
            }

            // In the fallback loop, curves that are not Lines are skipped. Lines whose end points
            // almost coincide are also skipped, so Line.CreateBound in DrawLine never sees a
            // degenerate pair.
            foreach (Curve curve in curveArray)
            {
                Autodesk.Revit.DB.Line line = curve as Autodesk.Revit.DB.Line;
                if (line != null)
                {
                    XYZ p = line.GetEndPoint(0);
                    XYZ q = line.GetEndPoint(1);
                    if (!p.IsAlmostEqualTo(q))
                    {
                        NewSketchPlaneToLine(line);
                        DrawLine(p, q, null, col);
                    }
                }
            }
        }

        /// <summary>
        /// Draws every loop as a closed polygon through DrawPoly, using the same colour argument
        /// for each. An empty list draws nothing.
        /// </summary>
        public void DrawPolygons(List<List<XYZ>> loops, Color? col = null)
        {
            foreach (List<XYZ> loop in loops)
            {
                DrawPoly(loop, col);
            }
        }

        /// <summary>
        /// Each 2D curve is copied into 3D and moved into place with the polyline's ecs transform.
        /// Only a straight line from its start to its end point is drawn, so an arc in the contour
        /// appears as its chord.
        /// </summary>
        public void drawContour(ItGePolyline2d pl, Color? col = null)
        {
            foreach (ItGeCurve2d curv2d in pl.curves)
            {
                ItGeCurve3d curve = curv2d.copy3d() as ItGeCurve3d;
                // If copy3d does not return an ItGeCurve3d, the as cast yields null and that curve
                // is skipped.
                if (!curve.isNull())
                {
                    curve.transformBy(pl.ecs);
                    bool bOk = curve.hasStartPoint(out ItGePoint3d startPoint);
                    // The &= makes the line depend on both end points being available. A curve
                    // without either one is left out.
                    bOk &= curve.hasEndPoint(out ItGePoint3d endPoint);

                    if (bOk)
                    {
                        DrawLine(startPoint.asXYZ(), endPoint.asXYZ(), null, col);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a closed chain of line segments from the points and hands it to
        /// CreateModelLineArray. For example, (0,0,0), (1,0,0), (1,0,0), (1,1,0) gives three lines:
        /// the repeated point is dropped, two segments are built between neighbours, and (1,1,0)
        /// back to (0,0,0) closes the chain. An empty list or a single point produces an empty
        /// array, and nothing is drawn.
        /// </summary>
        public void DrawPoly(List<XYZ> loop, Color? col = null)
        {

            XYZ first = XYZ.Zero;
            XYZ previous = XYZ.Zero;
            bool isFirst = true;

            CurveArray curveArray = new CurveArray();

            foreach (XYZ p in loop)
            {
                if (isFirst)
                {
                    first = p;
                    isFirst = false;
                    previous = p;
                }
                else
                {
                    // Consecutive duplicate points are skipped. Without this, Line.CreateBound
                    // would be asked for a zero-length line.
                    if (p.IsAlmostEqualTo(previous))
                    {
                        continue;
                    }

                    // Each segment runs from the current point back to the previous one, so the
                    // chain is built in reverse point order. The first segment therefore ends at
                    // the first point, which is the anchor that CreateModelLineArray uses for the
                    // shared plane.
                    Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(p, previous);
                    if (line != null)
                    {
                        curveArray.Append(line);
                    }
                }

                previous = p;
            }

            // The closing segment is added only when the last kept point is not already the first
            // point. An explicitly closed input list does not get a second, zero-length closing
            // edge.
            if (!previous.IsAlmostEqualTo(first))
            {
                Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(previous, first);
                if (line != null)
                {
                    curveArray.Append(line);
                }
            }

            CreateModelLineArray(curveArray, col);
        }

        /// <summary>
        /// Draws each curve of the polyline separately through DrawCurve, so every piece becomes a
        /// straight model line.
        /// </summary>
        public void DrawPolyline(ItGePolyline3d poly, Color? col = null)
        {
            List<ItGeCurve3d> curves = poly.curves;

            foreach (ItGeCurve3d curve in curves)
            {
                DrawCurve(curve, col);
            }
        }

        /// <summary>
        /// Replaces the curve by the straight segment between its points at parameters 0.0 and 1.0,
        /// then draws that segment through DrawLine.
        /// </summary>
        public void DrawCurve(ItGeCurve3d curve, Color? col = null)
        {
            ItGePoint3d t0 = curve.evalPoint(0.0);
            ItGePoint3d t1 = curve.evalPoint(1.0);

            // Line.CreateBound rejects end points closer than Revit's short-curve tolerance. A
            // curve whose two evaluated points coincide therefore ends here with an exception.
            Autodesk.Revit.DB.Line l = Autodesk.Revit.DB.Line.CreateBound((XYZ)t0, (XYZ)t1);
            NewSketchPlaneToLine(l);

            DrawLine((XYZ)t0, (XYZ)t1, null, col);
        }

        /// <summary>
        /// Bound Lines go to DrawLine. Arcs and ellipses become a single model curve on the plane
        /// they lie in. Any other curve type, or an unbound line, is only reported through
        /// ItDebug.assert. A null curve returns without drawing.
        /// </summary>
        public void DrawCurve(Curve curve, View view, Color col)
        {
            if (curve.isNull())
            {
                return;
            }

            Autodesk.Revit.DB.Line line = curve as Autodesk.Revit.DB.Line;
            if (line.isNotNull())
            {
                if (line.IsBound)
                {
                    DrawLine(line.GetEndPoint(0), line.GetEndPoint(1), null, null);
                }
                else
                {
                    ItDebug.assert(false, "drawing unbound lines is not yet supported");
                }
                return;
            }

            Autodesk.Revit.DB.Arc circArc = curve as Autodesk.Revit.DB.Arc;
            Autodesk.Revit.DB.Ellipse ellipReg = curve as Autodesk.Revit.DB.Ellipse;

            if (circArc.isNull() && ellipReg.isNull())
            {
                ItDebug.assert(false, "unsupported curve");
                return;
            }

            // An Arc or Ellipse lies in the plane through its Center that is perpendicular to its
            // Normal, so this plane holds the whole curve. The other operand is null only when the
            // first is used.
            Plane plane = Plane.CreateByNormalAndOrigin(
                circArc.isNotNull() ? circArc.Normal : ellipReg.Normal,
                circArc.isNotNull() ? circArc.Center : ellipReg.Center);

            SketchPlane skPlane = SketchPlane.Create(mDoc, plane);

            ModelCurve mCurve = _doc.NewModelCurve(curve, skPlane);

            // A failed NewModelCurve is reported through ItDebug.assert and does not throw, unlike
            // the array path in CreateModelLineArray.
            if (mCurve.isNull())
            {
                ItDebug.assert(false, "_doc.NewModelCurve failed in ");
            }
        }

        /// <summary>
        /// Draws the line from p to q as a model line on a sketch plane of its own. The view and
        /// colour are accepted for the callers; the line is drawn in the model's line style.
        /// </summary>
        public void DrawLine(XYZ p, XYZ q, View view = null, Color? col = null)
        {
            // Null points throw ArgumentNullException before any element is created.
            if (p == null || q == null)
            {
                throw new System.ArgumentNullException("p or q", "points must not be null");
            }

            // Line.CreateBound throws for points closer than Revit's short-curve tolerance.
            // Callers that may pass coincident points, such as DrawBox with a flat box, get that
            // exception.
            Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(p, q);
            // Each drawn line gets its own new SketchPlane, so drawing n lines adds n sketch
            // planes as well as n model curves.
            SketchPlane skPlane = NewSketchPlaneToLine(line);

            ModelCurve mCurve = _doc.NewModelCurve(line, skPlane);

            if (mCurve.isNull())
            {
                ItDebug.assert(false, "_doc.NewModelCurve failed in ");
            }
        }

        /// <summary>
        /// Draws the twelve edges of the axis-aligned box with opposite corners p and q. If p and q
        /// share an X, Y or Z value, some edges have zero length and Line.CreateBound inside
        /// DrawLine throws. The BoundingBoxXYZ overload avoids that case by widening flat boxes.
        /// </summary>
        public void DrawBox(XYZ p, XYZ q, Color? col = null)
        {
            const string sErrMsg = "Expected two different points.";

            if (p == null)
            {
                throw new System.ArgumentNullException("p", "points must not be null");
            }

            if (q == null)
            {
                throw new System.ArgumentNullException("q", "points must not be null");
            }

            if (p.Equals(q))
            {
                throw new System.ArgumentException(sErrMsg);
            }

            //  get the other 6 corners

            XYZ A01 = new XYZ(p.X, p.Y, q.Z);
            // Each A corner differs from p in one coordinate, and each B corner differs from q in
            // one coordinate. For p=(0,0,0) and q=(1,2,3), the corners are A01=(0,0,3),
            // A10=(1,0,0), A11=(0,2,0), B00=(0,2,3), B01=(1,0,3) and B10=(1,2,0).
            XYZ A10 = new XYZ(q.X, p.Y, p.Z);
            XYZ A11 = new XYZ(p.X, q.Y, p.Z);

            XYZ B00 = new XYZ(p.X, q.Y, q.Z);
            XYZ B01 = new XYZ(q.X, p.Y, q.Z);
            XYZ B10 = new XYZ(q.X, q.Y, p.Z);

            try
            {
                // The first four lines trace the face at p.Y, the next four trace the face at q.Y,
                // and the last four join matching corners of those two faces along Y. With the
                // example corners, p→A01→B01→A10→p is the rectangle in the plane y=0.
                DrawLine(p, A01, null, col);
                DrawLine(A01, B01, null, col);
                DrawLine(B01, A10, null, col);
                DrawLine(A10, p, null, col);

                DrawLine(q, B00, null, col);
                DrawLine(B00, A11, null, col);
                DrawLine(A11, B10, null, col);
                DrawLine(B10, q, null, col);

                DrawLine(p, A11, null, col);
                DrawLine(A01, B00, null, col);
                DrawLine(q, B01, null, col);
                DrawLine(B10, A10, null, col);
            }
            catch (System.ArgumentException)
            {
                throw;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Marks a point with three axis-parallel segments crossing at p, each 2h = 0.4 long in
        /// Revit's internal length unit. For p=(1,1,1), the X segment runs from (0.8,1,1) to
        /// (1.2,1,1).
        /// </summary>
        public void DrawPoint(XYZ p, Color? col = null)
        {
            if (p == null)
            {
                throw new System.ArgumentNullException("p", "points must not be null");
            }

            double h = 0.2;  
            XYZ Hx = h * XYZ.BasisX;
            XYZ Hy = h * XYZ.BasisY;
            XYZ Hz = h * XYZ.BasisZ;

            try
            {
                DrawLine(p-Hx, p+Hx, null, col);
                DrawLine(p-Hy, p+Hy, null, col);
                DrawLine(p-Hz, p+Hz, null, col);
            }
            catch (System.ArgumentException)
            {
                throw;
            }
        }

        /// <summary>
        /// Same three-segment marker as the other DrawPoint overload, but with half the size: each
        /// segment is 0.2 long. The view and colour are passed on to DrawLine.
        /// </summary>
        public void DrawPoint(XYZ p, View view, Color col)
        {
            if (p == null)
            {
                throw new System.ArgumentNullException("p", "points must not be null");
            }

            double h = 0.1;
            XYZ Hx = h * XYZ.BasisX;
            XYZ Hy = h * XYZ.BasisY;
            XYZ Hz = h * XYZ.BasisZ;

            try
            {
                DrawLine(p - Hx, p + Hx, view, col);
                DrawLine(p - Hy, p + Hy, view, col);
                DrawLine(p - Hz, p + Hz, view, col);
            }
            catch (System.ArgumentException)
            {
                throw;
            }
        }

        /// <summary>
        /// Draws the box spanned by Min and Max through DrawBox(XYZ, XYZ). Any axis where the two
        /// corners coincide is widened by 1.0 on the Max side, so no edge has zero length. For
        /// example, Min=(0,0,0) and Max=(2,2,0) is drawn as the box up to (2,2,1).
        /// </summary>
        public void DrawBox(BoundingBoxXYZ box, Color? col = null)
        {
            if (box == null)
            {
                throw new System.ArgumentNullException("box", "box must not be null");
            }

            XYZ p = box.Min;
            XYZ q = box.Max;

            if (p.X.Eq(q.X))
            {
                q = new XYZ(q.X + 1.0, q.Y, q.Z);
            }
            if (p.Y.Eq(q.Y))
            {
                q = new XYZ(q.X, q.Y + 1.0, q.Z);
            }
            if (p.Z.Eq(q.Z))
            {
                q = new XYZ(q.X, q.Y, q.Z + 1.0);
            }

            // The catch clauses only rethrow, so argument errors from DrawBox reach the caller
            // unchanged.
            try
            {
                DrawBox(p, q, col);
            }
            catch (System.ArgumentNullException)
            {
                throw;
            }
            catch (System.ArgumentException)
            {
                throw;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Because of the Conditional attribute, call sites built without the DEBUG symbol do not
        /// run this method. It draws every edge of every edge loop of the face through DrawEdge. A
        /// null face draws nothing.
        /// </summary>
        [Conditional("DEBUG")]
        public void DrawFace(Face face, Color? col = null)
        {
            if (face == null)
            {
                return;
            }

            foreach (EdgeArray edgeLoop in face.EdgeLoops)
            {
                foreach (Edge edge in edgeLoop)
                {
                    DrawEdge(edge, col);
                }
            }
        }

        /// <summary>
        /// Tessellates the edge and draws one model line between each pair of consecutive points.
        /// An edge that tessellates to fewer than two points draws nothing.
        /// </summary>
        public void DrawEdge(Edge edge, Color? col = null)
        {
            if (edge == null)
            {
                return;
            }

            IList<XYZ> p = edge.Tessellate();
            if (p.Count < 2)
            {
                return;
            }

            bool startingPoint = true;
            XYZ p0 = null;
            XYZ p1 = null;

            foreach (XYZ p2 in p)
            {
                // p1 holds the previous point and p0 the current one. For tessellation points a,
                // b, c, the lines drawn are b→a and c→b, and no line is drawn on the first pass,
                // where p1 is still null.
                p1 = p0;
                p0 = p2;
                if (!startingPoint)
                {
                    DrawLine(p0, p1, null, col);
                }

                startingPoint = false;
            }
        }

        public void drawSolid(Solid solid, Color? col = null)
        {
            if (solid == null)
            {
                return;
            }

            foreach (Face face in solid.Faces)
            {
            }
        }

        /// <summary>
        /// Draws the twelve edges that blockEdges derives from the block, converting each end point
        /// to XYZ for DrawLine.
        /// </summary>
        public void DrawBoundBlock(ItGeBoundBlock3d block, Color? col = null)
        {
            ItGeLineSeg3d[] edges = blockEdges(block);

            foreach (ItGeLineSeg3d e in edges)
            {
                DrawLine((XYZ)e.startPoint, (XYZ)e.endPoint, null, col);
            }
        }

        #region Debug Trace Functions

        /// <summary>
        /// The null check runs before the bDoIt check, so a null point is reported through
        /// ItDebug.assert even when tracing is switched off.
        /// </summary>
        public static void trace(XYZ pt, System.Drawing.Color col, bool bDoIt = false)
        {
            if (pt.isNull())
            {
                ItDebug.assert(false, "Parameter 'pt' is null in tracePoint");
                return;
            }

            if (!bDoIt)
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            // Trace coordinates are multiplied by traceScaleFactor on all three axes.
            XYZ tracePt = new XYZ(pt.X * traceScaleFactor, pt.Y * traceScaleFactor, pt.Z * traceScaleFactor);
        }

        /// <summary>
        /// The 2D overloads place U,V or x,y in the plane Z = 0 and forward to the 3D point trace.
        /// </summary>
        public static void trace(UV pt2d, System.Drawing.Color col, bool bDoIt = false)
        {
            trace(new XYZ(pt2d.U, pt2d.V, 0), col, bDoIt);
        }

        public static void trace(ItGePoint3d pt, System.Drawing.Color col, bool bDoIt = false)
        {
            trace(new XYZ(pt.x, pt.y, pt.z), col, bDoIt);
        }

        public static void trace(ItGePoint2d pt, System.Drawing.Color col, bool bDoIt = false)
        {
            trace(new XYZ(pt.x, pt.y, 0), col, bDoIt);
        }

        /// <summary>
        /// As with the single point, both null checks come before bDoIt, so a missing end point is
        /// asserted even when tracing is off.
        /// </summary>
        public static void trace(XYZ startPt, XYZ endPt, System.Drawing.Color col, bool bDoIt = false)
        {
            if (startPt.isNull())
            {
                ItDebug.assert(false, "Parameter 'startPt' is null in");
                return;
            }

            if (endPt.isNull())
            {
                ItDebug.assert(false, "Parameter 'endPt' is null ");
                return;
            }

            if (!bDoIt)
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            XYZ startMod = new XYZ(startPt.X * traceScaleFactor, startPt.Y * traceScaleFactor, startPt.Z * traceScaleFactor);
            XYZ endMod = new XYZ(endPt.X * traceScaleFactor, endPt.Y * traceScaleFactor, endPt.Z * traceScaleFactor);
        }

        public static void trace(UV startPt, UV endPt, System.Drawing.Color col, bool bDoIt = false)
        {
            trace(new XYZ(startPt.U, startPt.V, 0), new XYZ(endPt.U, endPt.V, 0), col, bDoIt);
        }

        public static void trace(ItGePoint3d startPt, ItGePoint3d endPt, System.Drawing.Color col, bool bDoIt = false)
        {
            trace(new XYZ(startPt.x, startPt.y, startPt.z),
                new XYZ(endPt.x, endPt.y, endPt.z), col, bDoIt);
        }

        public static void trace(ItGePoint2d startPt, ItGePoint2d endPt, System.Drawing.Color col, bool bDoIt = false)
        {
            trace(new XYZ(startPt.x, startPt.y, 0),
                new XYZ(endPt.x, endPt.y, 0), col, bDoIt);
        }

        /// <summary>
        /// Traces a tessellated edge as consecutive point pairs. The first vertex only seeds
        /// lastPt. Nested calls get Color.Empty and not col, as in most overloads below.
        /// </summary>
        public static void trace(Edge edge, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || edge.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            XYZ lastPt = null;

            foreach (XYZ tessVtx in edge.Tessellate())
            {
                if (lastPt.isNull())
                {
                    lastPt = tessVtx;
                    continue;
                }

                trace(lastPt, tessVtx, System.Drawing.Color.Empty, bDoIt);
                lastPt = tessVtx;
            }
        }

        /// <summary>
        /// Traces the three sides of every triangle. An edge shared by two triangles is traced once
        /// for each triangle, and a null triangle is skipped.
        /// </summary>
        public static void trace(Mesh mesh, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || mesh.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                MeshTriangle mTriangle = mesh.get_Triangle(i);
                if (mTriangle.isNull())
                {
                    continue;
                }
                trace(mTriangle.get_Vertex(0), mTriangle.get_Vertex(1), System.Drawing.Color.Empty, bDoIt);
                trace(mTriangle.get_Vertex(1), mTriangle.get_Vertex(2), System.Drawing.Color.Empty, bDoIt);
                trace(mTriangle.get_Vertex(2), mTriangle.get_Vertex(0), System.Drawing.Color.Empty, bDoIt);
            }
        }

        /// <summary>
        /// A 2D segment is traced as the pair of its start and end points through the point-pair
        /// overload for its point type.
        /// </summary>
        public static void trace(ItGeLineSeg2d lineSeg2d, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || lineSeg2d.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            trace(lineSeg2d.startPoint, lineSeg2d.endPoint, System.Drawing.Color.Empty, bDoIt);
        }

        public static void trace(ItGeLineSeg3d lineSeg3d, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || lineSeg3d.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            trace(lineSeg3d.startPoint, lineSeg3d.endPoint, System.Drawing.Color.Empty, bDoIt);
        }

        /// <summary>
        /// An unbounded line is represented by the piece from pointOnLine to pointOnLine plus
        /// direction. Its length is therefore the length of direction.
        /// </summary>
        public static void trace(ItGeLine3d line3d, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || line3d.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            trace(line3d.pointOnLine(), line3d.pointOnLine() + line3d.direction(), System.Drawing.Color.Empty, bDoIt);
        }

        public static void trace(ItGeLine2d line2d, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || line2d.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            trace(line2d.pointOnLine(), line2d.pointOnLine() + line2d.direction, System.Drawing.Color.Empty, bDoIt);
        }

        public static void trace(ItGeCircArc2d circArc2d, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || circArc2d.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            // The start, middle and end points use the arc's parameter interval. For an interval
            // of [1,3], the middle point is evaluated at 2.
            ItGeInterval interval = circArc2d.interval;
            ItGePoint2d startPt = circArc2d.evalPoint(interval.lowerBound) * traceScaleFactor;
            ItGePoint2d midPt = circArc2d.evalPoint(interval.lowerBound + 0.5 * (interval.upperBound - interval.lowerBound)) * traceScaleFactor;
            ItGePoint2d endPt = circArc2d.evalPoint(interval.upperBound) * traceScaleFactor;

            double period;
            // For a periodic arc, the end point is replaced by the point a quarter period past the
            // lower bound. With period 2π starting at 0, that is the point at parameter π/2.
            if (circArc2d.isPeriodic(out period))
            {
                ItGePoint2d center = circArc2d.center * traceScaleFactor;

                endPt = circArc2d.evalPoint(interval.lowerBound + (period / 4.0)) * traceScaleFactor;
            }
        }

        public static void trace(ItGeCircArc3d circArc3d, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || circArc3d.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            // Same evaluation as the 2D arc overload, but on the 3D arc's interval from
            // getInterval.
            ItGeInterval interval = circArc3d.getInterval();
            ItGePoint3d startPt = circArc3d.evalPoint(interval.lowerBound) * traceScaleFactor;
            ItGePoint3d midPt = circArc3d.evalPoint(interval.lowerBound + 0.5 * (interval.upperBound - interval.lowerBound)) * traceScaleFactor;
            ItGePoint3d endPt = circArc3d.evalPoint(interval.upperBound) * traceScaleFactor;

            double period;
            if (circArc3d.isPeriodic(out period))
            {
                ItGePoint3d center = circArc3d.center() * traceScaleFactor;

                endPt = circArc3d.evalPoint(interval.lowerBound + (period / 4.0)) * traceScaleFactor;
            }
        }

        /// <summary>
        /// Dispatches a 2D curve to the overload for its concrete type. Segments and arcs are
        /// tested before plain lines. An unbounded line is turned into a segment built from
        /// pointOnLine and direction. Any other type is reported through ItDebug.assert with the
        /// curve's ToString text.
        /// </summary>
        public static void trace(ItGeCurve2d curve, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || curve.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            ItGeLineSeg2d lineSeg2d = curve as ItGeLineSeg2d;
            ItGeLine2d line2d = curve as ItGeLine2d;
            ItGeCircArc2d circArc2d = curve as ItGeCircArc2d;

            if (lineSeg2d.isNotNull())
            {
                trace(lineSeg2d, System.Drawing.Color.Empty, bDoIt);
                return;
            }
            if (circArc2d.isNotNull())
            {
                trace(circArc2d, System.Drawing.Color.Empty, bDoIt);
                return;
            }
            if (line2d.isNotNull())
            {
                trace(new ItGeLineSeg2d(line2d.pointOnLine(), line2d.direction), System.Drawing.Color.Empty, bDoIt);
                return;
            }

            ItDebug.assert(false, curve.ToString() + " not supported in");
        }

        /// <summary>
        /// 3D counterpart of the 2D curve dispatch, with the same test order: segment, then arc,
        /// then line, with the assertion as the fallback.
        /// </summary>
        public static void trace(ItGeCurve3d curve, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || curve.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            ItGeLineSeg3d lineSeg3d = curve as ItGeLineSeg3d;
            ItGeLine3d line3d = curve as ItGeLine3d;
            ItGeCircArc3d circArc3d = curve as ItGeCircArc3d;

            if (lineSeg3d.isNotNull())
            {
                trace(lineSeg3d, System.Drawing.Color.Empty, bDoIt);
                return;
            }
            if (circArc3d.isNotNull())
            {
                trace(circArc3d, System.Drawing.Color.Empty, bDoIt);
                return;
            }
            if (line3d.isNotNull())
            {
                trace(new ItGeLineSeg3d(line3d.pointOnLine(), line3d.direction()), System.Drawing.Color.Empty, bDoIt);
                return;
            }

            ItDebug.assert(false, curve.ToString() + " not supported in");
        }

        /// <summary>
        /// Converts a Revit Curve into the tracing types. A bound Line becomes a point pair. An Arc
        /// becomes an ItGeCircArc3d. An Ellipse only checks that it is not bound. Any other curve
        /// is traced as consecutive pairs of its tessellation points.
        /// </summary>
        public static void trace(Curve curve, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || curve.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            Autodesk.Revit.DB.Line line = curve as Autodesk.Revit.DB.Line;
            if (line.isNotNull())
            {
                if (line.IsBound)
                {
                    trace(line.GetEndPoint(0), line.GetEndPoint(1), System.Drawing.Color.Empty, bDoIt);
                    return;
                }

                ItDebug.assert(false, "unbound Lines are not yet supported");
                return;
            }

            Autodesk.Revit.DB.Arc circArc = curve as Autodesk.Revit.DB.Arc;
            if (circArc.isNotNull())
            {
                ItGeCircArc3d itGeCircArc3d;
                // A bound arc is rebuilt from three points: both ends and the point at normalized
                // parameter 0.5. An unbound arc is a full circle and is rebuilt from its center,
                // normal and radius.
                if (circArc.IsBound)
                {
                    XYZ s = circArc.GetEndPoint(0);
                    XYZ e = circArc.GetEndPoint(1);
                    XYZ m = circArc.Evaluate(0.5, true);

                    itGeCircArc3d = new ItGeCircArc3d(s.asPoint(), m.asPoint(), e.asPoint());
                }
                else
                {
                    itGeCircArc3d = new ItGeCircArc3d(circArc.Center.asPoint(), circArc.Normal.asVector(), circArc.Radius);
                }
                trace(itGeCircArc3d, System.Drawing.Color.Empty, bDoIt);
                return;
            }

            Autodesk.Revit.DB.Ellipse ellipReg = curve as Autodesk.Revit.DB.Ellipse;
            if (ellipReg.isNotNull())
            {
                // The assertion fires for bound ellipses, that is elliptical arcs. Only full
                // ellipses pass without a report.
                ItDebug.assert(!ellipReg.IsBound, "elliptical arcs are not supported :(");
                XYZ p = ellipReg.Center * traceScaleFactor;
                XYZ q = p + ellipReg.XDirection * ellipReg.RadiusX * traceScaleFactor;
                XYZ r = p + ellipReg.YDirection * ellipReg.RadiusY * traceScaleFactor;
                return;
            }

            // A tessellation with fewer than two points yields no segment, so the method returns.
            IList<XYZ> pts = curve.Tessellate();
            if (pts.isNull() || pts.Count < 2)
            {
                return;
            }

            for (int i = 1; i < pts.Count; i++)
            {
                trace(pts[i - 1], pts[i], System.Drawing.Color.Empty, bDoIt);
            }
        }

        public static void trace(ItGePolyline2d polyline2d, System.Drawing.Color col, bool bDoIt = false)
        {
            // A null polyline or one without curves is skipped before anything is computed.
            if (!bDoIt || polyline2d.isNull() || polyline2d.curves.none())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            ItGePoint3d origin = polyline2d.origin * traceScaleFactor;
            ItGePoint3d xEnd = origin + polyline2d.xAxis;
            ItGePoint3d yEnd = origin + polyline2d.yAxis;

            foreach (ItGeCurve2d e in polyline2d.curves)
            {
                ItGePoint2d lastPt = e.startPoint * traceScaleFactor;
                // Every segment is checked to be at least 1.0E-007 long with Ge, so near-zero
                // segments show up as assertions while tracing.
                ItDebug.assert(e.len.Ge(1.0E-007), "too short segment");
            }

            ItGePoint2d secLastPt = polyline2d.lastCurve.endPoint * traceScaleFactor;
        }

        public static void trace(ItGePolyline3d polyline3d, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || polyline3d.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            // The curve list goes through the generic list overload, which finds
            // trace(ItGeCurve3d, Color, bool) by reflection for each element.
            trace(polyline3d.curves, System.Drawing.Color.Empty, bDoIt);
        }

        public static void trace(CurveLoop curveLoop, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || curveLoop.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            // Each curve of the loop is handed to the Revit Curve overload in loop order.
            foreach (Curve curve in curveLoop)
            {
                trace(curve, System.Drawing.Color.Empty, bDoIt);
            }
        }

        /// <summary>
        /// Counter shared by all static trace calls. It advances once per edge loop of every planar
        /// face traced, and once more per profile name, so generated names stay distinct across
        /// calls.
        /// </summary>
        static int traceEntityIntex = 0;
        /// <summary>
        /// Traces a face and returns the profile names created for it. A planar face yields at most
        /// one name, and only when one of its loops produced a contour. A non-planar face is traced
        /// edge by edge and returns an empty list, as do a null face and a face without edge loops.
        /// </summary>
        public static List<string> trace(Face face, System.Drawing.Color col, bool bDoIt = false)
        {
            List<string> profileNames = new List<string>();

            if (!bDoIt || face.isNull() || face.EdgeLoops.isNull() || face.EdgeLoops.IsEmpty)
            {
                return profileNames;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            PlanarFace planarFace = face as PlanarFace;

            if (planarFace != null)
            {
                List<ItGePolyline2d> contours = new List<ItGePolyline2d>();
                List<string> contourNames = new List<string>();

                // maxArea starts at double.MinValue, so the first contour's area replaces it as
                // soon as Lt reports the start value as smaller.
                double maxArea = double.MinValue;
                string maxAreaKey = null;

                foreach (EdgeArray loop in face.EdgeLoops)
                {
                    List<XYZ> contour = loop.GetPointArray();
                    // The counter is advanced for every loop, even when its point array is null
                    // and no contour is built.
                    traceEntityIntex++;
                    int k = 0;

                    if (contour.isNotNull())
                    {
                        // The loop's points become a 3D polyline and then an ItGePolyline2d. The
                        // 2D form gives area, which is used to find the largest loop.
                        ItGePolyline2d item = new ItGePolyline2d(
                            new ItGePolyline3d(contour.Select(v => new ItGePoint3d(v.X, v.Y, v.Z, null)).ToList()), null);

                        contours.Add(item);
                        trace(item, System.Drawing.Color.Empty, bDoIt);

                        // The counter makes each contour name unique. For two loops traced while
                        // the counter goes from 4 to 6, the names end in 5_0 and 6_0.
                        string name = string.Format("face_contour{0}_{1}", traceEntityIntex, k);
                        contourNames.Add(name);
                        if (maxArea.Lt(item.area))
                        {
                            maxAreaKey = string.Format("{0}", name);
                            maxArea = item.area;
                        }
                    }

                }

                if (maxAreaKey.isNotNull())
                {
                    // The largest-area contour's name is removed, so contourNames keeps only the
                    // other loops of the face.
                    contourNames.Remove(maxAreaKey);

                    foreach (string contour in contourNames)
                    {
                    }

                    // The post-increment uses the current counter value in the name and then
                    // advances it. Continuing the example, the name is "name profile6" and the
                    // counter becomes 7.
                    string name = string.Format("name profile{0}", traceEntityIntex++);
                    profileNames.Add(name);
                }
            }
            else
            {
                foreach (EdgeArray edgeLoop in face.EdgeLoops)
                {
                    foreach (Edge item in edgeLoop)
                    {
                        trace(item, System.Drawing.Color.Empty, bDoIt);
                    }
                }
            }

            return profileNames;
        }

        /// <summary>
        /// Unwraps the ItFace and traces its Revit Face.
        /// </summary>
        public static void trace(ItFace itFace, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || itFace.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            trace(itFace.Face, System.Drawing.Color.Empty, bDoIt);
        }

        /// <summary>
        /// Unwraps the ItSolid and traces its Revit Solid.
        /// </summary>
        public static void trace(ItSolid solid, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || solid.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            trace(solid.Solid, System.Drawing.Color.Empty, bDoIt);
        }

        /// <summary>
        /// Traces every face of the solid and collects the profile names they return. A solid with
        /// no edges is skipped.
        /// </summary>
        public static void trace(Solid solid, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || solid.isNull() || solid.Edges.isNull() || solid.Edges.IsEmpty)
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            // startingId records the shared counter before the faces are traced. A larger value
            // afterwards means at least one planar loop was processed.
            int startingId = traceEntityIntex;
            List<string> profiles = new List<string>();
            foreach (Face face in solid.Faces)
            {
                profiles.AddRange(trace(face, System.Drawing.Color.Empty, bDoIt));
            }

            if (startingId < traceEntityIntex)
            {
                foreach (string p in profiles)
                {
                }
            }
        }

        /// <summary>
        /// Traces a coordinate system. Its origin is traced in col, and the X, Y and Z axes are
        /// traced as lines from the origin in red, green and blue. This is the only overload here
        /// that sets its own colours for nested calls.
        /// </summary>
        public static void trace(ItGeMatrix3d mat3d, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || mat3d.isNull())
            {
                return;
            }

            ItGePoint3d p0; ItGeVector3d X, Y, Z;
            mat3d.getCoordSystem(out p0, out X, out Y, out Z);

            trace(p0, col, bDoIt);
            trace(p0, p0 + X, System.Drawing.Color.Red, bDoIt);
            trace(p0, p0 + Y, System.Drawing.Color.Green, bDoIt);
            trace(p0, p0 + Z, System.Drawing.Color.Blue, bDoIt);
        }


        public static void trace(BoundingBoxXYZ box, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || box.isNull())
            {
                return;
            }

            ItGeLineSeg3d[] edgeSegs = new ItGeLineSeg3d[6];

            // The box is traced as an ItGeBoundBlock3d built from Min and Max, so it reuses the
            // twelve edges from blockEdges.
            ItGeBoundBlock3d block = new ItGeBoundBlock3d(box.Min.asPoint(), box.Max.asPoint());
            trace(block, col, bDoIt);
        }

        /// <summary>
        /// Returns the twelve edges of a block as segments. Corner names encode min (0) or max (1)
        /// along X, Y and Z, so p110 is (max.x, max.y, min.z). For min (0,0,0) and max (1,2,3),
        /// p110 is (1,2,0).
        /// </summary>
        public static ItGeLineSeg3d[] blockEdges(ItGeBoundBlock3d block)
        {
            ItGeLineSeg3d[] edgeSegs = new ItGeLineSeg3d[12];
            ItGePoint3d minPt = block.minPoint;
            ItGePoint3d maxPt = block.maxPoint;
            List<ItGePoint3d> blockPts = null;

            if (!block.isBox)
            {
                // For a block that is not a box, the corners come from getBoxPoints. The list must
                // hold at least eight points, read in the order p000, p100, p010, p110, p001,
                // p101, p011, p111.
                block.getBoxPoints(out blockPts);
            }

            ItGePoint3d p000 = block.isBox ? minPt : blockPts[0];
            ItGePoint3d p100 = block.isBox ? new ItGePoint3d(maxPt.x, minPt.y, minPt.z, null) : blockPts[1];
            ItGePoint3d p010 = block.isBox ? new ItGePoint3d(minPt.x, maxPt.y, minPt.z, null) : blockPts[2];
            ItGePoint3d p110 = block.isBox ? new ItGePoint3d(maxPt.x, maxPt.y, minPt.z, null) : blockPts[3];
            ItGePoint3d p001 = block.isBox ? new ItGePoint3d(minPt.x, minPt.y, maxPt.z, null) : blockPts[4];
            ItGePoint3d p101 = block.isBox ? new ItGePoint3d(maxPt.x, minPt.y, maxPt.z, null) : blockPts[5];
            ItGePoint3d p011 = block.isBox ? new ItGePoint3d(minPt.x, maxPt.y, maxPt.z, null) : blockPts[6];
            ItGePoint3d p111 = block.isBox ? maxPt : blockPts[7];

            // Edges 0 to 3 are the rectangle at the min Z corners, 4 to 7 are the four edges
            // joining min Z to max Z, and 8 to 11 are the rectangle at the max Z corners.
            edgeSegs[0] = new ItGeLineSeg3d(p000, p100);
            edgeSegs[1] = new ItGeLineSeg3d(p000, p010);
            edgeSegs[2] = new ItGeLineSeg3d(p110, p100);
            edgeSegs[3] = new ItGeLineSeg3d(p110, p010);
            edgeSegs[4] = new ItGeLineSeg3d(p000, p001);
            edgeSegs[5] = new ItGeLineSeg3d(p100, p101);
            edgeSegs[6] = new ItGeLineSeg3d(p010, p011);
            edgeSegs[7] = new ItGeLineSeg3d(p110, p111);
            edgeSegs[8] = new ItGeLineSeg3d(p001, p101);
            edgeSegs[9] = new ItGeLineSeg3d(p001, p011);
            edgeSegs[10] = new ItGeLineSeg3d(p111, p101);
            edgeSegs[11] = new ItGeLineSeg3d(p111, p011);

            return edgeSegs;
        }

        /// <summary>
        /// Traces each of the twelve block edges through the 3D segment overload, passing col on to
        /// every edge.
        /// </summary>
        public static void trace(ItGeBoundBlock3d block, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || block.isNull())
            {
                return;
            }

            if (System.Drawing.Color.Empty != col)
            {
            }

            ItGeLineSeg3d[] edgeSegs = blockEdges(block);
            foreach (ItGeLineSeg3d e in edgeSegs)
            {
                trace(e, col, bDoIt);
            }
        }

        /// <summary>
        /// Traces a rebar set: its centerline curves, and a circle of half the bar model diameter
        /// at both ends of each bar. The circles are built only when there is more than one bar and
        /// the bar type can be found.
        /// </summary>
        public static void trace(RebarInSystem rebarInSystem, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || rebarInSystem.isNull())
            {
                return;
            }

            bool bMiddleCircle = true;
            List<ItGeCircArc3d> circArcs = new List<ItGeCircArc3d>();
            IList<Curve> cLine = rebarInSystem.GetCenterlineCurves(true, false, false);

            if (cLine.any() && rebarInSystem.Quantity > 1)
            {
                Autodesk.Revit.DB.Line distributionPath = rebarInSystem.GetDistributionPath();
                // The bar spacing is the distribution path length split into Quantity−1 gaps. A
                // path 10 long along X with 5 bars gives a spacing vector of (2.5,0,0).
                ItGeVector3d spacing = (distributionPath.GetEndPoint(1) - distributionPath.GetEndPoint(0)).asVector()
                    / (rebarInSystem.Quantity - 1);

                RebarBarType rebarType =
                    rebarInSystem.Document.GetElement(rebarInSystem.GetTypeId()) as RebarBarType;

                for (int i = 0; i < rebarInSystem.Quantity; i++)
                {
                    // The first bar uses the first centerline curve as it is. Each later bar takes
                    // cLine[i] moved by one spacing and appends the result to cLine, so the list
                    // traced at the end holds the original curves followed by these copies.
                    Curve c = i == 0 ? cLine[0] : cLine[i].CreateTransformed(ItGeMatrix3d.translation(spacing).asTransform());
                    ItDebug.assert(c is Autodesk.Revit.DB.Line, "only linear segments of the rebar are supported");
                    cLine.Add(c);

                    if (bMiddleCircle && rebarType.isNotNull())
                    {
                        XYZ s = c.Evaluate(0.0, true);
                        XYZ e = c.Evaluate(1.0, true);
                        // The circle normals point along the bar axis. At the start the normal is
                        // s−e, and at the end it is reversed, so both circles face away from the
                        // bar. A bar model diameter of 0.04 gives a radius of 0.02.
                        XYZ cDir = (s - e).Normalize();

                        circArcs.Add(new ItGeCircArc3d(s.asPoint(), cDir.asVector(), rebarType.BarModelDiameter / 2.0));
                        circArcs.Add(new ItGeCircArc3d(e.asPoint(), -cDir.asVector(), rebarType.BarModelDiameter / 2.0));
                    }
                }
            }

            _ = System.Drawing.Color.Empty != col;

            if (bMiddleCircle)
            {
                // The circles and the curves go through the generic list overload, which resolves
                // trace(ItGeCircArc3d, ...) and trace(Curve, ...) by reflection.
                trace(circArcs, System.Drawing.Color.Empty, bDoIt);
            }
            trace(cLine, System.Drawing.Color.Empty, bDoIt);
        }

        public static void trace(Rebar rebar, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || rebar.isNull())
            {
                return;
            }

            // Asks for the centerline with self-intersection adjustment and with hooks and bend
            // radii kept. It includes all multiplanar curves, for bar position 0.
            IList<Curve> cLine = rebar.GetCenterlineCurves(
                true, false, false, MultiplanarOption.IncludeAllMultiplanarCurves, 0);

            _ = System.Drawing.Color.Empty != col;
            trace(cLine, System.Drawing.Color.Empty, bDoIt);
        }
        /// <summary>
        /// Dispatches an element by type: family instances first, then rebar sets. Any other
        /// element is traced through the solid that ItSolid.getSolid builds with an identity
        /// transform. An element without a solid is not traced.
        /// </summary>
        public static void trace(Element element, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || element.isNull())
            {
                return;
            }

            _ = System.Drawing.Color.Empty != col;

            FamilyInstance familyInstance = element as FamilyInstance;
            if (familyInstance.isNotNull())
            {
                trace(familyInstance, System.Drawing.Color.Empty, bDoIt);
                return;
            }

            RebarInSystem rebarInSystem = element as RebarInSystem;

            if (rebarInSystem.isNotNull())
            {
                trace(rebarInSystem, System.Drawing.Color.Empty, bDoIt);
                return;
            }

            ItSolid solid = ItSolid.getSolid(element, Autodesk.Revit.DB.Transform.Identity, false);
            if (solid.isNotNull())
            {
                trace(solid.Solid, System.Drawing.Color.Empty, bDoIt);
            }
        }

        public static void trace(FamilyInstance familyInstance, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || familyInstance.isNull())
            {
                return;
            }

            // References are not computed. Setting the active view makes the geometry the one
            // shown at that view's detail level.
            Autodesk.Revit.DB.Options opt = new Autodesk.Revit.DB.Options();
            opt.ComputeReferences = false;

            opt.View = familyInstance.Document.ActiveView;

            // The instance's solids are collected with an identity matrix and traced through the
            // generic list overload, which resolves trace(ItSolid, ...).
            List<ItSolid> solidList = ItSolid.getSolidListFromFamilyInstance(
                familyInstance, ItGeMatrix3d.kIdentity, false, opt, true);

            _ = System.Drawing.Color.Empty != col;

            trace(solidList, System.Drawing.Color.Empty, bDoIt);
        }

        /// <summary>
        /// Resolves the id in doc and traces the element found through the Element overload.
        /// </summary>
        public static void trace(ElementId elementId, Document doc, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || elementId.isNull() || doc.isNull())
            {
                return;
            }

            Element e = doc.GetElement(elementId);

            _ = System.Drawing.Color.Empty != col;
            trace(e, System.Drawing.Color.Empty, bDoIt);
        }

        /// <summary>
        /// Traces each id through the single-id overload with the same document and colour. An
        /// empty or null list is skipped.
        /// </summary>
        public static void trace(IList<ElementId> list, Document doc, System.Drawing.Color col, bool bDoIt = false)
        {
            if (!bDoIt || list.none())
            {
                return;
            }

            foreach (ElementId id in list)
            {
                trace(id, doc, col, bDoIt);
            }
        }

        /// <summary>
        /// Traces every item of a list with the public static trace overload whose first parameter
        /// type is T. The overload is looked up once by reflection and then invoked for each item.
        /// T is the static element type, so a List&lt;Curve&gt; resolves trace(Curve, ...) even
        /// when its items are Lines or Arcs.
        /// </summary>
        public static void trace<T>(IList<T> list, System.Drawing.Color col, bool bDoIt = false) where T : class
        {
            if (!bDoIt || list.none())
            {
                return;
            }

            System.Reflection.MethodInfo mi = typeof(ItCreator).GetMethod(
                "trace",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public,
                null,
                new System.Type[] { typeof(T), typeof(System.Drawing.Color), typeof(bool) },
                null);

            // If no matching overload exists for T, the failure is reported through ItDebug.assert
            // and nothing is traced.
            if (mi.isNull())
            {
                ItDebug.assert(false, "Failure to get an appropriate trace method in");
                return;
            }

            foreach (T item in list)
            {
                // bDoIt is passed as true because the early return has already established that it
                // is true. The colour is forwarded unchanged.
                mi.Invoke(null, new object[] { item, col, true });
            }
        }

        #endregion

        /// <summary>
        /// Static factor applied to coordinates by the trace overloads: ItConstants.FeetToMeter
        /// times 1000.
        /// </summary>
        private static double traceScaleFactor = ItConstants.FeetToMeter * 1000.0;

        private readonly Autodesk.Revit.Creation.Application _app;
        /// <summary>
        /// Creation document that makes the model curves through NewModelCurve and
        /// NewModelCurveArray.
        /// </summary>
        private readonly Autodesk.Revit.Creation.Document _doc;
        /// <summary>
        /// Database document for the same model, needed by SketchPlane.Create.
        /// </summary>
        private readonly Autodesk.Revit.DB.Document mDoc;
    }
}
