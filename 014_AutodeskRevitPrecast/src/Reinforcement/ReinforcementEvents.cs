/*
 * Republishes the internal reinforcement events as public static events with public argument
 * types. The static constructor subscribes one forwarder to each of the four internal events. Each
 * forwarder wraps the internal arguments in a new public argument object and passes it to
 * EventHelper.Invoke. Invoke also gets the document, the public delegate, a callback that
 * unsubscribes a given handler, the sender, and the matching post-condition from
 * ReinforcementIntEvents. The argument classes share a base that turns the internal options into
 * public options. The "creating" kinds expose a Cancel flag backed by the inherited
 * InternalCancel.
 */
using System;
using Jalranix.ZALRERIO.Reinforcement.Events;
using Autodesk.RevitPrecast.Implementations;

namespace Autodesk.RevitPrecast.Reinforcement
{
    public abstract class ReinforcementEventArgs : PrecastEventArgs
    {
        internal ReinforcementEventArgs(IReinforcementIntEventArgs internalEventArgs)
            : base(internalEventArgs)
        {
            // If the internal options equal either the slab or the wall Empty instance, the shared
            // public Empty container is used. A real container is built from the document only for
            // options that are not empty.
            if (internalEventArgs.Options == Jalranix.ZALRERIO.Reinforcement.SlabReinforcementOptions.Empty
                || internalEventArgs.Options == Jalranix.ZALRERIO.Reinforcement.WallReinforcementOptions.Empty)
            {
                Options = ReinforcementOptionsContainer.Empty;
            }
            else
            {
                Options = ReinforcementOptionsContainer.Create(internalEventArgs.Document, internalEventArgs.Options);
            }
        }

        public IReinforcementOptions Options { get; }
    }

    public class CreatingReinforcementEventArgs : ReinforcementEventArgs
    {
        internal CreatingReinforcementEventArgs(CreatingReinforcementIntEventArgs internalEventArgs)
            : base(internalEventArgs)
        {
            // The List constructor copies the IDs, so later changes to the internal collection do
            // not show in AssemblyInstanceIds.
            AssemblyInstanceIds = new System.Collections.Generic.List<Autodesk.Revit.DB.ElementId>(internalEventArgs.AssemblyInstanceIds);
            // Setting Cancel writes InternalCancel, so each event starts out not cancelled
            // whatever value the base set. A handler sets it to true to request cancellation.
            Cancel = false;
        }

        public System.Collections.Generic.IEnumerable<Autodesk.Revit.DB.ElementId> AssemblyInstanceIds { get; }
        /// <summary>
        /// Cancel has no storage of its own, so reading it after handlers run gives whatever the
        /// last handler wrote to InternalCancel.
        /// </summary>
        public bool Cancel
        {
            get => InternalCancel;
            set => InternalCancel = value;
        }
    }

    public class CreatedReinforcementEventArgs : ReinforcementEventArgs
    {
        /// <summary>
        /// The created event is built from the same internal argument type as the creating event,
        /// so both carry the same assembly IDs and options.
        /// </summary>
        internal CreatedReinforcementEventArgs(CreatingReinforcementIntEventArgs internalEventArgs) : base(internalEventArgs)
        {
            AssemblyInstanceIds = new System.Collections.Generic.List<Autodesk.Revit.DB.ElementId>(internalEventArgs.AssemblyInstanceIds);
        }

        public System.Collections.Generic.IEnumerable<Autodesk.Revit.DB.ElementId> AssemblyInstanceIds { get; }
    }

    public class CreatingReinforcementForAssemblyEventArgs : ReinforcementEventArgs
    {
        internal CreatingReinforcementForAssemblyEventArgs(CreatingReinforcementForAssemblyIntEventArgs internalEventArgs)
            : base(internalEventArgs)
        {
            // Single-assembly events carry one assembly ID instead of a list. The creating variant
            // resets Cancel to false in the same way.
            AssemblyInstanceId = internalEventArgs.AssemblyInstanceId;
            Cancel = false;
        }

        public Autodesk.Revit.DB.ElementId AssemblyInstanceId { get; }

        public bool Cancel
        {
            get => InternalCancel;
            set => InternalCancel = value;
        }
    }

    public class CreatedReinforcementForAssemblyEventArgs : ReinforcementEventArgs
    {
        internal CreatedReinforcementForAssemblyEventArgs(CreatingReinforcementForAssemblyIntEventArgs internalEventArgs)
            : base(internalEventArgs)
        {
            AssemblyInstanceId = internalEventArgs.AssemblyInstanceId;
            // The IDs of the elements created for this one assembly are copied into a new list, so
            // later changes to the internal collection do not reach handlers.
            CreatedElementIds = new System.Collections.Generic.List<Autodesk.Revit.DB.ElementId>(internalEventArgs.CreatedElements);
        }

        public Autodesk.Revit.DB.ElementId AssemblyInstanceId { get; }

        public System.Collections.Generic.IEnumerable<Autodesk.Revit.DB.ElementId> CreatedElementIds { get; }
    }

