namespace UIFrameworkServices;

/// <summary>
/// The kind of a keyboard shortcut.
/// </summary>
public enum ShortcutType
{
    Command,
    ContextualTab,
    RevitAPI
}
