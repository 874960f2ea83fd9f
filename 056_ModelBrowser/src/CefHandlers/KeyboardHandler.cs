/*
 * Handles CefSharp keyboard events before the page sees them: F5 reloads the page, and Ctrl+D runs
 * a host command on the given dispatcher.
 */
using System.Windows.Threading;
using CefSharp;
using UIFrameworkServices;

namespace ModelBrowser.CefHandlers;

public class KeyboardHandler : IKeyboardHandler
{
  /// <summary>
  /// May be null; Ctrl+D is then still reported as handled, but no command runs.
  /// </summary>
  private readonly Dispatcher Dispatcher;

  public KeyboardHandler(Dispatcher dispatcher)
  {
    Dispatcher = dispatcher;
  }

  public bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
  {
    // Returning false leaves every post-page key event to default handling.
    return false;
  }

  public bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
  {
    const int F5 = 116;
    const int D = 68;

    // Any non-character F5 event reloads without bypassing the cache, and is consumed so the page
    // never receives it.
    if (windowsKeyCode == F5 && type != KeyType.Char)
    {
      browser?.Reload(false);
      return true;
    }

    // Only the raw key-down with Control held matches, so the repeat Char event for D passes
    // through.
    if ((modifiers & CefEventFlags.ControlDown) != 0 && type == KeyType.RawKeyDown && windowsKeyCode == D)
    {
      Dispatcher?.Invoke(() => { CommandHandlerService.invokeCommandHandler("ID_REVIT_MODEL_BROWSER"); });
      return true;
    }

    return false;
  }
}
