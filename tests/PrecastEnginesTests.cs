using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.PrecastWall;
using Jalranix.ZALRERIO.PrecastWall.SolidWall;
using Jalranix.ZALRERIO.ProjectData;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The precast wall and slab engines (003, 013), run as the split command runs them after its
    /// expiry check (IItExternalCommand.Execute stops at TimeBomb.hasExploded(), so the tests start
    /// with the code right after it).
    /// </summary>
    public class PrecastEnginesTests
    {
        /// <summary>The content folder the precast add-in asks for at its first use (its Config folder holds no file, so the default configuration is made).</summary>
        private static void UseContentFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "precast-content");
            Directory.CreateDirectory(Path.Combine(folder, "Config"));
            Assert.True(ItGlobals.setPrerequisitesPathToRegistry(folder));
        }

        private static Document Open(string name)
        {
            UseContentFolder();
            return new ExampleHost.Session().Application.OpenDocumentFile(HostStartTests.Data("precast/" + name));
        }

        [Fact]
        public void StraightSolidWallIsSplitIntoPanelsOfTheConfiguredMaximumWidth()
        {
            Document doc = Open("engines-wall.json");
            var wall = (Wall)doc.GetElement(new ElementId(30));
            Assert.Equal(ProductType.SolidWall, wall.WallType.getProductType());

            var createdParts = new List<ElementId>();
            ItSplit.Result status;
            double gap;
            using (ItTransaction tr = ItTransactionManager.Instance.start(doc, "split"))
            {
                // The configured maximum panel width, 12 ft, as the configuration dialog sets it.
                ItConfig.getSplittingNode(doc, ProductType.SolidWall, "MaxWallLength").value = 12.0.toStringCfg();
                gap = ItConfig.getSplittingNode(doc, ProductType.SolidWall, "GapWidth").valueAsDouble;

                var splitWall = new ItSplitWallSD(new ItPartsToDivide(PartCreationType.ALLLAYERS));
                status = splitWall.splitElement(wall, new List<ElementId>(), ref createdParts);
                tr.commit();
            }
            Assert.Equal(ItSplit.Result.OK, status);
            Assert.True(gap > 0);

            // Three panels along the 32.81 ft wall: the division lines lie half a joint gap past
            // each 12 ft panel, so every panel but the last is 12 ft wide, the gap between them.
            List<BoundingBoxXYZ> panels = createdParts.Select(id => doc.GetElement(id).get_BoundingBox(null)).OrderBy(b => b.Min.X).ToList();
            Assert.Equal(3, panels.Count);
            Assert.Equal(0.0, panels[0].Min.X, 6);
            Assert.Equal(12.0, panels[0].Max.X, 6);
            Assert.Equal(12.0 + gap + 12.0, panels[1].Max.X, 6);
            Assert.Equal(wall.End.X, panels[2].Max.X, 6);
            double[] widths = { panels[0].Max.X, panels[1].Max.X - panels[1].Min.X, panels[2].Max.X - panels[2].Min.X };
            Assert.Equal(12.0, widths[0], 6);
            Assert.Equal(12.0, widths[1], 6);
            Assert.Equal(wall.End.X - 24.0 - 2 * gap, widths[2], 6);
            // Each panel keeps the wall's height and thickness, and is stored as a solid-wall panel.
            Assert.All(panels, b => Assert.Equal(wall.Height, b.Max.Z - b.Min.Z, 6));
            Assert.All(createdParts, id => Assert.NotNull(doc.GetElement(id).load<ItWallPartSD>()));
        }
        /// <summary>The wall of engines-wall.json split into panels of at most 12 ft; its first panel along X.</summary>
        private static Part FirstPanelOfTheWallSplitAt12Feet(Document doc)
        {
            var wall = (Wall)doc.GetElement(new ElementId(30));
            var createdParts = new List<ElementId>();
            using (ItTransaction tr = ItTransactionManager.Instance.start(doc, "split"))
            {
                ItConfig.getSplittingNode(doc, ProductType.SolidWall, "MaxWallLength").value = 12.0.toStringCfg();
                new ItSplitWallSD(new ItPartsToDivide(PartCreationType.ALLLAYERS)).splitElement(wall, new List<ElementId>(), ref createdParts);
                tr.commit();
            }
            return (Part)createdParts.Select(doc.GetElement).OrderBy(p => p.get_BoundingBox(null).Min.X).First();
        }

        [Fact]
        public void LiftersArePlacedOnAWallPanelAtTheConfiguredPositions()
        {
            Document doc = Open("engines-wall.json");
            Part part = FirstPanelOfTheWallSplitAt12Feet(doc);
            ItLifters.Result result;
            ItLiftersWallSD lifters;
            using (ItTransaction tr = ItTransactionManager.Instance.start(doc, "lifters"))
            {
                // The lifter family and type, as the configuration dialog sets them.
                ItCfgNode lifterNode = new ItConfig(doc).GetOrCreate().rootNode[ItConfig.getBasePathForProduct(ProductType.SolidWall) + ItConfig.formatConfigNodePath("Element", "Lifters")];
                lifterNode[ItConfig.formatConfigNodePath("Lifters", "FamilyName")].value = "Lifter";
                lifterNode[ItConfig.formatConfigNodePath("Lifters", "FamilyType")].value = "6000-2.5-0120";
                lifters = new ItLiftersWallSD(part, new ItWallAssemblySD());
                result = lifters.create();
                tr.commit();
            }
            Assert.Equal(ItLifters.Result.Succeeded, result);

            // Two lifters (the panel weighs less than two lifters carry) on the panel's top face, at
            // the configured standard position: 25 % of the panel length in from either end.
            List<FamilyInstance> placed = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().OrderBy(f => ((LocationPoint)f.Location).Point.X).ToList();
            Assert.Equal(2, placed.Count);
            BoundingBoxXYZ panel = part.get_BoundingBox(null);
            double length = panel.Max.X - panel.Min.X;
            Assert.Equal(panel.Min.X + 0.25 * length, ((LocationPoint)placed[0].Location).Point.X, 6);
            Assert.Equal(panel.Min.X + 0.75 * length, ((LocationPoint)placed[1].Location).Point.X, 6);
            Assert.All(placed, f => Assert.Equal(panel.Max.Z, ((LocationPoint)f.Location).Point.Z, 6));
            Assert.All(placed, f => Assert.Equal(part.Id, f.HostId));
            Assert.All(placed, f => Assert.Equal("6000-2.5-0120", f.Symbol.Name));

            // Each lifter stores where it sits in the part's own frame, so it can follow the part.
            ItLiftersWallData data = placed[0].load<ItLiftersWallData>();
            Assert.Equal(Position.Center, data.position);
            Assert.Equal(part.UniqueId, data.uniqueOwner);
            Assert.True(data.resetWithPart && data.hostMayNotBeNull && data.isIdatCreated);
        }

        [Fact]
        public void APanelWeighingExactlyTwoLiftersLoadsGetsTwoLiftersAtTheStandardPositions()
        {
            Document doc = Open("engines-wall.json");
            Part part = FirstPanelOfTheWallSplitAt12Feet(doc);
            try
            {
                using (ItTransaction tr = ItTransactionManager.Instance.start(doc, "lifters"))
                {
                    // Each lifter carries half the panel's weight, as the configuration dialog sets it.
                    ItCfgNode lifterNode = new ItConfig(doc).GetOrCreate().rootNode[ItConfig.getBasePathForProduct(ProductType.SolidWall) + ItConfig.formatConfigNodePath("Element", "Lifters")];
                    lifterNode[ItConfig.formatConfigNodePath("Lifters", "FamilyName")].value = "Lifter";
                    lifterNode[ItConfig.formatConfigNodePath("Lifters", "FamilyType")].value = "6000-2.5-0120";
                    lifterNode["MaxWeightPerLifter"].value = (new RevitElement<Part>(part).GetWeight() / 2).toStringCfg();
                    Assert.Equal(ItLifters.Result.Succeeded, new ItLiftersWallSD(part, new ItWallAssemblySD()).create());
                    tr.commit();
                }
            }
            finally
            {
                // The settings are cached by the model's path: the next test on this model gets its own.
                ItConfig.ResetCfgMapFor(doc);
            }

            // Two lifters, one each side of the middle, 25 % of the panel length in from its ends.
            BoundingBoxXYZ panel = part.get_BoundingBox(null);
            double length = panel.Max.X - panel.Min.X;
            List<double> placed = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Select(f => ((LocationPoint)f.Location).Point.X).OrderBy(x => x).ToList();
            Assert.Equal(2, placed.Count);
            Assert.Equal(panel.Min.X + 0.25 * length, placed[0], 6);
            Assert.Equal(panel.Min.X + 0.75 * length, placed[1], 6);
        }
    }
}