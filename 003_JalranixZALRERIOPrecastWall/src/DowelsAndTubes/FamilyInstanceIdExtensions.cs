using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall
{
    public static class FamilyInstanceIdExtensions
    {
        /// <summary>
        /// The instance's id followed by the ids of its nested sub-components, at every depth.
        /// </summary>
        public static List<ElementId> getIdAndSubIds(this FamilyInstance instance)
        {
            var ids = new List<ElementId> { instance.Id };
            foreach (ElementId subId in instance.GetSubComponentIds())
            {
                if (instance.Document.GetElement(subId) is FamilyInstance sub)
                    ids.AddRange(sub.getIdAndSubIds());
                else
                    ids.Add(subId);
            }
            return ids;
        }
    }
}
