namespace MivoVel
{
    /// <summary>
    /// Unit helpers of the host bridge; the callers name it (through an alias) but call none of
    /// its members.
    /// </summary>
    public static class UnitUtils
    {
    }
}
