namespace AddInManagerDB.Properties
{
    /// <summary>The add-in manager's texts.</summary>
    internal static class Resources
    {
        internal static string ErrorWindowTitle => "Add-In Manager - Error";
        internal static string WindowTitle => "Add-In Manager";
        internal static string HelpButton => "Help";
        internal static string CloseButton => "Close";
    }
}
