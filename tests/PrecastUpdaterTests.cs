using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Core;
using Jalranix.ZALRERIO.Serializable;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 001's model updater on the example host: DynUpdater turns a changed precast wall into a to-do
    /// list and raises its external event; the host runs the event when idle, which presses the
    /// add-in's hidden update button, whose command (047 CmdPrecastUpdate) stops at the expiry
    /// check. The list is then run from the code right after that check.
    /// </summary>
    [Collection("precast core")]
    public class PrecastUpdaterTests
    {
        /// <summary>Splits the wall as the split command does after its check: panels of at most 12 ft with their lifters, each in an assembly.</summary>
        internal static void SplitWall(Document doc, Wall wall)
        {
            PrecastJobs.WallSplitSettings(doc, 12.0);
            Assert.Equal(MivoVel.CmdResult.Succeeded, PrecastSplit.DoSplit(doc, new List<Element> { wall }, new List<Element>()));
        }

        [Fact]
        public void ChangedWallIsQueuedAndItsToDoListRunAfterTheUpdateCommandsExpiryCheck()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            // Opened as the user opens it: the add-in registers its updater for the document.
            var (session, doc) = PrecastJobs.Open("updater-wall.json");
            session.Application.ActiveAddInId = ItRegisterUpdaterBase.instance.getUpdaterId().GetAddInId();
            var shown = new List<string>();
            // A message box would stop the run: any that shows is closed and kept for the failure message.
            using (PrecastJobs.CloseUnexpected(shown))
            {
                // The wall split into panels of at most 12 ft with their lifters, each panel in an assembly (the split command's work).
                var wall = (Wall)doc.GetElement(new ElementId(30L));
                SplitWall(doc, wall);
                List<Part> panels = PartUtils.GetAssociatedParts(doc, wall.Id, true, true).Select(doc.GetElement).OfType<Part>()
                    .Where(p => p.AssemblyInstanceId != ElementId.InvalidElementId).OrderBy(p => p.get_BoundingBox(null).Min.X).ToList();
                Assert.Equal(3, panels.Count);
                Assert.All(panels, p => Assert.Null(p.load<WallPartDescriptor>(WallPartDescriptor.guid)));

                // The wall is moved; its panels and their lifters move with it, and the host reports them changed to the updater.
                var changed = new List<ElementId> { wall.Id };
                changed.AddRange(PartUtils.GetAssociatedParts(doc, wall.Id, true, true));
                changed.AddRange(new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).ToElementIds());
                using (var t = new Transaction(doc, "Move wall"))
                {
                    t.Start();
                    ElementTransformUtils.MoveElements(doc, changed, new XYZ(0, 3, 0));
                    RegisterUpdater.updater.Execute(new UpdaterData(doc, new List<ElementId>(), changed, new List<ElementId>()));
                    t.Commit();
                }
                // Queued: the panels and lifters, which lie in (unlocked) assemblies; the wall, in none, counts as frozen.
                Assert.True(RegisterUpdater.updater.ActionPending());
                Assert.Equal(changed.Where(id => doc.GetElement(id).AssemblyInstanceId != ElementId.InvalidElementId).OrderBy(id => id.Value),
                             RegisterUpdater.updater.ToDoList.modifiedElements.OrderBy(id => id.Value));

                // Idle: the host runs the raised event once; its handler routes the work through the hidden
                // update button, whose command stops at the expiry check, so the list stays unrun.
                ExampleHost.Program.RunIdle(session);
                Assert.True(RegisterUpdater.updater.ActionPending());
                Assert.False(RegisterUpdater.updater.ToDoList.hasRun);

                // The update command after its check runs the list through the external event's handler.
                List<long> lifters = changed.Where(id => doc.GetElement(id) is FamilyInstance f && f.AssemblyInstanceId != ElementId.InvalidElementId).Select(id => id.Value).OrderBy(v => v).ToList();
                Assert.Equal(6, lifters.Count);
                doc.RunLog.Added.Clear();
                doc.RunLog.Modified.Clear();
                doc.RunLog.Deleted.Clear();
                var command = new CmdPrecastUpdate();
                var commandData = new MivoVel.CommandData(new ExternalCommandData { Application = session.UIApplication, View = doc.ActiveView, JournalData = new Dictionary<string, string>() });
                command.initInstance(commandData);
                string message = string.Empty;
                Assert.Equal(MivoVel.CmdResult.Succeeded, command.execute(commandData, ref message, new ElementSet()));
                Assert.False(RegisterUpdater.updater.ActionPending());
                Assert.False(RegisterUpdater.updater.CustomExternalEvent.Running);

                // Each changed panel now holds the fingerprint of its geometry, against which later changes are told;
                // moved with its wall, it keeps its size and shape in the wall, so its lifters stay as they were:
                // nothing is deleted or added, and only the panels (which store their data) change.
                Assert.All(panels, p => Assert.NotNull(p.load<WallPartDescriptor>(WallPartDescriptor.guid)));
                Assert.Empty(doc.RunLog.Deleted);
                Assert.Empty(doc.RunLog.Added);
                Assert.Equal(panels.Select(p => p.Id.Value).OrderBy(v => v), doc.RunLog.Modified.Select(id => id.Value).OrderBy(v => v));
                Assert.All(panels, p => Assert.Equal(2, ((AssemblyInstance)doc.GetElement(p.AssemblyInstanceId)).GetMemberIds().Select(doc.GetElement).OfType<FamilyInstance>().Count(f => f.Symbol.Name == "6000-2.5-0120")));
                Assert.Empty(shown);
            }
        }
    }
}
