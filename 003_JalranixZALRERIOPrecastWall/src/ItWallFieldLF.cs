/*
 * Serializable wall field data subtype that adds no members to its base and only forwards
 * construction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Reinforcement;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.PrecastWall
{
  [DataContractAttribute]
  public class ItWallFieldLF : ItWallField
  {
    public ItWallFieldLF() : base()
    {
    }
  }
}
