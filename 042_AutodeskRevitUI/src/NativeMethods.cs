using System;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// The native functions the UI classes call: argument checks, the preview dialog view and its
    /// window, and the ribbon's tooltip hook.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        internal static void checkNotNull(object value, string parameterName)
        {
            if (value == null)
            {
                throw new Autodesk.Revit.Exceptions.ArgumentNullException(parameterName);
            }
        }

        /// <summary>
        /// A ribbon control's own tooltip is not shown for API items; their tooltip data is shown instead.
        /// </summary>
        internal static void disableControlToolTip(object sender, EventArgs e)
        {
            Module1.disableControlToolTip(sender);
        }

        internal static MFCDlgView* getPreviewDlgView() => Module1.getPreviewDlgView();

        internal static bool isPreviewDlgViewCreated(MFCDlgView* view) => view->Created != 0;

        internal static void onDestroyPreview(MFCDlgView* view) => Module1.onDestroyPreview(view);

        internal static void destroyPreviewDlgView(MFCDlgView* view) => view->Created = 0;

        internal static void delete(void* pointer, ulong size) => Module1.delete(pointer, size);

        internal static bool hasDesktopMFCViewPreviewControlInModalAncestor() => Module1.hasDesktopMFCViewPreviewControlInModalAncestor();

        internal static void DestroyWindow(long hwnd) => Module1.DestroyWindow(hwnd);
    }
}
