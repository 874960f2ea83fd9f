// Stand-in for the host API's ReferenceIntersector: casts a ray from a point and finds the
// elements' bounding boxes it meets, nearest first.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum FindReferenceTarget { Element, Mesh, Edge, Curve, Face, All }

    public class ReferenceIntersector
    {
        private readonly ElementFilter m_filter;
        public ReferenceIntersector(View3D view3d) { View = view3d; }
        public ReferenceIntersector(ElementFilter filter, FindReferenceTarget targetType, View3D view3d) { m_filter = filter; TargetType = targetType; View = view3d; }
        public View3D View { get; }
        public FindReferenceTarget TargetType { get; set; } = FindReferenceTarget.Face;

        public IList<ReferenceWithContext> Find(XYZ origin, XYZ direction)
        {
            var hits = new List<ReferenceWithContext>();
            XYZ dir = direction.Normalize();
            foreach (Element element in View.Document.Elements)
            {
                if (m_filter != null && !m_filter.PassesFilter(element)) continue;
                BoundingBoxXYZ box = element.get_BoundingBox(null);
                if (box == null) continue;
                // slab test of the ray against the box
                double tMin = 0.0, tMax = double.MaxValue;
                bool hit = true;
                for (int i = 0; i < 3 && hit; i++)
                {
                    double o = origin[i], d = dir[i], lo = box.Min[i], hi = box.Max[i];
                    if (System.Math.Abs(d) < 1e-12) { if (o < lo || o > hi) hit = false; continue; }
                    double t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { double t = t1; t1 = t2; t2 = t; }
                    tMin = System.Math.Max(tMin, t1); tMax = System.Math.Min(tMax, t2);
                    if (tMin > tMax) hit = false;
                }
                if (hit) hits.Add(new ReferenceWithContext(new Reference(element) { GlobalPoint = origin + dir * tMin }, tMin));
            }
            return hits.OrderBy(h => h.Proximity).ToList();
        }

        public ReferenceWithContext FindNearest(XYZ origin, XYZ direction) => Find(origin, direction).FirstOrDefault();
    }
}
