/*
 * Abstract, member-less layer over ElementDataWallLF, which ElementDataWallDB and
 * ElementDataWallSW extend.
 */
namespace Jalranix.ZALRERIO.MachineData
{
    internal abstract class ElementDataWallML : ElementDataWallLF
    {
    }
}
