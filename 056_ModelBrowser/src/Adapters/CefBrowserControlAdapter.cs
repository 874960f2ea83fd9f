/*
 * Wraps a WebViewer so callers can get or set its inner browser's address and fire CefSharp
 * JavaScript callbacks through the shared browser adapter interface.
 */
using System;
using CefSharp;

namespace ModelBrowser.Adapters;

internal class CefBrowserControlAdapter : IBrowserControlAdapter
{
  private readonly WebViewer cefBrowser;

  internal CefBrowserControlAdapter(WebViewer webViewer)
  {
    cefBrowser = webViewer ?? throw new ArgumentNullException();
  }

  #region IBrowserControlAdapter interface
  public string Address
  {
    get => cefBrowser.browser.Address;
    set => cefBrowser.browser.Address = value;
  }

  public void HandleEvent(object eventStub, params object[] args)
  {
    // Stubs that are not CefSharp callbacks, or that can no longer execute, are ignored; the call
    // is not awaited.
    if (eventStub is IJavascriptCallback callback && callback.CanExecute)
    {
      callback.ExecuteAsync(args);
    }
  }
  #endregion
}
