// Stand-in for the embedded browser engine's keyboard hook (CefSharp.IKeyboardHandler with its
// IWebBrowser, IBrowser, KeyType and CefEventFlags): the engine asks the handler about each key
// before and after the page sees it.
using System;

namespace CefSharp
{
    public enum KeyType { RawKeyDown, KeyDown, KeyUp, Char }

    [Flags]
    public enum CefEventFlags
    {
        None = 0,
        CapsLockOn = 1 << 0,
        ShiftDown = 1 << 1,
        ControlDown = 1 << 2,
        AltDown = 1 << 3,
    }

    public interface IWebBrowser
    {
        string Address { get; set; }
    }

    public interface IBrowser
    {
        void Reload(bool ignoreCache);
    }

    public interface IKeyboardHandler
    {
        bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey);
        bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
    }
}
