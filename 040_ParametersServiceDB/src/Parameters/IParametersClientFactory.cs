using Autodesk.Http.DevPortal;

namespace ParametersServiceDB.Parameters
{
	/// <summary>
	/// Makes parameters clients from the default client options.
	/// </summary>
	public interface IParametersClientFactory : IOAuth2ClientFactory<IParametersClient>
	{
	}
}
