/*
 * Supplies the door-specific reinforcement step for the opening base class. The element must be a
 * family instance and the data an ItDoor. Opening, lintel and lintel-girder reinforcement types
 * are applied in that order, each only when set, and the created ids are gathered into one list.
 * If the wall, element or door data check fails, the result is an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO;

public class ItUpdateDoor(Document doc) : ItUpdateOpeningBase(doc)
{
    protected override IEnumerable<ElementId> createReinforcementImpl(
      Element openElem,
      ItOpeningBase openBaseData,
      Wall wall)
    {
        // A cast that fails gives null here rather than throwing, so a wrong element kind or data
        // kind is left to the check below.
        FamilyInstance familyInstance = openElem as FamilyInstance;
        ItDoor itDoor = openBaseData as ItDoor;
        List<ElementId> elementIdList = new List<ElementId>();
        if (wall.isValid() && familyInstance.isValid() && itDoor.isNotNull())
        {
            // A reinforcement type left null adds nothing; the other types still run.
            if (itDoor.reinfTypeOpening != null)
            {
                elementIdList.AddRange(itDoor.reinfTypeOpening.createReinforcement(familyInstance, wall));
            }
            if (itDoor.reinfTypeLintel != null)
            {
                elementIdList.AddRange(itDoor.reinfTypeLintel.createReinforcement(familyInstance, wall));
            }
            if (itDoor.reinfTypeLintelGirder != null)
            {
                elementIdList.AddRange(itDoor.reinfTypeLintelGirder.createReinforcement(familyInstance, wall));
            }
        }
        else
            return Enumerable.Empty<ElementId>();
        return elementIdList;
    }
}
