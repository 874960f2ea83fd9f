using RevitAnalysisResultsAddIn;

namespace Dynamo.Applications.AdvanceSteel
{
  internal static class RevitStructuralModelAccessCacheManager
  {
    /// <summary>
    /// Activates the cache and attaches scrip end event to deactivate the cache after the script finishes executing.
    /// </summary>
    public static void EnsureCacheActivated()
    {
      if (!RobotForceProviderManager.IsCacheEnabled())
      {
        RobotForceProviderManager.EnableCache();
      }

      // Registration runs on every call, even when the cache was already on, so the cache is
      // always switched off after the current script run.
      RevitAppInteraction.RegisterForExecutionAfterScriptRun("resetRobotForceProviderManagerCache",
          RobotForceProviderManager.DisableCache);
    }
  }
}
