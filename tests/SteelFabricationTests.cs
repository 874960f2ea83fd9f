using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.Revit.DB;
using Autodesk.SteelConnectionsDB;
using Xunit;

namespace Tests
{
    public class SteelFabricationTests
    {
        /// <summary>Opens the steel frame model on a started host and gives it a steel model.</summary>
        private static (Document doc, SteelAttDocument att) OpenFrame()
        {
            var session = ExampleHost.Program.Start(TextWriter.Null);
            Document doc = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("steel", "frame.json")));
            Assert.True(FabricationDataHelper.AddFabricationData(doc, null, false));
            return (doc, SteelModelManager.Instance.GetAttachments(doc));
        }

        private static StraightBeam AddBeam(Document doc, SteelAttDocument att, long rvtId, double length)
        {
            var profile = new ProfileTypeI { RunName = "W410x60", SectionClass = "W - Shapes", H = 407, B = 178, Tw = 7.7, Tf = 12.8 };
            var beam = new StraightBeam(new Point3d(0, 0, 0), new Point3d(length, 0, 0), profile);
            beam.Material = doc.GetElement(new ElementId(40)).UniqueId;
            beam.AddToDb();
            att.RevitLink.Link(new ElementId(rvtId), beam.GetUniqueId());
            return beam;
        }

        // The job: a fabrication transaction records the steel change as the model's change
        // increment (the document is workshared), and a cancelled one rolls the steel model back.
        [Fact]
        public void ACommittedTransactionRecordsTheIncrementAndACancelledOneRollsBack()
        {
            var (doc, att) = OpenFrame();
            StraightBeam beam;
            using (var t = new FabricationTransaction(doc, false, "Add beam"))
            {
                beam = AddBeam(doc, att, 30, 6000);
                t.Commit();
            }
            Assert.NotNull(att.ModelChanges);
            Assert.Contains(beam.GetUniqueId(), att.ModelChanges.NewItems);
            Assert.False(SteelDwgServices.Instance.Changes.AnyChanges(att.ExtModelId));
            Assert.Null(att.TransInfo);
            Assert.Contains(doc.RunLog.Modified, id => id.Value == 30);

            using (var t = new FabricationTransaction(doc, false, "Change and add"))
            {
                beam.SetSysEnd(new Point3d(8000, 0, 0));
                AddBeam(doc, att, 31, 3000);
                Assert.True(SteelDwgServices.Instance.Changes.AnyChanges(att.ExtModelId));
            }   // not committed: disposing cancels it

            var objects = att.Db.CADDatabase.Internal.Objects.OfType<StraightBeam>().ToList();
            var kept = Assert.Single(objects);
            Assert.Equal(beam.GetUniqueId(), kept.GetUniqueId());
            Assert.Equal(6000, kept.GetPointAtEnd().x);
            Assert.False(SteelDwgServices.Instance.Changes.AnyChanges(att.ExtModelId));
            Assert.Single(att.ModelChanges.NewItems);
            Assert.Empty(att.ModelChanges.ChangedItems);
            Assert.Null(att.TransInfo);
            Assert.False(doc.IsModifiable);
        }

        [Fact]
        public void WriteSessionsDoNotNestButReadOnlyOnesCountTheirLevels()
        {
            var (doc, att) = OpenFrame();
            using (var outer = new FabricationTransaction(doc, false, "Outer"))
            {
                Assert.True(FabricationOnlyTransaction.IsWriteTransactionStarted(doc));
                Assert.Throws<InvalidOperationException>(() => new FabricationOnlyTransaction(doc, false, true));
                using (new FabricationReadOnlyTransaction(doc))
                    Assert.Equal(2, att.TransInfo.Embedded);
                Assert.Equal(1, att.TransInfo.Embedded);
                outer.Commit();
            }
            Assert.False(FabricationOnlyTransaction.IsWriteTransactionStarted(doc));
        }

        // The job: a steel element copied and pasted by the host gets its steel object copied,
        // under a new unique id, into the target model.
        [Fact]
        public void CopyPasteCopiesTheSteelObjectOfThePastedElementUnderANewId()
        {
            var (doc, att) = OpenFrame();
            StraightBeam beam;
            using (var t = new FabricationTransaction(doc, false, "Add beam"))
            {
                beam = AddBeam(doc, att, 30, 6000);
                t.Commit();
            }
            Guid cut = Guid.NewGuid();
            var manager = CopyPasteManagerEx.Instance;
            manager.OnCopyElements(doc, new HashSet<ElementId> { new ElementId(30) }, cut);
            Assert.True(manager.HasCutting(cut));
            Assert.True(manager.CanPasteElements(doc, cut));

            // The host pastes a copy of the element, with its fabrication data.
            Element pasted;
            using (var t = new Transaction(doc, "Paste"))
            {
                t.Start();
                pasted = doc.AddElement(new FamilyInstance { Name = "B1 copy", TypeId = new ElementId(20) });
                Autodesk.Revit.DB.Steel.SteelElementProperties.AddFabricationInformationForRevitElements(pasted, beam.GetUniqueId());
                t.Commit();
            }
            manager.BeforePasteElements(doc, cut);
            manager.OnPasteElements(doc, cut, new Dictionary<ElementId, ElementId> { [new ElementId(30)] = pasted.Id });

            var beams = att.Db.CADDatabase.Internal.Objects.OfType<StraightBeam>().ToList();
            Assert.Equal(2, beams.Count);
            StraightBeam copy = beams.Single(b => b.GetUniqueId() != beam.GetUniqueId());
            Assert.Equal(copy.GetUniqueId(), Autodesk.Revit.DB.Steel.SteelElementProperties.GetFabricationUniqueID(pasted));
            Assert.Equal(6000, copy.GetPointAtEnd().x);
            Assert.False(SteelModelSyncState.Instance(doc).DuringPaste);
        }

        // A rebuild asked for a part keeps the Revit sub-ID stored for it under its joint.
        [Fact]
        public void RebuildOfAPartKeepsTheSubIdStoredUnderItsJoint()
        {
            var (doc, att) = OpenFrame();
            var joint = new Autodesk.AdvanceSteel.ConstructionTypes.AutoConstructionObject();
            var plate = new Plate();
            using (var t = new FabricationTransaction(doc, false, "Add joint"))
            {
                joint.AddToDb();
                plate.AddToDb();
                plate.DrivingHandle = joint.Handle;
                joint.DrivenHandles.Add(plate.Handle);
                t.Commit();
            }
            Assert.Equal(1, att.SubelementsInfo.GetRvtSubelementId(plate.GetUniqueId()));

            att.SubelementsInfo.Rebuild(doc, new HashSet<Guid> { plate.GetUniqueId() });

            Assert.Equal(joint.GetUniqueId(), att.SubelementsInfo.GetMainElement(plate.GetUniqueId()));
            Assert.Equal(1, att.SubelementsInfo.GetRvtSubelementId(plate.GetUniqueId()));
        }

        [Fact]
        public void TheCustomConnectionCheckFindsNoFabricationInADocumentWithoutSteel()
        {
            var session = ExampleHost.Program.Start(TextWriter.Null);
            Document doc = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("steel", "frame.json")));
            Assert.Null(SteelModelManager.Instance.GetAttachments(doc));

            Assert.Equal(eAuditCheckResult.eNoFabricationFound, AuditHelper.CheckCustomConnections(doc, null, out int updated));
            Assert.Equal(0, updated);
        }

        // The job of 010: the attached steel model saved as a drawing file (the dialog that asks
        // for the name is WPF, so the save is followed from after it), with host materials mapped
        // to their names.
        [Fact]
        public void SaveAsWritesTheAttachedModelToADrawingFileWithMaterialNames()
        {
            var (doc, att) = OpenFrame();
            using (var t = new FabricationTransaction(doc, false, "Add beam"))
            {
                AddBeam(doc, att, 30, 6000);
                t.Commit();
            }
            Autodesk.Revit.DB.Steel.SteelElementProperties.RegisterMaterial(doc, new ElementId(40), doc.GetElement(new ElementId(40)).UniqueId);
            string filename = Path.Combine(Path.GetTempPath(), "steel-" + Guid.NewGuid().ToString("N") + ".dwg");
            string temp;
            using (var trans = new FabricationTransaction(doc, false, "Save as Advance Steel dwg file"))
            {
                Autodesk.SteelConnectionsUI.SaveAsDwgHelper.SerializeConcreteObjects(doc);
                using (var source = SteelDwgServices.SafeSaveDwg(att))
                {
                    temp = source.FilePath;
                    File.Move(source.FilePath, filename);
                    source.ReleaseFile();
                }
                trans.Commit();
            }
            SteelModelManager.MapMaterialsToAS(doc, filename, true);
            try
            {
                Assert.False(File.Exists(temp));
                var saved = new Autodesk.AutoCAD.DatabaseServices.Database();
                Assert.True(saved.ReadDwgFile(filename));
                StraightBeam beam = Assert.Single(saved.Objects.OfType<StraightBeam>());
                Assert.Equal("Steel S355", beam.Material);
                Assert.Equal(6000, beam.GetPointAtEnd().x);
            }
            finally
            {
                File.Delete(filename);
            }
        }
    }
}
