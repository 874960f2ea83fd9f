namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// contains options for reinforcement options for a specific element
    /// </summary>
    class SlabReinforcementOptions : IReinforcementApiOptions
    {
        private SlabReinforcementOptions(ItReinfTypeAreaSlab areaReinforcementType)
        {
            AreaReinforcementType = areaReinforcementType;
        }

        /// <summary>
        /// the <see cref="SlabReinforcementOptions.Empty" /> object is returned as a null value.
        /// </summary>
        public static SlabReinforcementOptions Create(ItReinfTypeAreaSlab areaReinforcementType)
        {
            if (areaReinforcementType is null)
            {
                return Empty;
            }
            return new SlabReinforcementOptions(areaReinforcementType);
        }

        public ItReinfTypeArea AreaReinforcementType { get; }
        public ItReinfTypeWallEdge EdgeReinforcementType { get { return null; } }
        /// <summary>
        /// Shared instance that stands in for a null area type. Compare against Empty instead of
        /// checking for null.
        /// </summary>
        public static SlabReinforcementOptions Empty = new SlabReinforcementOptions(null);
    }
}
