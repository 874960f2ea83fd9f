using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab;
using Xunit;
using static Tests.PrecastJobs;

namespace Tests
{
    /// <summary>
    /// The jobs of the precast ribbon's commands (047) behind the expiry check: IItExternalCommand.Execute
    /// stops at TimeBomb.hasExploded(); the tests start with the code right after it (initInstance, then
    /// the command's execute; run() in between opens CommandProgressScope, whose dispatcher thread does
    /// not run under Mono).
    /// </summary>
    [Collection("precast core")]
    public class PrecastCommandJobsTests
    {
        [Fact]
        public void SplitCutsTheWallIntoPanelsAndTheHollowCoreFloorIntoElementsOfItsTypeWidth()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("split-wall-floor.json", 30, 40);
            // As the configuration dialog sets them: the wall panels' maximum width, the lifters'
            // and bracing inserts' family and type, the hollow-core family and type.
            WallSplitSettings(document, 12.0);
            using (var t = new Transaction(document, "Settings"))
            {
                t.Start();
                ItCfgNode hc = ItConfig.getSplittingNode(document, ProductType.ProductType_PrecastElementHollowcoreSlab, "HCSlabFamily");
                hc["FamilyName"].value = "Hollow core slab";
                hc["FamilyType"].value = "HC 200";
                t.Commit();
            }

            var shown = new List<string>();
            // The slab properties dialog asks for the split type of the floor: hollow core, OK.
            using (Answer<Autodesk.Precast.UI.Slab.DlgSlabProperties>(dialog =>
            {
                Field<Autodesk.Precast.UI.Slab.UserControlSplitType>(dialog, "userControlSplitType1").IndexSelected = 0;
                Field<Button>(dialog, "cmdOk").PerformClick();
            }))
            using (CloseUnexpected(shown, typeof(Autodesk.Precast.UI.Slab.DlgSlabProperties)))
            {
                MivoVel.CmdResult result = RunAfterTheCheck(new CmdSplit(), session, document, out string message);
                Assert.True(result == MivoVel.CmdResult.Succeeded, result + ": " + message + " " + string.Join("; ", shown));
            }

            Assert.Empty(shown);

            // The wall: three panels of at most 12 ft (the last takes the rest), each in an assembly
            // of its own, a solid-wall assembly that holds the panel and its two lifters.
            List<Part> panels = PartUtils.GetAssociatedParts(document, new ElementId(30L), false, true).Select(document.GetElement).Cast<Part>()
                .OrderBy(p => p.get_BoundingBox(null).Min.X).ToList();
            Assert.Equal(3, panels.Count);
            double gap = ItConfig.getSplittingNode(document, ProductType.SolidWall, "GapWidth").valueAsDouble;
            Assert.Equal(12.0, panels[0].get_BoundingBox(null).Max.X, 6);
            Assert.Equal(12.0 + gap, panels[1].get_BoundingBox(null).Min.X, 6);
            Assert.Equal(32.808398950131235, panels[2].get_BoundingBox(null).Max.X, 6);
            foreach (Part panel in panels)
            {
                var assembly = (AssemblyInstance)document.GetElement(panel.AssemblyInstanceId);
                Assert.Equal(ProductType.SolidWall, assembly.productType());
                List<Element> members = assembly.GetMemberIds().Select(document.GetElement).ToList();
                Assert.Contains(panel, members);
                Assert.Equal(2, members.OfType<FamilyInstance>().Count(f => f.Symbol.Name == "6000-2.5-0120"));
            }

            // The floor: its structural layer cut across the span into elements of the hollow-core
            // type's width (1.2 m, the width of the family's box), each over the whole span and in
            // a hollow-core assembly of its own.
            List<Part> elements = PartUtils.GetAssociatedParts(document, new ElementId(40L), false, true).Select(document.GetElement).Cast<Part>()
                .OrderBy(p => p.get_BoundingBox(null).Min.Y).ToList();
            Assert.Equal(3, elements.Count);
            Assert.Equal(1.2.MeterToFeet(), ItHCType.Instance.width, 6);
            foreach (Part element in elements)
            {
                BoundingBoxXYZ box = element.get_BoundingBox(null);
                Assert.Equal(1.2.MeterToFeet(), box.Max.Y - box.Min.Y, 6);
                Assert.Equal(16.404199475065617, box.Max.X - box.Min.X, 6);
                Assert.NotNull(element.load<ItSlabElementHC>());
                var assembly = (AssemblyInstance)document.GetElement(element.AssemblyInstanceId);
                Assert.Equal(ProductType.HollowCoreSlab, assembly.productType());
            }
            // The slab properties dialog stored the floor's hollow-core data (family and type).
            ItSlabHC slab = document.GetElement(new ElementId(40L)).load<ItSlabHC>();
            Assert.Equal("Hollow core slab", slab.slabTypeName);
        }

