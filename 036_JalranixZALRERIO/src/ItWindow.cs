/*
 * Window opening that measures its width from the element's local extents and picks reinforcement
 * for it from project data. The choice depends on the wall's product type. Each of the three
 * sandwich and double-wall door product types reads its own project-data class. From it, saveData
 * takes a window-opening reinforcement type by wall width and a lintel reinforcement type by
 * opening width. The window then saves itself on the element.
 */
using Autodesk.Revit.DB;

using Jalranix.ZALRERIO.Reinforcement;

namespace Jalranix.ZALRERIO
{
    public class ItWindow : ItOpeningBase
    {

        public ItWindow() : base() { }

        public ItWindow(ProductType productType) : base(productType)
        {
        }

        public ItWindow(ItWindow orig) : base(orig)
        {
        }

        /// <summary>
        /// Returns -1 for any element that is not a FamilyInstance. Otherwise the width is the
        /// x-span of the instance's local bounding extents.
        /// </summary>
        public override double getWidth(Element elem)
        {
            if (elem is not FamilyInstance familyInstance)
            {
                return -1.0d;
            }

            familyInstance.getLocalExtents(
                out var bbminx,
                out var bbmaxx,
                out var _,
                out var _,
                out var _,
                out var _);
            return bbmaxx - bbminx;
        }

        public override void saveData(Wall wall, ZALRERIO.ProjectData.ItProjectData projectData, Element elem)
        {
            var openingWidth = getWidth(elem);
            ItReinfTypeWindowOpening reinfWindow = null;
            switch (wall.getProductType())
            {
                case ProductType.DoorSandwichPredalosa:
                {
                    if (projectData.getProjData(ProductType.DoorSandwichPredalosa) is ZALRERIO.ProjectData.ItProjDataWallSD reinfData)
                    {
                        // The window-opening type is looked up by the wall's width. The lintel
                        // call below receives the opening width and this window.
                        var foundFrameType = reinfData.getWindowOpeningReinfType(wall.Width, out reinfWindow);
                        reinfData.getLintelReinfType(openingWidth, this);
                    }

                    break;
                }
                case ProductType.DoorSandwichTermoarce:
                {
                    if (projectData.getProjData(ProductType.DoorSandwichTermoarce) is ZALRERIO.ProjectData.ItProjDataWallSW reinfData)
                    {
                        var foundFrameType = reinfData.getWindowOpeningReinfType(wall.Width, out reinfWindow);
                        reinfData.getLintelReinfType(openingWidth, this);
                    }

                    break;
                }
                case ProductType.DoorDoubleWallPredalosa:
                {
                    if (projectData.getProjData(ProductType.DoorDoubleWallPredalosa) is ZALRERIO.ProjectData.ItProjDataWallDB reinfData)
                    {
                        var foundFrameType = reinfData.getWindowOpeningReinfType(wall.Width, out reinfWindow);
                        reinfData.getLintelReinfType(openingWidth, this);
                    }

                    break;
                }

                // For any other product type, and when the project data is not of the expected
                // class, no reinforcement is assigned, but the window is still saved below.
                default:
                {
                    break;
                }
            }

            if (reinfWindow is not null)
            {
                // Copies the found type into a new ItReinfTypeWindowOpening, so the window holds
                // its own instance rather than the object from project data.
                reinfTypeOpening = new ItReinfTypeWindowOpening();
                reinfTypeOpening.copyFrom(reinfWindow);
            }

            elem.save(this, ItBase.guid);
        }

        public override ItReinfTypeWallOpening getReinfTypeInstance()
        {
            return new ItReinfTypeWindowOpening();
        }
    }
}
