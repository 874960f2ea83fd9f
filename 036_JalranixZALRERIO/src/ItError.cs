namespace Jalranix.ZALRERIO
{
    /// <summary>Messages of the debug asserts.</summary>
    public static class ItError
    {
        public const string Parameterization = "A parameter could not be set.";
    }

    /// <summary>Tab stop of a text note type.</summary>
    public enum TabStopPosition
    {
        Tap
    }
}
