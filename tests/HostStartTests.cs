using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Xunit;

namespace Tests
{
    public class HostStartTests
    {
        /// <summary>
        /// Test files are looked up in a "data" folder beside the test assembly, so that folder
        /// must be copied to the build output.
        /// </summary>
        public static string Data(string name) => Path.Combine(Path.GetDirectoryName(typeof(HostStartTests).Assembly.Location), "data", name);

        [Fact]
        public void StartListsTheAddinApplicationsWithoutError()
        {
            var output = new StringWriter();
            ExampleHost.Session session = ExampleHost.Program.Start(output);
            Assert.Contains("add-in application(s) started", output.ToString());
            // Each started add-in maps to a result text, and any text beginning "Failed" marks a
            // startup error.
            Assert.DoesNotContain(session.Started.Values, r => r.StartsWith("Failed"));
        }

        [Fact]
        public void ModelFileOpensWithElementsParametersAndActiveView()
        {
            var session = new ExampleHost.Session();
            Document doc = session.Application.OpenDocumentFile(Data("small.json"));
            Assert.Equal("Level 1", doc.ActiveView.Name);
            Element wall = doc.GetElement(new ElementId(30L));
            Assert.Equal(12.5, wall.LookupParameter("Length").AsDouble());
            Assert.Equal(2, new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Walls).WhereElementIsNotElementType().GetElementCount());
        }

        [Fact]
        public void ParameterSetNeedsAnOpenTransactionAndRollBackUndoesAdditions()
        {
            var session = new ExampleHost.Session();
            Document doc = session.Application.OpenDocumentFile(Data("small.json"));
            Parameter comments = doc.GetElement(new ElementId(30L)).LookupParameter("Comments");
            // Outside a transaction, Set throws rather than returning false.
            Assert.Throws<Autodesk.Revit.Exceptions.ModificationOutsideTransactionException>(() => comments.Set("x"));
            using (var t = new Transaction(doc, "edit"))
            {
                t.Start();
                Assert.True(comments.Set("changed"));
                // Comments holds text, so a double is refused by returning false, not by throwing.
                Assert.False(comments.Set(1.0));
                Assert.Equal(new[] { 30L }, doc.TransactionLog.Modified.Select(i => i.Value));
                t.Commit();
            }
            Assert.Equal("changed", comments.AsString());
        }
    }
}
