// Stand-in for the host's UI proxy layer (Autodesk.Revit.Proxy.UI): the proxies over the native
// UI objects that the API's UI classes wrap: the UI document (its document and application), the
// UI application (the native application of the session), commands, the context menu manager,
// dockable pane ids, and the selection of a document (Selection namespace).
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.Proxy.UI
{
    internal class UIDocumentProxy : IDisposable
    {
        internal UIDocumentProxy(Document document, UIApplication application) { Document = document; UIApplication = application; }
        internal Document Document { get; private set; }
        internal UIApplication UIApplication { get; }
        public bool IsValidObject => Document != null && Document.IsValidObject;
        public void Dispose() => Document = null;
    }

    internal unsafe class UIApplicationProxy
    {
        private readonly global::Native.UIApplication* m_native;

        internal UIApplicationProxy(Autodesk.Revit.UI.UIApplication application)
        {
            m_native = (global::Native.UIApplication*)global::Native.NativeHeap.Allocate((ulong)sizeof(global::Native.UIApplication));
            m_native->Application = GCHandle.ToIntPtr(GCHandle.Alloc(application.Application));
        }

        internal UIApplicationProxy(global::Native.UIApplication* native) { m_native = native; }

        internal global::Native.UIApplication* getNativeObjectAsUIApplication() => m_native;

        internal Autodesk.Revit.ApplicationServices.Application Application =>
            m_native == null || m_native->Application == IntPtr.Zero ? null : (Autodesk.Revit.ApplicationServices.Application)GCHandle.FromIntPtr(m_native->Application).Target;
    }

    internal class RevitCommandIdProxy : IDisposable
    {
        private RevitCommandIdProxy(string name, uint id) { Name = name; Id = id; }
        internal static RevitCommandIdProxy Create(string name, uint id) => new RevitCommandIdProxy(name, id);
        internal string Name { get; }
        internal uint Id { get; }
        public bool IsValidObject { get; private set; } = true;
        public void Dispose() => IsValidObject = false;
    }

    internal class ContextMenuManagerProxy : IDisposable
    {
        internal static ContextMenuManagerProxy Create() => new ContextMenuManagerProxy();
        public bool IsValidObject { get; private set; } = true;
        public void Dispose() => IsValidObject = false;
    }

    internal class DockablePaneIdProxy : Autodesk.Revit.Proxy.IGuidEnumProxy
    {
        internal DockablePaneIdProxy(Guid guid) { Guid = guid; }
        internal DockablePaneIdProxy(string guidString) : this(new Guid(guidString)) { }
        public Guid Guid { get; }
    }
}

namespace Autodesk.Revit.Proxy.UI.Selection
{
    internal unsafe class SelectionProxy : IDisposable
    {
        private ModScope* m_scope;

        internal SelectionProxy(Document document)
        {
            Document = document;
            m_scope = (ModScope*)global::Native.NativeHeap.Allocate((ulong)sizeof(ModScope));
        }

        internal Document Document { get; }

        internal ModScope* getNativeObjectAsModScope() => m_scope;

        public bool IsValidObject => m_scope != null && Document.IsValidObject;

        public void Dispose()
        {
            if (m_scope != null)
                global::Native.NativeHeap.Free(m_scope);
            m_scope = null;
        }
    }
}
