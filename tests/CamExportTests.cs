using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using CNCExport;
using CNCExport.Factory;
using CNCExport.UniCAMEntity700;
using Xunit;

namespace Tests
{
    /// <summary>CAM export (023 general assemblies, 043 precast formats), behind the expiry check.</summary>
    [Collection("precast core")]
    public class CamExportTests
    {
        /// <summary>
        /// Opens the given precast model and returns a new assembly holding element 30 in the walls
        /// category. The long model is used to overflow fixed-width fields.
        /// </summary>
        private static AssemblyInstance GeneralAssembly(out Document document, string model = "cam-general.json")
        {
            var session = new ExampleHost.Session();
            document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", model)));
            session.Application.ActiveAddInId = new AddInId(Guid.NewGuid()) { Name = "Precast" };
            AssemblyInstance assembly;
            // Creating an assembly changes the document, so it must happen inside a started
            // transaction.
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                assembly = AssemblyInstance.Create(document, new List<ElementId> { new ElementId(30L) }, new ElementId(BuiltInCategory.OST_Walls));
                t.Commit();
            }
            return assembly;
        }

        /// <summary>
        /// A new, uniquely named directory for each call keeps the output of different tests apart.
        /// </summary>
        private static DirectoryInfo TempDir()
        {
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            dir.Create();
            return dir;
        }

        [Fact]
        public void GeneralAssemblyIsWrittenInTheFixedWidthFormat600()
        {
            // Every test first requires this check to be true, so a failure shows here before any
            // export runs.
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            AssemblyInstance assembly = GeneralAssembly(out Document document);
            var file = new FileInfo(Path.Combine(TempDir().FullName, assembly.Name + ".uni"));

            // What the general exporter does for one assembly in the 6.0 text format.
            var dFact = new DataFactory(assembly, null);
            Assert.True(dFact.FeedInUXMLData("600"));
            var doc = new ROOT { DOCUMENT = dFact.DOCUMENT, ORDER = dFact.ORDER };
            Assert.Equal(ROOT.saveOutcome.Succeeded, doc.SaveUXML600Settings(file, false));

            // Layout read below: "HEADER__", then the version, then a "CONTOUR_" block, ending
            // with "END HEADER__".
            string[] lines = File.ReadAllLines(file.FullName);
            Assert.Equal("HEADER__", lines[0]);
            Assert.Equal("600", lines[1]);
            int contour = Array.IndexOf(lines, "CONTOUR_");
            Assert.True(contour > 0);
            // one contour of four straight edges: 10 ft x 0.5 ft = 3048 mm x 152 mm
            Assert.StartsWith("01", lines[contour + 2]);
            // The edge lines begin four lines below the marker and run while they start with "S ".
            var edges = lines.Skip(contour + 4).TakeWhile(l => l.StartsWith("S ")).ToList();
            Assert.Equal(4, edges.Count);
            // A length of 3048 mm is written signed and zero-padded to five digits.
            Assert.Contains(edges, l => l.Contains("+03048"));
            // Trailing blank lines are skipped when finding the closing marker.
            Assert.Equal("END HEADER__", lines.Last(l => l.Length > 0));
        }
    

        [Fact]
        public void GeneralAssemblyIsWrittenAsPxmlAndReadsBack()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            AssemblyInstance assembly = GeneralAssembly(out Document document);
            var file = new FileInfo(Path.Combine(TempDir().FullName, assembly.Name + ".pxml"));

            // What the general exporter does for one assembly in PXML.
            var dFact = new DataFactory(assembly, null);
            Assert.True(dFact.FeedInData());
            var doc = new PXML_Document { DocInfo = dFact.documentInfo, Order = dFact.Order };
            Assert.Equal(PXMLOutcome.Success, doc.SavePXMLSettings(file, false));

