/*
 * Wraps a WebView2-based browser control so callers can get or set its address and send messages
 * to the page. Messages are posted to the page rather than invoked as callbacks.
 */
using System;
using ModelBrowser.WebView2;
using Newtonsoft.Json;
using System.Windows.Threading;

namespace ModelBrowser.Adapters;

internal class Webview2BrowserControlAdapter : IBrowserControlAdapter
{
  private readonly Autodesk.UI.Windows.WebOnDesktop.Controls.WebBrowserControl webview2Browser;
  internal Webview2BrowserControlAdapter(Autodesk.UI.Windows.WebOnDesktop.Controls.WebBrowserControl webBrowserControl)
  {
    webview2Browser = webBrowserControl ?? throw new ArgumentNullException();
  }

  #region IBrowserControlAdapter interface
  public void HandleEvent(object eventStub, params object[] args)
  {
    // The event stub is ignored; only the arguments reach the page, as one JSON array, so ("open",
    // 3) is posted as ["open",3].
    var argsSerialized = JsonConvert.SerializeObject(args);
    // Dispatcher.Invoke runs the post on the control's UI thread and blocks the caller until it
    // finishes.
    webview2Browser.Dispatcher.Invoke(() => { webview2Browser.PostWebMessage(argsSerialized); }, DispatcherPriority.Normal);
  }

  public string Address
  {
    get => webview2Browser.Address;
    set => webview2Browser.Address = value;
  }
  #endregion
}
