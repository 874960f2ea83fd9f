// Stand-in for more of the host API's element filters: instances of a family type, elements of any
// of several classes, and elements whose solids meet a given solid (a vertex of one inside the
// other, or their boxes' centres inside each other); and FilteredElementCollector.OwnedByView.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class FamilyInstanceFilter : ElementFilter
    {
        private readonly ElementId m_symbolId;
        public FamilyInstanceFilter(Document document, ElementId familySymbolId)
        {
            if (!(document.GetElement(familySymbolId) is FamilySymbol))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The id is not a family symbol.", nameof(familySymbolId));
            m_symbolId = familySymbolId;
        }
        internal override bool Matches(Element element) => element is FamilyInstance && element.TypeId == m_symbolId;
    }

    public class ElementMulticlassFilter : ElementFilter
    {
        private readonly List<Type> m_types;
        public ElementMulticlassFilter(IList<Type> typeList) : this(typeList, false) { }
        public ElementMulticlassFilter(IList<Type> typeList, bool inverted) { m_types = typeList.ToList(); Inverted = inverted; }
        internal override bool Matches(Element element) => m_types.Any(t => t.IsInstanceOfType(element));
    }

    public class ElementIntersectsSolidFilter : ElementFilter
    {
        private readonly Solid m_solid;
        public ElementIntersectsSolidFilter(Solid solid) : this(solid, false) { }
        public ElementIntersectsSolidFilter(Solid solid, bool inverted) { m_solid = solid; Inverted = inverted; }

        /// <summary>
        /// This stub approximates intersection from vertex, box-centre and edge tests, so it can
        /// miss some overlaps; Revit tests the solids' actual geometry.
        /// </summary>
        internal override bool Matches(Element element)
        {
            foreach (Solid other in Solids(element))
            {
                if (other.FaceLoops.SelectMany(f => f.SelectMany(l => l)).Any(m_solid.Contains)
                    || m_solid.FaceLoops.SelectMany(f => f.SelectMany(l => l)).Any(other.Contains)
                    || other.Contains(m_solid.ComputeCentroid()) || m_solid.Contains(other.ComputeCentroid()))
                    return true;
                foreach (Edge edge in other.Edges)
                    if (m_solid.IntersectWithCurve(edge.AsCurve(), new SolidCurveIntersectionOptions()).SegmentCount > 0)
                        return true;
            }
            return false;
        }

        private static IEnumerable<Solid> Solids(Element element) =>
            element.GeometryObjects.OfType<Solid>().Concat(element.GeometryObjects.OfType<GeometryInstance>().SelectMany(g => g.GetInstanceGeometry().OfType<Solid>()));
    }

    public partial class FilteredElementCollector
    {
        public FilteredElementCollector OwnedByView(ElementId viewId) => Where(e => e.OwnerViewId == viewId);
    }
}
