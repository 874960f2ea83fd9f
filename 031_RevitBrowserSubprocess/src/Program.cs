using System;
using System.Runtime.InteropServices;
using System.Runtime;

namespace RevitBrowserSubprocess
{
    public class Program
    {
        // To prevent errors with nuget packaged native binaries (missing dependencies causing DLLNotFoundException),
        // we need to set the DLL directory to empty-string which means it won't search in the application directory.
        // The other option to fix this is to set PATH to include the CefSharp folder, but that's a bit of a hack, we
        // could use the SetDefaultDllDirectories WINAPI but that's only available on Vista and above.
        [DllImport("Kernel32.dll")]
        public static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// Marks the main thread as a single-threaded apartment for any COM use on it.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            //To prevent errors with nuget packaged native binaries (missing dependencies causing DLLNotFoundException), we need to set the DLL directory to empty-string
            //which means it won't search in the application directory.
            //The other option to fix this is to set PATH to include the CefSharp folder, but that's a bit of a hack, we could use the SetDefaultDllDirectories WINAPI
            //but that's only available on Vista.

            SetDllDirectory("");

            // Created only after the DLL search path is changed, so native libraries loaded by the
            // runner are looked up with that search path in effect.
            var program = new CefSharp.BrowserSubprocess.BrowserSubprocessExecutable();

            // The runner's return value becomes the process exit code, so the parent browser sees
            // its result unchanged.
            return program.Main(args);
        }
    }
}
