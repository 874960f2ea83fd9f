using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.MachineData
{
    /// <summary>
    /// The export data of an assembly split by shell: a single-shell element has only
    /// <see cref="FirstShell"/>, a double wall also has <see cref="SecondShell"/>.
    /// </summary>
    public class CamShellData
    {
        public class Shell
        {
            public ShellType ShellType { get; internal set; }

            public List<RevitElement<Part>> Parts { get; internal set; }

            public ItGeMatrix3d MatWcsToPaletteThisShell { get; internal set; }

            public CamGeomData GeomData { get; internal set; }

            public VoidsAndMountParts VoidsAndMountParts { get; internal set; }

            public ReinfSorter ReinfSorter { get; internal set; }
        }

        public Shell FirstShell { get; private set; }

        public Shell SecondShell { get; private set; }

        /// <summary>
        /// Collects parts, geometry, voids and sorted reinforcement of each shell. Parts without a
        /// shell of their own all go to the first shell. Returns null without element data.
        /// </summary>
        internal static CamShellData Create(IElementData elementData)
        {
            var assembly = elementData?.AssemblyInstance;
            if (assembly == null)
            {
                return null;
            }

            var parts = assembly.getParts();
            // A part whose shell type is neither first nor second lands in neither list. In the
            // two-shell branch below it is therefore left out.
            var firstParts = parts.Where(p => p.shellType() == ShellType.FirstShell).ToList();
            var secondParts = parts.Where(p => p.shellType() == ShellType.SecondShell).ToList();

            var result = new CamShellData();
            // If either shell has no parts, everything goes to one first shell with the
            // first-shell matrix, including parts of other shell types. SecondShell then stays
            // null.
            if (firstParts.none() || secondParts.none())
            {
                result.FirstShell = CreateShell(elementData, ShellType.FirstShell, parts, elementData.MatWcsToPalette1stShell);
            }
            else
            {
                result.FirstShell = CreateShell(elementData, ShellType.FirstShell, firstParts, elementData.MatWcsToPalette1stShell);
                result.SecondShell = CreateShell(elementData, ShellType.SecondShell, secondParts, elementData.MatWcsToPalette2ndShell);
            }
            return result;
        }

        private static Shell CreateShell(IElementData elementData, ShellType shellType, List<RevitElement<Part>> parts, ItGeMatrix3d matWcsToPalette)
        {
            var geomData = new CamGeomData();
            // geomData starts empty and is handed to GetPartData before the voids and the sorter
            // receive it, so this call stays first.
            elementData.GetPartData(parts, elementData.GetViewDirection(shellType), geomData, shellType);
            var voids = elementData.GetAllMountingPartData(parts, geomData, shellType);

            var reinfSorter = new ReinfSorter(elementData.AssemblyInstance, geomData, matWcsToPalette, elementData.GetReinforcementFilter(shellType));
            // Sorted right away, so each shell's sorter already holds its steel groups when the
            // shell is returned.
            reinfSorter.SortElements(shellType);

            return new Shell
            {
                ShellType = shellType,
                Parts = parts,
                MatWcsToPaletteThisShell = matWcsToPalette,
                GeomData = geomData,
                VoidsAndMountParts = voids,
                ReinfSorter = reinfSorter,
            };
        }
    }
}
