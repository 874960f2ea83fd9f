// Stand-in for the host API's direct shapes: DirectShapeType (a type holding shapes per kind of
// view), DirectShape (an element of a category with its shape and options), DirectShapeLibrary
// (definitions registered by key in a document, from which instances take their geometry),
// ViewShapeBuilder and the options classes. Geometry is kept as given; instances get their
// definition's type geometry transformed. A type's SetShape replaces its whole shape (every kind
// of view), AppendShape adds to the shape of one kind of view.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum DirectShapeTargetViewType { Default, DrawingArea3d = Default, FloorPlanOrCeilingPlan }

    public enum PresentationTypeInternal { Default, GenericWithCurvesAndPoints }

    public class DirectShapeTypeOptions
    {
        public bool AllowDuplicateNames { get; set; } = true;
    }

    public class DirectShapeOptions
    {
        public bool AllowsChangeTypeId { get; set; } = true;
        public bool AllowsCopy { get; set; } = true;
        public bool AllowsLock { get; set; } = true;
        public bool AllowsMove { get; set; } = true;
        public bool AllowsTagAlongCurve { get; set; }
        public PresentationTypeInternal PresentationType { get; set; }

        internal DirectShapeOptions Copy() => (DirectShapeOptions)MemberwiseClone();
    }

    public class ViewShapeBuilder
    {
        private readonly List<GeometryObject> m_shape = new List<GeometryObject>();

        public ViewShapeBuilder(DirectShapeTargetViewType viewType) { ViewType = viewType; }

        public DirectShapeTargetViewType ViewType { get; }
        public void AddCurve(Curve curve) => m_shape.Add(curve ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("curve"));
        public void AddPoint(Point point) => m_shape.Add(point ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("point"));
        internal IList<GeometryObject> Shape => m_shape.ToList();
    }

    public class DirectShapeType : ElementType
    {
        /// <summary>The shape of the type for each kind of view.</summary>
        internal readonly Dictionary<DirectShapeTargetViewType, List<GeometryObject>> Shapes = new Dictionary<DirectShapeTargetViewType, List<GeometryObject>>();

        public static DirectShapeType Create(Document document, string name, ElementId categoryId, DirectShapeTypeOptions options)
        {
            document.CheckModifiable();
            string unique = name;
            if (options != null && !options.AllowDuplicateNames)
                for (int i = 2; document.Elements.OfType<DirectShapeType>().Any(t => t.Name == unique); i++)
                    unique = name + " " + i;
            var type = new DirectShapeType { Name = unique, Category = Category.GetCategory(document, categoryId) };
            return document.AddElement(type);
        }

        public void AppendShape(IList<GeometryObject> shape, DirectShapeTargetViewType viewType)
        {
            Document?.CheckModifiable();
            if (!Shapes.TryGetValue(viewType, out List<GeometryObject> list))
                Shapes[viewType] = list = new List<GeometryObject>();
            list.AddRange(shape);
            Document?.NoteModified(Id);
        }

        public void SetShape(IList<GeometryObject> shape)
        {
            Document?.CheckModifiable();
            Shapes.Clear();
            Shapes[DirectShapeTargetViewType.DrawingArea3d] = shape.ToList();
            Document?.NoteModified(Id);
        }

        public void SetShape(ViewShapeBuilder builder)
        {
            Document?.CheckModifiable();
            Shapes.Clear();
            Shapes[builder.ViewType] = builder.Shape.ToList();
            Document?.NoteModified(Id);
        }
    }

    public class DirectShape : Element
    {
        private DirectShapeOptions m_options = new DirectShapeOptions();

        internal List<GeometryObject> Shape { get; private set; } = new List<GeometryObject>();

        public string ApplicationId { get; set; } = string.Empty;
        public string ApplicationDataId { get; set; } = string.Empty;

        public DirectShapeOptions GetOptions() => m_options.Copy();
        public void SetOptions(DirectShapeOptions options) { Document?.CheckModifiable(); m_options = options.Copy(); }

        /// <summary>
        /// This stub keeps any geometry as given; Revit checks the shape and throws for geometry a
        /// direct shape cannot hold.
        /// </summary>
        public void SetShape(IList<GeometryObject> shape)
        {
            Document?.CheckModifiable();
            Shape = shape.ToList();
            Document?.NoteModified(Id);
        }

        /// <summary>The 3D geometry of the library definition of that key, transformed.</summary>
        public static IList<GeometryObject> CreateGeometryInstance(Document document, string definitionId, Transform trf)
        {
            ElementId typeId = DirectShapeLibrary.GetDirectShapeLibrary(document).FindDefinitionType(definitionId);
            if (!(document.GetElement(typeId) is DirectShapeType type))
                throw new Autodesk.Revit.Exceptions.ArgumentException("No definition with this id is in the library.", "definitionId");
            return Transformed(type, trf);
        }

        public static DirectShape CreateElementInstance(Document document, ElementId typeId, ElementId categoryId, string definitionId, Transform trf)
        {
            document.CheckModifiable();
            if (!(document.GetElement(typeId) is DirectShapeType type))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The type is not a direct shape type.", "typeId");
            if (DirectShapeLibrary.GetDirectShapeLibrary(document).FindDefinitionType(definitionId) == ElementId.InvalidElementId)
                throw new Autodesk.Revit.Exceptions.ArgumentException("No definition with this id is in the library.", "definitionId");
            var shape = new DirectShape { Category = Category.GetCategory(document, categoryId), TypeId = typeId };
            shape.Shape = Transformed(type, trf).ToList();
            return document.AddElement(shape);
        }

        private static IList<GeometryObject> Transformed(DirectShapeType type, Transform trf)
        {
            type.Shapes.TryGetValue(DirectShapeTargetViewType.DrawingArea3d, out List<GeometryObject> shape);
            return (shape ?? new List<GeometryObject>()).Select(g => g is Curve c ? c.CreateTransformed(trf) : g is Point p ? Point.Create(trf.OfPoint(p.Coord)) : g).ToList();
        }
    }

    public class DirectShapeLibrary
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Document, DirectShapeLibrary> s_libraries = new System.Runtime.CompilerServices.ConditionalWeakTable<Document, DirectShapeLibrary>();
        private readonly Dictionary<string, ElementId> m_definitions = new Dictionary<string, ElementId>();

        public static DirectShapeLibrary GetDirectShapeLibrary(Document document) => s_libraries.GetValue(document, d => new DirectShapeLibrary());

        public void AddDefinitionType(string id, ElementId typeId)
        {
            if (m_definitions.ContainsKey(id))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A definition with this id is already in the library.", "id");
            m_definitions[id] = typeId;
        }

        public ElementId FindDefinitionType(string id) => m_definitions.TryGetValue(id, out ElementId typeId) ? typeId : ElementId.InvalidElementId;
    }
}
