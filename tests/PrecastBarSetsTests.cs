using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Reinforcement;
using Xunit;
using static Tests.PrecastJobs;

namespace Tests
{
    /// <summary>
    /// Bar sets and area reinforcement in the panels of split solid walls, run as the precast ribbon's
    /// commands right after their expiry check (as PrecastCommandJobsTests starts them): assemblies of
    /// bar sets made custom fabric sheets (CmdConvertRebar), a panel's bar set in the UXML export
    /// (CmdCreateMachineData), and the walls' configured area reinforcement (CmdCreateRebar) in a
    /// millimetre project.
    /// </summary>
    [Collection("precast core")]
    public class PrecastBarSetsTests
    {
        /// <summary>Opens the model (in millimetres when asked, as the user sets the project units) and splits the walls by CmdSplit into panels of at most the length; the panels of each wall in turn.</summary>
        private static (ExampleHost.Session, Document, List<Part>) Split(string model, bool millimetres, double maxLength, params long[] walls)
        {
            var (session, document) = Open(model, walls);
            if (millimetres)
                using (var t = new Transaction(document, "Project units"))
                {
                    t.Start();
                    document.SetUnits(new Units(UnitSystem.Metric));
                    t.Commit();
                }
            WallSplitSettings(document, maxLength);
            var shown = new List<string>();
            using (CloseUnexpected(shown))
            {
                MivoVel.CmdResult result = RunAfterTheCheck(new CmdSplit(), session, document, out string message);
                Assert.True(result == MivoVel.CmdResult.Succeeded && shown.Count == 0, result + ": " + message + " " + string.Join("; ", shown));
            }
            document.SelectedIds.Clear();
            return (session, document, walls.SelectMany(w => PartUtils.GetAssociatedParts(document, new ElementId(w), false, true).Select(document.GetElement).Cast<Part>()).ToList());
        }

        /// <summary>A set of count bars (the first from a to b) spread by the step along the normal, hosted by the panel.</summary>
        private static Rebar BarSet(Document document, Part panel, XYZ a, XYZ b, XYZ normal, int count, double step)
        {
            Rebar set = Rebar.CreateFromCurves(document, RebarStyle.Standard, (RebarBarType)document.GetElement(new ElementId(80L)), panel, normal,
                new List<Curve> { Line.CreateBound(a, b) }, null, true, true);
            set.GetShapeDrivenAccessor().SetLayoutAsFixedNumber(count, step * (count - 1), true, true, true);
            return set;
        }

        /// <summary>A line in the panel's plane: its ends along the panel and up, in millimetres, the lower end first.</summary>
        private static string InPlane(XYZ along, XYZ a, XYZ b)
        {
            var ends = new[] { a, b }.Select(p => (Math.Round(p.DotProduct(along).FeetToMeter() * 1000, 1), Math.Round(p.Z.FeetToMeter() * 1000, 1))).OrderBy(p => p).ToList();
            return ends[0] + "-" + ends[1];
        }

        [Fact]
        public void ConvertRebarTurnsAssembliesOfBarSetsIntoCustomSheetsWithAWireAtEachBar()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document, panels) = Split("barsets-walls.json", false, 10.0, 30, 31);
            Assert.Equal(5, panels.Count);

