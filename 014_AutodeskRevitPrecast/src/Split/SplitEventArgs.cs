namespace Autodesk.RevitPrecast.Split;

using System.Collections.Generic;
using Jalranix.ZALRERIO.Events;
using Autodesk.Revit.DB;
using Implementations;
using Internal = Jalranix.ZALRERIO.Events.SplittingIntEventArgs;

using InternalAssembly = Jalranix.ZALRERIO.Events.CreatedAssemblyIntEventArgs;
using InternalConnectionCreating = Jalranix.ZALRERIO.Events.CreatingConnectionIntEventArgs;
using InternalConnectionCreated = Jalranix.ZALRERIO.Events.CreatedConnectionIntEventArgs;
using InternalLifter = Jalranix.ZALRERIO.Events.CreatingLifterBracingIntEventArgs;
using InternalSplitEstablished = Jalranix.ZALRERIO.Events.SplitElementIntEventArgs;
using InternalSplitting = Jalranix.ZALRERIO.Events.SplittingElementIntEventArgs;


/// <summary>
/// EventArgs for the <see cref="SplitEvents.Splitting"/> event.
/// </summary>
/// <seealso cref="PrecastEventArgs" />
public class SplittingEventArgs : PrecastEventArgs
{
	/// <inheritdoc />
	internal SplittingEventArgs(Internal internalEventArgs) : base(internalEventArgs)
	{
		// The internal sequence is exposed as is, without a copy, unlike the connection and part
		// id lists below.
		ElementIds = internalEventArgs.ElementIds;
	}

	/// <summary>
	/// The element ids that will be split
	/// </summary>
	public IEnumerable<ElementId> ElementIds { get; }
}

/// <summary>
/// EventArgs for the <see cref="SplitEvents.Split"/> event.
/// </summary>
/// <seealso cref="PrecastEventArgs" />
public class SplitEventArgs : PrecastEventArgs
{
	/// <inheritdoc />
	internal SplitEventArgs(Internal internalEventArgs) : base(internalEventArgs)
	{
		// Split reuses the same internal argument type as Splitting, so both expose the same
		// ElementIds source.
		ElementIds = internalEventArgs.ElementIds;
		// Ids of the assembly instances that result from the split; like ElementIds, the internal
		// sequence is not copied.
		AssemblyInstanceIds = internalEventArgs.AssemblyInstanceIds;
	}

	/// <summary>
	/// The element ids that have been split
	/// </summary>
	public IEnumerable<ElementId> ElementIds { get; }
	public IEnumerable<ElementId> AssemblyInstanceIds { get; }
}


/// <summary>
/// EventArgs for the <see cref="SplitEvents.CreatingConnection" /> event.
/// </summary>
/// <seealso cref="PrecastEventArgs" />
public class CreatingConnectionEventArgs : PrecastEventArgs
{
	/// <inheritdoc />
	internal CreatingConnectionEventArgs(InternalConnectionCreating internalEventArgs) : base(internalEventArgs)
	{
		ProductType = EnumUtils.ProductTypeToApi(internalEventArgs.ProductType);
		// Copied into a new list so handlers get a fixed snapshot even if the internal collection
		// changes later.
		PartIds = new List<ElementId>(internalEventArgs.PartIds);
		ConnectionType = EnumUtils.ConnectionTypeToApi(internalEventArgs.ConnectionType);
		// Starts uncancelled; setting this also resets the flag on the internal arguments through
		// InternalCancel.
		Cancel = false;
	}
	
	/// <summary>
	/// The type of the connection which will be created
	/// </summary>
	public ConnectionType ConnectionType { get; }
	
	/// <summary>
	/// The parts of which the connections will be created for.
	/// </summary>
	public IEnumerable<ElementId> PartIds { get; }
	
	/// <summary>
	/// The type of the element which is processed
	/// </summary>
	public PrecastProductType ProductType { get; }
	
	/// <summary>
	/// Cancel the creation of the connections
	/// </summary>
	public bool Cancel
	{
		get
		{
			return InternalCancel;
		}
		set
		{
			// Routed through InternalCancel so that a handler's cancel reaches the internal event
			// and stops connection creation.
			InternalCancel = value;
		}
	}
}

/// <summary>
/// EventArgs for the <see cref="SplitEvents.CreatedConnection" /> event.
/// </summary>
/// <seealso cref="PrecastEventArgs" />
public class CreatedConnectionEventArgs : PrecastEventArgs
{
	/// <inheritdoc />
	internal CreatedConnectionEventArgs(InternalConnectionCreated internalEventArgs) : base(internalEventArgs)
	{
		ProductType = EnumUtils.ProductTypeToApi(internalEventArgs.ProductType);
		PartIds = new List<ElementId>(internalEventArgs.PartIds);
		// Copied into a new list; the property holds every created connection id even though its
		// name is singular.
		ConnectionElementId = new List<ElementId>(internalEventArgs.ConnectionElementIds);
	}
	
	/// <summary>
	/// the ids of the connections which have been created
	/// </summary>
	public IEnumerable<ElementId> ConnectionElementId { get; }
	
	/// <summary>
	/// The parts of which the connections have been created for
	/// </summary>
	public IEnumerable<ElementId> PartIds { get; }
	
