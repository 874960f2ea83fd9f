using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AdvanceSteel.ConnectionAutomation;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using Document = Autodesk.Revit.DB.Document;
using Dynamo.Engine;
using JointDesignUtils;
using NAJointDesign;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The joint-design checks on a joint of a W530 girder and a W360 beam with bolts and welds set
    /// and two detailed load cases on the beam, and a drop-down node on a frame with structural
    /// families.
    /// </summary>
    public class SteelChecksTests
    {
        private static IPoint3d P(double x, double y, double z) { var p = new DSCGEOMCOMLib.Point3d(); p.Create(x, y, z); return p; }

        internal static StressModuleJoint Joint(double angleThickness = 9.5)
        {
            Material.Add(new Material { MaterialName = "A992", Fy = 345, Fu = 450 });
            Material.Add(new Material { MaterialName = "ASTMA36", Fy = 250, Fu = 400 });
            ASDefaultsProvider.Instance.SetDefault(200, "Material", "ASTMA36");
            ASDefaultsProvider.Instance.SetDefault(300, "Material", "ASTMA36");
            ASDefaultsProvider.Instance.SetDefault(300, "Thickness", 10.0);
            ASDefaultsProvider.Instance.SetDefault(401, "Norm", "A325");
            ASDefaultsProvider.Instance.SetDefault(401, "Material", "8.8");
            ASDefaultsProvider.Instance.SetDefault(401, "HoleTolerance", 2.0);
            // The joint-calculation tables hold stresses in kPa.
            AstorJointsCalculation.Instance.NominalShearStresses["A325|N"] = 372000;
            AstorJointsCalculation.Instance.NominalShearStresses["A325|X"] = 469000;
            AstorJointsCalculation.Instance.BoltTensileStresses["A325|8.8|22"] = 620000;
            AstorJointsCalculation.Instance.ElectrodeStrengths["E70"] = 482000;
            AstorJointsCalculation.Instance.Configurations[1] = new AstorJointsCalculation.Configuration { Fexx = "E70" };
            DSCPROFILESACCESSCOMLib.ProfType.Sections["L|L102x89"] = new ProfType { Height = 102, Width = 89, WebThickness = angleThickness, FlangeThickness = angleThickness };

            string folder = Path.Combine(Path.GetTempPath(), "steelchecks_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var joint = new StressModuleJoint { JointName = "J2", OutputFolder = folder, UseDetailedTorsors = true };
            var girder = new Beam(P(0, -4000, 0), P(0, 4000, 0), new ProfType { Height = 528, Width = 209, WebThickness = 9.5, FlangeThickness = 13.3, W1 = 100, SectionName = "W530x82", SectionGroup = "W" }, 345) { Material = "A992" };
            var beam = new Beam(P(0, 0, 0), P(7000, 0, 0), new ProfType { Height = 352, Width = 171, WebThickness = 6.9, FlangeThickness = 9.8, W1 = 90, SectionName = "W360x45", SectionGroup = "W" }, 345) { Material = "A992" };
            joint.InputObjects.Add(girder);
            joint.InputObjects.Add(beam);
            joint.NodeEffortSets[beam.Id.ToString()] = new System.Collections.Generic.List<NodeEffortSet>
            {
                new NodeEffortSet { LoadingCase = "1.2D+1.6L", Fx = 20000, Fz = -146000 },
                new NodeEffortSet { LoadingCase = "1.4D", Fx = -5000, Fz = -98000 },
            };
            joint.SetJointParam(22.0, "BoltsDiameter");
            joint.SetJointParam("A325", "BoltsStandard");
            joint.SetJointParam(8.0, "WeldThickMainWeb");
            joint.SetJointParam("L", "AngleType");
            joint.SetJointParam("L102x89", "AngleSize");
            joint.SetJointParam(3, "VertNoBoltsGr1");
            joint.SetJointParam(3, "Gr1NoLines");
            return joint;
        }

        internal static string Report(StressModuleJoint joint, object module) => File.ReadAllText(joint.GetModuleOutputFileName((INodeStressAppModule)module) + ".rtf");

        /// <summary>The lines of a report's chapter (up to the next chapter).</summary>
        private static string Chapter(string rtf, string chapter)
        {
            int start = rtf.IndexOf("{\\b " + chapter + "}", StringComparison.Ordinal);
            Assert.True(start >= 0, chapter);
            int end = rtf.IndexOf("{\\b ", start + 4, StringComparison.Ordinal);
            return rtf.Substring(start, end - start);
        }

        /// <summary>The available strength written on a check line: "text: required &lt;= available : verdict".</summary>
        internal static double Capacity(string rtf, string check) =>
            double.Parse(Regex.Match(rtf, Regex.Escape(check) + @": [-0-9.]+ <= ([-0-9.E+]+) :").Groups[1].Value, CultureInfo.InvariantCulture);

        // The job: the clip-angle check on the girder side (bolts and angles on the main beam)
        // takes the beam's shear projected on the girder's face, for each load case; the beam's
        // web check takes the case's shear too.
        [Fact]
        public void ClipAngleGirderSideLinesCarryTheProjectedForces()
        {
            StressModuleJoint joint = Joint();
            var module = new ClipAngleDesign { Joint = joint };
            module.CheckJoint();
            string rtf = Report(joint, module);

            string[] bolts = Regex.Split(rtf, Regex.Escape("{\\b JCheck_BoltCheckingOnMain}")).Skip(1).ToArray();
            Assert.Equal(2, bolts.Length);
            Assert.Contains("JCheck_BoltShear: 146000 <= ", bolts[0]);
            Assert.Contains("JCheck_BoltShear: 98000 <= ", bolts[1]);
            Assert.Contains("JCheck_AngleShearYielding: 146000 <= ", Chapter(rtf, "JCheck_AngleCheckingOnMainBeam"));
            Assert.Contains("JCheck_ProfileShear: 146000 <= 502761.6 : JCheck_Passed", rtf);
            Assert.Contains("JCheck_ProfileShear: 98000 <= 502761.6 : JCheck_Passed", rtf);
        }

        // The job: the shear plate's check and presize read the beam's load cases.
        [Fact]
        public void ShearPlateCheckAndPresizeRunOnTheBeamsForces()
        {
            StressModuleJoint joint = Joint();
            var module = new ShearPlateDesign { Joint = joint };
            Assert.Equal(eJointStatus.kJointStatusAccepted, module.CheckJoint());
            string rtf = Report(joint, module);
            Assert.DoesNotContain("JCheck_NoInputForces", rtf);
            Assert.Contains("JCheck_PlateShearYielding: 146000 <= ", rtf);
            Assert.Contains("JCheck_PlateShearYielding: 98000 <= ", rtf);

            // A 3 mm plate is too thin for the first case: presize thickens it until the plate passes.
            joint.SetJointParam(3.0, "PlateThickness");
            module.PresizeJoint();
            rtf = Report(joint, module);
            Assert.DoesNotContain("JCheck_NoInputForces", rtf);
            bool exists = false;
            double thickness = Convert.ToDouble(joint.GetJointParam("PlateThickness", ref exists));
            Assert.InRange(thickness, 4.0, 12.0);
            Assert.Contains("JCheck_PlateShearYielding: 146000 <= ", rtf);
        }

        // The job: shear yielding, rupture and the weld's strength are the strengths of the joint's
        // parts and grow with the plate, the angle and the weld.
        [Fact]
        public void ShearYieldingRuptureAndWeldCapacitiesGrowWithTheSizes()
        {
            string Plate(double thickness, double weld)
            {
                StressModuleJoint joint = Joint();
                joint.SetJointParam(thickness, "PlateThickness");
                joint.SetJointParam(weld, "WeldThickMainWeb");
                var module = new ShearPlateDesign { Joint = joint };
                module.CheckJoint();
                return Report(joint, module);
            }
            string Angle(double thickness)
            {
                StressModuleJoint joint = Joint(thickness);
                var module = new ClipAngleDesign { Joint = joint };
                module.CheckJoint();
                return Chapter(Report(joint, module), "JCheck_AngleCheckingOnMainBeam");
            }

            string thin = Plate(8, 5), thick = Plate(12, 8);
            foreach (string check in new[] { "JCheck_PlateShearYielding", "JCheck_PlateShearRupture", "JCheck_WeldStrength" })
            {
                Assert.True(Capacity(thin, check) > 0, check);
                Assert.True(Capacity(thick, check) > Capacity(thin, check), check);
            }
            // Shear yielding, phi 0.6 Fy h t, is proportional to the plate's thickness.
            Assert.Equal(12.0 / 8.0, Capacity(thick, "JCheck_PlateShearYielding") / Capacity(thin, "JCheck_PlateShearYielding"), 9);

            string thinAngle = Angle(6.4), thickAngle = Angle(9.5);
            foreach (string check in new[] { "JCheck_AngleShearYielding", "JCheck_AngleShearRupture" })
            {
                Assert.True(Capacity(thinAngle, check) > 0, check);
                Assert.True(Capacity(thickAngle, check) > Capacity(thinAngle, check), check);
            }
        }

        // A joint without a stored bolt check method takes the configuration's method (here the
        // elastic method, 1) and stores it, in each module that reads the configuration.
        [Fact]
        public void AJointWithoutAStoredBoltCheckMethodTakesTheConfiguredOne()
        {
            var clip = new ClipAngleDesign { Joint = Joint() };
            var plate = new ShearPlateDesign { Joint = Joint() };
            AstorJointsCalculation.Instance.Configurations[1].BoltCheckMethod = 1;
            try
            {
                clip.CheckJoint();
                plate.CheckJoint();
            }
            finally { AstorJointsCalculation.Instance.Configurations[1].BoltCheckMethod = 0; }
            foreach (INodeStressAppModule module in new INodeStressAppModule[] { clip, plate })
                Assert.Equal(1, Convert.ToInt32(module.Joint.GetJointNSAModuleSpecificData(module, "BoltCheckMethod")));
        }

        // The weld summary lists each weld once, however often the module checks the joint, and
        // after a weld presize that no size passes it lists the size restored on the joint.
        [Fact]
        public void TheWeldSummaryListsEachWeldOnceWithTheSizeOnTheJoint()
        {
            StressModuleJoint joint = Joint();
            var module = new ShearPlateDesign { Joint = joint };
            module.CheckJoint();
            module.CheckJoint();
            string welds = Chapter(Report(joint, module) + "{\\b ", "WeldsThickness");
            Assert.Single(Regex.Matches(welds, "JCheck_WeldCheckingOnMain:"));

            // 900 kN exceed the girder web's base metal (0.75 x 0.6 x 450 x 9.5 x the plate's
            // height) for every weld size: presize restores the 8 mm weld.
            joint.NodeEffortSets[joint.InputObjects[1].Id.ToString()] = new System.Collections.Generic.List<NodeEffortSet> { new NodeEffortSet { LoadingCase = "1.2D+1.6L", Fz = -900000 } };
            module.PresizeJoint();
            bool exists = false;
            Assert.Equal(8.0, Convert.ToDouble(joint.GetJointParam("WeldThickMainWeb", ref exists)));
            welds = Chapter(Report(joint, module) + "{\\b ", "WeldsThickness");
            Assert.Contains("JCheck_WeldCheckingOnMain: 8 mm", welds);
        }

        // The job: the design settings page shows the module's choices as the modules read them:
        // index 0 is LRFD and bolt threads excluded from the shear plane.
        [Fact]
        public void SettingsPageShowsLrfdAtIndexZeroAndItsChoiceReachesTheCheck()
        {
            StressModuleJoint joint = Joint();
            var module = new ShearPlateDesign { Joint = joint };
            using (var page = new NAStandardDlg(false))
            {
                page.setJoint(module);
                var standard = (ComboBox)page.Controls["DefaultNAStandard"];
                Assert.Equal("LRFD", standard.SelectedItem);
                Assert.Equal("Excluded", ((ComboBox)page.Controls["BoltThreadCondition"]).SelectedItem);

                standard.SelectedItem = "ASD";
            }
            module.CheckJoint();
            Assert.Contains("Standard_ASD", Report(joint, module));
        }

        // The job: the structural types drop-down lists each type of the model's steel framing and
        // column families, and outputs the chosen family and type names on its two ports.
        [Fact]
        public void StructuralDataTypesGivesTheFamilyAndTypeNamesOfTheModelsStructuralFamilies()
        {
            var session = ExampleHost.Program.Start(TextWriter.Null);
            Document doc = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("steel", "checks-frame.json")));
            ExampleHost.Program.ShowInUI(session, doc);

            var node = new StructuralDataTypes();
            Assert.Equal(new[] { "familyName", "typeName" }, node.OutPorts.Select(p => p.Name));
            Assert.Equal(new[] { "Any | Any", "HSS-Square-Column | HSS203x203x9.5", "W-Wide Flange | W360x45", "W-Wide Flange | W530x82" },
                node.Items.Select(i => i.Name));

            node.SelectedIndex = 2;
            object[] outputs = SteelAutomationTests.RunGraph(() => new EngineController().Execute(node));
            Assert.Equal(new object[] { "W-Wide Flange", "W360x45" }, outputs);
            node.Dispose(); // as the graph closes it: it no longer refreshes when a later document opens
        }
    }
}
