using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.CloudWorksharing.UI.DataOperations
{
    /// <summary>
    /// Follows the host's progress reports between start and finish and hands them on as a percentage.
    /// </summary>
    public class ProgressHandler
    {
        protected Application mApp;
        private string mCaption;
        private bool mStarted;

        public ProgressHandler(Application app)
        {
            mApp = app;
        }

        protected void start(string caption)
        {
            mCaption = caption;
            if (!mStarted)
            {
                mApp.ProgressChanged += handleProgressChanged;
                mStarted = true;
            }
        }

        /// <summary>
        /// Stops following; a reported finish counts as 100%.
        /// </summary>
        protected void finish(bool reportFinish)
        {
            if (mStarted)
            {
                mApp.ProgressChanged -= handleProgressChanged;
                mStarted = false;
            }

            if (reportFinish)
            {
                report(100);
            }
        }

        /// <summary>
        /// Without a place to show it, progress goes to the journal.
        /// </summary>
        protected virtual void report(double percent)
        {
            mApp.WriteJournalComment(String.Format("{0}: {1:0}%", mCaption, percent), false);
        }

        private void handleProgressChanged(object sender, ProgressChangedEventArgs args)
        {
            if (args.Stage == ProgressStage.PositionChanged && args.UpperRange > 0)
            {
                report(100.0 * args.Position / args.UpperRange);
            }
        }
    }
}
