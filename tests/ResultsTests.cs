/*
 * Runs xUnit tests against the results-builder API hosted in an example session. They cover
 * analysis packages stored in a document's storage, packages served by a registered provider, and
 * the updater that marks packages out of date. Open starts the add-ins and loads the frame model.
 * StorePackage and ReactionsPackage write packages inside a transaction, and the tests read them
 * back through fresh ResultsAccess instances. Handlers for the static ResultsAccess and
 * RemoteResultsAccess events, and registered providers, are removed in finally blocks so they do
 * not reach later tests. NativeExternalEvents.RunRaised stands in for the host going idle, which
 * is when deferred events and conversions run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB.ResultsBuilder.Storage;
using Autodesk.Revit.DB.Structure;
using Xunit;

namespace Tests
{
    /// <summary>Analysis results (037): packages stored in the document, providers, the updater.</summary>
    public class ResultsTests
    {
        /// <summary>
        /// Element ids that every package here attaches results to: Beam takes bar results along
        /// its length and Slab takes surface results at points.
        /// </summary>
        internal static readonly ElementId Beam = new ElementId(101L), Slab = new ElementId(102L);
        /// <summary>
        /// Load case ids. Dead and Live carry values in StorePackage and make up the combinations,
        /// and Wind is only added by the update step of the first test.
        /// </summary>
        internal static readonly ElementId Dead = new ElementId(201L), Live = new ElementId(202L), Wind = new ElementId(203L);

        /// <summary>Starts the add-ins on a new session and opens the analytical frame model.</summary>
        internal static (ExampleHost.Session, Document) Open()
        {
            // The StringWriter collects what Start writes, which one test reads back to check the
            // registered service and server; the other tests ignore it.
            ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
            return (session, session.Application.OpenDocumentFile(HostStartTests.Data("results/frame.json")));
        }

        /// <summary>Stores a package with a bending moment along the beam and Mxx over the slab for two load cases.</summary>
        internal static Guid StorePackage(Document doc, string password = "secret")
        {
            Guid guid = Guid.NewGuid();
            using (var t = new Transaction(doc, "Store analysis results"))
            {
                t.Start();
                // The arguments are the package guid, its name, metric units, all package types
                // and the password. UpdateResultsPackage later checks that password, and callers
                // that pass "" get a package with an empty one.
                ResultsPackageBuilder builder = ResultsAccess.CreateResultsAccess(doc).CreateResultsPackage(guid, "Linear static", UnitsSystem.Metric, ResultsPackageTypes.All, password);
                builder.SetModelName("Frame");
                builder.SetAnalysisName("Linear static");
                // The X, Y and Z domain measurements give the positions and points that the bar
                // and surface values below are placed at.
                foreach (string domain in new[] { "X", "Y", "Z" })
                    builder.AddMeasurement(domain, MeasurementResultType.Domain, SpecTypeId.Length, UnitTypeId.Meters, MeasurementDependencyType.LoadCaseDependent);
                builder.AddMeasurement("My", MeasurementResultType.Bar, SpecTypeId.Moment, UnitTypeId.KilonewtonMeters, MeasurementDependencyType.LoadCaseDependent);
                builder.AddMeasurement("Mxx", MeasurementResultType.Surface, SpecTypeId.LinearMoment, UnitTypeId.KilonewtonMetersPerMeter, MeasurementDependencyType.LoadCaseDependent);
                // Live is written with factor 2, so every Live value is double the Dead one: My
                // peaks at 90 under Live against 45 under Dead, and Mxx is 2, 4, 6, 8 against 1,
                // 2, 3, 4.
                foreach (var (loadCase, factor) in new[] { (Dead, 1.0), (Live, 2.0) })
                {
                    // Beam positions 0, 3 and 6 pair index by index with the My values on the next
                    // line, which gives a triangle that peaks at mid-span.
                    builder.SetBarResult(Beam, loadCase, DomainResultType.X, new[] { 0.0, 3.0, 6.0 });
                    builder.SetBarResult(Beam, loadCase, LinearResultType.My, new[] { 0.0, 45.0 * factor, 0.0 });
                    // Together with the Y and Z rows, these give the four slab points (0,0,3),
                    // (4,0,3), (0,5,3) and (4,5,3), each paired with one Mxx value.
                    builder.SetSurfaceResult(Slab, loadCase, DomainResultType.X, new[] { 0.0, 4.0, 0.0, 4.0 });
                    builder.SetSurfaceResult(Slab, loadCase, DomainResultType.Y, new[] { 0.0, 0.0, 5.0, 5.0 });
                    builder.SetSurfaceResult(Slab, loadCase, DomainResultType.Z, new[] { 3.0, 3.0, 3.0, 3.0 });
                    builder.SetSurfaceResult(Slab, loadCase, SurfaceResultType.Mxx, new[] { 1.0 * factor, 2.0 * factor, 3.0 * factor, 4.0 * factor });
                }
                // Finish writes the builder's data while the transaction is still open, and Commit
                // then keeps it in the document.
                builder.Finish();
                t.Commit();
            }
            return guid;
        }

        /// <summary>
        /// Covers the whole life of a stored package: creation raises PackagesAdded, the package
        /// reads back, a wrong password is refused, an update adds a load case, and deletion leaves
        /// no storage behind.
        /// </summary>
        [Fact]
        public void PackageIsStoredListedReadUpdatedAndDeletedAndAWrongPasswordIsRefused()
        {
            var (session, doc) = Open();
            // Start records the outcome of each add-in by name, and the provider add-in must have
            // started for the rest of the test to be meaningful.
            Assert.Equal("Succeeded", session.Started["Autodesk.Revit.UI.ResultsBuilder.Provider.Application"]);
            var added = new List<Guid>();
            // PackagesAdded is static, so the handler is removed in finally; if StorePackage
            // failed, a handler left attached would collect guids from other tests.
            EventHandler<PackagesAddedEventArgs> onAdded = (s, e) => added.AddRange(e.AddedPackages);
            ResultsAccess.PackagesAdded += onAdded;
            Guid guid;
            try { guid = StorePackage(doc); }
            finally { ResultsAccess.PackagesAdded -= onAdded; }
            Assert.Equal(new[] { guid }, added);

            // A new access reads the package back from the document's extensible storage.
            ResultsPackage package = Assert.Single(ResultsAccess.CreateResultsAccess(doc).ResultsPackages);
            Assert.Equal("Linear static", package.Name);
            Assert.Equal(new[] { Beam, Slab }, package.ElementIds.OrderBy(i => i.Value));
            LineGraph moment = Assert.Single(package.GetLineGraphs(new[] { Beam }, new[] { Live }, new[] { LinearResultType.My }));
            // Under Live, My is 0, 90, 0 at X 0, 3, 6, so the value at 3 is 90. At 4.5, halfway
            // between 90 and 0, the expected 45 shows that values between points are interpolated
            // linearly.
            Assert.Equal(90.0, moment.GetValue(3.0), 9);
            Assert.Equal(45.0, moment.GetValue(4.5), 9);
            SurfaceGraph map = Assert.Single(package.GetSurfaceGraphs(new[] { Slab }, new[] { Dead }, new[] { SurfaceResultType.Mxx }));
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0 }, map.Values.Select(v => Math.Round(v, 9)));
            // Index 3 is the fourth slab point, built from X 4, Y 5 and Z 3 in StorePackage.
            // Comparing strings avoids an exact comparison of doubles.
            Assert.Equal(new XYZ(4, 5, 3).ToString(), map.Points[3].ToString());

            using (var t = new Transaction(doc, "Update analysis results"))
            {
                t.Start();
                var access = ResultsAccess.CreateResultsAccess(doc);
                // The wrong password throws before any builder is returned, and the message text
                // itself is part of what is checked.
                var refused = Assert.Throws<ArgumentException>(() => access.UpdateResultsPackage(guid, "wrong"));
                Assert.Equal("Invalid password.", refused.Message);
                ResultsPackageBuilder builder = access.UpdateResultsPackage(guid, "secret");
                // The update adds a new load case, Wind, with only two positions, which is fewer
                // than the three used by Dead and Live.
                builder.SetBarResult(Beam, Wind, DomainResultType.X, new[] { 0.0, 6.0 });
                builder.SetBarResult(Beam, Wind, LinearResultType.My, new[] { 10.0, -10.0 });
                builder.Finish();
                t.Commit();
            }
            package = ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid);
            // After the update the package lists all three cases, so an update adds to what is
            // stored rather than replacing it.
            Assert.Equal(new[] { Dead, Live, Wind }, package.LoadCaseIds.OrderBy(i => i.Value));
            // Wind My runs from 10 at X 0 to -10 at X 6, so the interpolated value at 3 is 0.
            Assert.Equal(0.0, package.GetLineGraphs(new[] { Beam }, new[] { Wind }, new[] { LinearResultType.My }).Single().GetValue(3.0), 9);
            // Dead still reads 45 at mid-span, which shows the update left the existing load cases
            // untouched.
            Assert.Equal(45.0, package.GetLineGraphs(new[] { Beam }, new[] { Dead }, new[] { LinearResultType.My }).Single().GetValue(3.0), 9);

            using (var t = new Transaction(doc, "Delete analysis results"))
            {
                t.Start();
                ResultsAccess.CreateResultsAccess(doc).DeleteResultsPackage(guid);
                t.Commit();
            }
            Assert.Empty(ResultsAccess.CreateResultsAccess(doc).ResultsPackages);
            // Deleting the only package leaves no DataStorage elements in the document and no
            // entity schema on the beam.
            Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(DataStorage)));
            Assert.Empty(doc.GetElement(Beam).GetEntitySchemaGuids());
        }
    
        /// <summary>
        /// Shows that a provider's change report is queued, and that ResultsDescriptorsChanged
        /// fires only when the raised external events run.
        /// </summary>
        [Fact]
        public void ProviderDescriptorChangeRaisesTheChangedEventWhenTheHostIsIdle()
        {
            var (session, doc) = Open();
            var provider = new TestProvider();
            var events = new List<ResultsDescriptorsChangedEventArgs>();
            ResultsDescriptorsChanged onChanged = (s, e) => events.Add(e);
            // The provider is registered before reporting and unregistered in finally, so a
            // provider cannot outlive its test in the static ResultsProvidersManager.
            ResultsProvidersManager.Register(provider);
            RemoteResultsAccess.ResultsDescriptorsChanged += onChanged;
            try
            {
                var descriptor = new ResultsPackageDescriptor(provider, "Remote run", Guid.NewGuid(), "run-7", UnitsSystem.Metric);
                provider.ReportChange(doc, descriptor);
                // Nothing arrives synchronously, because the change only reaches the event once
                // the host runs its raised external events.
                Assert.Empty(events);
                Native.NativeExternalEvents.RunRaised(session.UIApplication);
                // The event carries the same document instance and the descriptor that was
                // reported, with the action Changed.
                ResultsDescriptorsChangedEventArgs changed = Assert.Single(events, e => e.Action == ResultsDescriptorsChangedAction.Changed);
                Assert.Same(doc, changed.Document);
                Assert.Equal(new[] { descriptor }, changed.Descriptors);
            }
            finally
            {
                RemoteResultsAccess.ResultsDescriptorsChanged -= onChanged;
                ResultsProvidersManager.UnRegister(provider);
            }
        }

        /// <summary>
        /// Checks what Start writes about the registered service and server, then that a model edit
        /// marks every stored package out of date, but only when the host goes idle.
        /// </summary>
        [Fact]
        public void StartRegistersTheServiceAndAModelChangeMarksPackagesOutOfDateAtIdle()
        {
            var output = new StringWriter();
            ExampleHost.Session session = ExampleHost.Program.Start(output);
            Assert.Contains("service ResultsBuilderService", output.ToString());
            // The pattern lets any text stand inside the parentheses, so only the server name and
            // the word "active" are fixed.
            Assert.Matches(@"server ResultsChangedServer \(.*\) active", output.ToString());
            Document doc = session.Application.OpenDocumentFile(HostStartTests.Data("results/frame.json"));
            Guid first = StorePackage(doc);
            // The first access started the updater through the service's server.
            Assert.Contains(UpdaterRegistry.Updaters, u => u.GetUpdaterName() == "ResultsBuilderUpdater");
            // Writing a second package onto the same elements is no change of the model.
            Guid second = StorePackage(doc);
            // Both packages are still Available, so storing results on the same elements twice
            // does not mark either of them out of date.
            Assert.All(ResultsAccess.CreateResultsAccess(doc).ResultsPackages, p => Assert.Equal(ResultsStatus.Available, p.GetResultsStatus()));

            var told = new List<Guid>();
            EventHandler<PackagesStatusChangedEventArgs> onStatus = (s, e) => told.AddRange(e.ChangedPackages);
            ResultsAccess.PackagesStatusChanged += onStatus;
            try
            {
                using (var t = new Transaction(doc, "Edit beam"))
                {
                    t.Start();
                    // Setting the beam's Comments parameter is enough of a model change to affect
                    // every package that holds results for the beam.
                    doc.GetElement(Beam).LookupParameter("Comments").Set("moved");
                    t.Commit();
                }
                // The status event has not fired yet when the transaction commits; it is delivered
                // once the raised events run on the next line.
                Assert.Empty(told);
                Native.NativeExternalEvents.RunRaised(session.UIApplication);
            }
            finally { ResultsAccess.PackagesStatusChanged -= onStatus; }
            // Both packages are reported, and sorting the two guid lists makes the check
            // independent of the order of notification.
            Assert.Equal(new[] { first, second }.OrderBy(g => g), told.OrderBy(g => g));
            Assert.All(ResultsAccess.CreateResultsAccess(doc).ResultsPackages, p => Assert.Equal(ResultsStatus.OutOfDate, p.GetResultsStatus()));
        }

        /// <summary>
        /// Checks that a combination reads as the factored sum of its cases, that an envelope gives
        /// the top and bottom across its cases, and that values convert to imperial units.
        /// </summary>
        [Fact]
        public void CombinationsSumFactoredCasesEnvelopesTakeExtremesAndUnitsConvert()
        {
            var (session, doc) = Open();
            // The empty password exercises the optional argument, and this test never updates the
            // package.
            Guid guid = StorePackage(doc, "");
            ElementId uls, env;
            using (var t = new Transaction(doc, "Combinations"))
            {
                t.Start();
                LoadCombination combination = LoadCombination.Create(doc, "ULS1", LoadCombinationType.Combination, LoadCombinationState.Ultimate);
                // ULS1 weights Dead by 1.35 and Live by 1.5. Both combinations are built after the
                // package is stored, so their results are worked out when read, not stored.
                combination.SetComponents(new[] { new LoadComponent(Dead, 1.35), new LoadComponent(Live, 1.5) });
                LoadCombination envelope = LoadCombination.Create(doc, "ENV1", LoadCombinationType.Envelope, LoadCombinationState.Ultimate);
                envelope.SetComponents(new[] { new LoadComponent(Dead, 1.0), new LoadComponent(Live, 1.0) });
                t.Commit();
                uls = combination.Id; env = envelope.Id;
            }
            ResultsPackage package = ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid);
            LineGraph sum = Assert.Single(package.GetLineGraphs(new[] { Beam }, new[] { uls }, new[] { LinearResultType.My }));
            Assert.Equal(uls, sum.LoadId);
            // At mid-span, Dead My is 45 and Live My is 90, so 1.35 × 45 + 1.5 × 90 = 60.75 + 135
            // = 195.75.
            Assert.Equal(1.35 * 45 + 1.5 * 90, sum.GetValue(3.0), 9);
            SurfaceGraph map = Assert.Single(package.GetSurfaceGraphs(new[] { Slab }, new[] { uls }, new[] { SurfaceResultType.Mxx }));
            // Each point is 1.35 × Dead plus 1.5 × Live. For the first point that is 1.35 × 1 +
            // 1.5 × 2 = 4.35; the others scale to 8.7, 13.05 and 17.4.
            Assert.Equal(new[] { 4.35, 8.7, 13.05, 17.4 }, map.Values.Select(v => Math.Round(v, 9)));

            LineGraphEnvelope extremes = Assert.Single(package.GetLineGraphsEnvelopes(new[] { Beam }, new[] { env }, new[] { LinearResultType.My }));
            // With both factors at 1, the envelope's top at mid-span is Live's 90 and its bottom
            // is Dead's 45.
            Assert.Equal(90.0, extremes.GetTopValue(3.0), 9);
            Assert.Equal(45.0, extremes.GetBottomValue(3.0), 9);

            // The imperial units system reads the same values back in feet and kip-feet.
            LineGraph imperial = Assert.Single(package.GetLineGraphs(new[] { Beam }, new[] { Live }, new[] { "My" }, new LineGraphParameters(UnitsSystem.Imperial)));
            // Points[1] is the mid-span point. Its position of 3 m divided by 0.3048 m per foot
            // gives about 9.84 ft.
            Assert.Equal(3.0 / 0.3048, imperial.Points[1].U, 9);
            // 90 kN·m is 90000 N·m. Dividing by 4448.2216152605 N per kip times 0.3048 m per ft
            // gives about 66.38 kip·ft, and the check allows six decimal places.
            Assert.Equal(90.0 * 1000 / (4448.2216152605 * 0.3048), imperial.Points[1].V, 6);
        }

        /// <summary>A metric package of reactions at bar and surface nodes, with its domains.</summary>
        private static ResultsPackageBuilder ReactionsPackage(Document doc, Guid guid)
        {
            // Builds a metric package with an empty password and all package types, but neither
            // finishes nor commits it; the caller adds results and then does both inside its own
            // transaction.
            ResultsPackageBuilder builder = ResultsAccess.CreateResultsAccess(doc).CreateResultsPackage(guid, "Reactions", UnitsSystem.Metric, ResultsPackageTypes.All, "");
            // XN, YN and ZN are added beside X, Y and Z as further domain measurements. Their
            // meaning is not used anywhere in these tests.
            foreach (string domain in new[] { "X", "Y", "Z", "XN", "YN", "ZN" })
                builder.AddMeasurement(domain, MeasurementResultType.Domain, SpecTypeId.Length, UnitTypeId.Meters, MeasurementDependencyType.LoadCaseDependent);
            // The bar reaction is named ReactionFz while the surface one is ReactionFZ; the tests
            // query each through its own enum member.
            builder.AddMeasurement("ReactionFz", MeasurementResultType.VectorBar, SpecTypeId.Force, UnitTypeId.Kilonewtons, MeasurementDependencyType.LoadCaseDependent);
            builder.AddMeasurement("ReactionFZ", MeasurementResultType.VectorSurface, SpecTypeId.Force, UnitTypeId.Kilonewtons, MeasurementDependencyType.LoadCaseDependent);
            return builder;
        }

        // Reactions alone, all of one sign: the extremes start from the reactions, not from 0.
        [Fact]
        public void ExtremesOfReactionsAloneStartFromTheirOwnValues()
        {
            var (session, doc) = Open();
            Guid guid = Guid.NewGuid();
            using (var t = new Transaction(doc, "Store reactions"))
            {
                t.Start();
                ResultsPackageBuilder builder = ReactionsPackage(doc, guid);
                builder.SetBarResult(Beam, Dead, DomainResultType.X, new[] { 0.0, 6.0 });
                builder.SetBarResults(Beam, Dead, new BarResultsInNodes(new[] { new BarNodeResults(0.0) { ReactionFz = 10.0 }, new BarNodeResults(6.0) { ReactionFz = 20.0 } }));
                builder.SetSurfaceResult(Slab, Dead, DomainResultType.X, new[] { 0.0, 4.0 });
                builder.SetSurfaceResult(Slab, Dead, DomainResultType.Y, new[] { 0.0, 5.0 });
                builder.SetSurfaceResult(Slab, Dead, DomainResultType.Z, new[] { 3.0, 3.0 });
                builder.SetSurfaceResults(Slab, Dead, new[] { new SurfaceNodeResults(0, 0, 3) { ReactionFz = -5.0 }, new SurfaceNodeResults(4, 5, 3) { ReactionFz = -2.0 } });
                builder.Finish();
                t.Commit();
            }
            ResultsPackage package = ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid);

            var bar = package.GetBarNodeResults(new[] { Beam }, new[] { Dead }, new[] { LinearResultType.ReactionFz }).Select(r => r.Value).ToList();
            Assert.True(package.GetLineGraphsExtremes(new[] { Dead }, new[] { LinearResultType.ReactionFz }, out double min, out double max));
            // This guard makes sure the data really is all of one sign, so that the equality
            // checks below test what the test name claims.
            Assert.True(bar.Min() > 0);
            Assert.Equal(bar.Min(), min, 9);
            Assert.Equal(bar.Max(), max, 9);

            var slab = package.GetSurfaceNodeResults(new[] { Slab }, new[] { Dead }, new[] { SurfaceResultType.ReactionFZ }).Select(r => r.Value).ToList();
            Assert.True(package.GetSurfaceGraphsExtremes(new[] { Dead }, new[] { SurfaceResultType.ReactionFZ }, out min, out max));
            Assert.True(slab.Max() < 0);
            Assert.Equal(slab.Min(), min, 9);
            Assert.Equal(slab.Max(), max, 9);
        }

        // Node results of a combination are one set of rows holding the factored sum of its cases.
        [Fact]
        public void NodeResultsOfACombinationSumItsFactoredCases()
        {
            var (session, doc) = Open();
            Guid guid = Guid.NewGuid();
            ElementId uls;
            using (var t = new Transaction(doc, "Store reactions"))
            {
                t.Start();
                ResultsPackageBuilder builder = ReactionsPackage(doc, guid);
                foreach (var (loadCase, f) in new[] { (Dead, 1.0), (Live, 2.0) })
                {
                    builder.SetBarResults(Beam, loadCase, new BarResultsInNodes(new[] { new BarNodeResults(0.0) { ReactionFz = 10.0 * f }, new BarNodeResults(6.0) { ReactionFz = 20.0 * f } }));
                    builder.SetSurfaceResults(Slab, loadCase, new[] { new SurfaceNodeResults(0, 0, 3) { ReactionFz = -5.0 * f }, new SurfaceNodeResults(4, 5, 3) { ReactionFz = -2.0 * f } });
                }
                builder.Finish();
                // The combination is created in the same transaction as the package, after Finish,
                // and only its id is kept for the queries.
                LoadCombination combination = LoadCombination.Create(doc, "ULS1", LoadCombinationType.Combination, LoadCombinationState.Ultimate);
                combination.SetComponents(new[] { new LoadComponent(Dead, 1.35), new LoadComponent(Live, 1.5) });
                uls = combination.Id;
                t.Commit();
            }
            ResultsPackage package = ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid);

            var bar = package.GetBarNodeResults(new[] { Beam }, new[] { uls }, new[] { LinearResultType.ReactionFz });
            // Each row reports the combination's id as its load, not the id of either case, which
            // shows the cases were merged into one set of rows.
            Assert.All(bar, r => Assert.Equal(uls, r.LoadId));
            // 1.35 × 10 + 1.5 × 20 = 43.5, and 1.35 × 20 + 1.5 × 40 = 87.
            Assert.Equal(new[] { 43.5, 87.0 }, bar.Select(r => Math.Round(r.Value, 9)));
            var slab = package.GetSurfaceNodeResults(new[] { Slab }, new[] { uls }, new[] { SurfaceResultType.ReactionFZ });
            // 1.35 × -5 + 1.5 × -10 = -21.75, and 1.35 × -2 + 1.5 × -4 = -8.7.
            Assert.Equal(new[] { -21.75, -8.7 }, slab.Select(r => Math.Round(r.Value, 9)));
        }

        // Surface node and line results and node extremes asked first of a package read back
        // from the document load its storage, as the bar and node results do.
        [Fact]
        public void ResultsAskedFirstOfAStoredPackageLoadIt()
        {
            var (session, doc) = Open();
            using (var t = new Transaction(doc, "Store reactions"))
            {
                t.Start();
                ResultsPackageBuilder builder = ReactionsPackage(doc, Guid.NewGuid());
                // The XL to ZR domains and the line and displacement measurements are needed for
                // the surface line results and the node results written below.
                foreach (string domain in new[] { "XL", "YL", "ZL", "XR", "YR", "ZR" })
                    builder.AddMeasurement(domain, MeasurementResultType.Domain, SpecTypeId.Length, UnitTypeId.Meters, MeasurementDependencyType.LoadCaseDependent);
                builder.AddMeasurement("LineReactionZ", MeasurementResultType.LineSurface, SpecTypeId.LinearForce, UnitTypeId.KilonewtonsPerMeter, MeasurementDependencyType.LoadCaseDependent);
                builder.AddMeasurement("Displacement", MeasurementResultType.Vector, SpecTypeId.Length, UnitTypeId.Meters, MeasurementDependencyType.LoadCaseDependent);
                builder.SetBarResults(Beam, Dead, new BarResultsInNodes(new[] { new BarNodeResults(0.0) { ReactionFz = 10.0 }, new BarNodeResults(6.0) { ReactionFz = 20.0 } }));
                // A single displacement with only Uz set is written for the beam; its Z component
                // comes back as the low extreme at the end.
                builder.SetNodeResults(Beam, Dead, new NodeResults { Uz = -0.01 });
                builder.SetSurfaceResults(Slab, Dead, new[] { new SurfaceNodeResults(0, 0, 3) { ReactionFz = -5.0 }, new SurfaceNodeResults(4, 5, 3) { ReactionFz = -2.0 } });
                builder.SetSurfaceResults(Slab, Dead, new[] { new SurfaceLineResults(new[] { new SurfaceLineNodeResults(0, 0, 3) { ReactionZ = 1.0 }, new SurfaceLineNodeResults(4, 0, 3) { ReactionZ = 3.0 } }) });
                builder.Finish();
                t.Commit();
            }
            // The listed packages are read back from the document but not loaded yet.
            ResultsPackage Listed() => Assert.Single(ResultsAccess.CreateResultsAccess(doc).ResultsPackages);

            var nodes = Listed().GetSurfaceNodeResults(new[] { Slab }, new[] { Dead }, new[] { SurfaceResultType.ReactionFZ });
            Assert.Equal(new[] { -5.0, -2.0 }, nodes.Select(r => Math.Round(r.Value, 9)));
            SurfaceLineGraph line = Assert.Single(Listed().GetSurfaceLineGraphs(new[] { Slab }, new[] { Dead }, new[] { SurfaceResultType.LineReactionZ }));
            Assert.Equal(new[] { 1.0, 3.0 }, line.Values.Select(v => Math.Round(v, 9)));

            Assert.True(Listed().GetSurfaceNodeResultsExtremes(new[] { Dead }, new[] { SurfaceResultType.ReactionFZ }, out double min, out double max));
            Assert.Equal(-5.0, min, 9);
            Assert.True(Listed().GetSurfaceLineGraphsExtremes(new[] { Dead }, new[] { SurfaceResultType.LineReactionZ }, out min, out max));
            Assert.Equal(3.0, max, 9);
            Assert.True(Listed().GetBarNodeResultsExtremes(new[] { Dead }, new[] { LinearResultType.ReactionFz }, out min, out max));
            Assert.Equal(20.0, max, 9);
            // The node extremes come back as two XYZ values. The low Z of -0.01 is the only
            // displacement stored.
            Assert.True(Listed().GetNodeResultsExtremes(new[] { Dead }, NodeResultType.Displacement, out XYZ low, out XYZ high));
            Assert.Equal(-0.01, low.Z, 9);
        }

        // A provided package whose provider loaded no results gives none, for bars, nodes and
        // graphs as for surface nodes.
        [Fact]
        public void AProvidedPackageWithNoResultsLoadedGivesNone()
        {
            var (session, doc) = Open();
            var provider = new TestProvider();
            ResultsProvidersManager.Register(provider);
            try
            {
                var descriptor = new ResultsPackageDescriptor(provider, "Remote run", Guid.NewGuid(), "run-10", UnitsSystem.Metric);
                ResultsPackage package = RemoteResultsAccess.CreateRemoteResultsAccess(doc).CreateResultsPackage(descriptor);

                Assert.Empty(package.GetSurfaceNodeResults(new[] { Slab }, new[] { Dead }, new[] { SurfaceResultType.ReactionFZ }));
                Assert.Empty(package.GetBarNodeResults(new[] { Beam }, new[] { Dead }, new[] { LinearResultType.ReactionFz }));
                Assert.Empty(package.GetNodeResults(new[] { Beam }, new[] { Dead }, NodeResultType.Displacement));
                Assert.Empty(package.GetLineGraphs(new[] { Beam }, new[] { Dead }, new[] { LinearResultType.My }));
                Assert.Empty(package.GetSurfaceGraphs(new[] { Slab }, new[] { Dead }, new[] { SurfaceResultType.Mxx }));
            }
            finally
            {
                ResultsProvidersManager.UnRegister(provider);
            }
        }

        /// <summary>
        /// UpdateResults works on the raw nested dictionaries, keyed first by element id value and
        /// then by load id value, without any document.
        /// </summary>
        [Fact]
        public void AnUpdateOfAStoredCodeTakesTheNewValues()
        {
            // The stored entry holds one list under key 3, and its loadsLengths holds 3.
            var stored = new Dictionary<long, Dictionary<long, ESData>> { [Beam.Value] = new Dictionary<long, ESData> { [Dead.Value] = new ESData { data = { [3] = new List<double> { 0, 45, 0 } }, loadsLengths = { 3 } } } };
            // The update replaces the list under key 3 and brings in a new list under key 4 for
            // the same element and load.
            var update = new Dictionary<long, Dictionary<long, ESData>> { [Beam.Value] = new Dictionary<long, ESData> { [Dead.Value] = new ESData { data = { [3] = new List<double> { 0, 50, 10 }, [4] = new List<double> { 1, 2, 3 } }, loadsLengths = { 3 } } } };

            ResultsPackage.UpdateResults(stored, update);

            ESData merged = stored[Beam.Value][Dead.Value];
            // The stored entry now holds the update's values under key 3, and key 4 has been added
            // beside it.
            Assert.Equal(new[] { 0.0, 50, 10 }, merged.data[3]);
            Assert.Equal(new[] { 1.0, 2, 3 }, merged.data[4]);
        }

        // A provided package whose conversion fails (its element left the model) leaves no
        // transaction open and is not listed.
        [Fact]
        public void AFailedConversionToALocalPackageRollsItsTransactionBack()
        {
            var (session, doc) = Open();
            var provider = new TestProvider();
            ResultsProvidersManager.Register(provider);
            try
            {
                var descriptor = new ResultsPackageDescriptor(provider, "Remote run", Guid.NewGuid(), "run-8", UnitsSystem.Metric);
                RemoteResultsAccess remote = RemoteResultsAccess.CreateRemoteResultsAccess(doc);
                ResultsPackageBuilder builder = remote.CreateResultsPackageBuilder(descriptor);
                builder.AddMeasurement("X", MeasurementResultType.Domain, SpecTypeId.Length, UnitTypeId.Meters, MeasurementDependencyType.LoadCaseDependent);
                builder.AddMeasurement("My", MeasurementResultType.Bar, SpecTypeId.Moment, UnitTypeId.KilonewtonMeters, MeasurementDependencyType.LoadCaseDependent);
                // Results are written for element id 999, which the test's own comment says has
                // left the model, so converting the package must fail.
                var removed = new ElementId(999L);
                builder.SetBarResult(removed, Dead, DomainResultType.X, new[] { 0.0, 6.0 });
                builder.SetBarResult(removed, Dead, LinearResultType.My, new[] { 1.0, 2.0 });
                builder.Finish();

                remote.ConvertToLocalPackage(descriptor);
                Native.NativeExternalEvents.RunRaised(session.UIApplication);

                // No transaction is left open once the failed conversion has run, and the package
                // does not appear among the listed packages.
                Assert.False(doc.IsModifiable);
                Assert.Empty(remote.ResultsPackages);
            }
            finally
            {
                ResultsProvidersManager.UnRegister(provider);
            }
        }

        // A provided package whose load case lacks the first requested measurement still gives
        // the graphs of the later ones.
        [Fact]
        public void AProvidedPackageGivesTheLaterGraphsOfACaseMissingTheFirstMeasurement()
        {
            var (session, doc) = Open();
            var provider = new TestProvider();
            ResultsProvidersManager.Register(provider);
            try
            {
                var descriptor = new ResultsPackageDescriptor(provider, "Remote run", Guid.NewGuid(), "run-9", UnitsSystem.Metric);
                ResultsPackageBuilder builder = RemoteResultsAccess.CreateRemoteResultsAccess(doc).CreateResultsPackageBuilder(descriptor);
                builder.AddMeasurement("X", MeasurementResultType.Domain, SpecTypeId.Length, UnitTypeId.Meters, MeasurementDependencyType.LoadCaseDependent);
                builder.AddMeasurement("My", MeasurementResultType.Bar, SpecTypeId.Moment, UnitTypeId.KilonewtonMeters, MeasurementDependencyType.LoadCaseDependent);
                builder.AddMeasurement("Mz", MeasurementResultType.Bar, SpecTypeId.Moment, UnitTypeId.KilonewtonMeters, MeasurementDependencyType.LoadCaseDependent);
                builder.SetBarResult(Beam, Dead, DomainResultType.X, new[] { 0.0, 6.0 });
                builder.SetBarResult(Beam, Dead, LinearResultType.Mz, new[] { 4.0, 8.0 });
                // On this builder from a provider, Finish returns the package directly, with no
                // transaction around it.
                ResultsPackage package = builder.Finish();

                // The one graph returned is the Mz graph: the missing My gives no graph, and it
                // does not stop the query before Mz.
                LineGraph mz = Assert.Single(package.GetLineGraphs(new[] { Beam }, new[] { Dead }, new[] { LinearResultType.My, LinearResultType.Mz }));
                Assert.Equal(LinearResultType.Mz, mz.ResultType);
            }
            finally
            {
                ResultsProvidersManager.UnRegister(provider);
            }
        }

        /// <summary>
        /// A surface with a single point still yields one map, holding that point's value of 7.
        /// </summary>
        [Fact]
        public void ASurfaceOfOnePointGivesItsMap()
        {
            var (session, doc) = Open();
            Guid guid = Guid.NewGuid();
            using (var t = new Transaction(doc, "Store one point"))
            {
                t.Start();
                ResultsPackageBuilder builder = ResultsAccess.CreateResultsAccess(doc).CreateResultsPackage(guid, "One point", UnitsSystem.Metric, ResultsPackageTypes.All, "");
                foreach (string domain in new[] { "X", "Y", "Z" })
                    builder.AddMeasurement(domain, MeasurementResultType.Domain, SpecTypeId.Length, UnitTypeId.Meters, MeasurementDependencyType.LoadCaseDependent);
                builder.AddMeasurement("Mxx", MeasurementResultType.Surface, SpecTypeId.LinearMoment, UnitTypeId.KilonewtonMetersPerMeter, MeasurementDependencyType.LoadCaseDependent);
                builder.SetSurfaceResult(Slab, Dead, DomainResultType.X, new[] { 4.0 });
                builder.SetSurfaceResult(Slab, Dead, DomainResultType.Y, new[] { 5.0 });
                builder.SetSurfaceResult(Slab, Dead, DomainResultType.Z, new[] { 3.0 });
                builder.SetSurfaceResult(Slab, Dead, SurfaceResultType.Mxx, new[] { 7.0 });
                builder.Finish();
                t.Commit();
            }

            SurfaceGraph map = Assert.Single(ResultsAccess.CreateResultsAccess(doc).GetResultsPackage(guid).GetSurfaceGraphs(new[] { Slab }, new[] { Dead }, new[] { SurfaceResultType.Mxx }));
            Assert.Equal(7.0, Assert.Single(map.Values), 9);
        }

        /// <summary>A result provider of a remote analysis service, as a vendor would write one.</summary>
        private class TestProvider : ResultsProviderBase
        {
            /// <summary>
            /// A new guid per instance, so providers registered by different tests never share an
            /// identity.
            /// </summary>
            public override Guid GUID { get; } = Guid.NewGuid();
            public override string Name => "Remote analysis " + GUID;
            public override string VendorId => "TEST";
            public override string VendorDescription => "Test provider";

            /// <summary>
            /// Reports a Changed action for one descriptor through ResultsProviderService.
            /// Subscribers only see it once the raised external events have been run.
            /// </summary>
            public void ReportChange(Document document, ResultsPackageDescriptor descriptor) =>
                ResultsProviderService.ExecuteResultsChanged(new ResultsChangedEventArgs(ChangedAction.Changed) { Document = document, Provider = this, Descriptors = new List<ResultsPackageDescriptor> { descriptor } });

            /// <summary>
            /// Returns an empty list, so the provider never offers any descriptors of its own.
            /// </summary>
            public override List<ResultsPackageDescriptor> OnGet(Autodesk.Revit.DB.ResultsBuilder.RemoteResults.GetType type, Document document, ControlType controlType = ControlType.Sync) => new List<ResultsPackageDescriptor>();
            /// <summary>
            /// Loading does nothing, which is why packages from this provider hold no results
            /// unless a builder wrote them.
            /// </summary>
            public override void OnLoad(ICollection<ResultsPackage> packages, Document document, ControlType controlType = ControlType.Sync) { }
            public override object OnAction(ProviderAction action, object actionObject = null) => null;
            /// <summary>
            /// Each query overload does nothing, whether the results are asked for by linear type,
            /// name, surface type or node type.
            /// </summary>
            public override void OnQuery(ResultsPackage package, ICollection<ElementId> elements, ICollection<ElementId> loads, ICollection<LinearResultType> resultsTypes, Document document, ControlType controlType = ControlType.Sync) { }
            public override void OnQuery(ResultsPackage package, ICollection<ElementId> elements, ICollection<ElementId> loads, ICollection<string> resultsNames, Document document, ControlType controlType = ControlType.Sync) { }
            public override void OnQuery(ResultsPackage package, ICollection<ElementId> elements, ICollection<ElementId> loads, ICollection<SurfaceResultType> resultsTypes, Document document, ControlType controlType = ControlType.Sync) { }
            public override void OnQuery(ResultsPackage package, ICollection<ElementId> elements, ICollection<ElementId> loads, ICollection<NodeResultType> resultsTypes, Document document, ControlType controlType = ControlType.Sync) { }
        }
    }
}
