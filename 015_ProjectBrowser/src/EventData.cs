/*
 * JSON message posted to the web page, with key names fixed by JsonProperty; HandleEvent fills
 * only the fields that the event uses and leaves the rest at false or 0.
 */
using Newtonsoft.Json;

namespace ProjectBrowser
{
    public class EventData
    {
        [JsonProperty("EventType")]
        public string EventType
        {
            get; set;
        }
        [JsonProperty("IsViewChange")]
        public bool IsViewChange
        {
            get; set;
        }
        [JsonProperty("IsFocus")]
        public bool IsFocus
        {
            get; set;
        }
        [JsonProperty("Theme")]
        public int Theme
        {
            get; set;
        }
    }
}
