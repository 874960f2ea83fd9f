using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ModelBrowser.Adapters;
using ModelBrowser.Journal;

namespace ModelBrowser;

/// <summary>
/// The object the home page calls into ("HostApp"): the page subscribes to host events with a
/// callback, and asks the host to open a model. Host events reach the subscribed callbacks through
/// the browser's adapter.
/// </summary>
public class HostApp : IEventObserver
{
  private readonly ContentControl m_browser;
  private readonly Dictionary<string, object> m_subscriptions = new Dictionary<string, object>();

  public HostApp(ContentControl browser)
  {
    m_browser = browser;
  }

  /// <summary>The page's callback for a host event.</summary>
  public void Subscribe(string eventName, object callback)
  {
    m_subscriptions[eventName] = callback;
  }

  /// <summary>Opens a model the page describes (JSON of RevitFileInfoExtension); the action is
  /// recorded in the journal by the browser that holds this page.</summary>
  public void OpenModel(string action, string item)
  {
    RoutedEvent journalEvent = AddInJournalEnabledBrowser<RevitHomeBrowserType>.BrowserJournalEvent;
    m_browser.RaiseEvent(new BrowserOpenModelRoutedEventArgs(journalEvent, action, item));
    OpenModelWorker.OpenModel(m_browser, action, item);
  }

  void IEventObserver.OnEvent(string eventName, params object[] args)
  {
    if (!m_subscriptions.TryGetValue(eventName, out object callback))
      return;
    IBrowserControlAdapter adapter = BrowserControlHelper.CreateControlAdapter(m_browser);
    adapter?.HandleEvent(callback, args);
  }
}
