// Stand-in for the host API's host objects: HostObject, Wall (with what its doors and windows cut
// from it), WallType, Floor, FloorType, their compound structure layers, and Opening.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class HostObject : Element
    {
    }

    public class HostObjAttributes : ElementType
    {
        public CompoundStructure GetCompoundStructure() => m_structure;
        private CompoundStructure m_structure = new CompoundStructure();

        /// <summary>The model file's "layers": [ { "width": w, "function": "Structure", "material": id } ], exterior (top) first.</summary>
        internal Newtonsoft.Json.Linq.JArray Layers
        {
            set
            {
                var layers = new List<CompoundStructureLayer>();
                foreach (Newtonsoft.Json.Linq.JToken l in value)
                    layers.Add(new CompoundStructureLayer((double)l["width"], (MaterialFunctionAssignment)System.Enum.Parse(typeof(MaterialFunctionAssignment), (string)l["function"] ?? "Structure"),
                        l["material"] != null ? new ElementId((long)l["material"]) : ElementId.InvalidElementId));
                m_structure = new CompoundStructure();
                m_structure.SetLayers(layers);
            }
        }
    }

    public class WallType : HostObjAttributes
    {
        /// <summary>The type's thickness: the sum of its layers' widths, unless the model gives one.</summary>
        public double Width { get => m_width > 0 ? m_width : GetCompoundStructure().GetLayers().Sum(l => l.Width); internal set => m_width = value; }
        private double m_width;
        public WallKind Kind { get; internal set; } = WallKind.Basic;
    }

    public enum WallKind { Unknown = -1, Basic = 0, Curtain = 1, Stacked = 2 }

    public class FloorType : HostObjAttributes { }

    public partial class Wall : HostObject
    {
        public WallType WallType => Document?.GetElement(TypeId) as WallType;
        /// <summary>The grid of a curtain wall; null for other walls.</summary>
        public CurtainGrid CurtainGrid => WallType?.Kind == WallKind.Curtain ? (m_grid ?? (m_grid = new CurtainGrid())) : null;
        private CurtainGrid m_grid;
        /// <summary>The wall's thickness: its type's, unless the model gives one.</summary>
        public double Width { get => m_width > 0 ? m_width : WallType?.Width ?? 0; internal set => m_width = value; }
        private double m_width;
        public bool Flipped { get; internal set; }
        public XYZ Orientation { get; internal set; } = XYZ.BasisY;
        /// <summary>The wall's location line, start and end at its base.</summary>
        public XYZ Start { get; internal set; } = XYZ.Zero;
        public XYZ End { get; internal set; } = XYZ.BasisX;
        public double Height { get; internal set; } = 10.0;
        /// <summary>
        /// The wall's frame (from its start along its location line, across to its exterior, up) and, in it, the
        /// boxes of the doors and windows it hosts, each through the wall: what they cut from its solids.
        /// </summary>
        internal (Transform, List<(XYZ Min, XYZ Max)>) Openings()
        {
            XYZ along = (End - Start).Normalize(), across = Orientation.Normalize();
            Transform frame = Transform.Identity;
            frame.Origin = Start; frame.BasisX = along; frame.BasisY = across; frame.BasisZ = along.CrossProduct(across);
            var holes = new List<(XYZ Min, XYZ Max)>();
            foreach (FamilyInstance insert in Document.Elements.OfType<FamilyInstance>().Where(f => f.HostId == Id
                && (f.Category?.BuiltInCategory == BuiltInCategory.OST_Doors || f.Category?.BuiltInCategory == BuiltInCategory.OST_Windows)))
            {
                List<XYZ> points = insert.OwnGeometry.OfType<GeometryInstance>().SelectMany(g => g.GetInstanceGeometry().OfType<Solid>())
                    .SelectMany(s => s.FaceLoops.SelectMany(f => f[0])).Select(frame.Inverse.OfPoint).ToList();
                if (points.Count > 0)
                    holes.Add((new XYZ(points.Min(p => p.X), double.MinValue, points.Min(p => p.Z)), new XYZ(points.Max(p => p.X), double.MaxValue, points.Max(p => p.Z))));
            }
            return (frame, holes);
        }

        /// <summary>The elements that made the face of the wall (the wall itself for its own faces).</summary>
        public ICollection<ElementId> GetGeneratingElementIds(GeometryObject geometryObject) => new List<ElementId> { Id };
    }

    public class CurtainGrid : APIObject { }

    public class Floor : HostObject
    {
        /// <summary>The span direction in the floor's plane, as an angle from the x axis.</summary>
        public double SpanDirectionAngle { get; set; }
        public FloorType FloorType => Document?.GetElement(TypeId) as FloorType;
        public double Thickness { get; internal set; }
    }

    public class Opening : Element
    {
        public ElementId HostId { get; internal set; } = ElementId.InvalidElementId;
        public Element Host => Document?.GetElement(HostId);
        public bool IsRectBoundary { get; internal set; } = true;
        public IList<XYZ> BoundaryRect { get; internal set; } = new List<XYZ>();
        /// <summary>The boundary of the opening: its curves, or the lines around its rectangle.</summary>
        public CurveArray BoundaryCurves
        {
            get
            {
                var array = new CurveArray();
                if (m_boundary != null) { foreach (Curve c in m_boundary) array.Append(c); return array; }
                for (int i = 0; i + 1 < BoundaryRect.Count; i++) array.Append(Line.CreateBound(BoundaryRect[i], BoundaryRect[i + 1]));
                if (BoundaryRect.Count > 2) array.Append(Line.CreateBound(BoundaryRect[BoundaryRect.Count - 1], BoundaryRect[0]));
                return array;
            }
        }
        internal List<Curve> m_boundary;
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
        public bool LayerCapFlag { get; set; }
    }

    public class CompoundStructure
    {
        private List<CompoundStructureLayer> m_layers = new List<CompoundStructureLayer>();
        public int LayerCount => m_layers.Count;
        public IList<CompoundStructureLayer> GetLayers() => m_layers.ToList();
        public void SetLayers(IList<CompoundStructureLayer> layers) { m_layers = layers.ToList(); for (int i = 0; i < m_layers.Count; i++) m_layers[i].LayerId = i; }
        public double GetLayerWidth(int layerIdx) => m_layers[layerIdx].Width;
        public double GetWidth() => m_layers.Sum(l => l.Width);
        public ElementId GetMaterialId(int layerIdx) => m_layers[layerIdx].MaterialId;
        public MaterialFunctionAssignment GetLayerFunction(int layerIdx) => m_layers[layerIdx].Function;
        /// <summary>The index of the layer that carries the structure (the first structural layer, else -1).</summary>
        public int StructuralMaterialIndex { get => m_structural ?? m_layers.FindIndex(l => l.Function == MaterialFunctionAssignment.Structure); set => m_structural = value; }
        private int? m_structural;
        /// <summary>The core layers: from the first to the last structural layer.</summary>
        public int GetFirstCoreLayerIndex() => m_layers.FindIndex(l => l.Function == MaterialFunctionAssignment.Structure);
        public int GetLastCoreLayerIndex() => m_layers.FindLastIndex(l => l.Function == MaterialFunctionAssignment.Structure);
        public bool IsCoreLayer(int layerIdx)
        {
            int first = m_layers.FindIndex(l => l.Function == MaterialFunctionAssignment.Structure), last = m_layers.FindLastIndex(l => l.Function == MaterialFunctionAssignment.Structure);
            return first >= 0 && layerIdx >= first && layerIdx <= last;
        }
    }
}
