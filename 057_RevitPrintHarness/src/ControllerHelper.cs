/*
 * Static helpers for the print controller: sum the size of temp files in a folder, prompt when the
 * project or initial file is missing, and turn the spooler status of the current view's print job
 * into an ItemStatus. UpdatePrintJobStatus reads CurrentViewStatus and CurrentViewJobId from the
 * ViewDataMgr and writes CurrentViewStatus back. It relies on GetPrintJobStatus for the flag
 * mapping.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using Revit.PrintHarness.PHUtility;

namespace Revit.PrintHarness
{
    public static class ControllerHelper
    {
        /// <summary>
        /// Sums only files directly in the folder whose names start with revittemp_; subfolders are
        /// not searched, and a missing folder makes GetFiles throw.
        /// </summary>
        public static Int64 DirctoryFilesSize(String directory)
        {
            Int64 size = 0;
            DirectoryInfo di = new DirectoryInfo(directory);
            FileInfo[] files = di.GetFiles();

            foreach (FileInfo fi in files)
            {
                if (fi.Name.StartsWith("revittemp_"))
                {
                    size += fi.Length;
                }
            }
            return size;
        }

        public static Boolean CheckProjectFileExist(String fileName)
        {
            if(!File.Exists(fileName))
            {
                DialogResult ret = PHMessageBox.ShowError(PHMsgPanelResource.PromptProjectFileNotExist, MessageBoxButtons.RetryCancel);
                if(DialogResult.Retry == ret)
                {
                    // Each Retry checks again by recursion, so the prompt repeats until the file
                    // exists or Cancel is chosen.
                    return CheckProjectFileExist(fileName);
                }
                return false;
            }
            return true;
        }

        public static Boolean CheckInitialProjectFileExist()
        {
            // The initial file is expected in the folder of the entry assembly.
            string plugInDir = new FileInfo(Assembly.GetEntryAssembly().Location).DirectoryName;
            string initBrowserFullName = plugInDir + Path.DirectorySeparatorChar + PHAppInfo.InitialFileName;

            if (!File.Exists(initBrowserFullName))
            {
                PHMessageBox.ShowError(PHMsgPanelResource.PromptInitialFileNotExist, MessageBoxButtons.OK);
                return false;
            }
            return true;
        }

        public static void UpdatePrintJobStatus(String printerName, ViewDataMgr viewMgr)
        {
            // None means no print is being tracked for the current view, which is treated as a
            // state that cannot occur here.
            if (ItemStatus.None == viewMgr.CurrentViewStatus)
            {
                // maybe print failed in core and no print job in system pool.
                throw new InvalidOperationException("Never goes here");
            }

            // Final states are never overwritten by spooler data.
            if (ItemStatus.Done == viewMgr.CurrentViewStatus || 
                ItemStatus.Failed == viewMgr.CurrentViewStatus || 
                (Int32)ItemStatus.RvtCrashed == (Int32)viewMgr.CurrentViewStatus ||
                (Int32)ItemStatus.Cancelled == (Int32)viewMgr.CurrentViewStatus)
            {
                // if the current progress item have already changed to done, failed, cancelled or RvtCrashed,
                // we needn't update the status;
                return;
            }

            // Job id −1 means no id is known yet; the item is marked Done here, then the status is
            // computed again below.
            if (-1 == viewMgr.CurrentViewJobId)
            {
                // if the core have not add the job id till now
                viewMgr.CurrentViewStatus = ItemStatus.Done;
            }

            // Defaults to Done: a job that no longer appears in the spooler queue is taken as
            // finished.
            ItemStatus status = ItemStatus.Done;
            
            List<JOB_INFO_1> printJobs = PrintUtility.EnumJobsFromPrinter(printerName);
            foreach (JOB_INFO_1 printJob in printJobs)
            {
                if ((Int32)printJob.JobId == viewMgr.CurrentViewJobId)     // find job  
                {
                    status = GetPrintJobStatus(printJob);

                    // Example: spooler flags Paused and Error map to Paused|Cancelled. The
                    // Cancelled bit is set, so the job is cancelled in the spooler and the item
                    // becomes plain Cancelled.
                    if ((Int32)ItemStatus.Cancelled == ((Int32)status & (Int32)ItemStatus.Cancelled))
                    {
                        //Cancel current print job
                        PrintUtility.CancelPrintJob(printerName, printJob.JobId);
                        status = ItemStatus.Cancelled;
                    }
                    break;
                }
            }

            viewMgr.CurrentViewStatus = status;
        }

        /// <summary>
        /// Each spooler flag ORs in its matching item flag, and Error maps to Cancelled; a status
        /// with none of the listed flags, such as 0, becomes Printing.
        /// </summary>
        private static ItemStatus GetPrintJobStatus(JOB_INFO_1 printJob)
        {
            ItemStatus status = ItemStatus.None;
            PrintJobStatus nativeStatus = (PrintJobStatus)(Int32)printJob.Status;

            if ((nativeStatus & PrintJobStatus.JOB_STATUS_PAUSED) != 0)
            {
                status |= ItemStatus.Paused;
            }

            if ((nativeStatus & PrintJobStatus.JOB_STATUS_SPOOLING) != 0)
            {
                status |= ItemStatus.Preparing;
            }

            if ((nativeStatus & PrintJobStatus.JOB_STATUS_OFFLINE) != 0)
            {
                status |= ItemStatus.Offline;
            }

            if ((nativeStatus & PrintJobStatus.JOB_STATUS_PAPEROUT) != 0)
            {
                status |= ItemStatus.PaperOut;
            }

            if ((nativeStatus & PrintJobStatus.JOB_STATUS_PRINTED) != 0)
            {
                status |= ItemStatus.Done;
            }

            if ((nativeStatus & PrintJobStatus.JOB_STATUS_DELETING) != 0)
            {
                status |= ItemStatus.Deleting;
            }

            if ((nativeStatus & PrintJobStatus.JOB_STATUS_DELETED) != 0)
            {
                status |= ItemStatus.Deleted;
            }

            if ((nativeStatus & PrintJobStatus.JOB_STATUS_ERROR) != 0)
            {
                status |= ItemStatus.Cancelled;
            }

            if ((nativeStatus & PrintJobStatus.JOB_STATUS_PRINTING) != 0)
            {
                status |= ItemStatus.Printing;
            }

            if(ItemStatus.None == status)
            {
                status = ItemStatus.Printing;
            }

            return status;
        }
    }

}
