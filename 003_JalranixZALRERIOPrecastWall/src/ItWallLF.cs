/*
 * Serializable wall data carrying an area and an edge reinforcement type. Each setter stores a new
 * object filled by copyFrom, so the wall never shares a reinforcement object with the caller. The
 * backing fields are protected, so subclasses can read or set them directly without that copy
 * step.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Exceptions;

namespace Jalranix.ZALRERIO.PrecastWall
{
  [DataContractAttribute]
  public class ItWallLF : ItWall
  {
    protected ItReinfTypeAreaWall m_areaReinforcementType;
    [DataMember]
    public ItReinfTypeAreaWall reinfTypeArea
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

    protected ItReinfTypeWallEdge m_edgeReinforcementType;
    [DataMember]
    public ItReinfTypeWallEdge reinfTypeEdge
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

    public ItWallLF()
      : base()
    {
    }
    public ItWallLF(Document doc, double dWallWidth, ProductType productType)
      : base(productType)
    { }
    public ItWallLF(ItWallLF orig)
      : base(orig)
    {
    }
  }
}
