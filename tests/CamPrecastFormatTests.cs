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
        private static AssemblyInstance StudWallAssembly(string model = "shopdrawing.json")
        {
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", model)));
            ExampleHost.Program.ShowInUI(session, document);
            session.Application.ActiveAddInId = new AddInId(Guid.NewGuid()) { Name = "Precast" };
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(30L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(30L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                assembly.save(new ItAssembly(ProductType.Wall_Manufactured_Single_Double));
                // the precast part data with the layer each part is made of, as the precast update stores it
                foreach (var part in assembly.getParts())
                {
                    part.save(new ItBasePart(ProductType.Wall_Manufactured_Single_Double));
                    part.setPartIndex();
                }
                // the drawing date as the CAM settings panels store it
                var config = new Jalranix.ZALRERIO.Config.ItConfig(document);
                var settings = config.GetOrCreate();
                // Each format has its own DrawingDate node: setting only the UXML one is enough to
                // change what the UXML file holds.
                foreach (var format in new[] { "UXML", "Unitechnik60" })
                {
                    // Day.month.year form: UXML reads it back as a DateTime, and the fixed-width
                    // header carries it as written.
                    settings.rootNode["//CAMExport/" + format]["DrawingDate"].value = "14.12.2026";
                }
                config.setConfigData(settings);
                t.Commit();
            }
            return assembly;
        }

        private static DirectoryInfo NewDirectory()
        {
            // A unique directory per test, so the existing-file handling only meets files the test
            // wrote itself.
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
            // The last argument puts the file into a folder named after the format, under the
            // target directory.
            Assert.Equal(MivoVel.CmdResult.Succeeded, ExporterUtils.DoExport(options, new[] { assembly }, ref message, out bool cancel, true));
            Assert.False(cancel);

            // The options still hold the chosen root afterwards, so a following format makes its
            // folder beside this one, not inside it.
            Assert.Equal(dir.FullName, options.TargetDirectory.FullName);
            // Single: the export makes exactly one folder.
            Assert.Equal("UXML V7.0.1", dir.GetDirectories().Single().Name);

            UxmlDocument uxml;
            using (var reader = File.OpenText(Path.Combine(dir.FullName, "UXML V7.0.1", assembly.Name + ".uxml")))
            {
                // Read through XmlSerializer, so the file must match the shape of UxmlDocument or
                // this throws.
                uxml = (UxmlDocument)new System.Xml.Serialization.XmlSerializer(typeof(UxmlDocument)).Deserialize(reader);
            }
            Assert.Equal("701", uxml.DocumentData.Version);
            var order = uxml.OrderList.Single();

            var slabDate = order.SlabDates.Single();
            Assert.Equal(assembly.Name, slabDate.ElementName);
            Assert.Equal(new DateTime(2026, 12, 14), slabDate.SketchDate);
        }

        [Fact]
        public void DrawingDateInAnotherFormatIsWrittenEmptyInTheUxmlFile()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var assembly = StudWallAssembly();
            Document document = assembly.Document;
            using (var t = new Transaction(document, "Drawing date"))
            {
                t.Start();
                var config = new Jalranix.ZALRERIO.Config.ItConfig(document);
                var settings = config.GetOrCreate();
                // Year-month-day is not the form the export reads, so the date is written empty.
                settings.rootNode["//CAMExport/UXML"]["DrawingDate"].value = "2026-12-14";
                config.setConfigData(settings);
                t.Commit();
            }
            var dir = NewDirectory();
            var options = new CamExportOptions { TargetDirectory = dir, FileFormat = CamFileFormat.UXML701, OverwriteMode = CamIntOverwriteMode.Overwrite };
            string message = string.Empty;

            Assert.Equal(MivoVel.CmdResult.Succeeded, ExporterUtils.DoExport(options, new[] { assembly }, ref message, out bool cancel));

            // Without the format-folder argument the file lands in the target directory itself.
            string file = Path.Combine(dir.FullName, assembly.Name + ".uxml");
            // The element is still written, only empty; SCETCH_DATE is the name the file uses.
            Assert.Contains("<SCETCH_DATE />", File.ReadAllText(file));
            UxmlDocument uxml;
            using (var reader = File.OpenText(file))
            {
                uxml = (UxmlDocument)new System.Xml.Serialization.XmlSerializer(typeof(UxmlDocument)).Deserialize(reader);
            }
            // Deserialized, the empty element gives a null date rather than a default DateTime.
            Assert.Null(uxml.OrderList.Single().SlabDates.Single().SketchDate);
        }

        [Fact]
        public void RebarExportStopsWhenAFileMayNotBeOverwrittenAndGoesOnPastASkippedOne()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", "rebarcam-wall-mm.json")));
            ExampleHost.Program.ShowInUI(session, document);
            session.Application.ActiveAddInId = new AddInId(Guid.NewGuid()) { Name = "Precast" };
            // as the CAM export command sets it when it starts
            ItGlobals.ActiveDocument = document;
            var barType = (Autodesk.Revit.DB.Structure.RebarBarType)document.GetElement(new ElementId(81L));
            // two assemblies of one straight bar each in the wall
            var assemblies = new List<AssemblyInstance>();
            using (var t = new Transaction(document, "Cages"))
            {
                t.Start();
                barType.AddParameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM.ToString(), StorageType.ElementId).Set(new ElementId(22L));
                // Bars run 4 ft along X from x = 1 and x = 10, so they span 1 to 5 and 10 to 14 ft
                // and do not overlap.
                foreach (double x in new[] { 1.0, 10.0 })
                {
                    var bar = Autodesk.Revit.DB.Structure.Rebar.CreateFromCurves(document, Autodesk.Revit.DB.Structure.RebarStyle.Standard, barType,
                        document.GetElement(new ElementId(30L)), XYZ.BasisY, new List<Curve> { Line.CreateBound(new XYZ(x, 6.5, 1), new XYZ(x + 4, 6.5, 1)) }, null, true, true);
                    // Each bar gets its own assembly, so each format should give two files.
                    assemblies.Add(AssemblyInstance.Create(document, new List<ElementId> { bar.Id }, new ElementId(BuiltInCategory.OST_Rebar)));
                }
                t.Commit();
            }

            // the first assembly's file is there already: the export is cancelled there, or that file is skipped
            foreach (var (format, ext) in new[] { (CamFileFormat.PXML13, ".pxml"), (CamFileFormat.UXML701, ".uxml") })
            {
                // Cancel stops at the existing first file and never writes the second; Reject
                // skips that file, writes the second and still counts as success.
                foreach (var (mode, result, secondWritten) in new[] { (CamIntOverwriteMode.Cancel, MivoVel.CmdResult.Cancelled, false), (CamIntOverwriteMode.Reject, MivoVel.CmdResult.Succeeded, true) })
                {
                    // A new directory per round, so the second file of a Reject round cannot show
                    // up in the next one.
                    var dir = NewDirectory();
                    var first = Path.Combine(dir.FullName, assemblies[0].Name + ext);
                    File.WriteAllText(first, "kept");
                    var options = new CamExportOptions { TargetDirectory = dir, FileFormat = format, OverwriteMode = mode, ExportRebarWithGenCam = true };
                    string message = string.Empty;

                    Assert.Equal(result, ExporterUtils.DoExport(options, assemblies, ref message, out bool cancel));
                    // Under both modes the existing file keeps its content.
                    Assert.Equal("kept", File.ReadAllText(first));
                    Assert.Equal(secondWritten, File.Exists(Path.Combine(dir.FullName, assemblies[1].Name + ext)));
                }
            }
        }

        [Fact]
        public void PrecastWallAssemblyIsExportedToTheFixedWidthFormatInItsFormatFolder()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var assembly = StudWallAssembly("cam-precast-wall.json");
            var dir = NewDirectory();
            var options = new CamExportOptions { TargetDirectory = dir, FileFormat = CamFileFormat.Unitechnik60, OverwriteMode = CamIntOverwriteMode.Overwrite };
            string message = string.Empty;

            Assert.Equal(MivoVel.CmdResult.Succeeded, ExporterUtils.DoExport(options, new[] { assembly }, ref message, out bool cancel, true));
            Assert.False(cancel);

            // read back by its records: a block is its keyword, the version, then its lines up to END
            string[] lines = File.ReadAllLines(Path.Combine(dir.FullName, "Unitechnik V6", assembly.Name + ".uni"));
            // Matches are exact: SkipWhile finds the first line equal to the keyword, Skip(2)
            // drops it and the version line, and TakeWhile stops at a line that is just END.
            List<string> Block(string keyword) => lines.SkipWhile(l => l != keyword).Skip(2).TakeWhile(l => l != "END").ToList();
            Assert.Equal(new[] { "HEADER__", "600" }, lines.Take(2));
            var header = Block("HEADER__");
            // The drawing date set in StudWallAssembly, as it was stored.
            Assert.Equal("14.12.2026", header[13]);
            // a solid wall (product 09): the concrete shell is a layer of type 00, the insulation one of type 02
            Assert.Equal("09", header[0].Substring(21 + 6 + 5 + 9, 2));
            var slab = Block("SLABDATE");
            // Two layer lines follow.
            Assert.Equal("02", slab[2]);
            Assert.StartsWith("01 00 150 Concrete C30/37", slab[3]);
            Assert.StartsWith("02 02 050 Insulation EPS", slab[4]);
            // 6 m x 3 m on the pallet: one contour of four edges
            Assert.StartsWith("06000 03000 ", slab[5]);
            var contour = Block("CONTOUR_");
            // The edge count 04 in the second line matches the four S lines counted below.
            Assert.Equal(new[] { "01", "01 00 04" }, contour.Take(2));
            Assert.Equal(4, contour.Count(l => l.StartsWith("S ")));
            // Trailing blank lines are skipped; the last real line closes the header.
            Assert.Equal("END HEADER__", lines.Last(l => l.Length > 0));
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
            // Besides the kept file nothing was written, not even under another name.
            Assert.Single(dir.GetFiles());
        }

        [Fact]
        public void ExistingFileIsLeftAloneWhenTheOverwritePromptIsAnsweredNo()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var assembly = StudWallAssembly();
            var dir = NewDirectory();
            var file = Path.Combine(dir.FullName, assembly.Name + ".uxml");
            File.WriteAllText(file, "kept");
            // Ask opens a prompt that blocks DoExport until it is answered.
            var options = new CamExportOptions { TargetDirectory = dir, FileFormat = CamFileFormat.Uxml, OverwriteMode = CamIntOverwriteMode.Ask };
            string message = string.Empty;

            // the user answers the overwrite prompt (Yes, Cancel, yes to all) with Cancel
            string prompt = null;
            List<string> buttons = null;
            // A Windows Forms timer ticks on this thread; the modal prompt's message loop keeps it
            // ticking while DoExport waits.
            var user = new System.Windows.Forms.Timer { Interval = 50 };
            user.Tick += (s, e) =>
            {
                var form = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault();
                // Ticks before the prompt is visible do nothing, and the timer keeps polling.
                if (form == null || !form.Visible)
                {
                    return;
                }
                // Stopped first, so a later tick cannot press a button a second time.
                user.Stop();
                prompt = form.Controls.Find("mainContent", true).FirstOrDefault()?.Text;
                // Buttons are found by control name; No is expected to be absent.
                buttons = new[] { "CommandLink1", "Yes", "No", "Cancel" }.Where(name => form.Controls.Find(name, true).Any()).ToList();
                (form.Controls.Find("Cancel", true).FirstOrDefault() as System.Windows.Forms.Button)?.PerformClick();
            };
            user.Start();
            var result = ExporterUtils.DoExport(options, new[] { assembly }, ref message, out bool cancel);
            user.Dispose();

            Assert.Contains(assembly.Name + ".uxml", prompt);
            Assert.Equal(new[] { "CommandLink1", "Yes", "Cancel" }, buttons);
            // Cancel in the prompt stops the whole export: a Cancelled result, cancel set, and the
            // file untouched.
            Assert.Equal(MivoVel.CmdResult.Cancelled, result);
            Assert.True(cancel);
            Assert.Equal("kept", File.ReadAllText(file));
            Assert.Single(dir.GetFiles());
        }
    }
}
