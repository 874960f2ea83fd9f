/*
 * Spec of a parameter: its type id, name and discipline taxon.
 */
using Newtonsoft.Json;

namespace ParametersServiceDB.Parameters.Entities
{
	public class Spec
	{
		[JsonProperty("typeId")]
		public string TypeId { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("discipline")]
		public Taxon Discipline { get; set; }
	}
}
