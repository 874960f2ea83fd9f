/*
 * Bit flags for where a family comes from; the values combine, and Beides sets both File and
 * Loaded.
 */
using Autodesk.Revit.DB;

using System;

namespace Jalranix.ZALRERIO.UserInterface
{
    [Flags]
    public enum FamilySource
    {
        None = 0,
        File = 1 << 0,
        Loaded = 1 << 1,
        Beides = File | Loaded
    }
}
