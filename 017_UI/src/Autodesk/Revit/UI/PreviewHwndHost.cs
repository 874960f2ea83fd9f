using Autodesk.Revit.DB;
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows;

namespace Autodesk.Revit.UI
{
  internal partial class PreviewHwndHost : HwndHost
  {

    /// <summary>
    /// The windowing system's destroy and the explicit unload share one routine.
    /// </summary>
    unsafe protected override void DestroyWindowCore(HandleRef hwnd)
    {
      destroyHwndWindow();
    }

    // Common destroy code for explicit destroy (from the unload) or
    // windows core destroy from the parent
    unsafe internal void destroyHwndWindow()
    {
      MFCDlgView* MFCView = APIAppInfo.getMFCDlgView();

      // The shared dialog view is freed only when it is the one used for preview, so other uses of
      // it are left alone.
      if (MFCView != null && MFCView->isMFCDlgViewUsedForPreview())
      {
        // Detach and destroy must run before the native memory is freed, because afterwards the
        // pointer is no longer valid.
        MFCView->detach();
        MFCView->onDestroy();
        NativeMemory.Free(MFCView);
      }

      // always destroy the window - this will cause the editor/sprite to be destroyed
      HwndHelper.DestroyWindow(m_hwndHost.ToInt64());
    }

    /// <summary>
    /// Gets m_hwndHost.
    /// </summary>
    internal IntPtr getHwndHost()
    {
      return m_hwndHost;
    }

    internal ScrollbarVisibility ScrollbarVisibility
    {
      get
      {
        return m_scrollbarVisibility;
      }
      set
      {
        m_scrollbarVisibility = value;
      }
    }

    unsafe ADocument* m_pADocument = null;
    ElementId m_viewId;
    IntPtr m_hwndHost = IntPtr.Zero;
    ScrollbarVisibility m_scrollbarVisibility;
  }
}