        [Fact]
        public void HollowCoreElementIsCheckedAgainstTheWidthOfItsOwnSlabsType()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("hc-two-types.json");
            // Each floor split with the hollow-core type set before it: F1 with HC 200 (1.2 m), F2 with HC 100 (0.6 m).
            foreach (var (floor, type) in new[] { (40L, "HC 200"), (41L, "HC 100") })
            {
                using (var t = new Transaction(document, "Settings"))
                {
                    t.Start();
                    ItCfgNode hc = ItConfig.getSplittingNode(document, ProductType.ProductType_PrecastElementHollowcoreSlab, "HCSlabFamily");
                    hc["FamilyName"].value = "Hollow core slab";
                    hc["FamilyType"].value = type;
                    t.Commit();
                }
                document.SelectedIds.Clear();
                document.SelectedIds.Add(new ElementId(floor));
                var shown = new List<string>();
                using (Answer<Autodesk.Precast.UI.Slab.DlgSlabProperties>(dialog =>
                {
                    Field<Autodesk.Precast.UI.Slab.UserControlSplitType>(dialog, "userControlSplitType1").IndexSelected = 0;
                    Field<Button>(dialog, "cmdOk").PerformClick();
                }))
                using (CloseUnexpected(shown, typeof(Autodesk.Precast.UI.Slab.DlgSlabProperties)))
                    Assert.Equal(MivoVel.CmdResult.Succeeded, RunAfterTheCheck(new CmdSplit(), session, document, out string message));
            }

