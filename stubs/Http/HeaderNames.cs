// Stand-in for the internal REST library's header name constants (Autodesk.Http.HeaderNames).
namespace Autodesk.Http
{
    public static class HeaderNames
    {
        public const string XAdsCorrelationId = "x-ads-correlation-id";
    }
}
