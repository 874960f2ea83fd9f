/*
 * Tells whether a compound-structure layer is an insulation layer whose material name contains
 * "air", ignoring case.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
	public static class LayerExtensions
	{
		private const string strMaterial = "air";
		public static bool isAirLayer(this CompoundStructureLayer layer, Document doc)
		{
			if (layer.Function == MaterialFunctionAssignment.Insulation)
			{
				ElementId id = layer.MaterialId;
				var material = doc.GetElement(id) as Material;
				if (material != null)
				{
					// A layer with another function, a missing material or a null name returns
					// false.
					if (material.Name != null && material.Name.ToUpper().Contains(strMaterial.ToUpper()))
						return true;
				}
			}
			return false;
		}
	}
}
