/*
 * Geometry and category helpers on Revit elements: collecting an element's solids, testing whether
 * its category is one accepted for export, and finding its level.
 */
#region Namespaces

using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using CNCExport.Utils.AssemblyUtils;

#endregion

namespace CNCExport.Utils.ElementUtils
{
    public static class ElementExtensions
    {
        /// <summary>
        /// Reads fine-detail geometry without references and keeps every Solid that has at least
        /// one face and one edge. Top-level solids take priority, and the result may be empty.
        /// </summary>
        public static List<Solid> GetInstanceSolids(this Element elem)
        {
            var solids = new List<Solid>();
            var geomOptions = new Options
            {
                ComputeReferences = false,
                DetailLevel = ViewDetailLevel.Fine,
                IncludeNonVisibleObjects = false
            };

            Solid instanceSolidFromElement = null;
            var elemGeometry = elem.get_Geometry(geomOptions);
            foreach (GeometryObject geomObj in elemGeometry)
            {
                instanceSolidFromElement = geomObj as Solid;
                if (instanceSolidFromElement == null || instanceSolidFromElement.Faces.Size == 0
                    || instanceSolidFromElement.Edges.Size == 0)
                {
                    continue;
                }

                solids.Add(instanceSolidFromElement);
            }

            // The fallback into instance geometry runs only when no usable top-level solid was
            // found.
            if (solids.Count == 0)
            {
                foreach (var instanceGeometry in elemGeometry.OfType<GeometryInstance>())
                {
                    // GetInstanceGeometry returns the nested geometry already placed by the
                    // instance transform, so these solids share coordinates with top-level ones.
                    foreach (var geomObj in instanceGeometry.GetInstanceGeometry())
                    {
                        instanceSolidFromElement = geomObj as Solid;
                        if (instanceSolidFromElement == null || instanceSolidFromElement.Faces.Size == 0
                            || instanceSolidFromElement.Edges.Size == 0)
                        {
                            continue;
                        }

                        solids.Add(instanceSolidFromElement);
                    }
                }
            }

            return solids;
        }

        /// <summary>
        /// Returns true only for walls, structural columns, floors and structural framing; the
        /// category id's numeric value is cast to BuiltInCategory for each comparison.
        /// </summary>
        public static bool IsValidCategoryForGenCAM(this Element element)
        {
            if ((BuiltInCategory)element.Category.Id.Value == BuiltInCategory.OST_Walls 
                || (BuiltInCategory)element.Category.Id.Value == BuiltInCategory.OST_StructuralColumns
                || (BuiltInCategory)element.Category.Id.Value == BuiltInCategory.OST_Floors
                || (BuiltInCategory)element.Category.Id.Value == BuiltInCategory.OST_StructuralFraming) 
            { 
                return true;
            }

            return false;
        }
    

        /// <summary>
        /// The element's level: its own level, or else the level of its host. Null when it has
        /// neither.
        /// </summary>
        public static Element Level2(this Element element)
        {
            var doc = element.Document;
            var level = doc.GetElement(element.LevelId);
            // Only a family instance's host is consulted, and only one step up: if the host also
            // has no level, the result stays null.
            if (level == null && element is FamilyInstance instance && instance.Host != null)
            {
                level = doc.GetElement(instance.Host.LevelId);
            }
            return level;
        }
}
}