	/// <summary>
	/// The type of the element which is processed
	/// </summary>
	public PrecastProductType ProductType { get; }
}

/// <summary>
/// EventArgs for the <see cref="SplitEvents.SplittingElement" /> event.
/// </summary>
/// <seealso cref="PrecastEventArgs" />
public class SplittingElementEventArgs : PrecastEventArgs
{
	/// <inheritdoc />
	internal SplittingElementEventArgs(InternalSplitting internalEventArgs) : base(internalEventArgs)
	{
		ParentPartId = internalEventArgs.ParentPartId;
		ProductType = EnumUtils.ProductTypeToApi(internalEventArgs.ProductType);
		// The internal division curves are exposed directly, so changes a handler makes to this
		// list reach the internal arguments.
		DivisionLines = internalEventArgs.DivisionCurves;
	}

	/// <summary>
	/// The lines which will be used to split the part.
	/// </summary>
	public IList<Curve> DivisionLines { get; }

	/// <summary>
	/// The type of the element which is processed
	/// </summary>
	public PrecastProductType ProductType { get; }

	/// <summary>
	/// The part which is split.
	/// </summary>
	public ElementId ParentPartId { get; }
}

/// <summary>
/// EventArgs for the <see cref="SplitEvents.SplitElement" /> event.
/// </summary>
/// <seealso cref="PrecastEventArgs" />
public class SplitElementEventArgs : PrecastEventArgs
{
	/// <inheritdoc />
	internal SplitElementEventArgs(InternalSplitEstablished internalEventArgs) : base(internalEventArgs)
	{
		ParentPartId = internalEventArgs.ParentPartId;
		ProductType = EnumUtils.ProductTypeToApi(internalEventArgs.ProductType);
		// Snapshot of the generated part ids, taken when the event is raised.
		CreatedPartIds = new List<ElementId>(internalEventArgs.GeneratedPartIds);
	}
	
	/// <summary>
	/// The parts which have been created after the split
	/// </summary>
	public IEnumerable<ElementId> CreatedPartIds { get; }

	/// <summary>
	/// The type of the element which is processed
	/// </summary>
	public PrecastProductType ProductType { get; }
	
	/// <summary>
	/// The parent part which has been split
	/// </summary>
	public ElementId ParentPartId { get; }
}

/// <summary>
/// EventArgs for the <see cref="SplitEvents.CreatedAssembly" /> event.
/// </summary>
/// <seealso cref="PrecastEventArgs" />
public class CreatedAssemblyEventArgs : PrecastEventArgs
{
	/// <inheritdoc />
	internal CreatedAssemblyEventArgs(InternalAssembly internalEventArgs) : base(internalEventArgs)
	{
		AssemblyInstanceId = internalEventArgs.AssemblyInstanceId;
	}
	
	/// <summary>
	/// The new assembly
	/// </summary>
	public ElementId AssemblyInstanceId { get; }
}

/// <summary>
/// EventArgs for the <see cref="SplitEvents.CreatingLifterBracing"/> event.
/// </summary>
/// <seealso cref="PrecastEventArgs" />
public class CreatingLifterBracingEventArgs : PrecastEventArgs
{
	/// <inheritdoc />
	internal CreatingLifterBracingEventArgs(InternalLifter internalEventArgs) : base(internalEventArgs)
	{
		ElementId = internalEventArgs.ElementId;
		ProductType = EnumUtils.ProductTypeToApi(internalEventArgs.ProductType);
		// Starts uncancelled so a handler has to opt in to skipping the lifter bracing.
		Cancel = false;
	}
	
	/// <summary>
	/// The lifter bracing which will be created
	/// </summary>
	public ElementId ElementId { get; }
	
	/// <summary>
	/// Cancel the creation of the lifter bracing
	/// </summary>
	public bool Cancel
	{
		get
		{
			return InternalCancel;
		}
		set
		{
			// Cancelling is written through to the internal arguments, which is what stops the
			// bracing from being created.
			InternalCancel = value;
		}
	}
	
	/// <summary>
	/// The type of the element which is processed
	/// </summary>
	public PrecastProductType ProductType { get; }
}

/// <summary>
/// EventArgs for the <see cref="SplitEvents.CreatedLifterBracing"/> event.
/// </summary>
/// <seealso cref="PrecastEventArgs" />
public class CreatedLifterBracingEventArgs : PrecastEventArgs
{
	/// <inheritdoc />
	internal CreatedLifterBracingEventArgs(InternalLifter internalEventArgs) : base(internalEventArgs)
	{
		// Built from the same internal argument type as CreatingLifterBracing, read here after
		// creation has happened.
		CreatedElementIds = new List<ElementId>(internalEventArgs.CreatedElementIds);
		ElementId = internalEventArgs.ElementId;
		ProductType = EnumUtils.ProductTypeToApi(internalEventArgs.ProductType);
	}
	
	/// <summary>
	/// The generated lifter bracings
	/// </summary>
	public IEnumerable<ElementId> CreatedElementIds { get; }
	
	/// <summary>
	/// The part for which the lifter shall be generated
	/// </summary>
	public ElementId ElementId { get; }
	
	/// <summary>
	/// The type of the element which is processed
	/// </summary>
	public PrecastProductType ProductType { get; }
}