    public static class ReinforcementEvents
    {
        /// <summary>
        /// The type initializer runs when the class is first used, for example when the first
        /// handler subscribes to any public event. Only then are the forwarders attached to the
        /// internal events.
        /// </summary>
        static ReinforcementEvents()
        {
            ReinforcementIntEvents.CreatingReinforcement += OnCreatingReinforcement;
            ReinforcementIntEvents.CreatedReinforcement += OnCreatedReinforcement;
            ReinforcementIntEvents.CreatingReinforcementForAssembly += OnCreatingReinforcementForAssembly;
            ReinforcementIntEvents.CreatedReinforcementForAssembly += OnCreatedReinforcementForAssembly;
        }

        public static event EventHandler<CreatingReinforcementEventArgs> CreatingReinforcement;
        public static event EventHandler<CreatedReinforcementEventArgs> CreatedReinforcement;
        public static event EventHandler<CreatingReinforcementForAssemblyEventArgs> CreatingReinforcementForAssembly;
        public static event EventHandler<CreatedReinforcementForAssemblyEventArgs> CreatedReinforcementForAssembly;

        private static void OnCreatingReinforcement(object sender, CreatingReinforcementIntEventArgs internalEventArgs)
        {
            // The callback removes whichever handler it is given from the public event.
            // EventHelper receives it along with the delegate, so the helper can remove handlers
            // from this event.
            Action<EventHandler<CreatingReinforcementEventArgs>> removeAllEventHandlersAfterExecution =
                handler => CreatingReinforcement -= handler;

            var reinforcementEventArgs = new CreatingReinforcementEventArgs(internalEventArgs);

            // The arguments object is built once and handed to every subscribed handler. The
            // post-condition and both names let EventHelper tie the call to this event and this
            // forwarder.
            EventHelper.Invoke(internalEventArgs.Document,
                               CreatingReinforcement,
                               nameof(CreatingReinforcement),
                               removeAllEventHandlersAfterExecution,
                               sender,
                               reinforcementEventArgs,
                               ReinforcementIntEvents.CreatingReinforcementPostCondition,
                               nameof(OnCreatingReinforcement));
        }

        private static void OnCreatedReinforcement(object sender, CreatingReinforcementIntEventArgs internalEventArgs)
        {
            // Same pattern as the creating forwarder, here removing handlers from
            // CreatedReinforcement.
            Action<EventHandler<CreatedReinforcementEventArgs>> removeAllEventHandlersAfterExecution =
                handler => CreatedReinforcement -= handler;

            var reinforcementEventArgs = new CreatedReinforcementEventArgs(internalEventArgs);

            EventHelper.Invoke(internalEventArgs.Document,
                               CreatedReinforcement,
                               nameof(CreatedReinforcement),
                               removeAllEventHandlersAfterExecution,
                               sender,
                               reinforcementEventArgs,
                               ReinforcementIntEvents.CreatedReinforcementPostCondition,
                               nameof(OnCreatedReinforcement));
        }

        private static void OnCreatingReinforcementForAssembly(object sender,
                                                               CreatingReinforcementForAssemblyIntEventArgs internalEventArgs)
        {
            // Same pattern for the per-assembly creating event, with its own removal callback and
            // post-condition.
            Action<EventHandler<CreatingReinforcementForAssemblyEventArgs>> removeAllEventHandlersAfterExecution =
                handler => CreatingReinforcementForAssembly -= handler;

            var reinforcementEventArgs = new CreatingReinforcementForAssemblyEventArgs(internalEventArgs);

            EventHelper.Invoke(internalEventArgs.Document,
                               CreatingReinforcementForAssembly,
                               nameof(CreatingReinforcementForAssembly),
                               removeAllEventHandlersAfterExecution,
                               sender,
                               reinforcementEventArgs,
                               ReinforcementIntEvents.CreatingReinforcementForAssemblyPostCondition,
                               nameof(OnCreatingReinforcementForAssembly));
        }

        private static void OnCreatedReinforcementForAssembly(object sender,
                                                              CreatingReinforcementForAssemblyIntEventArgs internalEventArgs)
        {
            // Same pattern for the per-assembly created event, whose arguments also carry the
            // created element IDs.
            Action<EventHandler<CreatedReinforcementForAssemblyEventArgs>> removeAllEventHandlersAfterExecution =
                handler => CreatedReinforcementForAssembly -= handler;

            var reinforcementEventArgs = new CreatedReinforcementForAssemblyEventArgs(internalEventArgs);

            // Each of the four forwarders passes its own public event, name and post-condition, so
            // a handler on one event is never invoked for another.
            EventHelper.Invoke(internalEventArgs.Document,
                               CreatedReinforcementForAssembly,
                               nameof(CreatedReinforcementForAssembly),
                               removeAllEventHandlersAfterExecution,
                               sender,
                               reinforcementEventArgs,
                               ReinforcementIntEvents.CreatedReinforcementForAssemblyPostCondition,
                               nameof(OnCreatedReinforcementForAssembly));
        }
    }
}
