/*
 * Supplies the reinforcement step for Revit Opening elements to the opening base class, which
 * calls it inside its transaction. The data must be an ItOpening. Opening, lintel and
 * lintel-girder reinforcement types are applied in that order when set, and their ids are
 * collected into one list. A failed wall, opening or data check returns an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO;

public class ItUpdateOpening(Document doc) : ItUpdateOpeningBase(doc)
{
    protected override IEnumerable<ElementId> createReinforcementImpl(
      Element openElem,
      ItOpeningBase openBaseData,
      Wall wall)
    {
        // The as-casts yield null for other element or data kinds instead of throwing.
        Opening opening = openElem as Opening;
        ItOpening itOpening = openBaseData as ItOpening;
        List<ElementId> elementIdList = new List<ElementId>();
        if (wall.isValid() && opening.isValid() && itOpening.isNotNull())
        {
            if (itOpening.reinfTypeOpening != null)
            {
                elementIdList.AddRange(itOpening.reinfTypeOpening.createReinforcement(opening, wall));
            }
            // Types are independent; an opening may get any subset of the three.
            if (itOpening.reinfTypeLintel != null)
            {
                elementIdList.AddRange(itOpening.reinfTypeLintel.createReinforcement(opening, wall));
            }
            if (itOpening.reinfTypeLintelGirder != null)
            {
                elementIdList.AddRange(itOpening.reinfTypeLintelGirder.createReinforcement(opening, wall));
            }
        }
        else
            return Enumerable.Empty<ElementId>();
        return elementIdList;
    }
}
