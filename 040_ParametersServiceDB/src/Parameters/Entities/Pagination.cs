/*
 * Paging block of a parameters page: offset, limit, total count and next page URL. Limit binds to
 * a capitalized JSON key, unlike its siblings.
 */
using Newtonsoft.Json;

namespace ParametersServiceDB.Parameters.Entities
{
	public class Pagination
	{
		[JsonProperty("offset")] public int Offset { get; set; }

		// Do not rename this JSON property needle-disable-line
		[JsonProperty("Limit")] public int Limit { get; set; }

		[JsonProperty("totalResults")] public int TotalResults { get; set; }

		[JsonProperty("nextUrl")] public string NextUrl { get; set; }
	}
}
