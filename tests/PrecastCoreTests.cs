/*
 * Tests the precast command base, element and project storage, failure handling, the progress
 * window, family-type equality and the configuration tree, all against a host session. Each test
 * that needs a model opens walls.json through Open. The expiry check has already fired, so a
 * command entered through Execute must come back Cancelled. Other tests call initInstance and the
 * failure callback directly to reach the code after that check. Configuration tests build the
 * defaults in code into an ItXmlConfig and then read, overwrite or upgrade that tree. The upgrade
 * test points the content folder at a temporary directory and puts the old setting back in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.FailureHandlers;
using Xunit;

namespace Tests
{
    /// <summary>The precast core (036): commands behind the expiry check, configuration, storage, failures, progress.</summary>
    [Collection("precast core")]
    public class PrecastCoreTests
    {
        /// <summary>A command on the precast command base; it records that its body ran.</summary>
        private class ProbeCommand : IItExternalCommand
        {
            /// <summary>
            /// Set only by execute, so a false value proves the command body was never reached.
            /// </summary>
            public bool Ran;
            public override ExecutingCommand ExecutingCmd => ExecutingCommand.ItemProperties;
            public override string TransactionName => "Probe";

            /// <summary>
            /// Returns Succeeded, so a Cancelled result in the expiry test can only come from the
            /// base class refusing before it calls this body.
            /// </summary>
            public override MivoVel.CmdResult execute(MivoVel.CommandData commandData, ref string message, ElementSet elements)
            {
                Ran = true;
                return MivoVel.CmdResult.Succeeded;
            }
        }

        /// <summary>
        /// Loads precast/walls.json through HostStartTests.Data and shows it in the session's UI
        /// before returning it, so the UI application has it open.
        /// </summary>
        private static Document Open(ExampleHost.Session session)
        {
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data(Path.Combine("precast", "walls.json")));
            ExampleHost.Program.ShowInUI(session, document);
            return document;
        }

        /// <summary>
        /// Wraps the session's UIApplication and the document's active view, with an empty journal.
        /// The tests call Execute with this directly, or pass it to initInstance inside
        /// MivoVel.CommandData.
        /// </summary>
        private static ExternalCommandData CommandData(ExampleHost.Session session, Document document) =>
            new ExternalCommandData { Application = session.UIApplication, View = document.ActiveView, JournalData = new Dictionary<string, string>() };

        [Fact]
        public void ExpiredReleaseRefusesEveryCommand()
        {
            var session = new ExampleHost.Session();
            Document document = Open(session);
            var command = new ProbeCommand();
            string message = string.Empty;

            // The cast calls the public IExternalCommand entry point instead of execute, so the
            // base class's checks run first.
            Result result = ((IExternalCommand)command).Execute(CommandData(session, document), ref message, new ElementSet());

            // The Cancelled result below is only meaningful while the expiry check reports true.
            Assert.True(Jalranix.ZALRERIO.License.TimeBomb.hasExploded());
            Assert.Equal(Result.Cancelled, result);
            Assert.False(command.Ran);
        }

        [Fact]
        public void AfterTheCheckACommandSetsUpItsDocumentAndIgnoresTheAssemblyWarnings()
        {
            // The code right after the expiry check: initInstance, then the failure handler run
            // attaches to the application. (run itself opens CommandProgressScope, whose
            // dispatcher thread does not run under Mono.)
            var session = new ExampleHost.Session();
            Document document = Open(session);
            var command = new ProbeCommand();
            // initInstance runs without execute. It sets the global active document and fills the
            // shared ignore list checked next.
            command.initInstance(new MivoVel.CommandData(CommandData(session, document)));

            Assert.Same(document, ItGlobals.ActiveDocument);
            // ignoreList is static on IItExternalCommand, so every command shares it. Ids are
            // matched with FailureDefinitionIdComparer.
            Assert.Contains(BuiltInFailures.AssemblyFailures.AssemblyNewTypeWarn, IItExternalCommand.ignoreList, new FailureDefinitionIdComparer());

            // Binds failureIgnoreStatusMessages by name, as the handler run attaches it. If the
            // method is renamed, this fails only at run time with an ArgumentException.
            var handler = (EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs>)Delegate.CreateDelegate(
                typeof(EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs>), command, "failureIgnoreStatusMessages");
            // The handler is added before the collecting lambda. Multicast delegates run in
            // subscription order, so the lambda sees what the handler left behind.
            session.Application.FailuresProcessing += handler;
            var left = new List<FailureDefinitionId>();
            session.Application.FailuresProcessing += (s, e) => left.AddRange(e.GetFailuresAccessor().GetFailureMessages().Select(m => m.GetFailureDefinitionId()));
            using (var t = new Transaction(document, "Assemble"))
            {
                t.Start();
                // One id on the ignore list and one that is not, so the result shows both deletion
                // and retention.
                document.PostFailure(new FailureMessage(BuiltInFailures.AssemblyFailures.AssemblyNewTypeWarn));
                document.PostFailure(new FailureMessage(BuiltInFailures.GeneralFailures.DuplicateValue));
                t.Commit();
            }
            // Detached so the command's handler does not stay on the session's application after
            // the test.
            session.Application.FailuresProcessing -= handler;

            // The ignored assembly warning is gone before the next handler looks; others stay.
            Assert.Equal(new[] { BuiltInFailures.GeneralFailures.DuplicateValue }, left);
            // Setting up the command and handling failures never calls its body.
            Assert.False(command.Ran);
        }

        [Fact]
        public void ACommitWhoseWarningTheCommandIgnoresIsKept()
        {
            var session = new ExampleHost.Session();
            Document document = Open(session);
            var command = new ProbeCommand();
            command.initInstance(new MivoVel.CommandData(CommandData(session, document)));
            var handler = (EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs>)Delegate.CreateDelegate(
                typeof(EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs>), command, "failureIgnoreStatusMessages");
            session.Application.FailuresProcessing += handler;
            // try/finally removes the handler even if the commit assertion fails.
            try
            {
                using (var t = new Transaction(document, "Assemble"))
                {
                    t.Start();
                    document.PostFailure(new FailureMessage(BuiltInFailures.AssemblyFailures.AssemblyNewTypeWarn));
                    // The warning is deleted and the transaction goes on to commit, not back.
                    Assert.Equal(TransactionStatus.Committed, t.Commit());
                }
            }
            finally { session.Application.FailuresProcessing -= handler; }
        }

        [Fact]
        public void ElementDataIsStoredInExtensibleStorageAndReadBack()
        {
            var session = new ExampleHost.Session();
            Document document = Open(session);
            // Elements 30 and 31 of walls.json. Only 30 gets data; 31 shows that a load on an
            // untouched element finds nothing.
            Element wall = document.GetElement(new ElementId(30L));
            Element other = document.GetElement(new ElementId(31L));

            using (var t = new Transaction(document, "Store"))
            {
                t.Start();
                // Writing an entity changes the document, so it happens inside a started
                // transaction. The schema under ItBase.guid must exist afterwards, which the
                // Lookup below checks.
                wall.save(new ItIdentityData { elementUid = "W1-identity" }, ItBase.guid);
                t.Commit();
            }

            Schema schema = Schema.Lookup(ItBase.guid);
            Assert.NotNull(schema);
            Assert.True(wall.GetEntity(schema).IsValid());
            // ignoreCache: true makes the value come from the stored entity, not from anything the
            // save may have cached.
            Assert.Equal("W1-identity", wall.load<ItIdentityData>(ItBase.guid, ignoreCache: true).elementUid);
            // An element without an entity under this schema loads as null, not as an empty
            // object.
            Assert.Null(other.load<ItIdentityData>(ItBase.guid, ignoreCache: true));

            // Deleting the data removes the entity; a later load finds nothing.
            using (var t = new Transaction(document, "Delete"))
            {
                t.Start();
                wall.deleteData(ItBase.guid);
                t.Commit();
            }
            Assert.Null(wall.load<ItIdentityData>(ItBase.guid, ignoreCache: true));
        }

        [Fact]
        public void ProjectDataOfTheOpenDocumentIsKeptBetweenLookups()
        {
            var session = new ExampleHost.Session();
            Document document = Open(session);

            // The walls' engines look the project data up each time they need it; a change made
            // through one lookup is seen by the next.
            Jalranix.ZALRERIO.ProjectData.ItProjectData data = Jalranix.ZALRERIO.ProjectData.ItProjectData.Instance(document);
            // The project data is bound to the document it was asked for.
            Assert.Same(document, data.doc);
            // A second Instance call for the same document returns the same object, so a change
            // made through one lookup is seen by the next.
            Assert.Same(data, Jalranix.ZALRERIO.ProjectData.ItProjectData.Instance(document));
        }

        [Fact]
        public void FailurePreprocessorDeletesTheWarningItWatchesAndLeavesOthers()
        {
            var session = new ExampleHost.Session();
            Document document = Open(session);
            var seen = new List<FailureDefinitionId>();
            session.Application.FailuresProcessing += (s, e) => seen.AddRange(e.GetFailuresAccessor().GetFailureMessages().Select(m => m.GetFailureDefinitionId()));

            // start both creates and begins the transaction, with the sketch-line handler attached
            // as its failure preprocessor, so no separate Start call is made.
            using (var t = ItTransactionManager.Instance.start(document, "Sketch", new InnacurateSketchLineHandler()))
            {
                document.PostFailure(new FailureMessage(BuiltInFailures.InaccurateFailures.InaccurateSketchLine));
                document.PostFailure(new FailureMessage(BuiltInFailures.GeneralFailures.DuplicateValue));
                // Deleting the watched warning must not stop the commit; Status reports Committed.
                t.commit();
                Assert.Equal(ItTransactionStatus.Committed, t.Status);
            }

            // Only the warning the handler does not watch reaches the application.
            Assert.Equal(new[] { BuiltInFailures.GeneralFailures.DuplicateValue }, seen);
        }

        [Fact]
        public void ProgressWindowOpensCountsStepsWithinItsMaximumAbortsOnceAndCloses()
        {
            // The window itself, on the UI thread (the dispatcher thread CommandProgressScope puts
            // it on is WPF's and does not run under Mono).
            var session = new ExampleHost.Session();
            // Called for the session's open document; the window itself does not use it.
            Open(session);
            using (var window = new Jalranix.ZALRERIO.UserInterface.CommandProgressWindow())
            {
                int aborts = 0;
                // Counts Aborted events so the test can show that repeated clicks raise it only
                // once.
                window.Aborted += (s, e) => aborts++;
                // Maximum 10, value starting at 0.
                window.Initialise("Split", 10);
                window.Show();
                // DoEvents pumps the message queue so that Show has taken effect before Visible is
                // read.
                System.Windows.Forms.Application.DoEvents();
                Assert.True(window.Visible);

                // Traced: 1 then 8 gives 9; adding 3 would make 12, past 10, so that step is
                // dropped; the false step only changes the label. The value stays 9 and the
                // maximum 10.
                window.Step(true, "first", 1);
                window.Step(true, "second", 8);
                // A jump past the maximum is dropped, not clamped.
                window.Step(true, "too far", 3);
                window.Step(false, "label only", 1);
                Assert.Equal(10, window.GetMaximum());
                Assert.Equal(9, window.GetCurrentValue());

                // Find with true searches nested controls too; Single fails if the button is
                // missing or duplicated.
                var abort = (System.Windows.Forms.Button)window.Controls.Find("bnAbort", true).Single();
                // The first click raises Aborted and disables the button. The second then raises
                // nothing, giving one abort and a disabled button.
                abort.PerformClick();
                abort.PerformClick();
                Assert.Equal(1, aborts);
                Assert.False(abort.Enabled);

                // Close, then DoEvents, so the window has actually hidden before Visible is
                // checked.
                window.Close();
                System.Windows.Forms.Application.DoEvents();
                Assert.False(window.Visible);
            }
        }

        [Fact]
        public void FamilyTypeListedLoadedAndFromItsFileIsOneEntryInASetAndInDistinct()
        {
            // A family loaded (id 7) and in its file; its type loaded (id 8), then listed from the
            // file, also under the family's entry made from the file alone.
            var family = new Jalranix.ZALRERIO.UserInterface.ItFamilyComboBoxData("Lifter", "Lifter.rfa", "content", new ElementId(7L), null);
            // Same name, file and content as family, but with no loaded element id.
            var fileFamily = new Jalranix.ZALRERIO.UserInterface.ItFamilyComboBoxData("Lifter", "Lifter.rfa", "content", ElementId.InvalidElementId, null);
            var loaded = new Jalranix.ZALRERIO.UserInterface.ItFamilyTypeComboBoxData("6000", new ElementId(8L), family);
            var fromFile = new Jalranix.ZALRERIO.UserInterface.ItFamilyTypeComboBoxData("6000", ElementId.InvalidElementId, family);
            var fromFileOnly = new Jalranix.ZALRERIO.UserInterface.ItFamilyTypeComboBoxData("6000", ElementId.InvalidElementId, fileFamily);

            // Distinct and HashSet both rely on Equals and GetHashCode. One entry, and both
            // lookups hitting, mean that the type's and the family's element ids take no part in
            // either.
            Assert.Single(new[] { loaded, fromFile, fromFileOnly }.Distinct());
            var listed = new HashSet<Jalranix.ZALRERIO.UserInterface.ItFamilyTypeComboBoxData> { loaded };
            Assert.True(listed.Contains(fromFile) && listed.Contains(fromFileOnly));
        }

        [Theory]
        [InlineData(ProductType.SolidWall, "cfgSDWOpeningReinforcementType")]
        [InlineData(ProductType.SandwichWall, "cfgSWWOpeningReinforcementType")]
        public void DefaultWindowPresetsGiveThinWallsTheSecondTypeAndThickWallsTheFirst(ProductType productType, string typeName)
        {
            var session = new ExampleHost.Session();
            Document document = Open(session);
            // A fresh tree rooted at the precast node, filled with the defaults built in code;
            // createConfigData reports success with true.
            var defaults = new ItXmlConfig();
            defaults.newXml(ItConfig._NodePrecast);
            Assert.True(new ItConfig(document).createConfigData(defaults.rootNode));

            // 0.1 to 0.2 m, then 0.2 to 0.5 m.
            ItCfgNode presets = defaults.rootNode[ItConfig.getPathDefReinfTypes(Jalranix.ZALRERIO.Reinforcement.ReinforcementType.OpeningReinf, productType)];
            // Two presets in order: thin walls (0.1 to 0.2 m) get the localised name ending in 2,
            // thick walls (0.2 to 0.5 m) the one ending in 1.
            Assert.Equal(new[] { RalraNia.Localisation.Localise(typeName + "2"), RalraNia.Localisation.Localise(typeName + "1") },
                         presets.getNamedChildren(ItConfig._NodeDefReinfType).Select(p => p[ItConfig._NodeReinfType].value));
        }

        [Fact]
        public void AWindowPresetWrittenOverItsEntryIsReadBackFromIt()
        {
            var session = new ExampleHost.Session();
            Document document = Open(session);
            var defaults = new ItXmlConfig();
            defaults.newXml(ItConfig._NodePrecast);
            Assert.True(new ItConfig(document).createConfigData(defaults.rootNode));

            // The first preset (0.1 to 0.2 m) set to 0.5 to 1.5 ft with the first type.
            ItCfgNode presets = defaults.rootNode[ItConfig.getPathDefReinfTypes(Jalranix.ZALRERIO.Reinforcement.ReinforcementType.OpeningReinf, ProductType.SolidWall)];
            ItCfgNode first = presets.getNamedChildren(ItConfig._NodeDefReinfType).First();
            // Overwrites the first preset's own node in place with 0.5 to 1.5 ft and the first
            // type.
            new Jalranix.ZALRERIO.Reinforcement.ItDefReinfType(0.5, 1.5, "cfgSDWOpeningReinforcementType1").writeToConfig(first);

            var read = new Jalranix.ZALRERIO.Reinforcement.ItDefReinfType();
            read.readFromConfig(first);
            // All three fields come back exactly as written.
            Assert.Equal((0.5, 1.5, "cfgSDWOpeningReinforcementType1"), (read._from, read.to, read.reinfType));
            // Writing a preset adds no nested preset entries under the node it was written to.
            Assert.Empty(first.getNamedChildren(ItConfig._NodeDefReinfType));
        }

        [Fact]
        public void WindowOpeningTypesOfAWallAreTheDoubleFirstAndTheSingleSecond()
        {
            var session = new ExampleHost.Session();
            Document document = Open(session);
            var types = new ItXmlConfig();
            types.newXml("ReinforcementTypesWindowsOpenings");
            // Fills the given root with the window-opening reinforcement types for solid walls and
            // reports success with true.
            Assert.True(new ItConfig(document).addReinforcementTypesWindowsOpenings(types.rootNode, document, ProductType.SolidWall));

            // The first type lays its edge bars in two layers, the second in one.
            Assert.Equal(new[] { "2", "1" }, types.rootNode.getNamedChildren("ReinforcementType").Select(t => t[".//NumberLayers"].value));
        }

        [Fact]
        public void ConfigurationFromAnOlderFileIsUpgradedSavedInTheModelAndReadBack()
        {
            var session = new ExampleHost.Session();
            Document document = Open(session);
            // A unique temporary folder, so parallel or repeated runs never share a configuration
            // file.
            string content = Path.Combine(Path.GetTempPath(), "precast-content-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(content, "Config"));
            // The current setting is kept so finally can restore it.
            string previous = ItGlobals.getPrerequisitesPathFromRegistry();
            Assert.True(ItGlobals.setPrerequisitesPathToRegistry(content));
            try
            {
                // Created: the defaults built in code, then made into a file of an older version
                // whose shop-drawing template was a single value.
                var config = new ItConfig(document);
                var older = new ItXmlConfig();
                older.newXml(ItConfig._NodePrecast);
                Assert.True(config.createConfigData(older.rootNode));
                // Freshly built defaults carry the current version number.
                Assert.Equal(ItCfgVersion.currentVersion.ToString(), older.rootNode.getAttribute(ItConfig._NodeVersion));
                ItCfgNode template = older.rootNode[".//SolidWall/ShopDrawing/Template"];
                Assert.NotNull(template);
                // Rewinds the tree to 3.16 and flattens the template to one text value, as
                // described above.
                older.rootNode.setAttribute(ItConfig._NodeVersion, "3.16");
                template = ReplaceWithValue(older, template, "Wall template");
                // The configuration file's directory is created before saving, since save writes
                // to that full path.
                Directory.CreateDirectory(Path.GetDirectoryName(ItGlobals.configFileNameWithPath));
                older.save(ItGlobals.configFileNameWithPath);

                // Read back and upgraded; the upgrade writes the result into the model.
                ItXmlConfig loaded;
                using (var t = new Transaction(document, "Config"))
                {
                    t.Start();
                    // Reads the saved file and upgrades it. The upgrade writes into the model, so
                    // it runs inside a started transaction.
                    Assert.True(config.createConfigData(out loaded));
                    t.Commit();
                }
                Assert.Equal(ItCfgVersion.currentVersion.ToString(), loaded.rootNode.getAttribute(ItConfig._NodeVersion));
                // The old single template value becomes both the family name and the family type.
                Assert.Equal("Wall template", loaded.rootNode[".//SolidWall/ShopDrawing/Template/" + ItConfig._NodeFamilyName].value);
                Assert.Equal("Wall template", loaded.rootNode[".//SolidWall/ShopDrawing/Template/" + ItConfig._NodeFamilyType].value);

                // Saved in the model: a fresh read (cache dropped) gives the same tree.
                ItConfig.ResetCfgMapFor(document);
                ItXmlConfig stored = new ItConfig(document).GetOrCreate(getOnly: true);
                Assert.NotNull(stored);
                // Compared as serialised text, so every node and attribute must match.
                Assert.Equal(loaded.saveToString(), stored.saveToString());
            }
            finally
            {
                // Clears the cache again, so later tests on this model do not get this test's
                // configuration.
                ItConfig.ResetCfgMapFor(document);
                // The content folder setting goes back, so that no later test is asked for a folder that is gone.
                if (!string.IsNullOrEmpty(previous))
                    ItGlobals.setPrerequisitesPathToRegistry(previous);
                // Recursive delete of the temporary content folder and the configuration file
                // inside it.
                Directory.Delete(content, true);
            }
        }

        /// <summary>Turns a node into the older form: its children dropped, one text value.</summary>
        [Fact]
        public void UpgradeFromVersion312GivesEveryWallKindItsShareOfBracingInserts()
        {
            var session = new ExampleHost.Session();
            Document document = Open(session);
            var config = new ItConfig(document);
            var older = new ItXmlConfig();
            older.newXml(ItConfig._NodePrecast);
            Assert.True(config.createConfigData(older.rootNode));
            // Version 3.12 had the bracing inserts of each wall kind, but not their share.
            older.rootNode.setAttribute(ItConfig._NodeVersion, "3.12");
            string[] inserts = { ".//SolidWall/Element/BracingInserts", ".//SandwichWall/Element/BracingInserts", ".//DoubleWall/Element/BracingInserts" };
            foreach (string path in inserts)
                older.rootNode[path].removeChildren(ItConfig._NodePercentBracingInserts);

            // saveOnSuccess: false keeps the upgrade in memory, so nothing is written to the model
            // or to a file.
            Assert.True(config.update(older, saveOnSuccess: false));
            // Expects 67 for every kind, written in the configuration's number format. The ?.
            // operator turns a missing node into a failed assertion rather than an exception.
            Assert.All(inserts, path => Assert.Equal(67.0.toStringCfg(), older.rootNode[path + "/" + ItConfig._NodePercentBracingInserts]?.value));
        }

        private static ItCfgNode ReplaceWithValue(ItXmlConfig config, ItCfgNode node, string value)
        {
            // Called without arguments, removeChildren drops every child before the plain text
            // value is set.
            node.removeChildren();
            node.value = value;
            return node;
        }
    }
}
