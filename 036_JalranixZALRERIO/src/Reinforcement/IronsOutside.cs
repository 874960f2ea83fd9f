namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// The slots of the offsets of the outside bars of a layer.
    /// </summary>
    public static class IronsOutside
    {
        public enum Index
        {
            /// <summary>The adjustment of the bars towards the slab: the side (cover) offset.</summary>
            ExtendSlab = OffsetArea.Side
        }
    }
}
