using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.MachineData.PXML;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// Steel elements of one host part that are written together (one PXML steel, one set of
    /// fixed-width records).
    /// </summary>
    public class SteelGroup
    {
        public RevitElement<Part> HostPart { get; internal set; }

        public List<SteelGroupElement> Elements { get; } = new List<SteelGroupElement>();

        internal void WriteUnitechnik(ICollection<ExportReinfData> exportedElements)
        {
            foreach (var element in Elements)
            {
                element.WriteToUnitechnik(exportedElements);
            }
        }

        /// <summary>
        /// The group placed at the lowest corner of its schematic steel, in palette coordinates.
        /// </summary>
        internal ItSteel ToPXML(ICollection<ExportReinfData> exportedElements, ShellType shellType, ItGeMatrix3d matWcsToPalette)
        {
            var points = Elements.SelectMany(element => element.GetPoints(true)).ToList();
            var steel = new ItSteel { Type = Elements.FirstOrDefault()?.CNCReinfType.ToString() ?? string.Empty };
            if (points.any())
            {
                steel.X = points.Min(p => p.x);
                steel.Y = points.Min(p => p.y);
                steel.Z = points.Min(p => p.z);
            }

            foreach (var element in Elements)
            {
                exportedElements?.Add(new ExportReinfData { Id = element.ElementId, ExportedAs = ExportReinfData.ExportType.AsRodstock });
            }
            return steel;
        }
    }
}
