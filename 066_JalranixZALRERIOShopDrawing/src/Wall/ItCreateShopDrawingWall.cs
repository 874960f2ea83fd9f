/*
 * Abstract base for wall shop drawing generators that supplies the facing-side rotation. The
 * rotation is always about the Z axis. It is a half turn when the assembly's view side position is
 * Positive and no turn otherwise.
 */
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using System;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
   /// <exclude />
   /// <summary>
   /// This class represents a generator for wall part markers shop drawings
   /// </summary>
   abstract class ItCreateShopDrawingWall : ItCreateShopDrawing
   {
      protected ItCreateShopDrawingWall(AssemblyInstance instance, ProductType productType)
         : base(instance, productType)
      { }

      protected override Tuple<double, ItGeVector3d> getFacingSideRotation(AssemblyInstance assemblyInstance)
      {
         double angle = 0.0;
         ItGeVector3d axis = ItGeVector3d.kZAxis;

         Position position = assemblyInstance.getViewsidePosition();
         // Any position other than Positive gives an angle of 0, so the result is either (π, Z) or
         // (0, Z).
         angle = position == Position.Positive ? Math.PI : 0.0;

         return Tuple.Create(angle, axis);
      }
   }
}
