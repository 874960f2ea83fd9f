// Stand-in for the host API's DialogBoxShowing event (Autodesk.Revit.UI): raised before the host
// shows one of its dialogs, so that an add-in can answer it (OverrideResult, which the host then
// takes as the dialog's result). Also the viewer-mode state of the session.
using System;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI.Events
{
    public class DialogBoxShowingEventArgs : EventArgs
    {
        internal DialogBoxShowingEventArgs(string dialogId) { DialogId = dialogId ?? string.Empty; }

        /// <summary>The dialog's name; empty for a dialog without one.</summary>
        public string DialogId { get; }

        /// <summary>The answer an add-in gave, 0 while none has.</summary>
        internal int OverriddenResult { get; private set; }

        public bool OverrideResult(int resultCode)
        {
            OverriddenResult = resultCode;
            return true;
        }
    }

    public class TaskDialogShowingEventArgs : DialogBoxShowingEventArgs
    {
        internal TaskDialogShowingEventArgs(string dialogId, string message) : base(dialogId) { Message = message ?? string.Empty; }

        public string Message { get; }
    }
}

namespace Autodesk.Revit.UI
{
    public partial class UIControlledApplication
    {
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;

        internal void RaiseDialogBoxShowing(object sender, DialogBoxShowingEventArgs e) => DialogBoxShowing?.Invoke(sender, e);
    }

    public partial class UIApplication
    {
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;

        internal void RaiseDialogBoxShowing(object sender, DialogBoxShowingEventArgs e) => DialogBoxShowing?.Invoke(sender, e);

        /// <summary>Whether the session runs as a viewer (no saving); the stand-in session is a full one unless set.</summary>
        public bool IsViewerModeActive { get; internal set; }
    }
}
