using System.Collections.Generic;

namespace ModelBrowser;

/// <summary>Something that passes host events on to a page.</summary>
internal interface IEventObserver
{
  void OnEvent(string eventName, params object[] args);
}

/// <summary>
/// Hands the host's events (a model opened, the recent files changed...) to every page that
/// registered for them.
/// </summary>
internal class EventDispatcher
{
  public static EventDispatcher Instance { get; } = new EventDispatcher();

  private readonly List<IEventObserver> m_observers = new List<IEventObserver>();

  public void AddObserver(IEventObserver observer)
  {
    if (!m_observers.Contains(observer))
      m_observers.Add(observer);
  }

  public void RemoveObserver(IEventObserver observer) => m_observers.Remove(observer);

  public void Dispatch(string eventName, params object[] args)
  {
    foreach (IEventObserver observer in m_observers.ToArray())
      observer.OnEvent(eventName, args);
  }
}
