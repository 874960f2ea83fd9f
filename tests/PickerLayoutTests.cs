using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ExampleHost;
using Revit.PrintHarness;
using Revit.PrintHarness.PHUtility;
using UserInterfaceUtility.Framework.Processes;
using Xunit;
using View = Autodesk.Revit.DB.View;

namespace Tests
{
    /// <summary>
    /// 024's Batch Print picker takes its controls' layout from its resources (PrintHarnessUIForm.resx,
    /// RViewOrderList.resx): each control shows on its page and the buttons can be pressed.
    /// </summary>
    public class PickerLayoutTests
    {
        /// <summary>
        /// Reads a private instance field by name. If the field is renamed, GetField returns null
        /// and the call throws NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>Every visible control lies wholly inside its parent's client area and covers no sibling.</summary>
        private static void AssertLaidOut(Control parent)
        {
            // Only visible controls are checked; hidden ones may share space.
            Control[] shown = parent.Controls.Cast<Control>().Where(c => c.Visible).ToArray();
            foreach (Control c in shown)
            {
                Assert.True(parent.ClientRectangle.Contains(c.Bounds), $"{c.Name} {c.Bounds} is not inside {parent.Name} {parent.ClientRectangle}");
                // IntersectsWith is false for rectangles that only share an edge, so controls that
                // merely touch pass.
                Control over = shown.FirstOrDefault(o => o != c && o.Bounds.IntersectsWith(c.Bounds));
                Assert.True(over == null, $"{c.Name} {c.Bounds} is covered by {over?.Name} {over?.Bounds}");
            }
        }

        [Fact]
        public void PickerShowsEachControlAndItsPrintButtonIsPressed()
        {
            // A fresh folder per run, so the copied model and the config home start empty.
            string folder = Path.Combine(Path.GetTempPath(), "picker-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string model = Path.Combine(folder, "Tower.json");
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(PickerLayoutTests).Assembly.Location), "data", "print", "tower.json"), model);
            string oldPrinter = Environment.GetEnvironmentVariable("PRINTER"), oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Func<ProcessStartInfo, Process> oldStarter = ProcessUtils.Starter;
            ProcessStartInfo started = null;
            Exception failed = null;
            // The printer and config home are fixed for the run; finally restores both.
            Environment.SetEnvironmentVariable("PRINTER", "Plotter 1");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(folder, "config"));
            // Records the process the print button would launch instead of starting it.
            ProcessUtils.Starter = info => { started = info; return null; };
            try
            {
                Session session = Program.Start(TextWriter.Null);
                Program.ShowInUI(session, session.Application.OpenDocumentFile(model));
                // The command runs on its own STA thread, so this thread stays free to answer the
                // dialog and then wait on Join.
                var press = new Thread(() =>
                {
                    // A Forms timer ticks on the thread running the message loop, so its handler
                    // may touch the picker's controls.
                    var user = new System.Windows.Forms.Timer { Interval = 200 };
                    user.Tick += (s, e) =>
                    {
                        PrintHarnessUIForm picker = Application.OpenForms.OfType<PrintHarnessUIForm>().FirstOrDefault();
                        var tree = picker == null ? null : Field<TreeView>(picker, "treeViewPH");
                        // Waits until the tree holds a view node, meaning the picker has loaded
                        // the model's views.
                        if (tree == null || !tree.Nodes.Cast<TreeNode>().Any(n => n.Nodes.OfType<RViewNode>().Any(v => v.Tag is View)))
                            return;
                        // Stopped before acting, so the checks and the click run only once.
                        user.Stop();
                        try
                        {
                            var tabs = Field<TabControl>(picker, "tabControl");
                            AssertLaidOut(picker);
                            AssertLaidOut(tabs.TabPages[0]);
                            BatchPrintTests.Tick(tree, tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.OfType<RViewNode>()).First(v => v.Tag is View));
                            tabs.SelectedIndex = 1;
                            AssertLaidOut(Field<RViewOrderList>(picker, "rViewOrderListPH"));
                            tabs.SelectedIndex = 0;
                            var print = Field<Button>(picker, "btnPrint");
                            Assert.True(print.Visible && print.Enabled);
                            print.PerformClick();
                        }
                        catch (Exception x)
                        {
                            // An assertion thrown here cannot fail the test from this thread. It
                            // is kept for the main thread, and the picker is closed so RunCommand
                            // returns.
                            failed = x;
                            picker.Close();
                        }
                    };
                    user.Start();
                    Program.RunCommand(session, 56308, TextWriter.Null);
                    user.Dispose();
                });
                press.SetApartmentState(ApartmentState.STA);
                press.IsBackground = true;
                press.Start();
                // Fails if no "Batch Print" question appears within 60 s.
                Assert.True(BatchPrintTests.X11.PressEnter("Batch Print", TimeSpan.FromSeconds(60)), "no language question");
                // The thread ends only after RunCommand returns, which needs the picker closed.
                Assert.True(press.Join(60000), "the picker did not close");
                Assert.True(failed == null, failed?.Message);
                Assert.Equal(PHAppInfo.ControllerFileName, Path.GetFileName(started?.FileName));
                // The text between the first two quotes of the arguments is the storage path; for
                // run "a b.x" -q that gives a b.x. It is deleted here.
                Storage.Open(started.Arguments.Split('"')[1]).Delete();
            }
            finally
            {
                ProcessUtils.Starter = oldStarter;
                Environment.SetEnvironmentVariable("PRINTER", oldPrinter);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
            }
        }
    }
}
