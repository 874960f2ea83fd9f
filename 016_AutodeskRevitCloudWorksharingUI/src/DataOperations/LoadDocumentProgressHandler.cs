/*
 * Tracks load progress for a host document and the chain of links opened inside it. Each handler
 * keeps at most one open child, and new links attach to OpenLeaf, the deepest open handler.
 * Finishing a handler first finishes its open descendants, then detaches it from its parent, so
 * open handlers always form a single path from the root.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.CloudWorksharing.UI.Views;
using Autodesk.Revit.DB.Events;
using System;

namespace Autodesk.Revit.CloudWorksharing.UI.DataOperations
{
    public class LoadDocumentProgressHandler : ProgressHandler
    {
        private Action<double> mReportAction;

        public String Path { get; private set; }
        public LoadDocumentProgressHandler Parent { get; private set; }
        public LoadDocumentProgressHandler OpenChild { get; private set; }
        /// <summary>
        /// Follows OpenChild links down to the last one; returns this when no child is open.
        /// </summary>
        public LoadDocumentProgressHandler OpenLeaf
        {
            get
            {
                LoadDocumentProgressHandler leaf = this;
                while (null != leaf.OpenChild) leaf = leaf.OpenChild;
                return leaf;
            }
        }

        public LoadDocumentProgressHandler(Application app, String path, LoadDocumentProgressHandler parent, Action<double> reportAction) : base(app)
        {
            Path = path;
            Parent = parent;
            OpenChild = null;
            mReportAction = reportAction;
        }

        public void startHandling()
        {
            start(String.Format("Load {0}", Path));
        }

        /// <summary>
        /// A child still open when its parent finishes is closed first, with the same report flag.
        /// </summary>
        public void finishHandling(bool report = true)
        {
            if (null != OpenChild)
            {
                mApp.WriteJournalComment(String.Format("LoadDocumentProgressHandler Warning: dangling progress handler {0} at finishHandling", OpenChild.Path), false);
                OpenChild.finishHandling(report);
            }
            finish(report);
            if (null != Parent)
            {
                Parent.OpenChild = null;
            }
        }

        public LoadDocumentProgressHandler addChild(String path, Action<double> reportAction)
        {
            if (null != OpenChild)
            {
                mApp.WriteJournalComment(String.Format("LoadDocumentProgressHandler Warning: dangling progress handler {0} at addChild", OpenChild.Path), false);
                // A still-open child is finished without reporting before the new child replaces
                // it.
                OpenChild.finishHandling(false);
            }
            OpenChild = new LoadDocumentProgressHandler(mApp, path, this, reportAction);
            return OpenChild;
        }

        /// <summary>
        /// Sends progress to the supplied callback when there is one, otherwise to the base
        /// handler.
        /// </summary>
        protected override void report(double percent)
        {
            if (null != mReportAction)
            {
                mReportAction(percent);
            }
            else
            {
                base.report(percent);
            }
        }

    }
}
