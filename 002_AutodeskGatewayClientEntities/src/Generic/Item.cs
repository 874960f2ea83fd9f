using Newtonsoft.Json.Linq;
using Version = Autodesk.Gateway.Client.Entities.Version;

namespace Autodesk.Gateway.Client.Entities.Generic
{
    /// <summary>
    /// A file in a folder; its tip points at the latest version.
    /// </summary>
    public class Item : UrnEntity
    {
        public string DisplayName { get; set; }
        public ItemTip Tip { get; set; }
        public ItemExtension Extension { get; set; }
    }

    /// <summary>
    /// The tip relationship of an item: the latest version's id, and the version itself once mapped.
    /// </summary>
    public class ItemTip : UrnEntity
    {
        public Version Version { get; set; }
    }

    public class ItemExtension
    {
        public string Type { get; set; }
        public string Version { get; set; }
        public JObject Data { get; set; }
    }
}
