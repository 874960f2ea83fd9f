namespace Jalranix.ZALRERIO.Reinforcement
{
    /// <summary>
    /// contains options for reinforcement options for a specific element
    /// </summary>
    class WallReinforcementOptions : IReinforcementApiOptions
    {
        private WallReinforcementOptions(ItReinfTypeAreaWall areaReinforcementType, ItReinfTypeWallEdge edgeReinforcementType)
        {
            this.AreaReinforcementType = areaReinforcementType;
            this.EdgeReinforcementType = edgeReinforcementType;
        }

        /// <summary>
        /// the <see cref="WallReinforcementOptions.Empty" /> object is returned as a null value.
        /// </summary>
        public static WallReinforcementOptions Create(ItReinfTypeAreaWall areaReinforcementType, ItReinfTypeWallEdge edgeReinforcementType)
        {
            if (areaReinforcementType is null && edgeReinforcementType is null)
            {
                return Empty;
            }
            return new WallReinforcementOptions(areaReinforcementType, edgeReinforcementType);
        }

        public ItReinfTypeArea AreaReinforcementType { get; }
        public ItReinfTypeWallEdge EdgeReinforcementType { get; }
        public static WallReinforcementOptions Empty = new WallReinforcementOptions(null, null);
    }
}
