namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// Handlers receive the TimeBomb instance, so one handler can tell several instances apart.
    /// </summary>
    public delegate void TimeoutDelegate(TimeBomb bomb);
}//namespace Autodesk.ExtractorUtility

namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// A watchdog: calls its handler once when the time runs out, unless it is defused first.
    /// </summary>
    public class TimeBomb : System.IDisposable
    {
        private readonly System.Threading.Timer _timer;
        private readonly TimeoutDelegate _onTimeout;

        public TimeBomb(System.TimeSpan timeout, TimeoutDelegate onTimeout)
        {
            _onTimeout = onTimeout;
            _timer = new System.Threading.Timer(_ => _onTimeout?.Invoke(this), null, timeout, System.Threading.Timeout.InfiniteTimeSpan);
        }

        public void Defuse() => _timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);

        public void Dispose() => _timer.Dispose();
    }
}//namespace Autodesk.ExtractorUtility
