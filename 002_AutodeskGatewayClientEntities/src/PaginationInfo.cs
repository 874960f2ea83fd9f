/*
 * Offset-based paging details for linked files. The next and previous offsets are nullable and
 * left out of JSON when null, and Limit defaults to 600.
 */
using Newtonsoft.Json;

namespace Autodesk.Gateway.Client.Entities
{
    public class PaginationInfo
    {
        public int Offset { get; set; }
        public int TotalResults { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? NextOffset { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? PreviousOffset { get; set; }

        public int Limit { get; set; } = 600;
    }
}
