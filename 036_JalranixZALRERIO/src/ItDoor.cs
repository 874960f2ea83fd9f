/*
 * Door opening data that measures a door and stores reinforcement choices on it. getWidth takes
 * the X span of the family instance's local extents. saveData uses the wall's product type to
 * choose the project data of one of three sound wall kinds. From that data it gets the door
 * reinforcement type by wall thickness and the lintel reinforcement by door width. Finally it
 * copies the door type into a new ItReinfTypeDoor and saves this object on the element under
 * ItBase.guid.
 */
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Reinforcement;

// ReSharper disable once CheckNamespace
namespace Jalranix.ZALRERIO
{
   public class ItDoor : ItOpeningBase
   {
      public ItDoor() {}
      
      public ItDoor(ProductType productType) : base(productType)
      { }

      public ItDoor(ItDoor orig) : base(orig) {}

      public override double getWidth(Element elem)
      {
         // Stays -1 for any element that is not a FamilyInstance.
         double width = -1;

         if (elem is FamilyInstance fi)
         {
            fi.getLocalExtents(out var xMin, out var xMax, out _, out _, out _, out _);
            // For example, xMin 0.5 and xMax 3.5 give a width of 3.0.
            width = xMax - xMin;
         }
      
         return width;
      }

      
      public override void saveData(Wall wall, ItProjectData projectData, Element elem)
      {
         double width = getWidth(elem);
         ItReinfTypeDoor doorReinfType = null;
         // Any other product type, or project data of a different class, leaves doorReinfType
         // null.
         switch (wall.getProductType())
         {
            case ProductType.DW_SoundWallSD:
               if (projectData.getProjData(ProductType.DW_SoundWallSD) is ItProjDataWallSD projDataSD)
               {
                  projDataSD.getDoorReinfType(wall.Width, out doorReinfType);
                  projDataSD.getLintelReinfType(width, this);
               }

               break;
            case ProductType.DW_SoundWallSW:
               if (projectData.getProjData(ProductType.DW_SoundWallSW) is ItProjDataWallSW projDataSW)
               {
                  projDataSW.getDoorReinfType(wall.Width, out doorReinfType);
                  projDataSW.getLintelReinfType(width, this);
               }

               break;
            case ProductType.DW_SoundWallDB:
               if (projectData.getProjData(ProductType.DW_SoundWallDB) is ItProjDataWallDB projDataDB)
               {
                  projDataDB.getDoorReinfType(wall.Width, out doorReinfType);
                  projDataDB.getLintelReinfType(width, this);
               }

               break;
         }

         // When no door type was found, reinfTypeOpening keeps its earlier value.
         if (doorReinfType != null)
         {
            reinfTypeOpening = new ItReinfTypeDoor();
            reinfTypeOpening.copyFrom(doorReinfType);
         }

         // The element is saved whether or not a reinforcement type was found.
         elem.save(this, ItBase.guid);
      }

      public override ItReinfTypeWallOpening getReinfTypeInstance()
      {
         return new ItReinfTypeDoor();
      }
   }
}
