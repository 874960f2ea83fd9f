using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent;
using Newtonsoft.Json.Linq;
using ParametersServiceDB.Parameters.Entities;

namespace ParametersServiceDB.Parameters
{
	/// <summary>
	/// Parameter catalogue calls. Region is sent as a header; failures raise ParametersException or
	/// a subtype.
	/// </summary>
	public interface IParametersClient : IDisposable
    {
		/// <summary>
		/// Retrieves the given schema
		/// </summary>
		/// <param name="typeId">the schemaId</param>
		/// <param name="region">custom header for geo location</param>
		/// <param name="ctx">the cancellation token</param>
		/// <returns>a schema object wrapped inside an async json response</returns>
		Task<JsonResponse<JObject>> GetSchema(string typeId, string region, CancellationToken ctx = default);
		
		/// <summary>
		/// Returns a list of interchange parameters
		/// Equivalent of {@link ParametersClient#listParameters(ListParametersRequest request, CancellationToken cancel)}
		/// </summary>
		/// <param name="accountId">the account id</param>
		/// <param name="collectionId">the collection id</param>
		/// <param name="region">custom header for geo location</param>
		/// <param name="offset">pagination setting (optional)</param>
		/// <param name="limit">pagination setting (optional)</param>
		/// <param name="parameterTypeIds">in case only specific parameter ids are requested</param>
		/// <param name="cancel">the cancellation token</param>
		/// <returns>ParametersPage wrapped inside an async json response</returns>
		Task<JsonResponse<ParametersPage>> ListParameters(string accountId, string collectionId, string region,
			int? offset, int? limit, List<string> parameterTypeIds, CancellationToken cancel = default);

		/// <summary>
		///     Retrieves a list of interchange parameters
		///     Equivalent of {@link ParametersClient#listParameters(ListParametersRequest request, CancellationToken cancel)}
		/// </summary>
		/// <param name="request">containing all the required and optional request values</param>
		/// <param name="cancel">the cancellation token</param>
		/// <returns>ParametersPage wrapped inside an async json response</returns>
		Task<JsonResponse<ParametersPage>> ListParameters(ListParametersRequest request, CancellationToken cancel = default);
	}
}
