namespace FreeFormRebar
{
    /// <summary>
    /// Declared order gives X = 0, Y = 1, Z = 2 as integer values.
    /// </summary>
    public enum Axis
    {
        X,
        Y,
        Z
    }
}
