// Stand-in for the host API's BoundingBoxContainsPointFilter: passes the elements whose bounding
// box holds a point.
namespace Autodesk.Revit.DB
{
    public class BoundingBoxContainsPointFilter : ElementFilter
    {
        private readonly XYZ m_point;
        public BoundingBoxContainsPointFilter(XYZ point) : this(point, false) { }
        public BoundingBoxContainsPointFilter(XYZ point, bool inverted) { m_point = point; Inverted = inverted; }
        internal override bool Matches(Element element)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            if (box == null) return false;
            return box.Min.X <= m_point.X && m_point.X <= box.Max.X && box.Min.Y <= m_point.Y && m_point.Y <= box.Max.Y && box.Min.Z <= m_point.Z && m_point.Z <= box.Max.Z;
        }
    }
}
