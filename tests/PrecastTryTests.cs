using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Xunit;
using static Tests.PrecastJobs;

namespace Tests
{
    /// <summary>
    /// Precast jobs tried on models of their own, right after the commands' expiry check (as
    /// PrecastCommandJobsTests starts them), for faults the other precast tests do not reach.
    /// </summary>
    [Collection("precast core")]
    public class PrecastTryTests
    {
        private static (ExampleHost.Session, Document) Open(string name)
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            return PrecastJobs.Open(name);
        }

        [Fact]
        public void SplitCutsWallsWhoseThicknessTheirTypeGivesAndWhoseCoversAreSet()
        {
            // Two walls at right angles of a type of concrete and plaster, each with its covers
            // (as every wall of the host has); the model gives their thickness by the type only.
            var (session, document) = Open("try-walls.json");
            document.SelectedIds.AddRange(new[] { new ElementId(30L), new ElementId(31L) });
            Succeeds<Form>(new CmdSplit(), session, document);

            // The concrete layer of each is cut into panels, each in a solid-wall assembly of its own.
            List<AssemblyInstance> assemblies = new[] { 30L, 31L }.SelectMany(wall => PartUtils.GetAssociatedParts(document, new ElementId(wall), false, true))
                .Select(document.GetElement).Where(p => p.AssemblyInstanceId != ElementId.InvalidElementId).Select(p => (AssemblyInstance)document.GetElement(p.AssemblyInstanceId)).ToList();
            Assert.Equal(3, assemblies.Select(a => a.Id).Distinct().Count());
            Assert.All(assemblies, a => Assert.Equal(ProductType.SolidWall, a.productType()));
        }
    }
}
