/*
 * Wraps a CefSharp JavaScript callback so it can be checked and invoked through the shared
 * callback adapter interface.
 */
#nullable enable
using CefSharp;
using System;

namespace ModelBrowser.Adapters;

internal class CefJavaScriptCallbackAdapter : IJavaScriptCallbackAdpater
{
  private readonly IJavascriptCallback callback;

  internal CefJavaScriptCallbackAdapter(IJavascriptCallback callback)
  {
    this.callback = callback ?? throw new ArgumentNullException();
  }

  #region IJavaScriptCallbackAdpater interface

  public bool CanExecute => callback.CanExecute;

  /// <summary>
  /// Being async void, callers cannot await completion, and the response is discarded.
  /// </summary>
  public async void ExecuteAsync(params object[] args)
  {
    JavascriptResponse resp = await this.callback.ExecuteAsync(args);
  }

  #endregion
}
