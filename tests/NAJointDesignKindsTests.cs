using System;
using System.IO;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using JointDesignUtils;
using NAJointDesign;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The joint-design modules as the engine drives them: a module created on a joint of a girder
    /// and a beam with given forces, then check or presize, reading the status and the report.
    /// </summary>
    public class NAJointDesignKindsTests
    {
        private static IPoint3d P(double x, double y, double z) { var p = new DSCGEOMCOMLib.Point3d(); p.Create(x, y, z); return p; }

        private static ProfType W410() => new ProfType { Height = 407, Width = 178, WebThickness = 7.7, FlangeThickness = 12.8, W1 = 90, W2 = 140, SectionName = "W410x60", SectionGroup = "W" };

        private static StressModuleJoint Joint(string folder)
        {
            Material.Add(new Material { MaterialName = "A992", Fy = 345, Fu = 450 });
            ASDefaultsProvider.Instance.SetDefault(300, "Material", "A992");
            ASDefaultsProvider.Instance.SetDefault(200, "Material", "A992");
            ASDefaultsProvider.Instance.SetDefault(300, "Thickness", 10.0);
            ASDefaultsProvider.Instance.SetDefault(401, "Norm", "A325");
            AstorJointsCalculation.Instance.NominalShearStresses["A325|N"] = 372000;
            AstorJointsCalculation.Instance.NominalShearStresses["A325|X"] = 469000;
            AstorJointsCalculation.Instance.ElectrodeStrengths["E70"] = 482;
            var joint = new StressModuleJoint { JointName = "J1", OutputFolder = folder };
            var girder = new Beam(P(0, -3000, 0), P(0, 3000, 0), W410(), 345) { Material = "A992" };
            var beam = new Beam(P(0, 0, 0), P(6000, 0, 0), W410(), 345) { Material = "A992" };
            joint.InputObjects.Add(girder);
            joint.InputObjects.Add(beam);
            return joint;
        }

        private static string Folder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "najd_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static void Forces(INodeStressAppModule module, double shear)
        {
            Utils.writeJointSimpleMaxTorsorValues(module, 0, 0, shear, "SimpleMaxTorsor");
        }

        [Theory]
        [InlineData("clip")]
        [InlineData("endplate")]
        public void ClipAngleAndEndPlateChecksWriteAStatusAndReports(string kind)
        {
            string folder = Folder();
            INodeStressAppModule module;
            Func<eJointStatus> check;
            if (kind == "clip")
            {
                var m = new ClipAngleDesign();
                m.Joint = Joint(folder);
                module = m;
                check = m.CheckJoint;
            }
            else
            {
                var m = new SingleSideEndPlateDesign();
                m.Joint = Joint(folder);
                module = m;
                check = m.CheckJoint;
            }
            Forces(module, 50000);
            eJointStatus status = check();
            // Without bolt or weld data on the joint the connection is rejected; the report checks
            // the case's shear (without detailed torsors, the beam's shear resistance) against the
            // beam web's shear strength 0.6 Fy H tw = 0.6 * 345 * 407 * 7.7.
            Assert.Equal(eJointStatus.kJointStatusRejected, status);
            string name = Path.Combine(folder, "J1_" + module.GetType().Name);
            Assert.Contains("JCheck_ProfileShear: 648717.3 <= 648717.3 : JCheck_Passed", File.ReadAllText(name + ".rtf"));
            Assert.EndsWith("JCheck_Failed", File.ReadAllText(name + ".txt").Trim());
        }

        [Fact]
        public void TripleGussetFillerStartsAtTheDiagonalsFarthestFlangeEdge()
        {
            // A vertical column and a level diagonal skewed 10 degrees in plan off the column's
            // flange normal: the diagonal's flange edge on the skew side (kTopFlangeMin) reaches
            // farthest along it to the face plane 10 mm inside the column's flange face.
            double a = 10 * Math.PI / 180;
            var joint = new StressModuleJoint { JointName = "J1" };
            joint.InputObjects.Add(new Beam(P(0, 0, -3000), P(0, 0, 3000), W410(), 345));
            joint.InputObjects.Add(new Beam(P(0, 0, 0), P(6000 * Math.Cos(a), 6000 * Math.Sin(a), 0), W410(), 345));
            var module = new TripleGussetDesign { Joint = joint };
            Type dataType = typeof(TripleGussetDesign).GetNestedType("JointFillerData", System.Reflection.BindingFlags.NonPublic);
            object data = Activator.CreateInstance(dataType);
            dataType.GetField("dDist2Diag1").SetValue(data, 10.0);
            object[] args = { data, new RectangularBoltPattern(DesignSystem.Metric, 2, 1, 20, 0), 1, null, null, null, null, null, null };
            typeof(TripleGussetDesign).GetMethod("GetParametersDiagonal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(module, args);
            // Filler shape 0 keeps the width point on the governing flange edge's projection.
            var ptWidth = (IPoint3d)args[7];
            Assert.Equal(193.5, ptWidth.x, 6);
            Assert.Equal(89 / Math.Cos(a) + 193.5 * Math.Tan(a), ptWidth.y, 6);
            Assert.Equal(203.5, ptWidth.z, 6);
        }

        [Fact]
        public void HSSBracingEndPlateWidthLayout2TakesEachWidthOffsetOnItsOwnSide()
        {
            // The beam faces the girder's web: the end plate on its 407 mm face lies 10 mm in from
            // its left edge and 30 mm from its right (367 mm wide), bolt columns 100 mm apart.
            var module = new HSSBracingSimpleDesign { Joint = Joint(Folder()) };
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            typeof(HSSBracingSimpleDesign).GetField("m_ProfilesData", flags).SetValue(module, new[] { new ProfileData((IBeam)module.Joint.InputObjects[0], P(0, 0, 0)), null });
            Type dataType = typeof(HSSBracingSimpleDesign).GetNestedType("JointFillerData", flags);
            object data = Activator.CreateInstance(dataType);
            foreach (var f in new (string, object)[] { ("nEndPlateWidthLayout", 2), ("dEndPlateWidthOffset1", 10.0), ("dEndPlateWidthOffset2", 30.0), ("dGauge", 100.0), ("nBoltsOnGaugeLine", 0) })
                dataType.GetField(f.Item1).SetValue(data, f.Item2);
            foreach (int layout in new[] { 0, 1 })
            {
                dataType.GetField("nBoltLayout").SetValue(data, layout);
                object[] args = { data, null, 0.0, 0.0 };
                typeof(HSSBracingSimpleDesign).GetMethod("getBoltPatternOnEndPlate", flags).Invoke(module, args);
                var cols = ((RectangularBoltPattern)args[1]).IntermedDistCols;
                // Bolts centred on the face (layout 0) lie 153.5 mm from each face edge, so 143.5
                // and 123.5 mm from the plate's; centred on the plate (layout 1), 133.5 mm.
                Assert.Equal(layout == 0 ? new[] { 143.5, 100.0, 123.5 } : new[] { 133.5, 100.0, 133.5 }, cols);
                Assert.Equal(-10.0, (double)args[2]);
                Assert.Equal(-30.0, (double)args[3]);
            }
        }

        [Fact]
        public void HSSBracingComplexEndPlateWidthLayout2TakesEachWidthOffsetOnItsOwnSide()
        {
            // The same plate and bolts as above, as the complex bracing's end plate on its column
            // (the girder), read from the joint's parameters with the diagonal (the beam).
            var joint = Joint(Folder());
            foreach (var p in new (string, object)[] { ("WidthLayoutPWBM1", 2), ("WidthOffset1PWBM1", 10.0), ("WidthOffset2PWBM1", 30.0), ("GaugePBM1", 100.0), ("BoltsOnGaugeLinePBM1", 0) })
                joint.SetJointParam(p.Item2, p.Item1);
            var module = new HSSBracingComplexDesign { Joint = joint };
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            foreach (var f in new (string, object)[] { ("m_Column", joint.InputObjects[0]), ("m_Diagonal", joint.InputObjects[1]), ("m_ProfilesData", new[] { new ProfileData((IBeam)joint.InputObjects[0], P(0, 0, 0)), null }) })
                typeof(HSSBracingComplexDesign).GetField(f.Item1, flags).SetValue(module, f.Item2);
            Type dataType = typeof(HSSBracingComplexDesign).GetNestedType("JointFillerData", flags);
            object[] read = { Activator.CreateInstance(dataType) };
            typeof(HSSBracingComplexDesign).GetMethod("readFillerData", flags).Invoke(module, read);
            foreach (int layout in new[] { 0, 1 })
            {
                ((int[])dataType.GetField("nBoltLayoutPBM").GetValue(read[0]))[0] = layout;
                object[] args = { read[0], null, 0.0, 0.0, 0 };
                typeof(HSSBracingComplexDesign).GetMethod("getBoltPatternOnEndPlate", flags).Invoke(module, args);
                Assert.Equal(layout == 0 ? new[] { 143.5, 100.0, 123.5 } : new[] { 133.5, 100.0, 133.5 }, ((RectangularBoltPattern)args[1]).IntermedDistCols);
                Assert.Equal(-10.0, (double)args[2]);
                Assert.Equal(-30.0, (double)args[3]);
            }
        }

    }
}
