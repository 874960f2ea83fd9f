/*
 * Adds a desktop token provider, which takes a cancellation token and returns the token string,
 * plus a parameterless invalidate action.
 */
using Autodesk.Http;
using Autodesk.Http.DevPortal;
using Autodesk.Http.OAuth.Implementation;
using System;
using System.Threading.Tasks;

namespace ParametersServiceDB.Parameters
{
	public class ParametersThreeLeggedOptions : ParametersSharedOptions
	{
		public Func<System.Threading.CancellationToken, Task<string>> DesktopTokenProvider { get; set; }

		public Action DesktopTokenInvalidate { get; set; }
	}
}
