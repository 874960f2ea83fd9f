// Stand-in for the internal REST library's OAuth pieces (Autodesk.Http.OAuth): the exception for a
// token the service does not accept, and the signer that puts the desktop sign-in token on requests.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.Http.OAuth
{
    public class OAuthTokenInvalidException : Exception
    {
        public OAuthTokenInvalidException(string message) : base(message) { }
    }
}

namespace Autodesk.Http.OAuth.Implementation
{
    public class DesktopRequestSigner : IRequestSigner
    {
        private readonly Func<CancellationToken, Task<string>> m_tokenProvider;
        private readonly Action m_invalidate;

        public DesktopRequestSigner(Func<CancellationToken, Task<string>> tokenProvider, Action invalidate)
        {
            m_tokenProvider = tokenProvider; m_invalidate = invalidate;
        }

        public async Task SignAsync(HttpRequestMessage request, CancellationToken cancel)
        {
            string token = await m_tokenProvider(cancel).ConfigureAwait(false);
            if (string.IsNullOrEmpty(token))
                throw new Autodesk.Http.OAuth.OAuthTokenInvalidException("No user is signed in.");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        public void Invalidate() => m_invalidate?.Invoke();
    }
}
