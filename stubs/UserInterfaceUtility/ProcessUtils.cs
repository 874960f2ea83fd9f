// Stand-in for the host UI library's process helper (UserInterfaceUtility.Framework.Processes
// .ProcessUtils): starts a program or opens a document or address with the system's handler. Every
// start goes through Starter, which the tests replace so that nothing is launched.
using System;
using System.Diagnostics;

namespace UserInterfaceUtility.Framework.Processes
{
    public static class ProcessUtils
    {
        internal static Func<ProcessStartInfo, Process> Starter = Process.Start;

        public static Process ProcessStart(string fileName, string arguments, bool useShellExecute, bool createNoWindow)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException(nameof(fileName));
            return Starter(new ProcessStartInfo(fileName, arguments ?? string.Empty) { UseShellExecute = useShellExecute, CreateNoWindow = createNoWindow });
        }
    }
}
