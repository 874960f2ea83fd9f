/*
 * Static read-only type strings: one full command type for a permission check, and short entity
 * type names for commands, folders and items.
 */
namespace Autodesk.Gateway.Client.Entities
{
    public static class ForgeDmTypes
    {
        public static readonly string CommandsCheckPermission = "commands:autodesk.core:CheckPermission";
    }

    public static class ForgeDmEntityTypes
    {
        public static readonly string Commands = "commands";
        public static readonly string Folders = "folders";
        public static readonly string Items = "items";
    }
}
