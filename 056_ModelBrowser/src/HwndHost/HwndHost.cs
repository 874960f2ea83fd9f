using System;
using CefSharp.Wpf.HwndHost;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using Point = System.Windows.Point;

namespace ModelBrowser.HwndHost
{
#region For HwndHost resize bug
  #region 3 Constants because they are not local for PresentationCore

  [StructLayout(LayoutKind.Sequential)]
  public struct RECT
  {
    public int left;

    public int top;

    public int right;

    public int bottom;
  }

  #endregion

  public class ChromiumWebBrowser : CefSharp.Wpf.HwndHost.ChromiumWebBrowser
  {
    //Constants for creating static background window
    const int WS_CHILD = 0x40000000;
    const int WS_VISIBLE = 0x10000000;
    const int WS_CLIPCHILDREN = 0x02000000;
    const int HOST_ID = 0x00000002;
    const int WM_ERASEBKGND = 0x0014;

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr CreateWindowEx(
        int dwExStyle,
        string lpszClassName,
        string lpszWindowName,
        int style,
        int x, int y,
        int width, int height,
        IntPtr hwndParent,
        IntPtr hMenu,
        IntPtr hInst,
        [MarshalAs(UnmanagedType.AsAny)] object pvParam);

    [DllImport("user32.dll")]
    public static extern bool GetWindowRect(IntPtr hwnd, out RECT lpRect);

    protected override HandleRef BuildWindowCore(HandleRef hwndParent)
    {

      // The base class keeps its host window handle in a private field, so reflection is the only
      // way to read or seed it.
      var fieldinfo = typeof(ChromiumWebBrowser).BaseType.GetField("hwndHost", BindingFlags.Instance | BindingFlags.NonPublic);
      IntPtr hwndHost = (IntPtr)fieldinfo.GetValue(this);

      //Create a background window if hwndHost is Zero, otherwise, base.BuildWindowCore will overwrite this value and cause crush                                                           
      if (hwndHost == IntPtr.Zero)
      {
        // The window is sized to 7680 by 4320 up front, which covers resizing up to 8K without
        // recreating it.
        var hwnd = CreateWindowEx(
                   0,
                   "static",
                   "",
                   WS_CHILD | WS_VISIBLE | WS_CLIPCHILDREN,
                   0, 0,
                   7680, 4320,       //Maximum Value of Width and Height are 7680*4320 (8K)
                   hwndParent.Handle,
                   (IntPtr)HOST_ID, //We treat the WPF as parent, so need hMenu as child id
                   IntPtr.Zero,
                   0);
        // Calling this again finds the field non-zero and reuses the window already stored.
        fieldinfo.SetValue(this, hwnd);
      }

      return base.BuildWindowCore(hwndParent);
    }

    protected override IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      // Painting the background ourselves and marking the message handled stops the default erase,
      // which would flash during creation and resizing.
      if (msg == WM_ERASEBKGND)
      {
        using (Graphics g = Graphics.FromHdc(wParam))
        {
          RECT rcClient = new RECT();
          GetWindowRect(hwnd, out rcClient);
          //This color show at the beginning or at resizing
          g.FillRectangle(BackGroundBrush, new RectangleF(0, 0, rcClient.right - rcClient.left, rcClient.bottom - rcClient.top));
        }
        handled = true;
        return IntPtr.Zero;
      }
      return base.WndProc(hwnd, msg, wParam, lParam, ref handled);
    }
    #endregion
    //disable "Paint Flashing" for cefsharp, and set back color to be gray
    public SolidBrush BackGroundBrush { get; } = new SolidBrush(Color.FromArgb(255, 204, 204, 204));

  }
}