            // An element of F1, as wide as its type, is neither too wide nor of a width outside the type's.
            Part element = PartUtils.GetAssociatedParts(document, new ElementId(40L), false, true).Select(document.GetElement).Cast<Part>().First();
            ValidityResult validity = element.load<ItSlabElementHC>().checkValidity(element, false);
            Assert.Equal(ValidityResult.Valid, validity & (ValidityResult.NON_PRODUCIBLE | ValidityResult.INVALID_VALUE));
        }
    

        [Fact]
        public void CreateMachineDataWritesTheChosenFormatForTheSelectedPrecastAssembly()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("shopdrawing.json");
            // The stud wall as a manufactured wall assembly with its parts' precast data, as the
            // precast update stores them; the assembly is selected.
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(30L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(30L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                assembly.save(new ItAssembly(ProductType.Wall_Manufactured_Single_Double));
                foreach (var part in assembly.getParts())
                {
                    part.save(new ItBasePart(ProductType.Wall_Manufactured_Single_Double));
                    part.setPartIndex();
                }
                t.Commit();
            }
            document.SelectedIds.Add(assembly.Id);

            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            var shown = new List<string>();
            bool asked = false;
            using (new RecentlyUsed())
            {
                // The CAM settings dialog: the output folder and PXML 1.3 only, Generate.
                using (Answer<Autodesk.Precast.UI.CNC.CNCSettingsForm>(form =>
                {
                    asked = true;
                    Generate(form, dir, "chkPXML13");
                }))
                using (CloseUnexpected(shown, typeof(Autodesk.Precast.UI.CNC.CNCSettingsForm)))
                {
                    MivoVel.CmdResult result = RunAfterTheCheck(new CmdCreateMachineData(), session, document, out string message);
                    Assert.True(result == MivoVel.CmdResult.Succeeded, result + ": " + message + " " + string.Join("; ", shown));
                }
            }
            Assert.Empty(shown);
            Assert.True(asked, "the CAM settings dialog was not shown");

            // The folder was made; the assembly's PXML file holds the stud wall (product code 9).
            FileInfo file = dir.GetFiles("*.pxml", SearchOption.AllDirectories).Single();
            Assert.Equal(assembly.Name + ".pxml", file.Name);
            var product = System.Xml.Linq.XDocument.Load(file.FullName).Descendants().Single(e => e.Name.LocalName == "Product");
            Assert.Equal("09", product.Elements().Single(e => e.Name.LocalName == "ProductType").Value);
            // The selection got its production number.
            Assert.Equal("1", assembly.getParameter(ItGlobals.PRODNUMBERPARAM).AsString());
            dir.Delete(true);
        }
    

        [Fact]
        public void ShopDrawingPutsTheSheetAndViewsOfTheSelectedAssemblyIntoTheDocument()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = Open("shopdrawing.json");
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(30L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(30L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                // A solid-wall assembly, as the precast update stores it.
                assembly.save(new ItAssembly(ProductType.SolidWall));
                // The sheet template of solid-wall shop drawings, as the configuration dialog sets it.
                SheetTemplates(document, ProductType.SolidWall);
                t.Commit();
            }
            document.SelectedIds.Add(assembly.Id);

            var shown = new List<string>();
            MivoVel.CmdResult result;
            string message;
            using (CloseUnexpected(shown))
            {
                result = RunAfterTheCheck(new CmdShopDrawing(), session, document, out message);
            }
            Assert.True(result == MivoVel.CmdResult.Succeeded, result + ": " + message + " " + string.Join("; ", shown));
            Assert.Empty(shown);

            ViewSheet sheet = document.Elements.OfType<ViewSheet>().Single();
            Assert.Equal(assembly.Id, sheet.AssociatedAssemblyInstanceId);
            List<Autodesk.Revit.DB.View> views = document.Elements.OfType<Viewport>().Where(v => v.SheetId == sheet.Id).Select(v => (Autodesk.Revit.DB.View)document.GetElement(v.ViewId)).ToList();
            Assert.NotEmpty(views);
            Assert.All(views, v => Assert.Equal(assembly.Id, v.AssociatedAssemblyInstanceId));
            // The sheet carries the configured title block, and the assembly type keeps the sheet.
            Assert.Contains(document.Elements.OfType<FamilyInstance>(), f => f.OwnerViewId == sheet.Id && f.Symbol?.Name == "A3");
            Assert.Equal(sheet.UniqueId, document.GetElement(assembly.GetTypeId()).load<ItAssembly>().sheetUid);
        }
    

        [Fact]
        public void ShopDrawingOfAFloorAssemblyMadeByHandIsTheSolidSlabDrawing()
        {
            var (session, document) = Open("shopdrawing.json");
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(40L) });
                // Made by hand: the assembly carries no precast product.
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(40L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                SheetTemplates(document, ProductType.SolidSlab);
                t.Commit();
            }
            document.SelectedIds.Add(assembly.Id);

            var shown = new List<string>();
            MivoVel.CmdResult result;
            string message;
            using (CloseUnexpected(shown))
            {
                result = RunAfterTheCheck(new CmdShopDrawing(), session, document, out message);
            }
            // A floor's hand-made assembly is drawn as a solid slab.
            Assert.True(result == MivoVel.CmdResult.Succeeded, result + ": " + message + " " + string.Join("; ", shown));
            ViewSheet sheet = document.Elements.OfType<ViewSheet>().Single();
            Assert.Equal(assembly.Id, sheet.AssociatedAssemblyInstanceId);
            Assert.Contains(document.Elements.OfType<FamilyInstance>(), f => f.OwnerViewId == sheet.Id && f.Symbol?.Name == "A3");
        }

        [Fact]
        public void SplitCancelledInTheSlabDialogLeavesWallAndFloorUnsplit()
        {
            var (session, document) = Open("split-wall-floor.json", 30, 40);
            var shown = new List<string>();
            MivoVel.CmdResult result;
            using (Answer<Autodesk.Precast.UI.Slab.DlgSlabProperties>(dialog => Field<Button>(dialog, "cmdCancel").PerformClick()))
            using (CloseUnexpected(shown, typeof(Autodesk.Precast.UI.Slab.DlgSlabProperties)))
            {
                result = RunAfterTheCheck(new CmdSplit(), session, document, out string message);
            }

            // The dialog comes before any element is split; cancelling it rolls the whole command
            // back: no parts, no assemblies, no slab data on the floor.
            Assert.Equal(MivoVel.CmdResult.Cancelled, result);
            Assert.Empty(shown);
            Assert.Empty(document.Elements.OfType<Part>());
            Assert.Empty(document.Elements.OfType<AssemblyInstance>());
            Assert.Null(document.GetElement(new ElementId(40L)).load<ItSlabHC>());
        }

        [Fact]
        public void CreateMachineDataCancelledInTheSettingsDialogWritesNothing()
        {
            var (session, document) = Open("shopdrawing.json");
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(30L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(30L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                assembly.save(new ItAssembly(ProductType.Wall_Manufactured_Single_Double));
                t.Commit();
            }
            document.SelectedIds.Add(assembly.Id);
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            var shown = new List<string>();
            MivoVel.CmdResult result;
            using (new RecentlyUsed())
            {
                using (Answer<Autodesk.Precast.UI.CNC.CNCSettingsForm>(form =>
                {
                    form.OutputPath = dir.FullName;
                    ((Button)form.Controls.Find("cmdCancel", true).Single()).PerformClick();
                }))
                using (CloseUnexpected(shown, typeof(Autodesk.Precast.UI.CNC.CNCSettingsForm)))
                {
                    result = RunAfterTheCheck(new CmdCreateMachineData(), session, document, out string message);
                }
            }

            // Only the settings dialog's Generate goes on: no folder is made, nothing is written.
            Assert.Equal(MivoVel.CmdResult.Cancelled, result);
            Assert.Empty(shown);
            Assert.False(dir.Exists);
        }
    }
}
