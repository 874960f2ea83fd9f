// Stand-in for the host API's application events around a document closing and being saved under
// another name (Autodesk.Revit.ApplicationServices), as the session and as the add-in applications
// see it (ControlledApplication forwards to the session). Closing a document raises DocumentClosing
// and then DocumentClosed; the stand-in saves nothing, so DocumentSavedAs is not raised.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;
        public event EventHandler<DocumentSavedAsEventArgs> DocumentSavedAs;

        // A failing add-in handler is journaled and does not stop the closing (as for the opening events).
        internal void RaiseDocumentClosing(Document document, DocumentClosingEventArgs args) => Raise(DocumentClosing, args);
        internal void RaiseDocumentClosed(DocumentClosedEventArgs args) => Raise(DocumentClosed, args);
    }

    public partial class ControlledApplication
    {
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened { add => Application.DocumentOpened += value; remove => Application.DocumentOpened -= value; }
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing { add => Application.DocumentClosing += value; remove => Application.DocumentClosing -= value; }
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed { add => Application.DocumentClosed += value; remove => Application.DocumentClosed -= value; }
        public event EventHandler<DocumentSavedAsEventArgs> DocumentSavedAs { add => Application.DocumentSavedAs += value; remove => Application.DocumentSavedAs -= value; }
    }
}
