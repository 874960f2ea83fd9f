using System;
using System.IO;
using System.Linq;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.Revit.DB;
using Autodesk.SteelConnectionsDB;
using Xunit;

namespace Tests
{
    public class SteelIncrementTests
    {
        /// <summary>
        /// Each call starts its own host session and opens its own copy of the same frame model
        /// with fabrication data added, so docA and docB do not share state.
        /// </summary>
        private static (Document doc, SteelAttDocument att) OpenFrame()
        {
            var session = ExampleHost.Program.Start(TextWriter.Null);
            Document doc = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("steel", "frame.json")));
            FabricationDataHelper.AddFabricationData(doc, null, false);
            return (doc, SteelModelManager.Instance.GetAttachments(doc));
        }

        // The change increment of a workshared model carries the changed objects' data: written
        // to bytes and read back, it adds the same objects (same unique ids, same data) to another
        // copy of the model, and its inverse removes what it added.
        [Fact]
        public void AnIncrementTravelsAsBytesAndRecreatesItsObjectsElsewhere()
        {
            var (docA, attA) = OpenFrame();
            StraightBeam beam;
            using (var t = new FabricationTransaction(docA, false, "Add beam"))
            {
                beam = new StraightBeam(new Point3d(0, 0, 0), new Point3d(6000, 0, 0), new ProfileTypeI { RunName = "W410x60", InternalName = "W410x60", IsDynamic = true });
                beam.AddToDb();
                attA.RevitLink.Link(new ElementId(30), beam.GetUniqueId());
                t.Commit();
            }
            // The increment is resolved against docA before it is written to bytes.
            SteelModelChangesIncrement increment = attA.ModelChanges;
            increment.ResolveChanges(docA);
            byte[] bytes = increment.GetBinaryData();

            var received = new SteelModelChangesIncrement(bytes);
            Assert.Equal(increment.Id, received.Id);
            Assert.Equal(new[] { beam.GetUniqueId() }, received.NewItems.ToArray());
            // An increment with no changes gives null rather than an empty array.
            Assert.Null(new SteelModelChangesIncrement().GetBinaryData());

            var (docB, attB) = OpenFrame();
            // ApplyTo returns true on success. It adds the beam with its original unique id and
            // also registers its dynamic profile by name.
            Assert.True(received.ApplyTo(attB));
            StraightBeam copy = Assert.Single(attB.Db.CADDatabase.Internal.Objects.OfType<StraightBeam>());
            Assert.Equal(beam.GetUniqueId(), copy.GetUniqueId());
            Assert.Equal(6000, copy.GetPointAtEnd().x);
            Assert.NotNull(ProfilesManager.GetDynamic("W410x60"));

            // With a null first argument, the inverse lists the beam for removal both as a new
            // item and as filer data, along with the profile it brought in.
            SteelModelChangesIncrementInverse inverse = SteelModelChangesIncrement.CalculateInverseChanges(null, received);
            Assert.Contains(beam.GetUniqueId(), inverse.New2Remove);
            Assert.Contains(beam.GetUniqueId(), inverse.FilerData2Remove);
            Assert.Contains("W410x60", inverse.Profiles2Remove);
        }
    }
}
