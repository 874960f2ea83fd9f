/*
 * Static events for reinforcement creation, both across a set of assemblies and for one assembly,
 * each with a "creating" and a "created" variant. Each On* method builds the matching argument
 * object and passes it, with TrueCondition, to EventHelper.Invoke. Only the "creating" methods
 * mark their arguments cancelable and return the cancel flag to the caller, while the "created"
 * methods discard it. Being static, the events and their subscribers are shared process-wide until
 * handlers unsubscribe.
 */
using System;
using System.Collections.Generic;
using Jalranix.ZALRERIO.Events;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Reinforcement.Events;

internal static class ReinforcementIntEvents
{
	/// <summary>
	/// Accepts any argument and returns true; contravariance lets it be assigned to each typed
	/// predicate below.
	/// </summary>
	internal static readonly Func<object, bool> TrueCondition = o => true;

	internal static event EventHandler<CreatingReinforcementIntEventArgs>? CreatingReinforcement;
	/// <summary>
	/// A replaceable static predicate, initialised to TrueCondition.
	/// </summary>
	internal static Func<CreatingReinforcementIntEventArgs, bool> CreatingReinforcementPostCondition = TrueCondition;

	internal static event EventHandler<CreatingReinforcementIntEventArgs>? CreatedReinforcement;
	internal static Func<CreatingReinforcementIntEventArgs, bool> CreatedReinforcementPostCondition = TrueCondition;

	internal static event EventHandler<CreatingReinforcementForAssemblyIntEventArgs>? CreatingReinforcementForAssembly;
	internal static Func<CreatingReinforcementForAssemblyIntEventArgs, bool> CreatingReinforcementForAssemblyPostCondition = TrueCondition;

	internal static event EventHandler<CreatingReinforcementForAssemblyIntEventArgs>? CreatedReinforcementForAssembly;
	internal static Func<CreatingReinforcementForAssemblyIntEventArgs, bool> CreatedReinforcementForAssemblyPostCondition = TrueCondition;

	internal static void OnCreatingReinforcement(Document document,
		IEnumerable<ElementId> assemblyInstanceIds,
		IReinforcementApiOptions options,
		ProductType product,
		ReinforcementMode mode,
		out bool cancel)
	{
		// The args are cancelable, and the cancel value produced by EventHelper.Invoke is passed
		// straight back through the out parameter.
		EventHelper.Invoke
		(
			CreatingReinforcement,
			new CreatingReinforcementIntEventArgs(document, options, assemblyInstanceIds, product, mode, isCancelable: true),
			TrueCondition,
			out cancel
		);
	}

	internal static void OnCreatedReinforcement(Document document,
		IEnumerable<ElementId> assemblyInstanceIds,
		IReinforcementApiOptions options,
		ProductType product,
		ReinforcementMode mode)
	{
		// Notification only: the args are not cancelable and the cancel result is discarded.
		EventHelper.Invoke
		(
			CreatedReinforcement,
			new CreatingReinforcementIntEventArgs(document, options, assemblyInstanceIds, product, mode),
			TrueCondition,
			out _
		);
	}

	internal static void OnCreatingReinforcementForAssembly(Document document,
		ElementId assemblyInstanceId,
		IReinforcementApiOptions options,
		ProductType product,
		ReinforcementMode mode,
		out bool cancel)
	{
		// An empty collection stands in for created elements, since none exist yet at this point.
		EventHelper.Invoke
		(
			CreatingReinforcementForAssembly,
			new CreatingReinforcementForAssemblyIntEventArgs(document, options, assemblyInstanceId, product, mode, [], isCancelable: true),
			TrueCondition,
			out cancel
		);
	}

	internal static void OnCreatedReinforcementForAssembly(Document document,
		ElementId assemblyInstanceId,
		IReinforcementApiOptions options,
		ProductType product,
		ReinforcementMode mode,
		IEnumerable<ElementId> createdElements)
	{
		// The elements produced for this assembly are handed to subscribers here; any cancel
		// result is discarded.
		EventHelper.Invoke
		(
			CreatedReinforcementForAssembly,
			new CreatingReinforcementForAssemblyIntEventArgs(document, options, assemblyInstanceId, product, mode, createdElements),
			TrueCondition,
			out _
		);
	}
}
