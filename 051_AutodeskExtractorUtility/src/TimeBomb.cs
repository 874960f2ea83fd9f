namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// Handlers receive the TimeBomb instance, so one handler can tell several instances apart.
    /// </summary>
    public delegate void TimeoutDelegate(TimeBomb bomb);
}//namespace Autodesk.ExtractorUtility
