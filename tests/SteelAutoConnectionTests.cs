using System;
using Autodesk.AdvanceSteel;
using Autodesk.AdvanceSteel.ASSettings;
using Autodesk.AdvanceSteel.AutoConnection;
using Autodesk.AdvanceSteel.DevUtilities;
using Autodesk.AdvanceSteel.Geometry;
using Xunit;

namespace Tests
{
    public class SteelAutoConnectionTests
    {
        private static BeamAutoConnectionDescriptor Beam(double x1, double y1, double z1, double x2, double y2, double z2)
        {
            var line = new LineSeg3d();
            line.Set(new Point3d(x1, y1, z1), new Point3d(x2, y2, z2));
            var desc = new BeamAutoConnectionDescriptor();
            desc.SetFromGeometry(line);
            return desc;
        }

        // The job: zones of two beams meeting at a node, grouped as the host's service does it
        // (Group, then MergeGroups).
        [Fact]
        public void TwoBeamsMeetingAtANodeGiveOneGroupOfTheirEndZones()
        {
            var descs = new AutoConnectionDescriptor[] { Beam(0, 0, 0, 10, 0, 0), null, Beam(10, 0, 0, 10, 8, 0) };
            ZoneResult[][] groups = null;
            AutoConnectionUtilities.Group(descs, ref groups);
            groups = AutoConnectionUtilities.MergeGroups(groups);

            var group = Assert.Single(groups);
            Assert.Equal(2, group.Length);
            Assert.Contains(group, z => z.DescIndex == 0 && z.ZoneId == ZoneResult.eZoneId.kEnd);
            Assert.Contains(group, z => z.DescIndex == 2 && z.ZoneId == ZoneResult.eZoneId.kStart);
            Assert.Equal(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kStraightBeam, descs[0].ObjectType);
        }

        [Fact]
        public void AnEndOnAnotherBeamsSpanGroupsWithItsLineZoneAndFarEndsStayApart()
        {
            var descs = new AutoConnectionDescriptor[] { Beam(0, 0, 0, 10, 0, 0), Beam(5, 0, 0, 5, 6, 0), Beam(50, 50, 0, 60, 50, 0) };
            ZoneResult[][] groups = null;
            Assert.Equal(1, AutoConnectionUtilities.Group(descs, ref groups));
            Assert.Contains(groups[0], z => z.DescIndex == 0 && z.ZoneId == ZoneResult.eZoneId.kLine);
            Assert.Contains(groups[0], z => z.DescIndex == 1 && z.ZoneId == ZoneResult.eZoneId.kStart);
        }

        [Fact]
        public void MergeGroupsJoinsChainsOfGroupsSharingAZone()
        {
            var a = new[] { new ZoneResult(0, ZoneResult.eZoneId.kEnd), new ZoneResult(1, ZoneResult.eZoneId.kStart) };
            var b = new[] { new ZoneResult(1, ZoneResult.eZoneId.kStart), new ZoneResult(2, ZoneResult.eZoneId.kStart) };
            var c = new[] { new ZoneResult(2, ZoneResult.eZoneId.kStart), new ZoneResult(3, ZoneResult.eZoneId.kEnd) };
            var d = new[] { new ZoneResult(4, ZoneResult.eZoneId.kEnd), new ZoneResult(5, ZoneResult.eZoneId.kEnd) };

            ZoneResult[][] merged = AutoConnectionUtilities.MergeGroups(new[] { a, b, c, d });

            Assert.Equal(2, merged.Length);
            Assert.Equal(4, merged[0].Length);
            Assert.Same(d, merged[1]);
        }

        [Fact]
        public void MergeGroupsRetestsAGroupSkippedBeforeAMerge()
        {
            // b meets only c, and c meets a: b was skipped before a and c were joined.
            var a = new[] { new ZoneResult(0, ZoneResult.eZoneId.kEnd), new ZoneResult(1, ZoneResult.eZoneId.kStart) };
            var b = new[] { new ZoneResult(2, ZoneResult.eZoneId.kEnd), new ZoneResult(3, ZoneResult.eZoneId.kStart) };
            var c = new[] { new ZoneResult(1, ZoneResult.eZoneId.kStart), new ZoneResult(2, ZoneResult.eZoneId.kEnd) };

            ZoneResult[][] merged = AutoConnectionUtilities.MergeGroups(new[] { a, b, c });

            Assert.Equal(4, Assert.Single(merged).Length);
        }

        [Fact]
        public unsafe void AFreshDescriptorTakesTheNativeObjectItIsGiven()
        {
            BeamAutoConnectionDescriptor beam = Beam(0, 0, 0, 10, 0, 0);
            var fresh = new BeamAutoConnectionDescriptor();

            fresh.Native = beam.Native;

            Assert.True(fresh.Native == beam.Native);
            Assert.Equal(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kStraightBeam, fresh.ObjectType);
        }

        [Fact]
        public void ManagedComponentsHookTheAssemblyResolverUntilStopped()
        {
            ASServicesMgd.InitializeManagedComponents();
            Assert.True(ASSettingsHandler.Instance.ComponentsInitialized);
            ASServicesMgd.UninitializeManagedComponents();
            Assert.False(ASSettingsHandler.Instance.ComponentsInitialized);
        }
    }
}
