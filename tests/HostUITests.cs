using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace Tests
{
    /// <summary>A test add-in that builds a ribbon through the UI API as an add-in's OnStartup does.</summary>
    public class RibbonTestApplication : IExternalApplication
    {
        /// <summary>
        /// Uses one of every ribbon item kind, so the printout test below reaches each of them.
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            application.CreateRibbonTab("Test Tools");
            RibbonPanel panel = application.CreateRibbonPanel("Test Tools", "Modify");
            string assembly = typeof(RibbonTestApplication).Assembly.Location;
            panel.AddItem(new PushButtonData("Run", "Run it", assembly, "Tests.RunCommand") { ToolTip = "Runs it" });
            // AddItem returns the base item type, and the cast is needed to add members to it.
            var pulldown = (PulldownButton)panel.AddItem(new PulldownButtonData("More", "More"));
            pulldown.AddPushButton(new PushButtonData("First", "First", assembly, "Tests.FirstCommand"));
            var split = (SplitButton)panel.AddItem(new SplitButtonData("Pick", "Pick"));
            split.AddPushButton(new PushButtonData("PickA", "Pick A", assembly, "Tests.PickACommand"));
            split.AddPushButton(new PushButtonData("PickB", "Pick B", assembly, "Tests.PickBCommand"));
            panel.AddSeparator();
            var group = (RadioButtonGroup)panel.AddItem(new RadioButtonGroupData("Mode"));
            group.AddItem(new ToggleButtonData("On", "On", assembly, "Tests.OnCommand"));
            var combo = (ComboBox)panel.AddItem(new ComboBoxData("Level"));
            combo.AddItem(new ComboBoxMemberData("L1", "Level 1"));
            // A text box and a push button may share a stack. A radio group may not, as the rules
            // test shows.
            panel.AddStackedItems(new TextBoxData("Filter"), new PushButtonData("Clear", "Clear", assembly, "Tests.ClearCommand"));
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application) => Result.Succeeded;
    }

    /// <summary>
    /// Keeps the UIApplication passed on every run, so a test can count runs and check which
    /// application was handed over.
    /// </summary>
    public class CountingHandler : IExternalEventHandler
    {
        public readonly List<UIApplication> Runs = new List<UIApplication>();
        public void Execute(UIApplication app) => Runs.Add(app);
        public string GetName() => "Counting";
    }

    public class HostUITests
    {
        [Fact]
        public void StartupRibbonOfAnAddinIsPrintedWithItsCommands()
        {
            var session = new ExampleHost.Session();
            Assert.Equal(Result.Succeeded, new RibbonTestApplication().OnStartup(session.UIControlledApplication));
            var output = new StringWriter();
            ExampleHost.Program.WriteRibbon(session, output);
            string ribbon = output.ToString();
            Assert.Contains("ribbon tab Test Tools", ribbon);
            // Indentation shows nesting: panels sit under their tab, and pulldown members sit
            // under their pulldown.
            Assert.Contains("    panel Modify", ribbon);
            Assert.Contains("button Run \"Run it\" -> Tests.RunCommand", ribbon);
            Assert.Contains("pulldown button More \"More\"", ribbon);
            Assert.Contains("  button First \"First\" -> Tests.FirstCommand", ribbon);
            Assert.Contains("split button Pick \"Pick\"", ribbon);
            Assert.Contains("toggle button On \"On\" -> Tests.OnCommand", ribbon);
            Assert.Contains("combo box Level", ribbon);
            Assert.Contains("member L1 \"Level 1\"", ribbon);
            Assert.Contains("text box Filter", ribbon);
            Assert.Contains("button Clear \"Clear\" -> Tests.ClearCommand", ribbon);
            // Only the panels of the named tab are returned.
            Assert.Equal(new[] { "Modify" }, session.UIApplication.GetRibbonPanels("Test Tools").Select(p => p.Name));
        }

        [Fact]
        public void RibbonRulesRejectDuplicatesForbiddenTextAndUnstackableItems()
        {
            var session = new ExampleHost.Session();
            RibbonPanel panel = session.UIControlledApplication.CreateRibbonPanel("Tools");
            panel.AddItem(new PushButtonData("Run", "Run", "a.dll", "A.Run"));
            // Names are unique within a panel, whatever the text.
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentException>(() => panel.AddItem(new PushButtonData("Run", "Again", "a.dll", "A.Run")));
            // The '%' in the button text is refused when the data is built, before it reaches any
            // panel.
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentException>(() => new PushButtonData("Sale", "50% off", "a.dll", "A.Run"));
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentException>(() => panel.AddStackedItems(new RadioButtonGroupData("G"), new TextBoxData("T")));
            // The refused calls leave nothing behind, so only the first button remains.
            Assert.Single(panel.GetItems());
            // Panel names and tab names are unique too.
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentException>(() => session.UIControlledApplication.CreateRibbonPanel("Tools"));
            session.UIControlledApplication.CreateRibbonTab("T");
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentException>(() => session.UIControlledApplication.CreateRibbonTab("T"));
        }

        [Fact]
        public void SplitButtonFaceFollowsTheFirstItemUntilSetAndRefusesWhenUnsynchronized()
        {
            var session = new ExampleHost.Session();
            var split = (SplitButton)session.UIControlledApplication.CreateRibbonPanel("Tools").AddItem(new SplitButtonData("S", "S"));
            PushButton a = split.AddPushButton(new PushButtonData("A", "A", "a.dll", "A.A"));
            PushButton b = split.AddPushButton(new PushButtonData("B", "B", "a.dll", "A.B"));
            // Until CurrentButton is set, the face is the first button added.
            Assert.Same(a, split.CurrentButton);
            split.CurrentButton = b;
            Assert.Same(b, split.CurrentButton);
            // Once unsynchronized, the face falls back to the first button, and CurrentButton can
            // no longer be set.
            split.IsSynchronizedWithCurrentItem = false;
            Assert.Same(a, split.CurrentButton);
            Assert.Throws<Autodesk.Revit.Exceptions.InvalidOperationException>(() => split.CurrentButton = b);
        }

        [Fact]
        public void RaisedExternalEventRunsItsHandlerOnceAtIdle()
        {
            var session = new ExampleHost.Session();
            var handler = new CountingHandler();
            ExternalEvent e = ExternalEvent.Create(handler);
            Assert.Equal(ExternalEventRequest.Accepted, e.Raise());
            // A second raise before the event has run is reported Pending and does not queue
            // another run.
            Assert.Equal(ExternalEventRequest.Pending, e.Raise());
            Assert.Empty(handler.Runs);
            ExampleHost.Program.RunIdle(session);
            // Two idle passes still run the handler once, with the session's UIApplication.
            ExampleHost.Program.RunIdle(session);
            Assert.Same(session.UIApplication, handler.Runs.Single());
            // After running, the event accepts a new request. After Dispose, raising throws.
            Assert.Equal(ExternalEventRequest.Accepted, e.Raise());
            e.Dispose();
            Assert.ThrowsAny<Autodesk.Revit.Exceptions.InvalidObjectException>(() => e.Raise());
        }

        [Fact]
        public void SelectionOfTheOpenedModelIsReadAndSet()
        {
            var session = new ExampleHost.Session();
            Document doc = session.Application.OpenDocumentFile(HostStartTests.Data("small.json"));
            // A selection set on the document before it is shown becomes the UI selection.
            doc.SelectedIds.Add(new ElementId(30L));
            ExampleHost.Program.ShowInUI(session, doc);
            UIDocument uidoc = session.UIApplication.ActiveUIDocument;
            Assert.Same(doc, uidoc.Document);
            Assert.Equal(new[] { 30L }, uidoc.Selection.GetElementIds().Select(i => i.Value));
            long other = doc.Elements.Select(x => x.Id.Value).First(v => v != 30L);
            uidoc.Selection.SetElementIds(new List<ElementId> { new ElementId(other) });
            Assert.Equal(new[] { other }, doc.SelectedIds.Select(i => i.Value));
            // An id not in the document is refused, and the previous selection is kept.
            Assert.Throws<Autodesk.Revit.Exceptions.ArgumentException>(() => uidoc.Selection.SetElementIds(new List<ElementId> { new ElementId(987654L) }));
            Assert.Equal(new[] { other }, doc.SelectedIds.Select(i => i.Value));
        }
    }
}
