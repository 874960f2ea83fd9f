using Newtonsoft.Json;
using System.Collections.Generic;

namespace ProjectBrowser
{
    /// <summary>
    /// A Json friendly class designed for Revit's tab information
    /// </summary>
    public class TabInfo
    {
        /// <summary>
        /// Tab types are sent as integers; FirstVisIndexes sits alongside VisibleTabTypes in the
        /// same message.
        /// </summary>
        [JsonProperty("activeTabType")]
        public int ActiveTabType { get; set; }

        [JsonProperty("visibleTabTypes")]
        public List<int> VisibleTabTypes { get; set; }

        [JsonProperty("firstVisIndexes")]
        public List<int> FirstVisIndexes { get; set; }
    }
}
