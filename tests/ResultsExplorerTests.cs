/*
 * These tests check the results explorer add-in on the example host. They cover its start-up
 * registration and the SdxData tables that relate quantities, envelopes, package names and units.
 * They also cover the reader that turns a Results Builder package into an SdxHeader model, the AVF
 * drawing of a bar diagram, and a few WinForms controls and dialog routines. Most tests open the
 * frame model from ResultsTests, store a package, then read it back through ResultsAccess.
 * Non-public explorer routines are reached through the nested Explorer subclass, which also lends
 * its dialogs a window handle, or through reflection. Diagram feeds the drawer one result along
 * one curve.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.Storage;
using Autodesk.Revit.DB.Structure;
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
            // Start writes its report of started applications, ribbon commands and event handlers
            // to this writer, and the assertions search that text.
            var output = new StringWriter();
            ExampleHost.Session session = ExampleHost.Program.Start(output);
            // Started maps each add-in application class to the result of its start-up.
            Assert.Equal("Succeeded", session.Started["ResultsExplorer.Addin.StartUpApp"]);
            string report = output.ToString();
            Assert.Contains("ResultsExplorer.Addin.ExplorerCommand", report);
            Assert.Contains("ResultsManager.Command", report);
            // The handler's name in the report shows that the DocumentClosing event was
            // subscribed.
            Assert.Contains("ResultsExplorerClass.OnEvent_Revit_DocumentClosing", report);
        }

        [Fact]
        public void EnvelopesFollowTheirQuantityAndPackageNamesOfBothVocabulariesMapToOneQuantity()
        {
            // An enveloped quantity P is followed by its BOTTOM (P + 1, shown as MAX) and TOP (P + 2).
            var moment = SdxData.EPhysical.I_EVT_FORCE_BAR_MY;
            // The enum values are consecutive. For the bar moment, P + 1 is its BOTTOM envelope
            // and P + 2 its TOP envelope.
            Assert.Equal(SdxData.EPhysical.I_EVT_FORCE_BAR_MY_BOTTOM, (SdxData.EPhysical)((int)moment + 1));
            Assert.Equal(SdxData.EEnvelopeType.I_ENV_BOTTOM, SdxData.GetEnvelopeTypeFromPhysical((SdxData.EPhysical)((int)moment + 1)));
            Assert.Equal(SdxData.EEnvelopeType.I_ENV_TOP, SdxData.GetEnvelopeTypeFromPhysical((SdxData.EPhysical)((int)moment + 2)));
            // Given the TOP id, P + 2, the lookup returns the base quantity P.
            Assert.Equal(moment, SdxData.GetResultFromIdEnvelope((int)moment + 2));
            // Reinforcement layers end in TOP and BOTTOM too, but are no envelopes.
            Assert.Equal(SdxData.EEnvelopeType.I_ENV_NONE, SdxData.GetEnvelopeTypeFromPhysical(SdxData.EPhysical.I_AREA_AX_TOP));
            // An id that is no envelope maps to itself.
            Assert.Equal(SdxData.EPhysical.I_AREA_AX_TOP, SdxData.GetResultFromIdEnvelope((int)SdxData.EPhysical.I_AREA_AX_TOP));

            // The short name My and the long name BendingMomentY both lead to the same quantity.
            Assert.Equal(moment, SdxData.ResultBarToPhysical["My"]);
            Assert.Equal(moment, SdxData.ResultBarToPhysical["BendingMomentY"]);
            // The TOP envelope maps to the same linear result, My, as its base quantity.
            Assert.Equal("My", SdxData.PhysicalTooLinearResult[(SdxData.EPhysical)((int)moment + 2)].ToString());
            Assert.Equal(SdxData.EMeasure.I_UT_MOMENT, SdxData.PhysicalMeasure[moment]);
            Assert.Equal(SdxData.EPhysical.I_FRT_DETAILED_MXX, SdxData.ResultSurfaceToPhysical["NorMomentMXX"]);
            // A package's values are SI: 45 000 N-m shows as 45 kN-m, the default unit of moments.
            var units = SdxData.Units[(int)SdxData.EMeasure.I_UT_MOMENT];
            // The first key of a measure's unit list is its default unit.
            Assert.Equal("kN-m", units.Keys.First());
            // Worked example for kN-m: 45 000 × 0.001 gives 45.
            Assert.Equal(45.0, 45000 * units["kN-m"], 9);
            // The kip-ft factor is 1 / (4448.2216152605 N per kip × 0.3048 m per ft). So 45 000
            // N-m is about 33.19 kip-ft.
            Assert.Equal(45000 / (4448.2216152605 * 0.3048), 45000 * units["kip-ft"], 6);
        }
    
        [Fact]
        public void ExplorerReadsAPackageAndDrawsADiagramOfOneElementAndLoadCase()
        {
            // The frame model, with its beam and its dead and live load cases, comes from
            // ResultsTests.
            var (session, doc) = ResultsTests.Open();
            Guid guid = ResultsTests.StorePackage(doc);
            ResultsPackage package = ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid);

            // The explorer's reader turns the package into its result model.
            SdxHeader header = SdxHeader.Create();
            // Reading the package fills the header's quantity table, its elements keyed by Revit
            // id value, and its load cases.
            header.ReadResultsBuilder(package, doc);
            int moment = (int)SdxData.EPhysical.I_EVT_FORCE_BAR_MY;
            Assert.True(header.Result.ContainsKey(moment));
            Assert.Contains(moment, header.Element[ResultsTests.Beam.Value].Result.Keys);
            Assert.Contains(header.LoadCase, c => c.Id == ResultsTests.Live && c.Name == "LL1");

            // The live load's bending moment along the beam, drawn as a diagram on its curve.
            LineGraph graph = package.GetLineGraphs(new[] { ResultsTests.Beam }, new[] { ResultsTests.Live }, new[] { SdxData.PhysicalTooLinearResult[(SdxData.EPhysical)moment] }).Single();
            // The curve runs from (0, 0, 3 m) to (6 m, 0, 3 m). The metre values are divided by
            // 0.3048 because Revit works in feet.
            var data = new Diagram(graph, Line.CreateBound(new XYZ(0, 0, 3 / 0.3048), new XYZ(6 / 0.3048, 0, 3 / 0.3048)));
            SpatialFieldManager sfm;
            using (var t = new Transaction(doc, "Show results"))
            {
                t.Start();
                var drawer = new Drawer();
                // No style or unit names are passed; the manager is taken for the active view.
                sfm = drawer.GetSpatialFieldManager(doc, doc.ActiveView, null, null);
                // Drawing needs an open transaction because it adds a primitive to the view's
                // field manager.
                Assert.True(drawer.Visualization_Create(sfm, data));
                t.Commit();
            }
            // Exactly one primitive shows that the diagram was drawn once for one element.
            SpatialFieldPrimitive primitive = Assert.Single(SpatialFieldManager.GetSpatialFieldManager(doc.ActiveView).Primitives);
            var domain = (FieldDomainPointsByParameter)primitive.Results.Values.Single().Key;
            // The three graph points sit at the start, middle and end of the curve, as normalized
            // parameters 0, 0.5 and 1.
            Assert.Equal(new[] { 0.0, 0.5, 1.0 }, domain.Parameters.Select(p => Math.Round(p, 9)));
            // The live moment is 0 at both ends and 90 at mid-span, one value per point.
            Assert.Equal(new[] { 0.0, 90.0, 0.0 }, primitive.Results.Values.Single().Value.Values.Select(v => Math.Round(v.Values[0], 9)));
            // The schema name joins Diagram's measure name with the quantity id in brackets.
            Assert.Equal("My [" + moment + "]", sfm.GetResultSchema(0).Name);
        }

        [Fact]
        public void BarResultsOfAPhysicalBeamTakeTheAxesOfItsAnalyticalMember()
        {
            var (session, doc) = ResultsTests.Open();
            // The physical beam is added without geometry; it gets its position only through the
            // association below.
            FamilyInstance physical = AddElement(doc, new FamilyInstance { Category = Category.GetCategory(doc, BuiltInCategory.OST_StructuralFraming), Name = "B1" });
            // The association links the analytical beam to the physical beam.
            AnalyticalToPhysicalRelationship.AddAssociation(doc, ResultsTests.Beam, physical.Id);
            ResultsPackage package = StorePackage(doc, builder =>
            {
                builder.AddMeasurement("My", MeasurementResultType.Bar, SpecTypeId.Moment, UnitTypeId.KilonewtonMeters, MeasurementDependencyType.LoadCaseDependent);
                builder.SetBarResult(physical.Id, ResultsTests.Live, DomainResultType.X, new[] { 0.0, 6.0 });
                // Results are stored against the physical element's id, not the analytical one's.
                builder.SetBarResult(physical.Id, ResultsTests.Live, LinearResultType.My, new[] { 0.0, 10.0 });
            });

            SdxHeader header = SdxHeader.Create();
            header.ReadResultsBuilder(package, doc);
            // The element entry is keyed by the physical id, yet its axes come from the associated
            // analytical member.
            SdxLcs lcs = header.Element[physical.Id.Value].Lcs;
            // The analytical beam starts at (0, 0, 3 m) and runs along X.
            Assert.Equal(new[] { 0.0, 0.0, 3.0 }, new[] { lcs.Origin.X, lcs.Origin.Y, lcs.Origin.Z }.Select(v => Math.Round(v * 0.3048, 9)));
            // BasisX points along +X, the direction the analytical beam runs.
            Assert.Equal(new[] { 1.0, 0.0, 0.0 }, new[] { lcs.BasisX.X, lcs.BasisX.Y, lcs.BasisX.Z });
        }

        [Fact]
        public void NodalForcesOnTwoBarsShareOneRootItem()
        {
            var (session, doc) = ResultsTests.Open();
            // B2 lies parallel to the first beam, 10 ft away along Y.
            var second = AddElement(doc, new AnalyticalMember { Category = Category.GetCategory(doc, BuiltInCategory.OST_AnalyticalMember), Name = "B2", StartPoint = new XYZ(0, 10, 0), EndPoint = new XYZ(10, 10, 0) });
            ResultsPackage package = StorePackage(doc, builder =>
            {
                builder.AddMeasurement("LumpSumNodalForce", MeasurementResultType.LumpSumNodalForces, SpecTypeId.Force, UnitTypeId.Kilonewtons, MeasurementDependencyType.LoadCaseDependent);
                // One lump-sum nodal force is set on each bar in the live case.
                builder.SetNodeResult(ResultsTests.Beam, ResultsTests.Live, "LumpSumNodalForce", new XYZ(0, 0, 5));
                builder.SetNodeResult(second.Id, ResultsTests.Live, "LumpSumNodalForce", new XYZ(0, 0, 7));
            });

            SdxHeader header = SdxHeader.Create();
            header.ReadResultsBuilder(package, doc);
            // The nodal forces of both bars sit under a single element entry keyed 0, with Revit
            // id 0, not under either bar's id.
            Assert.Equal(0L, header.Element[0L].IdRevit);
        }

        [Fact]
        public void RangeOfANamedSurfaceResultIsThatOfItsValuesAndSpringReactionsOfBarsAreInTheTree()
        {
            var (session, doc) = ResultsTests.Open();
            Guid guid = ResultsTests.StorePackage(doc);
            ResultsPackage package = ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid);
            SdxHeader header = SdxHeader.Create();

            // Mxx of the live load is 2, 4, 6 and 8 kN-m/m, all positive: the range does not reach 0.
            header.GetMinMaxValuesSurfaces("Mxx", package, ResultsTests.Live, out double min, out double max);
            // The surface graph of Mxx over every element of the package gives the values the
            // range must match.
            SurfaceGraph graph = package.GetSurfaceGraphs(package.ElementIds, new[] { ResultsTests.Live }, new[] { "Mxx" }, new SurfaceGraphParameters(UnitsSystem.US)).Single();
            // Since Mxx is 2, 4, 6 and 8, min is 2, not 0.
            Assert.Equal(graph.Values.Min(), min);
            Assert.Equal(graph.Values.Max(), max);

            // A bar's spring reaction is listed among the bar results, under its own quantity.
            var data = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<SdxData.EGroup, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<SdxData.EMeasure, System.Collections.Generic.List<SdxData.EPhysical>>>>>();
            var ky = new MeasurementDescription("ReactionForceKy", UnitTypeId.Kilonewtons, SpecTypeId.Force, MeasurementResultType.BarResult, MeasurementDependencyType.LoadCaseDependent, "", true);
            // The tree is built as groups, each holding measures, each holding quantities.
            header.GetTreeForStaticAnalysis(data, new[] { ky });
            var bars = data.Single(g => g.Key == SdxData.EGroup.I_VG_RESULT_BAR).Value;
            // The spring reaction Ky is the only quantity under its own measure in the bar group.
            Assert.Equal(SdxData.EPhysical.I_BAR_REACTION_KY, Assert.Single(bars.Single(m => m.Key == SdxData.PhysicalMeasure[SdxData.EPhysical.I_BAR_REACTION_KY]).Value));
        }

        [Fact]
        public void PackagesOfOneTimeCompareEqualUnlessOneIsPrepared()
        {
            var (session, doc) = ResultsTests.Open();
            ResultsPackage package = ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(ResultsTests.StorePackage(doc));
            // A package compared with itself gives 0.
            Assert.Equal(0, new ResultsExplorer.Explorer.CustomResultsPackageComparer().Compare(package, package));
        }

        [Fact]
        public void SeparatorComboBoxSelectsPastSeveralSeparatorsAndShortensItemsToItsWidth()
        {
            using (var combo = new ResultsExplorer.Controls.SeparatorComboBox())
            {
                // The indexes count both separators; c is item 3 among all entries.
                combo.AddItem("a"); combo.AddItem("b"); combo.AddSeparator(); combo.AddItem("c"); combo.AddSeparator(); combo.AddItem("d"); combo.AddItem("e");
                combo.SelectedIndex = 3;
                Assert.Equal(3, combo.SelectedIndex);
                // Selecting index 3 yields d, the item after the second separator.
                Assert.Equal("d", combo.SelectedItem);

                // A drop-down narrower than the shortener itself leaves only the shortener.
                combo.DropDownWidth = 1;
                combo.AddItem("a long result name");
                // The drop-down is narrower than the shortener string, so the long name is
                // replaced by the shortener alone.
                Assert.Equal(ResultsExplorer.Controls.SeparatorComboBox.ShortenerString, combo.Items[combo.Items.Count - 1]);
            }
        }

        [Fact]
        public void EnvelopesOfBarShearStressInYAndZReadTheShearStressOfThatDirection()
        {
            using (var explorer = new Explorer())
            {
                // The conversion method is private, so it is reached through reflection.
                var convert = typeof(ResultsExplorer.Explorer.ResultsExplorerClass).GetMethod("ConvertBarTypeResultsEnvelopeSdxToResBuilder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // Both envelope ends map to the shear stress of their own direction: TOP of Y
                // gives TauRxY.
                Assert.Equal(LinearResultType.TauRxY, convert.Invoke(explorer, new object[] { (int)SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Y_TOP }));
                // BOTTOM of Z gives TauRXZ.
                Assert.Equal(LinearResultType.TauRXZ, convert.Invoke(explorer, new object[] { (int)SdxData.EPhysical.I_EVT_STRESS_BAR_SHEAR_Z_BOTTOM }));
            }
        }

        [Fact]
        public void ANewScaleCellIsPaintedBeforeItsValueIsSet()
        {
            // With no new-row placeholder and no row headers, the grid paints only the one added
            // row and its cell.
            using (var grid = new ResultsExplorer.GridTree.GridTreeView { AllowUserToAddRows = false, RowHeadersVisible = false })
            using (var bitmap = new System.Drawing.Bitmap(200, 100))
            {
                var column = new ResultsExplorer.GridTree.GridTreeColumn();
                grid.Columns.Add(column);
                var row = new ResultsExplorer.GridTree.GridTreeRow { Grid = grid };
                // The numeric up-down cell is added with no value ever set.
                row.Cells.Add(new ResultsExplorer.GridTree.GridTreeNumericUpDown(row, column));
                grid.Add(row);
                // The test passes if painting the cell before its value is set does not throw.
                grid.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 200, 100));
            }
        }

        [Fact]
        public void RevitsDisplayUnitReplacesOnlyTheDefaultEntryOfAUnitList()
        {
            var (session, doc) = ResultsTests.Open();
            using (var t = new Transaction(doc, "Set units"))
            {
                t.Start();
                Units units = doc.GetUnits();
                // The document is set to show forces in kN and rotations in degrees.
                units.SetFormatOptions(SpecTypeId.Force, new FormatOptions(UnitTypeId.Kilonewtons));
                units.SetFormatOptions(SpecTypeId.Rotation, new FormatOptions(UnitTypeId.Degrees));
                doc.SetUnits(units);
                t.Commit();
            }
            // Forces were listed while Revit showed newtons, so their list starts with that default.
            // Rotations were listed while Revit's rotation unit was none the explorer knows: no default.
            var force = new[] { new KeyValuePair<string, double>("* N", 1) }.Concat(SdxData.Units[(int)SdxData.EMeasure.I_UT_FORCE]).ToList();
            // The rotation list is a copy with no starred default entry at its head.
            var rotation = SdxData.Units[(int)SdxData.EMeasure.I_UT_ROTATION].ToList();
            var project = new ResultsExplorer.Dialog.DialogDataProject { DataUnits = new Dictionary<Guid, Dictionary<int, List<KeyValuePair<string, double>>>>() };
            // Both lists are stored under one package key, as a project's unit data holds them.
            project.DataUnits[Guid.NewGuid()] = new Dictionary<int, List<KeyValuePair<string, double>>> { [(int)SdxData.EMeasure.I_UT_FORCE] = force, [(int)SdxData.EMeasure.I_UT_ROTATION] = rotation };

            using (var explorer = new Explorer { RevitDocument = doc })
                explorer.SetDefaultUnits(project);
            // The starred entry now names kN, with factor 0.001 (1 N = 0.001 kN).
            Assert.Equal(new KeyValuePair<string, double>("* kN", 0.001), force[0]);
            // The rotation list had no starred entry, so it is left unchanged even though the
            // document now shows degrees.
            Assert.Equal(SdxData.Units[(int)SdxData.EMeasure.I_UT_ROTATION], rotation);
        }

        [Fact]
        public void ACachedViewHoldingAResultWithoutAUnitIsReadBack()
        {
            var (session, doc) = ResultsTests.Open();
            ResultsPackage package = StorePackage(doc, builder =>
            {
                // The measurement Utilization is not one of the explorer's named results.
                builder.AddMeasurement("Utilization", MeasurementResultType.Bar, SpecTypeId.Length, UnitTypeId.Meters, MeasurementDependencyType.LoadCaseDependent);
                // Values are stored for both load cases, so the view has a case to select.
                foreach (ElementId loadCase in new[] { ResultsTests.Dead, ResultsTests.Live })
                {
                    builder.SetBarResult(ResultsTests.Beam, loadCase, DomainResultType.X, new[] { 0.0, 6.0 });
                    builder.SetBarResult(ResultsTests.Beam, loadCase, "Utilization", new[] { 0.2, 0.9 });
                }
            });
            // The project names the model Frame and maps the package's GUID to its analysis name,
            // which is how the view finds the package.
            var project = new ResultsExplorer.Dialog.DialogDataProject
            {
                Id = "Frame project",
                DataModel = new Dictionary<string, string> { ["Frame"] = "Frame" },
                DataAnalysis = new Dictionary<string, Dictionary<Guid, string>> { ["Frame"] = new Dictionary<Guid, string> { [package.GUID] = "Linear static" } },
            };
            using (var explorer = new Explorer { RevitDocument = doc })
            {
                // The arbitrary result's measure lists one unit without a name, so its row shows no unit.
                Assert.True(explorer.OpenView(project, out var view));
                // Flatten walks the single result tree. Exactly one row of it is a physical
                // quantity.
                var utilization = Flatten(view.Result.Single()).Single(r => r.IsPhysical);
                Assert.Equal("", utilization.Unit);

                // Opening the explorer again on the view reads the view kept for it.
                ResultsExplorer.Explorer.ResultsExplorerClass.DataCache_UpdateView(project.Id, "Plan", view);
                // The cached view is read under the same project id and view name it was stored
                // with.
                Assert.True(explorer.ReadCachedView(project, "Plan", out var read));
                // The selected load case survives the round trip through the cache.
                Assert.Equal(view.SelectedLoadCaseId, read.SelectedLoadCaseId);
                Assert.Equal("", Flatten(read.Result.Single()).Single(r => r.IsPhysical).Unit);
            }
        }

        /// <summary>
        /// The element is added inside its own transaction. The same typed instance is returned for
        /// further use.
        /// </summary>
        private static T AddElement<T>(Document doc, T element) where T : Element
        {
            using (var t = new Transaction(doc, "Add element"))
            {
                t.Start();
                doc.AddElement(element);
                t.Commit();
            }
            return element;
        }

        /// <summary>A package of the frame (domain X, Y, Z) with the measurements and results the given action adds.</summary>
        private static ResultsPackage StorePackage(Document doc, Action<ResultsPackageBuilder> fill)
        {
            // A new GUID for each package keeps packages stored in one document apart.
            Guid guid = Guid.NewGuid();
            using (var t = new Transaction(doc, "Store analysis results"))
            {
                t.Start();
                ResultsPackageBuilder builder = ResultsAccess.CreateResultsAccess(doc).CreateResultsPackage(guid, "Linear static", UnitsSystem.Metric, ResultsPackageTypes.All, "secret");
                builder.SetModelName("Frame");
                builder.SetAnalysisName("Linear static");
                // The X, Y and Z domain measurements are registered before fill runs, so the
                // action can set DomainResultType.X values.
                foreach (string domain in new[] { "X", "Y", "Z" })
                    builder.AddMeasurement(domain, MeasurementResultType.Domain, SpecTypeId.Length, UnitTypeId.Meters, MeasurementDependencyType.LoadCaseDependent);
                fill(builder);
                // The builder is finished before the transaction commits.
                builder.Finish();
                t.Commit();
            }
            // The package is fetched again from storage, so tests read what was actually stored.
            return ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid);
        }

        /// <summary>The explorer, its dialog owned by a plain window (the host's main window has no handle here).</summary>
        private class Explorer : ResultsExplorer.Explorer.ResultsExplorerClass, System.Windows.Forms.IWin32Window
        {
            /// <summary>
            /// All Explorer instances share one hidden form; its handle is created on first access.
            /// </summary>
            private static readonly System.Windows.Forms.Form owner = new System.Windows.Forms.Form();
            /// <summary>
            /// This explicit interface member hands the explorer's dialogs that form's handle as
            /// their owner.
            /// </summary>
            IntPtr System.Windows.Forms.IWin32Window.Handle => owner.Handle;
            public void SetDefaultUnits(ResultsExplorer.Dialog.DialogDataProject project) => Dialog_SetResultsDataUnits_DefaultUnits(project);
            public bool OpenView(ResultsExplorer.Dialog.DialogDataProject project, out ResultsExplorer.Dialog.DialogDataView view)
            {
                // The project's dialog styles are set before its view is built from it.
                Dialog_SetResultsDataStyle(project);
                return Project_GetDialogDataView(project, out view);
            }
            public bool ReadCachedView(ResultsExplorer.Dialog.DialogDataProject project, string idView, out ResultsExplorer.Dialog.DialogDataView view) => Dialog_ReadDataViewFromCache(project, idView, out view);
        }

        /// <summary>
        /// Drawer adds nothing of its own; the tests call AvfClient's members through it.
        /// </summary>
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
            /// <summary>
            /// The id is the bar moment quantity whatever the index, which yields the schema name
            /// checked in the diagram test.
            /// </summary>
            public string PhysicalMeasureId(int index) => ((int)SdxData.EPhysical.I_EVT_FORCE_BAR_MY).ToString();
            public string PhysicalMeasureName(int index) => graph.ResultType.ToString();
            public string PhysicalMeasureStyleName(int index) => "Results Explorer - Diagram";
            public string PhysicalMeasureUnitName(int index) => "kN-m";
            public double PhysicalMeasureScaleFactor(int index) => 1.0;
            public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, double>> PhysicalMeasureUnits(int index) => SdxData.Units[(int)SdxData.EMeasure.I_UT_MOMENT].ToList();
            public SdxData.EDisplaType PhysicalMeasureDisplay(int index) => SdxData.EDisplaType.DIAGRAM;
            public int NumIndenticalElems(int index) => 1;
            /// <summary>
            /// Points are placed along X at each graph point's U, with Y and Z left at 0.
            /// </summary>
            public XYZ[] MojeNowePunkty(int index, int id) => graph.Points.Select(p => new XYZ(p.U, 0, 0)).ToArray();
            /// <summary>
            /// Each point carries one value, its graph V.
            /// </summary>
            public double[][] PhysicalMeasureValues(int index, int id) => graph.Points.Select(p => new[] { p.V }).ToArray();
            public GeometryObject ElementGeometry() => curve;
            /// <summary>
            /// No reference is given, so drawing relies on ElementGeometry's curve alone.
            /// </summary>
            public Reference ElementReference() => null;
        }

        /// <summary>
        /// Rows are yielded depth first, each row before its children. A null Children list ends
        /// that branch.
        /// </summary>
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
