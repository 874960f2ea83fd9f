/*
 * Abstract base for creation elements of products under a slab assembly, adding nothing of its
 * own. Both constructors pass every argument unchanged to ItCreateElement: one takes the part's
 * ElementId and the other the Part itself, alongside the slab type, shifting, normal and span
 * vectors, assemblies container, product type and element info.
 */
using Autodesk.Revit.DB;

using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab;
using Jalranix.ZALRERIO.Events;
using RalraNia;

using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.PrecastSlab
{
	/// <summary>
	/// Base of all creation elements for products of parent type SlabAssembly.
	/// </summary>
	public abstract class ItCreateSlabElement : ItCreateElement
	{
		protected ItCreateSlabElement(Element parent, ItBase parentData, ElementId partId, ItHCType slabType,
			ItGeVector3d shiftingDirection, ItGeVector3d normal, ItGeVector3d spanDirection,
			AssembliesContainer assembliesContainer, ProductType pg, ItElemInfo elemInfo)
			: base(parent, parentData, partId, slabType, shiftingDirection, normal, spanDirection,
				  assembliesContainer, pg, elemInfo)
		{
		}
		protected ItCreateSlabElement(Element parent, ItBase parentData, Part element, ItHCType slabType,
			ItGeVector3d shiftingDirection, ItGeVector3d normal, ItGeVector3d spanDirection,
			AssembliesContainer assembliesContainer, ProductType pg, ItElemInfo elemInfo)
			: base(parent, parentData, element, slabType, shiftingDirection, normal, spanDirection,
				  assembliesContainer, pg, elemInfo)
		{
		}
	}
}
