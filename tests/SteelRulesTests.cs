using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using JointDesignUtils;
using NAJointDesign;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The clip-angle module's rules on a joint in millimetres of a W460x60 girder and a W310x39
    /// beam, two L89x89 angles with four A325 19 mm bolts a leg at 75 mm, and two load cases of
    /// which one pulls the beam away from the girder; on joints in inches and in millimetres
    /// whose beams sit with their tops flush with the girder's; and on joints pulled by their
    /// beam, in millimetres and in inches with the angles welded to the girder.
    /// </summary>
    public class SteelRulesTests
    {
        private static IPoint3d P(double x, double y, double z) { var p = new DSCGEOMCOMLib.Point3d(); p.Create(x, y, z); return p; }

        /// <summary>The steel database's materials, defaults, bolt and weld stresses (kPa) and the presize's gauge situation.</summary>
        private static void Tables()
        {
            Material.Add(new Material { MaterialName = "A572-50", Fy = 345, Fu = 450 });
            Material.Add(new Material { MaterialName = "A36", Fy = 250, Fu = 400 });
            ASDefaultsProvider.Instance.SetDefault(200, "Material", "A36");
            ASDefaultsProvider.Instance.SetDefault(300, "Material", "A36");
            ASDefaultsProvider.Instance.SetDefault(401, "Norm", "A325");
            ASDefaultsProvider.Instance.SetDefault(401, "Material", "Black");
            AstorJointsCalculation.Instance.NominalShearStresses["A325|N"] = 372000;
            AstorJointsCalculation.Instance.NominalShearStresses["A325|X"] = 469000;
            AstorJointsCalculation.Instance.BoltTensileStresses["A325|Black|19"] = 620000;
            AstorJointsCalculation.Instance.ElectrodeStrengths["E70"] = 482000;
            AstorJointsCalculation.Instance.Configurations[1] = new AstorJointsCalculation.Configuration { Fexx = "E70" };
            // The presize's gauge situation: two L89x89, one bolt column a leg, 50 mm back marks.
            AstorJointsCalculation.Instance.ClipAngleGauges[0] = new AstorJointsCalculation.ClipAngleGauge { AngleType = "L", AngleSize = "L89x89", BoltsMainH = 1, BoltsSecH = 1, LegCutbackMain = 105.8, LegCutbackSec = 50 };
            DSCPROFILESACCESSCOMLib.ProfType.Sections["L|L89x89"] = new ProfType { Height = 89, Width = 89, WebThickness = 7.9, FlangeThickness = 7.9 };
        }

        private static StressModuleJoint Joint()
        {
            Tables();
            return ClipJoint("G3-B4", W("W460x60", 455, 153, 8.0, 13.3, 90, P(0, 5000, 0), P(0, -5000, 0)), W("W310x39", 310, 165, 5.8, 9.7, 90, P(0, 0, 0), P(-7500, 0, 0)), 19.0, "L89x89", 4, 75.0, new NodeEffortSet { LoadingCase = "D+L", Fx = 30000, Fz = -120000 }, new NodeEffortSet { LoadingCase = "0.9D+W", Fx = -12000, Fz = -64000 });
        }

        /// <summary>A joint (in millimetres unless set) of the girder and the beam with the beam's load cases, clip angles of the size given (the presize's when null) with rows of A325 bolts of the diameter at the spacing.</summary>
        private static StressModuleJoint ClipJoint(string name, Beam girder, Beam beam, double diameter, string angle, int rows, double spacing, params NodeEffortSet[] cases)
        {
            var joint = new StressModuleJoint { JointName = name, OutputFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "steelrules_" + Guid.NewGuid().ToString("N"))).FullName, UseDetailedTorsors = true };
            joint.InputObjects.Add(girder);
            joint.InputObjects.Add(beam);
            joint.NodeEffortSets[beam.Id.ToString()] = new List<NodeEffortSet>(cases);
            joint.SetJointParam(diameter, "BoltsDiameter");
            joint.SetJointParam("A325", "BoltsStandard");
            if (angle != null)
            {
                joint.SetJointParam("L", "AngleType");
                joint.SetJointParam(angle, "AngleSize");
            }
            joint.SetJointParam(rows, "VertNoBoltsGr1");
            joint.SetJointParam(spacing, "VertSpacingGr1");
            return joint;
        }

        /// <summary>A rolled W section of the given depth, width, web and flange thicknesses and gauge, from start to end.</summary>
        private static Beam W(string name, double h, double w, double tw, double tf, double w1, IPoint3d start, IPoint3d end, double fy = 345, string material = "A572-50") =>
            new Beam(start, end, new ProfType { Height = h, Width = w, WebThickness = tw, FlangeThickness = tf, W1 = w1, SectionName = name, SectionGroup = "W" }, fy) { Material = material };

        // The job: the clip angle's presize under tension checks the bolts' tension with shear
        // with the joint's default bolt material when the joint names none (J3.7: the 620 MPa
        // tensile stress, phi 0.75, on the 8 bolts of the girder's legs).
        [Fact]
        public void ClipAnglePresizeUnderTensionChecksTheBoltsWithTheDefaultMaterial()
        {
            StressModuleJoint joint = Joint();
            var module = new ClipAngleDesign { Joint = joint };
            Assert.Equal(eJointStatus.JS_Ok, module.PresizeJoint());
            Assert.Equal(0.75 * 620 * Math.PI * 19 * 19 / 4 * 8, SteelChecksTests.Capacity(SteelChecksTests.Report(joint, module), "JCheck_BoltTensionShear"), 3);
        }

        // The job: a joint in millimetres is checked by the metric rules: holes of d + 2 mm and
        // the metric default distances (50 mm end and edge, so angles 50 + 3 x 75 + 50 long).
        // Shear rupture of the two angles: 2 x 0.75 x 0.6 x 400 x (325 - 4 x 21) x 7.9.
        [Fact]
        public void MillimetreJointIsCheckedWithMetricHolesAndDistances()
        {
            StressModuleJoint joint = Joint();
            var module = new ClipAngleDesign { Joint = joint };
            module.CheckJoint();
            Assert.Equal(685404, SteelChecksTests.Capacity(SteelChecksTests.Report(joint, module), "JCheck_AngleShearRupture"), 3);
        }

        // A joint in a unit the modules read as imperial (key 2, not the inch) is reported in
        // inches as it is designed: the welds of the angles to the girder, 1/4 in.
        [Fact]
        public void JointInAnImperialUnitIsReportedInInches()
        {
            StressModuleJoint joint = Joint();
            ((Units)joint.Units).DistanceType = 2;
            joint.SetJointParam(1, "WeldedAt");
            joint.SetJointParam(6.35, "WeldSizeMain");
            var module = new ClipAngleDesign { Joint = joint };
            module.CheckJoint();
            Assert.Contains("JCheck_WeldCheckingOnMain: 0.25 in", SteelChecksTests.Report(joint, module));
        }

        // The job: with ASD chosen on the settings page, the beam's web shear line is ASD as the
        // other lines are: 0.6 x 345 x 310 x 5.8 / 1.50, beside the angles' 2 x 0.6 x 250 x 325 x 7.9 / 1.50.
        [Fact]
        public void ProfileShearIsAsdWhenAsdIsChosen()
        {
            StressModuleJoint joint = Joint();
            var module = new ClipAngleDesign { Joint = joint };
            using (var page = new NAStandardDlg(false))
            {
                page.setJoint(module);
                ((ComboBox)page.Controls["DefaultNAStandard"]).SelectedItem = "ASD";
            }
            module.CheckJoint();
            string rtf = SteelChecksTests.Report(joint, module);
            Assert.Equal(248124, SteelChecksTests.Capacity(rtf, "JCheck_ProfileShear"), 3);
            Assert.Equal(513500, SteelChecksTests.Capacity(rtf, "JCheck_AngleShearYielding"), 3);
        }

        // The job on a joint in inches (key 7), whose values are held in millimetre as the module
        // passes them: a W18x35 girder, a W12x26 beam framing in level, two L4x3-1/2x5/16 and
        // three A325 3/4 in bolts a leg at 3 in. The angles are 2 + 2 x 3 + 2 = 10 in long; their
        // shear rupture with holes of d + 1/16 in: 2 x 0.6 x 399.9 x (254 - 3 x (19.05 + 1.5875))
        // x 7.9375, by phi 0.75 after the presize (LRFD) and by Omega 2.00 in the check under ASD.
        [Fact]
        public void InchJointIsPresizedAndCheckedWithHolesOfASixteenthInch()
        {
            Tables();
            Material.Add(new Material { MaterialName = "ASTM A992", Fy = 344.7, Fu = 448.2 });
            Material.Add(new Material { MaterialName = "ASTM A36", Fy = 248.2, Fu = 399.9 });
            ASDefaultsProvider.Instance.SetDefault(200, "Material", "ASTM A36");
            AstorJointsCalculation.Instance.BoltTensileStresses["A325|Black|19.05"] = 620000;
            AstorJointsCalculation.Instance.ClipAngleGauges[0] = new AstorJointsCalculation.ClipAngleGauge { AngleType = "L", AngleSize = "L4X3-1/2X5/16", LongLegSide = 1, BoltsMainH = 1, BoltsSecH = 1, LegCutbackMain = 132.842, LegCutbackSec = 50.8 };
            DSCPROFILESACCESSCOMLib.ProfType.Sections["L|L4X3-1/2X5/16"] = new ProfType { Height = 101.6, Width = 88.9, WebThickness = 7.9375, FlangeThickness = 7.9375 };
            var joint = ClipJoint("B7-G2", W("W18X35", 449.58, 152.4, 7.62, 10.795, 88.9, P(0, -6096, 0), P(0, 6096, 0), 344.7, "ASTM A992"), W("W12X26", 309.88, 164.846, 5.842, 9.652, 88.9, P(0, 0, 0), P(9144, 0, 0), 344.7, "ASTM A992"), 19.05, null, 3, 76.2, new NodeEffortSet { LoadingCase = "1.2D+1.6L", Fz = -222400 }, new NodeEffortSet { LoadingCase = "0.9D+1.0W", Fx = 26700, Fz = -89000 });
            ((Units)joint.Units).DistanceType = 7;
            var module = new ClipAngleDesign { Joint = joint };
            double Anv = (254 - 3 * (19.05 + 1.5875)) * 7.9375;

            Assert.Equal(eJointStatus.JS_Ok, module.PresizeJoint());
            Assert.Equal(0.75 * 2 * 0.6 * 399.9 * Anv, SteelChecksTests.Capacity(SteelChecksTests.Report(joint, module), "JCheck_AngleShearRupture"), 3);

            using (var page = new NAStandardDlg(false))
            {
                page.setJoint(module);
                ((ComboBox)page.Controls["DefaultNAStandard"]).SelectedItem = "ASD";
            }
            module.CheckJoint();
            Assert.Equal(2 * 0.6 * 399.9 * Anv / 2.0, SteelChecksTests.Capacity(SteelChecksTests.Report(joint, module), "JCheck_AngleShearRupture"), 3);
        }

        /// <summary>A W610x101 girder along Y and a W410x46.1 beam on its -X side, tops flush (the beam's axis 100 mm up), two L102x102x9.5 with three A325 22 mm bolts a leg at 80 mm, V 150 kN.</summary>
        private static StressModuleJoint FlushJoint()
        {
            Tables();
            AstorJointsCalculation.Instance.BoltTensileStresses["A325|Black|22"] = 620000;
            DSCPROFILESACCESSCOMLib.ProfType.Sections["L|L102x102x9.5"] = new ProfType { Height = 102, Width = 102, WebThickness = 9.5, FlangeThickness = 9.5 };
            var joint = ClipJoint("G1-B12", W("W610x101", 603, 228, 10.5, 14.9, 140, P(0, 4500, 0), P(0, -4500, 0)), W("W410x46.1", 403, 140, 7.0, 11.2, 90, P(0, 0, 100), P(-6000, 0, 100)), 22.0, "L102x102x9.5", 3, 80.0, new NodeEffortSet { LoadingCase = "1.2D+1.6L", Fz = -150000 });
            return joint;
        }

        // A beam whose axis sits above the girder's (tops flush) meets the girder's web: its shear
        // is taken on the girder's face as shear (the angles' lines 150 kN), none of it as tension.
        [Fact]
        public void FlushBeamsShearIsShearOnTheGirdersWeb()
        {
            StressModuleJoint joint = FlushJoint();
            var module = new ClipAngleDesign { Joint = joint };
            Assert.Equal(eJointStatus.JS_Ok, module.CheckJoint());
            string rtf = SteelChecksTests.Report(joint, module);
            Assert.Contains("JCheck_AngleShearYielding: 150000 <= ", rtf);
            Assert.DoesNotContain("JCheck_BoltTensionShear", rtf);
        }

        // The bolts through the two angles and the beam's web (LRFD, threads excluded, holes of
        // 24 mm): one shear plane an angle, 0.75 x 469 x pi 22^2 / 4 x 3 x 2, and bearing on each
        // angle and on the web once, the web's top 75 mm above the angles' (the set-out, no cope),
        // 50 + 75 mm from the first row, so each bolt bears in full: 0.75 x 7 x 450 x 3 x 2.4 x 22.
        [Fact]
        public void BoltsThroughTheAnglesAndTheWebCountTheWebOnce()
        {
            StressModuleJoint joint = FlushJoint();
            var module = new ClipAngleDesign { Joint = joint };
            module.CheckJoint();
            string rtf = SteelChecksTests.Report(joint, module);
            string sec = rtf.Substring(rtf.IndexOf("{\\b JCheck_BoltCheckingOnSecondary}", StringComparison.Ordinal));
            Assert.Equal(0.75 * 469 * Math.PI * 22 * 22 / 4 * 3 * 2, SteelChecksTests.Capacity(sec, "JCheck_BoltShear"), 3);
            Assert.Equal(0.75 * 7 * 450 * 3 * 2.4 * 22, SteelChecksTests.Capacity(sec, "JCheck_BoltBearing"), 3);
        }

        /// <summary>A W530x74 girder along Y and a W310x21 beam on its -X side, axes level, two L89x89x7.9 with three A325 20 mm bolts a leg at 80 mm, 40 mm to the angles' top and 60 mm to their bottom, a case pulling 40 kN.</summary>
        private static StressModuleJoint TensionJoint()
        {
            Tables();
            AstorJointsCalculation.Instance.BoltTensileStresses["A325|Black|20"] = 620000;
            DSCPROFILESACCESSCOMLib.ProfType.Sections["L|L89x89x7.9"] = new ProfType { Height = 89, Width = 89, WebThickness = 7.9, FlangeThickness = 7.9 };
            var joint = ClipJoint("G8-B2", W("W530x74", 529, 166, 9.7, 13.6, 90, P(0, 4000, 0), P(0, -4000, 0)), W("W310x21", 303, 101, 5.1, 5.7, 55, P(0, 0, 0), P(-5500, 0, 0)), 20.0, "L89x89x7.9", 3, 80.0, new NodeEffortSet { LoadingCase = "1.2D+1.6L+T", Fx = 40000, Fz = -90000 });
            joint.SetJointParam(40.0, "VertEdgeDist");
            joint.SetJointParam(60.0, "VertEndDist");
            return joint;
        }

        // Angles pulled by the beam yield on their whole length, top edge, spacings and bottom edge
        // (J4.1, Fy Ag): 2 x 0.9 x 250 x (40 + 2 x 80 + 60) x 7.9 on the bolted joint; and on a
        // joint in inches welded to the girder under ASD, whose girder leg has no bolt rows but
        // keeps their distances: a W24X55 girder along X, a W16X26 beam on its -Y side, two
        // L3-1/2X3-1/2X5/16 with three 3/4 in bolts at 3 in on the beam, 1 1/4 in to the top and
        // 1 3/4 in to the bottom, 2 x 250 x (31.75 + 2 x 76.2 + 44.45) x 7.9375 / 1.67.
        [Fact]
        public void AnglesInTensionYieldOnTheirWholeLength()
        {
            StressModuleJoint joint = TensionJoint();
            var module = new ClipAngleDesign { Joint = joint };
            module.CheckJoint();
            Assert.Equal(2 * 0.9 * 250 * 260 * 7.9, SteelChecksTests.Capacity(SteelChecksTests.Report(joint, module), "JCheck_ElementTensionYielding"), 3);

            AstorJointsCalculation.Instance.BoltTensileStresses["A325|Black|19.05"] = 620000;
            DSCPROFILESACCESSCOMLib.ProfType.Sections["L|L3-1/2X3-1/2X5/16"] = new ProfType { Height = 88.9, Width = 88.9, WebThickness = 7.9375, FlangeThickness = 7.9375 };
            joint = ClipJoint("G4-B6", W("W24X55", 599.44, 178.05, 10.03, 12.83, 88.9, P(-6096, 0, 0), P(6096, 0, 0)), W("W16X26", 398.78, 139.7, 6.35, 8.76, 76.2, P(0, 0, 0), P(0, -7315.2, 0)), 19.05, "L3-1/2X3-1/2X5/16", 3, 76.2, new NodeEffortSet { LoadingCase = "D+L+T", Fx = 44480, Fz = -133450 });
            ((Units)joint.Units).DistanceType = 7;
            joint.SetJointParam(31.75, "VertEdgeDist");
            joint.SetJointParam(44.45, "VertEndDist");
            joint.SetJointParam(1, "WeldedAt");
            joint.SetJointParam(6.35, "WeldSizeMain");
            module = new ClipAngleDesign { Joint = joint };
            using (var page = new NAStandardDlg(false))
            {
                page.setJoint(module);
                ((ComboBox)page.Controls["DefaultNAStandard"]).SelectedItem = "ASD";
            }
            Assert.Equal(eJointStatus.JS_Ok, module.CheckJoint());
            Assert.Equal(2 * 250 * 228.6 * 7.9375 / 1.67, SteelChecksTests.Capacity(SteelChecksTests.Report(joint, module), "JCheck_ElementTensionYielding"), 3);
        }

        // The beam's web has its own top edge at the bolts, 40 mm to the angles' top plus the 75 mm
        // set-out above them (no cope, no cut back): its tear-out leaves each bolt's full bearing,
        // 0.75 x 5.1 x 450 x 3 x 2.4 x 20 (holes of 22 mm), the angles' 40 mm edge limiting only
        // them; and its block shear runs from 115 mm over the rows: Agv (115 + 160) x 5.1, Ant
        // (65 - 11) x 5.1, 0.75 x (0.6 x 345 x Agv + 450 x Ant), below rupture's 0.6 x 450 x Anv.
        [Fact]
        public void BeamsWebIsCheckedFromItsOwnTopEdge()
        {
            StressModuleJoint joint = TensionJoint();
            joint.SetJointParam(0.0, "CutBack");
            var module = new ClipAngleDesign { Joint = joint };
            module.CheckJoint();
            string rtf = SteelChecksTests.Report(joint, module);
            string sec = rtf.Substring(rtf.IndexOf("{\\b JCheck_BoltCheckingOnSecondary}", StringComparison.Ordinal));
            Assert.Equal(0.75 * 5.1 * 450 * 3 * 2.4 * 20, SteelChecksTests.Capacity(sec, "JCheck_BoltBearing"), 3);
            Assert.Equal(0.75 * (0.6 * 345 * 275 * 5.1 + 450 * 54 * 5.1), SteelChecksTests.Capacity(rtf, "JCheck_BeamBlockShear"), 3);
        }

        // The job on a joint in inches (key 7) whose angles are welded to the girder, checked under
        // ASD: a W21X44 girder and a W14X22 beam sloped 3:12, tops flush, two L4X4X3/8 with four
        // A325 7/8 in bolts at 3 in on the beam. The beam's shear pulls on the girder's face,
        // V x 3 / sqrt(153), and takes the girder's face V x 12 / sqrt(153); the welds, not bolts,
        // carry that tension to the girder, so the joint passes.
        [Fact]
        public void AnglesWeldedToTheGirderTakeASlopedBeamsPullWithoutBolts()
        {
            Tables();
            DSCPROFILESACCESSCOMLib.ProfType.Sections["L|L4X4X3/8"] = new ProfType { Height = 101.6, Width = 101.6, WebThickness = 9.525, FlangeThickness = 9.525 };
            var joint = ClipJoint("G5-B9", W("W21X44", 525.78, 165.1, 8.89, 11.43, 88.9, P(0, -6096, 0), P(0, 6096, 0)), W("W14X22", 347.98, 127, 5.842, 8.509, 69.85, P(0, 0, 88.9), P(9144, 0, 88.9 + 2286)), 22.225, "L4X4X3/8", 4, 76.2, new NodeEffortSet { LoadingCase = "D+L", Fz = -177900 });
            ((Units)joint.Units).DistanceType = 7;
            joint.SetJointParam(1, "WeldedAt");
            joint.SetJointParam(6.35, "WeldSizeMain");
            var module = new ClipAngleDesign { Joint = joint };
            using (var page = new NAStandardDlg(false))
            {
                page.setJoint(module);
                ((ComboBox)page.Controls["DefaultNAStandard"]).SelectedItem = "ASD";
            }
            Assert.Equal(eJointStatus.JS_Ok, module.CheckJoint());
            string rtf = SteelChecksTests.Report(joint, module);
            Assert.Contains("JCheck_ElementTensionYielding: " + Math.Round(177900 * 3 / Math.Sqrt(153), 3).ToString(System.Globalization.CultureInfo.InvariantCulture) + " <= ", rtf);
            Assert.Contains("JCheck_AngleShearYielding: " + Math.Round(177900 * 12 / Math.Sqrt(153), 3).ToString(System.Globalization.CultureInfo.InvariantCulture) + " <= ", rtf);
            Assert.DoesNotContain("JCheck_BoltTension: ", rtf);
        }

        // The jobs on a girder with a W310x39 beam on each side (120 and 90 kN): the double-sided
        // clip angle's and end plate's presize, whose bolts pass through three parts (the two
        // sides' angles or plates and the girder), end JS_Ok. The clip angles' bolts on the girder
        // bear on the four L89x89 angles, 3 bolts each; the end plates' 12 bolts (3 rows, 2
        // columns, 2 plates) shear at phi Fnv Ab.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DoubleSidedJointsArePresizedWithBoltsThroughThreeParts(bool endPlate)
        {
            Tables();
            // The end plates' two gauge types: 10 mm plates, one bolt a side, 90 mm apart.
            for (int type = 0; type < 2; type++)
                AstorJointsCalculation.Instance.EndPlateGauges[type] = new AstorJointsCalculation.EndPlateGauge { PlateThickness = 10, BoltsPerSide = 1, GaugeDistance = 90, Rows = 1, IntermediateDistance = 35 };
            var joint = ClipJoint("G7", W("W460x60", 455, 153, 8.0, 13.3, 90, P(0, 5000, 0), P(0, -5000, 0)), W("W310x39", 310, 165, 5.8, 9.7, 90, P(0, 0, 0), P(-7500, 0, 0)), 19.0, "L89x89", 3, 75.0, new NodeEffortSet { LoadingCase = "D+L", Fz = -120000 });
            var second = W("W310x39", 310, 165, 5.8, 9.7, 90, P(0, 0, 0), P(6000, 0, 0));
            joint.InputObjects.Add(second);
            joint.NodeEffortSets[second.Id.ToString()] = new List<NodeEffortSet> { new NodeEffortSet { LoadingCase = "D+L", Fz = -90000 } };
            joint.SetJointParam(3, endPlate ? "NoBoltsGr1" : "NoBoltsGroup1");
            joint.SetJointParam(75.0, endPlate ? "SpacingGr1" : "SpacingGroup1");
            INodeStressAppModule module = endPlate ? new DoubleSideEndPlateDesign { Joint = joint } : (INodeStressAppModule)new DoubleSideClipAngleDesign { Joint = joint };
            Assert.Equal(eJointStatus.JS_Ok, endPlate ? ((DoubleSideEndPlateDesign)module).PresizeJoint() : ((DoubleSideClipAngleDesign)module).PresizeJoint());
            string rtf = SteelChecksTests.Report(joint, module);
            if (endPlate)
                Assert.Equal(0.75 * 372 * Math.PI * 19 * 19 / 4 * 12, SteelChecksTests.Capacity(rtf, "JCheck_BoltShear"), 3);
            else
                Assert.Equal(0.75 * 4 * 3 * 2.4 * 19 * 7.9 * 400, SteelChecksTests.Capacity(rtf, "JCheck_BoltBearing"), 3);
        }

        // A joint without load cases is rejected by the check and by the presize, and its report,
        // RTF and then HTML as the settings page chooses, ends failed.
        [Fact]
        public void JointWithoutLoadCasesIsRejectedAndItsReportEndsFailed()
        {
            StressModuleJoint joint = Joint();
            joint.NodeEffortSets.Clear();
            var module = new ClipAngleDesign { Joint = joint };
            Assert.Equal(eJointStatus.kJointStatusRejected, module.CheckJoint());
            Assert.EndsWith("{\\b JCheck_Failed}\\par\n}", SteelChecksTests.Report(joint, module));
            using (var page = new NAStandardDlg(false))
            {
                page.setJoint(module);
                ((ComboBox)page.Controls["ReportFormat"]).SelectedItem = "HTML";
            }
            Assert.Equal(eJointStatus.kJointStatusRejected, module.PresizeJoint());
            Assert.EndsWith("<h3>JCheck_Failed</h3></body></html>", File.ReadAllText(joint.GetModuleOutputFileName(module) + ".html"));
        }
    }
}
