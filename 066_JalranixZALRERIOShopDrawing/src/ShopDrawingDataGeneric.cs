using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Dimensioning;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.ShopDrawing
{
   /// <exclude />
   [DataContract]
   class ShopDrawingDataGeneric : ItShopDrawing
   {
   }
}
