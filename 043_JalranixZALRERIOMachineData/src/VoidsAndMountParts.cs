using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// The voids and inserts of one shell: plain openings, door/window families and the other
    /// mounting parts.
    /// </summary>
    public class VoidsAndMountParts
    {
        public List<RevitElement<Opening>> openings = new List<RevitElement<Opening>>();
        public List<RevitElement<FamilyInstance>> doorsAndWindows = new List<RevitElement<FamilyInstance>>();
        public List<RevitElement<FamilyInstance>> mountingParts = new List<RevitElement<FamilyInstance>>();

        /// <summary>Both shells' voids in one set; a null side counts as empty.</summary>
        public static VoidsAndMountParts Join(VoidsAndMountParts first, VoidsAndMountParts second)
        {
            var result = new VoidsAndMountParts();
            foreach (var data in new[] { first, second })
            {
                if (data == null)
                {
                    continue;
                }
                result.openings.AddRange(data.openings.Except(result.openings));
                result.doorsAndWindows.AddRange(data.doorsAndWindows.Except(result.doorsAndWindows));
                result.mountingParts.AddRange(data.mountingParts.Except(result.mountingParts));
            }
            return result;
        }
    }
}
