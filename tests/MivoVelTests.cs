using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MivoVel;
using Xunit;

namespace Tests
{
    /// <summary>The host bridge of 030: the command base, the task dialog and the part/assembly lookups.</summary>
    public class MivoVelTests
    {
        /// <summary>A command on the bridge's base, as the precast commands are written.</summary>
        private class RecordingCommand : InternalCommand
        {
            public CommandData Data;
            public CmdResult Answer = CmdResult.Succeeded;

            public override CmdResult Execute(CommandData commandData, ref string message, ElementSet elements)
            {
                Data = commandData;
                message = "ran on " + commandData.ActiveDocument.Title;
                return Answer;
            }
        }

        [Fact]
        public void HostRunsTheCommandBodyThroughTheBaseAndGetsItsResult()
        {
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data("small.json"));
            document.SelectedIds.Add(new ElementId(31L));
            ExampleHost.Program.ShowInUI(session, document);
            var data = new ExternalCommandData { Application = session.UIApplication, View = document.ActiveView, JournalData = new Dictionary<string, string>() };

            var command = new RecordingCommand();
            string message = string.Empty;
            // The host calls through IExternalCommand. The base turns ExternalCommandData into
            // CommandData, and CmdResult back into Result.
            Result result = ((IExternalCommand)command).Execute(data, ref message, new ElementSet());
            Assert.Equal(Result.Succeeded, result);
            // The title is the model file name without its extension.
            Assert.Equal("ran on small", message);
            Assert.Same(document, command.Data.ActiveDocument);
            Assert.Same(data, command.Data.ExternalCommandData);
            // Input elements come from the UI selection, not from the empty ElementSet passed in.
            Assert.Equal(new[] { new ElementId(31L) }, command.Data.InputElements);

            command.Answer = CmdResult.Cancelled;
            // Each CmdResult maps to the Result of the same name.
            Assert.Equal(Result.Cancelled, ((IExternalCommand)command).Execute(data, ref message, new ElementSet()));
            command.Answer = CmdResult.Failed;
            Assert.Equal(Result.Failed, ((IExternalCommand)command).Execute(data, ref message, new ElementSet()));
        }

        /// <summary>Shows the dialog and, once it is up, lets the given action press something in it.</summary>
        private static ModalDialogResult ShowAndAnswer(Func<ModalDialogResult> show, Action<Form> answer)
        {
            // show() blocks in the dialog's modal loop. A Windows Forms timer ticks on that same
            // thread, so the answer runs while the dialog is up.
            var timer = new Timer { Interval = 50 };
            Form seen = null;
            timer.Tick += (s, e) =>
            {
                // The newest open form is taken as the dialog, but only once it is visible.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault();
                if (form == null || !form.Visible)
                    return;
                // Stopping first keeps a later tick from answering twice while the action runs.
                timer.Stop();
                seen = form;
                answer(form);
            };
            timer.Start();
            ModalDialogResult result = show();
            timer.Dispose();
            // Proves the action ran against a shown dialog.
            Assert.NotNull(seen);
            return result;
        }

        /// <summary>
        /// Searches nested controls and requires exactly one match.
        /// </summary>
        private static Control Find(Form form, string name) => form.Controls.Find(name, true).Single();

        [Fact]
        public void TaskDialogReturnsTheCommandLinkOrButtonPressedAndCancelOnEscape()
        {
            // With TitleAutoPrefix off, the title is exactly "Sheets".
            var dialog = new ModalDialog("Sheets") { MainInstruction = "Existing sheets", TitleAutoPrefix = false, CommonButtons = ModalDialogButtons.Cancel };
            dialog.AddCommandLink(ModalDialogCommandLinkId.CommandLink1, "Delete and create");
            dialog.AddCommandLink(ModalDialogCommandLinkId.CommandLink2, "Just create");
            string title = null, instruction = null;
            ModalDialogResult result = ShowAndAnswer(dialog.Show, form =>
            {
                title = form.Text;
                instruction = Find(form, "mainInstruction").Text;
                ((Button)Find(form, "CommandLink2")).PerformClick();
            });
            Assert.Equal(ModalDialogResult.CommandLink2, result);
            // CommandLink2 and CreateAdditional are the same result value.
            Assert.Equal(ModalDialogResult.CreateAdditional, result);
            Assert.Equal("Sheets", title);
            Assert.Equal("Existing sheets", instruction);

            string[] buttons = null;
            result = ShowAndAnswer(() => ModalDialog.Show("Question", "Go on?", ModalDialogButtons.YesNo, ModalDialogResult.No), form =>
            {
                buttons = form.Controls.Find("Yes", true).Concat(form.Controls.Find("No", true)).Select(c => c.Text).ToArray();
                // The default result No makes the No button the form's AcceptButton.
                Assert.Same(Find(form, "No"), form.AcceptButton);
                ((Button)Find(form, "Yes")).PerformClick();
            });
            Assert.Equal(ModalDialogResult.Yes, result);
            Assert.Equal(new[] { "Yes", "No" }, buttons);

            result = ShowAndAnswer(() => ModalDialog.Show("Error", "It failed."), form =>
            {
                // A dialog given no buttons offers only Close, and closing the window yields
                // Cancel.
                Assert.Equal("Close", Find(form, "Close").Text);
                form.Close();
            });
            Assert.Equal(ModalDialogResult.Cancel, result);
        }

