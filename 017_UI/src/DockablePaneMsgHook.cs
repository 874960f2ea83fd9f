using System;
using System.Windows;
using System.Windows.Interop;

using Autodesk.Revit.UI;


internal class DockablePaneMsgHook
{
  private HwndSource m_source = null;
  private HwndSourceHook m_hook = null;

  // Construct with the HwndSource window with which to hook
  // this class will install a windows message hook
  public DockablePaneMsgHook(HwndSource source)
  {
    m_source = source;
    m_hook = new HwndSourceHook(HookProc);
    // The hook stays active until detach is called.
    m_source.AddHook(m_hook);
  }

  // Detach the message hook
  public void detach()
  {
    // The same delegate instance that was added must be removed, because a new delegate would not
    // match it.
    m_source.RemoveHook(m_hook);
    m_hook = null;
    m_source = null;
  }

  // Handle the messages for the window and return the ones we need to pass to
  // the underlying windowing system (as we are replacing a part of the underlying
  // windowing system). Return ones we handled explicitly that we don't want passed
  // further in handled = true.
  public IntPtr HookProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
  {
    // msg
    if (msg == 0x0087) // WM_GETDLGCODE
    {
      handled = true;    // indicate that the message has been processed
      // Claiming all keys keeps keyboard input, including Tab and arrow keys, in the hosted pane
      // instead of dialog navigation.
      return new IntPtr(0x0004); // DLGC_WANTALLKEYS
    }
    // msg
    // WM_SIZE - window size changed
    else if (msg == 5)
    {
      // Get the cx and cy out of the LPARAM and convert them before applying.
      // See definitions at: http://msdn.microsoft.com/en-us/library/windows/desktop/ms632646(v=vs.85).aspx 
      int iLparamLow = (int)lParam;
      // Width is the low 16 bits and height the high 16 bits. For example, lParam 0x012C0190 gives
      // width 400 and height 300.
      int iLparamHigh = (int)lParam >> 16;

      ushort width = BitConverter.ToUInt16(BitConverter.GetBytes(iLparamLow), 0);
      ushort height = BitConverter.ToUInt16(BitConverter.GetBytes(iLparamHigh), 0);

      // Get the RootVisual - this is the hosted WPF's visual ontop of the HostHwnd 
      FrameworkElement fe = m_source.RootVisual as FrameworkElement;
      // The pane is resized only when the root visual is a FrameworkElement.
      if (fe != null)
      {
        fe.Width = HwndHelper.toDeviceIndependentUnits(width);
        fe.Height = HwndHelper.toDeviceIndependentUnits(height);
      }
    }

    // WM_SIZE is not marked handled, so default processing still runs after the resize.
    return IntPtr.Zero;
  }
}
