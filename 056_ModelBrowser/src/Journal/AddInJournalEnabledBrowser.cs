using System.Windows;
using System.Windows.Controls;
using AddInJournalClient;

namespace ModelBrowser.Journal;

/// <summary>
/// A home browser whose actions go to the add-in journal: it holds the browser of the engine in
/// use and raises BrowserJournalEvent for each action the page takes. The journal wrappers marked
/// [JournalControl] for a browser of this kind are registered with the journal the first time the
/// kind is used.
/// </summary>
public class AddInJournalEnabledBrowser<T> : UserControl
{
  public static readonly RoutedEvent BrowserJournalEvent = EventManager.RegisterRoutedEvent(
    "BrowserJournal", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AddInJournalEnabledBrowser<T>));

  static AddInJournalEnabledBrowser()
  {
    JournalControlAttribute.RegisterAll(typeof(AddInJournalEnabledBrowser<T>).Assembly, typeof(AddInJournalEnabledBrowser<T>));
  }

  public AddInJournalEnabledBrowser()
  {
    Content = BrowserControlHelper.CreateBrowser();
  }
}
