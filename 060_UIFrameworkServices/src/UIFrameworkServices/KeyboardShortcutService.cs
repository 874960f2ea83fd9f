/*
 * Maps a StType to a ShortcutType: two values map to their same-named members and every other
 * value falls back to Command.
 */
using Native.Layouts;

namespace UIFrameworkServices;

public class KeyboardShortcutService
{
    public static ShortcutType getShortcutType(StType stType)
    {
        return stType switch
        {
            StType.ContextualTab => ShortcutType.ContextualTab, 
            StType.RevitAPI => ShortcutType.RevitAPI, 
            _ => ShortcutType.Command, 
        };
    }
}
