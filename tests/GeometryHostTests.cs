using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;
using Position = Jalranix.ZALRERIO.Position;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 061's helpers over the host's geometry: solids of placed elements and their faces, Boolean
    /// operations on boxes, and drawing a bound block into the model.
    /// </summary>
    public class GeometryHostTests
    {
        private static Document Open() => new ExampleHost.Session().Application.OpenDocumentFile(HostStartTests.Data("geometry/solids.json"));

        [Fact]
        public void SolidOfAPlacedInstanceInItsOwnAndTheWorldFrame()
        {
            Document doc = Open();
            var beam = (FamilyInstance)doc.GetElement(new ElementId(40));
            // The element frame is the instance's placement: the box is 4 x 1 x 2 at (10, 0, 0).
            ItSolid solid = ItSolid.getSolid(beam, ItGeMatrix3d.translation(new ItGeVector3d(10, 0, 0)));
            Assert.Equal(6, solid.Faces.Count);
            Assert.Equal(8.0, solid.Solid.Volume, 9);
            ItGeBoundBlock3d local = solid.getLocalExtents();
            Assert.True(local.minPoint.isEqualTo(ItGePoint3d.kOrigin) && local.maxPoint.isEqualTo(new ItGePoint3d(4, 1, 2)));
            Assert.True(solid.WorldCentroid.isEqualTo(new ItGePoint3d(12, 0.5, 1)));

            ItFace top = solid.getFaces(Position.ZPos).Single();
            Assert.True(top.WorldNormal.isEqualTo(ItGeVector3d.kZAxis));
            Assert.True(top.WorldCenter.isEqualTo(new ItGePoint3d(12, 0.5, 2)));
            Assert.Empty(solid.getFaces(Position.ZNeg).Where(f => f.WorldNormal.z > 0));
            Assert.NotNull(top.Reference);
            Assert.Same(top.Face.GetType(), doc.GetElement(top.Face.Reference).GetGeometryObjectFromReference(top.Face.Reference).GetType());

            // A face's stable name leads back to the same face of the element.
            Reference parsed = Reference.ParseFromStableRepresentation(doc, top.Reference);
            Assert.Equal(top.Face.Area, ((Face)beam.GetGeometryObjectFromReference(parsed)).Area, 9);

            // A line through the placed solid keeps only its piece inside: x from 10 to 14.
            SolidCurveIntersection inside = solid.Solid.IntersectWithCurve(Line.CreateBound(new XYZ(8, 0.5, 1), new XYZ(20, 0.5, 1)), new SolidCurveIntersectionOptions());
            Assert.Equal(1, inside.SegmentCount);
            Assert.Equal(4.0, inside.GetCurveSegment(0).Length, 9);

            // The world box of the element bounds its placed solid.
            BoundingBoxXYZ box = beam.get_BoundingBox(null);
            Assert.True(box.Min.IsAlmostEqualTo(new XYZ(10, 0, 0)) && box.Max.IsAlmostEqualTo(new XYZ(14, 1, 2)));
        }

        [Fact]
        public void BooleanOperationsOnBoxes()
        {
            Document doc = Open();
            Solid a = ItSolidExtensions.createBox(doc, 0, 4, 0, 4, 0, 1);
            Solid b = ItSolidExtensions.createBox(doc, 2, 6, 2, 6, 0, 2);
            Assert.Equal(16.0, a.Volume, 9);
            Assert.Equal(12, a.Edges.Size);
            Assert.True(a.hasIntersection(b));
            Assert.Equal(4.0, a.intersect(b).Volume, 9);
            Assert.Equal(12.0, a.difference(b).Volume, 9);
            Assert.Equal(16.0 + 32.0 - 4.0, a.union(b).Volume, 9);

            // Cutting keeps the side the plane's normal points to.
            Solid upper = BooleanOperationsUtils.CutWithHalfSpace(b, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, 0.5)));
            Assert.Equal(24.0, upper.Volume, 9);

            Solid far = ItSolidExtensions.createBox(doc, 10, 11, 10, 11, 0, 1);
            Assert.False(a.hasIntersection(far));

            // A box turned a quarter about Z around the origin lies on the negative x side.
            Solid turned = ItSolidExtensions.createBox(doc, 0, 2, 0, 1, 0, 1, ItGeMatrix3d.rotation(System.Math.PI / 2, ItGeVector3d.kZAxis, ItGePoint3d.kOrigin));
            BoundingBoxXYZ extents = turned.getExtents();
            Assert.True(extents.Min.IsAlmostEqualTo(new XYZ(-1, 0, 0)) && extents.Max.IsAlmostEqualTo(new XYZ(0, 2, 1)));
        }

        [Fact]
        public void VisibleFacesOfATurnedAndPlacedSolid()
        {
            // A C-shaped plan extruded 1 up; its element frame is turned half round Z and placed at x = 10.
            var pts = new[] { new XYZ(0, 0, 0), new XYZ(4, 0, 0), new XYZ(4, 1, 0), new XYZ(1, 1, 0), new XYZ(1, 3, 0), new XYZ(4, 3, 0), new XYZ(4, 4, 0), new XYZ(0, 4, 0) };
            var loop = new CurveLoop();
            for (int i = 0; i < pts.Length; i++)
                loop.Append(Line.CreateBound(pts[i], pts[(i + 1) % pts.Length]));
            Transform ecsToWcs = Transform.CreateTranslation(new XYZ(10, 0, 0)) * Transform.CreateRotation(XYZ.BasisZ, System.Math.PI);
            Solid placed = SolidUtils.CreateTransformed(GeometryCreationUtilities.CreateExtrusionGeometry(new[] { loop }, XYZ.BasisZ, 1), ecsToWcs);
            var solid = new ItSolid(placed, ecsToWcs, Transform.Identity, Open(), ElementId.InvalidElementId);
            // Looking along the element's +Y, the inner face of the far arm is hidden by the near arm.
            ItFace seen = Assert.Single(solid.getVisibleFaces(Position.YNeg));
            Assert.True(seen.WorldCenter.isEqualTo(new ItGePoint3d(8, 0, 0.5)));
        }

        [Fact]
        public void DrawBoundBlockDrawsItsTwelveEdges()
        {
            Document doc = Open();
            using (var t = new Transaction(doc, "draw"))
            {
                t.Start();
                new ItCreator(doc).DrawBoundBlock(new ItGeBoundBlock3d(new ItGePoint3d(0, 0, 0), new ItGePoint3d(1, 2, 3)));
                t.Commit();
            }
            var lines = new FilteredElementCollector(doc).OfClass(typeof(ModelLine)).Cast<ModelLine>().ToList();
            Assert.Equal(12, lines.Count);
            Assert.Equal(2 * (4 * 1 + 4 * 2 + 4 * 3) / 2.0, lines.Sum(l => l.GeometryCurve.Length), 9);
        }
    }
}
