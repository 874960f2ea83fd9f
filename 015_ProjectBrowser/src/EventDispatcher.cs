/*
 * Process-wide singleton that fans events out to observers identified by their Id.
 */
using System.Collections.Generic;

namespace ProjectBrowser
{
    public sealed class EventDispatcher : IEventDispatcher
    {
        public static EventDispatcher Instance { get; } = new EventDispatcher();
        private readonly List<IEventObserver> eventObservers = new List<IEventObserver>();

        private EventDispatcher() { }

        public void AddObserver(IEventObserver observer)
        {
            // Observers are matched by Id, not by reference, so adding the same Id twice keeps
            // only the first.
            if (!eventObservers.Exists(item => item.Id == observer.Id))
            {
                eventObservers.Add(observer);
            }
        }

        public void RemoveObserver(IEventObserver observer)
        {
            // Removes every observer whose Id matches, so one call clears any duplicates.
            eventObservers.RemoveAll(item => item.Id == observer.Id);
        }

        public void DispatchEvent(params object[] parameters)
        {
            // Each observer receives the same parameter array, in the order the observers were
            // added.
            foreach (IEventObserver observer in eventObservers)
            {
                observer?.HandleEvent(parameters);
            }
        }
    }
}
