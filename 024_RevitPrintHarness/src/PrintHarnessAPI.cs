using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Revit.PrintHarness.Properties;
using Revit.PrintHarness.PHUtility;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Revit.PrintHarness
{
    /// <summary>
    /// Print Harness external command
    /// There are two ways to start Print Harness, 1. Revit UI 2. Print Harness panel
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class PrintHarnessAPI
    {
        /// <summary>
        /// Revit API interface
        /// This function can start Print Harness in two ways.
        /// 1. CoreEntry. Start Print Harness from plugin panel
        /// 2. StarterEntry. Start Print Harness from Revit UI
        /// </summary>
        /// <param name="uiApp">The user interface of Revit</param>
        /// <param name="message">message string</param>
        /// <returns></returns>
        public Result Execute(UIApplication uiApp, ref string message)
        {
            // The caller's UI culture is captured first so the finally block can restore it
            // whatever path the command takes.
            Result result = Result.Succeeded;
            System.Globalization.CultureInfo sysCultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;
            System.Globalization.CultureInfo revitCultureInfo = LocalizationUtilities.getUICulturePerRegistrySetting(uiApp.Application.VersionNumber);
            if (revitCultureInfo != null)
            {
                // Resource lookups below use the culture the design tool is configured for, not
                // the thread's original one; when the registry gives no culture the thread culture
                // is left as is.
                System.Threading.Thread.CurrentThread.CurrentUICulture = revitCultureInfo;
                PHUIResources.Culture = revitCultureInfo;
            }
            try
            {
                // Without the controller executable beside this assembly neither entry point can
                // work, so the command fails early with a message.
                if (!AreComponentsExist())
                {
                    message = PHUIResources.CannotFindPHMsgPanelFile;
                    return Result.Failed;
                }
                bool isStartedByControler = false;
                try
                {
                    // A failure while inspecting the parent process is reported as an
                    // unknown-reason exit rather than treated as a start from the menu.
                    isStartedByControler = IsStartedByPanel();
                }
                catch (System.Exception)
                {
                    message = PHUIResources.ExitForUnknowReason;
                    return Result.Failed;
                }
                // Started by the controller, the core entry runs the batch; started from the menu,
                // the starter entry launches the controller instead.
                if (isStartedByControler)
                {
                    PHCoreEntry externalCommand = new PHCoreEntry();
                    result = externalCommand.Execute(uiApp, ref message);
                }
                else // only execute the command when start from revit ui
                {
                    PHStarterEntry externalCommand = new PHStarterEntry();
                    result = externalCommand.Execute(uiApp, ref message);
                }
            }
            catch (System.Exception ex)
            {
                message = ex.Message;
                result = Result.Failed;
            }
            finally
            {
                // Restores the thread's original UI culture so the change made above does not leak
                // into the host after the command returns, including when an exception was
                // caught.
                if (sysCultureInfo != System.Threading.Thread.CurrentThread.CurrentUICulture)
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = sysCultureInfo;
                }
            }
            return result;
        }

        /// <summary>
        /// Determine the status of Print Harness lauched via Print Harness panel program.
        /// </summary>
        /// <returns>
        ///  true - launched via Print Harness panel
        ///  false - launched via Revit UI
        /// </returns>
        static public bool IsStartedByPanel()
        {
            // The controller is recognised only by being the direct parent process, matched on a
            // process name prefix.
            int currentId = System.Diagnostics.Process.GetCurrentProcess().Id;

            try
            {
                System.Diagnostics.Process parent = System.Diagnostics.Process.GetProcessById(PrintUtility.GetParentProcessId(currentId));
                if (PrintUtility.GetProcessName(parent).StartsWith(PHAppInfo.ControllerName))
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                // A parent that has exited or cannot be opened means the process was not started
                // by the controller.
                return false; // parent not exits.
            }

            return false;
        }

        /// <summary>
        /// Determine whether panel file exist.
        /// </summary>
        /// <returns>
        ///  true - The Print Harness Panel file exists within folder where
        ///the current assembly is located.
        ///  false - cannot find file above
        /// </returns>
        private bool AreComponentsExist()
        {
            try
            {
                Assembly executionAssembly = Assembly.GetExecutingAssembly();
                // The controller file is looked for in the directory of this assembly, not the
                // working directory.
                string directory = (new System.IO.FileInfo(executionAssembly.Location)).DirectoryName;
                string filePath = directory + Path.DirectorySeparatorChar + PHAppInfo.ControllerFileName;
                return File.Exists(filePath);
            }
            catch
            {
                // Any failure resolving the path or checking the file counts as the file being
                // absent.
                return false;
            }
        }
    }
}
