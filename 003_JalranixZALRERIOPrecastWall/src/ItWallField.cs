/*
 * Serializable data for a wall field that holds a layer index, which stays -1 until it is set.
 */
using Autodesk.Revit.DB;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.PrecastWall
{
  [DataContractAttribute]
  public class ItWallField : ItBase, IItWallBase
  {
    public int m_indexLayer = -1;
    [DataMember]
    public int indexLayer
    {
      get
      {
        return m_indexLayer;
      }
      set
      {
        m_indexLayer = value;
      }
    }

    public ItWallField()
      :base ()
    {
    }
  }
}
