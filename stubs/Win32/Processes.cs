// Stand-in for the Windows process queries the batch-print tool makes: a process's parent id (from
// the tool-help snapshot) and its name as Windows gives it, the program's file name without its
// extension. Both are read here from the process table (/proc/<pid>); a managed program runs in the
// runtime (mono), so its name is that of the program the runtime was given.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace WindowsStandIn
{
    public static class Processes
    {
        /// <summary>The id of the process that started the given one; throws ArgumentException when it is gone.</summary>
        public static int GetParentProcessId(int processId)
        {
            string stat;
            try
            {
                stat = File.ReadAllText("/proc/" + processId.ToString(CultureInfo.InvariantCulture) + "/stat");
            }
            catch (IOException)
            {
                throw new ArgumentException("No process with id " + processId);
            }
            // pid (command) state ppid ...: the command may hold spaces, so fields are counted after its ')'.
            string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
            return int.Parse(fields[1], CultureInfo.InvariantCulture);
        }

        /// <summary>The process's program name without extension (e.g. "BatchPrint"); throws ArgumentException when it is gone.</summary>
        public static string GetProcessName(int processId)
        {
            string[] args;
            try
            {
                args = File.ReadAllText("/proc/" + processId.ToString(CultureInfo.InvariantCulture) + "/cmdline").Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (IOException)
            {
                throw new ArgumentException("No process with id " + processId);
            }
            if (args.Length == 0)
                return string.Empty;
            string program = args[0];
            if (Path.GetFileName(program).StartsWith("mono"))
                program = args.Skip(1).FirstOrDefault(a => !a.StartsWith("-") && a.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)) ?? program;
            return Path.GetFileNameWithoutExtension(program);
        }
    }
}
