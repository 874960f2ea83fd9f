using Newtonsoft.Json.Linq;

namespace Autodesk.Gateway.Client.Entities
{
    /// <summary>
    /// One version of an item; its extension keeps the service-specific data as it came.
    /// </summary>
    public class Version : Generic.UrnEntity
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public int? VersionNumber { get; set; }
        public JObject Extension { get; set; }
    }
}
