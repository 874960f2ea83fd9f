/*
 * Error body that ParametersClient reads on failure; its three texts are tried in a fixed
 * priority.
 */
using Newtonsoft.Json;

namespace ParametersServiceDB.Parameters.Entities
{
	public class ParametersError
	{
		[JsonProperty("message")]
		public string Message { get; set; }

		[JsonProperty("detail")]
		public string Detail { get; set; }

		[JsonProperty("developerMessage")]
		public string DeveloperMessage { get; set; }
	}
}
