/*
 * Tests batch printing at three levels. The controller runs as a separate mono process and is
 * answered through X11 key presses sent to its message boxes. The host's picker runs in this
 * process on an STA thread, with a WinForms timer acting as the user and ProcessUtils.Starter
 * replaced so the controller start is only recorded. Single steps are run directly: the spool
 * status update, and the failure history's saving and skipping rules. The Output buffer,
 * ProcessUtils.Starter and the environment variables are shared by the whole process, so each test
 * that changes them sets them back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using ExampleHost;
using Revit.PrintHarness;
using Revit.PrintHarness.PHUtility;
using UserInterfaceUtility.Framework.Processes;
using Xunit;
using View = Autodesk.Revit.DB.View;

namespace Tests
{
    /// <summary>
    /// Batch printing (024, 050, 057): the picker in the host writes the job, the controller
    /// (BatchPrint.exe) starts the host hidden and drives its print loop over the pipe.
    /// </summary>
    public class BatchPrintTests
    {
        /// <summary>
        /// The default printer every test gives the controller, the picker and the spooler; jobs
        /// are looked up in the queue folder of this name.
        /// </summary>
        private const string Printer = "Plotter 1";
        /// <summary>
        /// The picker test expects this and the next id as the unique ids of the copied model's
        /// views Level 1 and Level 2; written jobs carry them too.
        /// </summary>
        private const string Level1 = "0b6f2a3e-1c1d-4a61-9d1a-5f3e2f0a1001";
        private const string Level2 = "0b6f2a3e-1c1d-4a61-9d1a-5f3e2f0a1002";
        /// <summary>
        /// The test assembly's folder, where BatchPrint.exe, Host.exe and the data/print models are
        /// looked up.
        /// </summary>
        private static readonly string Bin = Path.GetDirectoryName(typeof(BatchPrintTests).Assembly.Location);

        private static string NewFolder()
        {
            // A fresh folder per test keeps the spool, windows and config folders of different
            // tests apart.
            string folder = Path.Combine(Path.GetTempPath(), "batchprint-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static string CopyModel(string folder)
        {
            // The copy is named Tower.json; the controller test later cuts each spooled document
            // name from its first "Tower".
            string model = Path.Combine(folder, "Tower.json");
            File.Copy(Path.Combine(Bin, "data", "print", "tower.json"), model);
            return model;
        }

        /// <summary>The controller's log: BatchPrintLog.txt in its folder under the user's application data.</summary>
        private static string LogOf(string configFolder) =>
            Path.Combine(configFolder + "\\Autodesk\\Batch Print for Revit 2026", PHAppInfo.LogFileName);

        /// <summary>
        /// Runs BatchPrint.exe under mono, with each argument wrapped in quotes so paths with
        /// spaces stay one argument.
        /// </summary>
        private static Process StartController(string folder, params string[] args)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "BatchPrint.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                // The .NET runtime applies EnvironmentVariables and allows output redirection only
                // when the shell is not used.
                UseShellExecute = false,
                WorkingDirectory = folder,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // These variables give the child process its own default printer, spool folder, window
            // folder and config home, all inside the test's folder. Later lookups in this process
            // point at the same places: JobsIn, Stop and LogOf.
            start.EnvironmentVariables["PRINTER"] = Printer;
            start.EnvironmentVariables["HOST_SPOOL_DIR"] = Path.Combine(folder, "spool");
            start.EnvironmentVariables["HOST_WINDOWS_DIR"] = Path.Combine(folder, "windows");
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(folder, "config");
            Process process = Process.Start(start);
            // The handlers run on pool threads, so appends to the shared Output are locked; Output
            // is only quoted in failure messages.
            process.OutputDataReceived += (s, e) => { lock (Output) Output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (Output) Output.AppendLine(e.Data); };
            // Reading starts at once so the child is not held up writing to a full pipe.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        /// <summary>What the controller and the hosts it started wrote.</summary>
        private static readonly System.Text.StringBuilder Output = new System.Text.StringBuilder();

        /// <summary>Ends the controller and the hosts it started (those with a window in its folder).</summary>
        private static void Stop(Process controller, string folder)
        {
            // Windows.TopLevel reads HOST_WINDOWS_DIR, so it is pointed at this test's window
            // folder and set back afterwards.
            string old = Environment.GetEnvironmentVariable("HOST_WINDOWS_DIR");
            Environment.SetEnvironmentVariable("HOST_WINDOWS_DIR", Path.Combine(folder, "windows"));
            try
            {
                // Each window's owner is killed; a failure, for example a process that already
                // ended, is ignored so the remaining ones are still killed.
                foreach (IntPtr window in WindowsStandIn.Windows.TopLevel())
                    try { Process.GetProcessById(WindowsStandIn.Windows.ProcessOf(window)).Kill(); } catch (Exception) { }
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOST_WINDOWS_DIR", old);
            }
            // Runs even after a passing test; the wait is bounded to 10 s so a stuck controller
            // cannot hang the run.
            if (!controller.HasExited)
                controller.Kill();
            controller.WaitForExit(10000);
        }

        /// <summary>
        /// QueueOf reads HOST_SPOOL_DIR on each call, so it is pointed at the controller's spool
        /// folder only for this call.
        /// </summary>
        private static List<WindowsStandIn.Spooler.Job> JobsIn(string folder)
        {
            string old = Environment.GetEnvironmentVariable("HOST_SPOOL_DIR");
            Environment.SetEnvironmentVariable("HOST_SPOOL_DIR", Path.Combine(folder, "spool"));
            try
            {
                // EnumJobs sorts by job id, and AddJob numbers each new job one past the count of
                // job files (1.job, then 2.job), so the list follows submission order.
                return WindowsStandIn.Spooler.EnumJobs(Printer);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOST_SPOOL_DIR", old);
            }
        }

        /// <summary>
        /// Each view becomes a FloorPlan whose sequence is its position: 0 for the first, 1 for the
        /// second.
        /// </summary>
        private static string WriteJob(string folder, string model, params (string name, string guid)[] views)
        {
            // 56308 is the same number the picker tests pass to Program.RunCommand.
            var job = new PrintHarnessList("Host", Path.Combine(Bin, "Host.exe"), model, "project-1", "Host 2026 (stand-in)", "2026", "26.0.0.0",
                views.Select((v, i) => new ViewInfo(v.name, "FloorPlan", i, v.guid)).ToList(), 56308);
            job.PrinterName = Printer;
            Storage storage = Storage.New(folder, job);
            storage.Save();
            // The returned path is the first argument StartController passes to the controller.
            return storage.XMLFilePath;
        }

        [Fact]
        public void ControllerPrintsTheJobsViewsThroughTheHiddenHostAndLogsTheResult()
        {
            // The job holds Level 1 then Level 2; the "2026" argument matches the version the
            // picker test sees passed to the controller.
            string folder = NewFolder();
            string xml = WriteJob(folder, CopyModel(folder), ("Floor Plan: Level 1", Level1), ("Floor Plan: Level 2", Level2));
            Process controller = StartController(folder, xml, "2026");
            try
            {
                // The controller asks before it starts; the user answers OK.
                Assert.True(X11.PressEnter("Batch Print", TimeSpan.FromSeconds(60)), "the controller asked nothing");
                // The log is complete only once the trace listener's end line is in it; until then
                // the controller may still be writing.
                string log = LogOf(Path.Combine(folder, "config"));
                Assert.True(SpinWait.SpinUntil(() => File.Exists(log) && Read(log).Contains(PrintHarnessTraceListener.EndLine), TimeSpan.FromSeconds(120)),
                    "the batch did not end: " + (File.Exists(log) ? Read(log) : "no log") + "\n" + Output);

                // Job id order gives the print order, Level 1 before Level 2.
                Assert.Equal(new[] { "Tower - Level 1", "Tower - Level 2" }, JobsIn(folder).Select(j => j.Document.Substring(j.Document.IndexOf("Tower"))));
                Assert.Contains("All views printed.", Read(log));
                Assert.False(File.Exists(xml)); // the controller takes the job file
            }
            finally
            {
                Stop(controller, folder);
            }
        }

        [Fact]
        public void ControllerStartedWithoutAJobWarnsAndExits()
        {
            // The job path names a file that is never written.
            string folder = NewFolder();
            Process controller = StartController(folder, Path.Combine(folder, "missing.xml"));
            try
            {
                // The warning box is answered with Enter, after which the controller must exit
                // within 20 s.
                Assert.True(X11.PressEnter("Batch Print", TimeSpan.FromSeconds(60)), "the controller gave no warning");
                Assert.True(controller.WaitForExit(20000));
                // No config folder means the controller wrote nothing under its application data,
                // not even a log.
                Assert.False(Directory.Exists(Path.Combine(folder, "config")));
                Assert.Empty(JobsIn(folder));
            }
            finally
            {
                Stop(controller, folder);
            }
        }

        [Fact]
        public void PickerWritesTheJobForTheSelectedViewsInTheirOrderAndStartsTheController()
        {
            // This test runs the host in process, so PRINTER, XDG_CONFIG_HOME and Starter are
            // changed for the whole process and restored in finally.
            string folder = NewFolder();
            string model = CopyModel(folder);
            string oldPrinter = Environment.GetEnvironmentVariable("PRINTER"), oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Func<ProcessStartInfo, Process> oldStarter = ProcessUtils.Starter;
            ProcessStartInfo started = null;
            Environment.SetEnvironmentVariable("PRINTER", Printer);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            // Nothing is launched: the start info is kept for the asserts and null is returned as
            // the process.
            ProcessUtils.Starter = info => { started = info; return null; };
            try
            {
                Session session = Program.Start(TextWriter.Null);
                Program.ShowInUI(session, session.Application.OpenDocumentFile(model));
                // The user presses the batch-print button (the host's command ID_BATCH_PRINT); once the
                // picker lists the model's views, picks Level 2, then Level 1, and presses Print.
                bool picked = false;
                // RunCommand blocks while the picker is open. A WinForms timer made on this thread
                // ticks inside that thread's message loop, so the simulated user acts on the
                // picker's own UI thread.
                var press = new Thread(() =>
                {
                    var user = new System.Windows.Forms.Timer { Interval = 200 };
                    user.Tick += (s, e) =>
                    {
                        PrintHarnessUIForm picker = Application.OpenForms.OfType<PrintHarnessUIForm>().FirstOrDefault();
                        if (picker == null)
                            return;
                        var tree = (TreeView)typeof(PrintHarnessUIForm).GetField("treeViewPH", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(picker);
                        List<RViewNode> nodes = All(tree.Nodes).OfType<RViewNode>().ToList();
                        // The tree fills after the picker shows; the user waits until nodes carry
                        // View tags.
                        if (!nodes.Any(n => n.Tag is View))
                            return;
                        // Stopped first because Tick pumps messages with DoEvents, which could
                        // otherwise deliver another tick and act twice.
                        user.Stop();
                        // Level 2 is ticked before Level 1, so the job must list Level 2 first
                        // with sequence 0.
                        Tick(tree, nodes.First(n => (n.Tag as View)?.Name == "Level 2"));
                        Tick(tree, nodes.First(n => (n.Tag as View)?.Name == "Level 1"));
                        picked = true;
                        ((Button)typeof(PrintHarnessUIForm).GetField("btnPrint", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(picker)).PerformClick();
                    };
                    user.Start();
                    Program.RunCommand(session, 56308, TextWriter.Null);
                    user.Dispose();
                });
                // WinForms forms and their message loop need a single-threaded apartment.
                press.SetApartmentState(ApartmentState.STA);
                // A background thread cannot keep the test process alive if the picker never
                // closes.
                press.IsBackground = true;
                press.Start();
                // Batch print is not localized for this host's language: the user goes on in English.
                Assert.True(X11.PressEnter("Batch Print", TimeSpan.FromSeconds(60)), "no language question");
                Assert.True(press.Join(60000), "the picker did not close");
                Assert.True(picked);

                Assert.NotNull(started);
                Assert.Equal(PHAppInfo.ControllerFileName, Path.GetFileName(started.FileName));
                // Arguments look like "path" 2026, so splitting on quotes gives an empty string,
                // then the path, then " 2026".
                string[] args = started.Arguments.Split('"');
                Assert.Equal("2026", args[2].Trim());
                Storage job = Storage.Open(args[1]);
                Assert.Equal(new[] { Level2, Level1 }, job.Data.Views.Select(v => v.m_guid));
                Assert.Equal(new[] { 0, 1 }, job.Data.Views.Select(v => v.m_sequence));
                // ProjectName holds the model's full path, not just its file name.
                Assert.Equal(Path.GetFullPath(model), job.Data.ProjectName);
                Assert.Equal(Printer, job.Data.PrinterName);
                // Removes the job file, since no controller ran to take it.
                job.Delete();
            }
            finally
            {
                ProcessUtils.Starter = oldStarter;
                Environment.SetEnvironmentVariable("PRINTER", oldPrinter);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            }
        }

        [Fact]
        public void PickerRemovesJustTheSelectedItemsAndResetListsTheLastRunOnce()
        {
            string folder = NewFolder();
            string model = Path.Combine(folder, "Depot.json");
            File.Copy(Path.Combine(Bin, "data", "print", "depot.json"), model);
            string oldPrinter = Environment.GetEnvironmentVariable("PRINTER"), oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Func<ProcessStartInfo, Process> oldStarter = ProcessUtils.Starter;
            // Each job the picker hands to Starter is read here, its views kept and its file
            // deleted, so both runs are recorded.
            var jobs = new List<List<ViewInfo>>();
            var shown = new List<string[]>();
            // Holds the first exception thrown on the picker thread; asserts there would otherwise
            // be lost on that thread.
            Exception failed = null;
            Environment.SetEnvironmentVariable("PRINTER", Printer);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            ProcessUtils.Starter = info =>
            {
                Storage job = Storage.Open(info.Arguments.Split('"')[1]);
                jobs.Add(job.Data.Views);
                job.Delete();
                return null;
            };
            try
            {
                Session session = Program.Start(TextWriter.Null);
                Program.ShowInUI(session, session.Application.OpenDocumentFile(model));
                // Set once the first picker has closed, so the test thread answers the second
                // language box only after that.
                var firstRun = new ManualResetEventSlim();
                var press = new Thread(() =>
                {
                    // The first run: the user ticks four views, removes two of four and one of two on
                    // the order page, ticks the Tender set and a view, and prints.
                    Pick(session, picker =>
                    {
                        var tree = Field<TreeView>(picker, "treeViewPH");
                        var order = Field<RViewOrderList>(picker, "rViewOrderListPH");
                        var list = Field<ListBox>(order, "listBoxOrder");
                        var tabs = Field<TabControl>(picker, "tabControl");
                        List<RViewNode> nodes = All(tree.Nodes).OfType<RViewNode>().ToList();
                        RViewNode Node(string name) => nodes.First(n => n.Text == name);
                        // Ticking adds each view to the order list in tick order, as the next
                        // assert checks.
                        RViewNode mezzanine = Node("Mezzanine"), north = Node("North"), sectionA = Node("Section A"), ground = Node("Ground");
                        foreach (RViewNode view in new[] { mezzanine, north, sectionA, ground })
                            Tick(tree, view);
                        Assert.Equal(new[] { mezzanine, north, sectionA, ground }, list.Items.Cast<RViewNode>());

                        // Tab 1 shows the order list.
                        tabs.SelectedIndex = 1;
                        void Remove(params int[] selected)
                        {
                            list.ClearSelected();
                            foreach (int i in selected)
                                list.SetSelected(i, true);
                            Field<Button>(order, "btnDelete").PerformClick();
                        }
                        // From Mezzanine, North, Section A, Ground, indexes 1 and 3 remove North
                        // and Ground; their tree boxes are unticked as well.
                        Remove(1, 3);
                        Assert.Equal(new[] { mezzanine, sectionA }, list.Items.Cast<RViewNode>());
                        Assert.Equal(new[] { true, false, true, false }, new[] { mezzanine, north, sectionA, ground }.Select(n => n.Checked));
                        // Index 0 is now Mezzanine, leaving only Section A.
                        Remove(0);
                        Assert.Equal(new[] { sectionA }, list.Items.Cast<RViewNode>());
                        Assert.Equal(new[] { false, false, true, false }, new[] { mezzanine, north, sectionA, ground }.Select(n => n.Checked));

                        tabs.SelectedIndex = 0;
                        // Ticking the first sheet set adds its views to the list, "Tender / S-002
                        // - Mezzanine" and "Tender / S-010 - Elevations".
                        Tick(tree, nodes.First(n => n.Tag is ViewSheetSet));
                        Tick(tree, Node("Axo"));
                        shown.Add(list.Items.Cast<RViewNode>().Select(n => n.ToString()).ToArray());
                        Field<Button>(picker, "btnPrint").PerformClick();
                    }, e => failed = failed ?? e);
                    // Set even on failure so the test thread's wait ends; the second run is then
                    // skipped.
                    firstRun.Set();
                    if (failed != null)
                        return;
                    // A later run: the user presses Reset and prints what it lists.
                    Pick(session, picker =>
                    {
                        var list = Field<ListBox>(Field<RViewOrderList>(picker, "rViewOrderListPH"), "listBoxOrder");
                        // Reset lists the views of the last run, all ticked, in that run's order.
                        Field<Button>(picker, "btnResetSelection").PerformClick();
                        Assert.True(list.Items.Cast<RViewNode>().All(n => n.Checked));
                        shown.Add(list.Items.Cast<RViewNode>().Select(n => n.ToString()).ToArray());
                        Field<Button>(picker, "btnPrint").PerformClick();
                    }, e => failed = failed ?? e);
                });
                press.SetApartmentState(ApartmentState.STA);
                press.IsBackground = true;
                press.Start();
                Assert.True(X11.PressEnter("Batch Print", TimeSpan.FromSeconds(60)), "no language question");
                Assert.True(firstRun.Wait(60000), "the picker did not close");
                // Checked before the second wait so an error in the first run is reported itself.
                Assert.True(failed == null, failed?.ToString());
                Assert.True(X11.PressEnter("Batch Print", TimeSpan.FromSeconds(60)), "no language question the second time");
                Assert.True(press.Join(60000), "the second picker did not close");
                Assert.True(failed == null, failed?.ToString());

                // The set's views follow Section A, and Axo comes last, in the order they were
                // added.
                Assert.Equal(new[] { "Sections - Section A", "Tender / S-002 - Mezzanine", "Tender / S-010 - Elevations", "3D Views - Axo" }, shown[0]);
                Assert.Equal(shown[0], shown[1]);
                Assert.Equal(2, jobs.Count);
                foreach (List<ViewInfo> job in jobs)
                {
                    Assert.Equal(shown[0], job.Select(v => v.m_name));
                    // Both jobs hold the same views by id; the checks compare the last four
                    // characters of each id.
                    Assert.Equal(new[] { "2106", "2202", "2203", "2107" }, job.Select(v => v.m_guid.Substring(32)));
                }
            }
            finally
            {
                ProcessUtils.Starter = oldStarter;
                Environment.SetEnvironmentVariable("PRINTER", oldPrinter);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            }
        }

        /// <summary>Runs the batch-print command; once the picker lists the model's views, the user does what is given.</summary>
        private static void Pick(Session session, Action<PrintHarnessUIForm> user, Action<Exception> failed)
        {
            // The same timer technique as the first picker test; the timer ticks on this thread
            // while RunCommand shows the picker.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                PrintHarnessUIForm picker = Application.OpenForms.OfType<PrintHarnessUIForm>().FirstOrDefault();
                // The picker counts as ready only once its tree holds nodes tagged with View.
                if (picker == null || !All(Field<TreeView>(picker, "treeViewPH").Nodes).Any(n => n.Tag is View))
                    return;
                timer.Stop();
                try
                {
                    user(picker);
                }
                catch (Exception x)
                {
                    // The exception is reported and the picker closed, so RunCommand returns and
                    // the thread can finish.
                    failed(x);
                    picker.Close();
                }
            };
            timer.Start();
            Program.RunCommand(session, 56308, TextWriter.Null);
            timer.Dispose();
        }

        /// <summary>The user ticks (or unticks) the node's box at the keyboard: selects the node and presses Space in the tree.</summary>
        internal static void Tick(TreeView tree, TreeNode node)
        {
            // The box is ticked through a real Space key so that the tree's own key handling runs.
            bool was = node.Checked;
            tree.SelectedNode = node;
            tree.Focus();
            // No settle delay is needed because the picker is already shown; its title is taken
            // from the tree's form.
            Assert.True(X11.Press(tree.FindForm().Text, 0x20, TimeSpan.FromSeconds(10), 0), "no picker window");
            // This runs on the UI thread inside a timer tick, so messages are pumped here;
            // otherwise the key would never reach the tree and Checked would never change.
            Assert.True(SpinWait.SpinUntil(() => { Application.DoEvents(); return node.Checked != was; }, 10000), "Space did not tick " + node);
        }

        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and the
        /// call throw.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        // The status timer's step: a job the spooler reports with its error bit while printing is
        // cancelled there and ends the view as Cancelled.
        [Fact]
        public void AJobInErrorWhilePrintingIsCancelledAndEndsTheView()
        {
            string folder = NewFolder();
            // FindNextView makes Level 1 the current view, which is then marked as printing.
            var viewMgr = new ViewDataMgr(WriteJob(folder, CopyModel(folder), ("Floor Plan: Level 1", Level1)));
            viewMgr.FindNextView();
            viewMgr.CurrentViewStatus = ItemStatus.Printing;
            string old = Environment.GetEnvironmentVariable("HOST_SPOOL_DIR");
            Environment.SetEnvironmentVariable("HOST_SPOOL_DIR", Path.Combine(folder, "spool"));
            try
            {
                // The job id is recorded in the view manager so the status update looks up this
                // job.
                viewMgr.CurrentViewJobId = (int)WindowsStandIn.Spooler.AddJob(Printer, "Tower - Level 1", 1);
                string job = Directory.GetFiles(Path.Combine(folder, "spool"), "*.job", SearchOption.AllDirectories).Single();
                string[] lines = File.ReadAllLines(job);
                // The fourth line of a job file holds its status; here it becomes error plus
                // printing.
                lines[3] = ((uint)(PrintJobStatus.JOB_STATUS_ERROR | PrintJobStatus.JOB_STATUS_PRINTING)).ToString();
                File.WriteAllLines(job, lines);

                ControllerHelper.UpdatePrintJobStatus(Printer, viewMgr);
                Assert.Equal(ItemStatus.Cancelled, viewMgr.CurrentViewStatus);
                // CancelJob rewrites that line to JOB_STATUS_DELETED.
                Assert.Equal(WindowsStandIn.Spooler.JOB_STATUS_DELETED, JobsIn(folder).Single().Status);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOST_SPOOL_DIR", old);
            }
        }

        [Fact]
        public void FailureHistoryIsSavedAsGzipXmlAndReadBack()
        {
            string folder = NewFolder();
            string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            // The history file's location follows the application data folder, which this
            // redirects into the test folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            try
            {
                PrintFailureInfo history = PrintFailureInfo.GetPrintFailureInfo();
                // A new project id on each run keeps this record from matching older ones.
                var document = new DocumentFailureInfo("Tower", "project-" + Guid.NewGuid());
                var level1 = new ViewFailureInfo("Level 1", Level1, 900);
                // A failure, so the view's FailedTimes becomes 1.
                document.Update(level1, false);
                history.InsertFront(document);
                Assert.True(history.Save());

                byte[] saved = File.ReadAllBytes(PHAppInfo.HistFailureDataFullName);
                // 1f 8b are the two bytes every gzip stream starts with.
                Assert.Equal(new byte[] { 0x1f, 0x8b }, saved.Take(2)); // gzip
                using (var xml = new StreamReader(new GZipStream(new MemoryStream(saved), CompressionMode.Decompress)))
                    Assert.Contains("<ViewName>Level 1</ViewName>", xml.ReadToEnd());

                // The record is read back, indexed by the document's unique id.
                DocumentFailureInfo read = PrintFailureInfo.GetPrintFailureInfo()[document.UniqueId];
                Assert.Equal("Tower", read.DocumentName);
                ViewFailureInfo view = Assert.Single(read.FailedViews);
                Assert.Equal((Level1, 900L, 1), (view.UniqueId, view.AvailableMemory, view.FailedTimes));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            }
        }

        [Fact]
        public void AViewThatKeptFailingIsSkippedOnlyWhileLessMemoryIsFreeThanWhenItFailed()
        {
            var document = new DocumentFailureInfo("Tower", "project-1");
            // Four failures: the first at 900 free memory, the rest at 800.
            for (int i = 0; i < 4; i++)
                document.Update(i == 0 ? new ViewFailureInfo("Level 1", Level1, 900) : new ViewFailureInfo("Level 1", Level1, 800), false);
            Assert.Equal(3, document.FailedViews[0].FailedTimes); // capped
            // 500 is below the memory of every recorded failure, so the view stays held back; 1000
            // is above it, and Level 2 has no record.
            Assert.False(document.CanBeWithoutFailure(Level1, 500));
            Assert.True(document.CanBeWithoutFailure(Level1, 1000));
            Assert.True(document.CanBeWithoutFailure(Level2, 500));

            // A success, reported with a new record, lowers the stored memory and the count.
            document.Update(new ViewFailureInfo("Level 1", Level1, 600), true);
            Assert.Equal((600L, 2), (document.FailedViews[0].AvailableMemory, document.FailedViews[0].FailedTimes));
            // With the count back at 2, the view is no longer held back, even though 500 is below
            // the stored 600.
            Assert.True(document.CanBeWithoutFailure(Level1, 500));
        }

        /// <summary>
        /// Yields each node before its children, depth first, over the whole tree.
        /// </summary>
        private static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in All(node.Nodes))
                    yield return child;
            }
        }

        private static string Read(string file)
        {
            // ReadWrite sharing lets the log be read while the controller still holds it open for
            // writing.
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        /// <summary>The user at the display (Xvfb): presses Enter in the window of that title once it shows.</summary>
        internal static class X11
        {
            /// <summary>
            /// Laid out like Xlib's XKeyEvent on a 64-bit system: serial and time are
            /// pointer-sized, and Bool fields are ints.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            private struct XKeyEvent
            {
                public int type;
                public IntPtr serial;
                public int send_event;
                public IntPtr display;
                public IntPtr window;
                public IntPtr root;
                public IntPtr subwindow;
                public IntPtr time;
                public int x, y, x_root, y_root;
                public uint state;
                public uint keycode;
                public int same_screen;
                public int pad;
            }

            [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
            [DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
            [DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
            [DllImport("libX11.so.6")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out uint count);
            [DllImport("libX11.so.6")] private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
            [DllImport("libX11.so.6")] private static extern int XFree(IntPtr data);
            [DllImport("libX11.so.6")] private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
            [DllImport("libX11.so.6")] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XKeyEvent e);
            [DllImport("libX11.so.6")] private static extern int XFlush(IntPtr display);

            /// <summary>
            /// 0xff0d is the X keysym for Return; a one-second settle lets the box take the
            /// keyboard first.
            /// </summary>
            public static bool PressEnter(string title, TimeSpan wait) => Press(title, 0xff0d, wait, 1000);

            /// <summary>Presses the key (an X keysym) in the window of that title once it shows, after waiting <paramref name="settle"/> ms; the control that has the focus takes it.</summary>
            public static bool Press(string title, int keysym, TimeSpan wait, int settle)
            {
                // A null name opens the display named by the DISPLAY variable.
                IntPtr display = XOpenDisplay(IntPtr.Zero);
                Assert.NotEqual(IntPtr.Zero, display);
                try
                {
                    IntPtr window = IntPtr.Zero;
                    // Searches the root window and two levels of children below it, repeating
                    // until the window shows or the wait ends.
                    if (!SpinWait.SpinUntil(() => (window = Find(display, XDefaultRootWindow(display), title, 2)) != IntPtr.Zero, wait))
                        return false;
                    Thread.Sleep(settle); // a box takes the keyboard once it is shown
                    foreach (int type in new[] { 2, 3 }) // KeyPress, KeyRelease
                    {
                        // The keycode comes from the keysym for this display; state 0 means no
                        // modifier keys.
                        var e = new XKeyEvent { type = type, display = display, window = window, root = XDefaultRootWindow(display), same_screen = 1, keycode = XKeysymToKeycode(display, new IntPtr(keysym)) };
                        // The event mask is 1 (KeyPressMask) for the press and 2 (KeyReleaseMask)
                        // for the release.
                        XSendEvent(display, window, true, new IntPtr(type == 2 ? 1 : 2), ref e);
                    }
                    // Flushed so both events are sent before the display closes.
                    XFlush(display);
                    return true;
                }
                finally
                {
                    // The display is closed even when the window never showed.
                    XCloseDisplay(display);
                }
            }

            private static IntPtr Find(IntPtr display, IntPtr window, string title, int depth)
            {
                // XFetchName returns nonzero when the window has a name; that name string must be
                // freed with XFree.
                if (XFetchName(display, window, out IntPtr name) != 0 && name != IntPtr.Zero)
                {
                    string text = Marshal.PtrToStringAnsi(name);
                    XFree(name);
                    if (text == title)
                        return window;
                }
                // Depth 0 ends the search; XQueryTree returning 0 means the children could not be
                // listed.
                if (depth == 0 || XQueryTree(display, window, out _, out _, out IntPtr children, out uint count) == 0)
                    return IntPtr.Zero;
                try
                {
                    for (int i = 0; i < count; i++)
                    {
                        // The children come back as an array of pointer-sized window ids, read one
                        // by one.
                        IntPtr found = Find(display, Marshal.ReadIntPtr(children, i * IntPtr.Size), title, depth - 1);
                        if (found != IntPtr.Zero)
                            return found;
                    }
                    return IntPtr.Zero;
                }
                finally
                {
                    // The children array is freed whether or not a match was found.
                    if (children != IntPtr.Zero)
                        XFree(children);
                }
            }
        }
    }
}
