/*
 * Part updater for walls that passes the document and product type to its base and adds no
 * behaviour.
 */
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Exceptions;

namespace Jalranix.ZALRERIO.PrecastWall
{
  public class ItUpdateWallPartML : ItUpdateWallPartLF
  {
    public ItUpdateWallPartML(Document doc, ProductType productType)
      : base(doc, productType)
    {
    }
  }
}