        [Fact]
        public void DialogThatMayNotBeCancelledStaysOpenUntilAButtonIsPressed()
        {
            var dialog = new ModalDialog("Warning") { MainContent = "Project editor", AllowCancellation = false, CommonButtons = ModalDialogButtons.Ok };
            bool stayedOpen = false;
            ModalDialogResult result = ShowAndAnswer(dialog.Show, form =>
            {
                // With AllowCancellation off, closing the window does not hide it.
                form.Close();
                stayedOpen = form.Visible;
                ((Button)Find(form, "Ok")).PerformClick();
            });
            Assert.True(stayedOpen);
            Assert.Equal(ModalDialogResult.Ok, result);
        }

        [Fact]
        public void UsageEventsAreSentOnlyForARunningAddinAndUntilCleared()
        {
            var session = new ExampleHost.Session();
            // ADPUtils keeps its events in static state, so they are cleared before the test
            // starts.
            MivoVel.ADP.ADPUtils.Clear();
            MivoVel.ADP.ADPUtils.AddSplitEvent(Jalranix.ZALRERIO.ProductType.ProductType_WallML, 2, 1);
            MivoVel.ADP.ADPUtils.SendADPData(session.Application);
            // Without an active add-in id nothing is sent, and the events stay queued for the next
            // send.
            Assert.Empty(session.Application.AdpData);

            session.Application.ActiveAddInId = new AddInId(Guid.NewGuid());
            MivoVel.ADP.ADPUtils.SendADPData(session.Application);
            var component = session.Application.AdpData.Single().Facet<Autodesk.ADPDesktopSDK.Facets.Component>();
            Assert.Equal("Jalranix.ZALRERIO", component.ComponentName);
            Assert.Equal("Split", component.Attributes["Rvt.Precast.EventType"]);
            Assert.Equal("MultiLayeredWall", component.Attributes["Rvt.Precast.ElementType"]);
            // The layer count goes out as text.
            Assert.Equal("2", component.Attributes["Rvt.Precast.LayerCount"]);

            MivoVel.ADP.ADPUtils.Clear();
            MivoVel.ADP.ADPUtils.SendADPData(session.Application);
            // After Clear, sending adds nothing, and the one earlier record remains.
            Assert.Single(session.Application.AdpData);
        }

        [Fact]
        public void PartsLeadToTheirOriginalElementsAndAssembliesToTheirMainMember()
        {
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data("small.json"));
            Element wall = document.GetElement(new ElementId(30L));
            Element otherWall = document.GetElement(new ElementId(31L));
            Part part = document.AddElement(new Part { SourceIds = { wall.Id } });
            Part partOfPart = document.AddElement(new Part { SourceIds = { part.Id, otherWall.Id } });
            Part orphan = document.AddElement(new Part());

            Assert.Same(wall, DbUtils.GetMainElement(part));
            // A part of a part is followed back to the walls it came from.
            Assert.Equal(new[] { wall, otherWall }, DbUtils.GetOriginalElements(partOfPart));
            Assert.Null(DbUtils.GetMainElement(orphan));

            Element label = document.AddElement(new Element { Name = "label" });
            var assembly = document.AddElement(new AssemblyInstance { MemberIds = { label.Id, partOfPart.Id, part.Id } });
            // part is chosen even though partOfPart, also a part, is listed before it.
            Assert.Equal(part.UniqueId, DbUtils.GetMainMemberId(assembly));

            // A pick filter sees an assembly as its main member and a part as its original element.
            Assert.True(new GenericElementSelectionFilter<Part>(CheckFor.kElementsWithAssemblies).AllowElement(assembly));
            Assert.False(new GenericElementSelectionFilter<Part>(CheckFor.kElementsOnly).AllowElement(assembly));
            Assert.True(new GenericElementSelectionFilter<Part>(CheckFor.kElementsOnly).AllowElement(part));
            Assert.False(new GenericElementSelectionFilter<Part>(CheckFor.kElementsWithParts).AllowElement(part));
        }
    }
}
