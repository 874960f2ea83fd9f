// Stand-in for the host API's Document events that the add-ins attach to: closing and saving.
// The stand-in raises DocumentClosing when the document is closed.
using System;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving;
        public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs;

        /// <summary>Raises DocumentClosing; false when a handler cancelled the closing.</summary>
        internal bool RaiseClosing()
        {
            var args = new DocumentClosingEventArgs(this);
            DocumentClosing?.Invoke(this, args);
            return !args.IsCancelled();
        }
    }
}