            // The panel at the start of each wall gets two bar sets in its middle plane, in an assembly of
            // their own: bars along the panel, 0.1 m in from its ends, 150 mm apart from 0.3 m up,
            // and upright bars (one bar diameter behind) from 0.2 m to 2.6 m, 200 mm apart from
            // 0.25 m along the panel; 5 and 7 bars on the 8 m wall, 8 and 6 on the 5 m one.
            var assemblies = new List<ElementId>();
            var expected = new Dictionary<ElementId, (XYZ, List<string>)>();
            using (var t = new Transaction(document, "Bar sets"))
            {
                t.Start();
                foreach ((Part panel, int across, int upright) in new[] { (panels[2], 5, 7), (panels[4], 8, 6) })
                {
                    BoundingBoxXYZ box = panel.get_BoundingBox(null);
                    XYZ along = box.Max.X - box.Min.X > box.Max.Y - box.Min.Y ? XYZ.BasisX : XYZ.BasisY;
                    XYZ start = (box.Min + box.Max) / 2 - along * ((box.Max - box.Min).DotProduct(along) / 2);
                    start = new XYZ(start.X, start.Y, 0);
                    double length = (box.Max - box.Min).DotProduct(along), d = 0.032808398950131233;
                    XYZ behind = XYZ.BasisZ.CrossProduct(along) * d;
                    double m = 1.0.MeterToFeet();
                    Rebar horizontal = BarSet(document, panel, start + along * 0.1 * m + XYZ.BasisZ * 0.3 * m, start + along * (length - 0.1 * m) + XYZ.BasisZ * 0.3 * m, XYZ.BasisZ, across, 0.15 * m);
                    Rebar vertical = BarSet(document, panel, start + behind + along * 0.25 * m + XYZ.BasisZ * 0.2 * m, start + behind + along * 0.25 * m + XYZ.BasisZ * 2.6 * m, along, upright, 0.2 * m);
                    ElementId assembly = AssemblyInstance.Create(document, new List<ElementId> { horizontal.Id, vertical.Id }, new ElementId(BuiltInCategory.OST_Rebar)).Id;
                    assemblies.Add(assembly);
                    // Each bar where the user put it (by hand, not by the sets).
                    List<string> bars = Enumerable.Range(0, across).Select(i => InPlane(along, start + along * 0.1 * m + XYZ.BasisZ * (0.3 + 0.15 * i) * m, start + along * (length - 0.1 * m) + XYZ.BasisZ * (0.3 + 0.15 * i) * m))
                        .Concat(Enumerable.Range(0, upright).Select(i => InPlane(along, start + along * (0.25 + 0.2 * i) * m + XYZ.BasisZ * 0.2 * m, start + along * (0.25 + 0.2 * i) * m + XYZ.BasisZ * 2.6 * m))).ToList();
                    expected[panel.Id] = (along, bars);
                }
                t.Commit();
            }

            document.SelectedIds.AddRange(assemblies);
            var shown = new List<string>();
            MivoVel.CmdResult result;
            string message;
            using (CloseUnexpected(shown))
                result = RunAfterTheCheck(new CmdConvertRebar(), session, document, out message);
            Assert.True(result == MivoVel.CmdResult.Succeeded && shown.Count == 0, result + ": " + message + " " + string.Join("; ", shown));

