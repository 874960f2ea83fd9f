using System;
using Autodesk.UI.Windows.WebOnDesktop.Controls;
using UserInterfaceUtility.Framework.Processes;

namespace ModelBrowser
{
  class WebView2Browser
  {
    private const string BrowseringProfileName = "RevitHome";

    public static string GetUserAgent()
    {
      var versionNumber = UIFrameworkServices.AutoNameService.getProductReleaseNumber();
      return $"Mozilla/5.0 AppleWebKit/537.36 Safari/537.36 Autodesk.Revit/{versionNumber}";
    }

    public static WebBrowserControl CreateBrowser()
    {
      WebBrowserControl webBrowserControl = new WebBrowserControl
      {
        ProfileName = BrowseringProfileName,
        UserAgent = GetUserAgent()
      };

      webBrowserControl.NavigationStarting += (s, e) =>
      {
        // new Uri throws on a relative or malformed address, so the handler relies on the engine
        // passing absolute URIs.
        var targetUri = new Uri(e.Uri);
        // Local files and any address starting with the base URL, compared case-insensitively,
        // stay in the embedded browser.
        if (targetUri.IsFile || e.Uri.StartsWith(AddressHelper.GetBaseUrl(), StringComparison.OrdinalIgnoreCase))
        {
          //No navigation, allow this through
          return;
        }

        //If the navigation target is NOT to the base Uri, we open the new http/https Uri in an external browser window
        //This includes any phishing or otherwise non-controlled content!
        e.Cancel = true;
        try
        {
          // Failures to launch the external browser are swallowed, so the navigation is simply
          // dropped.
          if (targetUri.Scheme == Uri.UriSchemeHttp || targetUri.Scheme == Uri.UriSchemeHttps)
            ProcessUtils.ProcessStart(e.Uri, null, true, true);
        }
        catch (Exception)
        {
        }
      };

      webBrowserControl.NewWindowRequested += (s, e) =>
      {
        var targetUri = new Uri(e.Uri);
        //If this is a file, use our internal service to handle it
        if (targetUri.IsFile)
        {
          // New-window requests never open a window; file links are handed to the host's
          // open-files service and everything else is discarded.
          UIFrameworkServices.DragDropService.openFiles([targetUri.LocalPath]);
        }
        e.Handled = true;
      };

      var hostApp = new HostApp(webBrowserControl);
      // Registering with the dispatcher lets host events reach the page through this HostApp
      // instance.
      EventDispatcher.Instance.AddObserver(hostApp);

      webBrowserControl.RegisterHostObjects += (s, e) =>
      {
        e.RegisterHostObject("HostApp", hostApp);
      };

      // The address is set last, after all handlers are attached, so the first navigation is
      // already filtered.
      webBrowserControl.Address = AddressHelper.GetHomePageUrl();
      return webBrowserControl;
    }
  }
}
