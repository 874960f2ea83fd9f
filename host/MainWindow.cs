// The example host run as a program, as the batch-print controller starts it ("-runhidden -novsta
// -nosplash"): it starts the add-in applications, shows its main window (hidden with -runhidden) in
// the stand-in window manager, and runs each menu command posted to that window (WM_COMMAND, the
// command's number in the low word) through the add-in binding of that command; WM_CLOSE ends it.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Revit.UI;

namespace ExampleHost
{
    public static partial class Program
    {
        private const int WM_CLOSE = 0x0010;
        private const int WM_COMMAND = 0x0111;
        private const uint WS_VISIBLE = 0x10000000;

        static partial void RunWithWindow(string[] args, ref int? exitCode)
        {
            if (args.Length > 0 && args[0].StartsWith("-"))
                exitCode = RunMainWindow(args, Console.Out);
        }

        /// <summary>Starts a session and takes the commands posted to its main window until it is closed.</summary>
        public static int RunMainWindow(string[] switches, TextWriter output)
        {
            Session session = Start(output);
            uint style = switches.Contains("-runhidden") ? 0 : WS_VISIBLE;
            IntPtr window = WindowsStandIn.Windows.Create("HostMainFrame", session.Application.VersionName, style);
            output.WriteLine("main window " + window.ToInt64());
            output.Flush();
            try
            {
                while (true)
                {
                    foreach (WindowsStandIn.WindowMessage message in WindowsStandIn.Windows.Take(window))
                    {
                        if (message.Message == WM_CLOSE)
                            return 0;
                        if (message.Message == WM_COMMAND)
                            RunCommand(session, (uint)(message.WParam.ToInt64() & 0xFFFF), output);
                    }
                    Thread.Sleep(200);
                }
            }
            finally
            {
                WindowsStandIn.Windows.Destroy(window);
            }
        }

        /// <summary>Runs the host command of that number through the add-in binding it has, then goes idle.</summary>
        public static bool RunCommand(Session session, uint commandNumber, TextWriter output)
        {
            string name = RevitCommandId.NameOf(commandNumber);
            bool ran = name != null && session.UIControlledApplication.CommandBindings.TryGetValue(name, out AddInCommandBinding binding)
                && binding.Invoke(session.UIApplication, session.UIApplication.ActiveUIDocument?.Document);
            output.WriteLine($"command {commandNumber} {name}: {(ran ? "ran" : "not run")}");
            output.Flush();
            Idle(session);
            return ran;
        }
    }
}
