using ModelBrowser.Adapters;
using System.Windows.Controls;

namespace ModelBrowser;

internal static class BrowserControlHelper
{
    /// <summary>
    /// Picks the adapter by the concrete control type; any other control yields null, so callers
    /// must check the result before use.
    /// </summary>
    public static IBrowserControlAdapter CreateControlAdapter(ContentControl browserCtrl)
    {
        return browserCtrl switch
        {
            WebViewer cefWebViewer => new CefBrowserControlAdapter(cefWebViewer),
            Autodesk.UI.Windows.WebOnDesktop.Controls.WebBrowserControl webBrowserControl => new Webview2BrowserControlAdapter(webBrowserControl),
            _ => null
        };
    }

    static IJavaScriptCallbackAdpater CreateJavaScriptCallbackAdapter(object callback)
    {
        // A CefSharp callback gets the CEF adapter; any other non-null object is treated as a COM
        // callback, and only a null callback reaches the null arm.
        return callback switch
        {
            CefSharp.IJavascriptCallback cefJavaScriptCallback => new CefJavaScriptCallbackAdapter(cefJavaScriptCallback),
            object obj => new Webview2JavaScriptCallbackAdapter(callback),
            _ => null
        };
    }

    /// <summary>
    /// This function manually find the callback function on the internal browser's JavaScript context and invoke it
    /// This is because Revit Interop will begin to use a WebView2 as internal browser, then we can no longer register
    /// the interface IHostAppInterop 
    /// </summary>
    public static void InvokeJavaScriptCallback(object callback, params object[] args)
    {
        var javaScriptCallback = CreateJavaScriptCallbackAdapter(callback);
        // An invalid or disposed callback is skipped silently rather than raising; the call is
        // fire-and-forget and its result is not awaited.
        if (javaScriptCallback?.CanExecute == true)
        {
            javaScriptCallback.ExecuteAsync(args);
        }
    }

    /// <summary>
    /// This function creates a WebBowser base on debugMode, CEF for default, and Webview2 if debugMode is on
    /// </summary>
    public static UserControl CreateBrowser()
    {
        // CEF is the default engine; WebView2 is used only when this debug-mode flag is on.
        if (UIFrameworkServices.DebugModeService.isDebugModeEnabled("SwitchRevitHomeToWebview2"))
        {
            return WebView2Browser.CreateBrowser();
        }

        return new WebViewer();
    }
}
