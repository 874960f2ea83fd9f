/*
 * Base for scopes that follow Revit's document-opening events and forward them to an OpenModelUI
 * supplied by a derived class. The constructor subscribes to five application events and
 * Dispose(true) removes them, so every instance must be disposed or its handlers stay attached. A
 * host open gets a root LoadDocumentProgressHandler; each linked-resource opening nests a child
 * under the deepest open handler, and each linked-resource opened event finishes that deepest one.
 * Related-file creation progress drives a download indicator. Derived classes hook in through
 * hostOpening, hostOpened, hostDownloading, hostCanceled and complete.
 */
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.CloudWorksharing.UI.DataOperations
{
    /// <summary>
    /// Shared base for open-model event handling. Subscribes to the application's document opening, linked resource
    /// opening and workshared operation progress events and forwards them to the open UI.
    /// </summary>
    public class OpenModelScopeBase: IDisposable
    {
        private UIApplication mUIApp;
        private Autodesk.Revit.ApplicationServices.Application mApp;   // Avoids repeated lookups to mUIApp.Application

        /// <summary>
        /// Location of the current download, paired with the UI's progress callback for it. It is
        /// null until a related-file progress event arrives with a UI present, and it is reset when
        /// a document finishes opening.
        /// </summary>
        private KeyValuePair<string, Action<bool, double, double, double>>? mDownloadIndicator;
        /// <summary>
        /// Root of the progress-handler chain for the host document being opened; null between
        /// opens.
        /// </summary>
        private LoadDocumentProgressHandler mHostDocOpeningProgresHandler;

        public OpenModelScopeBase (UIApplication app)
        {
            mUIApp = app;
            mApp = app.Application;
            mDownloadIndicator = null;
            mHostDocOpeningProgresHandler = null;

            mApp.DocumentOpening += new EventHandler<Autodesk.Revit.DB.Events.DocumentOpeningEventArgs>(handleDocumentOpening);
            mApp.DocumentOpened += new EventHandler<Autodesk.Revit.DB.Events.DocumentOpenedEventArgs>(handleDocumentOpened);
            mApp.LinkedResourceOpening += new EventHandler<Autodesk.Revit.DB.Events.LinkedResourceOpeningEventArgs>(handleLinkedResourceOpening);
            mApp.LinkedResourceOpened += new EventHandler<Autodesk.Revit.DB.Events.LinkedResourceOpenedEventArgs>(handleLinkedResourceOpened);
            mApp.WorksharedOperationProgressChanged += new EventHandler<Autodesk.Revit.DB.Events.WorksharedOperationProgressChangedEventArgs>(handleCreateRvtProgressChanged);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing with a new delegate works because delegates compare equal when their
                // target and method match.
                mApp.DocumentOpening -= new EventHandler<Autodesk.Revit.DB.Events.DocumentOpeningEventArgs>(handleDocumentOpening);
                mApp.DocumentOpened -= new EventHandler<Autodesk.Revit.DB.Events.DocumentOpenedEventArgs>(handleDocumentOpened);
                mApp.LinkedResourceOpening -= new EventHandler<Autodesk.Revit.DB.Events.LinkedResourceOpeningEventArgs>(handleLinkedResourceOpening);
                mApp.LinkedResourceOpened -= new EventHandler<Autodesk.Revit.DB.Events.LinkedResourceOpenedEventArgs>(handleLinkedResourceOpened);
                mApp.WorksharedOperationProgressChanged -= new EventHandler<Autodesk.Revit.DB.Events.WorksharedOperationProgressChangedEventArgs>(handleCreateRvtProgressChanged);
            }
        }

        /// <summary>This can be null.</summary>
        protected virtual OpenModelUI OpenUI { get { return null; } set { throw new NotSupportedException(); } }

        protected virtual void hostOpening(string path) { }

        protected virtual void hostOpened(string path, bool successful) { }

        protected virtual void hostDownloading(string path, bool fullDownload, bool successful) { }

        protected virtual void hostCanceled() { }

        /// <summary>
        /// Marks the path as loaded in the UI. OpenModelScope defers this call until it is
        /// disposed.
        /// </summary>
        protected virtual void complete(String path) { if (null != OpenUI) { OpenUI.finishLoad(path); } }

        private void handleDocumentOpening(object sender, DocumentOpeningEventArgs args)
        {
            // The hook runs before OpenUI is read, so a derived class can create or clear the UI
            // for this path first.
            hostOpening(args.PathName); // Notifies the derived class of a model opening

            // A handler left by an open that never raised DocumentOpened is finished without
            // reporting before a new root is created.
            if (null != mHostDocOpeningProgresHandler)
            {
                mApp.WriteJournalComment(String.Format("OpenModelScope warning: dangling progress handler {0} at handleDocumentOpening", mHostDocOpeningProgresHandler.Path), false);
                mHostDocOpeningProgresHandler.finishHandling(false);
                mHostDocOpeningProgresHandler = null;
            }

            if (null != OpenUI)
            {
                Action<double> reportAction = OpenUI.startLoad(args.PathName, isHost: true);
                mHostDocOpeningProgresHandler = new LoadDocumentProgressHandler(mApp, args.PathName, null, reportAction);
                mHostDocOpeningProgresHandler.startHandling();
            }
        }

        private void handleDocumentOpened(object sender, DocumentOpenedEventArgs args)
        {
            // Only Succeeded counts as success; a cancel or a failure both finish the handler with
            // false.
            bool success = RevitAPIEventStatus.Succeeded == args.Status;

            if (null != mHostDocOpeningProgresHandler)
            {
                mHostDocOpeningProgresHandler.finishHandling(success);
                mHostDocOpeningProgresHandler = null;
            }

            mDownloadIndicator = null;

            // Completion happens only on success. hostOpened receives an empty path on failure,
            // and hostCanceled follows it for a cancel.
            if (success) { complete(args.Document.PathName); }
            hostOpened(success ? args.Document.PathName : String.Empty, success);
            if (RevitAPIEventStatus.Cancelled == args.Status) { hostCanceled(); }
        }

        private void handleLinkedResourceOpening(object sender, LinkedResourceOpeningEventArgs args)
        {
            Action<double> reportAction = null;

            if (null != OpenUI)
            {
                // A UI callback is requested whenever a UI exists, but a child handler is created
                // only while a host handler is active.
                reportAction = OpenUI.startLoad(args.LinkedResourcePathName, isHost: false);
            }

            if (null != mHostDocOpeningProgresHandler)
            {
                // Attaching to OpenLeaf nests a link opened while another link loads. Example:
                // host H opens link A, and A opens link B, giving the chain H, A, B. When B's
                // opened event arrives, B finishes and A becomes the leaf again.
                LoadDocumentProgressHandler childProgressHandler = mHostDocOpeningProgresHandler.OpenLeaf.addChild(args.LinkedResourcePathName, reportAction);
                childProgressHandler.startHandling();
            }
        }

        private void handleLinkedResourceOpened(object sender, LinkedResourceOpenedEventArgs args)
        {
            if (null != mHostDocOpeningProgresHandler)
            {
                // Finishes whichever handler is deepest, which relies on opened events arriving in
                // the reverse order of their opening events.
                mHostDocOpeningProgresHandler.OpenLeaf.finishHandling();
            }
            if (null != OpenUI) { OpenUI.finishLoad(args.LinkedResourcePathName); }
        }

        private void handleCreateRvtProgressChanged(object sender, WorksharedOperationProgressChangedEventArgs args)
        {
            // Only related-file creation progress is handled; other workshared operations are
            // ignored.
            if (args is CreateRelatedFileProgressChangedEventArgs)
            {
                CreateRelatedFileProgressChangedEventArgs createLocalArgs = (args as CreateRelatedFileProgressChangedEventArgs);
                bool success = RevitAPIEventStatus.Succeeded == createLocalArgs.Status;
                if (createLocalArgs.CreatingCloudSharedLocal)
                {
                    // hostDownloading is called only while a cloud shared local is being created.
                    // The indicator below still updates for any related-file progress while a UI
                    // exists.
                    hostDownloading(createLocalArgs.Location, createLocalArgs.FullDownload, success);
                }
                if (null != OpenUI)
                {
                    // A new indicator starts when there is none or the location differs, ignoring
                    // case, and events for the same location reuse the callback. Example: two
                    // events for location X and then one for location Y start two indicators.
                    if (!mDownloadIndicator.HasValue || !String.Equals(mDownloadIndicator.Value.Key, createLocalArgs.Location, StringComparison.CurrentCultureIgnoreCase))
                    {
                        mDownloadIndicator = new KeyValuePair<String, Action<bool, double, double, double>>(createLocalArgs.Location, OpenUI.startDownload(createLocalArgs.Location));
                    }
                    mDownloadIndicator.Value.Value(createLocalArgs.FullDownload, createLocalArgs.Speed, createLocalArgs.FinishedSize, createLocalArgs.TotalSize);
                }
            }
        }
    }
}
