/*
 * Republishes the internal split events of SplitIntEvents as public events on SplitEvents. The
 * static constructor attaches one private forwarder per internal event. Each forwarder builds the
 * public EventArgs from the internal arguments and hands the current public delegate, a removal
 * callback, those arguments and an event-specific post-condition from SplitIntEvents to
 * EventHelper.Invoke. Cancel on CreatingConnectionEventArgs and CreatingLifterBracingEventArgs is
 * written onto the internal arguments, so a subscriber's choice is stored where the internal side
 * raised it.
 */
namespace Autodesk.RevitPrecast.Split;

using Jalranix.ZALRERIO.Events;
using System;
using Implementations;
using EventHelper = Autodesk.RevitPrecast.Implementations.EventHelper;

using SplittingInternal = Jalranix.ZALRERIO.Events.SplittingIntEventArgs;

using InternalAssembly = Jalranix.ZALRERIO.Events.CreatedAssemblyIntEventArgs;
using InternalConnectionCreating = Jalranix.ZALRERIO.Events.CreatingConnectionIntEventArgs;
using InternalConnectionCreated = Jalranix.ZALRERIO.Events.CreatedConnectionIntEventArgs;
using InternalLifter = Jalranix.ZALRERIO.Events.CreatingLifterBracingIntEventArgs;
using InternalSplitEstablished = Jalranix.ZALRERIO.Events.SplitElementIntEventArgs;
using InternalSplitting = Jalranix.ZALRERIO.Events.SplittingElementIntEventArgs;

/// <summary>
/// Class containing events dealing with Revit PRECAST splitting operations
/// </summary>
public static class SplitEvents
{
	/// <summary>
	/// Runs once, before the first use of any member of SplitEvents. Until then, internal split
	/// events are raised with no forwarder attached.
	/// </summary>
	static SplitEvents()
	{
		SplitIntEvents.Splitting += SplitIntEvents_Splitting;
		SplitIntEvents.Split += SplitIntEvents_Split;
		// The internal CreatingConnections and CreatedConnections events are plural, while the
		// public events they feed are CreatingConnection and CreatedConnection.
		SplitIntEvents.CreatingConnections += SplitIntEvents_CreatingConnections;
		SplitIntEvents.CreatedConnections += SplitIntEvents_CreatedConnections;
		SplitIntEvents.SplittingElement += SplitIntEvents_SplittingElement;
		SplitIntEvents.SplitElement += SplitIntEvents_SplitElement;
		SplitIntEvents.CreatedAssembly += SplitIntEvents_CreatedAssembly;
		SplitIntEvents.CreatingLifterBracing += SplitIntEvents_CreatingLifterBracing;
		SplitIntEvents.CreatedLifterBracing += SplitIntEvents_CreatedLifterBracing;
	}
	
	/// <summary>
	/// Forwards CreatedLifterBracing. It takes the same CreatingLifterBracingIntEventArgs type as
	/// the CreatingLifterBracing forwarder, and its arguments copy CreatedElementIds into a new
	/// list.
	/// </summary>
	private static void SplitIntEvents_CreatedLifterBracing(object sender, InternalLifter internalEventArgs)
	{
		// The event is read at call time, so handlers added during the invocation miss this raise.
		// The lambda is the removal path, because removing from the passed delegate value would
		// not change the event.
		EventHelper.Invoke(
				 internalEventArgs.Document,
			 CreatedLifterBracing,
			 nameof(CreatedLifterBracing),
			handler =>
			{
				CreatedLifterBracing -= handler;
			},
			 sender,
			 new CreatedLifterBracingEventArgs(internalEventArgs),
			 SplitIntEvents.CreatedLifterBracingPostCondition,
			 nameof(SplitIntEvents_CreatedLifterBracing)
		);
	}

	/// <summary>
	/// Occurs when lifter bracing will be created
	/// </summary>

	public static event EventHandler<CreatingLifterBracingEventArgs>? CreatingLifterBracing;

	/// <summary>
	/// Forwards CreatingLifterBracing. The arguments' constructor sets Cancel to false, resetting
	/// the internal flag before subscribers run. Any value a subscriber sets afterwards is stored
	/// on the internal arguments.
	/// </summary>
	private static void SplitIntEvents_CreatingLifterBracing(object sender, InternalLifter internalEventArgs)
	{
		EventHelper.Invoke(
				 internalEventArgs.Document,
			 CreatingLifterBracing,
			 nameof(CreatingLifterBracing),
			handler =>
			{
				CreatingLifterBracing -= handler;
			},
			 sender,
			 new CreatingLifterBracingEventArgs(internalEventArgs),
			 SplitIntEvents.CreatingLifterBracingPostCondition,
			 nameof(SplitIntEvents_CreatingLifterBracing)
		);
	}

	/// <summary>
	/// Occurs when lifter bracings were created
	/// </summary>

	public static event EventHandler<CreatedLifterBracingEventArgs>? CreatedLifterBracing;

	/// <summary>
	/// Forwards CreatedAssembly. Apart from the document, its arguments carry only the new assembly
	/// instance id.
	/// </summary>
	private static void SplitIntEvents_CreatedAssembly(object sender, InternalAssembly internalEventArgs)
	{
		EventHelper.Invoke(
				 internalEventArgs.Document,
			 CreatedAssembly,
			 nameof(CreatedAssembly),
			handler =>
			{
				CreatedAssembly -= handler;
			},
			 sender,
			 new CreatedAssemblyEventArgs(internalEventArgs),
			 SplitIntEvents.CreatedAssemblyPostCondition,
			 nameof(SplitIntEvents_CreatedAssembly)
		);
	}

