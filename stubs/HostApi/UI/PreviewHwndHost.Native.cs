// Stand-in for the host's preview window host (PreviewHwndHost), the half that the parts 042 and
// 017 lack: the view of the document that it previews, and the child window it builds. The
// stand-in has no native windows, so the preview window it builds is empty.
using System;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    internal partial class PreviewHwndHost
    {
        internal unsafe PreviewHwndHost(Document document, ElementId viewId)
        {
            m_pADocument = Module1.desktopGetADocument();
            m_viewId = viewId;
            Document = document;
        }

        internal Document Document { get; }

        internal ElementId ViewId => m_viewId;

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            m_hwndHost = IntPtr.Zero;
            return new HandleRef(this, m_hwndHost);
        }
    }
}
