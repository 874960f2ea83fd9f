/*
 * A scope for a single open call that owns one OpenModelUI for a model opened by this code. It
 * feeds that UI open, download, cancel and error events. The UI is created in the constructor with
 * the display name, recycled to the real path on the first host event, and its completion is
 * deferred until Dispose. Dispose runs the deferred completion, closes the UI when the open was
 * canceled without an error, and releases it before the base unsubscribes from the events.
 */
using Autodesk.Revit.CloudWorksharing.UI.Utils;
using Autodesk.Revit.CloudWorksharing.UI.Views;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using System;
using System.IO;

namespace Autodesk.Revit.CloudWorksharing.UI.DataOperations
{
    // This version of the OpenModelScopeBase specifies a scope that is disposed once the load and subsequent document transaction are complete or errored.
    public class OpenModelScope : OpenModelScopeBase
    {
        /// <summary>
        /// Holds base.complete for the path of a successful open. It is run once in Dispose and
        /// then cleared.
        /// </summary>
        private Action mDelayedCompeletion;
        private string mModelName;
        /// <summary>
        /// Set by the first hostOpening or hostDownloading, so the UI is recycled only once per
        /// scope.
        /// </summary>
        private bool mReallyStarted;
        /// <summary>
        /// Set by handleError(Exception). Dispose closes a canceled UI only when this stays false.
        /// </summary>
        private bool mExceptionThrownDuringOpening;
        private bool mTaskHasBeenCanceled;

        public OpenModelScope(UIApplication app, string modelName, bool isSingleUser)
            : base(app)
        {
            OpenUI = new OpenModelUI(app, modelName, isDownload: false, fullDownload: false, isAutomaticOpen: false, isSingleUser: isSingleUser);
            mDelayedCompeletion = null;
            mModelName = modelName;
            mReallyStarted = false;
            mExceptionThrownDuringOpening = false;
            mTaskHasBeenCanceled = false;
        }

        /// <summary>
        /// The deferred completion runs before OpenUI is cleared, because base.complete reads
        /// OpenUI to call finishLoad.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != mDelayedCompeletion)
                {
                    mDelayedCompeletion();
                    mDelayedCompeletion = null;
                }

                // Example: if DocumentOpened reports Cancelled and handleError was never called,
                // the UI closes here. If handleError ran, the UI stays open to show the error, or
                // it was already closed.
                if (!mExceptionThrownDuringOpening && mTaskHasBeenCanceled)
                {
                    OpenUI?.Close();
                }
                OpenUI = null;
            }
            base.Dispose(disposing);
        }

        protected override OpenModelUI OpenUI { get { return mOpenModelUI; } set { mOpenModelUI = value; } }
        private OpenModelUI mOpenModelUI = null;

        protected override void hostOpening(string path)
        {
            reallyStart(path, false, false); // This is the earliest revit event of the progress. Only update the UI after this event.
            base.hostOpening(path);
        }

        protected override void hostDownloading(string path, bool fullDownload, bool successful)
        {
            reallyStart(path, true, fullDownload);
            base.hostDownloading(path, fullDownload, successful);
        }

        protected override void hostCanceled()
        {
            mTaskHasBeenCanceled = true;
            base.hostCanceled();
        }

        /// <summary>
        /// Stored rather than run, so finishLoad happens only when the scope ends. A later
        /// successful open replaces the stored action.
        /// </summary>
        protected override void complete(String path) { mDelayedCompeletion = new Action(() => { base.complete(path); }); }   // Delayed completion

        /// <summary>Handles exceptions thrown while opening a model: maps them to an error message and a troubleshooting type and shows them in the open UI.
        /// A canceled operation just closes the UI.</summary>
        /// <param name="exception">The exception to be handled</param>
        /// <param name="app">The application used to map the exception to a message.</param>
        public void handleError(Exception exception, Autodesk.Revit.ApplicationServices.Application app)
        {
            // Set even when there is no UI, so Dispose will not also close a canceled UI
            // afterwards.
            mExceptionThrownDuringOpening = true;
            if (OpenUI == null)
            {
                return;
            }

            if (exception is Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                OpenUI.Close();
                return;
            }

            string mainInstruction = ExceptionUtils.mapExceptionToMessage(exception, app, mModelName);
            OpenUI.UpdateErrorMessage(mainInstruction, null);
            OpenUI.setFailure(ConvertExceptionToExceptionType(exception));
            UpdateTroubleshootHyperlinkText(exception);
        }

        /// <summary>
        /// Reads OpenUI without a null check, so it must be called before Dispose clears it, as
        /// OpenModel does inside its using block.
        /// </summary>
        public void handleError(string msg, string detailMsg = null)
        {
            OpenUI.UpdateErrorMessage(msg, detailMsg);
            OpenUI.setFailure(TroubleshootingExceptionTypes.StandardException);
        }

        /// <summary>
        /// Sets the troubleshooting link text for three exception kinds; any other exception leaves
        /// the link text unchanged.
        /// </summary>
        private void UpdateTroubleshootHyperlinkText(Exception exception)
        {
            if (exception is ServerModelCorruptedException)
            {
                OpenUI.UpdateTroubleshootHyperlinkText(Autodesk.Revit.CloudWorksharing.UI.Properties.Resources.String_Revit_TroubleshootModelCorrupted);
                return;
            }

            if (exception is RevitServerCommunicationException)
            {
                OpenUI.UpdateTroubleshootHyperlinkText(Autodesk.Revit.CloudWorksharing.UI.Properties.Resources.String_Revit_TroubleshootInternetConnection);
                return;
            }

            if (exception is InsufficientResourcesException)
            {
                OpenUI.UpdateTroubleshootHyperlinkText(Autodesk.Revit.CloudWorksharing.UI.Properties.Resources.String_Revit_TroubleshootLowDiskSpace);
            }
        }

        /// <summary>
        /// The first matching check wins; any exception not listed maps to StandardException.
        /// </summary>
        private TroubleshootingExceptionTypes ConvertExceptionToExceptionType(Exception exception)
        {
            if (exception is ServerModelCorruptedException)
                return TroubleshootingExceptionTypes.ModelCorrupted;

            if (exception is RevitServerCommunicationException)
                return TroubleshootingExceptionTypes.RevitServerCommunication;

            if (exception is InsufficientResourcesException)
                return TroubleshootingExceptionTypes.InsufficientResourcesException;

            return TroubleshootingExceptionTypes.StandardException;
        }

        private void reallyStart(string path, bool includeDownload, bool fullDownload)
        {
            if (!mReallyStarted)
            {
                // Replaces the constructor's display name with the file name of the actual path,
                // which later error messages use.
                mModelName = Path.GetFileName(path);
                OpenUI.recycle(path, includeDownload, fullDownload);
                mReallyStarted = true;
            }
        }
    }
}