	/// <summary>
	/// Occurs when a part assembly was created after a split
	/// </summary>

	public static event EventHandler<CreatedAssemblyEventArgs>? CreatedAssembly;

	/// <summary>
	/// Forwards SplitElement. CreatedPartIds is copied into a new list, so later changes to the
	/// internal GeneratedPartIds collection do not show through.
	/// </summary>
	private static void SplitIntEvents_SplitElement(object sender, InternalSplitEstablished internalEventArgs)
	{
		EventHelper.Invoke(
				 internalEventArgs.Document,
			 SplitElement,
			 nameof(SplitElement),
			handler =>
			{
				SplitElement -= handler;
			},
			 sender,
			 new SplitElementEventArgs(internalEventArgs),
			 SplitIntEvents.SplitElementPostCondition,
			 nameof(SplitIntEvents_SplitElement)
		);
	}

	/// <summary>
	/// Occurs when the geometry split operation is successfully established
	/// </summary>

	public static event EventHandler<SplitElementEventArgs>? SplitElement;

	/// <summary>
	/// Forwards SplittingElement. DivisionLines is assigned from DivisionCurves without building a
	/// new list, as ElementIds is in the Splitting and Split arguments.
	/// </summary>
	private static void SplitIntEvents_SplittingElement(object sender, InternalSplitting internalEventArgs)
	{
		EventHelper.Invoke(
				 internalEventArgs.Document,
			 SplittingElement,
			 nameof(SplittingElement),
			handler =>
			{
				SplittingElement -= handler;
			},
			 sender,
			 new SplittingElementEventArgs(internalEventArgs),
			 SplitIntEvents.SplittingElementPostCondition,
			 nameof(SplitIntEvents_SplittingElement)
		);
	}

	/// <summary>
	/// Occurs before the geometry split operation is to be established
	/// </summary>
	public static event EventHandler<SplittingElementEventArgs>? SplittingElement;

	/// <summary>
	/// Forwards the internal CreatedConnections event to the public CreatedConnection event.
	/// ConnectionElementId and PartIds are copied into new lists.
	/// </summary>
	private static void SplitIntEvents_CreatedConnections(object sender, InternalConnectionCreated internalEventArgs)
	{
		EventHelper.Invoke(
				 internalEventArgs.Document,
			 CreatedConnection,
			 nameof(CreatedConnection),
			handler =>
			{
				CreatedConnection -= handler;
			},
			 sender,
			 new CreatedConnectionEventArgs(internalEventArgs),
			 SplitIntEvents.CreatedConnectionsPostCondition,
			 nameof(SplitIntEvents_CreatedConnections)
		);
	}

	/// <summary>
	/// Occurs when the construction of the Precast PRECAST connections is successfully established
	/// </summary>

	public static event EventHandler<CreatedConnectionEventArgs>? CreatedConnection;

	/// <summary>
	/// Forwards the internal CreatingConnections event to CreatingConnection. Subscribers can set
	/// Cancel, which is stored on the internal arguments.
	/// </summary>
	private static void SplitIntEvents_CreatingConnections(object sender, InternalConnectionCreating internalEventArgs)
	{
		EventHelper.Invoke(
				 internalEventArgs.Document,
			 CreatingConnection,
			 nameof(CreatingConnection),
			handler =>
			{
				CreatingConnection -= handler;
			},
			 sender,
			 new CreatingConnectionEventArgs(internalEventArgs),
			 SplitIntEvents.CreatingConnectionsPostCondition,
			 nameof(SplitIntEvents_CreatingConnections)
		);
	}

	/// <summary>
	/// Occurs before the construction of the precast connections is to take place.
	/// </summary>

	public static event EventHandler<CreatingConnectionEventArgs>? CreatingConnection;

	/// <summary>
	/// Forwards Split. It shares SplittingIntEventArgs with the Splitting forwarder, and
	/// SplitEventArgs additionally exposes AssemblyInstanceIds.
	/// </summary>
	private static void SplitIntEvents_Split(object sender, SplittingInternal internalEventArgs)
	{
		EventHelper.Invoke(
				 internalEventArgs.Document,
			 Split,
			 nameof(Split),
			handler =>
			{
				Split -= handler;
			},
			 sender,
			 new SplitEventArgs(internalEventArgs),
			 SplitIntEvents.SplitPostCondition,
			 nameof(SplitIntEvents_Split)
		);
	}

	/// <summary>
	/// Occurs after a successful split operation.
	/// </summary>

	public static event EventHandler<SplitEventArgs>? Split;

	/// <summary>
	/// Forwards Splitting. SplittingEventArgs has no Cancel, so subscribers here can read
	/// ElementIds but cannot stop the split through these arguments.
	/// </summary>
	private static void SplitIntEvents_Splitting(object sender, SplittingInternal internalEventArgs)
	{
		EventHelper.Invoke(
				 internalEventArgs.Document,
			 Splitting,
			 nameof(Splitting),
			handler =>
			{
				Splitting -= handler;
			},
			 sender,
			 new SplittingEventArgs(internalEventArgs),
			 SplitIntEvents.SplittingPostCondition,
			 nameof(SplitIntEvents_Splitting)
		);
	}

	/// <summary>
	/// Occurs before a split operation is to be established.
	/// </summary>

	public static event EventHandler<SplittingEventArgs>? Splitting;


}
