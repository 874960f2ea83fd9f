/*
 * Makes sure the Windows Spooler service is running. If it is not, the code changes its start mode
 * to automatic, starts it, and waits for it. Every exception is logged as a warning and returned
 * as false rather than thrown, so callers only see a bool.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using log4net;
using static Autodesk.ExtractorUtility.ServiceHelper;

namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// Some helper method deal with the system service
    /// </summary>
    public static class SystemService
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SystemService));

        
        /// <summary>
        /// Start the Spooler service if it is not running.
        /// </summary>
        public static bool StartSpoolerService()
        {
            var started = false;
            try
            {
                var sc = new ServiceController("Spooler");
                if (sc != null)
                {
                    if (sc.Status != ServiceControllerStatus.Running)
                    {
                        log.Debug("Spooler Service is not running");

                        ChangeStartMode(sc, ServiceStartMode.Automatic);
                        log.Debug("Spooler Service is set to be started automatically");

                        sc.Start();
                        log.Debug("Spooler Service start");

                        // WaitForStatus throws a System.ServiceProcess.TimeoutException if the
                        // service is not Running within two minutes. That exception lands in the
                        // catch, so started stays false.
                        sc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 2, 0));
                        // The result comes from the status read after the wait; success is not
                        // assumed.
                        started = (sc.Status == ServiceControllerStatus.Running);
                        log.Debug("Spooler Service should be running now");
                    }
                    else
                    {
                        // A service that is already running counts as success, and its start mode
                        // is left unchanged.
                        started = true;
                    }
                }
            }
            catch (Exception e)
            {
                log.Warn("Exception happens while starting Spooler service.", e);
            }
            return started;
        }
    }//class SystemService
}//namespace Autodesk.ExtractorUtility
