/*
 * An event-argument object describing reinforcement work on a single assembly instance. It carries
 * the document, options, product, mode and the elements created so far, and lets handlers request
 * cancellation through Cancel when the raiser marks it cancelable.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Reinforcement.Events;

internal class CreatingReinforcementForAssemblyIntEventArgs : IReinforcementIntEventArgsWithAssemblyId
{
	/// <summary>
	/// Fixed at construction, so handlers cannot change whether the event may be cancelled.
	/// </summary>
	public bool IsCancelable { get; }

	public Document Document { get; }
	public IReinforcementApiOptions Options { get; }
	public ElementId AssemblyInstanceId { get; }
	public ProductType Product { get; }
	public ReinforcementMode Mode { get; }

	public IEnumerable<ElementId> CreatedElements { get; }

	/// <summary>
	/// Settable so a handler can ask to cancel; the raiser reads it back after invoking handlers.
	/// </summary>
	public bool Cancel { get; set; }

	public CreatingReinforcementForAssemblyIntEventArgs(Document document,
		IReinforcementApiOptions options,
		ElementId assemblyInstanceId,
		ProductType product,
		ReinforcementMode mode,
		IEnumerable<ElementId> createdElements,
		bool isCancelable = false,
		bool cancel = false)
	{
		Document = document;
		Options = options;
		AssemblyInstanceId = assemblyInstanceId;
		Product = product;
		Mode = mode;
		// The sequence reference is stored as passed, so a lazy query is re-run each time a
		// handler enumerates it.
		CreatedElements = createdElements;
		IsCancelable = isCancelable;
		Cancel = cancel;
	}
}
