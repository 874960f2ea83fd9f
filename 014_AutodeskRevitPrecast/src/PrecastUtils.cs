using Jalranix.ZALRERIO;

namespace Autodesk.RevitPrecast;

using Autodesk.Revit.DB;
using System;
using Autodesk.RevitPrecast.Implementations;
using Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// A collection of utility functions to work with PRECAST elements
/// </summary>
public static class PrecastUtils
{
	/// <summary>
	/// Returns the Precast Product Type of the given Revit Element
	/// </summary>
	/// <param name="assemblyInstance">
	/// The AssemblyInstance to work with.
	/// If the Element is not a Precast Element, this function returns
	/// <see cref="PrecastProductType.NONE"/>
	/// </param>
	/// <returns>
	/// The PrecastProductType of the passed Element
	/// </returns>
	public static PrecastProductType GetProductType(AssemblyInstance assemblyInstance)
	{
		// Checked here so callers get an ArgumentNullException instead of a failure inside
		// productType().
		if (assemblyInstance == null)
		{
			throw new ArgumentNullException(nameof(assemblyInstance));
		}

		// Non-precast assemblies map to PrecastProductType.NONE rather than throwing, so callers
		// can test the result.
		return EnumUtils.ProductTypeToApi(assemblyInstance.productType());
	}

	/// <summary>
	/// returns the valid reinforcement options object for the given Element.
	/// </summary>
	/// <param name="assemblyInstance">
	/// The AssemblyInstance to work with.
	/// If the Element is not a Precast Element, this function returns <c>null</c>.
	/// </param>
	/// <returns>
	/// The reinforcement options for the element. Will be <c>null</c> if the element
	/// is no Precast Part of a known type.
	/// </returns>
	public static IReinforcementOptions? GetReinforcementOptions(AssemblyInstance assemblyInstance)
	{
		// Same guard as GetProductType, repeated so the exception names this method's parameter
		// before any lookup runs.
		if (assemblyInstance == null)
		{
			throw new ArgumentNullException(nameof(assemblyInstance));
		}

		PrecastProductType productType = GetProductType(assemblyInstance);
		// NONE means the assembly is not a precast element, so there are no options to look up and
		// null is returned.
		if (productType == PrecastProductType.None)
		{
			return null;
		}

		// The product type is passed along so the options object matches the kind of element.
		return ReinforcementUtils.GetOptionsFromAssembly(assemblyInstance, productType);
	}
}
