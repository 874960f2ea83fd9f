// Stand-in for the native functions of the host's UI API module (042, 017): the UI document of a
// document (the active one, or the one of an MFC document), argument checks, the ribbon tooltip
// hook and the preview dialog view. The stand-in has no native windows, so there is no preview
// view and no modal preview ancestor.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.Proxy.UI;

internal unsafe partial class Module1
{
    internal static UIDocumentProxy createUIDocumentProxy(Document document)
    {
        if (document == null)
            throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
        return new UIDocumentProxy(document, new Autodesk.Revit.UI.UIApplication(document.Application));
    }

    /// <summary>The UI document of the active document (the one opened last in the session).</summary>
    internal static UIDocumentProxy createUIDocumentProxy()
    {
        Document active = Autodesk.Revit.ApplicationServices.Application.Current?.Documents.LastOrDefault();
        return active == null ? null : createUIDocumentProxy(active);
    }

    internal static UIDocumentProxy createUIDocumentProxy(MFCDoc* mfcDoc) =>
        mfcDoc == null || mfcDoc->Document == IntPtr.Zero ? null : createUIDocumentProxy((Document)GCHandle.FromIntPtr(mfcDoc->Document).Target);

    internal static void checkArgument(string value, string parameterName)
    {
        if (value == null)
            throw new Autodesk.Revit.Exceptions.ArgumentNullException(parameterName);
        if (value.Length == 0)
            throw new Autodesk.Revit.Exceptions.ArgumentException(parameterName + " cannot be an empty string.", parameterName);
    }

    internal static void disableControlToolTip(object sender) { }

    internal static MFCDlgView* getPreviewDlgView() => null;

    internal static void onDestroyPreview(MFCDlgView* view) { }

    internal static bool hasDesktopMFCViewPreviewControlInModalAncestor() => false;

    internal static void DestroyWindow(long hwnd) { }

    /// <summary>Releases a weak link (017's NativeLinkHandle/NativeLinkRef): it no longer points at its object.</summary>
    internal static void noa(ProxyLink* link) => Native.NativeHeap.Link(link, null);
}
