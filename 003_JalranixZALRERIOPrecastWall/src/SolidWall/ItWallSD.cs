/*
 * Wall data for WallSD that acts as a factory for its matching part, field and assembly data
 * objects. The parameterless constructor is marked obsolete for outside callers, while the copy
 * constructor and the constructor taking document and width pass through to ItWallLF.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Reinforcement;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Exceptions;

namespace Jalranix.ZALRERIO.PrecastWall.SolidWall
{
  [DataContractAttribute]
  public class ItWallSD : ItWallLF
  {
    [Obsolete("Only for internal use")]
    public ItWallSD() : base()
    {
    }
    public ItWallSD(Document doc, double dWallWidth)
      : base(doc, dWallWidth, ProductType.WallSD)
    { }
    public ItWallSD(ItWallSD orig)
      : base(orig)
    {
    }
    public override ItBase createExtendedDataElement()
    {
      return new ItWallPartSD();
    }

    public override ItBase createExtendedDataField()
    {
      return new ItWallFieldSD();
    }

    public override ItBase createExtendedDataAssembly()
    {
      return new ItWallAssemblySD();
    }
  }
}
