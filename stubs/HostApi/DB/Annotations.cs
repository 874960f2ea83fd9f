// Stand-in for the host API's annotation and sheet elements: dimensions, text notes, tags,
// annotation symbols, model lines, sketch planes, 3D views and sheets, with the enums they use.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum DimensionStyleType { Linear, Angular, Radial, ArcLength, SpotElevation, SpotCoordinate, Diameter }
    public enum PlanViewDirection { Down, Up }
    public enum HorizontalTextAlignment { Left, Center, Right }
    public enum VerticalTextAlignment { Top, Middle, Bottom }
    public enum TagMode { TM_ADDBY_CATEGORY, TM_ADDBY_MULTICATEGORY, TM_ADDBY_MATERIAL }
    public enum TagOrientation { Horizontal, Vertical, AnyModelDirection }

    public class DimensionType : ElementType
    {
        public DimensionStyleType StyleType { get; internal set; } = DimensionStyleType.Linear;
    }

    public class Dimension : Element
    {
        public DimensionType DimensionType
        {
            get => Document?.GetElement(TypeId) as DimensionType;
            set
            {
                if (value == null || (DimensionType != null && value.StyleType != DimensionType.StyleType))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The dimension type does not fit the dimension.", nameof(value));
                ChangeTypeId(value.Id);
            }
        }
        /// <summary>The dimension line (unbound) and the references it measures between.</summary>
        public Curve Curve { get; internal set; }
        public ReferenceArray References { get; } = new ReferenceArray();
        public View View => Document?.GetElement(OwnerViewId) as View;

        /// <summary>The distance between the first and last reference point along the line, when the references have points.</summary>
        public double? Value
        {
            get
            {
                if (m_value.HasValue || !(Curve is Line line))
                    return m_value;
                List<XYZ> points = References.Select(r => r.GlobalPoint).Where(p => p != null).ToList();
                if (points.Count < 2) return null;
                IEnumerable<double> along = points.Select(p => (p - line.Origin).DotProduct(line.Direction));
                return along.Max() - along.Min();
            }
            internal set => m_value = value;
        }
        private double? m_value;
        /// <summary>Whether the dimension can hold its references at their distance (a linear one can).</summary>
        public bool CanBeLocked() => DimensionType == null || DimensionType.StyleType == DimensionStyleType.Linear;
        public bool IsLocked { get; set; }
    }

    public class TextNoteType : ElementType { }

    public class TextNote : Element
    {
        public string Text { get; set; } = string.Empty;
        public XYZ Coord { get; set; } = XYZ.Zero;
        /// <summary>The direction the text runs in (the view's right direction until rotated).</summary>
        public XYZ BaseDirection { get; internal set; } = XYZ.BasisX;
        public HorizontalTextAlignment HorizontalAlignment { get; set; } = HorizontalTextAlignment.Left;
        public VerticalTextAlignment VerticalAlignment { get; set; } = VerticalTextAlignment.Top;
        /// <summary>Width and height on paper (feet): about 2 mm a character and 2.5 mm a line unless set.</summary>
        public double Width { get => m_width ?? (Text ?? string.Empty).Split('\n').Max(l => l.Length) * 0.00656; set => m_width = value; }
        public double Height => (Text ?? string.Empty).Split('\n').Length * 0.0082;
        private double? m_width;

        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, ElementId typeId)
        {
            document.CheckModifiable();
            if (!(document.GetElement(viewId) is View view))
                throw new Autodesk.Revit.Exceptions.ArgumentException("viewId is not a view.", nameof(viewId));
            var note = new TextNote { Text = text, Coord = position, BaseDirection = view.RightDirection, TypeId = typeId ?? ElementId.InvalidElementId, OwnerViewId = viewId };
            note.Category = document.GetCategory(BuiltInCategory.OST_TextNotes);
            return document.AddElement(note);
        }
    }

    public class IndependentTag : Element
    {
        internal Reference TaggedReference { get; set; }
        public XYZ TagHeadPosition { get; set; } = XYZ.Zero;
        internal bool HasLeader { get; set; }
        public TagOrientation TagOrientation { get; set; }

        public static IndependentTag Create(Document document, ElementId ownerDBViewId, Reference referenceToTag, bool addLeader, TagMode tagMode, TagOrientation tagOrientation, XYZ pnt)
        {
            document.CheckModifiable();
            if (!(document.GetElement(ownerDBViewId) is View))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The owner view is not a view.", nameof(ownerDBViewId));
            var tag = new IndependentTag { TaggedReference = referenceToTag, HasLeader = addLeader, TagOrientation = tagOrientation, TagHeadPosition = pnt, OwnerViewId = ownerDBViewId };
            return document.AddElement(tag);
        }
    }

    public class AnnotationSymbol : FamilyInstance { }

    public partial class SketchPlane : Element { }

    public class ModelLine : ModelCurve { }

    public partial class View3D : View
    {
        public bool IsPerspective { get; internal set; }
    }

    public partial class ViewSheet : View
    {
        public string SheetNumber { get; set; } = string.Empty;

        /// <summary>Places an instance of the title block symbol on the sheet (none for an invalid id).</summary>
        internal void PlaceTitleBlock(ElementId titleBlockId)
        {
            if (!(Document.GetElement(titleBlockId) is FamilySymbol symbol)) return;
            Document.AddElement(new FamilyInstance { TypeId = symbol.Id, OwnerViewId = Id, Category = symbol.Category, Name = symbol.Name }).PlaceNestedComponents();
        }

        /// <summary>The sheet's extents: from the origin, the width and height of its title block's type
        /// (parameters SHEET_WIDTH and SHEET_HEIGHT); an empty box on a sheet without title block.</summary>
        public BoundingBoxUV Outline
        {
            get
            {
                FamilySymbol titleBlock = Document.Elements.OfType<FamilyInstance>()
                    .FirstOrDefault(i => i.OwnerViewId == Id && i.Category?.Id == new ElementId(BuiltInCategory.OST_TitleBlocks))?.Symbol;
                if (titleBlock == null) return new BoundingBoxUV();
                return new BoundingBoxUV(0, 0, titleBlock.get_Parameter(BuiltInParameter.SHEET_WIDTH)?.AsDouble() ?? 0,
                                         titleBlock.get_Parameter(BuiltInParameter.SHEET_HEIGHT)?.AsDouble() ?? 0);
            }
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public partial class Document
    {
        /// <summary>A linear dimension in the view along the line, measuring between the references.</summary>
        public Dimension NewDimension(View view, Line line, ReferenceArray references)
        {
            m_document.CheckModifiable();
            if (references == null || references.Size < 2)
                throw new Autodesk.Revit.Exceptions.ArgumentException("A dimension needs two references at least.", nameof(references));
            var dimension = new Dimension { Curve = line, OwnerViewId = view.Id };
            foreach (Reference r in references) dimension.References.Append(r);
            dimension.Category = m_document.GetCategory(BuiltInCategory.OST_Dimensions);
            return m_document.AddElement(dimension);
        }
    }
}
