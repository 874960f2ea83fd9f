/*
 * Holds an ordered chain of 3d curves treated as one polyline, built from point lists, other
 * curves or a 2d polyline lifted by its ecs matrix. The first curve's start and the last curve's
 * end act as the polyline's ends for the closure, endpoint and line-extension queries. A lazily
 * computed bound block is cached in _boundBlock, and the mutators that go through addCurve or the
 * transforms reset it. Cleanup routines reorient curves so each one starts where the previous one
 * ends, and drop short or zero-length pieces. A planarity test derives a plane from arcs or
 * non-parallel segments and then checks every line segment and arc against it.
 */
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.Geometry
{
    public class ItGePolyline3d : ItGeBase
    {
        /// <summary>
        /// Cached union of the curve bounds, filled by boundBlock; null means it must be recomputed
        /// on the next read.
        /// </summary>
        private ItGeBoundBlock3d _boundBlock;
        public object identityData { get; set; }

        private List<ItGeCurve3d> m_curves = new List<ItGeCurve3d>();

        public List<ItGeCurve3d> curves
        {
            get { return m_curves; }
            set { m_curves = value; }
        }

        public ItGePolyline3d()
        {
        }

        /// <summary>
        /// copyFrom adds the same curve objects, so the two polylines share and co-mutate their
        /// curves.
        /// </summary>
        public ItGePolyline3d(ItGePolyline3d poly)
        {
            copyFrom(poly);
        }

        public ItGePolyline3d(List<ItGePoint3d> pts)
        {
            addCurvesFrom(pts);
        }

        public ItGePolyline3d(List<ItGePoint3d> pts, bool bClose)
        {
            addCurvesFrom(pts, bClose);
        }

        public ItGePolyline3d(ItGePolyline2d poly2d)
        {
            copyFrom(poly2d);
        }

        public void addCurve(ItGeCurve3d curve)
        {
            m_curves.Add(curve);
            _boundBlock = null;
        }

        /// <summary>
        /// List.Insert accepts 0..Count, so index == Count appends; any other index throws, which
        /// is turned into false with the list and cache left untouched.
        /// </summary>
        public bool addCurveAt(int index, ItGeCurve3d curve)
        {
            try {
                m_curves.Insert(index, curve);
                _boundBlock = null;
            }
            catch (System.ArgumentOutOfRangeException) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// n points give n-1 segments, joined consecutively; a single point adds nothing. Example:
        /// A,B,C gives A→B and B→C.
        /// </summary>
        public void addCurvesFrom(List<ItGePoint3d> pts)
        {
            if (pts.none()) {
                return;
            }

            for (int i = 0; i < pts.Count() - 1; i++) {
                ItGeLineSeg3d ls = new ItGeLineSeg3d(pts[i], pts[i + 1]);
                addCurve(ls);
            }
        }

        public void addCurvesFrom(List<ItGePoint3d> pts, bool bClose)
        {
            if (pts.none()) {
                return;
            }

            for (int i = 0; i < pts.Count() - 1; i++) {
                ItGeLineSeg3d ls = new ItGeLineSeg3d(pts[i], pts[i + 1]);
                addCurve(ls);
            }

            // The closing segment is skipped when the last point already equals the first, which
            // avoids a zero-length segment. Example: A,B,C,A gives 3 segments; A,B,C with bClose
            // also gives 3, the last being C→A.
            if (bClose && !pts[pts.Count() - 1].isEqualTo(pts[0])) {
                ItGeLineSeg3d ls = new ItGeLineSeg3d(pts[pts.Count() - 1], pts[0]);
                addCurve(ls);
            }
        }

        public void addCurvesFrom(List<ItGeCurve3d> curves)
        {
            if (curves.none()) {
                return;
            }
            for (int p = 0; p < curves.Count(); p++) {
                addCurve(curves[p]);
            }
        }

        /// <summary>
        /// The point references and refEdge are copied onto the new segment; this overload always
        /// returns true.
        /// </summary>
        public bool addLineSeg(ItGePoint3d ptStart, ItGePoint3d ptEnd, string refEdge = null)
        {
            ItGeLineSeg3d ls = new ItGeLineSeg3d(ptStart, ptEnd);
            ls.refStartPoint = ptStart.reference;
            ls.refEndPoint = ptEnd.reference;
            ls.refEdge = refEdge;
            addCurve(ls);
            return true;
        }

        /// <summary>
        /// Extends the chain from the current endPoint, so it needs at least one curve and returns
        /// false on an empty polyline.
        /// </summary>
        public bool addLineSeg(ItGePoint3d ptEnd, string refEdge = null)
        {
            if (this.m_curves.Count <= 0) {
                return false;
            }
            return addLineSeg(endPoint, ptEnd, refEdge);
        }

        public bool copyFrom(ItGePolyline3d poly)
        {
            for (int i = 0; i < poly.numCurves; i++) {
                this.addCurve(poly.curve(i));
            }
            return true;
        }

        public bool copyFrom(ItGePolyline2d poly2d)
        {
            ItGeMatrix3d mat2d = poly2d.ecs;
            for (int i = 0; i < poly2d.numCurves; i++) {
                ItGeCurve3d c3 = poly2d.curve(i).copy3d() as ItGeCurve3d;
                if (c3 != null) {
                    c3.transformBy(mat2d);
                    this.addCurve(c3);
                }
            }
            return true;
        }

        public int numCurves {
            get { return this.m_curves.Count; }
        }

        /// <summary>
        /// Returns null for an out-of-range index, whereas the indexer below throws.
        /// </summary>
        public ItGeCurve3d curve(int index)
        {
            if ((index >= 0) && (index < this.m_curves.Count)) {
                return this.m_curves[index];
            }
            return null;
        }

        public ItGeCurve3d firstCurve {
            get {
                if (this.m_curves.Count > 0) {
                    return this.m_curves[0];
                }
                return null;
            }
        }

        public ItGeCurve3d lastCurve {
            get {
                if (this.m_curves.Count > 0) {
                    return this.m_curves[this.m_curves.Count - 1];
                }
                return null;
            }
        }

        /// <summary>
        /// False for an empty polyline or when either end curve lacks the needed point; a single
        /// curve whose ends coincide counts as closed.
        /// </summary>
        public bool isClosed {
            get {
                if (this.m_curves.Count > 0) {
                    ItGePoint3d pt1 = null;
                    ItGePoint3d pt2 = null;
                    if (this.m_curves[0].hasStartPoint(out pt1) &&
                        this.m_curves[this.numCurves - 1].hasEndPoint(out pt2)) {
                        return pt1.isEqualTo(pt2);
                    }
                }
                return false;
            }
        }

        public ItGePoint3d startPoint {
            get {
                if (this.m_curves.Count > 0) {
                    ItGePoint3d pt = null;
                    if (this.m_curves[0].hasStartPoint(out pt)) {
                        return pt;
                    }
                }
                return null;
            }
        }

        public ItGePoint3d endPoint {
            get {
                if (this.m_curves.Count > 0) {
                    ItGePoint3d pt = null;
                    if (this.m_curves[this.m_curves.Count - 1].hasEndPoint(out pt)) {
                        return pt;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the same value it writes to plane, which is null when the curves are not planar.
        /// </summary>
        public ItGePlane getPlane(out ItGePlane plane)
        {
            this.isPlanar(out plane);
            return plane;
        }

        public bool isPlanar()
        {
            ItGePlane plane;
            return this.isPlanar(out plane);
        }

        /// <summary>
        /// Works in two passes. The first finds a candidate plane, either from the first arc that
        /// yields one or from the first two non-parallel line segments, using dir × ldir through
        /// the first segment's start as the normal. The second pass requires both ends of every
        /// line segment to lie on that plane and every arc to be coplanar with it. Example:
        /// segments along +x and then +y give normal +z. If all segments are parallel, no plane is
        /// found and the method returns false.
        /// </summary>
        public bool isPlanar(out ItGePlane plane, ItGeVector3d normal = null)
        {
            plane = null;
            ItGePoint3d startPoint = null;
            ItGeVector3d dir = null;
            ItGeVector3d ldir = null;
            for (int i = 0; i < this.m_curves.Count(); i++) {
                ItGeCircArc3d arc = this.m_curves[i] as ItGeCircArc3d;
                if (arc != null) {
                    arc.getPlane(out plane);
                    if (plane != null) {
                        break;
                    }
                }
                ItGeLineSeg3d ls = this.m_curves[i] as ItGeLineSeg3d;
                if (ls != null) {
                    if (dir == null) {
                        startPoint = ls.startPoint;
                        dir = ls.direction();
                    }
                    else {
                        ldir = ls.direction();
                        if (!dir.isParallelTo(ldir)) {
                            // The caller's normal replaces dir × ldir only when it is
                            // perpendicular to both directions; the cross product's sign otherwise
                            // depends on which segments come first.
                            if ((normal != null) && normal.isPerpendicularTo(dir) && normal.isPerpendicularTo(ldir)) {
                                plane = new ItGePlane(startPoint, normal);
                                break;
                            }
                            plane = new ItGePlane(startPoint, dir.crossProduct(ldir));
                            break;
                        }
                    }
                }
            }
            if (plane == null) {
                plane = null;
                return false;
            }
            // Curves that are neither line segments nor arcs pass unchecked.
            for (int p = 0; p < this.m_curves.Count(); p++) {
                ItGeLineSeg3d c2 = this.m_curves[p] as ItGeLineSeg3d;
                ItGeCircArc3d c3 = this.m_curves[p] as ItGeCircArc3d;
                if (c2 != null) {
                    ItGePoint3d start, end;
                    if (!this.m_curves[p].hasStartPoint(out start) ||
                        !this.m_curves[p].hasEndPoint(out end)) {
                        plane = null;
                        return false;
                    }
                    if (!plane.isOn(start) || !plane.isOn(end)) {
                        plane = null;
                        return false;
                    }
                }
                else if (c3 != null) {
                    ItGePlane newPlane;
                    c3.getPlane(out newPlane);
                    if (!plane.isCoplanarTo(newPlane)) {
                        plane = null;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Both transforms clear the cached bounds.
        /// </summary>
        public void transformBy(ItGeMatrix3d mat)
        {
            for (int i = 0; i < this.m_curves.Count; i++) {
                this.m_curves[i].transformBy(mat);
            }
            _boundBlock = null;
        }

        public void translateBy(ItGeVector3d vec)
        {
            for (int i = 0; i < this.m_curves.Count; i++) {
                m_curves[i].translateBy(vec);
            }
            _boundBlock = null;
        }

        /// <summary>
        /// Unchecked access that throws ArgumentOutOfRangeException for a bad index.
        /// </summary>
        public ItGeCurve3d this[int index] {
            get { return m_curves[index]; }
        }

        /// <summary>
        /// Starts from the first curve's own block and extends it with each later curve's min and
        /// max corners. An empty polyline yields null, which is also what the cache holds, so it is
        /// recomputed on every read.
        /// </summary>
        public ItGeBoundBlock3d boundBlock {
            get {
                if (_boundBlock != null) {
                    return _boundBlock;
                }
                ItGeBoundBlock3d block = null;
                for (int i = 0; i < m_curves.Count; i++) {
                    if (block == null) {
                        block = m_curves[i].boundBlock();
                    }
                    else {
                        ItGeBoundBlock3d boundBlock = m_curves[i].boundBlock();
                        block.extend(boundBlock.minPoint);
                        block.extend(boundBlock.maxPoint);
                    }
                }
                _boundBlock = block;
                return block;
            }
        }

        public override string ToString()
        {
            string str = "Polyline3d: \n";
            for (int i = 0; i < this.numCurves; i++)
                str = str + ((ItGeBase)this.curve(i)).ToString() + "\n";
            str += "\n";
            return str;
        }

        public void removeZeroLengthCurves()
        {
            // Iterates backwards so that RemoveAt does not shift curves that have not been visited
            // yet.
            for (int i = curves.Count - 1; i >= 0; i--) {
                ItGePoint3d start, end;
                if (curves[i].hasStartPoint(out start) && curves[i].hasEndPoint(out end) && (start == end))
                    curves.RemoveAt(i);
            }
        }

        /// <summary>
        /// In the first pass, each short line segment hands its start point to the following
        /// segment so the chain stays connected. The second pass removes every curve whose length
        /// is within the limit. Example: with limit 0.01, A→B (0.001) followed by B→C becomes A→C,
        /// and A→B is then removed. Returns true only if something was removed.
        /// </summary>
        public bool removeSegmentsLessThen(double smallLenLimit)
        {
            // firstly - make sure start and end points are correct
            int count = curves.Count;
            // Closure is read before any point moves, because the first pass can change the ends
            // that isClosed compares.
            bool closed = isClosed;
            
            for (int idx = 0; idx < count; idx++) {
                ItGeLineSeg3d curr = this.curve(idx) as ItGeLineSeg3d;
                ItDebug.assert(curr.isNotNull(), "only linear segments are supported at the moment ItGeLineSeg3d in ItGePolyline3d.removeSegmentsLessThen");

                // The last segment wraps to curve 0 only when the polyline is closed; in an open
                // polyline it has no successor to reattach.
                if (curr.isNotNull() && !curr.len.Gt(smallLenLimit, -1d) && (idx < count - 1 || closed)) {
                    // get the next curve
                    ItGeCurve3d next = this.curve(idx < count - 1 ? idx + 1 : 0);
                    ItGeLineSeg3d nextLn = next as ItGeLineSeg3d;
                    ItDebug.assert(nextLn.isNotNull(), "only linear segments are supported at the moment ItGeLineSeg3d in ItGePolyline3d.removeSegmentsLessThen");
                    
                    if (nextLn.isNotNull()) {
                        // move the start of the next segment to the start of the curr removed segment
                        nextLn.startPoint = curr.startPoint;
                    }
                }
            }

            // finally remove all segments that are shorter then the limit
            _boundBlock = null;
            return curves.RemoveAll(item => item.len.Le(smallLenLimit, -1d)) > 0;
        }

        /// <summary>
        /// After removing zero-length curves, each neighbouring pair that fails to meet end to
        /// start is repaired. At the first pair only, the first curve is reversed if its start
        /// touches either end of the second curve. Then the current curve is reversed if its end
        /// meets the previous curve's end. Example: B→A followed by B→C reverses the first curve to
        /// A→B; A→B followed by C→B reverses the second to B→C.
        /// </summary>
        public void correctCurveDirections()
        {
            this.removeZeroLengthCurves();
            for (int i = 1; i < curves.Count; i++) {
                ItGePoint3d prevStart, prevEnd, currStart, currEnd;
                if (curves[i - 1].hasStartPoint(out prevStart) && curves[i - 1].hasEndPoint(out prevEnd) &&
                    curves[i].hasStartPoint(out currStart) && curves[i].hasEndPoint(out currEnd)) {

                    if (prevEnd.isEqualTo(currStart) == false) {
                        if (i == 1) {
                            if (prevStart.isEqualTo(currStart) || prevStart.isEqualTo(currEnd)) {
                                curves[0].reverseParam();
                                // prevStart and prevEnd are refreshed after the reversal because
                                // the end-to-end check below must use the reversed points.
                                curves[0].hasStartPoint(out prevStart);
                                curves[0].hasEndPoint(out prevEnd);
                            }
                        }
                        if (prevEnd.isEqualTo(currEnd)) {
                            curves[i].reverseParam();
                        }
                    }
                }
            }
        }
    }
}
