/*
 * Holds action name strings, such as "create" and "view", as shared read-only fields.
 */
namespace Autodesk.Gateway.Client.Entities
{
    public static class ForgeDmActions
    {
        public static readonly string Create = "create";
        public static readonly string UpdateMetaData = "updateMetaData";
        public static readonly string View = "view";
    }
}
