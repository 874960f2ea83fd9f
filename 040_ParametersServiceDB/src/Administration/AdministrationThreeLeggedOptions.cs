/*
 * Adds the desktop token callbacks. AddAdministrationClientThreeLegged requires both of them and
 * wraps them in a DesktopRequestSigner.
 */
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.OAuth.Implementation;
using System;
using System.Threading.Tasks;

namespace ParametersServiceDB.Administration
{
	public class AdministrationThreeLeggedOptions : AdministrationSharedOptions
    {
		public Func<System.Threading.CancellationToken, Task<string>> DesktopTokenProvider { get; set; }

		public Action DesktopTokenInvalidate { get; set; }
	}
}
