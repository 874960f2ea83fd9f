/*
 * Declares what the internal export code asks of one assembly's element data. It covers a product
 * type per shell, transforms from world and assembly coordinates into the palette frame of the
 * first and second shell, and the shifting, span and view directions. It also covers box
 * thickness, slab info fields and the double wall gap, plus part and mounting-part queries that
 * take a CamGeomData and a ShellType.
 */
using System;
using System.Collections.Generic;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.MachineData
{
    internal interface IElementData
    {
        int GetProductType(ShellType shellType);
        AssemblyInstance AssemblyInstance
        {
            get;
        }

        ItGeMatrix3d MatAssemblyToPalette1stShell
        {
            get;
        }

        ItGeMatrix3d MatWcsToPalette1stShell
        {
            get;
        }

        ItGeMatrix3d MatWcsToPalette2ndShell
        {
            get;
        }

        ItGeVector3d GetShiftingDirection();
        ItGeVector3d GetSpanDirection();
        ItGeVector3d GetViewDirection(ShellType shellType);
        double GetBoxThickness(ItGeBoundBlock3d bb);
        List<string> GetSlabInfoFields();
        double GetDoubleWallGap();
        /// <summary>
        /// Returns a predicate on Revit elements chosen per shell instead of a list, so each caller
        /// applies it to the elements it has.
        /// </summary>
        Func<Element, bool> GetReinforcementFilter(ShellType shellType);
        double GetZPositionOfContour(RevitElement<Part> part);

        bool GetPartData(
            IEnumerable<RevitElement<Part>> parts,
            ItGeVector3d viewDirection,
            CamGeomData data,
            ShellType shellType);

        VoidsAndMountParts GetAllMountingPartData(
            IEnumerable<RevitElement<Part>> parts,
            CamGeomData data,
            ShellType shellType);

        void CheckPartsAreValid();
    }
}
