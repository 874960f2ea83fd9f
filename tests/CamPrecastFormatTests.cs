using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.MachineData;
using Jalranix.ZALRERIO.MachineData.UXML;
using Xunit;

namespace Tests
{
    /// <summary>CAM export of a precast wall assembly (043) to UXML in its format folder, and the overwrite choice; behind the expiry check.</summary>
    [Collection("precast core")]
    public class CamPrecastFormatTests
    {
        /// <summary>The stud wall of the shop-drawing model as a manufactured wall assembly.</summary>
        private static AssemblyInstance StudWallAssembly()
        {
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", "shopdrawing.json")));
            ExampleHost.Program.ShowInUI(session, document);
            session.Application.ActiveAddInId = new AddInId(Guid.NewGuid()) { Name = "Precast" };
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(30L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(30L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                assembly.save(new ItAssembly(ProductType.Wall_Manufactured_Single_Double));
                // the drawing date as the CAM settings panels store it
                var config = new Jalranix.ZALRERIO.Config.ItConfig(document);
                var settings = config.GetOrCreate();
                foreach (var format in new[] { "UXML" })
                {
                    settings.rootNode["//CAMExport/" + format]["DrawingDate"].value = "14.12.2026";
                }
                config.setConfigData(settings);
                t.Commit();
            }
            return assembly;
        }

        private static DirectoryInfo NewDirectory()
        {
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            dir.Create();
            return dir;
        }

        [Fact]
        public void PrecastWallAssemblyIsExportedToUxmlInItsFormatFolder()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var assembly = StudWallAssembly();
            var dir = NewDirectory();
            var options = new CamExportOptions { TargetDirectory = dir, OverwriteMode = CamIntOverwriteMode.Overwrite };
            string message = string.Empty;

            // as the CAM export command runs each chosen format when several are chosen
            options.FileFormat = CamFileFormat.UXML701;
            Assert.Equal(MivoVel.CmdResult.Succeeded, ExporterUtils.DoExport(options, new[] { assembly }, ref message, out bool cancel, true));
            Assert.False(cancel);

            Assert.Equal(dir.FullName, options.TargetDirectory.FullName);
            Assert.Equal("UXML V7.0.1", dir.GetDirectories().Single().Name);

            UxmlDocument uxml;
            using (var reader = File.OpenText(Path.Combine(dir.FullName, "UXML V7.0.1", assembly.Name + ".uxml")))
            {
                uxml = (UxmlDocument)new System.Xml.Serialization.XmlSerializer(typeof(UxmlDocument)).Deserialize(reader);
            }
            Assert.Equal("701", uxml.DocumentData.Version);
            var order = uxml.OrderList.Single();

            var slabDate = order.SlabDates.Single();
            Assert.Equal(assembly.Name, slabDate.ElementName);
            Assert.Equal(new DateTime(2026, 12, 14), slabDate.SketchDate);
        }

        [Fact]
        public void ExistingFileIsLeftAloneWhenOverwritingIsRefused()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var assembly = StudWallAssembly();
            var dir = NewDirectory();
            var file = Path.Combine(dir.FullName, assembly.Name + ".uxml");
            File.WriteAllText(file, "kept");
            // the settings dialog's "overwrite existing files" left unchecked gives Reject
            var options = new CamExportOptions { TargetDirectory = dir, FileFormat = CamFileFormat.Uxml, OverwriteMode = CamIntOverwriteMode.Reject };
            string message = string.Empty;

            var result = ExporterUtils.DoExport(options, new[] { assembly }, ref message, out bool cancel);

            Assert.Equal(MivoVel.CmdResult.Succeeded, result);
            Assert.False(cancel);
            Assert.Equal("kept", File.ReadAllText(file));
            Assert.Single(dir.GetFiles());
        }
    }
}
