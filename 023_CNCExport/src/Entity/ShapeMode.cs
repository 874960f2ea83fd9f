/*
 * Defines the shape modes, with unset at -1 so the real modes start at zero.
 */
namespace CNCExport.Entity
{
    public enum ShapeMode
    {
        unset = -1,
        realistic = 0,
        schematic = 1,
        polygonal = 2,
    }
}
