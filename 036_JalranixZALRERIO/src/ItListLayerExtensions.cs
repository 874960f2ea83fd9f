/*
 * Finds where one layer of a compound structure starts and ends across the total thickness.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
	public static class ItListLayerExtensions
	{
		public static void positionLayer(this IList<CompoundStructureLayer> layers, int iLayerIndex, out double dStartAt, out double dEndAt, bool bFlipped = false)
		{
			dStartAt = 0.0;
			dEndAt = 0.0;
			double dTotalWidth = 0.0D;
			for (int i = 0; i < layers.Count; i++)
			{
				var li = layers[i];
				dTotalWidth += li.Width;
				if (i < iLayerIndex)
					dStartAt += li.Width;
				if (i <= iLayerIndex)
					dEndAt += li.Width;
			}

			// test showed: if rebar for wall compoumer needs calculation, then coords need be flipped.
			if (false == bFlipped)
			{
				// Unflipped positions are measured from the other face: widths [0.1, 0.2, 0.3]
				// with index 1 give 0.1 to 0.3, mirrored to 0.3 to 0.5.
				var dEndAtSav = dEndAt;
				dEndAt = dTotalWidth - dStartAt;
				dStartAt = dTotalWidth - dEndAtSav;
			}
		}
	}
}
