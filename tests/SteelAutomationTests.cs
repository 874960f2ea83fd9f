using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AdvanceSteel.ConnectionAutomation.Nodes;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.SteelConnectionsDB;
using Dynamo.Applications;
using Xunit;

namespace Tests
{
    public class SteelAutomationTests
    {
        private static string Frame => HostStartTests.Data(Path.Combine("steel-automation", "frame.json"));
        private static string Library => HostStartTests.Data(Path.Combine("steel-automation", "library.json"));

        /// <summary>
        /// Starts the host (the visual-programming application registers the node services), opens
        /// the frame in the user interface and gives it a steel model holding its columns and beams.
        /// </summary>
        internal static (ExampleHost.Session session, Document doc) OpenFrame()
        {
            var session = ExampleHost.Program.Start(TextWriter.Null);
            Document doc = session.Application.OpenDocumentFile(Frame);
            ExampleHost.Program.ShowInUI(session, doc);
            Assert.True(FabricationDataHelper.AddFabricationData(doc, null, false));
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            using (var t = new FabricationTransaction(doc, false, "Steel members"))
            {
                AddMember(att, 30, new Point3d(0, 0, 0), new Point3d(0, 0, 4000), 308);
                AddMember(att, 31, new Point3d(6000, 0, 0), new Point3d(6000, 0, 4000), 308);
                AddMember(att, 32, new Point3d(0, 0, 4000), new Point3d(6000, 0, 4000), 407);
                AddMember(att, 33, new Point3d(0, 0, 4000), new Point3d(0, 5000, 4000), 407);
                t.Commit();
            }
            return (session, doc);
        }

        private static void AddMember(SteelAttDocument att, long rvtId, Point3d start, Point3d end, double height)
        {
            var beam = new StraightBeam(start, end, new ProfileTypeI { RunName = "W", H = height });
            beam.AddToDb();
            att.RevitLink.Link(new ElementId(rvtId), beam.GetUniqueId());
        }

        /// <summary>Runs node work as one graph run (its transactions and opened files end with the run).</summary>
        internal static T RunGraph<T>(Func<T> graph)
        {
            T result = default(T);
            DynamoRevit.RevitDynamoModel.Run(() => result = graph());
            return result;
        }

        private static List<StructureData> StructureOf(Document doc, params long[] ids)
        {
            doc.SelectedIds.Clear();
            doc.SelectedIds.AddRange(ids.Select(i => new ElementId(i)));
            return RunGraph(() => Model.GetStructureData().ToList());
        }

        private static ConnectionNode TopOfC1(Document doc) =>
            ConnectionNode.FromStructure(StructureOf(doc, 30, 31, 32, 33).Cast<ModelObject>().ToList()).Single(n => n.Zones.Count() == 3);

        private static int IndexOf(ConnectionNode node, string rvtId) =>
            node.Zones.Select((z, i) => (z, i)).Single(x => ((StructureData)x.z.Parent).RevitHandle == rvtId).i;

        // The job: the structure data of the selected columns and beams, read through the
        // registered host services: geometry from the steel model, section from the host type.
        [Fact]
        public void StructureDataOfTheSelectedMembersIsReadThroughTheResolver()
        {
            var (_, doc) = OpenFrame();
            List<StructureData> data = StructureOf(doc, 30, 32);

            Assert.Equal(new[] { "30", "32" }, data.Select(d => d.RevitHandle).OrderBy(h => h));
            StructureData b1 = data.Single(d => d.RevitHandle == "32");
            Assert.Equal("W410x60", b1.SectionType);
            Assert.Equal("W-Wide Flange", b1.SectionProfile);
            Assert.Equal("IWideFlange", b1.SectionShape);
            Assert.Equal((0.0, 0.0, 4000.0), (b1.Start.X, b1.Start.Y, b1.Start.Z));
            Assert.Equal((6000.0, 0.0, 4000.0), (b1.End.X, b1.End.Y, b1.End.Z));
            Assert.Equal((1.0, 0.0, 0.0), (b1.XAxis.X, b1.XAxis.Y, b1.XAxis.Z));
            Assert.Equal(3000.0, b1.GetCoordinateSystem().Origin.X);
            Assert.Equal("W310x97", data.Single(d => d.RevitHandle == "30").SectionType);
            // The run's transactions are closed when the run ends.
            Assert.False(doc.IsModifiable);
        }

