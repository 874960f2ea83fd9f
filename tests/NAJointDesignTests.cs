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
    public class NAJointDesignTests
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

        [Fact]
        public void ShearPlateCheckWritesTheStatusAndAReport()
        {
            string folder = Folder();
            var module = new ShearPlateDesign();
            module.Joint = Joint(folder);
            Forces(module, 50000);
            eJointStatus status = module.CheckJoint();
            // No bolt diameter nor weld is set on the joint: the bolt and weld checks fail.
            Assert.Equal(eJointStatus.kJointStatusRejected, status);
            string rtf = File.ReadAllText(Path.Combine(folder, "J1_ShearPlateDesign.rtf"));
            // Without detailed torsors the case is the beam's shear resistance, checked against the
            // beam web's shear strength 0.6 Fy H tw = 0.6 * 345 * 407 * 7.7.
            Assert.Contains("JCheck_ProfileShear: 648717.3 <= 648717.3 : JCheck_Passed", rtf);
            Assert.Contains("JointRejected", rtf);
            Assert.True(File.Exists(Path.Combine(folder, "J1_ShearPlateDesign.txt")));
        }

        [Fact]
        public void ShearPlatePresizeSetsThePlateFromThePresizeTable()
        {
            string folder = Folder();
            var module = new ShearPlateDesign();
            module.Joint = Joint(folder);
            AstorJointsCalculation.Instance.ShearPlatePresize.Clear();
            AstorJointsCalculation.Instance.ShearPlatePresize.Add(new AstorJointsCalculation.PresizeRow { UpTo = 10000, BoltDiameter = 22, PlateThickness = 10, Rows = 4, Distance = 40 });
            Forces(module, 50000);
            module.PresizeJoint();
            bool exists = false;
            // The table's 10 mm plate, 50 + 3 x 100 + 50 mm high, fails shear rupture under the
            // case (the beam's shear resistance, 648.7 kN): 0.75 x 0.6 x 450 x (400 - 4 x 24) x 10
            // = 615600; presize thickens it by 1 mm (677160).
            Assert.Equal(11.0, Convert.ToDouble(module.Joint.GetJointParam("PlateThickness", ref exists)));
        }

        [Fact]
        public void ShearPlateParametersDialogShowsAndWritesTheJointsParameters()
        {
            var module = new ShearPlateDesign();
            module.Joint = Joint(Folder());
            module.Joint.SetJointParam(3, "HorizNoBolts");
            var dlg = new ShearPlateParametersDlg();
            dlg.setJoint(module, false);
            dlg.Show();
            Assert.Equal("3", dlg.ValueOf("HorizNoBolts"));
            dlg.SetValue("HorizNoBolts", "4");
            dlg.Apply();
            dlg.Close();
            bool exists = false;
            Assert.Equal(4, module.Joint.GetJointParam("HorizNoBolts", ref exists));
        }
    }
}
