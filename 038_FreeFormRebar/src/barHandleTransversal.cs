/*
 * Declares an internal enum of eight cases, numbered 0 to 7 in declaration order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;
using ICollection = System.Collections.ICollection;

namespace FreeFormRebar;

enum barHandleTransversal
{
    /// <summary>
    /// Value 0, so it is the default for an unassigned field.
    /// </summary>
    HostSurface,
    DistributionPath1,
    DistributionPath2,
    StartDistribPath,
    EndDistribPath,
    SetOrientation,
    StartOfBar,
    EndOfBar
}
