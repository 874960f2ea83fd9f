/*
 * Response body of GetAccount; only the JSON name field is mapped.
 */
using Newtonsoft.Json;

namespace ParametersServiceDB.Administration.Entities
{
	public class Account
    {
		[JsonProperty("name")]
		public string Name { get; set; }
    }
}
