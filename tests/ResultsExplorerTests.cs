using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.ResultsBuilder;
using ResultsExplorer.Sdx;
using Xunit;

namespace Tests
{
    /// <summary>The results explorer (008): its application, its vocabulary and its drawing of results.</summary>
    public class ResultsExplorerTests
    {
        [Fact]
        public void StartPutsTheExplorerAndManagerButtonsOnTheRibbonAndHandlesDocumentEvents()
        {
            var output = new StringWriter();
            ExampleHost.Session session = ExampleHost.Program.Start(output);
            Assert.Equal("Succeeded", session.Started["ResultsExplorer.Addin.StartUpApp"]);
            string report = output.ToString();
            Assert.Contains("ResultsExplorer.Addin.ExplorerCommand", report);
            Assert.Contains("ResultsManager.Command", report);
            Assert.Contains("ResultsExplorerClass.OnEvent_Revit_DocumentClosing", report);
        }

        [Fact]
        public void EnvelopesFollowTheirQuantityAndPackageNamesOfBothVocabulariesMapToOneQuantity()
        {
            // An enveloped quantity P is followed by its BOTTOM (P + 1, shown as MAX) and TOP (P + 2).
            var moment = SdxData.EPhysical.I_EVT_FORCE_BAR_MY;
            Assert.Equal(SdxData.EPhysical.I_EVT_FORCE_BAR_MY_BOTTOM, (SdxData.EPhysical)((int)moment + 1));
            Assert.Equal(SdxData.EEnvelopeType.I_ENV_BOTTOM, SdxData.GetEnvelopeTypeFromPhysical((SdxData.EPhysical)((int)moment + 1)));
            Assert.Equal(SdxData.EEnvelopeType.I_ENV_TOP, SdxData.GetEnvelopeTypeFromPhysical((SdxData.EPhysical)((int)moment + 2)));
            Assert.Equal(moment, SdxData.GetResultFromIdEnvelope((int)moment + 2));
            // Reinforcement layers end in TOP and BOTTOM too, but are no envelopes.
            Assert.Equal(SdxData.EEnvelopeType.I_ENV_NONE, SdxData.GetEnvelopeTypeFromPhysical(SdxData.EPhysical.I_AREA_AX_TOP));
            Assert.Equal(SdxData.EPhysical.I_AREA_AX_TOP, SdxData.GetResultFromIdEnvelope((int)SdxData.EPhysical.I_AREA_AX_TOP));

            Assert.Equal(moment, SdxData.ResultBarToPhysical["My"]);
            Assert.Equal(moment, SdxData.ResultBarToPhysical["BendingMomentY"]);
            Assert.Equal("My", SdxData.PhysicalTooLinearResult[(SdxData.EPhysical)((int)moment + 2)].ToString());
            Assert.Equal(SdxData.EMeasure.I_UT_MOMENT, SdxData.PhysicalMeasure[moment]);
            Assert.Equal(SdxData.EPhysical.I_FRT_DETAILED_MXX, SdxData.ResultSurfaceToPhysical["NorMomentMXX"]);
            // A package's values are SI: 45 000 N-m shows as 45 kN-m, the default unit of moments.
            var units = SdxData.Units[(int)SdxData.EMeasure.I_UT_MOMENT];
            Assert.Equal("kN-m", units.Keys.First());
            Assert.Equal(45.0, 45000 * units["kN-m"], 9);
            Assert.Equal(45000 / (4448.2216152605 * 0.3048), 45000 * units["kip-ft"], 6);
        }
    
        [Fact]
        public void ExplorerReadsAPackageAndDrawsADiagramOfOneElementAndLoadCase()
        {
            var (session, doc) = ResultsTests.Open();
            Guid guid = ResultsTests.StorePackage(doc);
            ResultsPackage package = ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid);

