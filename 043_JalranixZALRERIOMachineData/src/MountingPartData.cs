using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// One mounting part, door/window or opening of a shell with its contour in palette
    /// coordinates.
    /// </summary>
    public class MountingPartData
    {
        public enum Types
        {
            MountingPart,
            DoorWindow,
            OtherOpenings,
            TinCanOpenings,
        }

        public Types Type { get; set; }

        /// <summary>Data stored on the element (for example ItReinforcement), or null.</summary>
        public object XData { get; set; }

        public string Name { get; set; }

        public ElementId ElementId { get; set; }

        public string UniqueId { get; set; }

        public List<ItGePoint3d> Contour { get; set; } = new List<ItGePoint3d>();

        public double Height { get; set; }

        public double Area { get; set; }

        public ItGePoint2d InstallationPoint { get; set; }

        /// <summary>An opening that is cut out of the shell rather than placed as a part.</summary>
        public bool IsOpeningWithoutGeometry { get; set; }

        /// <summary>
        /// Height of the part's lowest contour point above the palette.
        /// </summary>
        public double GetInstallationHeight(ShellType shellType)
        {
            if (Contour == null || Contour.Count == 0)
            {
                return 0.0;
            }
            return Contour.Min(p => p.z);
        }
    }
}
