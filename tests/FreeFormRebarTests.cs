using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using FreeFormRebar;
using Xunit;

namespace Tests
{
    public class FreeFormRebarTests
    {
        [Fact]
        public void CurveChainBecomesBentBarsAndCadScript()
        {
            var chain = new List<Curve>
            {
                Line.CreateBound(new XYZ(0, 0, 0), new XYZ(2, 0, 0)),
                Arc.Create(new XYZ(2, 0, 0), new XYZ(4, 0, 0), new XYZ(3, 1, 0)),
                new HermiteSpline(new[] { new XYZ(4, 0, 0), new XYZ(5, 1, 0), new XYZ(6, 0, 0) }),
            };
            // One bent curve per chain curve, each with the given bending radius.
            IList<BentCurve> bars = chain.toBentBar(0.25);
            Assert.Equal(3, bars.Count);
            Assert.All(bars, b => Assert.Equal(0.25, b.BendingRadius));
            // An empty chain yields null, not an empty list.
            Assert.Null(new List<Curve>().toBentBar(0.25));

            // Carriage returns are dropped so that the split works with either line ending.
            string[] script = chain.toCadCoo().Replace("\r", "").Split('\n');
            Assert.Equal(new[] { "ucs w l ", "0,0,0", "2,0,0 " }, script.Take(3));
            // The arc is drawn in its own UCS set by three points, and "ucs w" returns to world
            // coordinates afterwards.
            Assert.StartsWith("ucs n 3point 3,0,0 ", script[3]);
            // The arc's ends and midpoint in its own plane, centred on (3,0,0): (-1,0), (0,1) or (0,-1), (1,0).
            string[] arc = script[4].Split(' ');
            Assert.Equal("arc", arc[0]);
            // The arc's first point lies at distance 1 from the centre; its sign depends on the
            // orientation, hence Abs.
            Assert.Equal(1.0, arc[1].Split(',').Select(double.Parse).Select(System.Math.Abs).First(), 9);
            Assert.Equal("ucs w ", script[5]);
            Assert.Equal(new[] { "spl ", "4,0,0", "5,1,0", "6,0,0 " }, script.Skip(6).Take(4));
        }

        [Fact]
        public void PolylineScriptRepeatsEachVertex()
        {
            string[] script = new List<XYZ> { new XYZ(1, 2, 3), new XYZ(4, 5, 6) }.toCadCoo().Replace("\r", "").Split('\n');
            // Every vertex is written twice, and a blank line ends the command.
            Assert.Equal(new[] { "3dpoly", "1,2,3", "1,2,3", "4,5,6", "4,5,6", "" }, script.Take(6));
            // 5 from (0,0,0) to (3,4,0), plus 12 up to (3,4,12), gives 17.
            Assert.Equal(17, new List<XYZ> { new XYZ(0, 0, 0), new XYZ(3, 4, 0), new XYZ(3, 4, 12) }.computeApproximateLength(), 9);
        }

        [Fact]
        public void TrianglesIntersectOnlyWhenTheirBoxesOverlapOnEveryAxis()
        {
            var a = new MeshTriangle(new XYZ(0, 0, 0), new XYZ(1, 0, 0), new XYZ(0, 1, 0));
            var touching = new MeshTriangle(new XYZ(1, 0, 0), new XYZ(2, 0, 0), new XYZ(1, 1, 0));
            var apartInZ = new MeshTriangle(new XYZ(0, 0, 1), new XYZ(1, 0, 1), new XYZ(0, 1, 1));
            // Boxes that only share x = 1 count as overlapping.
            Assert.True(a.CanIntersectTriangle(touching));
            Assert.False(a.CanIntersectTriangle(apartInZ));
            Assert.Equal(0, a.GetMinCoordinate(Axis.Y));
            Assert.Equal(1, a.GetMaxCoordinate(Axis.X));
        }

        [Fact]
        public void IntersectionIsTessellatedOntoTheFirstFaceAndProjected()
        {
            Solid box = Solid.Box(new XYZ(0, 0, 0), new XYZ(10, 10, 2));
            Face top = box.Faces.Cast<Face>().OfType<PlanarFace>().First(f => f.FaceNormal.Z > 0.5);
            var info = new IntersectionInfo { CurveTrf = Line.CreateBound(new XYZ(0, 5, 2), new XYZ(10, 5, 2)), FirstFace = new FreeFormFace(top) };
            // Three points spread evenly over the 10-unit line, ends included: 0, 5 and 10.
            List<PointOnBar> points = PointOnBar.TesselateIntersection(info, 3);
            Assert.Equal(new[] { 0.0, 5.0, 10.0 }, points.Select(p => p.XYZ.X));
            // The point is moved 1 above the top face at z = 2. Projection brings it back to z = 2
            // with the face's +Z normal.
            points[1].XYZ = new XYZ(4, 4, 3);
            XYZ onFace = points[1].ProjectOnSurface(out XYZ normal);
            Assert.True(onFace.IsAlmostEqualTo(new XYZ(4, 4, 2)));
            Assert.True(normal.IsAlmostEqualTo(XYZ.BasisZ));
        }
    }
}
