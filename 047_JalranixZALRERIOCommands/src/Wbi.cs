namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// The switch of the add-in's extra diagnostic output (WBI): on for the session after
    /// activate, off after deactivate.
    /// </summary>
    public static class Wbi
    {
        public static bool ACTIVE { get; private set; }

        public static void activate()
        {
            ACTIVE = true;
        }

        public static void deactivate()
        {
            ACTIVE = false;
        }
    }
}
