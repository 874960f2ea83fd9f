using System;
using System.Linq;
using AdvanceSteel.ConnectionAutomation.Nodes;
using Autodesk.Revit.DB;
using Xunit;

namespace Tests
{
    public class SteelAnalysisResultsTests
    {
        // A zone's member end force comes from the provider of the analysis result, at the zone's
        // end, in the document's force unit; the body of a member has none.
        [Fact]
        public void ZoneResultsAreTheMemberEndForcesAtTheZoneEnd()
        {
            var (_, doc) = SteelAutomationTests.OpenFrame();
            doc.SelectedIds.Clear();
            doc.SelectedIds.AddRange(new[] { 30L, 31, 32, 33 }.Select(i => new ElementId(i)));
            var nodes = SteelAutomationTests.RunGraph(() => ConnectionNode.FromStructure(Model.GetStructureData().Cast<ModelObject>().ToList()).ToList());
            Zone b1Start = nodes.Single(n => n.Zones.Count() == 3).Zones.Single(z => ((StructureData)z.Parent).RevitHandle == "32");
            Zone b1End = nodes.Single(n => n.Zones.Count() == 2).Zones.Single(z => ((StructureData)z.Parent).RevitHandle == "32");

            ForgeTypeId unit = doc.GetUnits().GetFormatOptions(SpecTypeId.Force).GetUnitTypeId();
            double expected = UnitUtils.Convert(12000, UnitTypeId.Newtons, unit);
            Assert.Equal(expected, SteelAutomationTests.RunGraph(() => Zone.GetAnalysisResults(b1Start, "fx", MemberEndForces.Identifier)), 6);
            Assert.Equal(-expected, SteelAutomationTests.RunGraph(() => Zone.GetAnalysisResults(b1End, "FX", MemberEndForces.Identifier)), 6);

            Assert.Throws<Exception>(() => SteelAutomationTests.RunGraph(() => Zone.GetAnalysisResults(b1Start, "MZ", MemberEndForces.Identifier)));
            Assert.Throws<ArgumentException>(() => Zone.GetAnalysisResults(b1Start, "Fq", MemberEndForces.Identifier));
            Assert.Throws<ArgumentException>(() => Zone.GetAnalysisResults(b1Start, "FX", "model|package"));
        }
    }
}
