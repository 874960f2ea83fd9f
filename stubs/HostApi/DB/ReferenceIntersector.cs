// Stand-in for the host API's ReferenceIntersector: casts a ray from a point and finds where it
// meets the faces of the elements' solids (face references) and passes through their edges (edge
// references), nearest first, each reference with the point hit; elements without solids are met
// by their boxes, parts that were divided again are passed by.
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
        public FindReferenceTarget TargetType { get; set; } = FindReferenceTarget.Element;

        public IList<ReferenceWithContext> Find(XYZ origin, XYZ direction)
        {
            var hits = new List<ReferenceWithContext>();
            XYZ dir = direction.Normalize();
            bool faces = TargetType != FindReferenceTarget.Edge && TargetType != FindReferenceTarget.Curve;
            bool edges = TargetType == FindReferenceTarget.Edge || TargetType == FindReferenceTarget.Element || TargetType == FindReferenceTarget.All;
            foreach (Element element in View.Document.Elements)
            {
                // A part divided into parts of its own is not shown, only its parts are.
                if (element is View || element is ElementType || (m_filter != null && !m_filter.PassesFilter(element))
                    || (element is Part && PartUtils.HasAssociatedParts(View.Document, element.Id))) continue;
                List<Solid> solids = element.GeometryObjects.OfType<Solid>().ToList();
                if (solids.Count == 0)
                {
                    if (faces && HitBox(element, origin, dir) is double t)
                        hits.Add(new ReferenceWithContext(new Reference(element) { GlobalPoint = origin + dir * t }, t));
                    continue;
                }
                foreach (Solid solid in solids)
                {
                    if (faces)
                        foreach (PlanarFace f in solid.Faces)
                        {
                            double den = f.FaceNormal.DotProduct(dir);
                            if (System.Math.Abs(den) < 1e-12) continue;
                            double t = f.FaceNormal.DotProduct(f.Origin - origin) / den;
                            XYZ p = origin + dir * t;
                            if (t >= 0 && f.IsInside(f.ToUV(p)) && f.Reference != null)
                                hits.Add(new ReferenceWithContext(new Reference(element.Id, f.Reference.Stable) { GlobalPoint = p }, t));
                        }
                    if (edges)
                        foreach (Edge e in solid.Edges)
                            if (e.Reference != null && HitSegment(e.AsCurve(), origin, dir) is double t)
                                hits.Add(new ReferenceWithContext(new Reference(element.Id, e.Reference.Stable) { GlobalPoint = origin + dir * t }, t));
                }
            }
            return hits.OrderBy(h => h.Proximity).ToList();
        }

        public ReferenceWithContext FindNearest(XYZ origin, XYZ direction) => Find(origin, direction).FirstOrDefault();

        /// <summary>Where the ray passes through the segment (closer than a thousandth of a foot), as the distance along the ray.</summary>
        private static double? HitSegment(Curve curve, XYZ origin, XYZ dir)
        {
            XYZ a = curve.GetEndPoint(0), b = curve.GetEndPoint(1), u = b - a;
            XYZ w = origin - a;
            double uu = u.DotProduct(u), ud = u.DotProduct(dir), uw = u.DotProduct(w), dw = dir.DotProduct(w);
            double den = uu - ud * ud;
            if (uu < 1e-12 || System.Math.Abs(den) < 1e-12) return null; // parallel to the ray
            double s = (uw - ud * dw) / den, t = (ud * uw - uu * dw) / den;
            if (s < -1e-9 || s > 1 + 1e-9 || t < 0) return null;
            return (a + u * s).DistanceTo(origin + dir * t) < 1e-3 ? t : (double?)null;
        }

        /// <summary>Slab test of the ray against the element's box.</summary>
        private static double? HitBox(Element element, XYZ origin, XYZ dir)
        {
            BoundingBoxXYZ box = element.get_BoundingBox(null);
            if (box == null) return null;
            double tMin = 0.0, tMax = double.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                double o = origin[i], d = dir[i], lo = box.Min[i], hi = box.Max[i];
                if (System.Math.Abs(d) < 1e-12) { if (o < lo || o > hi) return null; continue; }
                double t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { double t = t1; t1 = t2; t2 = t; }
                tMin = System.Math.Max(tMin, t1); tMax = System.Math.Min(tMax, t2);
                if (tMin > tMax) return null;
            }
            return tMin;
        }
    }
}
