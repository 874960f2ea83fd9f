using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using Xunit;
using static Tests.PrecastJobs;

namespace Tests
{
    /// <summary>
    /// Precast jobs whose values are stored under one product name and read under another (007's
    /// ProductType): the solid-slab split, the CAM export of split wall panels and of an assembly
    /// made by hand; each command right after its expiry check, as PrecastCommandJobsTests runs them.
    /// </summary>
    [Collection("precast core")]
    public class PrecastNamesTests
    {
        /// <summary>The command after its expiry check, answering its dialog of type T by the given action and closing any other.</summary>
        private static void Run<T>(IItExternalCommand command, ExampleHost.Session session, Document document, Action<T> answer) where T : Form
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            Succeeds(command, session, document, answer);
        }

        private static List<Part> Parts(Document document, long host, Func<BoundingBoxXYZ, double> order) =>
            PartUtils.GetAssociatedParts(document, new ElementId(host), false, true).Select(document.GetElement).Cast<Part>()
                .OrderBy(p => order(p.get_BoundingBox(null))).ToList();

        [Fact]
        public void SplitCutsTheSolidFloorIntoElementsOfTheConfiguredWidthAndTheWallSelectedWithIt()
        {
            var (session, document) = Open("names-floor-wall.json", 30, 40);
            using (var t = new Transaction(document, "Settings"))
            {
                t.Start();
                // As the configuration dialog sets them: solid-slab elements of 1 m to 2.5 m, wall panels of at most 3.5 m.
                ItConfig.getSplittingNode(document, ProductType.SolidSlab, "MinElementWidth").value = 1.0.MeterToFeet().toStringCfg();
                ItConfig.getSplittingNode(document, ProductType.SolidSlab, "MaxElementWidth").value = 2.5.MeterToFeet().toStringCfg();
                ItConfig.getSplittingNode(document, ProductType.SolidWall, "MaxWallLength").value = 3.5.MeterToFeet().toStringCfg();
                // The lifters of both products: the model's lifting anchor.
                foreach (ProductType product in new[] { ProductType.SolidSlab, ProductType.SolidWall })
                {
                    ItCfgNode lifters = new ItConfig(document).GetOrCreate().rootNode[ItConfig.getBasePathForProduct(product) + ItConfig.formatConfigNodePath("Element", "Lifters", "Lifters")];
                    lifters["FamilyName"].value = "Lifting anchor";
                    lifters["FamilyType"].value = "RD 16";
                }
                t.Commit();
            }

            // The slab properties dialog: the floor is a solid slab, OK.
            Run<Autodesk.Precast.UI.Slab.DlgSlabProperties>(new CmdSplit(), session, document, dialog =>
            {
                Field<Autodesk.Precast.UI.Slab.UserControlSplitType>(dialog, "userControlSplitType1").IndexSelected = 1;
                Field<Button>(dialog, "cmdOk").PerformClick();
            });

            // The floor: elements across its 6 m, each over the whole 7 m span, between 1 m and
            // 2.5 m wide, together the whole width, each in a solid-slab assembly of its own.
            List<Part> elements = Parts(document, 40, b => b.Min.Y);
            Assert.Equal(3, elements.Count);
            Assert.Equal(6.0.MeterToFeet(), elements.Sum(e => e.get_BoundingBox(null).Max.Y - e.get_BoundingBox(null).Min.Y), 6);
            foreach (Part element in elements)
            {
                BoundingBoxXYZ box = element.get_BoundingBox(null);
                Assert.Equal(7.0.MeterToFeet(), box.Max.X - box.Min.X, 6);
                Assert.InRange(box.Max.Y - box.Min.Y, 1.0.MeterToFeet() - 1e-6, 2.5.MeterToFeet() + 1e-6);
                Assert.Equal(ProductType.SolidSlab, document.GetElement(element.AssemblyInstanceId).productType());
            }
            Assert.Equal(3, elements.Select(e => e.AssemblyInstanceId).Distinct().Count());

            // The wall selected with it: panels of at most 3.5 m, the gap between them, each in a
            // solid-wall assembly of its own.
            List<Part> panels = Parts(document, 30, b => b.Min.X);
            Assert.Equal(3, panels.Count);
            double gap = ItConfig.getSplittingNode(document, ProductType.SolidWall, "GapWidth").valueAsDouble;
            Assert.Equal(3.5.MeterToFeet(), panels[0].get_BoundingBox(null).Max.X, 6);
            Assert.Equal(3.5.MeterToFeet() + gap, panels[1].get_BoundingBox(null).Min.X, 6);
            Assert.Equal(8.0.MeterToFeet(), panels[2].get_BoundingBox(null).Max.X, 6);
            Assert.All(panels, p => Assert.Equal(ProductType.SolidWall, document.GetElement(p.AssemblyInstanceId).productType()));
            Assert.Equal(3, panels.Select(p => p.AssemblyInstanceId).Distinct().Count());
        }
    
