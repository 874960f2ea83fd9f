/*
 * Keeps a chain of 2D line segments and circular arcs in a local plane, and places that plane in
 * 3D through an origin and three axes. The ecs matrix, rebuilt from those four fields on each
 * access, maps local curve coordinates to world space. Every 3D input is mapped back through
 * ecsInverse and flattened before the 2D work runs. Unless is2dPolyline or m_doNotTransform is
 * set, resetOrigin recentres the curves on their bounding-box midpoint and moves the origin to
 * match. Boolean operators copy both operands into the first operand's plane, split them at their
 * crossings and walk the pieces into result regions. The move family offsets segments by
 * per-segment distances, then rejoins and cleans up the chain.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// Only DataMember properties are serialized, in the Order numbers given: is2dPolyline first,
    /// then origin, the three axes, curves, and identityData last. While deserializing,
    /// onDeserialize sets m_doNotTransform, so the curves setter does not recentre and the stored
    /// coordinates come back exactly as written.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class ItGePolyline2d : ItGeBase
    {
        /// <summary>
        /// Ordered chain of segments in local plane coordinates, each normally starting where the
        /// previous one ends. addCurve stores copies, but curve(i), the indexer, firstCurve and
        /// lastCurve hand out the stored instances, so editing a returned curve edits this polyline
        /// directly.
        /// </summary>
        private List<ItGeCurve2d> m_curves;
        /// <summary>
        /// Together with the three axes this defines the local frame that ecs turns into a matrix;
        /// the setters store copies of what they are given.
        /// </summary>
        private ItGePoint3d m_origin;
        private ItGeVector3d m_xAxis;
        private ItGeVector3d m_yAxis;
        private ItGeVector3d m_zAxis;
        /// <summary>
        /// Set on Boolean results that form inner loops. It is not a data member, so a deserialized
        /// polyline always starts with it false.
        /// </summary>
        private bool m_isHole;
        /// <summary>
        /// When true, the curves are used as plain XY data: resetOrigin does nothing,
        /// transformBy(ItGeMatrix3d) takes the 2D path, getBoundBlock stays local, and overlap2d
        /// requires this flag on both operands.
        /// </summary>
        private bool m_is2dPolyline;
        /// <summary>
        /// Temporary guard that makes resetOrigin return at once. It is raised while
        /// copyFrom(ItGePolyline2d) appends curves and during deserialization, and lowered
        /// afterwards.
        /// </summary>
        private bool m_doNotTransform;

        /// <summary>
        /// Bit flags for the move methods, combinable with OR (3 means both). KEEP_LENGTH makes the
        /// first pass of the array move shift a segment bodily and bridge it with connecting lines.
        /// FIXED_DIRECTION makes getMovedSegment translate by the supplied vector instead of along
        /// the segment normal.
        /// </summary>
        public const uint KEEP_LENGTH = 1;
        public const uint FIXED_DIRECTION = 2;

        #region public properties
        /// <summary>
        /// Filled from the source in copyFrom(ItGePolyline3d); copyFrom(ItGePolyline2d) and
        /// therefore the copy constructor do not carry it over.
        /// </summary>
        [DataMember(Order = 6)]
        public object identityData { get; set; }
        /// <summary>
        /// Copied by copyFrom(ItGePolyline2d), but it is not a data member, so it is not
        /// serialized.
        /// </summary>
        public string reference { get; set; }
        /// <summary>
        /// Distance from the world origin to the plane through m_origin with normal m_zAxis.
        /// boolOperation compares this value, together with parallel normals, to decide whether two
        /// polylines share a plane.
        /// </summary>
        public double elevation { get { return plane.distanceTo(ItGePoint3d.kOrigin); } }
        /// <summary>
        /// Returns the stored zAxis object itself, as do the origin and axis getters. Mutating the
        /// returned object therefore changes this polyline's frame.
        /// </summary>
        public ItGeVector3d normal { get { return m_zAxis; } }
        public ItGePlane plane { get { return new ItGePlane(m_origin, m_zAxis); } }
        [IgnoreDataMember]
        public ItGeMatrix3d ecs
        {
            get 
            {
                // A new matrix is built on every read. For example, with origin (10,0,0) and
                // world-aligned axes, local point (1,2) maps to world (11,2,0).
                ItGeMatrix3d retVal = new ItGeMatrix3d();
                retVal.setCoordSystem(m_origin, m_xAxis, m_yAxis, m_zAxis);
                return retVal;
            }
            set
            {
                // Splits the matrix back into origin and axes through out parameters. The curves
                // are not touched and resetOrigin is not called, so their world position moves
                // with the new frame.
                value.getCoordSystem(out m_origin, out m_xAxis, out m_yAxis, out m_zAxis);
            }
        }
        /// <summary>
        /// The inverse is recomputed on every read, so hot loops such as
        /// splitAtPoints(List&lt;ItGePoint3d&gt;) cache it in a local variable.
        /// </summary>
        public ItGeMatrix3d ecsInverse { get { return ecs.inverse(); } }
        [DataMember(Order = 1)]
        public ItGePoint3d origin 
        {
            get { return m_origin; }
            set
            {
                // A copy is stored so that later edits to the caller's point do not move this
                // frame; the axis setters below follow the same rule.
                m_origin = new ItGePoint3d(value);
            }
        }
        [DataMember(Order = 2)]
        public ItGeVector3d xAxis 
        {
            get { return m_xAxis; }
            set
            {
                m_xAxis = new ItGeVector3d(value);
            }
        }
        [DataMember(Order = 3)]
        public ItGeVector3d yAxis 
        {
            get { return m_yAxis; }
            set
            {
                m_yAxis = new ItGeVector3d(value);
            }
        }
        [DataMember(Order = 4)]
        public ItGeVector3d zAxis 
        {
            get { return m_zAxis; }
            set
            {
                m_zAxis = new ItGeVector3d(value);
            }
        }
        [DataMember(Order = 5)]
        public List<ItGeCurve2d> curves 
        { 
            get { return m_curves; }
            set
            {
                // new List copies only the references, so the caller's curve objects become this
                // polyline's curves. resetOrigin then recentres them in place unless it is
                // suppressed.
                m_curves = new List<ItGeCurve2d>(value);
                resetOrigin();
            }
        }
        [IgnoreDataMember]
        public bool isHole { get { return m_isHole; } set { m_isHole = value; } }
        [DataMember(Order = 0)]
        public bool is2dPolyline { get { return m_is2dPolyline; }  set { m_is2dPolyline = value; } }
        /// <summary>
        /// Signed area by the shoelace sum over consecutive vertices, with each arc replaced by a
        /// chain of chords. Counterclockwise loops give a positive result, which isClockwise relies
        /// on.
        /// </summary>
        public double orientedArea
        {
            get
            {
                double dblArea = 0.0;

                // An empty polyline has zero area, which isClockwise reads as clockwise.
                if (numCurves <= 0) return 0.0;

                // looks like a circle
                if (isCircle()) 
                {
                    // A closed loop made only of arcs on one circle returns pi times radius
                    // squared. This value is always positive, so isClockwise reports false for
                    // such a loop whatever the direction of its arcs.
                    ItGeCircArc2d arc = curve(0) as ItGeCircArc2d;
                    if (arc != null)
                        return Math.PI * arc.radius * arc.radius;
                }

                for (int i = 0; i < numCurves; i++)
                {
                    // startPt carries the running vertex, so after the chord loop the closing term
                    // runs from the last sample to the curve's end point.
                    ItGePoint2d startPt = curve(i).startPoint;
                    ItGePoint2d endPt;

                    ItGeCircArc2d arc = curve(i) as ItGeCircArc2d;
                    if (arc != null)
                    {
                        // One chord per half degree of sweep, clamped to the range 5 to 720. For
                        // example, a 90 degree arc gives (pi/2)/pi*180*2 = 180 chords, while a 1
                        // degree arc gives 2 and is raised to 5.
                        int iNum = (int)(Math.Abs(arc.endAng - arc.startAng) / Math.PI * 180 * 2);
                        iNum = Math.Max(iNum, 5);
                        iNum = Math.Min(iNum, 720);
                        ItGeInterval inteval = arc.interval;
                        double d1 = inteval.lowerBound;
                        double d2 = inteval.upperBound;
                        for (int j = 0; j < iNum; j++)
                        {
                            // Samples evenly through the arc's parameter interval. The last
                            // sample, j = iNum-1, lands on the upper bound, so the term added
                            // after this loop only joins two equal points.
                            endPt = arc.evalPoint(d1 + (j + 1) / (double)(iNum) * (d2 - d1));
                            // Each term is x1*y2 - y1*x2. For the unit square
                            // (0,0),(1,0),(1,1),(0,1) the terms are 0,1,1,0; they sum to 2, and
                            // halving that gives area 1.
                            dblArea += startPt.x * endPt.y - startPt.y * endPt.x;
                            startPt = endPt;
                        }
                    }

                    endPt = curve(i).endPoint;
                    // For a line segment this is the only term. For an arc it joins the last chord
                    // sample to the arc's end point.
                    dblArea += startPt.x * endPt.y - startPt.y * endPt.x;
                }

                return dblArea / 2.0;
            }
        }
        /// <summary>
        /// Unsigned version of orientedArea. Boolean results with zero area are discarded through
        /// this value.
        /// </summary>
        public double area { get { return Math.Abs(orientedArea); } }
        #endregion

        /// <summary>
        /// Unlike the property getters, this returns independent copies, so the caller may change
        /// them freely.
        /// </summary>
        public void getCoordSys(out ItGePoint3d origin, out ItGeVector3d xAxis, out ItGeVector3d yAxis, out ItGeVector3d zAxis)
        {
            origin = new ItGePoint3d(m_origin);
            xAxis = new ItGeVector3d(m_xAxis);
            yAxis = new ItGeVector3d(m_yAxis);
            zAxis = new ItGeVector3d(m_zAxis);
        }

        /// <summary>
        /// Goes through the copying property setters. The curves are not recentred, so their world
        /// position follows the new frame.
        /// </summary>
        public void setCoordSys(ItGePoint3d newOrigin, ItGeVector3d newXAxis, ItGeVector3d newYAxis, ItGeVector3d newZAxis)
        {
            origin = newOrigin;
            xAxis = newXAxis;
            yAxis = newYAxis;
            zAxis = newZAxis;
        }

        //// Transforms the curves; so the bound box of the polyline has its center in (0,0) coordinate in the new system.
        public void resetOrigin()
        {
            // For a 2D polyline, or while copying and deserializing, the curves stay exactly where
            // they are.
            if (m_is2dPolyline || m_doNotTransform) return;
            // Example: a curve box from (2,2) to (6,4) has midpoint (4,3). The curves are shifted
            // by (-4,-3), so the box becomes (-2,-1) to (2,1).
            ItGeBoundBlock2d bbox = m_curves.boundBlock();
            ItGeVector2d shift = bbox.midPoint.asVector();

            m_curves.translateBy(-1*shift);

            // The local shift, with z set to 0, is carried into world axes through ecs and added
            // to the origin. This moves the frame by the same amount the curves were moved back in
            // local space.
            ItGeVector3d newOrigin = new ItGeVector3d(shift.x, shift.y, 0.0);
            newOrigin.transformBy(ecs);
            m_origin += newOrigin;
        }

        private void init()
        {
            // Resets every field to an empty, world-aligned state. onDeserialize also calls this
            // because DataContractSerializer does not run constructors.
            m_doNotTransform = false;
            m_curves = new List<ItGeCurve2d>();
            m_origin = new ItGePoint3d(ItGePoint3d.kOrigin);
            m_xAxis = new ItGeVector3d(ItGeVector3d.kXAxis);
            m_yAxis = new ItGeVector3d(ItGeVector3d.kYAxis);
            m_zAxis = new ItGeVector3d(ItGeVector3d.kZAxis);
            m_isHole = false;
            m_is2dPolyline = false;
            reference = null;
        }

        /// <summary>
        /// Produces an empty chain in a frame equal to the world frame.
        /// </summary>
        public ItGePolyline2d() { init(); }

        // copy constructor
        public ItGePolyline2d(ItGePolyline2d poly) : this()
        {
            // Copies the frame, deep copies of the curves, isHole and reference. is2dPolyline and
            // identityData are not copied, so the copy starts with is2dPolyline false.
            copyFrom(poly);
        }

        // constructor from lists of points
        public ItGePolyline2d(List<ItGePoint2d> pts, bool bClose = true) : this()
        {
            // One line per consecutive pair of points, plus a closing line when bClose is set.
            // Four points give four segments when closed and three when open.
            init();
            addCurvesFrom(pts, bClose);
        }

        /// <summary>
        /// If poly3d is not planar, copyFrom returns false and this constructor still completes,
        /// leaving an empty chain in the default frame.
        /// </summary>
        public ItGePolyline2d(ItGePolyline3d poly3d, ItGeVector3d normal = null) : this()
        {
            init();
            copyFrom(poly3d, null, normal);
        }

        public ItGePolyline3d convertToPolyline3d()
        {
            // Each curve is lifted with copy3d and mapped to world space by ecs. Curves whose
            // copy3d is not an ItGeCurve3d are skipped, so the result can hold fewer curves than
            // this polyline.
            ItGePolyline3d newPoly3d = new ItGePolyline3d();
            ItGeMatrix3d entCoordSys = ecs;

            for (int i=0; i< m_curves.Count; i++)
            {
                ItGeCurve3d curve3d = curve(i).copy3d() as ItGeCurve3d;
                if (curve3d != null)
                {
                    curve3d.transformBy(entCoordSys);
                    newPoly3d.addCurve(curve3d);
                }
            }
            return newPoly3d;
        }

        public void addCurve(ItGeCurve2d curve)
        {
            // Stores a copy, so later changes to the argument do not reach this chain. It neither
            // checks continuity nor recentres.
            m_curves.Add(curve.copy() as ItGeCurve2d);
        }

        public bool addCurveAt(int index, ItGeCurve2d curve)
        {
            try
            {
                // List.Insert accepts indices 0 to Count, and Count appends. Any other index
                // throws ArgumentOutOfRangeException, which is turned into a false result.
                m_curves.Insert(index, curve.copy() as ItGeCurve2d);
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
            return true;
        }

        public void addCurvesFrom(List<ItGePoint2d> pts, bool bClose = true)
        {
            // Replaces the current curves. With bClose set, at least one point is needed because
            // the closing line reads the last and first entries; a single point then yields one
            // zero-length segment.
            m_curves.Clear();
            for (int i = 0; i < pts.Count() - 1; i++)
            {
                ItGeLineSeg2d line = new ItGeLineSeg2d(pts[i], pts[i + 1]);
                addCurve(line);
            }

            if (bClose)
            {
                ItGeLineSeg2d line = new ItGeLineSeg2d(pts[pts.Count() - 1], pts[0]);
                addCurve(line);
            }

            resetOrigin();
        }

        public void addCurvesFrom(List<ItGeCurve2d> curves)
        {
            // Replaces the chain with copies of the given curves, then recentres.
            m_curves.Clear();
            for (int i = 0; i < curves.Count(); i++)
            {
                addCurve(curves[i]);
            }

            resetOrigin();
        }

        public bool addLineSeg(ItGePoint2d ptStart, ItGePoint2d ptEnd, string refEdge = null)
        {
            ItGeLineSeg2d line = new ItGeLineSeg2d(ptStart, ptEnd);
            if (line == null) return false;
            // The segment takes the edge reference passed in and the reference fields of both
            // point objects.
            line.refEdge = refEdge;
            line.refStartPoint = ptStart.reference;
            line.refEndPoint = ptEnd.reference;
            addCurve(line);
            return true;
        }

        public bool addLineSeg(ItGePoint2d ptEnd, string refEdge = null)
        {
            // Continues the chain from the current end point; an empty chain has no end point to
            // start from, hence false.
            if (m_curves.Count <= 0) return false;

            ItGePoint2d ptStart = endPoint;
            return addLineSeg(ptStart, ptEnd, refEdge);
        }

        public void copyFrom(ItGePolyline2d poly)
        {
            // copyFrom does not clear existing curves: the copies are appended after them. The
            // guard keeps resetOrigin, called by setters elsewhere, from moving coordinates during
            // the copy.
            m_doNotTransform = true;
            origin = poly.origin;
            xAxis = poly.xAxis;
            yAxis = poly.yAxis;
            zAxis = poly.zAxis;
            for (int i = 0; i < poly.numCurves; i++)
            {
                addCurve(poly.curve(i));
            }
            m_isHole = poly.isHole;
            m_doNotTransform = false;
            reference = poly.reference;
        }

        /// <summary>
        /// Fails when poly3d is not planar, optionally using vecNormal. Otherwise it picks a frame,
        /// maps each curve into that frame, flattens it, keeps its reference fields and finally
        /// recentres.
        /// </summary>
        public bool copyFrom(ItGePolyline3d poly3d, ItGeMatrix3d entCoordSys = null, ItGeVector3d vecNormal = null)
        {
            ItGePlane plane;
            if (!poly3d.isPlanar(out plane, vecNormal)) return false;

            identityData = poly3d.identityData;

            if (entCoordSys == null)
            {
                ItGeBoundBlock3d bbox = poly3d.boundBlock;
                // Sets the origin to the centre of the 3D bounding box, (min + max) / 2.
                m_origin = (bbox.minPoint + bbox.maxPoint.asVector()) / 2;

                zAxis = plane.normal;
                // The X axis is projected into the plane. When the normal lies mostly along X
                // (|nx| at least |ny| and |nz|), Y is projected instead so the result does not
                // shrink to nothing. For example, normal (1,0,0) picks Y, while normal (0,0,1)
                // keeps X.
                xAxis = ItGeVector3d.kXAxis;
                if (Math.Abs(plane.normal.x).Ge(Math.Abs(plane.normal.y)) &&
                    Math.Abs(plane.normal.x).Ge(Math.Abs(plane.normal.z)))
                    xAxis = ItGeVector3d.kYAxis;
                ItGeMatrix3d matProj = new ItGeMatrix3d();
                matProj.setToProjection(plane, plane.normal);
                // The xAxis getter returns m_xAxis itself, so this projection and the normalize
                // below change the stored axis in place. The setter had already copied kXAxis or
                // kYAxis, so those constants are not altered.
                xAxis.transformBy(matProj);
                xAxis.normalize();
                // The cross product normal × x completes the frame as a right-handed system.
                yAxis = plane.normal.crossProduct(m_xAxis);
            }
            else
            {
                // A supplied matrix, as passed by transformBy, defines the frame directly with no
                // bounding-box or projection step.
                entCoordSys.getCoordSystem(out m_origin, out m_xAxis, out m_yAxis, out m_zAxis);
            }
            m_curves.Clear();           // clear all points!
            // Computed only after the frame is final, because each 3D curve must be mapped into
            // that frame before it is flattened.
            ItGeMatrix3d invEcs = ecsInverse;
            for (int i = 0; i < poly3d.numCurves; i++)
            {
                // The source curve is copied first, so poly3d is left unchanged by the transform.
                ItGeCurve3d curve3d = poly3d.curve(i).copy() as ItGeCurve3d;
                curve3d.transformBy(invEcs);
                ItGeCurve2d curve2d = curve3d.copy2d() as ItGeCurve2d;
                // The three reference fields are set explicitly on each flattened curve, from the
                // transformed 3D copy.
                curve2d.refStartPoint = curve3d.refStartPoint;
                curve2d.refEndPoint = curve3d.refEndPoint;
                curve2d.refEdge = curve3d.refEdge;
                m_curves.Add(curve2d);
            }
            resetOrigin();
            return true;
        }

        public void removeAllCurves()
        {
            // Removes from the end, one curve at a time, until the list is empty.
            for (int i = m_curves.Count() - 1; i >= 0; i--)
                removeCurve();
        }

        public bool removeCurve()
        {
            return removeCurveAt(m_curves.Count() - 1);
        }

        public bool removeCurveAt(int index)
        {
            // Indices outside 0 to numCurves-1 give false with no change.
            if (index < 0 || index > numCurves - 1) return false;

            try
            {
                m_curves.RemoveAt(index);
            }
            catch (System.ArgumentOutOfRangeException)
            {
                return false;
            }

            return true;
        }

        public ItGeCurve2d popCurve()
        {
            if (m_curves.Count() > 0)
            {
                // Returns the stored instance itself, which is no longer part of the chain.
                ItGeCurve2d curve = m_curves[m_curves.Count() - 1];

                removeCurveAt(m_curves.Count() - 1);

                return curve;
            }
            return null;
        }

        public ItGeCurve2d popCurveAt(int index)
        {
            if (index >= 0 && index < m_curves.Count())
            {
                ItGeCurve2d curve = m_curves[index];
                removeCurveAt(index);
                return curve;
            }
            return null;
        }

        public ItGeCurve2d replaceCurveAt(int index, ItGeCurve2d withThis)
        {
            if (index >= 0 && index < m_curves.Count())
            {
                // The old stored instance is returned, and a copy of withThis takes its place at
                // the same index.
                ItGeCurve2d curve = m_curves[index];
                removeCurveAt(index);
                addCurveAt(index, withThis);
                return curve;
            }
            return null;
        }
        public void reverse()
        {
            // Reverses the order of the curves, then flips each curve's parameter so every segment
            // runs the other way. A→B, B→C becomes C→B, B→A, so the chain stays continuous.
            m_curves.Reverse();

            // also reverse direction of polyline segments
            for (int i = 0; i < m_curves.Count; i++)
            {
                m_curves[i].reverseParam();
            }
        }
            
        public bool setOrientation(bool bClockwise)
        {
            // Discontinuous or self-intersecting chains are left unchanged and give false. Because
            // isClockwise treats zero area as clockwise, a degenerate loop asked to become
            // counterclockwise gets reversed.
            if (!isContinuous || isSelfIntersecting) return false;
            if (isClockwise != bClockwise) reverse();
            return true;
        }

        public void transformBy(ItGeMatrix3d mat)
        {
            if (is2dPolyline)
            {
                // A 2D polyline has no meaningful frame, so the matrix is reduced to 2D and only
                // the curve coordinates change.
                ItGeMatrix2d mat2d = mat.convertToLocal(ItGeVector3d.kZAxis, 0);
                m_curves.transformBy(mat2d); // does not require recalculation of origin and orientation
                return;
            }
            List<ItGePoint3d> pts;
            // The vertices are taken in world space, transformed, and rebuilt into a 3D polyline.
            // Edge and point references are carried across only when the rebuilt polyline has the
            // same number of segments.
            getPoints(out pts);
            pts.transformBy(mat);
            ItGePolyline3d newPoly = new ItGePolyline3d(pts, isClosed);
            if (curves.Count == newPoly.curves.Count)
                for (int i = 0; i < curves.Count; i++)
                {
                    newPoly.curves[i].refEdge = curves[i].refEdge;
                    newPoly.curves[i].refStartPoint = curves[i].refStartPoint;
                    newPoly.curves[i].refEndPoint = curves[i].refEndPoint;
                }
            // The new frame is the old frame carried by mat. copyFrom then maps the moved world
            // curves back through its inverse and recentres them.
            ItGeMatrix3d newEcs = new ItGeMatrix3d(mat * ecs);

            copyFrom(newPoly, newEcs);
            
        }
        public void transformBy(ItGeMatrix2d mat)
        {
            // Works purely in local coordinates: the frame is unchanged and nothing is recentred.
            for (int i = 0; i < m_curves.Count; i++)
            {
                m_curves[i].transformBy(mat);
            }
        }

        public void translateBy(ItGeVector3d vec)
        {
            // Goes through the full 3D transform path, so the frame and the vertices are rebuilt.
            ItGeMatrix3d mat = ItGeMatrix3d.translation(vec);
            transformBy(mat);
        }

        public void translateBy(ItGeVector2d vec)
        {
            // Shifts only the local coordinates. The frame stays, so the world position moves by
            // the vector expressed in the local axes.
            for (int i = 0; i < m_curves.Count; i++)
            {
                m_curves[i].translateBy(vec);
            }
        }

        public int numCurves
        {
            get { return m_curves.Count; }
        }

        public ItGeCurve2d curve(int index)
        {
            // Out-of-range indices give null. Valid ones return the stored instance, which the
            // move and minimize code edit in place.
            if (index >= 0 && index < m_curves.Count)
            {
                return m_curves[index];
            }
            return null;
        }

        public ItGeCurve2d firstCurve
        {
            get
            {
                if (m_curves.Count > 0)
                {
                    return m_curves[0];
                }
                return null;
            }
        }
        public ItGeCurve2d lastCurve
        {
            get
            {
                if (m_curves.Count > 0)
                {
                    return m_curves[m_curves.Count - 1];
                }
                return null;
            }
        }

        public bool isClosed
        {
            get
            {
                // An empty chain is open. Otherwise closure is judged with the looser
                // EpsilonForLessAccuratePoints tolerance, not the default one.
                if (m_curves.Count <= 0) return false;
                return startPoint.isEqualTo(endPoint, new ItGeTol() { equalPoint = ItConstants.EpsilonForLessAccuratePoints }, false);
            }
        }


        public ItGeCurve2d this[int index]
        {
            get { return curve(index); }
        }

        public ItGePoint2d startPoint
        {
            get
            {
                if (m_curves.Count > 0)
                {
                    ItGePoint2d pt = null;
                    // Null is returned when the chain is empty or when the first curve reports no
                    // start point.
                    if (m_curves[0].hasStartPoint(out pt))
                        return pt;
                }
                return null;
            }
        }
        public ItGePoint2d endPoint
        {
            get
            {
                if(m_curves.Count > 0)
                {
                    ItGePoint2d pt = null;
                    if(m_curves[m_curves.Count - 1].hasEndPoint(out pt))
                        return pt;
                }
                return null;
            }
        }

        public ItGePoint3d startPoint3d
        {
            get
            {
                // Lifts the local start point to world coordinates through ecs; endPoint3d does
                // the same for the end.
                ItGePoint3d pt = new ItGePoint3d(startPoint);
                if (pt != null)
                    pt.transformBy(ecs);
                return (pt);
            }
        }

        public ItGePoint3d endPoint3d 
        {
            get
            {
                ItGePoint3d pt = new ItGePoint3d(endPoint);
                if (pt != null)
                    pt.transformBy(ecs);
                return (pt);
            }
        }
        
        public ItGePoint2d evalPointAtParam(int segmentIndex, double segmentParam)
        {
            if (segmentIndex >= 0 && segmentIndex < m_curves.Count)
            {
                // segmentParam is in the chosen curve's own parameter range, not a parameter
                // running along the whole polyline.
                return m_curves[segmentIndex].evalPoint(segmentParam);
            }
            return null;
        }

        // calculates length of all segments
        public double len
        {
            get
            {
                // Adds up each curve's own len, so arcs count at their true length and gaps
                // between curves add nothing.
                double totLen = 0.0;
                for (int i = 0; i < m_curves.Count; i++)
                {
                    totLen += m_curves[i].len;
                }
                return totLen;
            }
        }

        // create around the contour
        public ItGeBoundBlock2d boundBlock
        {
            get
            {
                // Union of the per-curve boxes in local coordinates; an empty chain gives null.
                ItGeBoundBlock2d retVal = null;

                for (int i = 0; i < m_curves.Count; i++)
                {
                    if (retVal == null)
                        retVal = m_curves[i].boundBlock();
                    else
                    {
                        ItGeBoundBlock2d tmpBound = m_curves[i].boundBlock();
                        retVal.extend(tmpBound.minPoint);
                        retVal.extend(tmpBound.maxPoint);
                    }
                }

                return retVal;
            }
        }

        public ItGeBoundBlock3d getBoundBlock(bool bWcs = false, bool bBox = false)
        {
            // Boxes the curves lifted to 3D in local coordinates. At least one curve must convert
            // through copy3d, since retVal is used right after the loop.
            ItGeBoundBlock3d retVal = null;
            for (int i = 0; i < m_curves.Count; i++)
            {
                ItGeCurve3d curve3d = curve(i).copy3d() as ItGeCurve3d;
                if (curve3d == null) continue;

                if (retVal == null)
                    retVal = curve3d.boundBlock();
                else
                {
                    ItGeBoundBlock3d tmpBound = curve3d.boundBlock();
                    retVal.extend(tmpBound.minPoint);
                    retVal.extend(tmpBound.maxPoint);
                }
            }
            retVal.setToBox(bBox);
            // The box is moved to world space only on request and only when the curves are not
            // plain 2D data.
            if (bWcs && !is2dPolyline)
                retVal.transformBy(ecs);
            return retVal;
        }

        // returns a rectangle best encompassing this polyline, note it has to be aligned to parent coo. system
        public ItGeRectangle extents
        {
            get
            {
                // An axis-aligned rectangle in local coordinates. Curves without a box are
                // skipped, and the result is null when nothing contributes.
                ItGeRectangle extents = null;
                for (int i = 0; i < m_curves.Count; i++)
                {
                    ItGeBoundBlock2d bb = m_curves[i].boundBlock();
                    if (bb == null)
                        continue;
                    if (extents == null)
                        extents = new ItGeRectangle(bb.minPoint, bb.maxPoint);
                    else
                    {
                        extents.extend(bb.minPoint);
                        extents.extend(bb.maxPoint);
                    }
                }
                return extents;
            }
        }

        public bool isClockwise
        {
            get
            {
                // Any oriented area not greater than zero, within tolerance, counts as clockwise,
                // including empty and degenerate chains.
                if (orientedArea.Gt(0.0)) return false;
                return true;
            }
        }

        public bool isSelfIntersecting
        {
            get
            {
                // Only curves at least two apart are tested, so neighbours meeting at their shared
                // vertex never count as a crossing. With four curves on a closed loop, the tested
                // pairs are (0,2) and (1,3).
                for (int i = 0; i < numCurves - 1; i++)
                {
                    for (int j = i + 2; j < numCurves; j++)
                    {
                        // we do not clarify starting two curves
                        if (isClosed && i == 0 && j == numCurves - 1) continue;
                        // Any non-empty intersection list between two non-adjacent curves is
                        // enough to report the chain as self-intersecting.
                        List<ItGePoint2d> intPoints;
                        if (curve(i).intersectWith(curve(j), out intPoints))
                        {
                            if (intPoints.Count() > 0)
                                return true;
                        }

                    }
                }

                return false;
            }
        }

        public bool isContinuous
        {
            get
            {
                // Only the joints between consecutive curves are checked, at the default
                // tolerance. The seam between last and first is not checked, and zero or one curve
                // counts as continuous.
                for (int i = 0; i < numCurves - 1; i++)
                {
                    if (!curve(i).endPoint.isEqualTo(curve(i + 1).startPoint, null, false))
                        return false;
                }
                return true;
            }
        }

        public bool isCircle()
        {
            if (numCurves <= 0)
                return false;

            // An open chain is never a circle, even when all its arcs share one centre.
            if (!isClosed)
                return false;

            ItGeCircArc2d arc1 = curve(0) as ItGeCircArc2d;
            if (arc1 == null)
                return false;

            double dRad = arc1.radius;
            ItGePoint2d center = arc1.center;

            for (int i = 1; i < numCurves; i++)
            {
                ItGeCircArc2d arc2 = curve(i) as ItGeCircArc2d;

                if (arc2 == null)
                    return false;

                // Radius and centre are compared with tolerance. A single closed arc also passes.
                if (arc2.radius.Ne(dRad) || !arc2.center.isEqualTo(center, null, false))
                    return false;
            }

            return true;
        }

        public bool isRectangular()
        {
            // Needs exactly four line segments. Opposite pairs must be parallel, and the first and
            // last pairs must be perpendicular; closure itself is not tested.
            if (numCurves != 4)
                return false;

            ItGeLineSeg2d line1 = curve(0) as ItGeLineSeg2d;
            ItGeLineSeg2d line2 = curve(1) as ItGeLineSeg2d;

            ItGeLineSeg2d line3 = curve(2) as ItGeLineSeg2d;
            ItGeLineSeg2d line4 = curve(3) as ItGeLineSeg2d;

            if (line1 == null || line2 == null || line3 == null || line4 == null)
                return false;

            if (line1.isParallelTo(line3, null) && line2.isParallelTo(line4, null) && line1.isPerpendicularTo(line2, null) && line3.isPerpendicularTo(line4, null))
                return true;

            return false;
        }

        public bool getMinimumDistanceTo(ItGePoint2d pt, out double dMinDist, out int iClosestSegIndex)
        {
            iClosestSegIndex = -1;
            dMinDist = 0.0;
            for (int i = 0; i < m_curves.Count; i++)
            {
                // Only line segments take part: a chain of arcs alone gives false, with index -1
                // and distance 0.
                ItGeLineSeg2d seg = m_curves[i] as ItGeLineSeg2d;
                if (seg == null) continue;
                double dist = curve(i).distanceTo(pt, null);
                if (iClosestSegIndex < 0)
                {
                    iClosestSegIndex = i;
                    dMinDist = dist;
                }
                else if (dist.Lt(dMinDist))
                {
                    iClosestSegIndex = i;
                    dMinDist = dist;
                }
            }
            return (iClosestSegIndex < 0) ? false : true;
        }

        public bool getMinimumDistanceTo(ItGePoint3d pt, out double dMinDist, out int iClosestSegIndex)
        {
            iClosestSegIndex = -1;
            dMinDist = 0.0;
            ItGePoint3d point2d = new ItGePoint3d(pt);
            // The point is mapped into the plane and its local z is dropped, so only the in-plane
            // distance is measured.
            point2d.transformBy(ecsInverse);
            ItGePoint2d pt2d = point2d.convert2d(ItGePlane.kXYPlane);

            return getMinimumDistanceTo(pt2d, out dMinDist, out iClosestSegIndex);
        }

        public bool intersectWith(ItGeCurve2d curve, out List<ItGePoint2d> pts)
        {
            pts = new List<ItGePoint2d>();
            for (int i = 0; i < m_curves.Count; i++)
            {
                List<ItGePoint2d> tmpPts;
                // The points are not deduplicated, so a point found by two segments, such as at a
                // shared vertex, appears twice.
                if (m_curves[i].intersectWith(curve, out tmpPts))
                    pts.AddRange(tmpPts);
            }
            return (pts.Count > 0);
        }

        public bool intersectWith(ItGeCurve3d curve, out List<ItGePoint3d> pts)
        {
            pts = new List<ItGePoint3d>();
            ItGeCurve3d curve3d = curve.copy() as ItGeCurve3d;
            if (curve3d == null)
                return false;
            // Works on a copy mapped into local coordinates and flattened. The found points are
            // lifted back to world space through ecs.
            curve3d.transformBy(ecsInverse);

            ItGeCurve2d curve2d = curve3d.copy2d() as ItGeCurve2d;
            if (curve2d == null)
                return false;

            List<ItGePoint2d> pts2d;
            if (!intersectWith(curve2d, out pts2d))
                return false;

            for(int i = 0; i < pts2d.Count; i++)
            {
                ItGePoint3d pt3d = new ItGePoint3d(pts2d[i].x, pts2d[i].y, 0);
                pt3d.transformBy(ecs);
                pts.Add(pt3d);
            }

            return (pts.Count > 0);
        }

        public bool intersectWith(ItGePolyline2d poly, out List<ItGePoint2d> pts)
        {
            pts = new List<ItGePoint2d>();
            for (int i = 0; i < poly.numCurves; i++)
            {
                // For a 2D polyline, the other polyline's curves are taken as already in the same
                // coordinates, which holds for the working copies in boolOperation.
                if (is2dPolyline)
                {
                    List<ItGePoint2d> tmpPts2d;
                    if(intersectWith(poly.curve(i), out tmpPts2d))
                        pts.AddRange(tmpPts2d);
                }
                else
                {
                    // Otherwise each curve of poly goes to world space through poly.ecs and is
                    // intersected through the 3D path. The hits are then mapped into poly's local
                    // frame, not this one's.
                    ItGeCurve3d curve3d = poly.curve(i).copy3d() as ItGeCurve3d;
                    if (curve3d == null)
                        continue;
                    curve3d.transformBy(poly.ecs);
                    List<ItGePoint3d> tmpPts3d;
                    if (intersectWith(curve3d, out tmpPts3d))
                    {
                        for (int j = 0; j < tmpPts3d.Count; j++)
                        {
                            ItGePoint3d tmpPt3d = new ItGePoint3d(tmpPts3d[j]);
                            tmpPt3d.transformBy(poly.ecsInverse);
                            ItGePoint2d pt2d = tmpPt3d.convert2d(ItGePlane.kXYPlane);
                            pts.Add(pt2d);
                        }
                    }
                }
            }
            return (pts.Count > 0);
        }

        public List<ItGeLineSeg3d> intersectWith(ItGePlane plane)
        {
            return null;
        }

        // boolean operators
        public static List<ItGePolyline2d> operator +(ItGePolyline2d poly1, ItGePolyline2d poly2)
        {
            // Each binary operator returns the regions from boolOperation, or null when the
            // operands are not coplanar or a region walk fails.
            return poly1.boolOperation(poly2, BoolOperType.kBoolUnite);
        }

        public static List<ItGePolyline2d> operator -(ItGePolyline2d poly1, ItGePolyline2d poly2)
        {
            return poly1.boolOperation(poly2, BoolOperType.kBoolSubtract);
        }

        public static List<ItGePolyline2d> operator &(ItGePolyline2d poly1, ItGePolyline2d poly2)
        {
            return poly1.boolOperation(poly2, BoolOperType.kBoolIntersect);
        }

        #region ExtendedBooleanOperations
        public static List<ItGePolyline2d> operator +(ItGePolyline2d poly, List<ItGePolyline2d> polyLst)
        {
            // The list union works on copies throughout. A null polyline gives null, and an empty
            // list gives just a copy of poly.
            if (poly.isNull())
                return null;

            if (polyLst.none())
            {
                List<ItGePolyline2d> retVal = new List<ItGePolyline2d>();
                retVal.Add(new ItGePolyline2d(poly));
                return retVal;
            }

            List<ItGePolyline2d> retVal2 = new List<ItGePolyline2d>();
            retVal2.Add(new ItGePolyline2d(poly));
            for (int i = 0; i < polyLst.Count; i++)
                retVal2.Add(new ItGePolyline2d(polyLst[i]));

            for (int i = 0; i < retVal2.Count; i++)
            {
                // Tries every pair in order and stops at the first pair whose union yields exactly
                // one non-hole region.
                ItGePolyline2d poly1 = retVal2[i];
                if (poly1.isNull())
                    continue;

                for (int j = i+1; j < retVal2.Count; j++)
                {
                    ItGePolyline2d poly2 = retVal2[j];
                    if (poly2.isNull())
                        continue;

                    List<ItGePolyline2d> tmpPollys = poly1 + poly2;
                    if (tmpPollys.isNull())
                        continue;

                    int iNotNullNum = 0;
                    int iNotNullInd = -1;
                    for (int k = 0; k < tmpPollys.Count; k++)
                    {
                        ItGePolyline2d poly3 = tmpPollys[k];
                        if (poly3 == null || poly3.isHole) continue;
                        iNotNullNum++;
                        iNotNullInd = k;
                    }

                    // if we have just one union
                    if (iNotNullNum == 1 && iNotNullInd >= 0)
                    {
                        // Holes and null entries in the pair's result are ignored when counting.
                        // Only one outer region lets the pair merge.
                        ItGePolyline2d main = tmpPollys[iNotNullInd];
                        retVal2.RemoveAt(j);
                        // j is larger than i, so removing j first keeps i pointing at the same
                        // entry.
                        retVal2.RemoveAt(i);

                        // Each merge replaces two entries with one, so the recursion unites a list
                        // that is one shorter every time.
                        List<ItGePolyline2d> tmpPollys2 = main + retVal2;

                        // also test if any all holes may be united
                        for (int k = 0; k < tmpPollys.Count; k++)
                        {
                            ItGePolyline2d poly3 = tmpPollys[k];
                            if (poly3.isNull() || poly3.isHole == false)
                                continue;

                            // Each hole from the pair's union has all merged regions subtracted
                            // from it. The pieces that survive are added back marked as holes.
                            List<ItGePolyline2d> holeRes = poly3 - tmpPollys2;
                            if (holeRes.isNull())
                                continue;

                            for (int l = 0; l < holeRes.Count; l++)
                            {
                                ItGePolyline2d tmpPoly = new ItGePolyline2d(holeRes[l]);
                                tmpPoly.isHole = true;
                                tmpPollys2.Add(tmpPoly);
                            }
                        }
                        return tmpPollys2;
                    }
                }
            }
            // When no pair merges into a single region, the copies are returned unchanged.
            return retVal2;
        }

        public static List<ItGePolyline2d> operator -(ItGePolyline2d poly, List<ItGePolyline2d> polyLst)
        {
            // The list subtraction returns null for null inputs and a copy of poly when the list
            // is empty.
            if (poly == null || polyLst == null)
                return null;

            if (polyLst.Count <= 0)
            {
                List<ItGePolyline2d> retVal = new List<ItGePolyline2d>();
                retVal.Add(new ItGePolyline2d(poly));
                return retVal;
            }

            ItGeRectangle rect1 = poly.extents;
            ItGeRectangle rectAll = polyLst.extents();
            // Tolerant comparisons mean rectangles that only touch still go on to the exact
            // subtraction. For example, x ranges [0,5] and [6,9] fail endX < startX as 5 < 6, so
            // the copy is returned.
            if (rect1.startX.Gt(rectAll.endX) || rect1.endX.Lt(rectAll.startX) || rect1.endY.Lt(rectAll.startY) || rect1.startY.Gt(rectAll.endY))
            {
                // the polylines do not overlap
                List<ItGePolyline2d> retVal = new List<ItGePolyline2d>();
                retVal.Add(new ItGePolyline2d(poly));
                return retVal;
            }

            // find index with most number of the intersection points
            int index = poly.findNextIndex(polyLst);
            // Subtracts first the list entry chosen by findNextIndex, the one with the most
            // crossings, so a real cut happens before the rest.
            List<ItGePolyline2d> res = poly - polyLst[index];
            if (res == null)
                return new List<ItGePolyline2d>();
            if (res.Count <= 0) return res;

            // With one entry in the list there is nothing left to subtract. A single remaining
            // piece is then cut by the other entries through recursion.
            if (polyLst.Count <= 1) return res;
            if (res.Count == 1)
            {
                List<ItGePolyline2d> polyLst2 = new List<ItGePolyline2d>();
                for (int i = 0; i < polyLst.Count; i++)
                {
                    if (i == index) continue;
                    polyLst2.Add(new ItGePolyline2d(polyLst[i]));
                }
                // recursive call
                return res[0] - polyLst2;
            }

            // we need to split to separate holes and polylines:
            List<ItGePolyline2d> polyForSub = new List<ItGePolyline2d>();
            // Several pieces may include holes. The holes are set aside and only the outer pieces
            // are cut by every list entry, the one already used included, through the list
            // subtract.
            List<ItGePolyline2d> polyHoles = new List<ItGePolyline2d>();
            for (int i = 0; i < res.Count; i++)
            {
                if (res[i].isHole)
                    polyHoles.Add(res[i]);
                else
                    polyForSub.Add(res[i]);
            }

            List<ItGePolyline2d> polyForSub2 = new List<ItGePolyline2d>();
            for (int i = 0; i < polyLst.Count; i++)
                polyForSub2.Add(new ItGePolyline2d(polyLst[i]));
            // recursive call
            res = polyForSub.subtract(polyForSub2);
            if (res == null || res.Count <= 0)
                return res;

            // finally re-add holes
            for(int i = 0; i < polyHoles.Count; i++)
            {
                ItGePolyline2d hole = polyHoles[i];
                if (hole.isHole)
                {
                    bool bAdded = false;
                    for (int j = 0; j < res.Count; j++)
                    {
                       // A hole that overlaps a result region is subtracted from it when that
                       // leaves exactly one piece. The updated piece is moved to the end of res.
                       List<ItGePolyline2d> tmpRes = res[j] & hole;
                       if (tmpRes != null && tmpRes.Count > 0)
                       {
                           List<ItGePolyline2d> newRes = res[j] - hole;
                           if (newRes == null || newRes.Count != 1)
                               continue;

                            res.RemoveAt(j);
                            res.Add(newRes[0]);
                            bAdded = true;
                       }
                       
                    }
                    // A hole that touched no region is added to the result unchanged.
                    if (!bAdded)
                        res.Add(hole);
                }
            }
            return res;
        }

        public static List<ItGePolyline2d> operator &(ItGePolyline2d poly, List<ItGePolyline2d> polyLst)
        {
            // The list intersection returns an empty list, never null, when poly is null, the list
            // is empty or the extents do not meet.
            if (poly == null || polyLst.none())
                return new List<ItGePolyline2d>();

            ItGeRectangle rect1 = poly.extents;
            ItGeRectangle rectAll = polyLst.extents();
            if (rect1 == null || rectAll == null || rect1.interfere(rectAll) == ItGeRectangle.InterferenceType.nNotInterfere)
                return new List<ItGePolyline2d>();

            List<ItGePolyline2d> retVal = new List<ItGePolyline2d>();
            for (int i = 0; i < polyLst.Count; i++)
            {
                // Intersects with each entry separately and concatenates the pieces, which are not
                // merged with each other.
                List<ItGePolyline2d> tmpRes = poly & polyLst[i];
                if (tmpRes != null)
                    retVal.AddRange(tmpRes);
            }
            return retVal;
        }
        #endregion

        public List<ItGePolyline2d> boolOperation(ItGePolyline2d poly, BoolOperType operType)
        {
            // check if they are coplanar and do not have tangent faces
            if (!normal.isParallelTo(poly.normal) || elevation.Ne(poly.elevation))
            {
                // Returns null rather than an empty list, and the list operators above handle that
                // case separately.
                return null;
            }

            // Works on copies, so neither operand changes. The copy constructor leaves
            // is2dPolyline false, so it is set here to stop resetOrigin and select the 2D
            // transform.
            ItGePolyline2d poly1 = new ItGePolyline2d(this);
            ItGePolyline2d poly2 = new ItGePolyline2d(poly);

            poly1.is2dPolyline = true;
            poly2.is2dPolyline = true;
            
            // poly2.ecs takes poly2's local coordinates to world and poly1's inverse brings them
            // into poly1's plane. For example, if poly2's origin is 5 units along poly1's x axis
            // with equal axes, poly2's local (0,0) becomes (5,0).
            ItGeMatrix3d ecsOne = poly2.ecs;
            ItGeMatrix3d ecsOneInverse = poly1.ecsInverse;

            poly2.transformBy(ecsOneInverse * ecsOne);



            // check bounding box : do they overlap
            List<ItGePolyline2d> resNoOverlap;
            // When the boxes alone decide the case, the prepared list is returned; for an
            // intersection of boxes that merely touch it is null.
            if (!poly1.boxesInterfere(poly2, operType, out resNoOverlap))
            {
                return resNoOverlap;
            }

            // poly1 is set clockwise. poly2 matches it for unite and intersect, and runs the other
            // way for subtract. The results of setOrientation are ignored, so a self-intersecting
            // operand keeps its direction.
            poly1.setOrientation(true);
            if (operType == BoolOperType.kBoolSubtract)
            {
                poly2.setOrientation(false);
            }
            else
            {
                poly2.setOrientation(true);
            }

            // Merges collinear and degenerate pieces first so that splitting and walking meet
            // fewer tiny segments.
            poly1.minimize();
            poly2.minimize();

            // find intersection points
            List<ItGePoint2d> pts;
            // Fewer than two crossing points, such as a single touching point, count as no
            // intersection, and the result is decided by containment.
            if (!poly1.intersectWith(poly2, out pts) || pts.Count() <= 1)
            {
                return resultNoIntersect(poly, operType);
            }

            // split curves at the points
            poly1.splitAtPoints(pts);
            // Every crossing point becomes a vertex of both operands, so a walk can switch between
            // them exactly at those points.
            poly2.splitAtPoints(pts);

            // search for start element
            ItGeCurve2d curveStart = null;
            List<int> arrayUsedCurves1 = new List<int>();
            List<int> arrayUsedCurves2 = new List<int>();
            // Without an unused poly1 segment that starts at a crossing and lies on the correct
            // side of poly2, the result falls back to containment.
            if (!searchEntryElem(poly1, poly2, pts, ref arrayUsedCurves1, out curveStart, operType))
            {
                return resultNoIntersect(poly, operType);
            }

            // create intersection polyline
            List<ItGePolyline2d> resultRegions = new List<ItGePolyline2d>();
            // Each pass traces one closed region from an entry segment. A walk that cannot close
            // makes the whole operation return null.
            do
            {
                ItGePolyline2d interPoly = new ItGePolyline2d();
                if (!createIntersectionPolyline(poly1, poly2, curveStart, pts, ref arrayUsedCurves1, ref arrayUsedCurves2, out interPoly, operType))
                {
                    return null;
                }

                // Curves of either operand that now appear in a region, in either direction, are
                // marked so that no later region starts from or reuses them.
                markUsedElem(interPoly, poly1, ref arrayUsedCurves1);
                markUsedElem(interPoly, poly2, ref arrayUsedCurves2);

                // Zero-area regions are dropped. In a do-while, continue still evaluates the loop
                // condition, so the search for the next entry goes on.
                if (interPoly.area.Le(0))
                    continue;

                interPoly.minimize();

                // snap the endpoint of the preceding curve to the startpoint of the current curve });
                for (int i = 0; i < interPoly.numCurves; i++)
                {
                    // Walks the closed region, wrapping index 0 back to the last curve. Each
                    // preceding line is snapped to end exactly at the next curve's start; arcs are
                    // left as they are.
                    int prevIndex = i - 1;
                    if (i == 0)
                        prevIndex = interPoly.numCurves - 1;

                    ItGeLineSeg2d prevLine = interPoly.curve(prevIndex) as ItGeLineSeg2d;
                    if (prevLine != null)
                        prevLine.endPoint = interPoly.curve(i).startPoint;
                }

                if (interPoly.numCurves > 0)
                    resultRegions.Add(interPoly);

                // search for new start element
            } while (searchEntryElem(poly1, poly2, pts, ref arrayUsedCurves1, out curveStart, operType));

            // add region 2
            if (operType == BoolOperType.kBoolUnite)
            {
               // A union also traces regions that start on poly2's unused curves, with the
               // operands' roles and used-lists swapped.
               while (searchEntryElem(poly2, poly1, pts, ref arrayUsedCurves2, out curveStart, operType))
                {
                    ItGePolyline2d interPoly = new ItGePolyline2d();
                    if (!createIntersectionPolyline(poly2, poly1, curveStart, pts, ref arrayUsedCurves2, ref arrayUsedCurves1, out interPoly, operType))
                    {
                        return null;
                    }

                    markUsedElem(interPoly, poly1, ref arrayUsedCurves1);
                    markUsedElem(interPoly, poly2, ref arrayUsedCurves2);

                    if (interPoly.area.Le(0))
                        continue;

                    interPoly.minimize();

                    // snap the endpoint of the preceding curve to the startpoint of the current curve });
                    for (int i = 0; i < interPoly.numCurves; i++)
                    {
                        int prevIndex = i - 1;
                        if (i == 0)
                            prevIndex = interPoly.numCurves - 1;

                        ItGeLineSeg2d prevLine = interPoly.curve(prevIndex) as ItGeLineSeg2d;
                        if (prevLine != null)
                            prevLine.endPoint = interPoly.curve(i).startPoint;
                    }

                    if (interPoly.numCurves > 0)
                        resultRegions.Add(interPoly);
                }
            }

            // if polyline (*this) is a subregion, we subtract it from polyline poly; is we try it in reverse, we get empty result
            // so let's report "not touching" result instead
            if (operType == BoolOperType.kBoolSubtract)
            {
                // The returned list then holds this instance itself rather than a copy, and the
                // loop below resets its frame and calls resetOrigin on it.
                if (resultRegions != null && resultRegions.Count == 1 && area.Eq(resultRegions[0].area))
                {
                    resultRegions.Clear();
                    resultRegions.Add(this);
                }
            }

            if (operType == BoolOperType.kBoolUnite || operType == BoolOperType.kBoolSubtract)
            {
                // Holes are marked only when several regions come out of a union or subtraction.
                if (resultRegions != null && resultRegions.Count > 1)
                    ItGeometryExtensions.markHoles(resultRegions);
            }

            // transform back to original coordinate system
            if (resultRegions != null)
            {
                // The regions were built in poly1's local coordinates, which share this polyline's
                // frame. Giving each region this frame and clearing is2dPolyline lets resetOrigin
                // recentre it like any other polyline.
                for (int i = 0; i < resultRegions.Count; i++)
                {
                    resultRegions[i].is2dPolyline = false;
                    resultRegions[i].origin = origin;
                    resultRegions[i].xAxis = xAxis;
                    resultRegions[i].yAxis = yAxis;
                    resultRegions[i].zAxis = zAxis;
                    resultRegions[i].resetOrigin(); // here would be adding translation its ecs to how it is moved in original coo. system
                }
            }

            return resultRegions;
        }

        public bool move(List<double> arrayMove, uint flags = 0, ItGeVector2d dirMove = null)
        {
            // kIdentity is used as the 'no direction' value that getMovedSegment checks for.
            if (dirMove == null)
                dirMove = new ItGeVector2d(ItGeVector2d.kIdentity);

            List<uint> arrFlags = new List<uint>();
            List<ItGeVector2d> arrDirMove = new List<ItGeVector2d>();
            // The same offset flags and direction are repeated for every curve, so all segments
            // follow one rule.
            for (int i = 0; i < numCurves; i++)
            {
                arrFlags.Add(flags);
                arrDirMove.Add(dirMove);
            }

            return move(arrayMove, arrFlags, arrDirMove);
        }

        // (All was tested only for the 2d polyline)
        public bool move(List<double> arrayMove, List<uint> arrFlags, List<ItGeVector2d> arrDirMove, double dCleanupRadiusFactor = 0.0)
        {
            // Works on copies of the three arrays, because connectors are inserted and removed in
            // step with the curves and the caller's lists must stay unchanged.
            List<double> arrayMove_ = new List<double>(arrayMove);
            List<uint> arrFlags_ = new List<uint>(arrFlags);
            List<ItGeVector2d> arrDirMove_ = new List<ItGeVector2d>(arrDirMove);

            // Taken before any edit. getMovedSegment keeps the offset sign for clockwise chains
            // and negates it for counterclockwise ones.
            bool bIsClockWise = isClockwise;

            for (int i = 0; i < numCurves; i++)
            {
                // multiple movings for perpendiculr segments
                if (arrayMove_[i].Eq(0) || (arrFlags_[i] & KEEP_LENGTH) == 0)
                    continue;

                // The first pass handles only segments with a non-zero offset and KEEP_LENGTH. The
                // intersection pass further down deals with all the others.
                bool bFirstPriarellal = false;
                bool bLastPriarellal = false;

                // we should add two segments to keep its length unchanged.
                if ((arrFlags_[i] & FIXED_DIRECTION) != 0)
                {
                    // With FIXED_DIRECTION, a neighbour that lies parallel to the move direction
                    // would be collinear with its connector, so no connector is inserted on that
                    // side.
                    int iPrev = i - 1;
                    if (iPrev < 0) iPrev = numCurves - 1;
                    if (arrDirMove_[i].isParallelTo(curve(iPrev).direction))
                        bFirstPriarellal = true;

                    int iNext = i + 1;
                    if (iNext >= numCurves) iNext = 0;
                    if (arrDirMove_[i].isParallelTo(curve(iNext).direction))
                        bLastPriarellal = true;
                }

                ItGeCurve2d curMove;
                // Flag 0 is passed, so the segment is shifted by its offset along its normal. A
                // non-identity direction only decides which way.
                if (!getMovedSegment(arrayMove_, i, out curMove, bIsClockWise, arrDirMove_[i], 0))
                    return false;

                ItGePoint2d startPt;
                curMove.hasStartPoint(out startPt);
                ItGePoint2d endPt;
                curMove.hasEndPoint(out endPt);

                // insert line between start of segment startPt 
                if (!bFirstPriarellal)
                {
                    // A connector from the old start to the moved start is inserted in front. Both
                    // the segment's offset and the new connector's offset are zeroed, so the
                    // intersection pass does not move them again.
                    ItGeLineSeg2d seg1 = new ItGeLineSeg2d(curve(i).startPoint, startPt);
                    if (!addCurveAt(i, seg1)) return false;
                    arrayMove_[i] = 0.0;
                    arrayMove_.Insert(i, 0.0);
                    arrFlags_.Insert(i, 0);
                    arrDirMove_.Insert(i, new ItGeVector2d(ItGeVector2d.kIdentity));

                    // next element is the moved segment
                    i++;
                }

                // The stored segment is edited in place to its moved position, which keeps its
                // length.
                curve(i).startPoint = new ItGePoint2d(startPt);
                ItGePoint2d oldEndPt = new ItGePoint2d(curve(i).endPoint);
                curve(i).endPoint = new ItGePoint2d(endPt);
                arrayMove_[i] = 0.0;

                // insert line between end of segment. instead of MOVED segment
                if (!bLastPriarellal)
                {
                    // A connector from the moved end back to the old end follows, and i skips over
                    // it so the loop resumes at the next original segment.
                    ItGeLineSeg2d seg2 = new ItGeLineSeg2d(endPt, oldEndPt);
                    if (!addCurveAt(i + 1, seg2))
                        return false;

                    arrayMove_.Insert(i + 1, 0.0);
                    arrFlags_.Insert(i + 1, 0);
                    arrDirMove_.Insert(i + 1, ItGeVector2d.kIdentity);

                    // skip to next element
                    i = i + 1;
                }
            }

            // Drops degenerate, back-to-back and overlapping lines that the connectors may have
            // created, removing the matching array entries with them.
            minimize(ref arrayMove_, ref arrFlags_, ref arrDirMove_);

            // then we should remove all the short segments
            List<int> shortSegIndexes = new List<int>();
            List<int> perpSegIndexes = new List<int>();

            ItGePoint2d prevPoint = new ItGePoint2d();
            ItGePoint2d firstPoint = new ItGePoint2d();

            // Each curve i is paired with the next curve j. The last curve pairs with curve 0, and
            // bLoopEnded stops the loop after that wrap even though inserted connectors raise
            // numCurves.
            bool bLoopEnded = false;
            for (int i = 0; i < numCurves; i++)
            {
                // check if we looped to the first element: terminate loop
                if (bLoopEnded) break;

                int j = i + 1;
                if (i == numCurves - 1)
                {
                    j = 0;
                    bLoopEnded = true;
                }

                // With a single curve i equals j, and there is no neighbour to meet.
                if (i == j) break;

                ItGeCircArc2d arc = curve(i) as ItGeCircArc2d;
                double dRad1 = 0;
                double dRad2 = 0;

                ItGePoint2d point1;
                ItGePoint2d point2;

                // two small: FIXED_DIRECTION: No way to find intersection points: just join segments
                if (arrayMove_[i].Eq(0) && arrayMove_[j].Eq(0) && arrFlags_[i] != FIXED_DIRECTION && arrFlags_[j] != FIXED_DIRECTION)
                {
                    // Two neighbours without offsets simply keep their shared end point. Only a
                    // flag exactly equal to FIXED_DIRECTION forces the intersection path here; a
                    // combined flag of 3 does not.
                    point1 = new ItGePoint2d(curve(i).endPoint);
                    point2 = new ItGePoint2d(curve(i).endPoint);

                    if (arc != null)
                        dRad1 = arc.radius;
                }
                else if (!calculateIntersectionPoint(arrayMove_, arrDirMove_, arrFlags_, i, j, out point1, out point2, out dRad1, out dRad2, bIsClockWise, dCleanupRadiusFactor))
                    return false;

                // Remembers where curve 0's end landed. When the loop wraps, curve 0 is re-spanned
                // between point2 and this point.
                if (i == 0)
                    firstPoint = point1;

                ItGeVector2d dirMove = null;
                if (arc == null)
                {
                    // The direction before the edit is kept so that a line turned around by the
                    // offset can be found afterwards.
                    dirMove = curve(i).directionAtParam(0);
                }

                ItGePoint2d newStartPt1 = new ItGePoint2d(curve(i).startPoint);

                if (i > 0)
                {
                    // Both branches make curve i run from prevPoint, the previous joint, to
                    // point1. Arcs with a positive radius are re-angled onto those points at the
                    // offset radius instead of having their end points set.
                    if (newStartPt1 == point1)
                    {
                        if (dRad1.Gt(0) && arc != null)
                        {
                            setMovedArc(ref arc, dRad1, prevPoint, true);
                            setMovedArc(ref arc, dRad1, point1, false);
                        }
                        else
                        {
                            curve(i).startPoint = new ItGePoint2d(prevPoint);
                            curve(i).endPoint = new ItGePoint2d(point1);
                        }
                    }
                    else
                    {
                        if (dRad1.Gt(0) && arc != null)
                        {
                            setMovedArc(ref arc, dRad1, prevPoint, true);
                            setMovedArc(ref arc, dRad1, point1, false);
                        }
                        else
                        {
                            curve(i).endPoint = new ItGePoint2d(point1);
                            curve(i).startPoint = new ItGePoint2d(prevPoint);
                        }
                    }

                    if (arc == null)
                    {
                        ItGeVector2d curDir = curve(i).directionAtParam(0);
                        // A line that now points opposite to its original direction was overrun by
                        // its offset neighbours. Its index is kept for the clean-up at the end.
                        if (curDir.isParallelTo(dirMove) && !curDir.isCodirectionalTo(dirMove))
                        {
                            perpSegIndexes.Add(i);
                        }
                    }

                    // A segment that has shrunk to one point is queued at the front of
                    // shortSegIndexes.
                    if (point1.isEqualTo(prevPoint, null, false))
                        shortSegIndexes.Insert(0, i);
                }

                // Copies the values into the reused prevPoint object, so later changes to point1
                // do not alter it.
                prevPoint.set(point1);

                if (j == 0)
                {
                    arc = curve(0) as ItGeCircArc2d;
                    if (arc != null && dRad2.Le(0))
                        dRad2 = arc.radius;

                    // If curve 0 is an arc with a positive radius, its start is re-angled to
                    // point2 and its end to firstPoint at that radius.
                    if (arc != null && dRad2.Gt(0))
                    {
                        setMovedArc(ref arc, dRad2, point2, true);
                        setMovedArc(ref arc, dRad2, firstPoint, false);
                    }
                    else
                    {
                        curve(0).startPoint = new ItGePoint2d(point2);
                        if (!firstPoint.isEqualTo(point2, null, false))
                        {
                            curve(0).endPoint = new ItGePoint2d(firstPoint);
                            if (!firstPoint.isEqualTo(point2, null, false))
                                return false;

                            curve(0).startPoint = new ItGePoint2d(point2);
                            if (!firstPoint.isEqualTo(point2, null, false))
                                return false;
                        }
                        else
                        {
                            curve(0).endPoint = new ItGePoint2d(firstPoint);
                            if (!firstPoint.isEqualTo(point2, null, false))
                                return false;
                        }
                    }

                    if (arc == null)
                    {
                        ItGeVector2d curDir = curve(0).directionAtParam(0);
                        if (curDir.isParallelTo(dirMove) && !curDir.isCodirectionalTo(dirMove))
                        {
                            perpSegIndexes.Add(0);
                        }
                    }

                    if (firstPoint.isEqualTo(prevPoint, null, false))
                        shortSegIndexes.Insert(0, 0);
                }

                // new line segment to connect old segments
                if (point1 != point2)
                {
                    // When the two offset curves have separate points, a connecting line from
                    // point1 to point2 is inserted after curve i, with zeroed array entries. An
                    // arc on the far side makes i skip the new line.
                    ItGeLineSeg2d newSeg1 = new ItGeLineSeg2d(point1, point2);
                    if (!addCurveAt(i + 1, newSeg1))
                        return false;

                    arrayMove_.Insert(i + 1, 0.0);
                    arrFlags_.Insert(i + 1, 0);
                    arrDirMove_.Insert(i + 1, ItGeVector2d.kIdentity);

                    if (dRad2.Gt(0))
                        i++;
                }
            }

            while (shortSegIndexes.Count() > 0)
            {
                // remove last in preserved order from the queue
                int index = 0;
                // Picks the largest queued index, so removing that curve leaves every smaller
                // queued index still valid.
                int max = 0;
                for (int k = 0; k < shortSegIndexes.Count; k++)
                {
                    if (shortSegIndexes[k] > max)
                    {
                        index = k;
                        max = shortSegIndexes[k];
                    }
                }

                // remove all perpendicular segments which are affected by deleting this curve
                for (int k = perpSegIndexes.Count - 1; k >= 0; k--)
                {
                    // Recorded reversed segments above the removed index shift down by one, and
                    // one at the removed index is forgotten.
                    if (perpSegIndexes[k] > shortSegIndexes[index])
                        perpSegIndexes[k]--;
                    else if (perpSegIndexes[k] == shortSegIndexes[index])
                        perpSegIndexes.RemoveAt(k);
                }

                removeCurveAt(shortSegIndexes[index]);
                shortSegIndexes.RemoveAt(index);
            }

            // remove short perpendiculars but at the end of the process
            for (int i = numCurves - 1; i >= 0; i--)
            {
                // Runs from the end backwards, so deleting a reversed segment does not shift the
                // lower indices still to be checked.
                if (perpSegIndexes.Contains(i))
                {
                    int previ = i - 1;
                    if (previ < 0)
                        previ = numCurves - 1;

                    int nexti = i + 1;
                    if (nexti >= numCurves)
                        nexti = 0;

                    // connect the prev and next segment
                    ItGeCurve2d curCurve1 = curve(previ);
                    // The neighbours on both sides, wrapping around, are intersected with no
                    // cleanup radius. If they meet in one point, both are trimmed there and the
                    // reversed segment between them is deleted.
                    ItGeCurve2d curCurve2 = curve(nexti);
                    ItGePoint2d intersectionPoint1;
                    ItGePoint2d intersectionPoint2;
                    intersectCurves(curCurve1, curCurve2, 0, out intersectionPoint1, out intersectionPoint2);

                    if (intersectionPoint1.isEqualTo(intersectionPoint2, null, false))
                        adjustNeighborSegments(ref curCurve1, ref curCurve2, intersectionPoint1, i);
                }
            }

            // The result of removeSelfIntersections is not used, so move reports true once this
            // stage is reached.
            removeSelfIntersections();

            return true;
        }

        // moves polyline (* this) along direction arrays of multiple offset distances, segments flags and direction vectors (for FIXED_DIRECTION only).
        public bool move(int iIndex, double dMove, uint flags = 0, ItGeVector2d dirMove = null)
        {
            // Offsets one segment. All others get offset 0, flags 0 and kIdentity, so they only
            // follow through the intersection pass.
            if (dirMove == null)
                dirMove = new ItGeVector2d(ItGeVector2d.kIdentity);

            if (iIndex < 0 || iIndex >= numCurves)
                return false;

            List<double> arrOffsets = new List<double>();
            List<uint> arrFlags = new List<uint>();
            List<ItGeVector2d> arrDirMove = new List<ItGeVector2d>();

            for (int i = 0; i < numCurves; i++)
            {
                if (i == iIndex)
                {
                    arrOffsets.Add(dMove);
                    arrFlags.Add(flags);
                    arrDirMove.Add(dirMove);
                }
                else
                {
                    arrOffsets.Add(0.0);
                    arrFlags.Add(0);
                    arrDirMove.Add(ItGeVector2d.kIdentity);
                }
            }

            return move(arrOffsets, arrFlags, arrDirMove);
        }

        // moves polyline (* this) along segment normal to the direction segment, used by offset contour only
        public bool move(double dMove)
        {
            // Gives every segment the same offset, with flags 0 and no direction, so each moves
            // along its normal. The sign is flipped for counterclockwise chains in
            // getMovedSegment.
            List<double> arrOffsets = new List<double>();
            for (int i = 0; i < numCurves; i++)
            {
                arrOffsets.Add(dMove);
            }

            return move(arrOffsets, 0, null);
        }

        public List<double> GetOffsetArray(double dMoveLeft, double dMoveRight, double dMoveTop, double dMoveBottom, ItGeVector3d xAxis = null)
        {
            // Each line is sorted into left, right, top or bottom by its direction angle in 90
            // degree sectors centred on the axes. Arcs always get 0.
            bool bIsClockwise = isClockwise;
            List<double> arrOffsets = new List<double>();
            for (int i = 0; i < numCurves; i++)
            {
                if (curve(i).isKindOf(EntityId.kCircArc2d))
                {
                    arrOffsets.Add(0.0);
                }
                else
                {
                    // Any curve that is not an arc is read as a line segment here.
                    ItGeLineSeg2d line = curve(i) as ItGeLineSeg2d;

                    ItGeVector2d direction = line.direction;

                    if (xAxis != null)
                    {
                        ItGeVector3d tmpV3d = new ItGeVector3d(xAxis);
                        tmpV3d.transformBy(ecsInverse);
                        ItGeVector2d tmpV2d = new ItGeVector2d(tmpV3d.x, tmpV3d.y);
                        // Rotating by minus the given axis's angle measures the direction relative
                        // to that axis. With the axis at 90 degrees in local terms, an edge
                        // pointing at 90 degrees is treated as pointing at 0.
                        direction.rotateBy(-tmpV2d.angle());
                    }


                    // A clockwise rectangle runs up its left side, so an angle from 45 to 135
                    // degrees takes dMoveLeft and one near 0 takes dMoveTop. A counterclockwise
                    // loop swaps left with right and top with bottom.
                    double dAngle = direction.angle();

                    // let's decide which local wall
                    if (bIsClockwise)
                    {
                        // L
                        if (dAngle.Ge(Math.PI / 4) && dAngle.Lt(Math.PI * 3 / 4))
                        {
                            arrOffsets.Add(dMoveLeft);
                        }
                        // B
                        else if (dAngle.Ge(Math.PI * 3 / 4) && dAngle.Lt(Math.PI * 5 / 4))
                        {
                            arrOffsets.Add(dMoveBottom);
                        }
                        // R
                        else if (dAngle.Ge(Math.PI * 5 / 4) && dAngle.Lt(Math.PI * 7 / 4))
                        {
                            arrOffsets.Add(dMoveRight);
                        }
                        // T
                        else
                        {
                            arrOffsets.Add(dMoveTop);
                        }
                    }
                    else  // anticlockwise
                    {
                        // L
                        if (dAngle.Ge(Math.PI / 4) && dAngle.Lt(Math.PI * 3 / 4))
                        {
                            arrOffsets.Add(dMoveRight);
                        }
                        // B
                        else if (dAngle.Ge(Math.PI * 3 / 4) && dAngle.Lt(Math.PI * 5 / 4))
                        {
                            arrOffsets.Add(dMoveTop);
                        }
                        // R
                        else if (dAngle.Ge(Math.PI * 5 / 4) && dAngle.Lt(Math.PI * 7 / 4))
                        {
                            arrOffsets.Add(dMoveLeft);
                        }
                        // T
                        else
                        {
                            arrOffsets.Add(dMoveBottom);
                        }
                    }
                }

            }
            return arrOffsets;
        }

        // version of move with xAxis
        public bool move(double dMoveLeft, double dMoveRight, double dMoveTop, double dMoveBottom, ItGeVector3d xAxis = null)
        {
            // Builds the per-side offsets and sends them through the uniform offset path.
            bool bIsClockwise = isClockwise;
            List<double> arrOffsets = GetOffsetArray(dMoveLeft, dMoveRight, dMoveTop, dMoveBottom, xAxis);
            return move(arrOffsets);
        }

        // removes segments covered by previous segment
        public void removeCollinearPoints()
        {
            // Merges a line into the line before it when both point the same way. The last line is
            // paired with the first, and i steps back so the extended line is checked against its
            // new neighbour.
            int i = 0;
            int j = i + 1;

            while (i < numCurves)
            {
                if (i == numCurves - 1)
                    j = 0;

                ItGeLineSeg2d curCurve1 = curve(i) as ItGeLineSeg2d;
                ItGeLineSeg2d curCurve2 = curve(j) as ItGeLineSeg2d;

                if (curCurve1 != null && curCurve2 != null && (curCurve1.direction.isCodirectionalTo(curCurve2.direction)))
                {
                    curCurve1.endPoint = curCurve2.endPoint;
                    removeCurveAt(j);
                    i--;
                }

                i++;
                j = i + 1;
            }
        }

        // removes collinear segments and short segments that don't have touching points
        public bool minimize()
        {
            // Every change restarts the scan through recursion, so indices are never used after a
            // removal. Only an empty chain gives false.
            if (numCurves == 0) return false;
            if (numCurves < 2) return true;

            // first, check degenerate, back to back and overlapping segments ------------------------
            for (int i = 0; i < numCurves; i++)
            {
                // On an open chain the pair of last and first curves is not considered.
                int j = i + 1;
                if (i == numCurves - 1)
                {
                    if (!isClosed) break;
                    j = 0;
                }

                // check if the curve is just a point
                ItGePoint2d start1, end1;
                if (curve(i).hasStartPoint(out start1) && curve(i).hasEndPoint(out end1))
                {
                    if (start1.isEqualTo(end1, null, false))
                    {
                        // A curve whose start equals its end is removed.
                        removeCurveAt(i);
                        return minimize();
                    }
                    ItGePoint2d start2, end2;
                    if (curve(j).hasStartPoint(out start2) && curve(j).hasEndPoint(out end2))
                    {
                        if (start2.isEqualTo(end2, null, false))
                        {
                            removeCurveAt(j);
                            return minimize();
                        }

                        ItGeLineSeg2d lineSeg1 = curve(i) as ItGeLineSeg2d;
                        ItGeLineSeg2d lineSeg2 = curve(j) as ItGeLineSeg2d;
                        if (lineSeg1 != null && lineSeg2 != null)
                        {
                            // check elements back to back segments
                            if (end1.isEqualTo(start2, null, false) && start1.isEqualTo(end2, null, false))
                            {
                                // A line followed by its exact reverse (A→B then B→A) is removed
                                // in full, the higher index first so the lower one stays valid.
                                if (j > i)
                                {
                                    removeCurveAt(j);
                                    removeCurveAt(i);
                                }
                                else
                                {
                                    removeCurveAt(i);
                                    removeCurveAt(j);
                                }
                                return minimize();
                            }

                            // check elements in same place
                            ItGeLinearEnt2d overlapLine;
                            // When two lines fold over each other and the overlap reaches one
                            // outer end, the surviving line is stretched to that end and the other
                            // is removed.
                            if (lineSeg1.overlap(lineSeg2, out overlapLine))
                            {
                                ItGePoint2d pt1;
                                overlapLine.hasStartPoint(out pt1);
                                ItGePoint2d pt2;
                                overlapLine.hasEndPoint(out pt2);
                                if (start1.isEqualTo(pt1, null, false) || start1.isEqualTo(pt2, null, false))
                                {
                                    lineSeg2.startPoint = lineSeg1.startPoint;
                                    removeCurveAt(i);
                                    return minimize();
                                }
                                if (end2.isEqualTo(pt1, null, false) || end2.isEqualTo(pt2, null, false))
                                {
                                    lineSeg1.endPoint = lineSeg2.endPoint;
                                    removeCurveAt(j);
                                    return minimize();
                                }
                            }
                        }
                    }
                }
            }

            // second, check collinear ------------------------
            for (int i = 0; i < numCurves; i++)
            {
                int j = i + 1;
                if (i == numCurves - 1)
                {
                    if (!isClosed) break;
                    j = 0;
                }

                ItGeLineSeg2d curCurve1 = curve(i) as ItGeLineSeg2d;
                ItGeLineSeg2d curCurve2 = curve(j) as ItGeLineSeg2d;

                // Consecutive lines pointing the same way merge. For example, (0,0)-(1,0) and
                // (1,0)-(3,0) become (0,0)-(3,0).
                if (curCurve1 != null && curCurve2 != null && (curCurve1.direction.isCodirectionalTo(curCurve2.direction)))
                {
                    curCurve1.endPoint = curCurve2.endPoint;
                    removeCurveAt(j);
                    return minimize();
                }

                ItGeCircArc2d tmp1 = curve(i) as ItGeCircArc2d;
                ItGeCircArc2d tmp2 = curve(j) as ItGeCircArc2d;

                if(tmp1 != null && tmp2 != null)
                {
                    // Consecutive arcs on the same circle that meet end to start become one arc
                    // from the first's start angle to the second's end angle.
                    if(tmp1.endPoint.isEqualTo(tmp2.startPoint) && tmp1.center.isEqualTo(tmp2.center) && tmp1.radius.Eq(tmp2.radius))
                    {
                        tmp1.set(tmp1.center, tmp1.radius, tmp1.startAng, tmp2.endAng);
                        removeCurveAt(j);
                        return minimize();
                    }
                }
            }

            return true;
        }

        public int getPoints(out List<ItGePoint2d> vertices)
        {
            vertices = new List<ItGePoint2d>();
            // Takes the start of every curve, plus the final end point for open chains. A closed
            // square gives four points, and an open three-segment chain gives four.
            if (numCurves == 0) return vertices.Count;
            for (int i = 0; i < numCurves; i++)
            {
                ItGePoint2d startPt;
                if (curve(i).hasStartPoint(out startPt))
                    vertices.Add(startPt);
            }
            if (!isClosed) vertices.Add(endPoint);
            return vertices.Count;
        }


        public int getPoints(out List<ItGePoint3d> vertices)
        {
            vertices = new List<ItGePoint3d>();
            List<ItGePoint2d> vertices2d;
            // Lifts each vertex to world space through ecs.
            getPoints(out vertices2d);
            for (int i = 0; i < vertices2d.Count; i++)
            {
                ItGePoint3d pt3d = new ItGePoint3d(vertices2d[i].x, vertices2d[i].y, 0);
                pt3d.transformBy(ecs);
                vertices.Add(pt3d);

            }
            return vertices.Count;
        }
#region Revit
        public bool asPoints3d(out List<XYZ> loop)
        {
            // The Revit points use local plane coordinates with z = 0, not world coordinates. The
            // last curve's end is always appended, so a closed loop lists its first vertex twice.
            loop = new List<XYZ>();

            for (int i=0; i < numCurves; i++)
            {
                ItGeCurve2d curve2 = curve(i);
                if (null == curve2)
                    continue;
                
                ItGePoint2d startPt2 = curve2.startPoint;
                if (null == startPt2)
                    continue;
                
                loop.Add(new XYZ(startPt2.x, startPt2.y, 0));

                if (numCurves == i + 1)
                {
                    ItGePoint2d endPt2 = curve2.endPoint;
                    if (null != endPt2)
                        loop.Add(new XYZ(endPt2.x, endPt2.y, 0));
                }
            }
            return loop.Any();
        }
#endregion // Revit

        public bool movePoint(ItGePoint2d vertex, ItGeVector2d offset)
        {
            // Looks for a vertex shared by two consecutive line segments, wrapping on closed
            // chains, and moves both ends. Only the first match moves, and joints involving arcs
            // are not found.
            for(int i = 0; i < numCurves; i++)
            {
                int j = i + 1;
                if(j == numCurves)
                {
                    if (!isClosed)
                        break;

                    j = 0;
                }

                ItGeLineSeg2d curCurve1 = curve(i) as ItGeLineSeg2d;
                ItGeLineSeg2d curCurve2 = curve(j) as ItGeLineSeg2d;
                if (curCurve1 != null && curCurve2 != null &&
                    curCurve1.endPoint.isEqualTo(vertex) && curCurve2.startPoint.isEqualTo(vertex))
                {
                    curCurve1.endPoint = curCurve1.endPoint + offset;
                    curCurve2.startPoint = curCurve2.startPoint + offset;
                    return true;
                }
            }

            // On an open chain the two free ends are also tried, each as part of a line.
            if (!isClosed)
            {
                ItGeLineSeg2d tmpLine = curve(0) as ItGeLineSeg2d;
                if (tmpLine != null)
                {
                    if (tmpLine.startPoint.isEqualTo(vertex))
                    {
                        tmpLine.startPoint = tmpLine.startPoint + offset;
                        return true;
                    }
                }

                tmpLine = curve(numCurves - 1) as ItGeLineSeg2d;
                if(tmpLine != null)
                {
                    if (tmpLine.endPoint.isEqualTo(vertex))
                    {
                        tmpLine.endPoint = tmpLine.endPoint + offset;
                        return true;
                    }
                }
            }
            
            return false;
        }


        public bool movePoint(ItGePoint3d vertex, ItGeVector3d offset)
        {
            ItGePoint3d pt3 = new ItGePoint3d(vertex);
            ItGeVector3d off3 = new ItGeVector3d(offset);

            // The point and the offset are both mapped into the plane and their local z is dropped
            // before the 2D search.
            ItGeMatrix3d matEcs = new ItGeMatrix3d(ecsInverse);

            pt3.transformBy(matEcs);
            off3.transformBy(matEcs);

            return movePoint(pt3.convert2d(ItGePlane.kXYPlane), off3.convert2d(ItGePlane.kXYPlane));
        }

        public bool insertPoint(ItGePoint2d newPoint)
        {
            int index = -1;
            double dist = 0;

            // The nearest line segment receives the vertex; with no line segments the call fails.
            if (!getMinimumDistanceTo(newPoint, out dist, out index) || index < 0)
                return false;

            ItGeLineSeg2d curCurve = curve(index) as ItGeLineSeg2d;
            if (curCurve == null)
                return false;

            // A point already at a vertex of that segment counts as done, and nothing is changed.
            if (curCurve.startPoint.isEqualTo(newPoint) || curCurve.endPoint.isEqualTo(newPoint))
                return true;

            // A new line from the old start to the point goes in front, and the nearest segment
            // now starts at the point. The point does not have to lie on the segment, which is
            // then bent through it.
            ItGeLineSeg2d newSeg = new ItGeLineSeg2d(curCurve.startPoint, newPoint);
            addCurveAt(index, newSeg);
            curCurve.startPoint = new ItGePoint2d(newPoint);

            return true;
        }

        public bool insertPoint(ItGePoint3d newPoint)
        {
            ItGePoint3d newPt = new ItGePoint3d(newPoint);
            newPt.transformBy(ecsInverse);
            return insertPoint(newPt.convert2d(ItGePlane.kXYPlane));
        }
        
        public bool contains(ItGeCurve2d seg) // point equal
        {
            for (int i = 0; i < numCurves; i++)
            {
                // Matches any stored curve equal to seg. A second pass compares against a reversed
                // copy, so direction does not matter.
                if (curve(i).isEqualTo(seg))
                    return true;
            }

            // also reversed curve
            ItGeCurve2d revseg = seg.copy() as ItGeCurve2d;

            revseg.reverseParam();

            for (int i = 0; i < numCurves; i++)
            {
                if (curve(i).isEqualTo(revseg))
                    return true;
            }

            return false;
        }

        public bool contains(ItGeCurve3d seg)
        {
            if (null == seg)
                return false;

            // A copy of the 3D curve is mapped into the plane and flattened, then compared like a
            // 2D curve.
            ItGeCurve3d tmpSeg = seg.copy() as ItGeCurve3d;
            if (null == tmpSeg)
                return false;
            tmpSeg.transformBy(ecsInverse);

            ItGeCurve2d tmpSeg2 = tmpSeg.copy2d() as ItGeCurve2d;
            return contains(tmpSeg2);
        }

        public bool isOn(ItGePoint2d pt)
        {
            // True when any curve passes through the point; isOnCurveIndex returns the first such
            // index or -1.
            return (isOnCurveIndex(pt) > -1);
        }

        public int isOnCurveIndex(ItGePoint2d pt)
        {
            for (int i = 0; i < numCurves; i++)
            {
                if (curve(i).isOn(pt))
                    return i;
            }
            return -1;
        }

        public bool isOn(ItGePoint3d pt)
        {
            return (isOnCurveIndex(pt) > -1);
        }

        public int isOnCurveIndex(ItGePoint3d pt)
        {
            if (pt == null)
                return -1;
            ItGePoint3d pt2 = new ItGePoint3d(pt);
            pt2.transformBy(ecsInverse);
            ItGePoint2d tmpPt = pt2.convert2d(ItGePlane.kXYPlane);
            return isOnCurveIndex(tmpPt);
        }

        public bool GetFirstSegmentBoundByPoint(ItGePoint3d point, out ItGeCurve2d segment, out int index)
        {
            segment = null;
            index = -1;
             if (point == null)
                return false;

            // Maps the point into the plane before the 2D search.
            ItGePoint3d pt2 = new ItGePoint3d(point);
             pt2.transformBy(ecsInverse);
             ItGePoint2d tmpPt = pt2.convert2d(ItGePlane.kXYPlane);
            return GetFirstSegmentBoundByPoint(tmpPt, out segment, out index);
        }

        public bool GetFirstSegmentBoundByPoint(ItGePoint2d point, out ItGeCurve2d segment, out int index)
        {
            index = -1;
            segment = null;
            // Finds the first curve with the point as its start or end; index -1 and a null
            // segment mean none.
            for (int i = 0; i < numCurves; i++)
                if (curve(i).startPoint == point || curve(i).endPoint == point)
                {
                    index = i;
                    segment = curve(i);
                    return true;
                }
            return false;
        }

        public int GetIndexOfReference(ItGeCurve2d segment)
        {
            // Compares by object identity, so only a curve obtained from this polyline, not an
            // equal copy, is found.
            for (int i = 0; i < numCurves; i++)
                if (ReferenceEquals(curve(i), segment))
                   return i;
            return -1;
        }
        
        public ItGeCurve2d GetPrevSegment(int index)
        {
           int preverIndex = index - 1;
           // Index 0 wraps to the last curve.
           if (preverIndex < 0)  preverIndex = numCurves - 1;   // periodically
           ItGeCurve2d prevCurve = curve(preverIndex);
           return prevCurve;
        }

        public ItGeCurve2d GetNextSegment(int index)
        {
            // Wraps the last index to 0. numCurves must be positive, since an integer modulo by
            // zero throws.
            int nextIndex = (index + 1) % numCurves;            // periodically
            ItGeCurve2d nextCurve = curve(nextIndex);
            return nextCurve;
        }

        public bool isInside(ItGePoint2d point, bool bContour = true)
        {
            // Casts a ray along +X and counts crossings, odd meaning inside. Points on the contour
            // return bContour instead.
            if (point == null)
                return false;

            if (isOn(point))
                return bContour;

            // Not a closed contour -> point is never inside
            if (!isClosed)
                return false;

            // A closed chain of one curve is inside-tested only as a full circle: strictly closer
            // to the centre than the radius.
            if (numCurves == 1)
            {
                ItGeCircArc2d arc = curve(0) as ItGeCircArc2d;
                if (arc == null)
                    return false;
                return (arc.center.distanceTo(point).Lt(arc.radius));
            }

            // else we do some vector calculations
            ItGeRay2d ray = new ItGeRay2d(point, ItGeVector2d.kXAxis);
            int nNumIntersections = 0;
            
            for (int i = 0; i < numCurves; i++)
            {
                ItGeCurve2d seg = curve(i);
                if (seg == null) continue;
                ItGePoint2d startPt = new ItGePoint2d(seg.startPoint);

                // A point equal to a vertex is on the contour.
                if (startPt.x.Eq(point.x) && startPt.y.Eq(point.y)) {
                    return bContour;
                }

                ItGePoint2d endPt = new ItGePoint2d(seg.endPoint);
                if (endPt.x.Eq(point.x) && endPt.y.Eq(point.y)) {
                    return bContour;
                }

                if (seg.isKindOf(EntityId.kLinearEnt2d))
                {
                    // some tests are from C++ version to speed up calculations
                    if ((startPt.x.Ge(point.x) || endPt.x.Ge(point.x)) && (point.y.Ge(startPt.y) || point.y.Ge(endPt.y)) &&
                        (point.y.Le(startPt.y) || point.y.Le(endPt.y)))
                    {
                        // with some extra tests we have to find if point is on segment or if it is intersecting a ray.
                        if (seg.isOn(point))
                        {
                            return bContour;
                        }

                        // Vertices lying on the ray, at the same y and to the right, are counted
                        // through the segment's direction rather than the cross product. A vertex
                        // shared by two segments is then counted by only one of them.
                        bool bOnXRayStart = startPt.y.Eq(point.y) && startPt.x.Ge(point.x);
                        bool bOnXRayEnd = endPt.y.Eq(point.y) && endPt.x.Ge(point.x);
                        bool bStartLT = (startPt.y < endPt.y);

                        if (!bOnXRayStart && !bOnXRayEnd)
                        {

                            // The sign of the cross product shows which side of the segment the
                            // point is on. For an upward segment (2,0)-(2,4) and point (0,1),
                            // (0)(1) - (-2)(4) = 8 > 0, and the crossing counts.
                            double dCross = (endPt.x - startPt.x) * (point.y - startPt.y) - (point.x - startPt.x) * (endPt.y - startPt.y);
                            if (dCross < 0.0)
                            {
                                if (!bStartLT)
                                    nNumIntersections++;
                            }
                            // no need to check for point==(endPt)
                            else if (dCross > 0.0)
                            {
                                if (bStartLT)
                                    nNumIntersections++;
                            }
                            else
                            {
                                // A zero cross product inside the segment's y range puts the point
                                // on the segment's line, so it is treated as on the contour.
                                return bContour;
                            }
                        }
                        else if (bOnXRayStart && !bOnXRayEnd)
                        {
                            // A start vertex on the ray counts only when the segment runs downward
                            // from it; an end vertex on the ray counts only for an upward segment.
                            if (!bStartLT)
                                nNumIntersections++;
                        }
                        else if (bOnXRayEnd && !bOnXRayStart)
                        {
                            if (bStartLT)
                                nNumIntersections++;
                        }
                        else if (bOnXRayStart && bOnXRayEnd)
                        {
                            // both ends are on the x-ray; so check for point between
                            if (((point.x).Le(endPt.x) && (point.x).Ge(startPt.x)) || ((point.x).Le(startPt.x) && (point.x).Ge(endPt.x)))
                                return bContour;
                        }
                    }
                
                }
                else // circle intersection
                {
                    // Arcs are considered only when the point's y lies within one radius of the
                    // centre. The circle's hits are then corrected using the tangent angles at any
                    // arc end that lies on the ray.
                    ItGeCircArc2d cArc = seg as ItGeCircArc2d;
                    double r = cArc.radius;
                    ItGePoint2d center = new ItGePoint2d(cArc.center);

                    if(Math.Abs(point.y - center.y).Le(r))
                    {
                        if (cArc.isOn(point)){
                            return bContour;
                        }
                        int numInters = 0;
                        ItGePoint2d intPt;
                        ItGePoint2d intPt2;
                        if (cArc.intersectWith(ray, out numInters, out intPt, out intPt2))
                        {
                            ItGeLine2d LT;
                            cArc.tangent(startPt, out LT);
                            ItGeLine2d LE;
                            cArc.tangent(endPt, out LE);
                            // inverted notation as favoring LINE angle rather than INSIDE angle
                            double ang1 = LT.direction.angle();
                            double ang2 = LE.direction.angle();
                            bool bAng1 = ang1.Lt(Math.PI);
                            bool bAng2 = ang2.Lt(Math.PI);

                            bool bStOnX = startPt.y.Eq(point.y) && startPt.x.Ge(point.x);
                            bool bEndOnX = endPt.y.Eq(point.y) && endPt.x.Ge(point.x);

                            // All hits on the ray are added first, then one is taken back
                            // depending on which arc end lies on the ray and the tangent angle
                            // there.
                            nNumIntersections += numInters;
                            if (bStOnX && !bEndOnX)
                            {
                                if(bAng1)
                                    nNumIntersections -= 1;
                            }
                            else if(!bStOnX && bEndOnX)
                            {
                                if(!bAng2)
                                    nNumIntersections -= 1;
                            }
                            else if(!bStOnX && !bEndOnX)
                            {
                                double r2 = cArc.radius;
                                // With the point outside the circle and a single hit, one is taken
                                // back when both arc ends lie on the same side of the ray.
                                if (point.distanceTo(center).Ge(r2) && numInters == 1)
                                {
                                    if (startPt.y.Gt(point.y) && endPt.y.Gt(point.y))
                                        nNumIntersections -= 1;
                                    if (startPt.y.Lt(point.y) && endPt.y.Lt(point.y))
                                        nNumIntersections -= 1;
                                }
                            }
                        }
                    }
                }
            }
            // An even crossing count means outside.
            if (nNumIntersections % 2 == 0)
            {
                return false;
            }
            return true;
        }

        public bool isInside(ItGePoint3d pt, bool bContour = true)
        {
            if (pt == null)
                return false;

            // Maps the point into the plane and drops its local z before the 2D test.
            ItGePoint3d pt2 = new ItGePoint3d(pt);
            if (pt2 == null)
                return false;

            pt2.transformBy(ecsInverse);
            ItGePoint2d tmpPt = pt2.convert2d(ItGePlane.kXYPlane);
            return isInside(tmpPt, bContour);
        }
        
        public bool isContainedBy(ItGePolyline2d poly)
        {
            //test midpoints of entities
            ItGeMatrix3d mat = poly.ecsInverse * this.ecs;

            // Tests the start, the end and the point at parameter 0.5 of each curve. Boundary
            // points count as inside, so a polyline counts as contained by an identical one.
            List<ItGePoint2d> testPts = new List<ItGePoint2d>();

            for (int i = 0; i < numCurves; i++)
            {
                ItGePoint2d pt0 = curve(i).startPoint;
                ItGePoint2d pt1 = curve(i).endPoint;
                ItGePoint2d ptmp = curve(i).evalPoint(0.5);

                // Unless this is plain 2D data, the test points are carried from this frame into
                // poly's frame through world space.
                if (!is2dPolyline)
                {
                    ItGePoint3d tmpPt = new ItGePoint3d(pt0.x, pt0.y, 0);
                    tmpPt.transformBy(mat);
                    pt0 = tmpPt.convert2d(null);
                    tmpPt = new ItGePoint3d(pt1.x, pt1.y, 0);
                    tmpPt.transformBy(mat);
                    pt1 = tmpPt.convert2d(null);
                    tmpPt = new ItGePoint3d(ptmp.x, ptmp.y, 0);
                    tmpPt.transformBy(mat);
                    ptmp = tmpPt.convert2d(null);
                }
                testPts.Add(pt0);
                testPts.Add(pt1);
                testPts.Add(ptmp);
            }
            for (int i = 0; i < testPts.Count; i++)
            {
                if (!poly.isInside(testPts[i]))
                    return false;
            }
            return true;
        }

        public bool getInterSegments(ItGeCurve2d curve, out List<ItGeCurve2d> arrSeg, bool bInside = true)
        {
            // point for lines and points for arcs
            arrSeg = new List<ItGeCurve2d>();
            // Splits the curve at its crossings with this polyline plus its own end points, then
            // keeps the pieces on the requested side. It returns true in every case.
            List<ItGePoint2d> intPoints = new List<ItGePoint2d>();
            
            this.intersectWith(curve, out intPoints);


            bool bAlreadyPresent = false;
            ItGePoint2d startPt;
            if (curve.hasStartPoint(out startPt))
            {
                // End points that are already among the crossings are not added again, so no
                // zero-length piece appears.
                for (int i = 0; i < intPoints.Count(); i++)
                {
                    if (intPoints[i].isEqualTo(startPt))
                    {
                        bAlreadyPresent = true;
                        break;
                    }
                }
                if (!bAlreadyPresent)
                    intPoints.Add(startPt);
            }

            bAlreadyPresent = false;
            ItGePoint2d endPt;
            if (curve.hasEndPoint(out endPt))
            {
                for (int i = 0; i < intPoints.Count(); i++)
                {
                    if (intPoints[i].isEqualTo(endPt))
                    {
                        bAlreadyPresent = true;
                        break;
                    }
                }

                if (!bAlreadyPresent)
                    intPoints.Add(endPt);
            }

            // sorting takes place on the length hence parameter.
            bool bNoChange = false;
            // A bubble sort on the curve's parameter puts the cut points in order along it.
            while (!bNoChange)
            {
                bNoChange = true;
                for (int i = 0; i < intPoints.Count() - 1; i++)
                {
                    double dPa1 = curve.paramOf(intPoints[i]);
                    double dPa2 = curve.paramOf(intPoints[i + 1]);
                    if (dPa2 < dPa1)
                    {
                        ItGePoint2d tmp = intPoints[i];
                        intPoints[i] = intPoints[i + 1];
                        intPoints[i + 1] = tmp;
                        bNoChange = false;
                    }
                }
            }

            // subdivide curve into 2 segments
            for (int i = 0; i < intPoints.Count() - 1; i++)
            {
                ItGePoint2d pt1 = intPoints[i];
                ItGePoint2d pt2 = intPoints[i + 1];

                ItGePoint2d halfPoint = (pt1 + pt2.asVector()) / 2;
                // bInRegion is true when the chord midpoint is outside, boundary included as
                // inside. The test below keeps inside pieces when bInside is set and outside
                // pieces otherwise.
                bool bInRegion = !isInside(halfPoint, true);

                if (!bInRegion && bInside || bInRegion && !bInside)
                {
                    ItGeLine2d line;
                    ItGeCurve2d newCurve = null;
                    if (curve.isLinear(out line))
                    {
                        bool bUpdatedLastLine = false;
                        if (arrSeg.Count > 0)
                        {
                            ItGeLineSeg2d tmpLastLine = arrSeg[arrSeg.Count - 1] as ItGeLineSeg2d;
                            if(lastCurve != null)
                            {
                                ItGeVector2d tmpDir = (pt2 - pt1).normalize();
                                if(tmpLastLine.direction.isCodirectionalTo(tmpDir) && tmpLastLine.endPoint.isEqualTo(pt1))
                                {
                                    bUpdatedLastLine = true;
                                    // For a straight curve, a kept piece that continues the
                                    // previous kept line in the same direction extends that line
                                    // rather than adding a new one.
                                    tmpLastLine.set(tmpLastLine.startPoint, pt2);
                                }
                            }
                        }

                        if(!bUpdatedLastLine)
                            newCurve = new ItGeLineSeg2d(pt1, pt2);
                    }
                    else
                        newCurve = new ItGeCircArc2d(pt1, halfPoint, pt2);

                    if (newCurve != null)
                        arrSeg.Add(newCurve);
                }
            }

            return true;

        }

        public bool getInterSegments(ItGeCurve3d curve, out List<ItGeCurve3d> arrSeg, bool bInside = true)
        {
            arrSeg = null;

            ItGeCurve3d tmpCurve3d = curve.copy() as ItGeCurve3d;
            if (tmpCurve3d == null)
                return false;

            // Works on a flattened copy in local coordinates; each piece is lifted back to world
            // space through ecs.
            tmpCurve3d.transformBy(ecsInverse);

            ItGeCurve2d tmpCurve2d = tmpCurve3d.copy2d() as ItGeCurve2d;
            if (tmpCurve2d == null)
                return false;

            List<ItGeCurve2d> tmpArrCurve;
            getInterSegments(tmpCurve2d, out tmpArrCurve, bInside);

            if(tmpArrCurve != null)
            {
                arrSeg = new List<ItGeCurve3d>();

                for (int i = 0; i < tmpArrCurve.Count; i++)
                {
                    ItGeCurve3d curveTmp = tmpArrCurve[i].copy3d() as ItGeCurve3d;
                    curveTmp.transformBy(ecs);
                    arrSeg.Add(curveTmp);
                }

                return true;
            }

            return false;
        }

        public static bool operator ==(ItGePolyline2d poly1, ItGePolyline2d poly2)
        {
            // Equality ignores the frame and compares only the curves and closure.
            if(ReferenceEquals(poly1, poly2))
            {
                return true;
            }

            if((object)poly1 == null)
            {
                return false;
            }

            if((object)poly2 == null)
            {
                return false;
            }

            if(poly1.numCurves != poly2.numCurves || poly1.isClosed != poly2.isClosed)
            {
                return false;
            }

            // Closed chains are compared index by index, then again against a reversed copy of
            // poly2. No other starting offset is tried.
            if(poly1.isClosed && poly2.isClosed)
            {
                bool trunc1 = true;
                for(int i = 0; i < poly1.numCurves; i++)
                {
                    if (!poly1.curve(i).isEqualTo(poly2.curve(i)))
                        trunc1 = false;
                }

                if(trunc1)
                    return true;

                ItGePolyline2d reverse = new ItGePolyline2d(poly2);
                reverse.reverse();

                trunc1 = true;
                for (int i = 0; i < poly1.numCurves; i++)
                {
                    if (!poly1.curve(i).isEqualTo(reverse.curve(i)))
                        trunc1 = false;
                }
                return trunc1;
            }
            else
            {
                int startI = -1;
                int startJ = -1;

                // Open chains start from the last matching pair of curves found and walk both
                // lists cyclically. If that fails, the same is tried against a reversed copy.
                for(int i=0; i < poly1.numCurves; i++)
                {
                    for(int j = 0; j < poly2.numCurves; j++)
                    {
                        if(poly1.curve(i).isEqualTo(poly2.curve(j)))
                        {
                            startI = i;
                            startJ = j;
                        }
                    }
                }

                bool bEqualLoop = true;
                if (startI >= 0 && startJ >= 0)
                {
                    int ind1 = startI;
                    int ind2 = startJ;

                    do
                    {
                        if(!poly1.curve(ind1).isEqualTo(poly2.curve(ind2)))
                        {
                            bEqualLoop = false;
                            break;
                        }

                        ind1++;
                        if (ind1 >= poly1.numCurves)
                            ind1 = 0;
                        if (ind1 == startI)
                            break;

                        ind2++;
                        if (ind2 >= poly2.numCurves) ind2 = 0;

                    } while (ind2 != startJ);
                }

                if(startI < 0 || startJ < 0 || !bEqualLoop)
                {
                    ItGePolyline2d reverse = new ItGePolyline2d(poly2);
                    reverse.reverse();

                    startI = -1;
                    startJ = -1;

                    for (int i = 0; i < poly1.numCurves; i++)
                    {
                        for (int j = 0; j < reverse.numCurves; j++)
                        {
                            if (poly1.curve(i).isEqualTo(reverse.curve(j)))
                            {
                                startI = i;
                                startJ = j;
                            }
                        }
                    }

                    if (startI < 0 || startJ < 0)
                        return false;

                    int ind1 = startI;
                    int ind2 = startJ;

                    do
                    {
                        if (!poly1.curve(ind1).isEqualTo(reverse.curve(ind2)))
                        {
                            return false;
                        }

                        ind1++;
                        if (ind1 >= poly1.numCurves)
                            ind1 = 0;
                        if (ind1 == startI)
                            break;

                        ind2++;
                        if (ind2 >= reverse.numCurves) ind2 = 0;

                    } while (ind2 != startJ);
                }
            }

            return true;
        }
        public static bool operator !=(ItGePolyline2d poly1, ItGePolyline2d poly2)
        {
            return !(poly1 == poly2);
        }

        public bool isEqualTo(ItGePolyline2d poly)
        {
            return (this == poly);
        }

        public override bool Equals(object obj)
        {
            ItGePolyline2d bound = obj as ItGePolyline2d;

            if ((object)bound == null)
                return false;

            return (this == bound);
        }

        public override int GetHashCode()
        {
            // A constant stays consistent with operator ==, which treats reversed and cyclically
            // shifted chains as equal. Every instance lands in the same hash bucket.
            return 0;
        }

#region Ovelaping

        // for counting overlapping lines: We cannot use start/end points; they are just our line segments which touch contour points, however all other lines may be overlap too.
        public List<ItGeLineSeg2d> overlap(ItGeLinearEnt2d linearEnt, bool bOverlap = true)
        {
            // Null input, an entity without two end points, or no overlapping line gives null,
            // even when gaps were requested.
            List<ItGeLineSeg2d> res = null;
            if (linearEnt == null)
                return null;
            ItGePoint2d A, B;
            if (!linearEnt.hasStartPoint(out A) || !linearEnt.hasEndPoint(out B))
                return null;

            for (int i = 0; i < numCurves; i++)
            {
                ItGeLinearEnt2d line1 = curve(i) as ItGeLinearEnt2d;
                if (line1 == null) continue;
                ItGeLinearEnt2d overlap;
                // Only pieces that come out as line segments are kept; arcs never take part.
                if (line1.overlap(linearEnt, out overlap))
                {
                    ItGeLineSeg2d overlapSeg = overlap as ItGeLineSeg2d;
                    if (overlapSeg != null)
                    {
                        if (res == null)
                            res = new List<ItGeLineSeg2d>();
                        res.Add(overlapSeg);
                    }
                }
            }

            if (res == null) return null;
            // sort items along the direction of the given line
            res.sort(linearEnt.direction);

            if (bOverlap)
                return res;

            // otherwise we cut gaps:
            List<ItGeLineSeg2d> newLeftOver = new List<ItGeLineSeg2d>(res);
            res.Clear();
            for (int i = 0; i < newLeftOver.Count() + 1; i++)
            {
                ItGePoint2d p1 = (i == 0) ? A : newLeftOver[i - 1].endPoint;
                ItGePoint2d p2 = (i == newLeftOver.Count()) ? B : newLeftOver[i].startPoint;
                if (p1 != p2)
                {
                    ItGeLineSeg2d seg = new ItGeLineSeg2d(p1, p2);
                    res.Add(seg);
                }
            }
            return res;
        }

        public List<ItGeLineSeg3d> overlap(ItGeLinearEnt3d linearEnt, bool bOverlap = true)
        { 
            if (linearEnt == null)
                return null;

            // The line is mapped into the plane and flattened; the found pieces are lifted back to
            // world space.
            ItGeLinearEnt3d tmpLine = linearEnt.copy() as ItGeLinearEnt3d;
            tmpLine.transformBy(ecsInverse);

            ItGeLinearEnt2d tmpLine2d = tmpLine.copy2d() as ItGeLinearEnt2d;

            List<ItGeLineSeg2d> overSegs = overlap(tmpLine2d, bOverlap);
            if (overSegs == null)
                return null;

            List<ItGeLineSeg3d> res = new List<ItGeLineSeg3d>();

            for(int i = 0; i < overSegs.Count; i++)
            {
                ItGeLineSeg3d segTmp = overSegs[i].copy3d() as ItGeLineSeg3d;
                if (segTmp == null) continue;

                segTmp.transformBy(ecs);
                res.Add(segTmp);
            }

            return res;
        }

        public List<ItGeLineSeg2d> overlap(ItGeCurve2d curve, bool bOverlap = true)
        {
            ItGeLinearEnt2d line = curve as ItGeLinearEnt2d;
            if (line == null)
                return null;
            return overlap(line, bOverlap);
        }
       
        public List<ItGeLineSeg3d> overlap(ItGeCurve3d curve, bool bOverlap = true)
        {
            ItGeLinearEnt3d line = curve as ItGeLinearEnt3d;
            if (line == null)
                return null;
            return overlap(line, bOverlap);
        }

        public List<ItGeLineSeg2d> overlap2d(ItGePolyline2d poly, bool bOverlap = true)
        {
            List<ItGeLineSeg2d> res = null;
            if (poly == null)
                return null;
            // Both polylines must be plain 2D data, because each curve of poly is used directly in
            // this polyline's coordinates.
            if (!is2dPolyline || !poly.is2dPolyline)
                return null;

            for (int i = 0; i < poly.numCurves; i++)
            {
                ItGeLinearEnt2d line1 = poly.curve(i) as ItGeLinearEnt2d;
                if (line1 == null)
                    continue;
                List<ItGeLineSeg2d> overlapLst = overlap(line1, bOverlap);
                if (overlapLst != null)
                {
                    if (res == null)
                        res = new List<ItGeLineSeg2d>(overlapLst);
                    else
                        res.AddRange(overlapLst);
                }
            }
            return res;
        }

        public List<ItGeLineSeg3d> overlap(ItGePolyline2d poly, bool bOverlap = true)
        { 
            List<ItGeLineSeg3d> res = null;
            if (poly == null)
                return null;
            // Both polylines must have a frame. Each of poly's lines goes to world space and back
            // into this plane, and the results are in world coordinates.
            if (is2dPolyline || poly.is2dPolyline)
                return null;

             for (int i = 0; i < poly.numCurves; i++)
             {
                 ItGeLinearEnt3d line1 = poly.curve(i).copy3d() as ItGeLinearEnt3d;
                 if (line1 == null)
                     continue;
                 line1.transformBy(poly.ecs);
                 List<ItGeLineSeg3d> overlapLst = overlap(line1, bOverlap);
                 if (overlapLst != null)
                 {
                     if (res == null)
                         res = new List<ItGeLineSeg3d>(overlapLst);
                     else
                         res.AddRange(overlapLst);
                 }
             }
            return res;
        }
#endregion

        public void splitAtPoints(List<ItGePoint2d> arrayPoints)
        {
            // Each point splits the first curve it lies on. A point at an existing vertex changes
            // nothing, because splitAtPoint skips end points.
            for (int i = 0; i < arrayPoints.Count(); i++)
            {
                for (int j = 0; j < numCurves; j++)
                {
                    if (curve(j).isOn(arrayPoints[i]))
                    {
                        splitAtPoint(curve(j), j, arrayPoints[i]);
                        break;
                    }
                }
            }
        }

        public void splitAtPoints(List<ItGePoint3d> arrayPoints)
        {
            // Each point is mapped into the plane and flattened before the 2D split.
            ItGeMatrix3d matInv = ecsInverse;
            for (int i = 0; i < arrayPoints.Count(); i++)
            {
                ItGePoint3d point = new ItGePoint3d(arrayPoints[i]);
                point.transformBy(matInv);
                ItGePoint2d point2d = point.convert2d(ItGePlane.kXYPlane);
                for (int j = 0; j < numCurves; j++)
                {
                    if (curve(j).isOn(point2d))
                    {
                        splitAtPoint(curve(j), j, point2d);
                        break;
                    }
                }
            }
        }

        public bool splitAtPoint(ItGeCurve2d curve, int iPos, ItGePoint2d point)
        {
            ItGePoint2d startPoint, endPoint;
            if (!curve.hasStartPoint(out startPoint) || !curve.hasEndPoint(out endPoint))
                return false;

            // Only a point strictly inside the curve splits it. The original keeps the first part
            // at iPos, and a new curve for the rest is inserted at iPos + 1.
            if (curve.isOn(point) && !point.isEqualTo(startPoint) && !point.isEqualTo(endPoint))
            {
                if(curve.isKindOf(EntityId.kCircArc2d))
                {

                    ItGeCircArc2d arc = curve as ItGeCircArc2d;
                    if(arc == null)
                        return false;

                    ItGeCircArc2d newArc = new ItGeCircArc2d(arc);
                    if (newArc == null)
                        return false;

                    // The split angle is measured from the arc's reference vector and mirrored for
                    // clockwise arcs. Full turns are then added or removed until it falls between
                    // the start and end angles.
                    double dAngle = (point - arc.center.asVector()).asVector().angle() - arc.refVec.angle();
                    if (arc.isClockWise)
                        dAngle = 2 * Math.PI - dAngle;
                    while (dAngle.Lt(arc.startAng))
                        dAngle += 2 * Math.PI;
                    while (dAngle.Gt(arc.endAng))
                        dAngle -= 2 * Math.PI;

                    arc.set(arc.center, arc.radius, arc.startAng, dAngle, arc.refVec, arc.isClockWise);

                    newArc.set(newArc.center, newArc.radius, dAngle, newArc.endAng, newArc.refVec, newArc.isClockWise);

                    if (!addCurveAt(iPos + 1, newArc))
                        return false;
                }
                else
                {
                    ItGeLineSeg2d lineSeg = curve as ItGeLineSeg2d;
                    if (lineSeg == null)
                        return false;

                    ItGeLineSeg2d newLineSeg = new ItGeLineSeg2d(lineSeg);
                    if (newLineSeg == null)
                        return false;

                    // A line (0,0)-(4,0) split at (1,0) becomes (0,0)-(1,0) at iPos and
                    // (1,0)-(4,0) at iPos + 1.
                    newLineSeg.startPoint = new ItGePoint2d(point);

                    if (!addCurveAt(iPos + 1, newLineSeg))
                        return false;

                    lineSeg.endPoint = new ItGePoint2d(point);
                }

                return true;
            }
            return false;
        }

        // if the contour is self-intersecting, then we split it at the intersections and delete the tiny lplits
        public bool removeSelfIntersections()
        {
            ItDebug.assert(isClosed, "removeSelfIntersections works only on closed contours/polylines");

            if (!isClosed) return false;
            // Repeats at most numCurves + 1 times. Each round cuts at one crossing and removes the
            // smaller loop, and it stops at the first round with no crossing or a failed cut.
            for (int i = 0; i <= numCurves; i++)
            {
                ItGePoint2d intersectionPoint;
                if (!checkForSelfIntersecting(out intersectionPoint)) return false;
                if (!splitAtPoint(intersectionPoint)) return false;
            }
            return false;
        }

        // closes an open contour by a line segment from the end point to the start point
        public void closeIt()
        {
            if (!isClosed)
            {
                // The closing line goes at index 0, running from the end to the start, so it leads
                // into the old first curve and continuity holds.
                addCurveAt(0,new ItGeLineSeg2d(endPoint, startPoint));
            }
        }

        #region Private

        // check if the bounding boxes has no overlap, tangent overlap or complete overlap
        private bool boxesInterfere(ItGePolyline2d poly, BoolOperType boolOper, out List<ItGePolyline2d> result)
        {
            // True means the boxes overlap enough for the exact computation. False means result
            // already holds the answer, which stays null for an intersection.
            result = null;
            ItGeRectangle boundBox1 = new ItGeRectangle(extents);
            ItGeRectangle boundBox2 = new ItGeRectangle(poly.extents);
            ItGeRectangle.InterferenceType interf = boundBox1.interfere(boundBox2);

            switch (boolOper)
            {
                case BoolOperType.kBoolUnite:
                    // For a union, boxes that touch still need the exact computation; boxes that
                    // are apart give copies of both operands.
                    if (interf == ItGeRectangle.InterferenceType.nInterfere || interf == ItGeRectangle.InterferenceType.nTouch) return true;
                    // if not intersecting, return overaping regions
                    ItGePolyline2d newPoly1 = new ItGePolyline2d(this);
                    ItGePolyline2d newPoly2 = new ItGePolyline2d(poly);
                    result = new List<ItGePolyline2d>();
                    result.Add(newPoly1);
                    result.Add(newPoly2);
                    return false;
                case BoolOperType.kBoolIntersect:
                    if (interf != ItGeRectangle.InterferenceType.nInterfere) return false;
                    break;
                case BoolOperType.kBoolSubtract:
                    // For a subtraction, boxes that do not properly overlap leave the first
                    // operand unchanged.
                    if (interf != ItGeRectangle.InterferenceType.nInterfere)
                    {
                        ItGePolyline2d newPoly = new ItGePolyline2d(this);
                        result = new List<ItGePolyline2d>();
                        result.Add(newPoly);
                        return false;
                    }
                    break;
            }
            return true;
        }

        // calculates boolean operation result in case of no intersections
        private List<ItGePolyline2d> resultNoIntersect(ItGePolyline2d poly, BoolOperType boolOper)
        {
            // Called on the original operands rather than the working copies; isContainedBy maps
            // between their frames.
            List<ItGePolyline2d> result = new List<ItGePolyline2d>();
            switch (boolOper)
            {
                case BoolOperType.kBoolIntersect:
                    if (isContainedBy(poly))
                    {
                        ItGePolyline2d newPoly1 = new ItGePolyline2d(this);
                        result.Add(newPoly1);
                    }
                    
                    if (poly.isContainedBy(this))
                    {
                        ItGePolyline2d newPoly2 = new ItGePolyline2d(poly);
                        result.Add(newPoly2);
                    }
                    
                    break;
                case BoolOperType.kBoolSubtract:
                    // A polyline contained by this one becomes a hole in a copy of it. When each
                    // contains the other, the result is empty.
                    if(poly.isContainedBy(this))
                    {
                        if(!isContainedBy(poly))
                        {
                            ItGePolyline2d newPoly = new ItGePolyline2d(this);
                            newPoly.isHole = false;
                            result.Add(newPoly);

                            newPoly = new ItGePolyline2d(poly);
                            newPoly.isHole = true;
                            result.Add(newPoly);
                        }
                    }
                    else
                    {
                        if (!isContainedBy(poly))
                        {
                            ItGePolyline2d newPoly = new ItGePolyline2d(this);
                            newPoly.isHole = false;
                            result.Add(newPoly);
                        }
                    }
                    break;
                case BoolOperType.kBoolUnite:
                    // A union keeps the containing polyline when one contains the other, otherwise
                    // copies of both.
                    if (isContainedBy(poly))
                    {
                        ItGePolyline2d newPoly = new ItGePolyline2d(poly);
                        result.Add(newPoly);
                    }
                    else if (poly.isContainedBy(this))
                    {
                        ItGePolyline2d newPoly = new ItGePolyline2d(this);
                        result.Add(newPoly);
                    }
                    else
                    {
                        ItGePolyline2d newPoly = new ItGePolyline2d(this);
                        result.Add(newPoly);

                        newPoly = new ItGePolyline2d(poly);
                        result.Add(newPoly);
                    }
                    break;
            }
            return result;
        }

        // searches for the start element
        private bool searchEntryElem(ItGePolyline2d poly1, ItGePolyline2d poly2, List<ItGePoint2d> arrayIntersectionPts, ref List<int> arrayUsedCurves1, out ItGeCurve2d curveStart, BoolOperType operType)
        {
            // Picks the first unused curve of poly1 that starts at a crossing point and whose
            // midpoint lies inside poly2 for an intersection, or outside it for union and
            // subtraction. A copy of that curve is returned and its index marked as used.
            curveStart = null;
            for (int i = 0; i < poly1.numCurves; i++)
            {
                ItGePoint2d startPt, endPt;
                if (!arrayUsedCurves1.Contains(i) && poly1[i].hasStartPoint(out startPt) && poly1[i].hasEndPoint(out endPt))
                {
                    if (arrayIntersectionPts.Contains(startPt))
                    {
                        bool bDelegate = false;
                        switch(operType)
                        {
                            case BoolOperType.kBoolIntersect:
                                bDelegate = poly2.isInside(poly1[i].midPoint, true);
                                break;
                            case BoolOperType.kBoolUnite:
                            case BoolOperType.kBoolSubtract:
                                bDelegate = !poly2.isInside(poly1[i].midPoint, true);
                                break;
                        }

                        if(bDelegate)
                        {
                            curveStart = poly1[i].copy() as ItGeCurve2d;
                            arrayUsedCurves1.Add(i);

                            // found the element
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void markUsedElem(ItGePolyline2d polyIntersect, ItGePolyline2d poly, ref List<int> arrayUsedCurves)
        {
            // Marks every curve of poly that appears in the traced region, in either direction, so
            // that no later region reuses it.
            for (int i = 0; i < poly.numCurves; i++)
            {
                if (!arrayUsedCurves.Contains(i)) 
                {
                    if(polyIntersect.contains(poly.curve(i)))
                        arrayUsedCurves.Add(i);
                }
            }
        }

        private bool createIntersectionPolyline(ItGePolyline2d poly1, ItGePolyline2d poly2, ItGeCurve2d curveStart,
                                             List<ItGePoint2d> arrayIntersectionPts,
                                             ref List<int> arrayUsedCurves1, ref List<int> arrayUsedCurves2,
                                             out ItGePolyline2d polyIntersection, BoolOperType operType)
        {
            // Extends the region from curveStart until a segment ends back at its start point,
            // with default tolerance.
            polyIntersection = new ItGePolyline2d();
            polyIntersection.addCurve(curveStart);
            ItGePoint2d ptStart = new ItGePoint2d(curveStart.startPoint);
            ItGePoint2d ptCurr = new ItGePoint2d(curveStart.endPoint);
            ItGeCurve2d curLastCurve = curveStart;

            do
            {
                ItGeCurve2d nextCurve;
                if (!findNextSegment(poly1, poly2, arrayIntersectionPts, ref arrayUsedCurves1, ref arrayUsedCurves2, curLastCurve, out nextCurve, operType))
                {
                    return false;
                }

                polyIntersection.addCurve(nextCurve);

                curLastCurve = nextCurve;
                ptCurr.set(curLastCurve.endPoint);

            } while (!ptStart.isEqualTo(ptCurr, null, false));

            return true;
        }

        private bool findNextSegment(ItGePolyline2d poly1, ItGePolyline2d poly2, List<ItGePoint2d> arrayIntersectionPts,
                                             ref List<int> arrayUsedCurves1, ref List<int> arrayUsedCurves2,
                                             ItGeCurve2d lastCurve, out ItGeCurve2d nextCurve,
                                             BoolOperType operType)
        {
            // The candidates are the first unused curves of each operand that start at the current
            // end point. When only one operand offers one, that curve is taken.
            nextCurve = null;
            int iIndex1 = -1;

            ItGeCurve2d curveRes1;
            poly1.findSegment(ref arrayUsedCurves1, lastCurve.endPoint, out curveRes1, out iIndex1);

            int iIndex2 = -1;
            ItGeCurve2d curveRes2;
            poly2.findSegment(ref arrayUsedCurves2, lastCurve.endPoint, out curveRes2, out iIndex2);

            if (curveRes1 != null)
            {
                if (curveRes2 != null)
                {
                    switch (operType)
                    {
                        case BoolOperType.kBoolIntersect:
                            // For an intersection, a candidate strictly inside the other operand
                            // wins. If neither is, one lying on the other's boundary is taken.
                            if (poly2.isInside(curveRes1.midPoint, false))
                            {
                                nextCurve = curveRes1;
                                arrayUsedCurves1.Add(iIndex1);
                                return true;
                            }
                            else if(poly1.isInside(curveRes2.midPoint, false))
                            {
                                nextCurve = curveRes2;
                                arrayUsedCurves2.Add(iIndex2);
                                return true;
                            }
                            else if(poly2.isInside(curveRes1.midPoint, true))
                            {
                                nextCurve = curveRes1;
                                arrayUsedCurves1.Add(iIndex1);
                                return true;
                            }
                            else if(poly1.isInside(curveRes2.midPoint, true))
                            {
                                nextCurve = curveRes2;
                                arrayUsedCurves2.Add(iIndex2);
                                return true;
                            }
                            break;

                        case BoolOperType.kBoolSubtract:
                            // For a subtraction, poly2's piece is taken when it lies inside poly1,
                            // boundary included; otherwise poly1's piece, when it is not strictly
                            // inside poly2.
                            if (poly1.isInside(curveRes2.midPoint, true))
                            {
                                nextCurve = curveRes2;
                                arrayUsedCurves2.Add(iIndex2);
                                return true;
                            }
                            else if (!poly2.isInside(curveRes1.midPoint, false))
                            {
                                nextCurve = curveRes1;
                                arrayUsedCurves1.Add(iIndex1);
                                return true;
                            }
                            break;

                        case BoolOperType.kBoolUnite:
                            // For a union, a piece outside the other operand wins, first counting
                            // boundary as inside and then not.
                            if (!poly2.isInside(curveRes1.midPoint, true))
                            {
                                nextCurve = curveRes1;
                                arrayUsedCurves1.Add(iIndex1);
                                return true;
                            }
                            else if (!poly1.isInside(curveRes2.midPoint, true))
                            {
                                nextCurve = curveRes2;
                                arrayUsedCurves2.Add(iIndex2);
                                return true;
                            }
                            else if (!poly2.isInside(curveRes1.midPoint, false))
                            {
                                nextCurve = curveRes1;
                                arrayUsedCurves1.Add(iIndex1);
                                return true;
                            }
                            else if (!poly1.isInside(curveRes2.midPoint, false))
                            {
                                nextCurve = curveRes2;
                                arrayUsedCurves2.Add(iIndex2);
                                return true;
                            }
                            break;
                    }
                }
                else
                {
                    nextCurve = curveRes1;
                    arrayUsedCurves1.Add(iIndex1);
                    return true;
                }
            }
            else if (curveRes2 != null)
            {
                nextCurve = curveRes2;
                arrayUsedCurves2.Add(iIndex2);
                return true;
            }

            return false;
        }

        private bool findSegment(ref List<int> arrayUsedCurves, ItGePoint2d point, out ItGeCurve2d curveResult, out int iIndex)
        {
            // Returns a copy of the first unused curve that starts at the point, with its index.
            // The used list is read here but not changed.
            iIndex = 0;
            while (iIndex < numCurves)
            {
                if (!arrayUsedCurves.Contains(iIndex) && curve(iIndex).startPoint.isEqualTo(point, null, false))
                {
                    curveResult = curve(iIndex).copy() as ItGeCurve2d;
                    return true;
                }

                iIndex++;
            }

            iIndex = -1;
            curveResult = null;
            return false;
        }

        // brute force search for self-intersections; do not use intersectWith() methods, as they can intersect two neighboring
        // segments in case of cusps
        private bool checkForSelfIntersecting(out ItGePoint2d intersectionPoint)
        {
            intersectionPoint = null;
            for (int i = 0; i < numCurves; i++)
            {
                // only works for line segments
                ItGeLineSeg2d cur = curve(i) as ItGeLineSeg2d;
                // Only pairs of line segments are tested.
                if (cur == null) continue;
                for (int j = 0; j < numCurves; j++)
                {
                    // Neighbours i-1, i and i+1 are skipped, as are the first and last curves,
                    // which meet at the seam.
                    if (j >= i - 1 && j <= i + 1) continue;
                    if (i == 0 && j == numCurves - 1) continue;
                    if (i == numCurves - 1 && j == 0) continue;
                    ItGeLineSeg2d curj = curve(j) as ItGeLineSeg2d;
                    if (curj == null) continue;
                    if (cur.intersectWith(curj, out intersectionPoint))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        // removes redundant segments segments created when 2 segments have the same intersection point
        private bool splitAtPoint(ItGePoint2d point)
        {
            // First splits every curve passing through the point, so both crossing lines gain a
            // vertex there.
            for (int i = 0; i < m_curves.Count(); i++)      // split curves which touch but don't intersect
            {
                ItGeCurve2d tmpCurve = curve(i);
                if (tmpCurve.isNotNull())
                    splitAtPoint(tmpCurve, i, point);
            }

            ItGePolyline2d poly1, poly2;
            int index = 0;
            if (!splitAtPoint(point, out poly1, out poly2, out index))
            {
                return false;
            }

            double dArea1 = poly1.area;
            double dArea2 = poly2.area;
            // The loop with the smaller area is removed; equal areas end the clean-up with false.
            if (dArea1.Lt(dArea2))
            {
                if (!removeSegmente(point, index, true))
                {
                    return false;
                }
            }
            else if (dArea1.Gt(dArea2))
            {
                if (!removeSegmente(point, index, false))
                {
                    return false;
                }
            }
            else
            {
                return false;   // solid will be dimissed at all
            }

            return true;
        }

        // split contour at point into two given polylines
        private bool splitAtPoint(ItGePoint2d point,out ItGePolyline2d poly1, out ItGePolyline2d poly2, out int index)
        {
            poly1 = null;
            poly2 = null;
            index = -1;
            // poly1 collects curves forward from the first curve that starts at the point until
            // one ends there, wrapping past the end of the list. It fails if it never returns to
            // the point.
            index = 0;
            ItGeCurve2d firstSegment;
            if (!find(point, true, out firstSegment, out index))
            {
                return false;
            }

            bool ok = false;
            int coutPoly1 = 0;
            poly1 = new ItGePolyline2d();
            poly1.addCurveAt(coutPoly1, firstSegment);

            for (int i = index + 1; i < numCurves; i++)
            {
                ++coutPoly1;
                poly1.addCurveAt(coutPoly1, curve(i));
                if (curve(i).endPoint == point)
                {
                    ok = true;
                    break;
                }
            }
            if (!ok)
            {
                // point-wrap around
                for (int i = 0; i < index; i++)
                {
                    ++coutPoly1;
                    poly1.addCurveAt(coutPoly1, curve(i));
                    if (curve(i).endPoint == point)
                        break;
                }
            }

            if (poly1.lastCurve.endPoint != point)
            {
                return false;
            }


            coutPoly1 = 0;
            ok = false;
            poly2 = new ItGePolyline2d();

            // poly2 collects curves backward from the one before that start, each added at index 0
            // so their order stays forward, until a curve starting at the point is reached.
            for (int i = index - 1; i >= 0; i--)
            {
                poly2.addCurveAt(coutPoly1, curve(i));
                if (curve(i).startPoint.isEqualTo(point))
                {
                    ok = true;
                    break;
                }
            }

            if (!ok)
            {
                // point-wrap around
                for (int i = numCurves - 1; i >= index; i--)
                {
                    poly2.addCurveAt(coutPoly1, curve(i));
                    if (curve(i).startPoint.isEqualTo(point))
                        break;
                }
            }

            if (poly2.startPoint != point)
            {
                return false;
            }

            return true;
        }

        // removes the segments starting at index, forward or backward, until the given point is reached
        private bool removeSegmente(ItGePoint2d point, int index, bool bForward)
        {
            if (bForward)
            {
                // Going forward, curves are removed at the same index while the list shifts, until
                // the removed curve ended at the point. The removal then continues from the front
                // of the list.
                while (index < numCurves)
                {
                    bool exit = false;
                    if (curve(index).endPoint == point)
                        exit = true;

                    removeCurveAt(index);

                    if (exit)
                        return true;
                }
                for (int i = 0; i < index; i++)
                {
                    bool exit = false;
                    if (curve(0).endPoint == point)
                        exit = true;

                    removeCurveAt(0);

                    if (exit)
                        return true;
                }

                return false;
            }
            else
            {
                // Going backward, curves are removed from index-1 down to 0, then from the end
                // down to index, until the removed curve started at the point.
                for (int i = index -1; i >= 0; i--)
                {
                    bool exit = false;
                    if (curve(i).startPoint == point)
                        exit = true;

                    removeCurveAt(i);

                    if (exit)
                        return true;
                }
                for (int i = numCurves - 1; i >= index; i--)
                {
                    bool exit = false;
                    if (curve(i).startPoint == point)
                        exit = true;

                    removeCurveAt(i);

                    if (exit)
                        return true;
                }

                return false;
            }
        }

        private bool find(ItGePoint2d point, bool bStart, out ItGeCurve2d segment, out int index)
        {
            index = -1;
            segment = null;
            // Returns the first curve whose start, or end when bStart is false, equals the point.
            for (int i = 0; i < numCurves; i++)
            {
                if ((bStart && curve(i).startPoint == point) ||
                    (!bStart && curve(i).endPoint == point))
                {
                    index = i;
                    segment = curve(i);
                    return true;
                }
            }

            return false;
        }

        // calculates the intersection of 2 geometries for the move array operation
        private bool calculateIntersectionPoint(List<double> arrayMove, List<ItGeVector2d> arrayDirMove,
                                                List<uint> arrayFlags,
                                                int iSeg1, int iSeg2,
                                                out ItGePoint2d point1, out ItGePoint2d point2,
                                                out double dRadius1, out double dRadius2,
                                                bool bIsClockWise, double dCleanupRadiusFactor = 0.0)
        {
            point1 = null;
            point2 = null;
            dRadius1 = 0.0;
            dRadius2 = 0.0;

            if (iSeg1 < 0 || iSeg1 >= numCurves) return false;

            // Defaults to the first curve's own end, as used when the moved curves cannot be
            // intersected. Missing array entries mean kIdentity and flag 0.
            point1 = new ItGePoint2d(curve(iSeg1).endPoint);
            point2 = new ItGePoint2d(point1);

            dRadius1 = 0.0;
            dRadius2 = 0.0;

            ItGeVector2d vecDir = new ItGeVector2d(ItGeVector2d.kIdentity);
            if (iSeg1 < arrayDirMove.Count) vecDir.set(arrayDirMove[iSeg1]);

            uint flag;
            if (iSeg1 < arrayFlags.Count) flag = arrayFlags[iSeg1];
            else flag = 0;

            ItGeCurve2d curveMoved1;
            if (!getMovedSegment(arrayMove, iSeg1, out curveMoved1, bIsClockWise, vecDir, flag))
                return false;

            ItGeCircArc2d arc1 = curveMoved1 as ItGeCircArc2d;
            if (arc1 != null)
            {
                dRadius1 = arc1.radius;
            }

            if (iSeg2 < arrayDirMove.Count) vecDir.set(arrayDirMove[iSeg2]);
            else vecDir.set(ItGeVector2d.kIdentity);

            if (iSeg2 < arrayFlags.Count) flag = arrayFlags[iSeg2];
            else flag = 0;

            ItGeCurve2d curveMoved2;
            if (!getMovedSegment(arrayMove, iSeg2, out curveMoved2, bIsClockWise, vecDir, flag))
                return false;

            ItGeCircArc2d arc2 = curveMoved2 as ItGeCircArc2d;
            if (arc2 != null)
            {
                dRadius2 = arc2.radius;
            }

            // The cleanup radius is the larger absolute offset of the two segments times the
            // factor. Offsets 0.2 and 0.3 with factor 2 give 0.6, and 0 disables the check.
            double dTol = Math.Max(Math.Abs(arrayMove[iSeg1]), Math.Abs(arrayMove[iSeg2])) * dCleanupRadiusFactor;
            return intersectCurves(curveMoved1, curveMoved2, dTol, out point1, out point2);
        }

        // returns a segment moved in a special direction
        private bool getMovedSegment(List<double> arrayMove, int iSegment, out ItGeCurve2d curveMoved, bool bIsClockWise, ItGeVector2d dirMove = null, uint flag = 0)
        {
            if(dirMove == null)
                dirMove = new ItGeVector2d(ItGeVector2d.kIdentity);
            // Returns a moved copy and leaves the stored curve as it is. An index past the end of
            // arrayMove gives an unmoved copy.
            curveMoved = curve(iSegment).copy() as ItGeCurve2d;
            if (iSegment < arrayMove.Count)
            {
                double dOffset = arrayMove[iSegment];
                if (!bIsClockWise)
                {
                    // Counterclockwise chains negate the offset, so the same signed distance moves
                    // each edge toward the same side of the loop.
                    dOffset = -arrayMove[iSegment];
                }
                ItGeLineSeg2d lineSeg = curveMoved as ItGeLineSeg2d;

                ItGeCircArc2d arc = curveMoved as ItGeCircArc2d;

                if (lineSeg != null)
                {
                    ItGeVector2d vecMove = new ItGeVector2d();
                    if ((flag & FIXED_DIRECTION) > 0)
                    {
                        // With FIXED_DIRECTION the line is translated by dirMove as given, not
                        // scaled by the offset, so the vector's length is the distance.
                        vecMove.set(dirMove);
                    }
                    else
                    {
                        vecMove.set(lineSeg.direction.perpVector());

                        if (dirMove != ItGeVector2d.kIdentity)
                        {
                            // A preferred direction replaces the normal, turned to the normal's
                            // side and normalized before it is scaled by the offset.
                            if (dirMove.dotProduct(vecMove).Gt(0.0))
                                vecMove.set(dirMove);
                            else
                                vecMove.set(-1 * dirMove);

                            vecMove.normalize();
                        }

                        vecMove = vecMove * dOffset;
                    }

                    if (vecMove.length().Gt(0.0))
                        curveMoved.translateBy(vecMove);
                }
                else if (arc != null)
                {
                    double dNewRadius = arc.radius;
                    // Arcs change radius instead of being moved. With dOffset -0.5, a clockwise
                    // arc of radius 3 becomes 2.5 and a counterclockwise one becomes 3.5.
                    if (arc.isClockWise)
                    {
                        dNewRadius += dOffset;
                    }
                    else
                    {
                        dNewRadius -= dOffset;
                    }
                    arc.radius = dNewRadius;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        private bool intersectCurves(ItGeCurve2d curve1, ItGeCurve2d curve2, double dCleanupRadius, out ItGePoint2d point1, out ItGePoint2d point2)
        {
            point1 = null;
            point2 = null;

            ItGePoint2d EndPt1;

            if (!curve1.hasEndPoint(out EndPt1))
                return false;
            // point1 starts at curve1's end and serves as the reference when choosing between two
            // circle hits.
            point1 = new ItGePoint2d(EndPt1);

            ItGeLineSeg2d seg1 = curve1 as ItGeLineSeg2d;
            ItGeLineSeg2d seg2 = curve2 as ItGeLineSeg2d;

            ItGeCircArc2d arc1 = curve1 as ItGeCircArc2d;
            ItGeCircArc2d arc2 = curve2 as ItGeCircArc2d;

            if (seg1 != null && seg2 != null)      // line-line
            {
                ItGeTol tol = new ItGeTol();
                tol.equalPoint = ItConstants.Epsilon;
                tol.equalVector = 0.01;

                // Lines parallel within a vector tolerance of 0.01 cannot meet in one point, so
                // the two neighbouring ends are returned separately.
                if (seg1.direction.isParallelTo(seg2.direction, tol))
                {
                    point1 = new ItGePoint2d(seg1.endPoint);
                    point2 = new ItGePoint2d(seg2.startPoint);
                }
                else
                {
                    ItGeLine2d line1 = new ItGeLine2d(seg1.startPoint, seg1.endPoint);
                    ItGeLine2d line2 = new ItGeLine2d(seg2.startPoint, seg2.endPoint);

                    if (line1.intersectWith(line2, out point1, tol))
                    {
                        // An intersection of the infinite lines farther than the cleanup radius
                        // from curve1's original end is not used, and the two line ends are
                        // returned instead.
                        if (dCleanupRadius.Gt(0.0) && point1.distanceTo(EndPt1).Gt(dCleanupRadius))
                        {
                            // the normal offset intersection point is distant from the wall midline. getting distance to be from the actual wall line instead
                            point1 = new ItGePoint2d(line1.endPoint);
                            point2 = new ItGePoint2d(line2.startPoint);
                        }
                        else
                        {
                            point2 = new ItGePoint2d(point1);
                        }
                    }
                    else
                    {
                        point1 = new ItGePoint2d(line1.endPoint);
                        point2 = new ItGePoint2d(line2.startPoint);
                    }
                }
            }
            else if (arc1 != null && arc2 != null)
            {
                // Arcs with one shared centre never meet at a single new point, so their ends are
                // returned separately.
                if (arc1.center.isEqualTo(arc2.center))
                {
                    point1 = new ItGePoint2d(arc1.endPoint);
                    point2 = new ItGePoint2d(arc2.startPoint);
                }
                else
                {
                    ItGeCircArc2d circ1 = arc1.copy() as ItGeCircArc2d;
                    ItGeCircArc2d circ2 = arc2.copy() as ItGeCircArc2d;
                    // Arcs are intersected as full circles, so a hit does not need to lie on the
                    // original sweep. Of two hits, the one nearer curve1's end is chosen.
                    circ1.setAngles(0, Math.PI * 2);
                    circ2.setAngles(0, Math.PI * 2);

                    int numInts = 0;
                    ItGePoint2d pt1;
                    ItGePoint2d pt2;

                    circ1.intersectWith(circ2, out numInts, out pt1, out pt2);

                    if (numInts == 0)
                    {
                        point1 = new ItGePoint2d(arc1.endPoint);
                        point2 = new ItGePoint2d(arc2.startPoint);
                    }
                    else if (numInts == 1)
                    {
                        point1 = new ItGePoint2d(pt1);
                        point2 = new ItGePoint2d(pt1);
                    }
                    else if (numInts == 2)
                    {
                        if (pt1.distanceTo(point1) <= pt2.distanceTo(point1))
                        {
                            point1 = new ItGePoint2d(pt1);
                            point2 = new ItGePoint2d(pt1);
                        }
                        else
                        {
                            point1 = new ItGePoint2d(pt2);
                            point2 = new ItGePoint2d(pt2);
                        }
                    }
                }
            }
            else if (arc1 != null && seg2 != null)
            {
                ItGeCircArc2d circ1 = arc1.copy() as ItGeCircArc2d;
                circ1.setAngles(0, Math.PI * 2);

                ItGeLine2d line2 = new ItGeLine2d(seg2.startPoint, seg2.endPoint);

                int numInts = 0;
                ItGePoint2d pt1;
                ItGePoint2d pt2;

                circ1.intersectWith(line2, out numInts, out pt1, out pt2);

                if (numInts == 0)
                {
                    point1 = new ItGePoint2d(arc1.endPoint);
                    point2 = new ItGePoint2d(line2.startPoint);
                }
                else if (numInts == 1)
                {
                    point1 = new ItGePoint2d(pt1);
                    point2 = new ItGePoint2d(pt1);
                }
                else if (numInts == 2)
                {
                    if (pt1.distanceTo(point1) <= pt2.distanceTo(point1))
                    {
                        point1 = new ItGePoint2d(pt1);
                        point2 = new ItGePoint2d(pt1);
                    }
                    else
                    {
                        point1 = new ItGePoint2d(pt2);
                        point2 = new ItGePoint2d(pt2);
                    }
                }
            }
            else if (seg1 != null && arc2 != null)
            {
                ItGeLine2d line2 = new ItGeLine2d(seg1.startPoint, seg1.endPoint);

                ItGeCircArc2d circ1 = arc2.copy() as ItGeCircArc2d;
                circ1.setAngles(0, Math.PI * 2);

                int numInts = 0;
                ItGePoint2d pt1;
                ItGePoint2d pt2;
                circ1.intersectWith(line2, out numInts, out pt1, out pt2);

                if (numInts == 0)
                {
                    point1 = new ItGePoint2d(line2.endPoint);
                    point2 = new ItGePoint2d(arc2.startPoint);
                }
                else if (numInts == 1)
                {
                    point1 = new ItGePoint2d(pt1);
                    point2 = new ItGePoint2d(pt1);
                }
                else if (numInts == 2)
                {
                    if (pt1.distanceTo(point1) <= pt2.distanceTo(point1))
                    {
                        point1 = new ItGePoint2d(pt1);
                        point2 = new ItGePoint2d(pt1);
                    }
                    else
                    {
                        point1 = new ItGePoint2d(pt2);
                        point2 = new ItGePoint2d(pt2);
                    }
                }
            }
            else
            {
                ItDebug.assert(false, "unknown/unsupported segment types");
                // unknown segment type
                return false;
            }

            return true;
        }

        // minimizes offset for contours
        private void minimize(ref List<double> arrayMove, ref List<uint> arrayFlags, ref List<ItGeVector2d> arrayDirMove)
        {
            // Mirrors minimize for the move arrays. Arcs are skipped, and every curve removal also
            // removes the matching entries in all three arrays so indices stay aligned.
            for (int i = 0; i < numCurves; i++)
            {
                int j = i + 1;
                if (i == numCurves - 1)
                {
                    if (!isClosed) break;
                    j = 0;
                }

                // A single curve pairs with itself and there is nothing to merge.
                if (i == j) return;

                ItGeCurve2d curCurve1 = curve(i);
                if (curCurve1 == null || curCurve1.isKindOf(EntityId.kCircArc2d))
                    continue;

                ItGeCurve2d curCurve2 = curve(j);
                if (curCurve2 == null || curCurve2.isKindOf(EntityId.kCircArc2d))
                    continue;

                // check if both segments are the same point
                if (curCurve1.startPoint == curCurve1.endPoint)
                {
                    removeCurveAt(i);
                    arrayMove.RemoveAt(i);
                    arrayFlags.RemoveAt(i);
                    arrayDirMove.RemoveAt(i);
                    minimize(ref arrayMove, ref arrayFlags, ref arrayDirMove);
                    return;
                }

                if (curCurve2.startPoint == curCurve2.endPoint)
                {
                    removeCurveAt(j);
                    arrayMove.RemoveAt(j);
                    arrayFlags.RemoveAt(j);
                    arrayDirMove.RemoveAt(j);
                    minimize(ref arrayMove, ref arrayFlags, ref arrayDirMove);
                    return;
                }

                ItGePoint2d start1 = curCurve1.startPoint;
                ItGePoint2d end1 = curCurve1.endPoint;
                ItGePoint2d start2 = curCurve2.startPoint;
                ItGePoint2d end2 = curCurve2.endPoint;

                // check elements back to back segments
                if (end1.isEqualTo(start2) && start1.isEqualTo(end2))
                {
                    // The higher index is removed first so the lower one still refers to the same
                    // curve.
                    if (j > i)
                    {
                        removeCurveAt(j);
                        arrayMove.RemoveAt(j);
                        arrayFlags.RemoveAt(j);
                        arrayDirMove.RemoveAt(j);
                        removeCurveAt(i);
                        arrayMove.RemoveAt(i);
                        arrayFlags.RemoveAt(i);
                        arrayDirMove.RemoveAt(i);
                    }
                    else
                    {
                        removeCurveAt(i);
                        arrayMove.RemoveAt(i);
                        arrayFlags.RemoveAt(i);
                        arrayDirMove.RemoveAt(i);

                        removeCurveAt(j);
                        arrayMove.RemoveAt(j);
                        arrayFlags.RemoveAt(j);
                        arrayDirMove.RemoveAt(j);
                    }
                    minimize(ref arrayMove, ref arrayFlags, ref arrayDirMove);
                    return;
                }

                // check elements in same place
                ItGeLinearEnt2d linEnt1 = curCurve1 as ItGeLinearEnt2d;
                ItGeLinearEnt2d linEnt2 = curCurve2 as ItGeLinearEnt2d;
                ItGeLinearEnt2d overlapLine;
                // Overlapping lines fold into one that reaches the outer end, as in minimize, with
                // the array entries removed in step.
                if (linEnt1 != null && linEnt2 != null && linEnt1.overlap(linEnt2, out overlapLine))
                {
                    if (curCurve1.startPoint == overlapLine.startPoint || curCurve1.startPoint == overlapLine.endPoint)
                    {
                        curCurve2.startPoint = curCurve1.startPoint;
                        removeCurveAt(i);
                        arrayMove.RemoveAt(i);
                        arrayFlags.RemoveAt(i);
                        arrayDirMove.RemoveAt(i);
                        minimize(ref arrayMove, ref arrayFlags, ref arrayDirMove);
                        return;
                    }
                    else if (curCurve2.endPoint == overlapLine.startPoint || curCurve2.endPoint == overlapLine.endPoint)
                    {
                        curCurve1.endPoint = curCurve2.endPoint;
                        removeCurveAt(j);
                        arrayMove.RemoveAt(j);
                        arrayFlags.RemoveAt(j);
                        arrayDirMove.RemoveAt(j);
                        minimize(ref arrayMove, ref arrayFlags, ref arrayDirMove);
                        return;
                    }
                }
            }
        }

        // modifies the given arc to fit to the given point on a unit circle
        private bool setMovedArc(ref ItGeCircArc2d arc, double dRadius, ItGePoint2d ptMoved, bool bIsStartPt)
        {
            // Example: centre (0,0), reference vector along +x, counterclockwise arc, point (0,2)
            // gives pi/2. A clockwise arc would get 2pi - pi/2.
            double dAngle = (ptMoved - arc.center.asVector()).asVector().angle() - arc.refVec.angle();
            if (arc.isClockWise)
            {
                dAngle = 2 * Math.PI - dAngle;
            }

            // Wraps the angle into the range 0 to 2pi before it becomes the arc's start or end
            // angle. The radius is then set as well.
            if (dAngle.Gt(2 * Math.PI)) dAngle -= 2 * Math.PI;
            if (dAngle.Lt(0)) dAngle += 2 * Math.PI;

            if (bIsStartPt)
            {
                arc.setAngles(dAngle, arc.endAng);
            }
            else
            {
                arc.setAngles(arc.startAng, dAngle);
            }

            arc.radius = dRadius;

            return true;
        }


        // if two curves have same intersection point, we cut previous by the point and delete the previous not used curve
        private bool adjustNeighborSegments(ref ItGeCurve2d segPrev, ref ItGeCurve2d segNext, ItGePoint2d point, int iIndexSeg)
        {
            // Trims the previous curve to end at the point and the next one to start there. An
            // index of -1 removes nothing, because removeCurveAt rejects negative indices.
            ItGeCircArc2d arcPrev = segPrev as ItGeCircArc2d;
            if (arcPrev != null)
            {
                if (!setMovedArc(ref arcPrev, arcPrev.radius, point, false))
                    return false;
            }
            else
            {
                segPrev.endPoint = new ItGePoint2d(point);
            }

            ItGeCircArc2d arcNext = segNext as ItGeCircArc2d;
            if (arcNext != null)
            {
                if (!setMovedArc(ref arcNext, arcNext.radius, point, true))
                    return false;
            }
            else
            {
                segNext.startPoint = new ItGePoint2d(point);
            }

            removeCurveAt(iIndexSeg);

            return true;
        }

        static public void ApplyOffset(ItGeCurve2d curve1, ItGeCurve2d curve2, ItGeCurve2d curve3, double offset)
        {
            // Builds a temporary closed loop from the up-to-three curves, closing it with a line
            // when needed, only to learn its orientation. The loop holds copies of the curves.
            if (curve2 == null)
                return;

            ItGePolyline2d poly = new ItGePolyline2d();
            ItGePoint2d startPt = null;
            if (curve1 != null)
            {
                poly.addCurve(curve1);
                startPt = curve1.startPoint;
            }
            else
            {
                startPt = curve2.startPoint;
            }

            poly.addCurve(curve2);

            ItGePoint2d endPt = null;
            if (curve3 != null)
            {
                poly.addCurve(curve3);
                endPt = curve3.endPoint;
            }
            else
            {
                endPt = curve2.endPoint;
            }

            if (endPt != startPt)
            {
                ItGeCurve2d last = new ItGeLineSeg2d(endPt, startPt);
                poly.addCurve(last);
            }

            bool bIsClockWise = poly.isClockwise;
            if (curve1 != null)
            {
                // The outer curves passed in are edited in place and trimmed against curve2 where
                // they meet it in one point; curve2 itself is not offset.
                curve1.movePerpendicular(offset, bIsClockWise);

                ItGePoint2d point1;
                ItGePoint2d point2;
                poly.intersectCurves(curve1, curve2, 0.0, out point1, out point2);
                if (point1.isEqualTo(point2))
                {
                    poly.adjustNeighborSegments(ref curve1, ref curve2, point1, -1);
                }
            }

            if (curve3 != null)
            {
                curve3.movePerpendicular(offset, bIsClockWise);

                ItGePoint2d point1;
                ItGePoint2d point2;
                poly.intersectCurves(curve2, curve3, 0.0, out point1, out point2);
                if (point1.isEqualTo(point2))
                {
                    poly.adjustNeighborSegments(ref curve2, ref curve3, point1, -1);
                }
            }
        }

        private int findNextIndex(List<ItGePolyline2d> arrayPoly)
        {
            // Returns the first entry with more than one crossing, otherwise the last entry with
            // exactly one, otherwise 0.
            int index = 0;

            // prefer an index with more than one intersection point
            for (int i = 0; i < arrayPoly.Count; i++)
            {
                List<ItGePoint2d> pts;
                if (intersectWith(arrayPoly[i], out pts) && pts.Count > 0)
                {
                    if (pts.Count > 1)
                        return i;
                    index = i;
                }
            }
            return index;
        }
#endregion

        public override string ToString()
        {
            // Lists every curve, one per line, followed by the frame. Null curves contribute empty
            // lines.
            string st = "Polyline2d" + (m_isHole ? "(Hole)" : string.Empty) + ":\n";
            for (int i = 0; i < numCurves; i++)
                st += curve(i)?.ToString() + "\n";
            st += "origin: " + m_origin.ToString() + " \n";
            st += "x-Axis: " + m_xAxis.ToString() + " \n";
            st += "y-Axis: " + m_yAxis.ToString() + " \n";
            st += "z-Axis: " + m_zAxis.ToString() + " \n";
            return st;
        }

        /// <summary>
        /// Identify points with convex (false) or reflex sections of contour
        /// </summary>
        /// <param name="markedPoints"></param>
        public void MarkContourPoints(out List<PointData> markedPoints)
        {
            // For each curve, the vertex where it begins (the previous curve's end) is marked true
            // when the turn goes against the loop's orientation. Needs a non-empty chain, because
            // it starts from lastCurve.
            markedPoints = new List<PointData>();
            ItGeCurve2d previous = lastCurve;
            foreach (ItGeCurve2d c in curves)
            {
                ItGeVector3d checkPoint = new ItGeVector3d(0,0,1);
                if (isClockwise) checkPoint.z = -1.0;
                ItGeVector2d vec1 = previous.direction;
                ItGeVector2d vec2 = c.direction;
                ItGeVector3d v1 = new ItGeVector3d(vec1.x, vec1.y, 0.0);
                ItGeVector3d v2 = new ItGeVector3d(vec2.x, vec2.y, 0.0);
                // With up = (0,0,1) for a counterclockwise loop, up × v1 for v1 = (1,0,0) is
                // (0,1,0), so the dot product is v2's y. A left turn, such as a square corner,
                // gives a positive value and false; a straight joint also gives false.
                ItGeVector3d cross = checkPoint.crossProduct(v1);
                double dot = cross.dotProduct(v2);
                if(dot < 0.0)
                {
                    markedPoints.Add(new PointData(previous.endPoint, true));
                }
                else
                {
                    markedPoints.Add(new PointData(previous.endPoint, false));
                }
                previous = c;
            }
        }

        [OnDeserializing]
        private void onDeserialize(StreamingContext context)
        {
            // Runs before any member is set, so init supplies the defaults and the guard keeps the
            // curves setter from recentring the stored coordinates.
            init();
            m_doNotTransform = true;
        }

        [OnDeserialized]
        private void onDeserialized(StreamingContext context)
        {
            // Lowers the guard after all members are restored, so later curve assignments recentre
            // as usual.
            m_doNotTransform = false;
        }
    }
}
