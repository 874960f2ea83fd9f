using System.Collections.Generic;
using Autodesk.Revit.DB.Structure;
using RalraNia;
using Autodesk.Revit.DB;
using System.Linq;

namespace Jalranix.ZALRERIO;

public class ItUpdateOpeningBase : ItUpdate
{
    public ItUpdateOpeningBase(Document doc) : base(doc, ProductType.None)
    {
    }

    public IEnumerable<ElementId> createReinforcement(ItToDo todo)
    {
        ItOpeningBase data = todo.elemInfo.data as ItOpeningBase;
        RevitElement<Element> elem = todo.elemInfo.elem;
        List<ElementId> elementIdList = new List<ElementId>();
        if (elem != null && data is not null)
        {
            Element host = elem.Element.getHost();
            // Elements without a host get no reinforcement and no transaction is opened.
            if (host == null)
                return Enumerable.Empty<ElementId>();
            // A host that is not a wall gives a null wall and still goes on; only a wall that is
            // not structural is skipped here.
            Wall wall = host as Wall;
            if (wall != null && (!wall.isStructural()))
                return Enumerable.Empty<ElementId>();
            using (ItTransaction itTransaction = ItTransactionManager.Instance.start(todo.doc, Localisation.Localise("ZALRERIO Create Opening Reinforcement"), null))
            {
                // Creation runs inside the transaction so all new elements are committed together;
                // the ids join the result only after the commit returns.
                IEnumerable<ElementId> elementIds = this.createReinforcementImpl((Element)elem, data, wall);
                itTransaction.commit();
                elementIdList.AddRange(elementIds);
            }
        }
        // Empty when the element or its opening data is missing.
        return elementIdList;
    }

    public ItUpdate.Result resetReinforcement(ItToDo todo)
    {
        Element elem = (Element)todo.elemInfo.elem;
        ItOpeningBase data = todo.elemInfo.data as ItOpeningBase;
        if (elem != null && data is not null)
        {
            ElementFilter reinforcementFilter = this.getOpeningReinforcementFilter(elem, data);
            FilteredElementCollector elementCollector = new FilteredElementCollector(todo.doc);
            elementCollector.WhereElementIsNotElementType();
            elementCollector.WherePasses(reinforcementFilter);
            IList<Element> elements = elementCollector.ToElements();
            List<ElementId> removeElemIds = new List<ElementId>();
            foreach (Element element in elements)
            {
                // Only elements whose stored ItReinforcement names this element's unique id as
                // owner are removed, so reinforcement of other openings in the same wall stays.
                ItReinforcement itReinforcement = element.load<ItReinforcement>(ItBase.guid, false);
                if (itReinforcement != null && itReinforcement.uniqueOwner == elem.UniqueId)
                    removeElemIds.Add(element.Id);
            }
            // With no owned reinforcement found, nothing is deleted or recreated and no
            // transaction is opened.
            if (removeElemIds.none<ElementId>())
                return ItUpdate.Result.Ok;
            using (ItTransaction itTransaction = ItTransactionManager.Instance.start(todo.doc, Localisation.Localise("ZALRERIO Reset Opening Reinforcement"), null))
            {
                // Deleting comes before the host check, so the old reinforcement of an opening in
                // a non-structural wall is still removed and the result is Skipped.
                this.doc.Delete(removeElemIds);
                Wall wall = elem.getHost() as Wall;
                if (wall != null && (!wall.isStructural()))
                {
                    itTransaction.commit();
                    return ItUpdate.Result.Skipped;
                }
                // The new ids are not used here, unlike in createReinforcement.
                this.createReinforcementImpl(elem, data, wall);
                itTransaction.commit();
                return ItUpdate.Result.Ok;
            }
        }
        return ItUpdate.Result.Ok;
    }

    private ElementFilter getOpeningReinforcementFilter(Element openElem, ItOpeningBase openData)
    {
        ElementFilter reinfElementTypeFilter = null;
        Element host = openElem.getHost();
        if (host != null)
        {
            // Without a host or a bounding box, the filter falls back to element type alone and
            // matches across the whole document.
            BoundingBoxXYZ boundingBox = host.get_BoundingBox(null);
            if (boundingBox != null)
            {
                Outline outline = new Outline(boundingBox.Min, boundingBox.Max);
                BoundingBoxIntersectsFilter intersectsFilter = new BoundingBoxIntersectsFilter(outline);
                // The and-combination keeps only reinforcement of the right kind that touches the
                // host's box, which narrows the owner check in resetReinforcement.
                reinfElementTypeFilter = new LogicalAndFilter(ItUpdateOpeningBase.getReinfElementTypeFilter(this.doc, openData), intersectsFilter);
            }
        }
        if (reinfElementTypeFilter == null)
            reinfElementTypeFilter = ItUpdateOpeningBase.getReinfElementTypeFilter(this.doc, openData);
        return reinfElementTypeFilter;
    }

    private static ElementFilter getReinfElementTypeFilter(Document doc, ItOpeningBase openData)
    {
        ElementFilter classFilter = new ElementClassFilter(typeof(Rebar));
        ElementFilter lintelGirderFilter = ItUpdateOpeningBase.getLintelGirderFilter(doc, openData);
        // Rebar always matches; lintel-girder instances match only when their family type is
        // loaded.
        ElementFilter elementTypeFilter = lintelGirderFilter != null ? new LogicalOrFilter(classFilter, lintelGirderFilter) : classFilter;
        return elementTypeFilter;
    }

    private static ElementFilter getLintelGirderFilter(Document doc, ItOpeningBase openData)
    {
        if (openData == null || openData.reinfTypeLintelGirder == null)
            return null;
        string family = openData.reinfTypeLintelGirder.family;
        string familyType = openData.reinfTypeLintelGirder.familyType;
        // Null when that family type is not loaded, which leaves rebar as the only kind searched.
        FamilySymbol familySymbol = doc.findLoadedSymbol(family, familyType);
        if (familySymbol == null)
            return null;
        ElementFilter classFilter = new ElementClassFilter(typeof(FamilyInstance));
        ElementFilter categoryFilter = new ElementCategoryFilter(familySymbol.Category.Id);
        ElementFilter instanceFilter = new FamilyInstanceFilter(doc, familySymbol.Id);
        List<Autodesk.Revit.DB.ElementFilter> elementFilterList = new List<Autodesk.Revit.DB.ElementFilter>()
        {
            categoryFilter,
            classFilter,
            instanceFilter
        };
        // An instance must pass all three filters: the symbol's category, FamilyInstance class and
        // that exact symbol.
        ElementFilter elementFilter = new LogicalAndFilter(elementFilterList);
        return elementFilter;
    }

    protected virtual IEnumerable<ElementId> createReinforcementImpl(
      Element openElem,
      ItOpeningBase openData,
      Wall wall)
    {
        // Subclasses override this; the base creates nothing, so createReinforcement returns an
        // empty list for it.
        return Enumerable.Empty<ElementId>();
    }
}
