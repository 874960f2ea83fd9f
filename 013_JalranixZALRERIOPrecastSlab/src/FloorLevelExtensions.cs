using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastSlab
{
    public static class FloorLevelExtensions
    {
        /// <summary>
        /// The id of the level the floor is placed on.
        /// </summary>
        public static ElementId getLevelId(this Floor floor)
        {
            return floor.LevelId;
        }
    }
}