        [Theory]
        [InlineData("chkPXML13")]
        [InlineData("chkUXML701")]
        [InlineData("chkUniCAM52")]
        [InlineData("chkUniCAM60")]
        public void SplitWallPanelsAreExportedToMachineData(string format)
        {
            var (session, document) = Open("names-wall-cam.json", 30);
            using (var t = new Transaction(document, "Settings"))
            {
                t.Start();
                ItConfig.getSplittingNode(document, ProductType.SolidWall, "MaxWallLength").value = 2.5.MeterToFeet().toStringCfg();
                ItCfgNode lifters = new ItConfig(document).GetOrCreate().rootNode[ItConfig.getBasePathForProduct(ProductType.SolidWall) + ItConfig.formatConfigNodePath("Element", "Lifters", "Lifters")];
                lifters["FamilyName"].value = "Lifting anchor";
                lifters["FamilyType"].value = "RD 16";
                // The drawing date as the CAM settings panels store it.
                var config = new ItConfig(document);
                var settings = config.GetOrCreate();
                foreach (string node in new[] { ItConfig._NodeCAMPxml, ItConfig._NodeCAMUxml, ItConfig._NodeCAMUni52, ItConfig._NodeCAMUni60 })
                    settings.rootNode["//" + ItConfig._NodeCAMExport + "/" + node][ItConfig._NodeCAMDrawingDate].value = "14.12.2026";
                config.setConfigData(settings);
                t.Commit();
            }
            Run<Form>(new CmdSplit(), session, document, null);
            List<AssemblyInstance> assemblies = Parts(document, 30, b => b.Min.X).Select(p => (AssemblyInstance)document.GetElement(p.AssemblyInstanceId)).ToList();
            Assert.Equal(2, assemblies.Count);
            using (var t = new Transaction(document, "Production numbers"))
            {
                t.Start();
                // The production number, a shared parameter the project binds to assemblies.
                foreach (AssemblyInstance assembly in assemblies)
                    assembly.AddParameter(ItGlobals.PRODNUMBERPARAM.ToString(), StorageType.String);
                t.Commit();
            }
            document.SelectedIds.Clear();
            document.SelectedIds.AddRange(assemblies.Select(a => a.Id));

            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            using (new RecentlyUsed())
            {
                Run<Autodesk.Precast.UI.CNC.CNCSettingsForm>(new CmdCreateMachineData(), session, document, form => Generate(form, dir, format));
            }
            // Each panel's file read back: its one concrete layer of 200 mm and its size, 2.5 m and
            // 1.98 m (the split's gap of 20 mm between them) by 3 m.
            var read = new List<(string Quality, int Thickness, int Length, int Width)>();
            foreach (FileInfo file in dir.GetFiles("*", SearchOption.AllDirectories).OrderBy(f => f.Name))
            {
                if (file.Extension == ".uni")
                {
                    // 5.2 has one more line before the layers, and an 8-character quality field.
                    List<string> slab = File.ReadAllLines(file.FullName).SkipWhile(l => l != "SLABDATE").ToList();
                    int v52 = format == "chkUniCAM52" ? 1 : 0;
                    Assert.Equal(v52 == 1 ? "502" : "600", slab[1]);
                    Assert.Equal("01", slab[4 + v52]);
                    string[] layer = slab[5 + v52].Split(' '), size = slab[6 + v52].Split(' ');
                    read.Add((v52 == 1 ? layer[3] : layer[3] + " " + layer[4], int.Parse(layer[2]), int.Parse(size[0]), int.Parse(size[1])));
                    // the contour: from the panel's corner, inside its size
                    List<string> contour = File.ReadAllLines(file.FullName).SkipWhile(l => l != "CONTOUR_").Skip(4).TakeWhile(l => l.StartsWith("S ")).ToList();
                    Assert.Equal(4, contour.Count);
                    Assert.All(contour.SelectMany(l => l.Substring(2).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Select(int.Parse),
                        c => Assert.InRange(c, 0, 3000));
                    continue;
                }
                var xml = System.Xml.Linq.XDocument.Load(file.FullName).Descendants().ToList();
                string Value(string name) => xml.First(e => e.Name.LocalName == name).Value;
                int Number(string name) => (int)Math.Round(double.Parse(Value(name), System.Globalization.CultureInfo.InvariantCulture));
                if (format == "chkPXML13")
                    read.Add((Value("Material"), Number("ProductionThickness"), Number("MaxLength"), Number("MaxWidth")));
                else
                {
                    Assert.Equal("701", Value("VERSION"));
                    Assert.Single(xml, e => e.Name.LocalName == "LAYER");
                    read.Add((Value("QUALITY"), Number("THICKNESS"), Number("MAX_LENGTH"), Number("MAX_WIDTH")));
                }
            }
            string quality = format == "chkUniCAM52" ? "Concrete" : "Concrete C35/45";
            Assert.Equal(new[] { (quality, 200, 2500, 3000), (quality, 200, 1980, 3000) }, read.OrderByDescending(r => r.Length));
            dir.Delete(true);
        }
    
        [Fact]
        public void AssemblyMadeByHandIsExportedThroughTheGeneralExporter()
        {
            var (session, document) = Open("names-handmade.json");
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                // Made by hand: the wall itself in an assembly that carries no precast product.
                assembly = AssemblyInstance.Create(document, new List<ElementId> { new ElementId(30L) }, new ElementId(BuiltInCategory.OST_Walls));
                assembly.AddParameter(ItGlobals.PRODNUMBERPARAM.ToString(), StorageType.String);
                t.Commit();
            }
            document.SelectedIds.Add(assembly.Id);
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            using (new RecentlyUsed())
            {
                Run<Autodesk.Precast.UI.CNC.CNCSettingsForm>(new CmdCreateMachineData(), session, document, form => Generate(form, dir, "chkPXML13"));
            }
            // The general exporter's PXML (023's document), read back: the wall of 5 m x 2.5 m, 250 mm.
            CNCExport.PXML_Document read;
            using (var reader = new StreamReader(dir.GetFiles("*.pxml", SearchOption.AllDirectories).Single().FullName))
                read = (CNCExport.PXML_Document)new System.Xml.Serialization.XmlSerializer(typeof(CNCExport.PXML_Document)).Deserialize(reader);
            Assert.Equal(assembly.Name, read.Order.Product.Slab.SlabNo);
            var lot = read.Order.Product.Slab.Outline.Single(o => o.type == "lot");
            var vertices = lot.Shape.Single().SVertex;
            Assert.Equal(5000.0, vertices.Max(v => v.X) - vertices.Min(v => v.X), 3);
            Assert.Equal(2500.0, vertices.Max(v => v.Y) - vertices.Min(v => v.Y), 3);
            Assert.Equal(250.0, lot.Height, 3);
            dir.Delete(true);
        }
    }
}

