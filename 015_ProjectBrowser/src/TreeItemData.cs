/*
 * Carries one tree item's properties as a JSON payload, serialized by Newtonsoft.Json under the
 * short lowercase names in each JsonProperty attribute rather than the C# property names.
 */
using Newtonsoft.Json;

namespace ProjectBrowser
{
    /// <summary>
    /// An enhanced TreeItemData class designed for sending information to client
    /// </summary>
    public class TreeItemData
    {
        [JsonProperty("title")]
        public string TreeItemTitle { get; set; }

        [JsonProperty("id")]
        public int TreeItemId { get; set; }

        [JsonProperty("type")]
        public int TreeItemType { get; set; }

        /// <summary>
        /// Serialized under the generic key "data", so the client sees no hint of which meaning the
        /// value carries.
        /// </summary>
        [JsonProperty("data")]
        public int ParentOrOtherData { get; set; }

        [JsonProperty("stateIdx")]
        public int StateImageIdx { get; set; }

        [JsonProperty("typeForImage")]
        public int TypeForImage { get; set; }

        [JsonProperty("canExpandByDoubleClick")]
        public bool CanExpandByDoubleClick { get; set; }

        /// <summary>
        /// The JSON key matches this property's lowercase name exactly.
        /// </summary>
        [JsonProperty("isEdited")]
        public bool isEdited { get; set; }
    }
}
