// Stand-in for the host API's custom export: CustomExporter walks a 3-D view of a stand-in Document
// and calls an IModelExportContext back for the view, each visible model element, the instances,
// faces, materials and meshes of its geometry, its curves and linked models, with the node types
// (ViewNode with CameraInfo, InstanceNode with SymbolGeometryId, LinkNode, FaceNode, MaterialNode,
// PolymeshTopology, CurveNode, ...) and RenderNodeAction. Meshes come from the faces' triangulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum RenderNodeAction { Proceed = 0, Skip = 1 }

    public interface IExportContext
    {
        bool Start();
        void Finish();
        bool IsCanceled();
        RenderNodeAction OnViewBegin(ViewNode node);
        void OnViewEnd(ElementId elementId);
        RenderNodeAction OnElementBegin(ElementId elementId);
        void OnElementEnd(ElementId elementId);
        RenderNodeAction OnInstanceBegin(InstanceNode node);
        void OnInstanceEnd(InstanceNode node);
        RenderNodeAction OnLinkBegin(LinkNode node);
        void OnLinkEnd(LinkNode node);
        RenderNodeAction OnFaceBegin(FaceNode node);
        void OnFaceEnd(FaceNode node);
        void OnLight(LightNode node);
        void OnRPC(RPCNode node);
        void OnMaterial(MaterialNode node);
        void OnPolymesh(PolymeshTopology node);
    }

    public interface IModelExportContext : IExportContext
    {
        RenderNodeAction OnCurve(CurveNode node);
        RenderNodeAction OnPolyline(PolylineNode node);
        RenderNodeAction OnPoint(PointNode node);
        void OnLineSegment(LineSegment segment);
        void OnPolylineSegments(PolylineSegments segments);
        void OnText(TextNode node);
    }

    public abstract class RenderNode : APIObject
    {
    }

    public class CameraInfo : APIObject
    {
        internal CameraInfo(View3D view)
        {
            IsPespective = view.IsPerspective;
            HorizontalExtent = view.HorizontalExtent;
            VerticalExtent = view.VerticalExtent;
            TargetDistance = view.TargetDistance;
        }
        public bool IsPespective { get; }
        public double HorizontalExtent { get; }
        public double VerticalExtent { get; }
        public double TargetDistance { get; }
    }

    public class ViewNode : RenderNode
    {
        private readonly View3D m_view;
        internal ViewNode(View3D view) { m_view = view; ViewId = view.Id; }
        public ElementId ViewId { get; }
        public CameraInfo GetCameraInfo() => new CameraInfo(m_view);
    }

    public class SymbolGeometryId : APIObject
    {
        private readonly string m_symbolUniqueId;
        private readonly int m_index;
        internal SymbolGeometryId(Element symbol, ElementId symbolId, int index)
        {
            SymbolId = symbolId; m_index = index;
            m_symbolUniqueId = symbol?.UniqueId ?? symbolId.Value.ToString();
        }
        public ElementId SymbolId { get; }
        /// <summary>The same text for every instance of the same symbol geometry.</summary>
        public string AsUniqueIdentifier() => m_symbolUniqueId + ":" + m_index;
    }

    public class InstanceNode : RenderNode
    {
        private readonly Transform m_transform;
        private readonly SymbolGeometryId m_symbolGeometryId;
        internal InstanceNode(SymbolGeometryId symbolGeometryId, Transform transform) { m_symbolGeometryId = symbolGeometryId; m_transform = transform; }
        public Transform GetTransform() => new Transform(m_transform);
        public SymbolGeometryId GetSymbolGeometryId() => m_symbolGeometryId;
    }

    public class LinkNode : InstanceNode
    {
        private readonly Document m_document;
        internal LinkNode(RevitLinkInstance link, Document document)
            : base(new SymbolGeometryId(link.Document.GetElement(link.GetTypeId()), link.GetTypeId(), 0), link.GetTotalTransform()) { m_document = document; }
        public Document GetDocument() => m_document;
    }

    public class FaceNode : RenderNode
    {
        private readonly Face m_face;
        internal FaceNode(Face face) { m_face = face; }
        public Face GetFace() => m_face;
    }

    public class MaterialNode : RenderNode
    {
        internal MaterialNode(ElementId materialId) { MaterialId = materialId; }
        public ElementId MaterialId { get; }
    }

    public class PolymeshFacet : APIObject
    {
        internal PolymeshFacet(int v1, int v2, int v3) { V1 = v1; V2 = v2; V3 = v3; }
        public int V1 { get; }
        public int V2 { get; }
        public int V3 { get; }
    }

    /// <summary>A face's triangulation: shared points and the triangles indexing them.</summary>
    public class PolymeshTopology : APIObject
    {
        private readonly List<XYZ> m_points = new List<XYZ>();
        private readonly List<PolymeshFacet> m_facets = new List<PolymeshFacet>();

        internal PolymeshTopology(Mesh mesh)
        {
            var index = new Dictionary<string, int>();
            int Point(XYZ p)
            {
                string key = p.ToString();
                if (!index.TryGetValue(key, out int i))
                {
                    index[key] = i = m_points.Count;
                    m_points.Add(p);
                }
                return i;
            }
            for (int t = 0; t < mesh.NumTriangles; t++)
            {
                MeshTriangle tri = mesh.get_Triangle(t);
                m_facets.Add(new PolymeshFacet(Point(tri.get_Vertex(0)), Point(tri.get_Vertex(1)), Point(tri.get_Vertex(2))));
            }
        }

        public IList<XYZ> GetPoints() => m_points.ToList();
        public IList<PolymeshFacet> GetFacets() => m_facets.ToList();
    }

    public class CurveNode : RenderNode
    {
        private readonly Curve m_curve;
        internal CurveNode(Curve curve) { m_curve = curve; }
        public Curve GetCurve() => m_curve;
    }

    public class LightNode : RenderNode { }
    public class RPCNode : RenderNode { }
    public class PolylineNode : RenderNode { }
    public class PointNode : RenderNode { }
    public class TextNode : RenderNode { }
    public class LineSegment : RenderNode { }
    public class PolylineSegments : RenderNode { }

    public class CustomExporter : IDisposable
    {
        private readonly Document m_document;
        private readonly IExportContext m_context;

        public CustomExporter(Document document, IExportContext context)
        {
            m_document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(document));
            m_context = context ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException(nameof(context));
        }

        /// <summary>Exports one 3-D view: the visible model elements of the view, each with its geometry.</summary>
        public void Export(View3D view)
        {
            if (view == null || view.Document != m_document)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The view is not a 3-D view of this document.", nameof(view));
            if (!m_context.Start())
                return;
            try
            {
                if (m_context.OnViewBegin(new ViewNode(view)) == RenderNodeAction.Proceed)
                {
                    ExportElements(m_document, view);
                    m_context.OnViewEnd(view.Id);
                }
            }
            finally
            {
                m_context.Finish();
            }
        }

        private void ExportElements(Document document, View3D view)
        {
            var options = new Options { View = view };
            foreach (Element element in document.Elements.Where(e => IsShown(e, view)).ToList())
            {
                if (m_context.IsCanceled())
                    return;
                if (m_context.OnElementBegin(element.Id) == RenderNodeAction.Proceed)
                {
                    if (element is RevitLinkInstance link && link.GetLinkDocument() is Document linked)
                    {
                        var node = new LinkNode(link, linked);
                        if (m_context.OnLinkBegin(node) == RenderNodeAction.Proceed)
                            ExportElements(linked, null);
                        m_context.OnLinkEnd(node);
                    }
                    else
                        ExportGeometry(element, element.get_Geometry(options));
                }
                m_context.OnElementEnd(element.Id);
            }
        }

        /// <summary>Model elements with geometry (rooms and spaces draw none in a 3-D view) and links.</summary>
        private static bool IsShown(Element e, View3D view) =>
            !(e is ElementType) && !(e is View) && !(e is SpatialElement) && (e.HasGeometry || e is RevitLinkInstance)
            && (view == null || (!e.IsHidden(view) && (e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == view.Id)));

        private void ExportGeometry(Element element, IEnumerable<GeometryObject> geometry)
        {
            if (geometry == null)
                return;
            int index = 0;
            foreach (GeometryObject g in geometry)
            {
                switch (g)
                {
                    case GeometryInstance instance:
                        var node = new InstanceNode(new SymbolGeometryId(element.Document.GetElement(element.GetTypeId()), element.GetTypeId(), index++), instance.Transform);
                        if (m_context.OnInstanceBegin(node) == RenderNodeAction.Proceed)
                            ExportGeometry(element, instance.GetSymbolGeometry());
                        m_context.OnInstanceEnd(node);
                        break;
                    case Solid solid:
                        ExportSolid(solid);
                        break;
                    case Curve curve when m_context is IModelExportContext model:
                        // OnCurve's answer is ignored and OnLineSegment is never raised. The host
                        // raises OnLineSegment only after OnCurve returns Proceed.
                        model.OnCurve(new CurveNode(curve));
                        break;
                }
            }
        }

        private void ExportSolid(Solid solid)
        {
            foreach (Face face in solid.Faces)
            {
                var node = new FaceNode(face);
                if (m_context.OnFaceBegin(node) == RenderNodeAction.Proceed)
                {
                    m_context.OnMaterial(new MaterialNode(face.MaterialElementId));
                    m_context.OnPolymesh(new PolymeshTopology(face.Triangulate()));
                }
                m_context.OnFaceEnd(node);
            }
        }

        /// <summary>
        /// This body is empty, while the host's Dispose frees the exporter's native resources.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>A placed linked model; the stand-in has no linked documents loaded unless code gives one.</summary>
    public class RevitLinkInstance : Instance
    {
        internal Document LinkDocument { get; set; }
        public Document GetLinkDocument() => LinkDocument;
    }

    public class Instance : Element
    {
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        /// <summary>
        /// This is only a translation to Origin, while the host's instance transform also carries
        /// the instance's rotation.
        /// </summary>
        public Transform GetTransform() => Transform.CreateTranslation(Origin);
        public Transform GetTotalTransform() => GetTransform();
    }

    public class ViewOrientation3D : APIObject
    {
        public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection)
        {
            EyePosition = eyePosition; UpDirection = upDirection; ForwardDirection = forwardDirection;
        }
        public XYZ EyePosition { get; }
        public XYZ UpDirection { get; }
        public XYZ ForwardDirection { get; }
    }

    public partial class View3D
    {
        /// <summary>The camera's extents and target distance (model fields "horizontalExtent", ...).</summary>
        internal double HorizontalExtent { get; set; } = 1;
        internal double VerticalExtent { get; set; } = 1;
        internal double TargetDistance { get; set; } = 1;
        private BoundingBoxXYZ m_sectionBox;

        /// <summary>The eye at the view's origin, looking against its view direction.</summary>
        public ViewOrientation3D GetOrientation() => new ViewOrientation3D(Origin, UpDirection, ViewDirection.Negate());
        public bool IsSectionBoxActive { get; set; }
        public BoundingBoxXYZ GetSectionBox() => m_sectionBox ?? new BoundingBoxXYZ { Enabled = false };
        public void SetSectionBox(BoundingBoxXYZ box) { m_sectionBox = box; IsSectionBoxActive = box != null; }
    }

    /// <summary>Cuts between elements: the ids the model file lists in an element's "cuttingSolids" and "cuttingVoids".</summary>
    public static class SolidSolidCutUtils
    {
        public static ICollection<ElementId> GetCuttingSolids(Element element) => element.CuttingIds(element.CuttingSolids);
    }

    public static class InstanceVoidCutUtils
    {
        public static ICollection<ElementId> GetCuttingVoidInstances(Element element) => element.CuttingIds(element.CuttingVoids);

        /// <summary>Lets the instance's voids cut the element (its id joins the element's cutting voids).</summary>
        public static void AddInstanceVoidCut(Document document, Element element, Element cuttingInstance) => AddInstanceVoidCut(document, element, cuttingInstance.Id);

        private static void AddInstanceVoidCut(Document document, Element element, ElementId cuttingInstanceId)
        {
            document.CheckModifiable();
            // Only the cutting element's class is checked here. The host also throws when the
            // element cannot be cut by a void or the instance has no unattached voids.
            if (!(document.GetElement(cuttingInstanceId) is FamilyInstance))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The cutting element is no family instance.", nameof(cuttingInstanceId));
            element.CuttingVoids = element.CuttingVoids ?? new List<long>();
            if (!element.CuttingVoids.Contains(cuttingInstanceId.Value))
                element.CuttingVoids.Add(cuttingInstanceId.Value);
            document.NoteModified(element.Id);
        }
    }

    public partial class Element
    {
        internal List<long> CuttingSolids { get; set; }
        internal List<long> CuttingVoids { get; set; }
        internal ICollection<ElementId> CuttingIds(List<long> ids) =>
            (ids ?? new List<long>()).Select(id => new ElementId(id)).Where(id => Document?.GetElement(id) != null).ToList();
    }
}
