/*
 * One id/value pair; the value stays as raw JSON of any shape.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ParametersServiceDB.Parameters.Entities
{
	public class Metadata
	{
		[JsonProperty("id")] public string Id { get; set; }

		[JsonProperty("value")] public JToken Value { get; set; }
	}
}
