/*
 * Base for converters that report per-part results to the caller and count them. Every report
 * passes through the abstract ReportProgress. ReportPartStatusChanged also counts each message not
 * starting with DSM_ as a success or a failure by its error code, and ReportCompleted and
 * ReportError log those counts. Derived classes raise OnSubmitJob and OnRequestStatus through the
 * protected Fire methods to pass jobs and status requests to subscribers.
 */
using Autodesk.ExtractorUtility;
using log4net;
using System;
using System.Collections.Generic;

namespace Autodesk.ExtractorUtility
{
    public abstract class Convertor
    {
        private readonly ILog log = LogManager.GetLogger(typeof(Convertor));
        /// <summary>
        /// These counters only grow; nothing in this class resets them.
        /// </summary>
        private ulong m_SuccessJobs = 0;
        private ulong m_FailJobs = 0;

        protected Convertor()
        {
        }

        public abstract void Start();
        public abstract void Stop();

        // This method need to be overriden by each derived class according to each purpose.
        protected abstract void ReportProgress(StatusReportMsg report);

        // User needs to be able to tell the result at any time.
        public ulong SuccessJobs
        {
            get
            {
                return m_SuccessJobs;
            }
        }
        public ulong FailJobs
        {
            get
            {
                return m_FailJobs;
            }
        }

        // All of the user of this class need to use the ReportPartComplete and ReportPartStatusChanged when finishing translating one job.
        public virtual void ReportPartComplete(string filePath)
        {
            ReportPartComplete(filePath, new Dictionary<string, string>());
        }

        /// <summary>
        /// Copies the pairs into a dictionary; a repeated key makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public virtual void ReportPartComplete(string filePath, params KeyValuePair<string, string>[] fileProperties)
        {
            Dictionary<string, string> props = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string>  kvp in fileProperties)
            {
                props.Add(kvp.Key, kvp.Value);
            }
            ReportPartComplete(filePath, props);
        }

        public virtual void ReportPartComplete(string filePath, Dictionary<string, string> fileProperties)
        {
            StatusReportMsg report = MessageFactory.PartComplete(filePath, fileProperties);
            ReportPartStatusChanged(report);
        }

        /// <summary>
        /// ReportProgress runs before the DSM_ check, so such messages are still passed on but
        /// leave both counters unchanged. Any error code other than OK counts as a failure.
        /// </summary>
        public virtual void ReportPartStatusChanged(StatusReportMsg msg)
        {
            ReportProgress(msg);
            if (!String.IsNullOrEmpty(msg.Message))
            {
                if (msg.Message.StartsWith("DSM_"))
                    return;
            }

            if (msg.ErrorCode == ErrorCodes.OK)
            {
                m_SuccessJobs++;
            }
            else
            {
                m_FailJobs++;
            }
        }

        public virtual void ReportCompleted()
        {
            StatusReportMsg completedMsg = MessageFactory.Completed();
            ReportProgress(completedMsg);
            log.Info(string.Format("Success Jobs: {0}, Failed Jobs: {1}", m_SuccessJobs, m_FailJobs));
        }

        public virtual void ReportError(string message)
        {
            ReportError(message, ErrorCodes.Undefined);
        }

        /// <summary>
        /// Sends an error message but leaves the counters unchanged; the log line shows the counts
        /// so far.
        /// </summary>
        public virtual void ReportError(string message, ErrorCodes errorCodes)
        {
            StatusReportMsg errorMsg = MessageFactory.Error(message, errorCodes);
            ReportProgress(errorMsg);
            log.Info(string.Format("Success Jobs: {0}, Failed Jobs: {1}", m_SuccessJobs, m_FailJobs));
        }

        public event SubmitJobEvent OnSubmitJob;
        public event StatusRequestEvent OnRequestStatus;

        protected void FireSubmitJobEvent(SubmitJobMsg job)
        {
            // Reading the event into a local first means that a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            SubmitJobEvent events = OnSubmitJob;
            if (events != null)
            {
                events(this, job);
            }
        }
        protected void FireStatusRequestEvent(StatusRequestMsg request)
        {
            StatusRequestEvent events = OnRequestStatus;
            if (events != null)
            {
                events(this, request);
            }
        }
    }
}
