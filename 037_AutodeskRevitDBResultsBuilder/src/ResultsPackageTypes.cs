/*
 * Bit flags naming kinds of results package, which callers combine with bitwise OR.
 */
using System;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    [Flags]
    public enum ResultsPackageTypes : int
    {
        None = 0,
        Static = 1,
        RequiredReinforcement = 2,
        Seismic = 4,
        Energy = 8,
        SteelRatio = 16,
        Gravity = 32,

        /// <summary>
        /// All is 63, the OR of Static through Gravity (1+2+4+8+16+32). Flags from 64 up are not
        /// included in it.
        /// </summary>
        All = 63,
        // Kinds of package the results explorer tells apart.
        StaticAnalysis = 64,
        LimitStateDesign = 128,
        TheoreticalReinforcement = 256,
        FineModel = 512,
        ForceNodes = 1024,
        NodeJoints = 2048,
        Peak_Combination = 4096,
        Peak_LinearMechanical = 8192,
        Peak_Mechanical = 16384,
        Prepared = 32768
    }
}