            PXML_Document read;
            using (var reader = new StreamReader(file.FullName))
                read = (PXML_Document)new System.Xml.Serialization.XmlSerializer(typeof(PXML_Document)).Deserialize(reader);
            var lot = read.Order.Product.Slab.Outline.Single(o => o.type == "lot");
            var vertices = lot.Shape.Single().SVertex;
            Assert.Equal(4, vertices.Count);
            // the wall lies on the pallet: 10 ft x 8 ft face, 0.5 ft thick (mm)
            Assert.Equal(3048.0, vertices.Max(v => v.X) - vertices.Min(v => v.X), 3);
            // PXML keeps fractions of a millimetre: 8 ft gives 2438.4, while format 600 writes
            // 2438.
            Assert.Equal(2438.4, vertices.Max(v => v.Y) - vertices.Min(v => v.Y), 3);
            Assert.Equal(152.4, lot.Height, 3);
        }

        [Fact]
        public void GeneralAssemblyIsWrittenAsUxml700AndReadsBack()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            AssemblyInstance assembly = GeneralAssembly(out Document document);
            var file = new FileInfo(Path.Combine(TempDir().FullName, assembly.Name + ".uxml"));

            // What the general exporter does for one assembly in UXML 7.
            var dFact = new DataFactory(assembly, null);
            Assert.True(dFact.FeedInUXMLData("700"));
            var doc = new ROOT { DOCUMENT = dFact.DOCUMENT, ORDER = dFact.ORDER };
            Assert.Equal(ROOT.saveOutcome.Succeeded, doc.SaveUXML700Settings(file, false));

            ROOT read;
            using (var reader = new StreamReader(file.FullName))
                read = (ROOT)new System.Xml.Serialization.XmlSerializer(typeof(ROOT)).Deserialize(reader);
            Assert.Equal("700", read.DOCUMENT.VERSION);
            var part = read.ORDER.SLABDATE.SLABDATE_PART;
            // UXML 7 holds whole millimetres: 10 ft = 3048.
            Assert.Equal(3048, part.MAX_LENGTH);
            Assert.Equal(4, part.CONTOURS.CONTOUR.Single().LINE.Count);
            Assert.Equal("Concrete C30/37", part.LAYER.Single().QUALITY);
        }

        [Fact]
        public void FixedWidthFieldThatOverflowsIsCutAndReportedAsTooManyDigits()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            // 400 ft = 121920 mm: six digits for the five-digit length field
            AssemblyInstance assembly = GeneralAssembly(out Document document, "cam-general-long.json");
            var file = new FileInfo(Path.Combine(TempDir().FullName, assembly.Name + ".uni"));

            var dFact = new DataFactory(assembly, null);
            Assert.True(dFact.FeedInUXMLData("600"));
            var doc = new ROOT { DOCUMENT = dFact.DOCUMENT, ORDER = dFact.ORDER };

            // An overflow returns TooManyDigits, yet the file is still written.
            Assert.Equal(ROOT.saveOutcome.TooManyDigits, doc.SaveUXML600Settings(file, false));
            Assert.True(File.Exists(file.FullName));
            // MAX_LENGTH keeps its first five digits; MAX_WIDTH (2438 mm) follows unchanged
            Assert.Contains(File.ReadAllLines(file.FullName), l => l.StartsWith("12192 02438 "));
        }

        [Fact]
        public void WallOfTwoLayersWeighsItsVolumeOnce()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            AssemblyInstance assembly = GeneralAssembly(out Document document);
            // the 0.5 ft wall as two concrete layers of 0.2 ft and 0.3 ft
            var wallType = (WallType)document.GetElement(new ElementId(20L));
            // Both layers use material 40. Their total of 0.2 + 0.3 matches the 0.5 ft wall.
            wallType.GetCompoundStructure().SetLayers(new List<CompoundStructureLayer>
            {
                new CompoundStructureLayer(0.2, MaterialFunctionAssignment.Structure, new ElementId(40L)),
                new CompoundStructureLayer(0.3, MaterialFunctionAssignment.Structure, new ElementId(40L)),
            });

            var dFact = new DataFactory(assembly, null);
            // 70.8 × 40 = 2832. Weighing the full volume for each of the two layers would give
            // 5664.
            Assert.True(dFact.FeedInUXMLData("700"));

            // density 70.8 times the wall's volume of 40, not once per layer
            Assert.Equal(70.8 * 40.0, dFact.ORDER.SLABDATE.SLABDATE_PART.ELEMENT_WEIGHT, 6);
        }

        [Fact]
        public void LooseRebarCageIsWrittenWithTheSizeOfItsBarsInTheWallsAxes()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", "rebarcam-wall-mm.json")));
            var barType = (Autodesk.Revit.DB.Structure.RebarBarType)document.GetElement(new ElementId(81L));
            var bars = new List<Element>();
            using (var t = new Transaction(document, "Bars"))
            {
                t.Start();
                // the bar type's structural material, as a bar type has it
                barType.AddParameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM.ToString(), StorageType.ElementId).Set(new ElementId(22L));
                // two straight bars of 4 ft in the wall, 0.3 ft apart across it and 2 ft apart in height
                foreach (var (y, z) in new[] { (6.4, 1.0), (6.7, 3.0) })
                {
                    // Each bar is a single straight curve from x = 1 to x = 5, which is 4 ft =
                    // 1219.2 mm.
                    bars.Add(Autodesk.Revit.DB.Structure.Rebar.CreateFromCurves(document, Autodesk.Revit.DB.Structure.RebarStyle.Standard, barType,
                        document.GetElement(new ElementId(30L)), XYZ.BasisY, new List<Curve> { Line.CreateBound(new XYZ(1, y, z), new XYZ(5, y, z)) }, null, true, true));
                }
                t.Commit();
            }
            // the axes of the wall facing -y, as the exporter takes them from a host wall: x along it, y up, z across;
            // the box across the bars takes in their 10 mm section
            Transform wallAxes = Transform.Identity;
            wallAxes.BasisX = XYZ.BasisX;
            wallAxes.BasisY = XYZ.BasisZ;
            wallAxes.BasisZ = -XYZ.BasisY;

            var uxml = new DataFactory(bars, wallAxes);
            Assert.True(uxml.FeedInUXMLRebarData("700"));
            var part = uxml.ORDER.SLABDATE.SLABDATE_PART;
            // Length is 4 ft = 1219.2 mm, giving 1219. Width spans heights 1 to 3, so 609.6 + 10 =
            // 619.6, giving 620. Thickness spans y 6.4 to 6.7, so 91.44 + 10 = 101.44, giving 101.
            Assert.Equal((1219, 620, 101), (part.MAX_LENGTH, part.MAX_WIDTH, part.PRODUCTION_THICKNESS));

            // A separate factory is fed for PXML. It gives the same whole-millimetre sizes as
            // doubles.
            var pxml = new DataFactory(bars, wallAxes);
            Assert.True(pxml.FeedInPXMLRebarData());
            var slab = pxml.Order.Product.Slab;
            Assert.Equal((1219.0, 620.0, 101.0), (slab.MaxLength, slab.MaxWidth, slab.ProductionThickness));
        }

        [Fact]
        public void BarBelowTheElementIsRefusedInTheFixedWidthFormat600()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            AssemblyInstance assembly = GeneralAssembly(out Document document);
            var file = new FileInfo(Path.Combine(TempDir().FullName, assembly.Name + ".uni"));
            var dFact = new DataFactory(assembly, null);
            Assert.True(dFact.FeedInUXMLData("600"));
            var doc = new ROOT { DOCUMENT = dFact.DOCUMENT, ORDER = dFact.ORDER };
            // a 10 mm bar of 1 m lying 30 mm below the element's underside
            doc.ORDER.SLABDATE.SLABDATE_PART.RODSTOCKS.RODSTOCK.Add(new ItRodstock { COORDS = new ItCoord(100, 200, -30), DIAMETER = 10, LENGTH = 1000 });

            // A negative Z is refused outright: unlike an overflow, no file is left behind.
            Assert.Equal(ROOT.saveOutcome.NegativeZ, doc.SaveUXML600Settings(file, false));
            Assert.False(File.Exists(file.FullName));
        }
}
}
