/*
 * Abstract, member-less wall layer over ElementDataWall, which ElementDataWallSD and
 * ElementDataWallML extend.
 */
namespace Jalranix.ZALRERIO.MachineData
{
    internal abstract class ElementDataWallLF : ElementDataWall
    {
    }
}
