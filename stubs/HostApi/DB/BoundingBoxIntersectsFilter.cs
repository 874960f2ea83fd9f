// Stand-in for the host API's BoundingBoxIntersectsFilter: passes the elements whose bounding box
// meets an outline.
namespace Autodesk.Revit.DB
{
    public class BoundingBoxIntersectsFilter : ElementFilter
    {
        private readonly Outline m_outline;
        public BoundingBoxIntersectsFilter(Outline outline) : this(outline, false) { }
        public BoundingBoxIntersectsFilter(Outline outline, bool inverted) { m_outline = outline; Inverted = inverted; }
        internal override bool Matches(Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            if (box == null) return false;
            XYZ lo = m_outline.MinimumPoint, hi = m_outline.MaximumPoint;
            return box.Min.X <= hi.X && box.Max.X >= lo.X && box.Min.Y <= hi.Y && box.Max.Y >= lo.Y && box.Min.Z <= hi.Z && box.Max.Z >= lo.Z;
        }
    }
}
