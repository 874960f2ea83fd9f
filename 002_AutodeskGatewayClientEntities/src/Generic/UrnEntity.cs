using Newtonsoft.Json;

namespace Autodesk.Gateway.Client.Entities.Generic
{
    /// <summary>
    /// A data-management resource: its id, which is a URN, and its JSON:API type.
    /// </summary>
    public class UrnEntity
    {
        public string Id { get; set; }
        public string Type { get; set; }

        [JsonIgnore]
        public Urn UrnId => string.IsNullOrEmpty(Id) ? null : Urn.FromString(Id);
    }
}
