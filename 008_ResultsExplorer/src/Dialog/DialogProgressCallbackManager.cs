using System;
using Autodesk.Revit.DB;
using ResultsExplorer.GridTree;

namespace ResultsExplorer.Dialog
{
    /// <summary>
    /// Hands out progress callbacks, one a download, each showing its progress in a grid cell of
    /// the dialog; tells when a callback's download has completed.
    /// </summary>
    public partial class DialogProgressCallbackManager
    {
        public delegate void OnFinalizeHandler(Callback callback);

        public event OnFinalizeHandler OnFinalize;

        private int pending;

        public Callback CreateProgressCallback()
        {
            return CreateProgressCallback(null, null);
        }

        public Callback CreateProgressCallback(DialogRemoteCallback remoteCallback, IGridTreeProgressCell progressCell)
        {
            System.Threading.Interlocked.Increment(ref pending);
            return new Callback(this, remoteCallback, progressCell);
        }

        /// <summary>
        /// Whether every callback handed out has completed.
        /// </summary>
        public bool IsEmpty()
        {
            return pending <= 0;
        }

        private void Finalize(Callback callback)
        {
            System.Threading.Interlocked.Decrement(ref pending);
            OnFinalize?.Invoke(callback);
        }

        /// <summary>
        /// The progress of one download: its cell shows the percentage, and those waiting for the
        /// download hear when it has completed.
        /// </summary>
        public class Callback
        {
            public delegate void OnCompletingHandler(Callback progressCallback, Guid packageName, ElementId idLoadCase, int idPhysical, string physicalName);

            private readonly DialogProgressCallbackManager manager;
            private readonly DialogRemoteCallback remoteCallback;
            private readonly IGridTreeProgressCell progressCell;

            internal Callback(DialogProgressCallbackManager manager, DialogRemoteCallback remoteCallback, IGridTreeProgressCell progressCell)
            {
                this.manager = manager;
                this.remoteCallback = remoteCallback;
                this.progressCell = progressCell;
            }

            public event OnCompletingHandler OnCompleting;

            public string Name { get; set; }

            public IGridTreeProgressCell ProgressCell
            {
                get { return progressCell; }
            }

            public void SetProgress(double percent)
            {
                if (progressCell == null)
                    return;
                progressCell.SetProgress(percent);
                if (remoteCallback != null && progressCell is IGridTreeCell cell)
                    remoteCallback.InvalidateCell(cell);
            }

            /// <summary>
            /// The download has completed: its waiters run, the cell shows 100 %, and the manager
            /// tells it has finished.
            /// </summary>
            public void OnComplete(Guid packageName, ElementId idLoadCase, int idPhysical, string physicalName)
            {
                OnCompleting?.Invoke(this, packageName, idLoadCase, idPhysical, physicalName);
                SetProgress(100);
                manager.Finalize(this);
            }
        }
    }
}
