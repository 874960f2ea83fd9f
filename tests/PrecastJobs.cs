using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Commands;
using Jalranix.ZALRERIO.Config;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the precast tests share: the model opened on the example host, a command run right after
    /// its expiry check (IItExternalCommand.Execute stops at TimeBomb.hasExploded(); the tests start with
    /// initInstance, then the command's execute), its dialogs answered by a timer and any other modal
    /// form closed and kept for the failure message.
    /// </summary>
    internal static class PrecastJobs
    {
        internal static void UseContentFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "precast-content");
            Directory.CreateDirectory(Path.Combine(folder, "Config"));
            Assert.True(ItGlobals.setPrerequisitesPathToRegistry(folder));
        }

        /// <summary>Starts the add-ins on the example host and opens the model in its UI.</summary>
        internal static (ExampleHost.Session, Document) Start(string name)
        {
            ExampleHost.Session session = ExampleHost.Program.Start(TextWriter.Null);
            // Opened as the user opens it: the add-in registers its model updater for the document.
            Document document = session.UIApplication.OpenAndActivateDocument(
                ModelPathUtils.ConvertUserVisiblePathToModelPath(HostStartTests.Data(Path.Combine("precast", name))), new OpenOptions(), false).Document;
            return (session, document);
        }

        /// <summary>The precast content folder set, then the add-ins started and the model opened with the elements selected, as before a button press.</summary>
        internal static (ExampleHost.Session, Document) Open(string name, params long[] selected)
        {
            UseContentFolder();
            var (session, document) = Start(name);
            document.SelectedIds.AddRange(selected.Select(id => new ElementId(id)));
            return (session, document);
        }

        /// <summary>Opens the model in the user interface (no add-in started) with the precast content folder set, as a command finds it.</summary>
        internal static (ExampleHost.Session, Document) OpenInUI(string model)
        {
            UseContentFolder();
            var session = new ExampleHost.Session();
            Document document = session.Application.OpenDocumentFile(HostStartTests.Data("precast/" + model));
            ExampleHost.Program.ShowInUI(session, document);
            return (session, document);
        }

        /// <summary>The updater model's wall split into panel assemblies (PrecastUpdaterTests.SplitWall) on the started host, and selected.</summary>
        internal static (ExampleHost.Session, Document, Wall) SplitWallSelected()
        {
            OpenInUI("walls.json");
            var (session, document) = Start("updater-wall.json");
            session.Application.ActiveAddInId = ItRegisterUpdaterBase.instance.getUpdaterId().GetAddInId();
            var wall = (Wall)document.GetElement(new ElementId(30L));
            PrecastUpdaterTests.SplitWall(document, wall);
            document.SelectedIds.Add(wall.Id);
            return (session, document, wall);
        }

        /// <summary>The solid wall's split settings, as the configuration dialog sets them: the panels' maximum length, the lifters' family and type and, with <paramref name="bracing"/>, the bracing inserts' (which the split looks up for each panel; a solid panel has no shells and gets none).</summary>
        internal static void WallSplitSettings(Document document, double maxLength, bool bracing = true)
        {
            using (var t = new Transaction(document, "Settings"))
            {
                t.Start();
                ItConfig.getSplittingNode(document, ProductType.SolidWall, "MaxWallLength").value = maxLength.toStringCfg();
                ItCfgNode lifters = new ItConfig(document).GetOrCreate().rootNode[ItConfig.getBasePathForProduct(ProductType.SolidWall) + ItConfig.formatConfigNodePath("Element", "Lifters")];
                lifters[ItConfig.formatConfigNodePath("Lifters", "FamilyName")].value = "Lifter";
                lifters[ItConfig.formatConfigNodePath("Lifters", "FamilyType")].value = "6000-2.5-0120";
                if (bracing)
                {
                    ItCfgNode inserts = new ItConfig(document).GetOrCreate().rootNode[ItConfig.getBasePathForProduct(ProductType.SolidWall) + ItConfig.formatConfigNodePath("Element", "BracingInserts", "BracingInserts")];
                    inserts["FamilyName"].value = "Bracing insert";
                    inserts["FamilyType"].value = "M20";
                }
                t.Commit();
            }
        }

        /// <summary>The shop drawings' sheet template of each product and no centre-of-gravity symbol (the dialog's "no selection"), as the configuration dialog sets them; inside the caller's transaction.</summary>
        internal static void SheetTemplates(Document document, params ProductType[] products)
        {
            var config = new ItConfig(document);
            var settings = config.GetOrCreate();
            foreach (ProductType product in products)
            {
                ItCfgNode template = settings.rootNode[ItConfig.getShopDrawingPathForProduct(product)];
                template[ItConfig.formatConfigNodePath("Template", "FamilyName")].value = "Precast Sheet";
                template[ItConfig.formatConfigNodePath("Template", "FamilyType")].value = "A3";
                settings.rootNode[ItConfig.getBasePathForProduct(product) + ItConfig.formatConfigNodePath("ShopDrawing", "CenterOfGravityDisplayFamily")]["FamilyName"].value = RalraNia.Localisation.Localise("cfgNoSelection");
            }
            config.setConfigData(settings);
        }

        /// <summary>The command after its expiry check: set up on the host's command data, then its execute.</summary>
        internal static MivoVel.CmdResult RunAfterTheCheck(IItExternalCommand command, ExampleHost.Session session, Document document, out string message)
        {
            var data = new ExternalCommandData { Application = session.UIApplication, View = document.ActiveView, JournalData = new Dictionary<string, string>() };
            var commandData = new MivoVel.CommandData(data);
            // The command runs as the precast add-in's (the one whose start registered the model updater).
            session.Application.ActiveAddInId = ItRegisterUpdaterBase.instance.getUpdaterId().GetAddInId();
            command.initInstance(commandData);
            command.TransactionManager.reset(document);
            message = string.Empty;
            return command.execute(commandData, ref message, new ElementSet());
        }

        /// <summary>The command after its expiry check, its dialog of type T answered once by the action (when one is given), any other modal form closed; the run must succeed with no other form shown.</summary>
        internal static void Succeeds<T>(IItExternalCommand command, ExampleHost.Session session, Document document, Action<T> answer = null) where T : Form
        {
            var shown = new List<string>();
            bool asked = false;
            MivoVel.CmdResult result;
            string message;
            using (answer == null ? null : Answer<T>(dialog => { asked = true; answer(dialog); }))
            using (CloseUnexpected(shown, form => answer != null && form is T))
                result = RunAfterTheCheck(command, session, document, out message);
            Assert.True(result == MivoVel.CmdResult.Succeeded && shown.Count == 0, result + ": " + message + " " + string.Join("; ", shown));
            Assert.True(asked || answer == null, typeof(T).Name + " was not shown");
        }

        /// <summary>Answers each modal form of type T that shows by the action, then OK, and keeps them.</summary>
        internal static Timer AnswerOk<T>(List<T> answered, Action<T> choose) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (T form in Application.OpenForms.OfType<T>().Where(f => f.Visible && !answered.Contains(f)).ToList())
                {
                    answered.Add(form);
                    choose(form);
                    ((Button)form.Controls.Find("cmdOk", true).First()).PerformClick();
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>Clicks a dialog's OK.</summary>
        internal static bool Ok(Form form)
        {
            form.Controls.Find("cmdOk", true).OfType<Button>().First().PerformClick();
            return true;
        }

        /// <summary>CmdOpeningReinforcement after its check on the selected openings, each one's options dialog answered with its edge reinforcement and OK; it must succeed with no other form shown. Gives the number of dialogs answered.</summary>
        internal static int ReinforceOpenings(ExampleHost.Session session, Document document)
        {
            var shown = new List<string>();
            var answered = new List<Autodesk.Precast.UI.Openings.DlgOpeningsOptions>();
            using (AnswerOk(answered, dialog => Find<UserControlOpeningsReinf>(dialog, "userControlOpeningsReinf1").IndexSelected = 1))
            using (CloseUnexpected(shown, typeof(Autodesk.Precast.UI.Openings.DlgOpeningsOptions)))
            {
                MivoVel.CmdResult result = RunAfterTheCheck(new CmdOpeningReinforcement(), session, document, out string message);
                Assert.True(result == MivoVel.CmdResult.Succeeded, result + ": " + message + " " + string.Join("; ", shown));
            }
            Assert.Empty(shown);
            return answered.Count;
        }

        /// <summary>Answers the first modal form of type T once it shows, by the given action.</summary>
        internal static Timer Answer<T>(Action<T> answer) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (form == null || !form.Visible)
                    return;
                timer.Stop();
                answer(form);
            };
            timer.Start();
            return timer;
        }

        /// <summary>Closes any other modal form that shows (an unexpected message), keeping its texts for the test's failure message.</summary>
        internal static Timer CloseUnexpected(List<string> shown, params Type[] expected) =>
            CloseUnexpected(shown, form => expected.Contains(form.GetType()));

        /// <summary>Closes each modal form that shows and that <paramref name="answered"/> does not take (it answers the form and gives true), keeping its texts.</summary>
        internal static Timer CloseUnexpected(List<string> shown, Func<Form, bool> answered)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                    if (!answered(form))
                    {
                        shown.Add(Describe(form));
                        form.Close();
                    }
            };
            timer.Start();
            return timer;
        }

        /// <summary>The form's title, the texts of its controls and its own strings (a message box keeps its text in one).</summary>
        internal static string Describe(Form form) =>
            form.Text + ": " + string.Join(" | ", Texts(form).Concat(form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(form))));

        internal static IEnumerable<string> Texts(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c.Text }.Concat(Texts(c))).Where(t => !string.IsNullOrEmpty(t));

        internal static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        internal static T Find<T>(Control parent, string name) where T : Control => parent.Controls.Find(name, true).OfType<T>().Single();

        /// <summary>Runs the command's body after its expiry check; when its modal dialog of type TForm is open, <paramref name="work"/> gets it, and the dialog is cancelled if that left it open.</summary>
        internal static MivoVel.CmdResult RunBody<TForm>(IItExternalCommand command, ExampleHost.Session session, Document document, Action<TForm> work) where TForm : Form
        {
            command.initInstance(new MivoVel.CommandData(new ExternalCommandData { Application = session.UIApplication, View = document.ActiveView, JournalData = new Dictionary<string, string>() }));
            Exception failure = null;
            bool shown = false;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    TForm form = Application.OpenForms.OfType<TForm>().FirstOrDefault(f => f.Visible);
                    if (form == null)
                        return;
                    timer.Stop();
                    shown = true;
                    try { work(form); }
                    catch (Exception ex) { failure = ex; }
                    if (form.Visible && form.DialogResult == DialogResult.None)
                        form.DialogResult = DialogResult.Cancel;
                };
                timer.Start();
                string message = string.Empty;
                MivoVel.CmdResult result = command.execute(command.CmdData, ref message, new ElementSet());
                Assert.True(shown, typeof(TForm).Name + " was not shown");
                if (failure != null)
                    throw new Exception("while the dialog was open", failure);
                return result;
            }
        }

        /// <summary>The CAM settings dialog answered: the output folder, the given formats' boxes checked and the others not, Generate.</summary>
        internal static void Generate(Autodesk.Precast.UI.CNC.CNCSettingsForm form, DirectoryInfo folder, params string[] formats)
        {
            form.OutputPath = folder.FullName;
            foreach (var box in new[] { "chkPXML13", "chkUXML701", "chkUniCAM52", "chkUniCAM60" })
                ((CheckBox)form.Controls.Find(box, true).Single()).Checked = formats.Contains(box);
            ((Button)form.Controls.Find("cmdCamGenerate", true).Single()).PerformClick();
        }

        /// <summary>Points the precast recently-used file at a new temporary file until disposed, then deletes it.</summary>
        internal sealed class RecentlyUsed : IDisposable
        {
            internal readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "precast-mru-" + Guid.NewGuid() + ".json");
            internal RecentlyUsed() => Environment.SetEnvironmentVariable("PRECAST_RECENTLY_USED_FILE", Path);
            public void Dispose()
            {
                Environment.SetEnvironmentVariable("PRECAST_RECENTLY_USED_FILE", null);
                File.Delete(Path);
            }
        }
    }
}
