using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.RevitPrecast.CamExport;
using Autodesk.RevitPrecast.ShopDrawing;
using Jalranix.ZALRERIO;
using Xunit;

namespace Tests
{
    /// <summary>The public precast API (014) as an outside add-in calls it, behind the expiry check.</summary>
    [Collection("precast core")]
    public class PrecastApiTests
    {
        /// <summary>
        /// Every option is marked as defined. The dimension, text and symbol types are left
        /// invalid, so the sheet comes only from template element 61 of the test data.
        /// </summary>
        private class SheetOptions : ShopDrawingDefaultOptions
        {
            public override (bool isDefined, ElementId value) TemplateId => (true, new ElementId(61L));
            public override (bool isDefined, Transform value) AssemblyEcs => (true, Transform.Identity);
            public override (bool isDefined, ElementId value) CenterOfGravitySymbolId => (true, ElementId.InvalidElementId);
            public override (bool isDefined, IEnumerable<ITagFamilySymbolOption> value) TagSymbols => (true, Enumerable.Empty<ITagFamilySymbolOption>());
            public override (bool isDefined, string value) ShopDrawingName => (true, "SD W1");
            public override (bool isDefined, ElementId value) DimensionTypeId => (true, ElementId.InvalidElementId);
            public override (bool isDefined, double value) DimensionToDimensionDistance => (true, 0.01);
            public override (bool isDefined, double value) DimensionToElementDistance => (true, 0.01);
            public override (bool isDefined, string value) OutlineName => (true, string.Empty);
            public override (bool isDefined, string value) ExtentsName => (true, string.Empty);
            public override (bool isDefined, ElementId value) TextNoteTypeId => (true, ElementId.InvalidElementId);
            public override (bool isDefined, IEnumerable<IDimensionLineNameOption> value) DimLineNames => (true, Enumerable.Empty<IDimensionLineNameOption>());
            public override ShopDrawingOverwriteMode OverwriteMode => ShopDrawingOverwriteMode.Overwrite;
        }

        [Fact]
        public void OutsideSubscriberGetsTheViewEventsOfAShopDrawingMadeThroughTheApi()
        {
            // The release has expired here, yet the public API calls below still work; only the
            // ribbon commands are stopped by the check.
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            // The content folder the precast add-in asks for at its first use (an earlier test may leave the setting on a removed folder).
            string content = Path.Combine(Path.GetTempPath(), "precast-content");
            // The Config subfolder has to exist as well, not only the content folder.
            Directory.CreateDirectory(Path.Combine(content, "Config"));
            Assert.True(Jalranix.ZALRERIO.ItGlobals.setPrerequisitesPathToRegistry(content));
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", "shopdrawing.json")));
            ExampleHost.Program.ShowInUI(session, document);
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                // The parts of wall 30 are created first, because the assembly is built from those
                // parts and not from the wall itself.
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(30L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(30L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                t.Commit();
            }
            var seen = new List<string>();
            System.EventHandler<CreatingViewEventArgs> creating = (s, e) => seen.Add("creating " + e.AssemblyInstanceId.Value);
            System.EventHandler<CreatedViewEventArgs> created = (s, e) => seen.Add("created " + e.AssemblyInstanceId.Value);
            // These events are static, so the handlers are removed in the finally block below.
            // Otherwise a later test would still be feeding this test's list.
            ShopDrawingEvents.CreatingView += creating;
            ShopDrawingEvents.CreatedView += created;
            try
            {
                ShopDrawingResults result = ShopDrawingCreatorFactory.GetUserDefined(assembly).Create(new SheetOptions(), out ElementId sheetId);

                Assert.Equal(ShopDrawingResults.Ok, result);
                Assert.IsType<ViewSheet>(document.GetElement(sheetId));
                // Each event is raised exactly once, creating before created, and both carry the
                // id of the assembly the sheet was made for.
                Assert.Equal(new[] { "creating " + assembly.Id.Value, "created " + assembly.Id.Value }, seen);
            }
            finally
            {
                ShopDrawingEvents.CreatingView -= creating;
                ShopDrawingEvents.CreatedView -= created;
            }
        }

        [Fact]
        public void ReinforcementExportOfAnAssemblyGivesItsBarsInTheChosenFormat()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", "shopdrawing.json")));
            ExampleHost.Program.ShowInUI(session, document);
            AssemblyInstance assembly;
            Rebar bar;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(30L) });
                List<ElementId> members = PartUtils.GetAssociatedParts(document, new ElementId(30L), true, true).ToList();
                // A straight bar of 5 ft along the wall, 1 ft above its base, in the wall's part.
                RebarBarType barType = RebarBarType.Create(document);
                // 0.03 ft is 9.144 mm, which appears as 009 in the Unitechnik record below.
                barType.BarModelDiameter = barType.BarNominalDiameter = 0.03;
                // With the normal along Y, the bar lies in the XZ plane at y 0.1 inside the wall's
                // part. It runs from x 0.5 to 5.5 ft, so it is 5 ft long, which is 1524 mm.
                bar = Rebar.CreateFromCurves(document, RebarStyle.Standard, barType, document.GetElement(members[0]), XYZ.BasisY,
                    new List<Curve> { Line.CreateBound(new XYZ(0.5, 0.1, 1.0), new XYZ(5.5, 0.1, 1.0)) }, null, true, true);
                members.Add(bar.Id);
                assembly = AssemblyInstance.Create(document, members, new ElementId(BuiltInCategory.OST_Parts));
                assembly.save(new Jalranix.ZALRERIO.ItAssembly(Jalranix.ZALRERIO.ProductType.Wall_Manufactured_Single_Double));
                t.Commit();
            }

            // Unitechnik: one rodstock record of the bar (diameter 9 mm, length 1524 mm).
            var exported = new List<CamExportReinforcementStatus>();
            // The split takes both CR and LF and drops empty entries, so the records are the same
            // whichever line ending the exporter writes.
            string[] records = CamExporter.GetReinforcementExport(assembly, CamFileFormat.Unitechnik60, exported).Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("RODSTOCK", records[0]);
            Assert.Contains(" 009 01524 ", records[3]);
            Assert.Equal("END", records.Last());
            // The status list gets one entry per bar that was written, along with how it was
            // written.
            Assert.Equal(new[] { (bar.Id, CamExportType.AsRodstock) }, exported.Select(e => (e.Id, e.ExportedAs)));

            // PXML: the bar's steel node at its lowest corner on the pallet, in millimetres.
            var steel = System.Xml.Linq.XDocument.Parse(CamExporter.GetReinforcementExport(assembly, CamFileFormat.PXML13).Trim()).Root;
            Assert.Equal("ItSteel", steel.Name.LocalName);
            // The bar starts at x 0.5 ft, which is 0.5 × 304.8 = 152.4 mm.
            Assert.Equal(152.4, (double)steel.Element("X"), 6);
            // The bar's height of 1 ft becomes 304.8 mm.
            Assert.Equal(304.8, (double)steel.Element("Y"), 6);

            // A filter that takes no bar leaves an empty rodstock block.
            exported.Clear();
            // The block keeps its framing lines even though no bar record lies between them.
            Assert.Equal(new[] { "RODSTOCK", "600", "000", "END" }, CamExporter.GetReinforcementExport(assembly, CamFileFormat.Unitechnik60, element => element.Id != bar.Id, exported).Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries));
            Assert.Empty(exported);
        }
    }
}
