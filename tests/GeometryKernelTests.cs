using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The geometry kernel (054) as the precast jobs use it: transformations, the native line
    /// segment, intersections, point-in-polygon, polyline booleans and offset, bounding blocks.
    /// </summary>
    public class GeometryKernelTests
    {
        private static ItGePolyline2d Square(double x, double y, double size) =>
            new ItGePolyline2d(new List<ItGePoint2d> { new ItGePoint2d(x, y), new ItGePoint2d(x + size, y), new ItGePoint2d(x + size, y + size), new ItGePoint2d(x, y + size) });

        [Fact]
        public void TransformsComposeAndInvert()
        {
            ItGeMatrix3d rot = ItGeMatrix3d.rotation(Math.PI / 2, ItGeVector3d.kZAxis, new ItGePoint3d(1, 0, 0));
            ItGeMatrix3d mat = ItGeMatrix3d.translation(new ItGeVector3d(0, 0, 5)) * rot;
            ItGePoint3d p = new ItGePoint3d(2, 0, 0);
            // Rotating (2,0,0) a quarter turn about the vertical axis through (1,0,0) gives (1,1,0).
            Assert.True((mat * p).isEqualTo(new ItGePoint3d(1, 1, 5)));
            Assert.True((mat.inverse() * (mat * p)).isEqualTo(p));
            Assert.True((mat * mat.inverse()).isEqualTo(ItGeMatrix3d.kIdentity));
            Assert.True((mat * ItGeVector3d.kXAxis).isEqualTo(ItGeVector3d.kYAxis));

            // A local frame maps local to world; its inverse brings a world point back.
            ItGeMatrix3d ecs = new ItGeMatrix3d().setCoordSystem(new ItGePoint3d(10, 0, 0), ItGeVector3d.kYAxis, -ItGeVector3d.kXAxis, ItGeVector3d.kZAxis);
            Assert.True((ecs.inverse() * new ItGePoint3d(10, 3, 0)).isEqualTo(new ItGePoint3d(3, 0, 0)));
            ecs.getCoordSystem(out ItGePoint3d o, out ItGeVector3d x, out _, out _);
            Assert.True(o.isEqualTo(new ItGePoint3d(10, 0, 0)) && x.isEqualTo(ItGeVector3d.kYAxis));

            // A mirror in the YZ plane flips x; a projection drops points onto the plane.
            Assert.True((ItGeMatrix3d.mirroring(new ItGePlane(ItGePoint3d.kOrigin, ItGeVector3d.kXAxis)) * p).isEqualTo(new ItGePoint3d(-2, 0, 0)));
            Assert.True((ItGeMatrix3d.projection(ItGePlane.kXYPlane, ItGeVector3d.kZAxis) * new ItGePoint3d(1, 2, 3)).isEqualTo(new ItGePoint3d(1, 2, 0)));
        }

        [Fact]
        public void NativeSegmentComputesAndKeepsReferences()
        {
            var seg = new ItGeLineSeg3d(new ItGePoint3d(0, 0, 0) { reference = "s" }, new ItGePoint3d(4, 0, 3) { reference = "e" });
            Assert.Equal(5.0, seg.length(), 9);
            Assert.Equal(2.5, seg.length(0.0, 0.5), 9);
            Assert.True(seg.midPoint.isEqualTo(new ItGePoint3d(2, 0, 1.5)));
            Assert.True(seg.baryComb(0.25).isEqualTo(new ItGePoint3d(1, 0, 0.75)));

            seg.transformBy(ItGeMatrix3d.translation(new ItGeVector3d(0, 1, 0)));
            Assert.True(seg.startPoint.isEqualTo(new ItGePoint3d(0, 1, 0)));
            Assert.Equal("s", seg.startPoint.reference);
            Assert.Equal("e", seg.endPoint.reference);

            var copy = (ItGeLineSeg3d)seg.copy();
            seg.set(new ItGePoint3d(), new ItGePoint3d(1, 0, 0));
            Assert.True(copy.endPoint.isEqualTo(new ItGePoint3d(4, 1, 3)));

            var bisector = copy.getBisector();
            Assert.True(bisector.normal.isParallelTo(new ItGeVector3d(4, 0, 3)));
            Assert.True(bisector.isOn(new ItGePoint3d(2, 1, 1.5)));

            // The perpendicular from a point to a curve hands back the foot's parameter on it.
            var curve = new ItGeLineSeg3d(new ItGePoint3d(0, 0, 0), new ItGePoint3d(4, 0, 0));
            seg.set(curve, new ItGePoint3d(1, 2, 0), out double param, out bool success);
            Assert.True(success);
            Assert.Equal(0.25, param, 9);
            Assert.True(seg.startPoint.isEqualTo(new ItGePoint3d(1, 0, 0)));
        }

        [Fact]
        public void IntersectionsRespectTheRanges()
        {
            var a = new ItGeLineSeg2d(new ItGePoint2d(0, 0), new ItGePoint2d(2, 2));
            var b = new ItGeLineSeg2d(new ItGePoint2d(0, 2), new ItGePoint2d(2, 0));
            Assert.True(a.intersectWith(b, out ItGePoint2d p));
            Assert.True(p.isEqualTo(new ItGePoint2d(1, 1)));
            // The carrier lines meet at (3,3), beyond the end of the short segment.
            var c = new ItGeLineSeg2d(new ItGePoint2d(3, 0), new ItGePoint2d(3, 1));
            Assert.False(a.intersectWith(c, out _));
            Assert.True(new ItGeLine2d(a.startPoint, a.endPoint).intersectWith(new ItGeLine2d(c.startPoint, c.endPoint), out p));
            Assert.True(p.isEqualTo(new ItGePoint2d(3, 3)));

            // A native ray and a unit circle: one crossing ahead of the ray's start.
            var circle = new ItGeCircArc2d(new ItGePoint2d(0, 0), 1.0);
            var ray = new ItGeRay2d(new ItGePoint2d(0, 0), new ItGeVector2d(1, 0));
            Assert.True(circle.intersectWith(ray, out int num, out ItGePoint2d p1, out _));
            Assert.Equal(1, num);
            Assert.True(p1.isEqualTo(new ItGePoint2d(1, 0)));

            // Colinear 3d segments overlap on their shared piece; skew ones do not meet.
            var s1 = new ItGeLineSeg3d(new ItGePoint3d(0, 0, 1), new ItGePoint3d(4, 0, 1));
            var s2 = new ItGeLineSeg3d(new ItGePoint3d(6, 0, 1), new ItGePoint3d(3, 0, 1));
            Assert.True(s1.overlap(s2, out ItGeLinearEnt3d common));
            Assert.True(common.evalPoint(0).isEqualTo(new ItGePoint3d(3, 0, 1)) && common.evalPoint(1).isEqualTo(new ItGePoint3d(4, 0, 1)));
            var s3 = new ItGeLineSeg3d(new ItGePoint3d(2, -1, 2), new ItGePoint3d(2, 1, 2));
            Assert.False(s1.intersectWith(s3, out _));
            Assert.True(s1.intersectWith(new ItGeLineSeg3d(new ItGePoint3d(2, -1, 1), new ItGePoint3d(2, 1, 1)), out ItGePoint3d q));
            Assert.True(q.isEqualTo(new ItGePoint3d(2, 0, 1)));
            Assert.True(s1.intersectWith(new ItGePlane(new ItGePoint3d(1, 0, 0), ItGeVector3d.kXAxis), out q));
            Assert.True(q.isEqualTo(new ItGePoint3d(1, 0, 1)));
        }

        [Fact]
        public void PointInPolygon()
        {
            // The polyline keeps its points around its own centre; world points are 3d.
            ItGePolyline2d square = Square(0, 0, 4);
            Assert.True(square.isInside(new ItGePoint3d(1, 1, 0)));
            Assert.False(square.isInside(new ItGePoint3d(5, 1, 0)));
            // A point level with a vertex must not be counted twice.
            Assert.False(square.isInside(new ItGePoint3d(-1, 4, 0)));
            Assert.True(square.isInside(new ItGePoint2d(1, 1)));
            Assert.True(square.isInside(new ItGePoint3d(4, 2, 0), true));
            Assert.False(square.isInside(new ItGePoint3d(4, 2, 0), false));

            // A square with its top replaced by a half circle bulging upwards.
            var rounded = new ItGePolyline2d();
            rounded.addCurve(new ItGeLineSeg2d(new ItGePoint2d(0, 0), new ItGePoint2d(4, 0)));
            rounded.addCurve(new ItGeLineSeg2d(new ItGePoint2d(4, 0), new ItGePoint2d(4, 4)));
            rounded.addCurve(new ItGeCircArc2d(new ItGePoint2d(4, 4), new ItGePoint2d(2, 6), new ItGePoint2d(0, 4)));
            rounded.addCurve(new ItGeLineSeg2d(new ItGePoint2d(0, 4), new ItGePoint2d(0, 0)));
            Assert.True(rounded.isInside(new ItGePoint2d(2, 5.5)));
            Assert.False(rounded.isInside(new ItGePoint2d(3.9, 5.5)));
            Assert.Equal(16 + 2 * Math.PI, rounded.area, 2);
        }

        [Fact]
        public void ClosestPolylineIsTheNearestInTheList()
        {
            // Above the middle square's top edge (segment 2), far from the other two.
            var row = new List<ItGePolyline2d> { Square(0, 0, 4), Square(10, 0, 4), Square(20, 0, 4) };
            Assert.True(row.getMinimumDistanceTo(new ItGePoint3d(13, 5, 0), out double dist, out int poly, out int seg));
            Assert.Equal((1.0, 1, 2), (Math.Round(dist, 9), poly, seg));
            // Halfway between the first two squares the first one is kept.
            Assert.True(row.getMinimumDistanceTo(new ItGePoint3d(7, 2, 0), out dist, out poly, out seg));
            Assert.Equal((3.0, 0, 1), (Math.Round(dist, 9), poly, seg));
            // A 2d point is local to each polyline: the centre is 2 from the big square's edges, 1 from the small one's.
            var sizes = new List<ItGePolyline2d> { Square(0, 0, 4), Square(10, 0, 2) };
            Assert.True(sizes.getMinimumDistanceTo(new ItGePoint2d(0, 0), out dist, out poly, out _));
            Assert.Equal((1.0, 1), (Math.Round(dist, 9), poly));
        }

        [Fact]
        public void PolylineBooleansAndOffset()
        {
            ItGePolyline2d a = Square(0, 0, 4), b = Square(2, 2, 4);
            List<ItGePolyline2d> union = a.boolOperation(b, BoolOperType.kBoolUnite);
            Assert.Single(union);
            Assert.Equal(28.0, union[0].area, 6);
            List<ItGePolyline2d> common = a.boolOperation(b, BoolOperType.kBoolIntersect);
            Assert.Single(common);
            Assert.Equal(4.0, common[0].area, 6);
            List<ItGePolyline2d> rest = a.boolOperation(b, BoolOperType.kBoolSubtract);
            Assert.Equal(12.0, rest.Sum(p => p.area), 6);
            Assert.False(rest.Any(p => p.isInside(new ItGePoint3d(3, 3, 0), false)));
            Assert.True(rest.Any(p => p.isInside(new ItGePoint3d(1, 1, 0), false)));

            // Apart squares: nothing in common, the union keeps both.
            ItGePolyline2d far = Square(10, 10, 1);
            Assert.Empty(a.boolOperation(far, BoolOperType.kBoolIntersect) ?? new List<ItGePolyline2d>());
            Assert.Equal(17.0, a.boolOperation(far, BoolOperType.kBoolUnite).Sum(p => p.area), 6);

            // Moving every edge outwards by 1 grows the 4 x 4 square to 6 x 6.
            ItGePolyline2d grown = Square(0, 0, 4);
            grown.move(1.0);
            Assert.Equal(36.0, grown.area, 6);
            Assert.True(grown.isInside(new ItGePoint3d(-0.5, -0.5, 0)));
            Assert.False(grown.isInside(new ItGePoint3d(-1.5, 2, 0)));
        }

        [Fact]
        public void BoundBlocksExtendAndTransform()
        {
            var box = new ItGeBoundBlock3d(new ItGePoint3d(0, 0, 0), new ItGePoint3d(2, 1, 1));
            box.extend(new ItGePoint3d(-1, 3, 0.5));
            Assert.True(box.minPoint.isEqualTo(new ItGePoint3d(-1, 0, 0)) && box.maxPoint.isEqualTo(new ItGePoint3d(2, 3, 1)));
            Assert.True(box.contains(new ItGePoint3d(0, 2, 0.5)));
            Assert.False(box.contains(new ItGePoint3d(0, 4, 0.5)));
            Assert.True(box.isDisjoint(new ItGeBoundBlock3d(new ItGePoint3d(5, 5, 5), new ItGePoint3d(6, 6, 6))));

            // Turned by 45 degrees a box grows to hold its corners; a block turns with them, and
            // turned back it is the same block again.
            ItGeMatrix3d rot = ItGeMatrix3d.rotation(Math.PI / 4, ItGeVector3d.kZAxis, ItGePoint3d.kOrigin);
            var unit = new ItGeBoundBlock3d(new ItGePoint3d(0, 0, 0), new ItGePoint3d(1, 1, 1));
            ItGeBoundBlock3d turnedBox = unit.GetTransformed(rot);
            Assert.Equal(Math.Sqrt(2), turnedBox.length, 9);
            var block = new ItGeBoundBlock3d(unit).setToBox(false);
            block.transformBy(rot);
            block.transformBy(rot.inverse());
            Assert.True(block.minPoint.isEqualTo(ItGePoint3d.kOrigin) && block.maxPoint.isEqualTo(new ItGePoint3d(1, 1, 1)));
            turnedBox.transformBy(rot.inverse());
            Assert.True(turnedBox.maxPoint.x > 1.1);

            box.swell(0.5);
            Assert.True(box.minPoint.isEqualTo(new ItGePoint3d(-1.5, -0.5, -0.5)));
        }

        [Fact]
        public void ContourCleanupAndCutsKeepTheShape()
        {
            // A rebar chain whose last leg is shorter than the limit loses only that leg.
            var chain = new ItGePolyline3d(new List<ItGePoint3d> { new ItGePoint3d(0, 0, 0), new ItGePoint3d(10, 0, 0), new ItGePoint3d(10, 10, 0), new ItGePoint3d(10, 10.001, 0) });
            Assert.True(chain.removeSegmentsLessThen(0.01));
            Assert.Equal(2, chain.numCurves);
            Assert.True(chain.startPoint.isEqualTo(new ItGePoint3d(0, 0, 0)));
            // Moved, the chain reports the bounds of where it is now.
            Assert.Equal(10.0, chain.boundBlock.maxPoint.x, 9);
            chain.translateBy(new ItGeVector3d(5, 0, 0));
            Assert.Equal(15.0, chain.boundBlock.maxPoint.x, 9);

            // A bar that starts inside a wall and leaves it keeps its inner piece.
            var wall = new List<ItGePolyline2d> { Square(0, 0, 4) };
            Assert.True(wall.getInterSegments(new ItGeLineSeg3d(new ItGePoint3d(1, 1, 0), new ItGePoint3d(6, 1, 0)), out List<ItGeLineSeg3d> inner));
            Assert.Single(inner);
            Assert.True(inner[0].startPoint.isEqualTo(new ItGePoint3d(1, 1, 0)) && inner[0].endPoint.isEqualTo(new ItGePoint3d(4, 1, 0)));

            // Edges shared with a triangle that has fewer edges than the square.
            var tri = new ItGePolyline2d(new List<ItGePoint2d> { new ItGePoint2d(0, 0), new ItGePoint2d(4, 0), new ItGePoint2d(0, 4) });
            Assert.Equal(2, Square(0, 0, 4).overlap(tri).Count);

            // A closed contour whose closing edge crosses a middle edge.
            var bow = new ItGePolyline2d(new List<ItGePoint2d> { new ItGePoint2d(0, 0), new ItGePoint2d(4, 0), new ItGePoint2d(4, 4), new ItGePoint2d(6, 4), new ItGePoint2d(6, 1) });
            Assert.True(bow.isSelfIntersecting);
        }
    }
}
