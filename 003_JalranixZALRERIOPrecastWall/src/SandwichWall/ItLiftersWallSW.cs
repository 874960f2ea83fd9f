/*
 * Sandwich-wall lifter type that adds nothing to ItLiftersWall.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.PrecastWall.SandwichWall;

public class ItLiftersWallSW : ItLiftersWall
{
    public ItLiftersWallSW(Part part, ItWallAssembly elemData) : base(part, elemData)
    {
    }
}
