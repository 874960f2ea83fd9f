/*
 * One parameter in a ParametersPage, read with Newtonsoft. It holds identity and text fields, its
 * Spec, a read-only flag, metadata entries and creator data, with the creation time kept as an
 * unparsed string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ParametersServiceDB.Parameters.Entities
{
	public class Parameter
    {
		[JsonProperty("typeId")]
		public string TypeId { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("spec")]
		public Spec Spec { get; set; }

		[JsonProperty("readOnly")]
		public bool ReadOnly { get; set; }

		[JsonProperty("metadata")]
		public List<Metadata> Metadata { get; set; }

		[JsonProperty("creator")]
		public string Creator { get; set; }

		[JsonProperty("createdAt")]
		public string CreatedAt { get; set; }
	}
}
