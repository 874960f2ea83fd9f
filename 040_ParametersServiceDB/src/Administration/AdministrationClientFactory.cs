/*
 * Plugs the administration client into the OAuth2 client factory base. CreateBare builds a fluent
 * REST client from the given pipeline builder and options and hands it to a new
 * AdministrationClient, which then owns and disposes it.
 */
using System;
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent;
using Autodesk.Http.Pipeline;

namespace ParametersServiceDB.Administration
{
	public class AdministrationClientFactory : OAuth2ClientFactoryBase<IAdministrationClient>, IAdministrationClientFactory
	{
		private readonly IFluentRestClientFactory _fluentRestClientFactory;

		public AdministrationClientFactory(IServiceProvider services, IFluentRestClientFactory fluentRestClientFactory) : base(services, false)
		{
			_fluentRestClientFactory = fluentRestClientFactory;
		}

		public override IAdministrationClient CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder)
		{
			return new AdministrationClient(_fluentRestClientFactory.Create(builder, options));
		}
	}
}
