using System.Diagnostics;
using System.ServiceProcess;

namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// Helpers for system services that ServiceController does not offer.
    /// </summary>
    public static class ServiceHelper
    {
        /// <summary>
        /// Sets how the service starts, through the system's service configuration tool.
        /// </summary>
        public static void ChangeStartMode(ServiceController sc, ServiceStartMode mode)
        {
            string start = mode == ServiceStartMode.Automatic ? "auto" : mode == ServiceStartMode.Manual ? "demand" : "disabled";
            using (var process = Process.Start(new ProcessStartInfo("sc.exe", $"config \"{sc.ServiceName}\" start= {start}") { UseShellExecute = false, CreateNoWindow = true }))
            {
                process.WaitForExit();
            }
        }
    }//class ServiceHelper
}//namespace Autodesk.ExtractorUtility
