// Stand-in for the embedded browser library's journaled model description
// (CEFRevitUtils.Journaling.RevitFileInfo): what the home page says about a model to open, as JSON.
using Newtonsoft.Json;

namespace CEFRevitUtils.Journaling
{
    public class RevitFileInfo
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("modelGuid")]
        public string ModelGuid { get; set; }
    }
}
