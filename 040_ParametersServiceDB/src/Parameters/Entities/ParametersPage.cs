/*
 * One page of ListParameters results plus the pagination data for fetching more.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ParametersServiceDB.Parameters.Entities
{
	public class ParametersPage
	{
		[JsonProperty("pagination")] public Pagination Pagination { get; set; }
		[JsonProperty("results")] public List<Parameter> Results { get; set; }
	}
}
