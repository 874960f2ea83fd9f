/*
 * Groups tree view state as integer lists for selections, active and expanded items, plus a first
 * visible index and scroll flag, all serialized under the capitalized JsonProperty names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ProjectBrowser
{
    /// <summary>
    /// A Json friendly class used to send tree status information to client
    /// </summary>
    public class TreeStatus
    {
        /// <summary>
        /// The JSON key is capitalized "Selections" even though the property name is lowercase.
        /// </summary>
        [JsonProperty("Selections")]
        public List<int> selections { get; set; }

        [JsonProperty("ActiveItems")]
        public List<int> ActiveItems { get; set; }

        [JsonProperty("ExpandedItems")]
        public List<int> ExpandedItems { get; set; }

        [JsonProperty("ExpandedItemsInSearch")]
        public List<int> ExpandedItemsInSearch { get; set; }

        [JsonProperty("FirstVisibleIndex")]
        public int FirstVisibleIndex { get; set; }

        [JsonProperty("ShouldScroll")]
        public bool ShouldScroll { get; set; }
    }
}
