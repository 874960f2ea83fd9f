using System;
using System.Linq;
using Aec.AlignmentCLR;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Infrastructure;
using Xunit;

namespace Tests
{
    public class AlignmentTests
    {
        // The model's alignment, in model coordinates: a line (0,0)-(100,0), a quarter arc of radius
        // 50 about (100,50) to (150,50), and a line to (150,150); station 1000 at its start.
        private const double ArcLength = 25 * Math.PI;

        /// <summary>
        /// Every test opens a new session, so one test's edits never reach another.
        /// </summary>
        private static Alignment OpenAlignment(out Document doc)
        {
            doc = new ExampleHost.Session().Application.OpenDocumentFile(HostStartTests.Data("alignment.json"));
            return Alignment.GetAlignments(doc).Single();
        }

        private static void Near(XYZ expected, XYZ actual) => Assert.True(expected.DistanceTo(actual) < 1e-6, $"expected {expected}, got {actual}");

        [Fact]
        public void StationToPointAndPointToStationOnTheModelsAlignment()
        {
            Alignment alignment = OpenAlignment(out Document doc);
            Assert.Equal("Main Road", alignment.Name);
            Assert.Equal(new Guid("7f1c2a9e-4b3d-4e5f-8a6b-1c2d3e4f5a6b"), alignment.GUID);
            Assert.Equal(1000, alignment.StartStation, 6);
            // 1000 plus the 100 of the first line, plus 25π of the arc, plus the 100 of the last
            // line from (150,50) to (150,150) gives 1200 + 25π ≈ 1278.54.
            Assert.Equal(1200 + ArcLength, alignment.EndStation, 6);

            Near(new XYZ(50, 0, 12.5), alignment.GetPointAtStation(1050));
            // Halfway round the arc is 45° about the centre (100,50): 50·sin 45° = 50/√2 ≈ 35.36,
            // so the point is about (135.36, 14.64). Only X and Y are compared, so the elevation
            // stays out of it.
            double r = 50 / Math.Sqrt(2);
            Near(new XYZ(100 + r, 50 - r, 0), new XYZ(alignment.GetPointAtStation(1100 + ArcLength / 2).X, alignment.GetPointAtStation(1100 + ArcLength / 2).Y, 0));

            // (50,10) falls square onto the first line at x = 50, which is 50 past station 1000.
            Assert.Equal(1050, alignment.GetClosestStation(new XYZ(50, 10, 0)), 6);
            // (160,100) falls onto the last line at y = 100, which is 50 past that line's start at
            // (150,50).
            Assert.Equal(1100 + ArcLength + 50, alignment.GetClosestStation(new XYZ(160, 100, 0)), 6);
            // This point is 100 from the centre on the same 45° ray, so the nearest arc point lies
            // on that ray at radius 50.
            XYZ onArc = alignment.GetClosestPoint(new XYZ(100 + 2 * r, 50 - 2 * r, 0));
            Near(new XYZ(100 + r, 50 - r, 0), new XYZ(onArc.X, onArc.Y, 0));
            // The distance is signed. Going from 1050 back to 1020 gives -30.
            Assert.Equal(-30, alignment.GetDistance(1050, 1020), 6);
        }

        [Fact]
        public void QueriesStayWithinTheDisplayedStations()
        {
            Alignment alignment = OpenAlignment(out _);
            // The displayed range ends at 1250, short of the geometric end at about 1278.54. Both
            // 1260 and a start of 999, before 1000, fall outside it and must throw.
            Assert.Equal(1250, alignment.DisplayedEndStation);
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentException>(() => alignment.GetPointAtStation(1260));
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentException>(() => alignment.GetDistance(999, 1100));

            // The end of the last line (station 1278.5) lies beyond the displayed range.
            var ends = alignment.GetDisplayedHorizontalCurveEndpoints();
            Assert.Equal(new[] { 1000, 1100, 1100 + ArcLength }, ends.Select(e => e.Station).ToArray(), new ToleranceComparer());
            // The first end point has no curve before it, so its previous type is Unknown.
            Assert.Equal(new[] { HorizontalCurveType.Unknown, HorizontalCurveType.Line, HorizontalCurveType.Arc }, ends.Select(e => e.PreviousCurveType).ToArray());
            Assert.Equal(new[] { HorizontalCurveType.Line, HorizontalCurveType.Arc, HorizontalCurveType.Line }, ends.Select(e => e.NextCurveType).ToArray());
        }

