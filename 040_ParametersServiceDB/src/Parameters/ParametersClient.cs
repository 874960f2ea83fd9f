/*
 * Wraps a fluent REST client to call the parameters service, either to read one schema or to list
 * the parameters of an account's collection. The list overload that takes loose arguments packs
 * them into a ListParametersRequest and delegates to the request overload. Both request builders
 * send the region as a header. They share one failure translator, which reads the error body and
 * picks an exception type from the status code and the error fields. The client owns the injected
 * fluent client and disposes it along with itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.Http.Fluent;
using Autodesk.Http.Fluent.Implementation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ParametersServiceDB.Parameters.Entities;
using System.Net.Http;
using System.Web;

namespace ParametersServiceDB.Parameters
{
	public class ParametersClient: IParametersClient
	{
		private readonly IFluentRestClient _client;

		public ParametersClient(IFluentRestClient client)
		{
			Check.IsNotNull(client, nameof(client));
			_client = client;
		}

		public async Task<JsonResponse<JObject>> GetSchema(string typeId, 
			string region,
			CancellationToken cancel = default)
		{
			Check.IsNotNullOrWhitespace(typeId, nameof(typeId));
			Check.IsNotNullOrWhitespace(region, nameof(region));

			// The compatibility query value is URL-encoded here before it is handed to QueryItem.
			var page = await _client.BuildRequest("GetSchema")
				.GET
				.AddPathFragment("schemas")
				.AddPathFragment(typeId)
				.QueryItem("compatibility", HttpUtility.UrlEncode("[1.0.0,4.0.0)"))
				.SendingNoBody.WithHeader("region", region)
				.WithExceptionOnFailure(MarshalListParametersException)
				.GetResponseAsync<JObject>(cancel)
				.ConfigureAwait(false);
			
			return page;
		}

		/// <summary>
		///     Retrieves a list of interchange parameters
		///     Equivalent of {@link ParametersClient#listParameters(ListParametersRequest request, CancellationToken cancel)}
		/// </summary>
		/// <param name="accountId">the account id</param>
		/// <param name="collectionId">the collection id</param>
		/// <param name="region">custom header for geo location</param>
		/// <param name="offset">pagination setting (optional)</param>
		/// <param name="limit">pagination setting (optional)</param>
		/// <param name="parameterTypeIds">in case only specific parameter ids are requested</param>
		/// <param name="cancel">the cancellation token</param>
		/// <returns>ParametersPage wrapped inside an async json response</returns>
		public async Task<JsonResponse<ParametersPage>> ListParameters(string accountId, 
			string collectionId,
			string region, 
			int? offset,
			int? limit,
			List<string> parameterTypeIds,
			CancellationToken cancel = default)
		{
			// No checks happen here; the request overload validates every field.
			var page = await ListParameters(new ListParametersRequest
			{ 
				AccountId = accountId,
				CollectionId = collectionId,
				Region = region,
				Offset = offset,
				Limit = limit,
				ParameterTypeIds = parameterTypeIds
			}, cancel).ConfigureAwait(false);

			return page;
		}

		/// <summary>
		///     Retrieves a list of interchange parameters
		///     Equivalent of {@link ParametersClient#listParameters(ListParametersRequest request, CancellationToken cancel)}
		/// </summary>
		/// <param name="request">containing all the required and optional request values</param>
		/// <param name="cancel">the cancellation token</param>
		/// <returns>ParametersPage wrapped inside an async json response</returns>
		public async Task<JsonResponse<ParametersPage>> ListParameters(ListParametersRequest request,
			CancellationToken cancel = default)
        {
			// ParameterTypeIds must be non-null but may be empty. Every entry must be non-blank,
			// or the call fails before any request is sent.
			Check.IsNotNull(request, nameof(request));
			Check.IsNotNullOrWhitespace(request.AccountId, nameof(request.AccountId));
			Check.IsNotNullOrWhitespace(request.CollectionId, nameof(request.CollectionId));
			Check.IsNotNullOrWhitespace(request.Region, nameof(request.Region));
			Check.IsNotNull(request.ParameterTypeIds, nameof(request.ParameterTypeIds));
			foreach (var parameterTypeId in request.ParameterTypeIds)
			{
				Check.IsNotNullOrWhitespace(parameterTypeId, nameof(request.ParameterTypeIds));
			}

			// Builds GET accounts/{AccountId}/collections/{CollectionId}/parameters. Offset and
			// limit are added only when they have a value, so an offset of 0 is still sent. ids is
			// added only for a non-empty list, joined by commas; for example ["a","b"] gives
			// ids=a,b.
			var page = await _client.BuildRequest("ListParameters")
				.GET
				.AddPathFragment("accounts")
				.AddPathFragment(request.AccountId)
				.AddPathFragment("collections")
				.AddPathFragment(request.CollectionId)
				.AddPathFragment("parameters")
				.QueryItem(request.Offset.HasValue, "offset", request.Offset.GetValueOrDefault())
				.QueryItem(request.Limit.HasValue, "limit", request.Limit.GetValueOrDefault())
				.QueryItem(request.ParameterTypeIds.Count > 0, "ids", string.Join(",", request.ParameterTypeIds))
				.SendingNoBody.WithHeader("region", request.Region)
				.WithExceptionOnFailure(MarshalListParametersException)
				.GetResponseAsync<ParametersPage>(cancel)
				.ConfigureAwait(false);

			return page;
		}

		/// <summary>
		///     Translate a rest exception into a ParametersException
		/// </summary>
		/// <param name="msg">the http response message</param>
		/// <returns>FluentRestException</returns>
		private static async Task<FluentRestException> MarshalListParametersException(HttpResponseMessage msg)
		{
			string body;
			// A failure while reading the content becomes a generic ParametersException that
			// carries the original error; a null Content counts as an empty body.
			try
			{
				body = msg.Content != null
					? await msg.Content.ReadAsStringAsync().ConfigureAwait(false)
					: string.Empty;
			}
			catch (Exception e)
			{
				return new ParametersException(msg.StatusCode, "Failed to parse response body", e);
			}

			// Blank bodies stop here with a generic exception, so the JSON parse below always gets
			// text.
			if (string.IsNullOrWhiteSpace(body))
			{
				return new ParametersException(msg.StatusCode, "No response body");
			}

			ParametersError? error;
			try
			{
				// A body that parses to null, such as the JSON literal null, falls back to the
				// HTTP reason phrase.
				error = JsonConvert.DeserializeObject<ParametersError>(body);
				if (error == null)
				{
					return new ParametersException(msg.StatusCode, msg.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				return new ParametersException(msg.StatusCode, "Failed to parse response body", e);
			}

			// treat 401 as access denied for now
			if (msg.StatusCode == System.Net.HttpStatusCode.Unauthorized)
			{
				// For a 401, a non-blank Detail wins and yields AccessDeniedException. Otherwise a
				// DeveloperMessage yields UnauthenticatedException, and with neither,
				// AccessDeniedException carries the reason phrase. Message is never consulted on
				// this path.
				if (!string.IsNullOrWhiteSpace(error.Detail))
				{
					return new AccessDeniedException(msg.StatusCode, error.Detail);
				}
				else if (!string.IsNullOrWhiteSpace(error.DeveloperMessage))
				{
					return new UnauthenticatedException(msg.StatusCode, error.DeveloperMessage);
				}
				return new AccessDeniedException(msg.StatusCode, msg.ReasonPhrase);
			}

			// For other statuses the text is the first non-blank of Detail, DeveloperMessage and
			// Message, then the reason phrase. For example, a 404 body with only message "gone"
			// yields ResourceNotFoundException("gone").
			var message = !string.IsNullOrWhiteSpace(error.Detail)
				? error.Detail
				: !string.IsNullOrWhiteSpace(error.DeveloperMessage)
					? error.DeveloperMessage
					: !string.IsNullOrWhiteSpace(error.Message)
						? error.Message
						: msg.ReasonPhrase;

			if (msg.StatusCode == System.Net.HttpStatusCode.BadRequest)
			{
				return new BadRequestException(msg.StatusCode, message);
			}
			else if (msg.StatusCode == System.Net.HttpStatusCode.NotFound)
			{
				return new ResourceNotFoundException(msg.StatusCode, message);
			}

			// Every other status, including 403 and 5xx, gets the generic ParametersException with
			// the chosen text.
			return new ParametersException(msg.StatusCode, message);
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
