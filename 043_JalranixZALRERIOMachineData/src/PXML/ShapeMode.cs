/*
 * Lists PXML shape modes; unset is -1, so default(ShapeMode) is realistic.
 */
namespace Jalranix.ZALRERIO.MachineData.PXML
{
    public enum ShapeMode
    {
        unset = -1,
        realistic, schematic,
        polygonal,
    }
}
