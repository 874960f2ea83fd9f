// Stand-in for the host API's host objects: HostObject, Wall, WallType, Floor, FloorType, their
// compound structure layers, and Opening.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class HostObject : Element
    {
        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts)
            => Document.Elements.Where(e => (e is FamilyInstance fi && fi.HostId == Id) || (addRectOpenings && e is Opening o && o.HostId == Id)).Select(e => e.Id).ToList();
    }

    public class HostObjAttributes : ElementType
    {
        public CompoundStructure GetCompoundStructure() => m_structure;
        public void SetCompoundStructure(CompoundStructure structure) { m_structure = structure; }
        private CompoundStructure m_structure = new CompoundStructure();
    }

    public class WallType : HostObjAttributes
    {
        public double Width { get; internal set; }
        public WallKind Kind { get; internal set; } = WallKind.Basic;
    }

    public enum WallKind { Unknown = -1, Basic = 0, Curtain = 1, Stacked = 2 }

    public class FloorType : HostObjAttributes { }

    public class Wall : HostObject
    {
        public WallType WallType => Document?.GetElement(TypeId) as WallType;
        public double Width { get; internal set; }
        public bool Flipped { get; internal set; }
        public XYZ Orientation { get; internal set; } = XYZ.BasisY;
        /// <summary>The wall's location line, start and end at its base.</summary>
        public XYZ Start { get; internal set; } = XYZ.Zero;
        public XYZ End { get; internal set; } = XYZ.BasisX;
        public double Height { get; internal set; } = 10.0;
        public bool Flip() { Flipped = !Flipped; Orientation = Orientation.Negate(); Document?.NoteModified(Id); return true; }
    }

    public class Floor : HostObject
    {
        public FloorType FloorType => Document?.GetElement(TypeId) as FloorType;
        public double Thickness { get; internal set; }
    }

    public class Opening : Element
    {
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;
        public Element Host => Document?.GetElement(HostId);
        public bool IsRectBoundary { get; internal set; } = true;
        public IList<XYZ> BoundaryRect { get; internal set; } = new List<XYZ>();
    }

    public enum MaterialFunctionAssignment { None, Structure, Substrate, Insulation, Finish1, Finish2, Membrane, StructuralDeck }

    public class CompoundStructureLayer
    {
        public CompoundStructureLayer() { }
        public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId) { Width = width; Function = function; MaterialId = materialId; }
        public double Width { get; set; }
        public MaterialFunctionAssignment Function { get; set; }
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
        public int LayerId { get; internal set; }
    }

    public class CompoundStructure
    {
        private List<CompoundStructureLayer> m_layers = new List<CompoundStructureLayer>();
        public int LayerCount => m_layers.Count;
        public IList<CompoundStructureLayer> GetLayers() => m_layers.ToList();
        public void SetLayers(IList<CompoundStructureLayer> layers) { m_layers = layers.ToList(); for (int i = 0; i < m_layers.Count; i++) m_layers[i].LayerId = i; }
        public double GetWidth() => m_layers.Sum(l => l.Width);
        public double GetLayerWidth(int layerIdx) => m_layers[layerIdx].Width;
        public ElementId GetMaterialId(int layerIdx) => m_layers[layerIdx].MaterialId;
        public MaterialFunctionAssignment GetLayerFunction(int layerIdx) => m_layers[layerIdx].Function;
    }
}
