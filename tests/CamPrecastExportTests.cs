using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.MachineData;
using Xunit;

namespace Tests
{
    /// <summary>CAM export of precast assemblies (043), behind the expiry check.</summary>
    [Collection("precast core")]
    public class CamPrecastExportTests
    {
        [Fact]
        public void PrecastWallAssemblyIsExportedAsPxml()
        {
            // The test fails here unless the expiry check reports true, so nothing after this line
            // runs without it.
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", "shopdrawing.json")));
            ExampleHost.Program.ShowInUI(session, document);
            session.Application.ActiveAddInId = new AddInId(Guid.NewGuid()) { Name = "Precast" };
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                // Parts must be made from element 30 before GetAssociatedParts can return them for
                // the assembly.
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(30L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(30L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                assembly.save(new ItAssembly(ProductType.Wall_Manufactured_Single_Double));
                t.Commit();
            }
            // A fresh directory per run keeps the Single file lookup below from meeting files of
            // earlier runs.
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            dir.Create();
            var options = new CamExportOptions { TargetDirectory = dir, FileFormat = CamFileFormat.PXML13, OverwriteMode = CamIntOverwriteMode.Overwrite };
            string message = string.Empty;

            var result = CamExporter.Export(ref message, new[] { assembly }, options, out bool cancel);

            Assert.Equal(MivoVel.CmdResult.Succeeded, result);
            Assert.False(cancel);
            // The file lands in the target directory itself, named after the assembly, and only
            // once.
            var file = dir.GetFiles(assembly.Name + ".pxml").Single();
            var xml = System.Xml.Linq.XDocument.Load(file.FullName);
            var product = xml.Descendants().Single(e => e.Name.LocalName == "Product");
            // a stud wall (product code 9) of 6 ft x 3 ft, 0.2 ft thick, lying on the pallet (mm)
            Assert.Equal("09", product.Elements().Single(e => e.Name.LocalName == "ProductType").Value);
            var lot = product.Descendants().Single(e => e.Name.LocalName == "Outline" && e.Elements().Any(c => c.Name.LocalName == "Type" && c.Value == "lot"));
            // 0.2 ft x 304.8 = 60.96 mm. Invariant culture because the file writes a period as
            // decimal point.
            Assert.Equal(60.96, double.Parse(lot.Elements().Single(e => e.Name.LocalName == "Height").Value, System.Globalization.CultureInfo.InvariantCulture), 3);
            var vertices = lot.Descendants().Where(e => e.Name.LocalName == "SVertex")
                .Select(v => (x: double.Parse(v.Elements().Single(c => c.Name.LocalName == "X").Value, System.Globalization.CultureInfo.InvariantCulture),
                              y: double.Parse(v.Elements().Single(c => c.Name.LocalName == "Y").Value, System.Globalization.CultureInfo.InvariantCulture))).ToList();
            Assert.Equal(4, vertices.Count);
            // 6 ft x 304.8 = 1828.8 mm across x; 3 ft gives 914.4 mm across y.
            Assert.Equal(1828.8, vertices.Max(v => v.x) - vertices.Min(v => v.x), 3);
            Assert.Equal(914.4, vertices.Max(v => v.y) - vertices.Min(v => v.y), 3);
        }
    }
}
