using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.FilterElements;

namespace Jalranix.ZALRERIO
{
    public class SelectionUtil
    {
        /// <summary>
        /// Verify that all the selected elements are in the same product type. Some Actions may be allowed only if selection is homogenous.
        /// </summary>
        /// <param name="selectedElements">Collection</param>
        /// <returns>True if the selection is empty or all elements have the same type else false</returns>
        public static bool isSelectionHomogenous(IList<AssemblyInstance> selectedElements)
        {
            // An empty selection counts as homogenous.
            if (!selectedElements.any()) return true;

            ProductType product = selectedElements[0].productType();

            foreach (AssemblyInstance elem in selectedElements)
            {
                if (product != elem.productType())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Elements returned by FilterWallStraight.Filter are taken as the curved walls. The out
        /// list is always assigned and is empty when the result is false.
        /// </summary>
        public static bool HasRoundWalls(IList<AssemblyInstance> selectedAssemblies, out List<ElementId> curvedWallIds)
        {
            curvedWallIds = new List<ElementId>();
            // OfType drops null entries. Every AssemblyInstance is an Element, so all others are
            // kept.
            var items = selectedAssemblies.OfType<Element>().ToList();
            var filteredItems = new FilterWallStraight().Filter(items);

            curvedWallIds.AddRange(filteredItems.Select(el => el.Id));
            bool hasRoundWalls = curvedWallIds.Any();
          
            return hasRoundWalls;
        }
    }
}