        [Fact]
        public void AnEmptySelectionHasNoStructureData()
        {
            var (_, doc) = OpenFrame();
            var e = Assert.Throws<Exception>(() => StructureOf(doc));
            Assert.Equal("No input objects.", e.Message);
        }

        // The job: connection candidates from the member-end zones, filtered by section type and
        // shape.
        [Fact]
        public void CandidatesComeFromMemberEndZonesAndAreFilteredByTypeAndSection()
        {
            var (_, doc) = OpenFrame();
            var nodes = ConnectionNode.FromStructure(StructureOf(doc, 30, 31, 32, 33).Cast<ModelObject>().ToList()).ToList();

            // The top of C1 joins B1 and B2; the top of C2 joins B1's other end.
            Assert.Equal(2, nodes.Count);
            ConnectionNode top = nodes.Single(n => n.Zones.Count() == 3);
            Assert.Equal(new[] { "30", "32", "33" }, top.Zones.Select(z => ((StructureData)z.Parent).RevitHandle).OrderBy(h => h));
            // C1's end meets the starts of B1 and B2.
            Assert.Equal(new[] { "End", "Start", "Start" }, top.Zones.OrderBy(z => ((StructureData)z.Parent).RevitHandle).Select(z => z.ZoneType));
            ConnectionNode other = nodes.Single(n => n.Zones.Count() == 2);
            Assert.Equal(new[] { "31", "32" }, other.Zones.Select(z => ((StructureData)z.Parent).RevitHandle).OrderBy(h => h));

            ConnectionNode[] pairs = ConnectionNode.SubNodesOfSize(top, 2);
            Assert.Equal(6, pairs.Length);
            var columnToBeam = pairs
                .Select(n => Filter.BySectionType(n, 0, "w310x97")["accepted"])
                .Where(n => n != null)
                .Select(n => Filter.BySectionShape(n, 1, "IWideFlange")["accepted"])
                .Where(n => n != null)
                .Select(n => Filter.BySectionType(n, 1, "W410x60")["accepted"])
                .Where(n => n != null).ToList();
            Assert.Equal(new[] { "30|32", "30|33" },
                columnToBeam.Select(n => string.Join("|", n.Zones.Select(z => ((StructureData)z.Parent).RevitHandle))).OrderBy(k => k));

            var rejected = Filter.BySectionShape(pairs[0], 0, "RectangleHSS");
            Assert.Null(rejected["accepted"]);
            Assert.Same(pairs[0], rejected["rejected"]);
            Assert.Equal(3, ConnectionNode.RemoveDuplicates(pairs).Count());
        }

        // The job: connection types of the document by name, and a type loaded from a library file.
        [Fact]
        public void ConnectionTypesAreListedByNameAndLoadedFromALibraryFile()
        {
            var (_, doc) = OpenFrame();
            ConnectionType[] clip = RunGraph(() => ConnectionType.ByName("clip angle", null));
            Assert.Equal(new[] { "CA-Heavy", "CA-Light" }, clip.Select(t => t.TypeName));
            Assert.All(clip, t => Assert.Equal(doc.PathName, t.SourceFile));

            var listed = RunGraph(() => ConnectionType.ListFromFile(Library));
            Assert.Equal(new[] { "SP-1", "SP-2" }, Assert.Single(listed, kv => kv.Key == "Shear plate").Value);
            Assert.Null(RunGraph(() => ConnectionType.ByNameAndType("Shear plate", "SP-1", null)));

            ConnectionType loaded = RunGraph(() => ConnectionType.LoadFromFile(Library, "Shear plate", "SP-1"));
            Assert.Equal(("Shear plate", "SP-1", doc.PathName), (loaded.ConnectionName, loaded.TypeName, loaded.SourceFile));
            var copied = new FilteredElementCollector(doc).OfClass(typeof(StructuralConnectionHandlerType)).Cast<StructuralConnectionHandlerType>().Single(t => t.Name == "SP-1");
            Assert.Equal("Shear plate", copied.FamilyName);
            Assert.False(doc.IsModifiable);
            // The library file opened for the run is closed with it.
            Assert.DoesNotContain(doc.Application.Documents.Cast<Document>(), d => d.PathName == Path.GetFullPath(Library));

            var again = Assert.Throws<Exception>(() => RunGraph(() => ConnectionType.LoadFromFile(Library, "Shear plate", "SP-1")));
            Assert.Equal("Connection already exists", again.Message);
            Assert.Throws<Exception>(() => RunGraph(() => ConnectionType.LoadFromFile(Library, "Shear plate", "SP-9")));
            Assert.Throws<Exception>(() => ConnectionType.ByName("Clip angle", Library + ".missing"));
        }

