/*
 * Keeps one process-wide observer that reacts to model opens started outside OpenModelScope,
 * showing an automatic OpenModelUI for cloud models. It creates that UI when a cloud path starts
 * opening or a download succeeds, unless a UI already exists or the collaboration open dialog is
 * displaying. It drops the UI when the open ends or a download fails, marking failures first.
 */
using Autodesk.Revit.CloudWorksharing.UI.Utils;
using Autodesk.Revit.CloudWorksharing.UI.Views;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.CloudWorksharing.UI.DataOperations
{
    // This version of the OpenModelScopeBase specifies a runtime-wide scope that observes model openings triggered by the host application.
    public class OpenModelObserver : OpenModelScopeBase
    {
        /// <summary>
        /// The only instance. registerSingleton replaces it; unregisterSingleton disposes it, which
        /// removes its event subscriptions.
        /// </summary>
        private static OpenModelObserver mSingleton = null;
        private UIApplication mUIApp;
        private OpenModelUI mOpenModelUI;

        // Register a new singleton. Should only call once.
        public static void registerSingleton(UIApplication app) { mSingleton = new OpenModelObserver(app); }

        // Dispose and unregister the existing singleton.
        public static void unregisterSingleton()
        {
            if (null != mSingleton) { mSingleton.Dispose(); mSingleton = null; }
        }

        private OpenModelObserver(UIApplication app) : base(app) { mUIApp = app; }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override OpenModelUI OpenUI { get { return mOpenModelUI; } set { mOpenModelUI = value; } }

        /// <summary>
        /// handleDocumentOpening calls this before it reads OpenUI. Clearing OpenUI for a non-cloud
        /// path therefore means no progress is tracked for local files.
        /// </summary>
        protected override void hostOpening(string path)
        {
            ModelPath modelPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(path);
            if (modelPath.CloudPath)
            {
                if (null == OpenUI)
                {
                    if (!CollaborationOpenDialog.IsDisplaying())
                    {
                        OpenUI = new OpenModelUI(mUIApp, path, isDownload: false, fullDownload: false, isAutomaticOpen: true, isSingleUser: false);
                    }
                }
            }
            else
            {
                OpenUI = null;
            }
            base.hostOpening(path);
        }

        protected override void hostOpened(string path, bool successful)
        {
            // The UI is dropped after both success and failure, so the next host open starts with
            // no UI.
            base.hostOpened(path, successful);
            if (null != OpenUI)
            {
                if (!successful) { OpenUI.setFailure(TroubleshootingExceptionTypes.StandardException); }
                OpenUI = null;
            }
        }

        protected override void hostDownloading(string path, bool fullDownload, bool successful)
        {
            if (!successful)
            {
                if (null != OpenUI)
                {
                    OpenUI.setFailure(TroubleshootingExceptionTypes.StandardException);
                    OpenUI = null;
                }
            }
            else if (null == OpenUI)
            {
                if (!CollaborationOpenDialog.IsDisplaying())
                {
                    // A successful download event with no UI present creates one marked as a
                    // download, with the full-download flag from the event.
                    OpenUI = new OpenModelUI(mUIApp, path, isDownload: true, fullDownload: fullDownload, isAutomaticOpen: true, isSingleUser: false);
                }
            }
            base.hostDownloading(path, fullDownload, successful);
        }
    }
}
