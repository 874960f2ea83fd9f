/*
 * A type id and name pair, used for a spec's discipline.
 */
using Newtonsoft.Json;

namespace ParametersServiceDB.Parameters.Entities
{
	public class Taxon
	{
		[JsonProperty("typeId")]
		public string TypeId { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }
	}
}
