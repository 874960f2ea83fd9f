/*
 * Wraps a COM object received from WebView2 so it can be checked and invoked through the shared
 * callback adapter interface.
 */
using ModelBrowser.WebView2;
using System;

namespace ModelBrowser.Adapters;

internal class Webview2JavaScriptCallbackAdapter: IJavaScriptCallbackAdpater
{
  private readonly object callback;

  internal Webview2JavaScriptCallbackAdapter(object callback)
  {
    this.callback = callback ?? throw new ArgumentNullException();
  }

  #region IJavaScriptCallbackAdpater interface

  public bool CanExecute => JavaScriptCallbackHelper.ImplementsIDispatch(callback);

  public void ExecuteAsync(params object[] args)
  {
    // Invoke is the JavaScriptCallbackHelper extension, which calls the object's default IDispatch
    // member synchronously.
    callback.Invoke(args);
  }

  #endregion
}
