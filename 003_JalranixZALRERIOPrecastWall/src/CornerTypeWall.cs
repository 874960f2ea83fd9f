namespace Jalranix.ZALRERIO.PrecastWall
{
    /// <summary>
    /// How two neighbouring wall parts meet at a corner.
    /// </summary>
    public enum CornerTypeWall
    {
        straight,
        left_wall_right_chord,
        right_wall_right_chord
    }
}
