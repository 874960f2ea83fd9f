using System.IO;
using System.Linq;
using AdvanceSteel.ConnectionAutomation;
using AdvanceSteel.ConnectionAutomation.Nodes;
using Autodesk.Revit.DB;
using Dynamo.Engine;
using Xunit;

namespace Tests
{
    public class SteelAutomationNodesTests
    {
        // The job: the connection-types drop-down lists the document's connection types and its
        // output is the chosen type, made by the node library when the graph runs.
        [Fact]
        public void ConnectionTypesDropDownListsTheDocumentTypesAndOutputsTheChosenOne()
        {
            var (_, doc) = SteelAutomationTests.OpenFrame();
            var node = new ConnectionTypes();
            Assert.Equal(new[] { "Clip angle | CA-Heavy", "Clip angle | CA-Light" }, node.Items.Select(i => i.Name));

            node.SelectedIndex = 1;
            object[] outputs = SteelAutomationTests.RunGraph(() => new EngineController().Execute(node));
            var type = Assert.IsAssignableFrom<ConnectionType>(outputs[0]);
            Assert.Equal(("Clip angle", "CA-Light", doc.PathName), (type.ConnectionName, type.TypeName, type.SourceFile));
        }

        // The drop-down fills again when a document opens in the user interface (here after a
        // type was loaded into the project).
        [Fact]
        public void ConnectionTypesDropDownRefreshesWhenADocumentOpensInTheUserInterface()
        {
            var (session, _) = SteelAutomationTests.OpenFrame();
            var node = new ConnectionTypes();
            string library = HostStartTests.Data(Path.Combine("steel-automation", "library.json"));
            SteelAutomationTests.RunGraph(() => ConnectionType.LoadFromFile(library, "Shear plate", "SP-2"));
            Assert.Equal(2, node.Items.Count);

            session.UIApplication.OpenAndActivateDocument(ModelPathUtils.ConvertUserVisiblePathToModelPath(library), new OpenOptions(), false);

            Assert.Equal(new[] { "Clip angle | CA-Heavy", "Clip angle | CA-Light", "Shear plate | SP-2" }, node.Items.Select(i => i.Name));
        }

        // The job: a structure-data selection saved in a graph gives the structure data of the
        // picked members when the graph runs.
        [Fact]
        public void SavedStructureDataSelectionOutputsTheStructureDataOfItsMembers()
        {
            SteelAutomationTests.OpenFrame();
            var node = new SelectStructureData(new[] { "30", "32" }, null, null);
            node.OutPorts.Add(new Dynamo.Graph.Nodes.PortModel(Dynamo.Graph.Nodes.PortType.Output, node, "structureData"));

            object[] outputs = SteelAutomationTests.RunGraph(() => new EngineController().Execute(node));
            var data = Assert.IsAssignableFrom<System.Collections.Generic.IEnumerable<StructureData>>(outputs[0]).ToList();
            Assert.Equal(new[] { "30", "32" }, data.Select(d => d.RevitHandle));

            // Nothing picked: the node outputs null.
            var empty = new SelectStructureData();
            Assert.Null(new EngineController().Execute(empty)[0]);
        }
    }
}
