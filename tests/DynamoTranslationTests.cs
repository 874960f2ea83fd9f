// 027: the translation nodes run on the visual-programming stand-in's engine: import a CAD
// exchange file, filter its objects by the conditions the filter's view sends, convert them to
// meshes and export those.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Dynamo.Engine;
using Dynamo.Models;
using Dynamo.Proxy;
using Dynamo.Translation;
using Dynamo.Translation.Base;
using Dynamo.Translation.Models;
using Xunit;

namespace Tests
{
    public class DynamoTranslationTests
    {
        /// <summary>
        /// The exchange file shared by the import, filter and export tests.
        /// </summary>
        private static readonly string ModelPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "dyn", "exchange.json");

        /// <summary>
        /// The filter is registered in a workspace so that commands addressed to its GUID reach it.
        /// </summary>
        private static (DynamoModel, ObjectFilter) FilterInWorkspace()
        {
            var model = new DynamoModel();
            var filter = new ObjectFilter();
            model.CurrentWorkspace.AddAndRegisterNode(filter);
            return (model, filter);
        }

        // What the filter's view sends when conditions are added (ObjectFilterNodeViewCustomization).
        private static void Send(DynamoModel model, ObjectFilter filter, string name, string conditions) =>
            model.ExecuteCommand(new DynamoModel.UpdateModelValueCommand(Guid.Empty, filter.GUID, name, conditions));

        [Fact]
        public void FilterKeepsTheImportedObjectsThatMeetItsConditions()
        {
            var (model, filter) = FilterInWorkspace();
            var offered = new List<ImportedObject>();
            filter.FilterSourceUpdated += (sender, e) => offered.AddRange(e.Objects);
            // Conditions come as flat name;operator;value triples, two conditions here. The second
            // one narrows the five objects kept by the first to "Wall B".
            Send(model, filter, "AddConditions", "Material;NotEqual;Wood;MarkElevation;GreaterThan;1");

            var engine = new EngineController();
            // Execute returns the node's outputs; the first is the imported file.
            object cad = engine.Execute(new ObjectImporter(), ModelPath)[0];
            var kept = (IEnumerable<ImportedObject>)engine.Execute(filter, cad)[0];

            Assert.Equal(new[] { "Wall B" }, kept.Select(o => o.Name));
            // The view is offered every object of the file (no definitions) to build conditions from.
            Assert.Equal(new[] { "L1", "L2", "R1", "P1", "P2", "I1" }, offered.Select(o => o.Id));

            // Removal names the same triple that was added, which leaves only the Material
            // condition.
            Send(model, filter, "RemoveConditions", "MarkElevation;GreaterThan;1");
            kept = (IEnumerable<ImportedObject>)engine.Execute(filter, cad)[0];
            Assert.Equal(new[] { "Walls", "Doors", "Grey", "Wall A", "Wall B" }, kept.Select(o => o.Name));
        }

        [Fact]
        public void ConditionsSentTwiceAreKeptOnceAndBadDataIsRefused()
        {
            var (model, filter) = FilterInWorkspace();
            // A condition repeated within one message is stored once, and adding it again reports
            // false.
            Send(model, filter, "AddConditions", "Material;Equal;Concrete;Material;Equal;Concrete");
            Assert.Single(filter.Conditions);
            Assert.False(filter.AddConditions(new[] { new Condition(PropertyName.Material, ComparisonOperator.Equal, "Concrete") }));
            // A field count that is not a multiple of three is refused.
            Assert.Throws<ArgumentException>(() => Send(model, filter, "AddConditions", "Material;Equal"));
            Assert.False(filter.RemoveConditions(new[] { new Condition(PropertyName.Material, ComparisonOperator.Equal, "Brick") }));
            // Names, operators and values are parallel lists; lengths of 1, 0 and 1 are refused.
            Assert.Throws<ArgumentException>(() => ObjectSelectorCore.FilterByConditions(new List<ImportedObject>(), new[] { 1 }, new int[0], new[] { "x" }));
        }

