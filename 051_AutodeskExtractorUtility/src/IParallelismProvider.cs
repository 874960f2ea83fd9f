namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// Provides a task that can run in parallel
    /// </summary>
    public interface IParallelismProvider
    {
        /// <summary>
        /// Read-only to consumers; the interface places no bound on Parallelism.
        /// </summary>
        int Parallelism { get; }

        bool IsEnabled { get; }
    }
}
