using System.Collections.Generic;
using Autodesk.Http;

namespace ParametersServiceDB.Parameters.Entities
{
	/// <summary>
	///     Used to pass needed values for ListParameters call
	/// </summary>
	public class ListParametersRequest : RestRequest
	{
		/// <summary>
		/// AccountId, CollectionId and Region are required and ParameterTypeIds must be non-null;
		/// Offset and Limit are optional.
		/// </summary>
		public string AccountId { get; set; }

		public string CollectionId { get; set; }

		public string Region { get; set; }

		public int? Offset { get; set; }

		public int? Limit { get; set; }

		public List<string> ParameterTypeIds { get; set; }
	}
}