        // The job: a connection of a type created on two members of a candidate: the steel joint
        // and the host connection element; a second request finds the existing connection.
        [Fact]
        public void ByTypeCreatesTheConnectionInTheDocumentAndThenReportsItExisting()
        {
            var (_, doc) = OpenFrame();
            ConnectionNode top = TopOfC1(doc);
            int[] indexes = { IndexOf(top, "30"), IndexOf(top, "32") };
            ConnectionType light = RunGraph(() => ConnectionType.ByNameAndType("Clip angle", "CA-Light", null));

            var result = RunGraph(() => Connection.ByType(top, indexes, light));
            var created = Assert.IsType<Connection>(result["connection"]);
            Assert.Null(result["existing"]);
            Assert.Same(light.SourceFile, created.ConnectionType.SourceFile);

            var handler = Assert.IsType<StructuralConnectionHandler>(doc.GetElement(new ElementId(long.Parse(created.RevitHandle))));
            Assert.Equal(new ElementId(50), handler.GetTypeId());
            Assert.Contains(handler.Id, doc.RunLog.Added);
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            var joint = att.Db.CADDatabase.Internal.Objects.OfType<AutoConstructionObject>().Single(j => j.Handle == created.Handle);
            Assert.Equal(new[] { "30", "32" }, joint.InputHandles.Select(h => att.RevitLink.GetRevitId(att.Db.getUidDictionary().GetUid(h)).ToString()));
            Assert.False(doc.IsModifiable);

            var second = RunGraph(() => Connection.ByType(top, indexes, light));
            Assert.Null(second["connection"]);
            Assert.Same(top, second["existing"]);

            Connection existing = Assert.Single(RunGraph(() => ConnectionNode.ExistingConnections(top, indexes)));
            Assert.Equal(created.Handle, existing.Handle);
            Assert.Equal(("Clip angle", "CA-Light"), (existing.ConnectionType.ConnectionName, existing.ConnectionType.TypeName));
        }

        // The job: range validation answers inside (section and end force in range) and outside,
        // with the conditions not met per member; the validations of a run are counted for usage data.
        [Fact]
        public void RangeValidationAnswersInsideAndOutside()
        {
            var (session, doc) = OpenFrame();
            ConnectionNode top = TopOfC1(doc);
            int[] indexes = { IndexOf(top, "30"), IndexOf(top, "32") };
            ConnectionType[] types = RunGraph(() => new[] { "CA-Light", "CA-Heavy" }.Select(n => ConnectionType.ByNameAndType("Clip angle", n, null)).ToArray());

            var answer = RunGraph(() => ConnectionType.Validate(top, indexes, types, MemberEndForces.Identifier));
            Assert.Equal(new object[] { true, false }, answer["isValid"]);
            var info = answer["additionalInfo"].Cast<Dictionary<string, Dictionary<string, List<string>>>>().ToList();
            Assert.Empty(info[0]["R1"].SelectMany(e => e.Value).Where(s => !s.StartsWith("OK:")));
            Assert.Equal(new[] { "OutOfRange:ProfileHeight" }, info[1]["R1"]["Elem0"]);
            Assert.Equal(new[] { "OutOfRange:ProfileHeight" }, info[1]["R1"]["Elem1"]);

            var data = session.Application.AdpData.Select(c => c.Facet<Autodesk.ADPDesktopSDK.Facets.Component>()).Last(c => c.ComponentName == "RangeValidation");
            Assert.Equal("2", data.Attributes["NumRangeValidationCallCount"]);

            // The same answer routes the candidate: accepted with the types that fit it.
            var match = RunGraph(() => ConnectionNode.MatchTypeByRanges(top, indexes, types, MemberEndForces.Identifier));
            var accepted = (List<object>)match["accepted"];
            Assert.Same(top, accepted[0]);
            Assert.Equal(new[] { "CA-Light" }, ((List<ConnectionType>)accepted[1]).Select(t => t.TypeName));
        }
    }
}
