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
        /// All is 63, the sum of the six flags; a new flag must also be added to All.
        /// </summary>
        All = 63
    }
}