            // The explorer's reader turns the package into its result model.
            SdxHeader header = SdxHeader.Create();
            header.ReadResultsBuilder(package, doc);
            int moment = (int)SdxData.EPhysical.I_EVT_FORCE_BAR_MY;
            Assert.True(header.Result.ContainsKey(moment));
            Assert.Contains(moment, header.Element[ResultsTests.Beam.Value].Result.Keys);
            Assert.Contains(header.LoadCase, c => c.Id == ResultsTests.Live && c.Name == "LL1");

            // The live load's bending moment along the beam, drawn as a diagram on its curve.
            LineGraph graph = package.GetLineGraphs(new[] { ResultsTests.Beam }, new[] { ResultsTests.Live }, new[] { SdxData.PhysicalTooLinearResult[(SdxData.EPhysical)moment] }).Single();
            var data = new Diagram(graph, Line.CreateBound(new XYZ(0, 0, 3 / 0.3048), new XYZ(6 / 0.3048, 0, 3 / 0.3048)));
            SpatialFieldManager sfm;
            using (var t = new Transaction(doc, "Show results"))
            {
                t.Start();
                var drawer = new Drawer();
                sfm = drawer.GetSpatialFieldManager(doc, doc.ActiveView, null, null);
                Assert.True(drawer.Visualization_Create(sfm, data));
                t.Commit();
            }
            SpatialFieldPrimitive primitive = Assert.Single(SpatialFieldManager.GetSpatialFieldManager(doc.ActiveView).Primitives);
            var domain = (FieldDomainPointsByParameter)primitive.Results.Values.Single().Key;
            Assert.Equal(new[] { 0.0, 0.5, 1.0 }, domain.Parameters.Select(p => Math.Round(p, 9)));
            Assert.Equal(new[] { 0.0, 90.0, 0.0 }, primitive.Results.Values.Single().Value.Values.Select(v => Math.Round(v.Values[0], 9)));
            Assert.Equal("My [" + moment + "]", sfm.GetResultSchema(0).Name);
        }

        private class Drawer : ResultsExplorer.Avf.AvfClient
        {
        }

        /// <summary>The values of one result of one element along its curve, as the explorer hands them to its drawing.</summary>
        private class Diagram : ResultsExplorer.Avf.IAvfClientData
        {
            private readonly LineGraph graph;
            private readonly Curve curve;
            public Diagram(LineGraph graph, Curve curve) { this.graph = graph; this.curve = curve; }
            public ElementId ElementId() => graph.ElementId;
            public int PhysicalMeasureCount() => 1;
            public string PhysicalMeasureId(int index) => ((int)SdxData.EPhysical.I_EVT_FORCE_BAR_MY).ToString();
            public string PhysicalMeasureName(int index) => graph.ResultType.ToString();
            public string PhysicalMeasureStyleName(int index) => "Results Explorer - Diagram";
            public string PhysicalMeasureUnitName(int index) => "kN-m";
            public double PhysicalMeasureScaleFactor(int index) => 1.0;
            public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, double>> PhysicalMeasureUnits(int index) => SdxData.Units[(int)SdxData.EMeasure.I_UT_MOMENT].ToList();
            public SdxData.EDisplaType PhysicalMeasureDisplay(int index) => SdxData.EDisplaType.DIAGRAM;
            public int NumIndenticalElems(int index) => 1;
            public XYZ[] MojeNowePunkty(int index, int id) => graph.Points.Select(p => new XYZ(p.U, 0, 0)).ToArray();
            public double[][] PhysicalMeasureValues(int index, int id) => graph.Points.Select(p => new[] { p.V }).ToArray();
            public GeometryObject ElementGeometry() => curve;
            public Reference ElementReference() => null;
        }

        private static System.Collections.Generic.IEnumerable<ResultsExplorer.Dialog.DialogGridTreeResult> Flatten(ResultsExplorer.Dialog.DialogGridTreeResult row)
        {
            yield return row;
            if (row.Children != null)
                foreach (var child in row.Children)
                    foreach (var r in Flatten(child))
                        yield return r;
        }
    }
}
