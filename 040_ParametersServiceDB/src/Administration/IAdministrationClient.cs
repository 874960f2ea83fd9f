using Autodesk.Http.Fluent;
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ParametersServiceDB.Administration.Entities;

namespace ParametersServiceDB.Administration
{
	/// <summary>
	/// Account lookups by id and region; the client must be disposed after use.
	/// </summary>
	public interface IAdministrationClient : IDisposable
    {
		/// <summary>
		///     Retrieves the given account
		///     Equivalent of {@link AdministrationClient#getAccount(GetAccountRequest request, CancellationToken cancel)}
		/// </summary>
		/// <param name="accountId">the account id</param>
		/// <param name="region">the region</param>
		/// <param name="cancel">the cancellation token</param>
		/// <returns>account wrapped inside an async json response</returns>
		Task<JsonResponse<Account>> GetAccount(string accountId, string region, CancellationToken cancel = default);

		/// <summary>
		///     Retrieves the given account
		/// </summary>
		/// <param name="request">containing all the required and optional request values</param>
		/// <param name="cancel">the cancellation token</param>
		/// <returns>account wrapped inside an async json response</returns>
		Task<JsonResponse<Account>> GetAccount(GetAccountRequest request, CancellationToken cancel = default);
	}
}
