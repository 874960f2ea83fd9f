/*
 * Serializable field data derived from the LF field data that declares no members of its own and
 * only calls the base constructor.
 */
using Autodesk.Revit.DB;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.ProjectData;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.PrecastWall
{
  [DataContractAttribute]
  public class ItWallFieldML : ItWallFieldLF
  {
    public ItWallFieldML() : base()
    {

    }
  }
}
