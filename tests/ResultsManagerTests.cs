using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.UI;
using Xunit;

namespace Tests
{
    /// <summary>The Results Manager (059): its dialog over the packages of the active document.</summary>
    public class ResultsManagerTests
    {
        private static DataGridView Grid(Form form) => (DataGridView)form.Controls.Find("mainDataGridView", true).Single();
        private static Button Button(Form form, string name) => (Button)form.Controls.Find(name, true).Single();
        /// <summary>
        /// Single fails when no manager or more than one is open, so each test closes the manager
        /// it opened.
        /// </summary>
        private static Form Manager() => Application.OpenForms.OfType<ResultsManager.MainForm>().Single();

        /// <summary>Presses the manager's button on the frame model through the example host; returns the session and the model.</summary>
        private static (ExampleHost.Session, Document) RunManager()
        {
            ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
            // No elements are preselected and the command's output is not checked.
            Assert.Equal(Result.Succeeded, ExampleHost.Program.Run(session, HostStartTests.Data("results/frame.json"), "ResultsManager.Command", new long[0], new StringWriter()));
            Application.DoEvents();
            // The frame model is the last document opened.
            return (session, session.Application.Documents.Last());
        }

        /// <summary>Presses the manager's button again on the model already open in the user interface.</summary>
        private static Form PressAgain(ExampleHost.Session session, Document doc)
        {
            // Builds the data a button press hands to the command, on the view already shown.
            var data = new ExternalCommandData { Application = session.UIApplication, View = doc.ActiveView, JournalData = new Dictionary<string, string>() };
            string message = string.Empty;
            Assert.Equal(Result.Succeeded, new ResultsManager.Command().Execute(data, ref message, new ElementSet()));
            Application.DoEvents();
            return Manager();
        }

        [Fact]
        public void ManagerListsThePackagesOfTheActiveDocument()
        {
            var (session, doc) = RunManager();
            Form manager = Manager();
            try
            {
                Assert.EndsWith(" - frame", manager.Text);
                // The frame model starts without packages.
                Assert.Equal(0, Grid(manager).Rows.Count);
                // A package stored while the manager is open shows up at once.
                Guid guid = ResultsTests.StorePackage(doc);
                // The grid follows the document without reopening the manager.
                Assert.Equal(guid, Assert.Single(Grid(manager).Rows.Cast<DataGridViewRow>()).Cells["ColGuid"].Value);
                manager.Close();

                // Reopened, the manager must read the stored package back from the document.
                manager = PressAgain(session, doc);
                DataGridViewRow row = Assert.Single(Grid(manager).Rows.Cast<DataGridViewRow>());
                Assert.Equal(guid, row.Cells["ColGuid"].Value);
                Assert.Equal("Frame", row.Cells["ColModel"].Value);
                Assert.Equal("Linear static", row.Cells["ColAnalysis"].Value);
                Assert.Equal("Up to date", row.Cells["ColStatus"].Value);
                Assert.StartsWith("In project (", (string)row.Cells["ColLocation"].Value);

                // Explore hands the chosen package on to whoever explores results.
                var chosen = new List<Guid>();
                EventHandler<ResultsManager.SelectedResultsEventArgs> onSelected = (s, e) => chosen.Add(e.SelectedResultsGuid);
                // SelectedResults is static, so the handler is removed in finally or it would
                // outlive the test.
                ResultsManager.Command.SelectedResults += onSelected;
                try { Button(manager, "exploreButton").PerformClick(); }
                finally { ResultsManager.Command.SelectedResults -= onSelected; }
                Assert.Equal(new[] { guid }, chosen);
            }
            finally { manager.Close(); }
        }

        [Fact]
        public void AModelChangeRefreshesTheStatusOfTheChangedPackage()
        {
            var (session, doc) = RunManager();
            Form manager = Manager();
            Action editBeam = () =>
            {
                using (var t = new Transaction(doc, "Edit beam"))
                {
                    t.Start();
                    doc.GetElement(ResultsTests.Beam).LookupParameter("Comments").Set("moved");
                    t.Commit();
                }
                // Runs the external events raised by the edit before the grid is read.
                Native.NativeExternalEvents.RunRaised(session.UIApplication);
            };
            try
            {
                ResultsTests.StorePackage(doc);
                editBeam();
                // Only the second package is up to date, so the next change is told of it alone.
                ResultsTests.StorePackage(doc);
                editBeam();
                // After two edits both packages are out of date.
                Assert.All(Grid(manager).Rows.Cast<DataGridViewRow>(), r => Assert.Equal("Out of date", r.Cells["ColStatus"].Value));
            }
            finally { manager.Close(); }
        }

        [Fact]
        public void RemovingAPackageAsksTheUserAndDeletesItWhenTheHostIsIdle()
        {
            var (session, doc) = RunManager();
            Manager().Close();
            Guid guid = ResultsTests.StorePackage(doc);
            Form manager = PressAgain(session, doc);
            // TaskDialog.Answer is static; the previous answer is saved and put back in finally.
            Func<TaskDialog, TaskDialogResult> user = TaskDialog.Answer;
            try
            {
                ((ResultsManager.MainForm)manager).SelectItem(guid);

                // Declining leaves the package and its row in place, even after raised events run.
                TaskDialog.Answer = d => TaskDialogResult.No;
                Button(manager, "removeSelectedButton").PerformClick();
                Assert.Equal("Remove the selected results package?", TaskDialog.Shown.Last().MainInstruction);
                Native.NativeExternalEvents.RunRaised(session.UIApplication);
                Assert.NotNull(ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid));
                Assert.Equal(1, Grid(manager).Rows.Count);

                TaskDialog.Answer = d => TaskDialogResult.Yes;
                Button(manager, "removeSelectedButton").PerformClick();
                // The package goes in the host's API context, in the executor's transaction.
                Assert.NotNull(ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid));
                Native.NativeExternalEvents.RunRaised(session.UIApplication);
                Assert.Null(ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid));
                Assert.Equal(0, Grid(manager).Rows.Count);
            }
            finally
            {
                TaskDialog.Answer = user;
                manager.Close();
            }
        }
    }
}
