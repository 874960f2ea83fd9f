/*
 * Tracks how each view of one document fares when printed by a background Revit process, and keeps
 * that history on disk. The constructor loads the stored failure info, or creates it, then finds
 * this document's record by id and starts a 30-minute timer that saves whenever the info is dirty.
 * Callers call BeginPrint before a view, CanBePrinted to ask the history whether the view should
 * print with the process's current memory headroom, InformPrintStatus afterwards, and Close at the
 * end.
 */
using System.Diagnostics;
using System.Xml;
using System.Timers;
using Revit.PrintHarness.PHUtility;

namespace Revit.PrintHarness.HistoricalFailureInfo
{
    // Monitor printing progress and record historical information when print view 
    // is either succeeded or failed.
    class PrintFailureMonitor
    {
        private PrintFailureInfo m_failureInfo;
        private DocumentFailureInfo m_curDocFailureInfo;
        private bool m_isNewDocument;
        private System.Timers.Timer m_saveInformationTimer = new System.Timers.Timer(1800000); //30 minutes
        private ViewFailureInfo m_curViewFailureInfo;
        /// <summary>
        /// The cast applies to 2.5 alone, giving 2, so the threshold is 2 GiB, or 2,147,483,648
        /// bytes.
        /// </summary>
        private long m_privateVMThreshold = (long)2.5 * 1024 * 1024 * 1024;    // 2 G
    
        public PrintFailureMonitor(string docName, string docId)
        {
            // get document failure information
            m_failureInfo = PrintFailureInfo.GetPrintFailureInfo();
            if (m_failureInfo == null)
            {
                m_failureInfo = new PrintFailureInfo();
            }
            m_curDocFailureInfo = m_failureInfo[docId];
            // A document missing from the stored info stays out of it until one of its views
            // fails.
            m_isNewDocument = (m_curDocFailureInfo == null);
            if (m_isNewDocument)
            {
                m_curDocFailureInfo = new DocumentFailureInfo(docName, docId);
            }

            m_saveInformationTimer.Elapsed += new ElapsedEventHandler(saveXmlTimer_Elapsed);
            m_saveInformationTimer.Start();
        }
      
        // Inform the view start printing. Always returns true.
        public bool BeginPrint(string viewName, string viewId, Process bgRevit)
        {
            long availableVM = ProcessAvailableVM(bgRevit);
            m_curViewFailureInfo = new ViewFailureInfo(viewName, viewId, availableVM);
            return true;
        }

        public bool CanBePrinted(string viewId, Process bgRevit)
        {
            long availableVM = ProcessAvailableVM(bgRevit);
            return m_curDocFailureInfo.CanBeWithoutFailure(viewId, availableVM);
        }

        // Inform the view finish printing
        public void InformPrintStatus(string id, bool succeeded)
        {
            if (m_curViewFailureInfo == null)
            {
                return;
            }
            // A result for a view other than the one begun drops the pending record without
            // touching history.
            if (m_curViewFailureInfo.UniqueId != id)
            {
                m_curViewFailureInfo = null;
                return;
            }
            m_curDocFailureInfo.Update(m_curViewFailureInfo, succeeded);

            // append failure document information at the top of failure information array
            if (m_isNewDocument && (!succeeded))
            {
                // Only the first failure of a new document adds it, at the front; clearing the
                // flag stops later failures from adding it again.
                m_failureInfo.InsertFront(m_curDocFailureInfo);
                m_isNewDocument = false;
            }
        }

        public void Close()
        {
            m_saveInformationTimer.Stop();
            // Stopping the timer before the final save keeps a timer save from running after
            // Close, and still writes any changes made since the last tick.
            Save();
        }

        private void saveXmlTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Save();
        }

        private void Save()
        {
            if ((m_failureInfo != null) && m_failureInfo.IsDirty)
            {
                m_failureInfo.Save();
            }
        }

        public long ProcessAvailableVM(Process process)
        {
            if (process == null)
            {
                return 0;
            }
            process.Refresh();
            if (process.HasExited)
            {
                return 0;
            }
           // A null or exited process gives 0. Otherwise headroom is the threshold minus private
           // bytes: 1.5 GiB in use leaves 0.5 GiB, and use above 2 GiB gives a negative value.
           return m_privateVMThreshold - process.PrivateMemorySize64;
        }
    }
}
