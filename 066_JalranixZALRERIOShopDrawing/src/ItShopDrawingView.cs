/*
 * Plain data holders for shop drawing output. ItShopDrawingView is a data contract that records
 * its owning sheet and owning assembly type, each as a string and as a long.
 * ItViewportDimensionData holds four points, one per kind of view. SheetData groups a sheet, its
 * title block symbol and its bounds.
 */
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Dimensioning;
using System.Runtime.Serialization;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.ShopDrawing
{
   [DataContract]
   public class ItShopDrawingView : ItBase
   {
      [DataMember]
      public string uniqueOwnerSheet { get; set; }
      [DataMember]
      public long ownerSheet { get; set; }
      [DataMember]
      public string uniqueOwnerAssemblyType { get; set; }
      [DataMember]
      public long ownerAssemblyType { get; set; }

      /// <summary>
      /// Starts with no owner: the two strings are null and the two numbers are zero.
      /// </summary>
      public ItShopDrawingView()
      {
         uniqueOwnerSheet = null;
         uniqueOwnerAssemblyType = null;
         ownerSheet = 0;
         ownerAssemblyType = 0;
      }
   }

   public class ItViewportDimensionData
   {
      public XYZ LocationPlan { get; set; }
      public XYZ LocationFront { get; set; }
      public XYZ LocationSide { get; set; }
      public XYZ Location3D { get; set; }
   }

   public class SheetData
   {
      public ViewSheet Sheet { get; set; }
      public FamilySymbol Template { get; set; }
      public BoundingBoxUV SheetBoundBox { get; set; }
   }
}