            // A custom sheet in each panel, its wires where the bars were (one at each bar, none
            // twice), in the panel's middle plane; the assemblies and their bar sets are gone.
            List<FabricSheet> sheets = document.Elements.OfType<FabricSheet>().ToList();
            Assert.Equal(expected.Keys.OrderBy(id => id.Value), sheets.Select(s => s.HostId).OrderBy(id => id.Value));
            foreach (FabricSheet sheet in sheets)
            {
                Assert.True(((FabricSheetType)document.GetElement(sheet.GetTypeId())).IsCustom());
                (XYZ along, List<string> bars) = expected[sheet.HostId];
                Assert.Equal(bars.OrderBy(b => b), sheet.GetWireCenterlines().Select(c => InPlane(along, c.GetEndPoint(0), c.GetEndPoint(1))).OrderBy(b => b));
                BoundingBoxXYZ box = document.GetElement(sheet.HostId).get_BoundingBox(null);
                XYZ middle = (box.Min + box.Max) / 2, across = XYZ.BasisZ.CrossProduct(along);
                Assert.All(sheet.GetWireCenterlines(), c => Assert.Equal(middle.DotProduct(across), c.GetEndPoint(0).DotProduct(across), 6));
            }
            Assert.All(assemblies, id => Assert.Null(document.GetElement(id)));
            Assert.Empty(document.Elements.OfType<Rebar>());
        }

        /// <summary>An assembly of two bar sets in the panel's middle plane, as the test above makes them: the given number of bars along the panel, the given distance apart from 0.3 m up, and 7 upright bars from 0.2 m to 2.6 m.</summary>
        private static ElementId SetsInAnAssembly(Document document, Part panel, int across, double apart)
        {
            using (var t = new Transaction(document, "Bar sets"))
            {
                t.Start();
                BoundingBoxXYZ box = panel.get_BoundingBox(null);
                XYZ along = box.Max.X - box.Min.X > box.Max.Y - box.Min.Y ? XYZ.BasisX : XYZ.BasisY;
                XYZ start = (box.Min + box.Max) / 2 - along * ((box.Max - box.Min).DotProduct(along) / 2);
                start = new XYZ(start.X, start.Y, 0);
                double length = (box.Max - box.Min).DotProduct(along), m = 1.0.MeterToFeet();
                XYZ behind = XYZ.BasisZ.CrossProduct(along) * 0.032808398950131233;
                Rebar horizontal = BarSet(document, panel, start + along * 0.1 * m + XYZ.BasisZ * 0.3 * m, start + along * (length - 0.1 * m) + XYZ.BasisZ * 0.3 * m, XYZ.BasisZ, across, apart * m);
                Rebar vertical = BarSet(document, panel, start + behind + along * 0.25 * m + XYZ.BasisZ * 0.2 * m, start + behind + along * 0.25 * m + XYZ.BasisZ * 2.6 * m, along, 7, 0.2 * m);
                ElementId assembly = AssemblyInstance.Create(document, new List<ElementId> { horizontal.Id, vertical.Id }, new ElementId(BuiltInCategory.OST_Rebar)).Id;
                t.Commit();
                return assembly;
            }
        }

        /// <summary>Adds to the assembly a set of bars along the panel (along X, 0.1 m in from its ends), from the given height up, in metres; the assembly's id.</summary>
        private static ElementId AddSetAlong(Document document, Part panel, AssemblyInstance assembly, double from, int count, double apart)
        {
            using (var t = new Transaction(document, "Bar set"))
            {
                t.Start();
                BoundingBoxXYZ box = panel.get_BoundingBox(null);
                double y = (box.Min.Y + box.Max.Y) / 2, m = 1.0.MeterToFeet();
                assembly.AddMemberIds(new List<ElementId> { BarSet(document, panel, new XYZ(box.Min.X + 0.1 * m, y, from * m), new XYZ(box.Max.X - 0.1 * m, y, from * m), XYZ.BasisZ, count, apart * m).Id });
                t.Commit();
            }
            return assembly.Id;
        }

        [Fact]
        public void ConvertRebarWithASheetTypeOfNoValuesYetHoldsTheWiresToTheBuiltInWireLengths()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document, panels) = Split("barsets-walls.json", false, 10.0, 31);
            // The configuration's custom sheet type as an empty entry: none of its values set.
            using (var t = new Transaction(document, "Sheet type"))
            {
                t.Start();
                var config = new ItConfig(document);
                ItXmlConfig settings = config.GetOrCreate();
                settings.rootNode[ItConfig.formatConfigNodePath(ItConfig._NodeCFSTypes)].children().Single().removeChildren();
                config.setConfigData(settings);
                t.Commit();
            }
            document.SelectedIds.Add(SetsInAnAssembly(document, panels.OrderBy(p => p.get_BoundingBox(null).Min.X).First(), 5, 0.15));

            ItFailures.removeFailure(ItFailures.RuleWireLengthBounds);
            var shown = new List<string>();
            using (CloseUnexpected(shown))
                RunAfterTheCheck(new CmdConvertRebar(), session, document, out string message);
            // Bars of 2.4 m and of the panel's length lie within 0.365 m to 13 m.
            Assert.False(ItFailures.removeFailure(ItFailures.RuleWireLengthBounds));
        }

        [Fact]
        public void ConvertRebarLosesNoBarOfASetWhoseLastBarLiesAboveThePanel()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document, panels) = Split("barsets-walls.json", false, 10.0, 31);
            // 7 bars along the 2.8 m high panel 0.45 m apart from 0.3 m up, the last one (at 3 m) above its top,
            // and 2 bars along it at 0.5 m and 0.95 m that would make a sheet with the uprights without them.
            Part panel = panels.OrderBy(p => p.get_BoundingBox(null).Min.X).First();
            var assembly = (AssemblyInstance)document.GetElement(SetsInAnAssembly(document, panel, 7, 0.45));
            document.SelectedIds.Add(AddSetAlong(document, panel, assembly, 0.5, 2, 0.45));

            var shown = new List<string>();
            using (CloseUnexpected(shown))
                RunAfterTheCheck(new CmdConvertRebar(), session, document, out string message);
            // Each bar is still a bar, or a wire of a sheet.
            Assert.Equal(16, document.Elements.OfType<Rebar>().Sum(r => r.Quantity) + document.Elements.OfType<FabricSheet>().Sum(s => s.GetWireCenterlines().Count));
        }

        [Fact]
        public void MachineDataWritesARodstockAtEachBarOfASetInThePanelsAssembly()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document, panels) = Split("barsets-walls.json", false, 10.0, 31);
            // A set of 5 bars along the first panel of the 5 m wall, 150 mm apart from 0.3 m up, in the panel's assembly.
            Part panel = panels.OrderBy(p => p.get_BoundingBox(null).Min.X).First();
            document.SelectedIds.Add(AddSetAlong(document, panel, (AssemblyInstance)document.GetElement(panel.AssemblyInstanceId), 0.3, 5, 0.15));

            var dir = new System.IO.DirectoryInfo(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            using (new RecentlyUsed())
                Succeeds<Autodesk.Precast.UI.CNC.CNCSettingsForm>(new CmdCreateMachineData(), session, document, form => Generate(form, dir, "chkUXML701"));

            // UXML: a rodstock of the bar's length at each bar, 150 mm apart up the pallet from 300 mm.
            var rods = System.Xml.Linq.XDocument.Load(dir.GetFiles("*.uxml", System.IO.SearchOption.AllDirectories).Single().FullName).Descendants("RODSTOCK").ToList();
            Assert.Equal(new[] { "300", "450", "600", "750", "900" }, rods.Select(r => r.Element("COORDS").Element("Y").Value));
            Assert.All(rods, r => Assert.Equal("2848", r.Element("LENGTH").Value));
            dir.Delete(true);
        }

        /// <summary>A solid wall's area reinforcement type, its one layer of bars set as the configuration dialog saves it: 14 horizontal bars of 10 mm, vertical bars of 12 mm at most 250 mm apart, both 15 mm in from the cover; the type's name.</summary>
        private static string ConfigureAreaType(Document document)
        {
            using (var t = new Transaction(document, "Area reinforcement type"))
            {
                t.Start();
                var config = new ItConfig(document);
                ItXmlConfig settings = config.GetOrCreate();
                ItCfgNode types = settings.rootNode[ItConfig.getPathReinfTypes(ReinforcementType.AREA, ProductType.SolidWall)];
                // The configuration's first type of one layer of bars.
                ItReinfTypeAreaWall type = types.getNamedChildren("ReinforcementType").Select(node =>
                {
                    var read = new ItReinfTypeAreaWall();
                    read.setDocument(document);
                    Assert.True(read.readFromConfig(node));
                    return read;
                }).First(read => read.layers.Count == 1 && read.layers[0] is ItReinfLayerBars);
                var layer = (ItReinfLayerBars)type.layers[0];
                foreach ((ItRebarArea bars, string name) in new[] { (layer.ironsInside, "10 mm"), (layer.ironsOutside, "12 mm") })
                {
                    bars.ironType = name;
                    bars.offset[OffsetArea.Side] = 0.015.MeterToFeet();
                }
                Assert.Equal(IronDirection.Horizontal, layer.ironsInside.ironDirection);
                layer.ironsInside.numberOrDistance = NumberOrDistance.Number;
                layer.ironsInside.number = 14;
                layer.ironsOutside.numberOrDistance = NumberOrDistance.MaxDistance;
                layer.ironsOutside.maxDistance = 0.25.MeterToFeet();
                type.writeToConfig(types);
                config.setConfigData(settings);
                t.Commit();
                return type.nameReinfType;
            }
        }

        /// <summary>The configuration's area reinforcement types of the product, each read from its node as the wall properties dialog reads it.</summary>
        private static List<(ItCfgNode, ItReinfTypeAreaWall)> AreaTypes(Document document, ProductType product)
        {
            using (var t = new Transaction(document, "Configuration"))
            {
                t.Start();
                ItCfgNode types = new ItConfig(document).GetOrCreate().rootNode[ItConfig.getPathReinfTypes(ReinforcementType.AREA, product)];
                var read = types.getNamedChildren("ReinforcementType").Select(node =>
                {
                    var type = new ItReinfTypeAreaWall();
                    type.setDocument(document);
                    Assert.True(type.readFromConfig(node));
                    return (node, type);
                }).ToList();
                t.Commit();
                return read;
            }
        }

        [Fact]
        public void DoubleWallAreaTypeCopiedAsTheWallStoresItKeepsItsDoubleWallGirders()
        {
            var (session, document) = OpenInUI("walls.json");
            ItReinfTypeAreaWall source = AreaTypes(document, ProductType.DoubleWall).Select(r => r.Item2).First(type => type.layers.Any(l => l.reinforcementKind == ReinforcementKind.Girder));
            Assert.All(source.layers.Where(l => l.reinforcementKind == ReinforcementKind.Girder), l => Assert.IsType<ItReinfLayerGirderWallDB>(l));

            // Copied into the wall's data as the reinforcement creator does (ReinforcementCreator).
            var copy = new ItReinfTypeAreaWall();
            Assert.True(copy.copyFrom(source));
            Assert.Equal(source.layers.Select(l => l.GetType()), copy.layers.Select(l => l.GetType()));
        }

        [Fact]
        public void BarLayerReadsAConfigurationWithoutTheSheetFlagAndWritesSidesWithoutABarType()
        {
            var (session, document) = OpenInUI("walls.json");
            // A solid wall's type of one layer of bars, its layer as an older configuration holds
            // it: without the flag that converts its bars into custom sheets.
            ItCfgNode typeNode = AreaTypes(document, ProductType.SolidWall).First(r => r.Item2.layers.Count == 1 && r.Item2.layers[0] is ItReinfLayerBars).Item1;
            ItCfgNode layerNode = typeNode.getNamedChildren("Layer").Single();
            layerNode["ConvertReinforcementToCFS"].remove();
            var layer = new ItReinfLayersBarsWall(document);
            Assert.True(layer.readFromConfig(layerNode));
            Assert.False(layer.ConvertToCFS);

            // A new layer whose sides have no bar type yet is written and read back as such.
            var fresh = new ItReinfLayersBarsWall(document);
            Assert.True(fresh.ironsInside.IsNone && fresh.ironsOutside.IsNone);
            var config = new ItXmlConfig();
            config.newXml("Layer");
            Assert.True(fresh.writeToConfig(config.rootNode));
            var back = new ItReinfLayersBarsWall(document);
            Assert.True(back.readFromConfig(config.rootNode));
            Assert.True(back.ironsInside.IsNone && back.ironsOutside.IsNone);
        }

        [Fact]
        public void CreateRebarInAMillimetreProjectPlacesTheConfiguredLayoutSpacingCoverAndBarTypes()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document, panels) = Split("barsets-walls-mm.json", true, 10.0, 30, 31);
            Assert.Equal(5, panels.Count);
            string typeName = ConfigureAreaType(document);

            ItFailures.removeFailure(ItFailures.ReinforcementFailed);
            document.SelectedIds.AddRange(new[] { new ElementId(30L), new ElementId(31L) });
            var shown = new List<string>();
            MivoVel.CmdResult result;
            string message;
            // The wall properties dialog: the configured area type, OK.
            using (Answer<Autodesk.Precast.UI.Wall.ItDlgWallProperties>(dialog =>
            {
                var types = (System.Windows.Forms.ComboBox)dialog.Controls.Find("cboAreaReinfType", true).Single();
                types.SelectedIndex = types.Items.IndexOf(typeName);
                ((System.Windows.Forms.Button)dialog.Controls.Find("cmdOk", true).First()).PerformClick();
            }))
            using (CloseUnexpected(shown, typeof(Autodesk.Precast.UI.Wall.ItDlgWallProperties)))
                result = RunAfterTheCheck(new CmdCreateRebar(), session, document, out message);
            Assert.True(result == MivoVel.CmdResult.Succeeded && shown.Count == 0, result + ": " + message + " " + string.Join("; ", shown));
            Assert.False(ItFailures.PostedWarnings.ContainsKey(ItFailures.ReinforcementFailed));

            // In each panel an area reinforcement for each bar set, on the exterior face's layer of
            // its direction (horizontal bars are the minor direction: the wall's major direction is
            // its vertical), with the set's layout, bar type and additional cover (the vertical
            // bars' diameter more for the horizontal bars, which lie on them).
            foreach (Part panel in panels)
            {
                List<AreaReinforcement> areas = document.Elements.OfType<AreaReinforcement>().Where(a => a.GetHostId() == panel.Id).ToList();
                Assert.Equal(2, areas.Count);
                AreaReinforcement horizontal = areas.Single(a => a.get_Parameter(BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_2).AsInteger() == 1);
                AreaReinforcement vertical = areas.Single(a => a.get_Parameter(BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_1).AsInteger() == 1);
                foreach ((AreaReinforcement area, BuiltInParameter active) in new[] { (horizontal, BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_2), (vertical, BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_1) })
                    Assert.Equal(active, Assert.Single(new[] { BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_1, BuiltInParameter.REBAR_SYSTEM_ACTIVE_TOP_DIR_2, BuiltInParameter.REBAR_SYSTEM_ACTIVE_BOTTOM_DIR_1, BuiltInParameter.REBAR_SYSTEM_ACTIVE_BOTTOM_DIR_2 }
                        .Where(p => area.get_Parameter(p).AsInteger() == 1)));

                Assert.Equal((int)RebarLayoutRule.FixedNumber, horizontal.get_Parameter(BuiltInParameter.REBAR_SYSTEM_LAYOUT_RULE).AsInteger());
                Assert.Equal(14, horizontal.get_Parameter(BuiltInParameter.REBAR_SYSTEM_NUMBER_OF_LINES_TOP_DIR_2).AsInteger());
                Assert.Equal(new ElementId(81L), horizontal.get_Parameter(BuiltInParameter.REBAR_SYSTEM_BAR_TYPE_TOP_DIR_2).AsElementId());
                Assert.Equal(27.0, horizontal.get_Parameter(BuiltInParameter.REBAR_SYSTEM_ADDL_EXTERIOR_OFFSET).AsDouble().FeetToMeter() * 1000, 6);
                Assert.Equal((int)RebarLayoutRule.MaximumSpacing, vertical.get_Parameter(BuiltInParameter.REBAR_SYSTEM_LAYOUT_RULE).AsInteger());
                Assert.Equal(250.0, vertical.get_Parameter(BuiltInParameter.REBAR_SYSTEM_SPACING_TOP_DIR_1).AsDouble().FeetToMeter() * 1000, 6);
                Assert.Equal(new ElementId(83L), vertical.get_Parameter(BuiltInParameter.REBAR_SYSTEM_BAR_TYPE_TOP_DIR_1).AsElementId());
                Assert.Equal(15.0, vertical.get_Parameter(BuiltInParameter.REBAR_SYSTEM_ADDL_EXTERIOR_OFFSET).AsDouble().FeetToMeter() * 1000, 6);

                // The bars in system, in the panel's assembly: 14 horizontal bars of 10 mm spread up
                // the panel; vertical bars of 12 mm spread along it, at most 250 mm apart.
                var assembly = (AssemblyInstance)document.GetElement(panel.AssemblyInstanceId);
                RebarInSystem across = document.GetElement(horizontal.GetRebarInSystemIds().Single()) as RebarInSystem;
                RebarInSystem upright = document.GetElement(vertical.GetRebarInSystemIds().Single()) as RebarInSystem;
                Assert.Equal(new ElementId(81L), across.GetTypeId());
                Assert.Equal(14, across.Quantity);
                Assert.Equal(0.0, ((Line)across.GetCenterlineCurves(false, false, false).Single()).Direction.Z, 9);
                Assert.Equal(1.0, across.GetDistributionPath().Direction.Z, 9);
                Assert.Equal(new ElementId(83L), upright.GetTypeId());
                Assert.Equal(1.0, Math.Abs(((Line)upright.GetCenterlineCurves(false, false, false).Single()).Direction.Z), 9);
                double width = upright.GetDistributionPath().Length.FeetToMeter() * 1000;
                Assert.Equal((int)Math.Ceiling(width / 250.0) + 1, upright.Quantity);
                Assert.All(new[] { across.Id, upright.Id }, id => Assert.Contains(id, assembly.GetMemberIds()));
                // Both in the exterior half of the panel.
                var wall = (Wall)document.GetElement(new[] { 30L, 31L }.Select(id => new ElementId(id)).Single(id => PartUtils.GetAssociatedParts(document, id, false, true).Contains(panel.Id)));
                BoundingBoxXYZ box = panel.get_BoundingBox(null);
                Assert.All(new[] { across, upright }, bars => Assert.True((bars.GetCenterlineCurves(false, false, false)[0].GetEndPoint(0) - (box.Min + box.Max) / 2).DotProduct(wall.Orientation) > 0));
            }
        }
    }
}
