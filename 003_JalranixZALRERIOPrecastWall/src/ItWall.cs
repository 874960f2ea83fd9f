/*
 * Serializable base data for a wall whose factory methods for element, field and assembly data all
 * return null here; subclasses override them to supply data objects matching their wall type.
 */
using Autodesk.Revit.DB;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.PrecastWall
{
  [DataContractAttribute]
  public class ItWall : ItBase, IItWallBase, IItBaseMain
  {
    public ItWall()
      : base()
    {
    }
    public ItWall(ProductType productType)
      : base(productType)
    {

    }
    public ItWall(ItWall orig)
      : base(orig)
    {
    }
    public virtual ItBase createExtendedData()
    {
      return null;
    }
    public virtual ItBase createExtendedDataElement()
    {
      return null;
    }
    public virtual ItBase createExtendedDataField()
    {
      return null;
    }
    public virtual ItBase createExtendedDataAssembly()
    {
      return null;
    }
  }
}
