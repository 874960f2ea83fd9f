using System.IO;
using System.Linq;
using AdvanceSteel.ConnectionAutomation;
using AdvanceSteel.ConnectionAutomation.Nodes;
using Autodesk.Revit.DB;
using Document = Autodesk.Revit.DB.Document;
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

        // The drop-down fills again when a document opens in the user interface: with the opened
        // document's types (here the library a type was loaded from).
        [Fact]
        public void ConnectionTypesDropDownRefreshesWhenADocumentOpensInTheUserInterface()
        {
            var (session, _) = SteelAutomationTests.OpenFrame();
            var node = new ConnectionTypes();
            string library = HostStartTests.Data(Path.Combine("steel-automation", "library.json"));
            SteelAutomationTests.RunGraph(() => ConnectionType.LoadFromFile(library, "Shear plate", "SP-2"));
            Assert.Equal(2, node.Items.Count);

            session.UIApplication.OpenAndActivateDocument(ModelPathUtils.ConvertUserVisiblePathToModelPath(library), new OpenOptions(), false);

            Assert.Equal(new[] { "Shear plate | SP-1", "Shear plate | SP-2" }, node.Items.Select(i => i.Name));
            node.Dispose();

            // With no drop-down left, another document opening fails no handler.
            session.UIApplication.OpenAndActivateDocument(ModelPathUtils.ConvertUserVisiblePathToModelPath(HostStartTests.Data(Path.Combine("steel", "rules-office.json"))), new OpenOptions(), false);
            Assert.DoesNotContain(session.Application.JournalLines, l => l.Contains("RevitEventHandlerProxy"));
        }

        // A drop-down whose fetch of the types failed (no document open yet) lists the types once
        // a document opens in the user interface.
        [Fact]
        public void ConnectionTypesDropDownListsTheTypesAfterAFailedFetch()
        {
            var session = ExampleHost.Program.Start(TextWriter.Null);
            var node = new ConnectionTypes();
            Assert.Equal(new[] { AdvanceSteel.ConnectionAutomation.Nodes.Properties.Resources.ErrorGettingConnectionTypes_Msg }, node.Items.Select(i => i.Name));

            session.UIApplication.OpenAndActivateDocument(ModelPathUtils.ConvertUserVisiblePathToModelPath(HostStartTests.Data(Path.Combine("steel-automation", "frame.json"))), new OpenOptions(), false);

            Assert.Equal(new[] { "Clip angle | CA-Heavy", "Clip angle | CA-Light" }, node.Items.Select(i => i.Name));
            node.SelectedIndex = 1;
            object[] outputs = SteelAutomationTests.RunGraph(() => new EngineController().Execute(node));
            Assert.Equal("CA-Light", Assert.IsAssignableFrom<ConnectionType>(outputs[0]).TypeName);
            node.Dispose();
        }

        // The drop-downs list the families of the model opened in the user interface, also when
        // the model active before it was closed first.
        [Fact]
        public void DropDownsListTheSecondModelsFamiliesAfterTheFirstWasClosed()
        {
            var session = ExampleHost.Program.Start(TextWriter.Null);
            ModelPath Model(string name) => ModelPathUtils.ConvertUserVisiblePathToModelPath(HostStartTests.Data(Path.Combine("steel", name)));
            Document office = session.UIApplication.OpenAndActivateDocument(Model("rules-office.json"), new OpenOptions(), false).Document;
            var types = new StructuralDataTypes();
            var families = new StructuralDataFamilies();
            var connections = new ConnectionTypes();
            Assert.Equal(new[] { "Any | Any", "W Shapes-Column | W360x134", "W Shapes-Metric | W310x39", "W Shapes-Metric | W460x60" }, types.Items.Select(i => i.Name));

            office.Close(false);
            session.UIApplication.OpenAndActivateDocument(Model("rules-canopy.json"), new OpenOptions(), false);

            Assert.Equal(new[] { "Any | Any", "C Channels | C200x17", "C Channels | C250x30", "HSS Round | HSS168x6.4" }, types.Items.Select(i => i.Name));
            Assert.Equal(new[] { "Any", "C Channels", "HSS Round" }, families.Items.Select(i => i.Name));
            Assert.Equal(new[] { "Base plate | BP-4", "Shear plate | SP-2x16" }, connections.Items.Select(i => i.Name));
            types.Dispose(); families.Dispose(); connections.Dispose();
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
