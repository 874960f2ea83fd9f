using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO;

/// <summary>
/// Reinforcement for plain wall openings; the opening element is an Opening, not a family instance.
/// </summary>
public class ItUpdateOpening(Document doc) : ItUpdateOpeningBase(doc)
{
    protected override IEnumerable<ElementId> createReinforcementImpl(
      Element openElem,
      ItOpeningBase openBaseData,
      Wall wall)
    {
        Opening opening = openElem as Opening;
        ItOpening itOpening = openBaseData as ItOpening;
        List<ElementId> elementIdList = new List<ElementId>();
        // A null wall, a non-Opening element or data of another type gives an empty result instead
        // of an exception.
        if (wall.isValid() && opening.isValid() && itOpening.isNotNull())
        {
            // The three reinforcement kinds are independent; any combination may be configured,
            // and each adds its own ids.
            if (itOpening.reinfTypeOpening != null)
            {
                IEnumerable<ElementId> elementIds = itOpening.reinfTypeOpening.createReinforcement(opening, wall);
                elementIdList.AddRange(elementIds);
            }
            if (itOpening.reinfTypeLintel != null)
            {
                IEnumerable<ElementId> elementIds = itOpening.reinfTypeLintel.createReinforcement(opening, wall);
                elementIdList.AddRange(elementIds);
            }
            if (itOpening.reinfTypeLintelGirder != null)
            {
                IEnumerable<ElementId> elementIds = itOpening.reinfTypeLintelGirder.createReinforcement(opening, wall);
                elementIdList.AddRange(elementIds);
            }
        }
        else
            return Enumerable.Empty<ElementId>();
        return (IEnumerable<ElementId>)elementIdList;
    }
}
