/*
 * Field data for WallSD that sets its product type both in the constructor and after
 * deserialization, since data contract deserialization does not run the constructor.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Reinforcement;

namespace Jalranix.ZALRERIO.PrecastWall.SolidWall
{
  [DataContractAttribute]
  public class ItWallFieldSD : ItWallFieldLF
  {
    public ItWallFieldSD()
    {
      productType = ProductType.WallSD;
    }

    [OnDeserialized()]
    public void onDeserialized(StreamingContext context)
    {
      productType = ProductType.WallSD;
    }
  }
}
