using System.Windows.Controls;
using System.Windows.Threading;
using ModelBrowser.CefHandlers;

namespace ModelBrowser;

/// <summary>
/// The home page in the default browser engine: the engine's control, with the keyboard handler
/// (F5 reloads, Ctrl+D opens the model browser), at the home page address.
/// </summary>
public class WebViewer : UserControl
{
  internal readonly HwndHost.ChromiumWebBrowser browser;

  public WebViewer()
  {
    browser = new HwndHost.ChromiumWebBrowser
    {
      KeyboardHandler = new KeyboardHandler(Dispatcher.CurrentDispatcher),
      Address = AddressHelper.GetHomePageUrl()
    };
    Content = browser;
  }
}