        [Fact]
        public void DirectionsFollowThePlanAndTheProfile()
        {
            Alignment alignment = OpenAlignment(out _);
            // At the end of the arc the road turns to run along the last line, which heads in +Y.
            Near(new XYZ(0, 1, 0), alignment.GetHCurveTangentAtStation(1100 + ArcLength));
            // Twenty feet along the last line the travel is still +Y, and the expected normal
            // points to its left, at -X.
            Near(new XYZ(-1, 0, 0), alignment.GetHCurveNormalAtStation(1120 + ArcLength));
            Near(new XYZ(100, 5, 0), alignment.GetVCurveTangentAtStation(1050));
        }

        [Fact]
        public void CreatedAlignmentIsFoundByItsGuidAndAnUnchangedUpdateKeepsIt()
        {
            var session = new ExampleHost.Session();
            Document doc = session.Application.OpenDocumentFile(HostStartTests.Data("small.json"));
            string json = "{\"guid\":\"0b9a6f7e-1111-4222-8333-944455556666\",\"name\":\"Spur\",\"description\":\"\",\"units\":\"m\",\"startStation\":0," +
                          "\"horizontal\":[{\"type\":\"line\",\"start\":[0,0],\"end\":[30.48,0]}]}";
            var data = new AlignmentData { JSON = json, DisplayedStartDistance = 0, DisplayedEndDistance = 100 };
            Alignment created;
            using (var t = new Transaction(doc, "create"))
            {
                t.Start();
                created = Alignment.CreateAlignment(doc, data);
                t.Commit();
            }
            Alignment found = Alignment.Get(doc, new Guid("0b9a6f7e-1111-4222-8333-944455556666"));
            Assert.Equal(created.Element.Id, found.Element.Id);
            Assert.Equal("Spur", found.Name);
            Assert.Equal(100, found.EndStation, 6); // 30.48 m in feet
            // Station 50 is halfway along the 100 ft line.
            Near(new XYZ(50, 0, 0), found.GetPointAtStation(50));

            using (var t = new Transaction(doc, "update"))
            {
                t.Start();
                Alignment.UpdateAlignment(doc, data);
                // Updating with identical data must leave the element untouched.
                Assert.Empty(doc.TransactionLog.Modified);
                // Only the displayed range differs here, and that alone must mark the element
                // modified.
                Alignment.UpdateAlignment(doc, new AlignmentData { JSON = json, DisplayedStartDistance = 10, DisplayedEndDistance = 90 });
                Assert.Contains(created.Element.Id, doc.TransactionLog.Modified);
                t.Commit();
            }
            Assert.Equal(90, found.DisplayedEndStation, 6);
        }

        [Fact]
        public void AnUpdateWithNewGeometryKeepsThePlanShapeBesideThe3DShape()
        {
            var session = new ExampleHost.Session();
            Document doc = session.Application.OpenDocumentFile(HostStartTests.Data("small.json"));
            string json = "{\"guid\":\"3c5d7e9f-2222-4333-8444-955566667777\",\"name\":\"Spur\",\"description\":\"\",\"units\":\"m\",\"startStation\":0," +
                          "\"horizontal\":[{\"type\":\"line\",\"start\":[0,0],\"end\":[LENGTH,0]}]}";
            using (var t = new Transaction(doc, "create and update"))
            {
                t.Start();
                // 30.48 m is 100 ft and 60.96 m is 200 ft, with the displayed end set to match
                // each length.
                Alignment created = Alignment.CreateAlignment(doc, new AlignmentData { JSON = json.Replace("LENGTH", "30.48"), DisplayedEndDistance = 100 });
                Alignment.UpdateAlignment(doc, new AlignmentData { JSON = json.Replace("LENGTH", "60.96"), DisplayedEndDistance = 200 });
                t.Commit();

                var type = (DirectShapeType)doc.GetElement(created.Element.GetTypeId());
                // The plan shows the new 200 ft line and its end points; the 3D shape holds only the new geometry.
                var plan = type.Shapes[DirectShapeTargetViewType.FloorPlanOrCeilingPlan];
                Assert.Equal(200, plan.OfType<Line>().Single().Length, 6);
                // These are the two end points of the new line. Points from the first geometry
                // must not remain beside them.
                Assert.Equal(2, plan.OfType<Point>().Count());
                Assert.Equal(200, type.Shapes[DirectShapeTargetViewType.DrawingArea3d].OfType<Curve>().Sum(c => c.Length), 6);
            }
        }

        private class ToleranceComparer : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-6;
            /// <summary>
            /// A constant hash makes all values fall into one bucket, so that equality within 1e-6
            /// alone decides. A real hash could split two nearly equal values.
            /// </summary>
            public int GetHashCode(double d) => 0;
        }
    }
}
