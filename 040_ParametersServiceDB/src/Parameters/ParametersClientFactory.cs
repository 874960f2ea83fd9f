/*
 * Plugs the parameters client into the OAuth2 client factory base. CreateBare builds a fluent REST
 * client from the pipeline builder and options and wraps it in a new ParametersClient, which then
 * owns and disposes it.
 */
using Autodesk.Extensions;
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent;
using Autodesk.Http.Pipeline;
using System;

namespace ParametersServiceDB.Parameters
{
	public class ParametersClientFactory : OAuth2ClientFactoryBase<IParametersClient>, IParametersClientFactory
	{
		private readonly IFluentRestClientFactory _fluentRestClientFactory;

		public ParametersClientFactory(IServiceProvider services, IFluentRestClientFactory fluentRestClientFactory) :
			base(services, false)
		{
			_fluentRestClientFactory = fluentRestClientFactory;
		}

		public override IParametersClient CreateBare(RestClientOptions options, IRestClientPipelineBuilder builder)
		{
			return new ParametersClient(_fluentRestClientFactory.Create(builder, options));
		}
	}
}
