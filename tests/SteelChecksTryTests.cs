using System.IO;
using System.Linq;
using AdvanceSteel.ConnectionAutomation;
using AstSTEELAUTOMATIONLib;
using Document = Autodesk.Revit.DB.Document;
using NAJointDesign;
using Xunit;

namespace Tests
{
    /// <summary>The joint checks and the structural types node on a joint and a model as a user has them: the joint's shear plate created, a family's material on its type.</summary>
    public class SteelChecksTryTests
    {
        private static IVector3d V(double x, double y, double z) { var v = new DSCGEOMCOMLib.Vector3d(); v.Create(x, y, z); return v; }

        // The shear plate's check takes the created plate's material and its height at the girder's
        // face as the weld's length (0.6 FEXX 0.707 w L, phi 0.75).
        [Fact]
        public void ShearPlateCheckWeldsTheCreatedPlatesHeightAtTheGirder()
        {
            StressModuleJoint joint = SteelChecksTests.Joint();
            var cs = new DSCGEOMCOMLib.CS3d();
            var origin = new DSCGEOMCOMLib.Point3d();
            origin.Create(4.75 + 60, 3.45 + 5, 0); // on the beam's web, from the girder's web face
            cs.Origin = origin; cs.XAxis = V(1, 0, 0); cs.YAxis = V(0, 0, -1); cs.ZAxis = V(0, 1, 0);
            ((AstObjectsArr)joint.CreatedObjects).Add(new Plate { Length = 120, Width = 300, Thickness = 10, DefinitionPlaneCS = cs, Material = "A992", RoleObject = new Role { Name = "LugPlate#1" } });

            var module = new ShearPlateDesign { Joint = joint };
            Assert.Equal(eJointStatus.kJointStatusAccepted, module.CheckJoint());
            Assert.Equal(0.75 * 0.6 * 482 * 0.707 * 8 * 300, SteelChecksTests.Capacity(SteelChecksTests.Report(joint, module), "JCheck_WeldStrength"), 3);
        }

        // A family whose type is concrete is no steel section, though its instance names no material.
        [Fact]
        public void StructuralDataTypesLeavesOutAFamilyWhoseTypeIsConcrete()
        {
            var session = ExampleHost.Program.Start(TextWriter.Null);
            Document doc = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("steel", "try-frame.json")));
            ExampleHost.Program.ShowInUI(session, doc);

            var node = new StructuralDataTypes();
            Assert.Equal(new[] { "Any | Any", "W Shapes | W410x60", "W Shapes | W610x101" }, node.Items.Select(i => i.Name));
            node.Dispose();
        }
    }
}
