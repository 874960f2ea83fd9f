using System;
using System.Collections.Generic;
using Autodesk.Revit.Attributes;
using Jalranix.ZALRERIO;

namespace MivoVel.ADP
{
    //This event store is a singleton
    public sealed class ADPEventStore
    {
        //this  is a singleton with lazy loading
        private static readonly Lazy<ADPEventStore> lazy =
            new Lazy<ADPEventStore>(() => new ADPEventStore());
        //get instance
        public static ADPEventStore Instance
        {
            // Lazy<T> in its default mode is thread-safe, so only one store exists per process.
            get
            {
                return lazy.Value;
            }
        }
        //list of adp events in the store 
        private List<ADPEvent> events = new List<ADPEvent>();
        //private constructor
        private ADPEventStore()
        {
        }
        //add event to the store.. this happens during running the command
        internal void AddEventToStore(ADPEvent adpEvent)
        {
            //return if event is null
            if (adpEvent.isNull())
            {
                return;
            }
            //should never be the case that events is null, but just in case
            if (this.events.isNull())
            {
                this.events = new List<ADPEvent>();
            }
            //add the event to the store
            this.events.Add(adpEvent);
        }

        //clear store
        internal void Clear()
        {
            // The list is set to null rather than emptied. AddEventToStore creates a new list, and
            // SendADPData treats null as nothing to send.
            this.events = null;

        }

        //currentStoreList of events
        internal List<ADPEvent> ADPEvents
        {
            get
            {
                // This returns the stored list itself and may be null after Clear.
                return this.events;
            }
        }
    }

    internal class ADPEvent
    {
        public Dictionary<ADPAtributeKeys, string> Attributes { get; internal set; } = new Dictionary<ADPAtributeKeys, string>();
    }
}
