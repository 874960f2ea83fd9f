// Stand-in for the embedded browser engine's script callbacks (CefSharp.IJavascriptCallback,
// JavascriptResponse): a page function handed to the host, which the host can call back.
using System.Threading.Tasks;

namespace CefSharp
{
    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    public interface IJavascriptCallback
    {
        bool CanExecute { get; }
        Task<JavascriptResponse> ExecuteAsync(params object[] parms);
    }
}
