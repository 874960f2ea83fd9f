// Stand-in for the embedded browser engine's subprocess runner
// (CefSharp.BrowserSubprocess.BrowserSubprocessExecutable). The engine starts its helper processes
// (renderer, GPU, utility) with a --type= argument; the stand-in has no engine to run in them, so
// such a process ends at once with success, and a start without --type (not a helper process)
// returns -1 as the engine's runner does for the main browser process.
using System;
using System.Linq;

namespace CefSharp.BrowserSubprocess
{
    public class BrowserSubprocessExecutable
    {
        public int Main(string[] args)
        {
            string type = (args ?? new string[0]).FirstOrDefault(a => a.StartsWith("--type=", StringComparison.Ordinal))?.Substring("--type=".Length);
            return string.IsNullOrEmpty(type) ? -1 : 0;
        }
    }
}
