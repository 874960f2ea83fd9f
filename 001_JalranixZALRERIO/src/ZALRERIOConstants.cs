namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Keys of the add-in's transaction names in the localisation (the callers take the key by
    /// nameof and look up the text).
    /// </summary>
    public static class ZALRERIOConstants
    {
        public const string transactionNameZALRERIOUpdateConfig = "transactionNameZALRERIOUpdateConfig";
    }
}
