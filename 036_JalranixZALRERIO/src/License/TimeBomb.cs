namespace Jalranix.ZALRERIO.License
{
    /// <summary>
    /// The expiry check of the free release. This release has expired: the check always answers
    /// so, and nothing (key, date or setting) makes it pass.
    /// </summary>
    public static class TimeBomb
    {
        public static bool hasExploded()
        {
            return true;
        }
    }
}
