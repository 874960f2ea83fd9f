using Autodesk.Http.DevPortal;

namespace ParametersServiceDB.Administration
{
	/// <summary>
	/// Makes administration clients from the default client options.
	/// </summary>
	public interface IAdministrationClientFactory : IOAuth2ClientFactory<IAdministrationClient>
	{
	}
}
