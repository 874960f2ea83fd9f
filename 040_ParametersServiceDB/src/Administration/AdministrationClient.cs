/*
 * Wraps a fluent REST client to fetch one account over HTTP GET. The string overload packs its
 * arguments into a GetAccountRequest and hands it to the request overload. That overload validates
 * the fields, builds the path accounts/{AccountId}, sends Region as a header and maps failures to
 * AdministrationException. The client owns the injected fluent client and disposes it along with
 * itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.Http.Fluent;
using Autodesk.Http.Fluent.Implementation;
using ParametersServiceDB.Administration.Entities;

namespace ParametersServiceDB.Administration
{
	public class AdministrationClient : IAdministrationClient
    {
		private readonly IFluentRestClient _client;

		public AdministrationClient(IFluentRestClient client)
        {
			Check.IsNotNull(client, nameof(client));

			_client = client;
		}

		public async Task<JsonResponse<Account>> GetAccount(string accountId, string region, CancellationToken cancel = default)
		{
			var account = await GetAccount(new GetAccountRequest
            {
				AccountId = accountId,
				Region = region
			}, cancel).ConfigureAwait(false);

			return account;
		}

		public async Task<JsonResponse<Account>> GetAccount(GetAccountRequest request, CancellationToken cancel = default)
        {
            Check.IsNotNull(request, nameof(request));
            Check.IsNotNullOrWhitespace(request.AccountId, nameof(request.AccountId));
            Check.IsNotNullOrWhitespace(request.Region, nameof(request.Region));

            // On failure only the status code and reason phrase go into AdministrationException;
            // the response body is not read.
            var account = await _client.BuildRequest("GetAccount")
				.GET
				.AddPathFragment("accounts")
				.AddPathFragment(request.AccountId)
				.SendingNoBody.WithHeader("region", request.Region)
				.WithExceptionOnFailure(msg => new AdministrationException(msg.StatusCode, msg.ReasonPhrase))
				.GetResponseAsync<Account>(cancel)
				.ConfigureAwait(false);

			return account;
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes a second Dispose call a no-op, so the wrapped client is disposed at
			// most once.
			if (!disposedValue)
			{
				if (disposing)
				{
					_client.Dispose();
				}

				disposedValue = true;
			}
		}

		private bool disposedValue;

		public void Dispose()
        {
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
