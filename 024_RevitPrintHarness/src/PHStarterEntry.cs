using System;
using System.Diagnostics;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Windows.Forms;
using Revit.PrintHarness.PHUtility;
using System.IO;

namespace Revit.PrintHarness
{
    class PHStarterEntry
    {
        #region Members
        /// <summary>
        /// Static so other classes can read the localized names through ViewResString. It is null
        /// until Execute creates it and is replaced on each run.
        /// </summary>
        static PHView m_viewResString = null;

        public static PHView ViewResString
        {
            get { return m_viewResString; }
        }
        #endregion

        /// <summary>
        /// Execute PrintHarness in external command mode in Revit. 
        /// </summary>
        /// <param name="uiApp"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public Result Execute(UIApplication uiApp, ref string message)
        {
            try
            {
                //check whether family document.
                Document document = uiApp.ActiveUIDocument.Document; 
                if (document.IsFamilyDocument)
                {
                    message = PHUIResources.NotSupportFamilyDocument;
                    return Result.Failed;
                }

                //check only one process at a time
                Process[] myProcesses = Process.GetProcessesByName(PHAppInfo.ControllerName);
                // A running controller process means a batch print is already in progress.
                if (myProcesses.Length != 0)
                {
                    message = PHUIResources.CheckProcessAlone;
                    return Result.Failed;
                }
                // Checked after the process test. Begin claims the instance, and the finally block
                // releases it on every exit, including early returns and exceptions.
                if (PHUIInstance.IsAlreadyRunning())
                {
                    message = PHUIResources.CheckProcessAlone;
                    return Result.Failed;
                }
                PHUIInstance.Begin();

                //check whether current document is saved.
                if (!IsProjectSaved(document))
                {
                    // IsProjectSaved only accepts an existing local file, so cloud models get
                    // their own message.
                    if (document.IsModelInCloud)
                    {
                        message = PHUIResources.CloudModelNotSaved;
                    }
                    else
                    {
                        message = PHUIResources.ProjectNotSaved;
                    }
                    return Result.Failed;
                }

                //get system default printer.
                //In Revit, all printings go through the default system printer. 
                string printerName = PrintUtility.GetDefaultPrinterName();
                if (string.IsNullOrEmpty(printerName))
                {
                    message = PHUIResources.DefaultPrinterNotFound;
                    return Result.Failed;
                }

                m_viewResString = new PHView();

                //check whether PrintHarness is localized product
                if(!m_viewResString.CultureIsSupported)
                {
                    // OK continues with the English group names; Cancel stops the command.
                    if(DialogResult.Cancel == PHMessageBox.ShowWarning(PHUIResources.LocalizationNotSupport, MessageBoxButtons.OKCancel))
                    {
                        Trace.WriteLine(PHUIResources.LocalizationNotSupport, LogCategory.Error);
                        return Result.Failed;
                    }
                }

                //Set Default directory, so that PrintHarness exposes UI on proper position
                if (!Directory.Exists(Directory.GetCurrentDirectory()))
                {
                    // Falls back to My Documents when the current directory no longer exists.
                    Directory.SetCurrentDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
                }

                //Present PrintHarness UI 
                using (PrintHarnessUIForm printHarness = new PrintHarnessUIForm(uiApp, printerName))
                {
                    //if user quit PrintHarness UI, return result.cancelled for removing files.
                    if (DialogResult.Cancel == printHarness.ShowDialog())
                    {
                        return Result.Cancelled;
                    }
                }
            }
            catch
            {
                // Any exception is reported with one generic message, and its details are not
                // kept.
                message = PHUIResources.ExitForUnknowReason;
                return Result.Failed;
            }
            finally
            {
                PHUIInstance.Release();
            }

            //Everything is fine, Succeeded
            return Result.Succeeded;
        }

        /// <summary>
        /// Check whether the project has been saved.
        /// An unsaved document has empty path.
        /// </summary>
        /// <returns></returns>
        private bool IsProjectSaved(Document document)
        {
            try
            {
                string pathName = document.PathName;
                // File.Exists returns false for a null or empty path. An unsaved document, or one
                // whose file was removed, therefore counts as unsaved.
                return File.Exists(pathName);
            }
            catch
            {
                return false;
            }
        }
    }
}
