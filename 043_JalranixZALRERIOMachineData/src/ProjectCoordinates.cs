using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Where an element lies in the building: its start point and the points one unit along its
    /// span (X) and shifting (Y) directions, measured from the building's lowest corner.
    /// </summary>
    public class ProjectCoordinates
    {
        public ItGePoint3d Origin { get; set; } = new ItGePoint3d();

        public ItGePoint3d XPoint { get; set; } = new ItGePoint3d();

        public ItGePoint3d YPoint { get; set; } = new ItGePoint3d();

        /// <summary>
        /// Sets coordinates that are -0 to 0, so that no "-0" is written.
        /// </summary>
        public void RemoveNegativeZero()
        {
            foreach (ItGePoint3d point in new[] { Origin, XPoint, YPoint })
            {
                if (point == null)
                {
                    continue;
                }
                if (point.x == 0) point.x = 0;
                if (point.y == 0) point.y = 0;
                if (point.z == 0) point.z = 0;
            }
        }
    }
}
