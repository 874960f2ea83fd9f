#nullable enable
namespace ModelBrowser.Adapters;

/// <summary>
/// This interface is to provide an unified control interface
/// for both CefSharp.Wpf.ChromiumWebBrowser and Microsoft.Web.Webview2.Wpf.WebView2
/// </summary>
internal interface IBrowserControlAdapter
{
  /// <summary>
  /// Get or Set the url of the browser
  /// </summary>
  string Address { get; set; }

  /// <summary>
  /// This function is to post some message to the browser from WPF host
  /// the message could either be an javascript callback (Cef/Webview2) or Webview2 CoreWebView2.PostWebMessage
  /// </summary>
  /// <param name="eventStub">javascript callback (event stub)</param>
  /// <param name="args">string of arguments</param>
  void HandleEvent(object eventStub, params object[] args);
}
