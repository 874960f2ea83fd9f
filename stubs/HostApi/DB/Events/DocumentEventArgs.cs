// Stand-in for the host API's document event arguments (Autodesk.Revit.DB.Events): the base
// classes and the arguments of the document's closing, closed, saving and saved-as events.
using System;

namespace Autodesk.Revit.DB.Events
{
    public enum RevitAPIEventStatus { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public class RevitAPIEventArgs : EventArgs
    {
        private readonly object m_proxy;

        public RevitAPIEventArgs() { }
        /// <summary>Arguments over the proxy of the native event (the UI events of the stand-in host).</summary>
        internal RevitAPIEventArgs(object proxy) { m_proxy = proxy; }
        internal object getProxy() => m_proxy;

        public bool Cancellable { get; internal set; }
        public bool IsCancelled() => m_cancelled;
        internal bool m_cancelled;
    }

    public class RevitAPIPreEventArgs : RevitAPIEventArgs
    {
        public RevitAPIPreEventArgs() { Cancellable = true; }
        internal RevitAPIPreEventArgs(object proxy) : base(proxy) { Cancellable = (proxy as Autodesk.Revit.Proxy.IEventArgsProxy)?.Cancellable ?? false; }
        public void Cancel() { if (!Cancellable) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The event cannot be cancelled."); m_cancelled = true; }
    }

    public class RevitAPIPostEventArgs : RevitAPIEventArgs
    {
        public RevitAPIPostEventArgs() { }
        internal RevitAPIPostEventArgs(object proxy) : base(proxy) { }
        public RevitAPIEventStatus Status { get; internal set; }
    }

    public class RevitAPIPreDocEventArgs : RevitAPIPreEventArgs
    {
        internal RevitAPIPreDocEventArgs(Document document) { Document = document; }
        internal RevitAPIPreDocEventArgs(object proxy) : base(proxy) { Document = (proxy as Autodesk.Revit.Proxy.IEventArgsProxy)?.Document; }
        public Document Document { get; }
    }

    public class RevitAPIPostDocEventArgs : RevitAPIPostEventArgs
    {
        internal RevitAPIPostDocEventArgs(Document document, RevitAPIEventStatus status) { Document = document; Status = status; }
        internal RevitAPIPostDocEventArgs(object proxy) : base(proxy) { Document = (proxy as Autodesk.Revit.Proxy.IEventArgsProxy)?.Document; }
        public Document Document { get; }
    }

    public class DocumentClosingEventArgs : RevitAPIPreDocEventArgs
    {
        internal DocumentClosingEventArgs(Document document) : base(document) { }
        public int DocumentId => Document?.GetHashCode() ?? 0;
    }

    public class DocumentSavingEventArgs : RevitAPIPreDocEventArgs
    {
        internal DocumentSavingEventArgs(Document document) : base(document) { }
    }

    public class DocumentSavingAsEventArgs : RevitAPIPreDocEventArgs
    {
        internal DocumentSavingAsEventArgs(Document document, string pathName) : base(document) { PathName = pathName; }
        public string PathName { get; }
        /// <summary>
        /// This is always false in this stub; Revit reports whether the save-as creates a central
        /// model.
        /// </summary>
        public bool IsSavingAsCentralFile => false;
    }

    public class DocumentSavedAsEventArgs : RevitAPIPostDocEventArgs
    {
        internal DocumentSavedAsEventArgs(Document document, string originalPath, RevitAPIEventStatus status) : base(document, status) { OriginalPath = originalPath; }
        public string OriginalPath { get; }
    }

    public class DocumentClosedEventArgs : RevitAPIPostEventArgs
    {
        internal DocumentClosedEventArgs(int documentId, RevitAPIEventStatus status) { DocumentId = documentId; Status = status; }
        public int DocumentId { get; }
    }
}
