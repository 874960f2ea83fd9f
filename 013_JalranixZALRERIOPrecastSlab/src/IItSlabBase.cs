namespace Jalranix.ZALRERIO.PrecastSlab
{
    /// <summary>
    /// Marks the stored data objects of a precast slab (slab, field, element, assembly).
    /// </summary>
    public interface IItSlabBase
    {
    }
}