        [Fact]
        public void SavedConditionsAreReadBack()
        {
            var (model, filter) = FilterInWorkspace();
            Send(model, filter, "AddConditions", "Name;Contains;wall;MarkElevation;LessThan;2");
            var document = new XmlDocument();
            XmlElement saved = filter.Serialize(document, Dynamo.Graph.SaveContext.File);

            var (_, opened) = FilterInWorkspace();
            opened.Deserialize(saved, Dynamo.Graph.SaveContext.File);

            Assert.Equal(filter.Conditions, opened.Conditions);
            // Names and operators are passed as the integer values of their enums.
            var kept = ObjectSelectorCore.FilterByConditions(CAD.Import(ModelPath), opened.Conditions.Select(c => (int)c.Name).ToList(),
                opened.Conditions.Select(c => (int)c.Operator).ToList(), opened.Conditions.Select(c => c.Value).ToList());
            Assert.Equal(new[] { "Wall A" }, kept.Select(o => o.Name));
        }

        [Fact]
        public void RestoringAStateWithoutConditionsClearsThem()
        {
            var (model, filter) = FilterInWorkspace();
            // A state saved before any condition existed. Restoring it must empty the conditions
            // added later, not merge with them.
            XmlElement empty = filter.Serialize(new XmlDocument(), Dynamo.Graph.SaveContext.Undo);
            Send(model, filter, "AddConditions", "Material;Equal;Concrete");
            filter.Deserialize(empty, Dynamo.Graph.SaveContext.Undo);
            Assert.Empty(filter.Conditions);
        }

        [Fact]
        public void TheSameImportReachesTheFilterViewOnce()
        {
            var (_, filter) = FilterInWorkspace();
            int updates = 0;
            filter.FilterSourceUpdated += (sender, e) => updates++;
            var engine = new EngineController();
            object cad = engine.Execute(new ObjectImporter(), ModelPath)[0];
            // Running twice with the same imported object notifies the view once. A fresh import
            // of the same file notifies it again.
            engine.Execute(filter, cad);
            engine.Execute(filter, cad);
            Assert.Equal(1, updates);
            engine.Execute(filter, engine.Execute(new ObjectImporter(), ModelPath)[0]);
            Assert.Equal(2, updates);
            // A removed node is no longer called by the data bridge.
            filter.Dispose();
            // Data bridged under the GUID of a disposed filter must not raise its event.
            VMDataBridge.DataBridge.BridgeData(filter.GUID.ToString(), CAD.Import(ModelPath));
            Assert.Equal(2, updates);
        }

        [Fact]
        public void ConvertedObjectsAreExportedToAnExchangeFile()
        {
            var engine = new EngineController();
            object cad = engine.Execute(new ObjectImporter(), ModelPath)[0];
            object geometry = engine.Execute(new ObjectConverter(), cad)[0];
            // The unique directory does not exist beforehand, so the export has to create it. It
            // is deleted with its contents afterwards.
            string path = Path.Combine(Path.GetTempPath(), "dyn-export-" + Guid.NewGuid().ToString("N"), "out.json");
            try
            {
                // The exporter returns the path it wrote.
                Assert.Equal(path, engine.Execute(new ObjectExporter(), path, geometry)[0]);

                var parts = CAD.Import(path).GetObjects(false).Cast<Part>().ToList();
                Assert.Equal(new[] { "Wall A", "Wall B", "Door 1" }, parts.Select(p => p.Name));
                // The door instance is placed by its translation.
                Assert.Equal(new[] { 11.0, 0, 2 }, parts[2].Vertices[2]);
                Assert.Equal(2, parts[0].Triangles.Count);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }

        [Fact]
        public void AMissingFileOrPathFailsTheRun()
        {
            var engine = new EngineController();
            Assert.Throws<FileNotFoundException>(() => engine.Execute(new ObjectImporter(), Path.Combine(Path.GetTempPath(), "no-such-exchange.json")));
            // An empty export path fails the run before anything is written.
            Assert.Throws<ArgumentException>(() => engine.Execute(new ObjectExporter(), "", new List<MeshGeometry>()));
        }
    }
}
