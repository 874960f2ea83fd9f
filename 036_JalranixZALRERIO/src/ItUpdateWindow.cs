/*
 * Supplies the window-specific reinforcement step for the opening base class. The element must be
 * a family instance and the data an ItWindow. Opening, lintel and lintel-girder reinforcement
 * types are applied in that order, each only when set, and every created id is added to one list.
 * If the wall, element or window data check fails, the result is an empty sequence.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Linq;

namespace Jalranix.ZALRERIO;

public class ItUpdateWindow(Document doc) : ItUpdateOpeningBase(doc)
{
    protected override IEnumerable<ElementId> createReinforcementImpl(
      Element openElem,
      ItOpeningBase openBaseData,
      Wall wall)
    {
        // Failed casts produce null instead of an exception, leaving the decision to the check
        // below.
        FamilyInstance familyInstance = openElem as FamilyInstance;
        ItWindow itWindow = openBaseData as ItWindow;
        List<ElementId> elementIdList = new List<ElementId>();
        if (wall.isValid() && familyInstance.isValid() && itWindow.isNotNull())
        {
            // Each set type adds its ids; unset types are skipped without affecting the others.
            if (itWindow.reinfTypeOpening != null)
            {
                elementIdList.AddRange(itWindow.reinfTypeOpening.createReinforcement(familyInstance, wall));
            }
            if (itWindow.reinfTypeLintel != null)
            {
                elementIdList.AddRange(itWindow.reinfTypeLintel.createReinforcement(familyInstance, wall));
            }
            if (itWindow.reinfTypeLintelGirder != null)
            {
                elementIdList.AddRange(itWindow.reinfTypeLintelGirder.createReinforcement(familyInstance, wall));
            }
        }
        else
            return Enumerable.Empty<ElementId>();
        return elementIdList;
    }
}
