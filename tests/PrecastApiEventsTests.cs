using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.RevitPrecast;
using Autodesk.RevitPrecast.CamExport;
using Autodesk.RevitPrecast.Split;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using MivoVel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Outside subscribers to the public precast API's events (014), as another add-in subscribes,
    /// receiving the events of a split and of a CAM export run after the expiry check.
    /// </summary>
    [Collection("precast core")]
    public class PrecastApiEventsTests
    {
        /// <summary>The precast add-in started on the host; the model opened as the user opens it, so the add-in hears of it.</summary>
        private static (ExampleHost.Session, Document) StartAndOpen(string model)
        {
            // The content folder the precast add-in asks for at its first use (an earlier test may leave the setting on a removed folder).
            string content = Path.Combine(Path.GetTempPath(), "precast-content");
            // CreateDirectory makes the Config subfolder as well and does nothing if it exists, so
            // runs share the folder.
            Directory.CreateDirectory(Path.Combine(content, "Config"));
            Assert.True(ItGlobals.setPrerequisitesPathToRegistry(content));
            // The setting is written before the host starts, so the add-in finds it at first use.
            ExampleHost.Session session = ExampleHost.Program.Start(new StringWriter());
            ModelPath path = ModelPathUtils.ConvertUserVisiblePathToModelPath(HostStartTests.Data(Path.Combine("precast", model)));
            return (session, session.UIApplication.OpenAndActivateDocument(path, new OpenOptions(), false).Document);
        }

        /// <summary>What a subscriber to the split events sees.</summary>
        private sealed class SplitSubscriber : IDisposable
        {
            /// <summary>
            /// Event names and ids in the order the handlers ran, compared in one go against the
            /// expected sequence.
            /// </summary>
            public readonly List<string> Seen = new List<string>();
            /// <summary>
            /// Only the last arguments of each kind are kept; a split of one wall raises each of
            /// these once.
            /// </summary>
            public SplittingElementEventArgs SplittingElement;
            public SplitElementEventArgs SplitElement;
            public SplitEventArgs Split;
            /// <summary>
            /// Lifter ids from every CreatedLifterBracing, gathered across all panels.
            /// </summary>
            public readonly List<ElementId> Lifters = new List<ElementId>();

            public SplitSubscriber()
            {
                // These are static events, so Dispose must unsubscribe each handler, or a later
                // test would still record into this instance. The "precast core" collection makes
                // these tests run one at a time.
                SplitEvents.Splitting += OnSplitting;
                SplitEvents.SplittingElement += OnSplittingElement;
                SplitEvents.SplitElement += OnSplitElement;
                SplitEvents.CreatingLifterBracing += OnCreatingLifterBracing;
                SplitEvents.CreatedLifterBracing += OnCreatedLifterBracing;
                SplitEvents.CreatedAssembly += OnCreatedAssembly;
                SplitEvents.Split += OnSplit;
            }

            /// <summary>
            /// Ids are joined with commas; splitting the one wall gives "splitting 30".
            /// </summary>
            private void OnSplitting(object sender, SplittingEventArgs e) => Seen.Add("splitting " + string.Join(",", e.ElementIds.Select(id => id.Value)));
            private void OnSplittingElement(object sender, SplittingElementEventArgs e) { Seen.Add("splitting element " + e.ProductType); SplittingElement = e; }
            private void OnSplitElement(object sender, SplitElementEventArgs e) { Seen.Add("split element " + e.ProductType); SplitElement = e; }
            private void OnCreatingLifterBracing(object sender, CreatingLifterBracingEventArgs e) => Seen.Add("creating lifters " + e.ElementId.Value);
            private void OnCreatedLifterBracing(object sender, CreatedLifterBracingEventArgs e) { Seen.Add("created lifters " + e.ElementId.Value); Lifters.AddRange(e.CreatedElementIds); }
            private void OnCreatedAssembly(object sender, CreatedAssemblyEventArgs e) => Seen.Add("created assembly " + e.AssemblyInstanceId.Value);
            private void OnSplit(object sender, SplitEventArgs e) { Seen.Add("split " + string.Join(",", e.ElementIds.Select(id => id.Value))); Split = e; }

            public void Dispose()
            {
                SplitEvents.Splitting -= OnSplitting;
                SplitEvents.SplittingElement -= OnSplittingElement;
                SplitEvents.SplitElement -= OnSplitElement;
                SplitEvents.CreatingLifterBracing -= OnCreatingLifterBracing;
                SplitEvents.CreatedLifterBracing -= OnCreatedLifterBracing;
                SplitEvents.CreatedAssembly -= OnCreatedAssembly;
                SplitEvents.Split -= OnSplit;
            }
        }

        [Fact]
        public void OutsideSubscriberGetsTheSplitEventsOfAWallSplit()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = StartAndOpen("split-events-wall.json");
            var wall = (Wall)document.GetElement(new ElementId(30));
            using (var subscriber = new SplitSubscriber())
            {
                CmdResult result;
                // As the split command runs it after its expiry check: in the precast add-in, the updater off, inside one transaction group.
                session.Application.ActiveAddInId = Jalranix.ZALRERIO.Core.RegisterUpdater.updater.GetUpdaterId().GetAddInId();
                ItGlobals.IsUpdaterActive = false;
                try
                {
                    using (var group = new TransactionGroup(document, "Split"))
                    {
                        group.Start();
                        using (ItTransaction tr = ItTransactionManager.Instance.start(document, "config"))
                        {
                            // The configured maximum panel width, 12 ft, and the lifter family and type, as the configuration dialog sets them.
                            ItConfig.getSplittingNode(document, ProductType.SolidWall, "MaxWallLength").value = 12.0.toStringCfg();
                            ItCfgNode lifterNode = new ItConfig(document).GetOrCreate().rootNode[ItConfig.getBasePathForProduct(ProductType.SolidWall) + ItConfig.formatConfigNodePath("Element", "Lifters")];
                            lifterNode[ItConfig.formatConfigNodePath("Lifters", "FamilyName")].value = "Lifter";
                            lifterNode[ItConfig.formatConfigNodePath("Lifters", "FamilyType")].value = "6000-2.5-0120";
                            // The bracing inserts' family and type, which the split looks up for each panel (a solid panel has no shells and gets none).
                            ItCfgNode bracing = new ItConfig(document).GetOrCreate().rootNode[ItConfig.getBasePathForProduct(ProductType.SolidWall) + ItConfig.formatConfigNodePath("Element", "BracingInserts", "BracingInserts")];
                            bracing["FamilyName"].value = "Bracing insert";
                            bracing["FamilyType"].value = "M20";
                            // Committed before the split, so DoSplit reads the new settings.
                            tr.commit();
                        }
                        result = PrecastSplit.DoSplit(document, new List<Element> { wall }, new List<Element>());
                        // Assimilate merges the group's transactions into one undo step.
                        group.Assimilate();
                    }
                }
                finally
                {
                    // Reset so the next test starts with no active add-in.
                    session.Application.ActiveAddInId = null;
                }

                Assert.Equal(CmdResult.Succeeded, result);
                // The wall's layer part is cut along two division lines into three panels ...
                Assert.Same(document, subscriber.SplittingElement.Document);
                // Two division lines cut the part into three, the count checked on the created
                // parts below.
                Assert.Equal(2, subscriber.SplittingElement.DivisionLines.Count);
                ElementId layerPart = subscriber.SplitElement.ParentPartId;
                Assert.Equal(subscriber.SplittingElement.ParentPartId, layerPart);
                // The layer part comes from the wall, and each created part comes from the layer
                // part, not from the wall.
                Assert.Equal(wall.Id, ((Part)document.GetElement(layerPart)).GetSourceElementIds().Single().HostElementId);
                Assert.Equal(3, subscriber.SplitElement.CreatedPartIds.Count());
                Assert.All(subscriber.SplitElement.CreatedPartIds, id => Assert.Equal(layerPart, ((Part)document.GetElement(id)).GetSourceElementIds().Single().HostElementId));
                // ... each made an assembly with two lifters, and the split names the wall and the three assemblies.
                List<ElementId> assemblies = subscriber.Split.AssemblyInstanceIds.ToList();
                Assert.Equal(3, assemblies.Count);
                Assert.All(assemblies, id => Assert.IsType<AssemblyInstance>(document.GetElement(id)));
                // One splitting, splitting element and split element entry for the wall, then
                // three events per assembly in turn, then split: 3 + 3 × 3 + 1 = 13 entries.
                var expected = new List<string> { "splitting 30", "splitting element SolidWall", "split element SolidWall" };
                foreach (ElementId assembly in assemblies)
                    expected.AddRange(new[] { "creating lifters " + assembly.Value, "created lifters " + assembly.Value, "created assembly " + assembly.Value });
                expected.Add("split 30");
                Assert.Equal(expected, subscriber.Seen);
                // Two lifters per panel: 3 × 2 = 6.
                Assert.Equal(6, subscriber.Lifters.Count);
                Assert.All(subscriber.Lifters, id => Assert.Equal("6000-2.5-0120", ((FamilyInstance)document.GetElement(id)).Symbol.Name));
            }
        }

        /// <summary>
        /// PXML13, overwrite, every file straight in the target folder, one file per assembly.
        /// </summary>
        private class CamOptions : ICamExportOptions
        {
            public CamFileFormat FileFormat => CamFileFormat.PXML13;
            public CamOverwriteMode OverwriteMode => CamOverwriteMode.Overwrite;
            public DirectoryInfo TargetDirectory { get; set; }
            public bool SubdirectoryPerProductType => false;
            public bool MultipleElementsInOneFile => false;
            public bool ExportReinforcementInformationOnly => false;
        }

        /// <summary>The stud wall of the shop-drawing model as a manufactured precast wall assembly.</summary>
        private static AssemblyInstance WallAssembly(ExampleHost.Session session, Document document)
        {
            AssemblyInstance assembly;
            using (var t = new Transaction(document, "Assembly"))
            {
                t.Start();
                // Parts are made from element 30 first, and the assembly is built from its
                // associated parts in the Parts category.
                PartUtils.CreateParts(document, new List<ElementId> { new ElementId(30L) });
                assembly = AssemblyInstance.Create(document, PartUtils.GetAssociatedParts(document, new ElementId(30L), true, true), new ElementId(BuiltInCategory.OST_Parts));
                assembly.save(new ItAssembly(ProductType.Wall_Manufactured_Single_Double));
                t.Commit();
            }
            return assembly;
        }

        private static DirectoryInfo NewDirectory()
        {
            // A new folder per test, so the file checks start from an empty folder.
            var dir = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "cam-" + Guid.NewGuid().ToString("N")));
            dir.Create();
            return dir;
        }

        /// <summary>What a subscriber to the four CAM export events sees, and the cancels it sets.</summary>
        private sealed class CamSubscriber : IDisposable
        {
            public readonly List<string> Seen = new List<string>();
            public bool CancelExport, CancelAssembly;

            public CamSubscriber()
            {
                CamExportEvents.Exporting += Exporting;
                CamExportEvents.ExportingAssembly += ExportingAssembly;
                CamExportEvents.ExportedAssembly += ExportedAssembly;
                CamExportEvents.Exported += Exported;
            }

            private void Exporting(object sender, CamExportingEventArgs e)
            {
                Seen.Add("exporting " + string.Join(",", e.AssemblyInstanceIds.Select(id => id.Value)) + " " + e.Options.FileFormat);
                // The subscriber's flag is written back on every call; false lets the export go
                // on.
                e.Cancel = CancelExport;
            }

            private void ExportingAssembly(object sender, CamExportingAssemblyEventArgs e)
            {
                // Exists tells the two moments apart: the file is not there yet at
                // ExportingAssembly (False) but is at ExportedAssembly (True).
                Seen.Add("exporting assembly " + e.AssemblyInstanceId.Value + " " + e.ExportedFile.FullName + " " + e.ExportedFile.Exists);
                e.Cancel = CancelAssembly;
            }

            private void ExportedAssembly(object sender, CamExportedAssemblyEventArgs e) =>
                Seen.Add("exported assembly " + e.AssemblyInstanceId.Value + " " + e.ExportedFile.FullName + " " + e.ExportedFile.Exists + " " + e.Status);

            private void Exported(object sender, CamExportedEventArgs e) =>
                Seen.Add("exported " + string.Join(",", e.AssemblyInstanceIds.Select(id => id.Value)) + " " + e.Status);

            public void Dispose()
            {
                CamExportEvents.Exporting -= Exporting;
                CamExportEvents.ExportingAssembly -= ExportingAssembly;
                CamExportEvents.ExportedAssembly -= ExportedAssembly;
                CamExportEvents.Exported -= Exported;
            }
        }

        [Fact]
        public void OutsideSubscriberGetsTheEventsOfACamExport()
        {
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            var (session, document) = StartAndOpen("shopdrawing.json");
            AssemblyInstance assembly = WallAssembly(session, document);
            var dir = NewDirectory();
            // The export runs in the outside add-in that calls the API.
            session.Application.ActiveAddInId = new AddInId(Guid.NewGuid()) { Name = "Outside add-in" };
            using (var subscriber = new CamSubscriber())
            {
                try
                {
                    CamExportResult result = CamExporter.Export(document, new[] { assembly.Id }, new CamOptions { TargetDirectory = dir });

                    Assert.Equal(CamExportResult.Succeeded, result);
                    // The file takes the assembly's name with a .pxml extension, in the target
                    // folder.
                    string file = Path.Combine(dir.FullName, assembly.Name + ".pxml");
                    Assert.Equal(new[]
                    {
                        "exporting " + assembly.Id.Value + " PXML13",
                        "exporting assembly " + assembly.Id.Value + " " + file + " False",
                        "exported assembly " + assembly.Id.Value + " " + file + " True Success",
                        "exported " + assembly.Id.Value + " Success",
                    }, subscriber.Seen);
                }
                finally
                {
                    session.Application.ActiveAddInId = null;
                }
            }
        }

        [Fact]
        public void OutsideSubscribersCancelStopsTheCamExportOrTheAssemblysFile()
        {
            var (session, document) = StartAndOpen("shopdrawing.json");
            AssemblyInstance assembly = WallAssembly(session, document);
            var dir = NewDirectory();
            string file = Path.Combine(dir.FullName, assembly.Name + ".pxml");
            session.Application.ActiveAddInId = new AddInId(Guid.NewGuid()) { Name = "Outside add-in" };
            try
            {
                // Cancelled before the export: no assembly is exported.
                using (var subscriber = new CamSubscriber { CancelExport = true })
                {
                    // Cancelled at Exporting: the result is still Succeeded, and only the final
                    // event follows, with status EventCanceled.
                    Assert.Equal(CamExportResult.Succeeded, CamExporter.Export(document, new[] { assembly.Id }, new CamOptions { TargetDirectory = dir }));
                    Assert.Equal(new[] { "exporting " + assembly.Id.Value + " PXML13", "exported " + assembly.Id.Value + " EventCanceled" }, subscriber.Seen);
                }
                // The same folder is reused for the second case, so it must still be empty here.
                Assert.Empty(dir.GetFiles());

                // Cancelled for the assembly: its file is not written.
                using (var subscriber = new CamSubscriber { CancelAssembly = true })
                {
                    Assert.Equal(CamExportResult.Succeeded, CamExporter.Export(document, new[] { assembly.Id }, new CamOptions { TargetDirectory = dir }));
                    // An assembly cancel drops only that file; the run as a whole still reports
                    // Success.
                    Assert.Equal(new[]
                    {
                        "exporting " + assembly.Id.Value + " PXML13",
                        "exporting assembly " + assembly.Id.Value + " " + file + " False",
                        "exported assembly " + assembly.Id.Value + " " + file + " False EventCanceled",
                        "exported " + assembly.Id.Value + " Success",
                    }, subscriber.Seen);
                }
                Assert.Empty(dir.GetFiles());
            }
            finally
            {
                session.Application.ActiveAddInId = null;
            }
        }
    }
}
