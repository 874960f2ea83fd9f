/*
 * Abstract ItMontingPartOnLine subclass adding no members; its protected constructor only calls
 * the base.
 */
namespace Jalranix.ZALRERIO.PrecastWall
{
    using Autodesk.Revit.DB;

    public abstract class ItMountingPartOnLineWall : ItMontingPartOnLine
    {
        protected ItMountingPartOnLineWall() : base()
        {
        }
    }
}
