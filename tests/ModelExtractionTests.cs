using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.RevitExtractor.Data;
using Newtonsoft.Json.Linq;
using RVT2LMV;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 025: a 3-D view exported into a viewer package and a property database, the way the
    /// extractor worker runs it: the property database first, then the host's custom export with
    /// RevitExporter tied to that database.
    /// </summary>
    public class ModelExtractionTests
    {
        private sealed class Extraction
        {
            public Document Doc;
            public JObject Package;
            public JObject Database;
            public JArray Messages;

            public JObject Entity(Element e) => (JObject)Database["entities"].Single(x => (string)x["externalId"] == e.UniqueId);
            public JToken Property(JObject entity, string name) => entity["properties"].Where(p => (string)p["name"] == name).Select(p => p["value"]).SingleOrDefault();
            public JObject Node(string name) => (JObject)Package["nodes"].SingleOrDefault(n => (string)n["name"] == name);
        }

        private static Extraction Extract(string model, ElementFilter filter)
        {
            ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
            Document doc = session.Application.OpenDocumentFile(HostStartTests.Data(model));
            var view = (View3D)doc.GetElement(new ElementId(10));
            string dir = Path.Combine(Path.GetTempPath(), "rvt2lmv-" + Guid.NewGuid().ToString("N"));
            string dbPath = Path.Combine(dir, "properties.json");
            var result = new Extraction { Doc = doc };

            using (var db = new DbManager(doc, doc.PathName, dbPath, null, new ParamDefManager(), null, filter, true, false))
            {
                db.Export();
                PropDbHospice.Instance().AddDbManager(doc, db);
                using (var exporter = new RevitExporter(doc, view, dir, PropDbHospice.Instance().GetDbManager(doc)))
                using (var customExporter = new CustomExporter(doc, exporter))
                {
                    customExporter.Export(view);
                    result.Package = JObject.Parse(File.ReadAllText(exporter.PackagePath));
                    result.Messages = JArray.Parse(File.ReadAllText(exporter.MessagesPath));
                }
                db.Save();
            }
            result.Database = JObject.Parse(File.ReadAllText(dbPath));
            Directory.Delete(dir, true);
            return result;
        }

        [Fact]
        public void ThreeDViewWithTwoElementsIsExportedWithTheirProperties()
        {
            Extraction x = Extract("rvt2lmv/two-elements.json", null);
            Element beam = x.Doc.GetElement(new ElementId(40)), block = x.Doc.GetElement(new ElementId(41));
            Element view = x.Doc.GetElement(new ElementId(10));

            // The property database holds both elements with their parameters, the beam's type and
            // the view both show in.
            JObject beamEntity = x.Entity(beam), blockEntity = x.Entity(block);
            Assert.Equal("first beam", (string)x.Property(beamEntity, "Comments"));
            Assert.Equal(4.0, (double)x.Property(beamEntity, "Length"));
            Assert.Equal("StructuralFraming", (string)x.Property(beamEntity, "Category"));
            Assert.Equal("BL-7", (string)x.Property(blockEntity, "Mark"));
            Assert.Equal(3, (int)x.Property(blockEntity, "Count"));
            Assert.Equal(view.UniqueId, (string)x.Property(beamEntity, "viewable_in"));
            Assert.Equal(view.UniqueId, (string)x.Property(blockEntity, "viewable_in"));
            JObject typeEntity = x.Entity(x.Doc.GetElement(new ElementId(20)));
            Assert.Equal((long)typeEntity["id"], (long)x.Property(beamEntity, "instanceof_objid"));
            Assert.Equal("B-1", (string)x.Property(typeEntity, "Type Mark"));

            // The package: one node a written element, tied to its database entity, with its mesh.
            JObject beamNode = x.Node("Beam"), blockNode = x.Node("Block");
            Assert.Equal((long)beamEntity["id"], (long)beamNode["dbId"]);
            Assert.Equal((long)blockEntity["id"], (long)blockNode["dbId"]);
            JObject beamFragment = (JObject)x.Package["fragments"].Single(f => (int)f["node"] == (int)beamNode["index"]);
            Assert.Equal(36, beamFragment["indices"].Count());               // 6 faces, 2 triangles each
            Assert.Equal(10f, (float)beamFragment["transform"][9]);          // placed at x = 10
            Assert.Equal(new[] { 0f, -1f, 0f, 14f, 6f, 3f }, x.Package["bounds"].Select(v => (float)v));
            Assert.Equal("foot", (string)x.Package["unit"]);
            Assert.True((bool?)x.Package["camera"]["IsPerspective"] == false);

            // Only the room of the view's phase is added; no element gave a geometry message.
            Assert.NotNull(x.Node("Office"));
            Assert.Null(x.Node("Old Store"));
            Assert.Empty(x.Messages);
        }

        [Fact]
        public void NestedFamiliesAreLinkedAndElementsOutsideTheDatabaseAreReported()
        {
            // The filter keeps the generic model out of the property database.
            Extraction x = Extract("rvt2lmv/nested-rooms.json", new ElementCategoryFilter(BuiltInCategory.OST_GenericModel, true));
            Element truss = x.Doc.GetElement(new ElementId(40)), chord = x.Doc.GetElement(new ElementId(42));

            JObject trussEntity = x.Entity(truss), chordEntity = x.Entity(chord);
            Assert.Equal((long)trussEntity["id"], (long)x.Property(chordEntity, "parent"));
            Assert.Equal((long)chordEntity["id"], (long)x.Property(trussEntity, "Sub Family"));
            Assert.Equal((long)trussEntity["id"], (long)x.Property(chordEntity, "Host Family"));

            // The block is still drawn, but with no database id, and a warning says so.
            Assert.Equal(0, (long)x.Node("Block")["dbId"]);
            JObject message = (JObject)x.Messages.Single();
            Assert.Equal("41", (string)message["NodeId"]);
            Assert.Equal((int)GeometryNodeMessageType.Warning, (int)message["Type"]);
        }
    }
}
