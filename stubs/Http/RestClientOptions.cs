// Stand-in for the internal REST library's client options (Autodesk.Http): where a client sends its
// requests and how it signs them. The setting HOST_API_BASE_URL (e.g. http://127.0.0.1:8123) points
// every client at a replacement service on this machine instead of the host named in the code.
using System;
using Autodesk.Http.Fluent;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Autodesk.Http
{
    public enum RequestSignerType { None, Custom }

    /// <summary>Signs a request before it is sent; told when the service refused the signature.</summary>
    public interface IRequestSigner
    {
        System.Threading.Tasks.Task SignAsync(System.Net.Http.HttpRequestMessage request, System.Threading.CancellationToken cancel);
        void Invalidate();
    }

    public class UriFragment
    {
        public string Scheme { get; set; } = Uri.UriSchemeHttps;
        public string Host { get; set; }
        public string Path { get; set; }

        /// <summary>The address requests go to, after the setting that points clients at this machine.</summary>
        internal Uri BaseUri
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("HOST_API_BASE_URL");
                string start = string.IsNullOrEmpty(root) ? $"{Scheme}://{Host}" : root.TrimEnd('/');
                return new Uri(start + "/" + (Path ?? string.Empty).Trim('/') + "/");
            }
        }
    }

    public class AuthorizationOptions
    {
        public RequestSignerType SignerType { get; set; }
        public IRequestSigner CustomSigner { get; set; }
    }

    public class RestClientOptions
    {
        public UriFragment Host { get; set; } = new UriFragment();
        public AuthorizationOptions Authorization { get; set; } = new AuthorizationOptions();
    }

    /// <summary>Options of the OAuth pipeline of a client (the library's own sign-in flow).</summary>
    public class PipelineOptions
    {
    }

    public static class RestClientServiceCollectionExtensions
    {
        public static IServiceCollection AddRestClient(this IServiceCollection services)
        {
            services.TryAddSingleton<IFluentRestClientFactory, FluentRestClientFactory>();
            return services;
        }
    }
}
