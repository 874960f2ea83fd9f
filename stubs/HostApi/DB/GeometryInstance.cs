// Stand-in for the host API's element geometry: BoundingBoxXYZ, the detail level of Options,
// GeometryInstance (a symbol's geometry placed by a transform), ReferenceWithContext, an element's
// own solids (Element.get_Geometry hands them out, get_BoundingBox bounds them; a bar's box holds
// its bars; a wall's solids, and its parts', are cut by the doors and windows the wall hosts), and
// the debug drawing API: SketchPlane.Create, ModelCurve and Document.Create.NewModelCurve(Array).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewDetailLevel { Undefined = 0, Coarse = 1, Medium = 2, Fine = 3 }

    public class BoundingBoxXYZ : APIObject
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;
        public bool Enabled { get; set; } = true;
        public bool get_MinEnabled(int dimension) => Enabled;
        public bool get_MaxEnabled(int dimension) => Enabled;
        public XYZ get_Bounds(int bound) => bound == 0 ? Min : Max;
    }

    public class GeometryInstance : GeometryObject
    {
        private readonly List<GeometryObject> m_symbolGeometry;

        private readonly Func<Transform> m_transform;

        /// <summary>The symbol's geometry placed by the transform, read when asked (the instance may move).</summary>
        internal GeometryInstance(IEnumerable<GeometryObject> symbolGeometry, Func<Transform> transform)
        {
            m_symbolGeometry = symbolGeometry.ToList();
            m_transform = transform;
        }

        public Transform Transform => m_transform();
        public GeometryElement GetSymbolGeometry() => new GeometryElement(m_symbolGeometry);
        public GeometryElement GetInstanceGeometry() => GetInstanceGeometry(Transform);
        public GeometryElement GetInstanceGeometry(Transform transform) => new GeometryElement(m_symbolGeometry.Select(g => Place(g, transform)));

        private static GeometryObject Place(GeometryObject g, Transform t)
        {
            switch (g)
            {
                case Solid s: return s.Transformed(t);
                case Curve c: return c.CreateTransformed(t);
                default: return g;
            }
        }
    }

    public class ReferenceWithContext : APIObject
    {
        internal ReferenceWithContext(Reference reference, double proximity) { Reference = reference; Proximity = proximity; }
        public double Proximity { get; }
        public bool IsValidObject => Reference != null;
        public Reference Reference { get; }
        public Reference GetReference() => Reference;
        public Transform GetInstanceTransform() => Transform.Identity;
    }

    public partial class Element
    {
        private readonly List<GeometryObject> m_geometry = new List<GeometryObject>();

        /// <summary>The element's own geometry (solids and curves), given by the model or by code.</summary>
        internal List<GeometryObject> OwnGeometry => m_geometry;

        /// <summary>Its geometry as the host gives it: the solids of a wall, and of the parts made from it, cut by the doors and windows the wall hosts; its own otherwise.</summary>
        internal List<GeometryObject> GeometryObjects
        {
            get
            {
                Element host = this;
                while (host is Part part && part.SourceIds.Count > 0)
                    host = Document?.GetElement(part.SourceIds[0]);
                if (!(host is Wall wall) || !HasGeometry)
                    return m_geometry;
                (Transform frame, List<(XYZ Min, XYZ Max)> holes) = wall.Openings();
                return holes.Count == 0 ? m_geometry : m_geometry.Select((g, i) => g is Solid s && s.Cut(frame, holes) is Solid cut && cut != s ? Refer(cut, i) : g).ToList();
            }
        }

        private XYZ m_solidMin;

        /// <summary>
        /// The model file's fields "solidMin" and "solidMax" (in this order) give the element a box
        /// solid: in its own coordinates for a family instance (placed by its transform), else in
        /// world coordinates.
        /// </summary>
        internal XYZ SolidMin { get => m_solidMin; set => m_solidMin = value; }
        internal XYZ SolidMax { get => null; set => AddSolid(Solid.Box(m_solidMin ?? XYZ.Zero, value)); }

        /// <summary>Gives the element a solid; its faces and edges get references to the element.</summary>
        internal void AddSolid(Solid solid)
        {
            HasGeometry = true;
            if (this is FamilyInstance instance)
                m_geometry.Add(new GeometryInstance(new[] { solid }, instance.GetTransform));
            else
                m_geometry.Add(solid);
            Refer(solid, m_geometry.Count - 1);
        }

        /// <summary>The element's solid at the index: its faces and edges get references to the element.</summary>
        private Solid Refer(Solid solid, int index)
        {
            solid.Owner = this;
            foreach (PlanarFace face in solid.Faces)
            {
                face.RefOwner = this;
                face.RefStable = $"{index}:{face.Index}:SURFACE";
            }
            foreach (Edge edge in solid.Edges)
            {
                edge.RefOwner = this;
                edge.RefStable = $"{index}:{edge.Index}:LINEAR";
            }
            return solid;
        }

        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            if (this is Viewport viewport)
                return viewport.GetBoxOnSheet();
            if (this is Structure.Rebar rebar)
                return rebar.GetBarsBox();
            var solids = GeometryObjects.OfType<Solid>().Concat(m_geometry.OfType<GeometryInstance>().SelectMany(g => g.GetInstanceGeometry().OfType<Solid>()));
            var boxes = solids.Select(s => s.GetBoundingBox()).Where(b => b != null).ToList();
            if (boxes.Count == 0) return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(boxes.Min(b => b.Min.X), boxes.Min(b => b.Min.Y), boxes.Min(b => b.Min.Z)),
                Max = new XYZ(boxes.Max(b => b.Max.X), boxes.Max(b => b.Max.Y), boxes.Max(b => b.Max.Z))
            };
        }

        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            if (reference == null || reference.ElementId != Id || reference.Stable == null) return null;
            string[] parts = reference.Stable.Split(':');
            List<GeometryObject> geometry = GeometryObjects;
            if (parts.Length < 3 || !int.TryParse(parts[0], out int geom) || !int.TryParse(parts[1], out int index) || geom >= geometry.Count) return null;
            Solid solid = geometry[geom] as Solid ?? (geometry[geom] as GeometryInstance)?.GetSymbolGeometry().OfType<Solid>().FirstOrDefault();
            if (solid == null) return null;
            return parts[2] == "SURFACE" ? (index < solid.Faces.Size ? solid.Faces[index] : null)
                 : (GeometryObject)(index < solid.Edges.Size ? solid.Edges[index] : null);
        }
    }

    public partial class SketchPlane
    {
        public Plane Plane { get; private set; }
        public Plane GetPlane() => Plane;

        public static SketchPlane Create(Document document, Plane plane)
        {
            document.CheckModifiable();
            return document.AddElement(new SketchPlane { Plane = plane, Name = "Sketch plane" });
        }
    }

    public class CurveElement : Element
    {
        public Curve GeometryCurve { get; internal set; }
        public SketchPlane SketchPlane { get; internal set; }
    }

    public class ModelCurve : CurveElement { }

    public class ModelArc : ModelCurve { }

    public class ModelCurveArray : APIObject, System.Collections.IEnumerable
    {
        private readonly List<ModelCurve> m_items = new List<ModelCurve>();
        public int Size => m_items.Count;
        public bool IsEmpty => m_items.Count == 0;
        public void Append(ModelCurve item) => m_items.Add(item);
        public System.Collections.IEnumerator GetEnumerator() => m_items.GetEnumerator();
    }

    public partial class Document
    {
        private Autodesk.Revit.Creation.Document m_create;
        public Autodesk.Revit.Creation.Document Create => m_create ?? (m_create = new Autodesk.Revit.Creation.Document(this));
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        private readonly Autodesk.Revit.DB.Document m_document;
        internal Document(Autodesk.Revit.DB.Document document) { m_document = document; }

        /// <summary>A model line or arc on the sketch plane; the curve must lie in the plane.</summary>
        public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane)
        {
            m_document.CheckModifiable();
            Plane plane = sketchPlane.GetPlane();
            foreach (XYZ p in geometryCurve.Tessellate())
            {
                plane.Project(p, out UV _, out double distance);
                if (distance > 1e-6)
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The curve is not in the sketch plane.", nameof(geometryCurve));
            }
            ModelCurve curve = geometryCurve is Line ? new ModelLine() : geometryCurve is Arc ? new ModelArc() : new ModelCurve();
            curve.GeometryCurve = geometryCurve;
            curve.SketchPlane = sketchPlane;
            curve.Category = m_document.GetCategory(BuiltInCategory.OST_Lines);
            m_document.AddElement(curve);
            geometryCurve.Reference = new Reference(curve);
            return curve;
        }

        public ModelCurveArray NewModelCurveArray(CurveArray geometryCurveArray, SketchPlane sketchPlane)
        {
            var array = new ModelCurveArray();
            foreach (Curve c in geometryCurveArray)
                array.Append(NewModelCurve(c, sketchPlane));
            return array;
        }
    }
}
