using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.CloudWorksharing.UI.Views;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.CloudWorksharing.UI
{
    /// <summary>
    /// The progress of opening one cloud model: downloading the model and its links, loading them, the
    /// overall progress, and a failure with its message. It is shown in the open dialog when the host
    /// has a main window to show it over; its outcome goes to the journal.
    /// </summary>
    public class OpenModelUI
    {
        private readonly bool mIsAutomaticOpen;
        private readonly bool mIsSingleUser;
        private string mHostPath;
        private string mHostLoadPath;
        private bool mIncludeDownload;
        private bool mFullDownload;
        private double mDownloadPercent;
        private double mLoadPercent;
        private CollaborationOpenDialog mDialog;
        private readonly Autodesk.Revit.ApplicationServices.Application mApp;

        public OpenModelUI(UIApplication app, string modelName, bool isDownload, bool fullDownload, bool isAutomaticOpen, bool isSingleUser)
        {
            mApp = app.Application;
            ModelName = modelName;
            mIncludeDownload = isDownload;
            mFullDownload = fullDownload;
            mIsAutomaticOpen = isAutomaticOpen;
            mIsSingleUser = isSingleUser;
            // Without a main window no dialog is made and every mDialog?. call below does nothing;
            // the properties and the journal still keep the state.
            if (app.MainWindowHandle != IntPtr.Zero)
            {
                showDialog(app.MainWindowHandle);
            }
        }

        public string ModelName { get; private set; }
        /// <summary>Overall progress in percent: download and load of the host model.</summary>
        public double MainProgress { get; private set; }
        /// <summary>
        /// Keys compare case-insensitively by current culture, so paths differing only in case
        /// share one entry.
        /// </summary>
        public IDictionary<string, double> DownloadProgress { get; } = new Dictionary<string, double>(StringComparer.CurrentCultureIgnoreCase);
        public IDictionary<string, double> LoadProgress { get; } = new Dictionary<string, double>(StringComparer.CurrentCultureIgnoreCase);
        public bool Finished { get; private set; }
        public bool Failed { get; private set; }
        public TroubleshootingExceptionTypes? FailureType { get; private set; }
        public string ErrorMessage { get; private set; }
        public string ErrorDetail { get; private set; }
        public string TroubleshootText { get; private set; }
        public bool Closed { get; private set; }

        private void showDialog(IntPtr owner)
        {
            mDialog = CollaborationOpenDialog.Instance(owner);
            // When Instance gives no dialog, the setup is skipped and later updates go only to the
            // properties.
            if (null != mDialog)
            {
                mDialog.isSingleUser = mIsSingleUser;
                mDialog.EnsureLoaded();
                mDialog.SetHostName(ModelName);
            }
        }

        /// <summary>
        /// The open has really started on the host model at this path; earlier progress is dropped.
        /// </summary>
        public void recycle(string path, bool includeDownload, bool fullDownload)
        {
            mHostPath = path;
            ModelName = Path.GetFileName(path);
            mIncludeDownload = includeDownload;
            mFullDownload = fullDownload;
            mDownloadPercent = 0;
            mLoadPercent = 0;
            MainProgress = 0;
            mDialog?.SetHostName(ModelName);
        }

        public Action<double> startLoad(string path, bool isHost)
        {
            if (isHost)
            {
                mHostLoadPath = path;
            }

            LoadProgress[path] = 0;
            string name = Path.GetFileName(path);
            return percent =>
            {
                LoadProgress[path] = percent;
                mDialog?.UpdateLoadProgress(isHost, name, percent);
                if (isHost)
                {
                    mLoadPercent = percent;
                    updateMainProgress();
                }
            };
        }

        public Action<bool, double, double, double> startDownload(string location)
        {
            // Until recycle sets the host path, every download counts as the host's; afterwards
            // only the location matching it case-insensitively does.
            bool isHost = null == mHostPath || String.Equals(location, mHostPath, StringComparison.CurrentCultureIgnoreCase);
            DownloadProgress[location] = 0;
            string name = Path.GetFileName(location);
            return (fullDownload, speed, finishedSize, totalSize) =>
            {
                // A zero or negative total counts as complete. Example: 30 of 120 bytes gives 25%.
                double percent = totalSize > 0 ? 100.0 * finishedSize / totalSize : 100.0;
                DownloadProgress[location] = percent;
                mDialog?.UpdateDownloadProgress(isHost, fullDownload, name, percent, speed, totalSize - finishedSize);
                if (isHost)
                {
                    // A host download switches the main progress to the download-plus-load average
                    // even when the constructor was told there is no download.
                    mIncludeDownload = true;
                    mFullDownload = fullDownload;
                    mDownloadPercent = percent;
                    updateMainProgress();
                }
            };
        }

        /// <summary>
        /// A model or link has loaded; the host model's load finishes the open.
        /// </summary>
        public void finishLoad(string path)
        {
            LoadProgress[path] = 100;
            // Only the path last given to startLoad with isHost set ends the open; before that
            // call mHostLoadPath is null and no non-null path matches.
            if (String.Equals(path, mHostLoadPath, StringComparison.CurrentCultureIgnoreCase))
            {
                // Download is forced to 100 so the main progress reads 100 even if download
                // reports never reached it.
                mDownloadPercent = 100;
                mLoadPercent = 100;
                Finished = true;
                updateMainProgress();
                mApp?.WriteJournalComment(String.Format("CloudWorksharingUI: {0} opened ({1:0}%)", ModelName, MainProgress), false);
            }
        }

        private void updateMainProgress()
        {
            // With a download both halves weigh equally: download 80 and load 40 give 60. Without
            // one, the load percent alone.
            MainProgress = mIncludeDownload ? (mDownloadPercent + mLoadPercent) / 2 : mLoadPercent;
            mDialog?.UpdateMainProgress(MainProgress);
        }

        public void setFailure(TroubleshootingExceptionTypes exceptionType)
        {
            Failed = true;
            FailureType = exceptionType;
            // The journal gets ErrorMessage as last set, so UpdateErrorMessage must come first for
            // this failure's text to be recorded.
            mApp?.WriteJournalComment(String.Format("CloudWorksharingUI: {0} failed ({1}): {2}", ModelName, exceptionType, ErrorMessage), false);
            mDialog?.setFailure();
            mDialog?.SetErrorType(exceptionType);
        }

        public void UpdateErrorMessage(string msg, string detailMsg)
        {
            ErrorMessage = msg;
            ErrorDetail = detailMsg;
            mDialog?.UpdateErrorMessage(msg, detailMsg);
        }

        public void UpdateTroubleshootHyperlinkText(string msg)
        {
            TroubleshootText = msg;
            mDialog?.UpdateTroubleshootHyperlinkText(msg);
        }

        public void Close()
        {
            Closed = true;
            mDialog?.CloseWindow(false);
            // After Close the dialog is dropped and later progress only updates the properties.
            mDialog = null;
        }
    }
}
