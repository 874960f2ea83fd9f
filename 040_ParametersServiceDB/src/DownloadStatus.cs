/*
 * Outcome codes for a download: success or one kind of failure.
 */
namespace ParametersServiceDB
{
    public enum DownloadStatus
    {
        Success,
        AccessDenied,
        NotFound,
        NetworkError,
        ServerError,
        Unauthenticated,
        BadRequest,
    }
}
