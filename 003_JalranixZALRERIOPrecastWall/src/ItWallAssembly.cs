/*
 * Serializable assembly data for walls that keeps string id lists of lifters and bracing inserts,
 * plus a flag recording whether a warning about invalid bracing positions was already given.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.PrecastWall
{
  [DataContractAttribute]
  public class ItWallAssembly : ItAssembly, IItWallBase
  {
    [DataMember]
    public List<string> liftersIds
    {
      // Creates the list on first read, so callers never get null, even when deserialization left
      // the field unset or the setter was given null.
      get
      {
        m_LiftersIds = m_LiftersIds ?? new List<string>();
        return m_LiftersIds;
      }
      set
      {
        m_LiftersIds = value;
      }
    }
    private List<string> m_LiftersIds;

    [DataMember]
    public List<string> bracingInsertIds
    {
      get
      {
        m_BracingInsertIds = m_BracingInsertIds ?? new List<string>();
        return m_BracingInsertIds;
      }
      set
      {
        m_BracingInsertIds = value;
      }
    }
    private List<string> m_BracingInsertIds;

    [DataMember]
    public bool warnedForInvalidBracingPositions
    {
      get;
      set;
    }
        
    public ItWallAssembly()
      : base()
    { }

    public ItWallAssembly(ProductType productType)
      : base(productType)
    { } 

    public override void convertAssemblyData(ItBase elementData)
    {
      base.convertAssemblyData(elementData);
    }
  }
}
