namespace Jalranix.ZALRERIO.Geometry
{
    /// <summary>
    /// The sides of an element's local box: the negative and positive ends of each axis (TOP is
    /// the positive Y side).
    /// </summary>
    public enum Position
    {
        XNeg,
        XPos,
        YNeg,
        TOP,
        ZNeg,
        ZPos
    }
}
