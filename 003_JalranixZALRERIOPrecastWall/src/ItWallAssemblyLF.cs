/*
 * Assembly data for wall types that carry area and edge reinforcement types and are validated part
 * by part. setReinforcementTypes copies both types from the data stored on the wall, and each
 * property setter keeps its own copy made with copyFrom, so later edits to the source object do
 * not reach the assembly. checkValidity runs the base assembly check first and then each part's
 * own check, stopping at the first failure. The static deleteLifters removes every member of a
 * part's assembly that carries lifter data.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Reinforcement;
using Autodesk.Revit.DB.Structure;
using RalraNia;
using Jalranix.ZALRERIO.ProjectData;
 
namespace Jalranix.ZALRERIO.PrecastWall
{
  [DataContractAttribute]
  public class ItWallAssemblyLF : ItWallAssembly
  {
    private ItReinfTypeAreaWall m_areaReinforcementType;

    [DataMember]
    public ItReinfTypeAreaWall areaReinforcementType
    {
      get
      {
        return m_areaReinforcementType;
      }
      set
      {
        m_areaReinforcementType = new ItReinfTypeAreaWall();
        m_areaReinforcementType.copyFrom(value);
      }
    }
    private ItReinfTypeWallEdge m_edgeReinforcementType;

    [DataMember]
    public ItReinfTypeWallEdge edgeReinforcementType
    {
      get
      {
        return m_edgeReinforcementType;
      }
      set
      {
        m_edgeReinforcementType = new ItReinfTypeWallEdge();
        m_edgeReinforcementType.copyFrom(value);
      }
    }

    public ItWallAssemblyLF()
      : base()
    { }
    public ItWallAssemblyLF(ProductType productType)
      : base(productType)
    { }

    public override ValidityResult checkValidity(AssemblyInstance assembly, bool bTestWeight = true)
    {
      ValidityResult retVal = base.checkValidity(assembly, bTestWeight);
      if (retVal != ValidityResult.Success)
      {
        return retVal;
      }

      var parts = assembly.getParts();
      if (parts.any())
      {
        foreach (Part part in parts)
        {
          // Parts without stored ItBasePart data are skipped, so they cannot make the assembly
          // invalid.
          ItBasePart itP = (part).load<ItBasePart>();
          if (itP != null)
          {
            retVal = itP.checkValidity(part, bTestWeight);
            if (retVal != ValidityResult.Success)
            {
              return retVal;
            }
          }
        }
      }
      return ValidityResult.Success;
    }
    public void setReinforcementTypes(Wall wall)
    {
      if (wall == null)
      {
        return;
      }

      ItWallLF data = wall.load<ItWallLF>(); // ItData holen
      if (data == null)
      {
        return; //means we also dont have types
      }

      // A type is replaced only when the wall has one; a missing type leaves the assembly's
      // earlier value in place.
      if (data.reinfTypeArea != null)
      {
	      areaReinforcementType = new ItReinfTypeAreaWall();
	      areaReinforcementType.copyFrom(data.reinfTypeArea);
      }

			if (data.reinfTypeEdge != null)
			{
	      edgeReinforcementType = new ItReinfTypeWallEdge();
	      edgeReinforcementType.copyFrom(data.reinfTypeEdge);
			}
		}

    public static void deleteLifters(Part part)
    {
      Document doc = part.Document;
      // Nothing is deleted when the part is not in an assembly, because GetElement then yields no
      // AssemblyInstance.
      AssemblyInstance assy = (doc.isNotNull()) ? doc.GetElement(part.AssemblyInstanceId) as AssemblyInstance : null;
      if (assy.isNull())
      {
        return;
      }

      // Ids are collected during the loop and deleted in a single call once the loop has finished.
      List<ElementId> connectionsToDel = new List<ElementId>();
      foreach (ElementId id in assy.GetMemberIds())
      {
        FamilyInstance memFi = doc.GetElement(id) as FamilyInstance;
        if (memFi.isNotNull())
        {
          if (memFi.load<ItLiftersWallData>().isNotNull())
          {
            connectionsToDel.Add(id);
          }
        }
      }

      doc.Delete(connectionsToDel);
    }

    public override void convertAssemblyData(ItBase elementData)
    {
      base.convertAssemblyData(elementData);
    }
  }
}
