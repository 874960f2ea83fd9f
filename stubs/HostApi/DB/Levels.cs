// Stand-in for the host API's Level and Material elements, and the materials of an element.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Level : Element
    {
        public double Elevation { get; set; }
    }

    public class Material : Element
    {
        /// <summary>The element holding the material's structural asset (invalid when it has none).</summary>
        public ElementId StructuralAssetId { get; set; } = ElementId.InvalidElementId;
        /// <summary>The element holding the material's thermal asset (invalid when it has none).</summary>
        public ElementId ThermalAssetId { get; set; } = ElementId.InvalidElementId;
    }

    public partial class Element
    {
        /// <summary>The materials of the element's geometry (its faces' materials; a part's own material).</summary>
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials)
        {
            if (returnPaintMaterials) return new List<ElementId>();
            var ids = new List<ElementId>();
            if (this is Part part && part.MaterialId != ElementId.InvalidElementId) ids.Add(part.MaterialId);
            foreach (Solid s in GeometryObjects.OfType<Solid>())
                foreach (Face f in s.Faces)
                    if (f.MaterialElementId != ElementId.InvalidElementId && !ids.Contains(f.MaterialElementId)) ids.Add(f.MaterialElementId);
            return ids;
        }

        /// <summary>The volume of the element's solids made of the material.</summary>
        public double GetMaterialVolume(ElementId materialId) =>
            GeometryObjects.OfType<Solid>().Where(s => (this is Part part && part.MaterialId == materialId) || s.Faces.Cast<Face>().Any(f => f.MaterialElementId == materialId)).Sum(s => s.Volume);
    }
}
