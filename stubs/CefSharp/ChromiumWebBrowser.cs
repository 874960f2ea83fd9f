// Stand-in for the embedded browser engine's WPF control hosted in a native window
// (CefSharp.Wpf.HwndHost.ChromiumWebBrowser). No page is rendered: the control keeps its address
// and keyboard handler, and hosts the window kept in its private field hwndHost.
using System;
using System.Runtime.InteropServices;

namespace CefSharp.Wpf.HwndHost
{
    public class ChromiumWebBrowser : System.Windows.Interop.HwndHost, IWebBrowser
    {
        private IntPtr hwndHost;

        public string Address { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent) => new HandleRef(this, hwndHost);

        protected override void DestroyWindowCore(HandleRef hwnd) => hwndHost = IntPtr.Zero;
    }
}
