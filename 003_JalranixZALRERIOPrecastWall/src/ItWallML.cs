/*
 * Wall data subtype of ItWallLF that adds no members. Its constructors forward to the base,
 * including a copy constructor that accepts any ItWallLF.
 */
using Autodesk.Revit.DB;
using System.Runtime.Serialization;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.Exceptions;

namespace Jalranix.ZALRERIO.PrecastWall
{
  [DataContractAttribute]
  public class ItWallML : ItWallLF
  {
    public ItWallML()
      : base()
    {
    }
    public ItWallML(Document doc, double dWallWidth, ProductType productType)
      : base(doc, dWallWidth, productType)
    {
    }
    public ItWallML(ItWallLF orig)
      : base(orig)
    {
    }
  }
}
