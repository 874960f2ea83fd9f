/*
 * Plugs into the host as an external application whose startup runs four static initializers from
 * the results-builder libraries and whose shutdown does no work. The class attributes set manual
 * transaction and regeneration modes and no command-data journaling.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.UI;

namespace Autodesk.Revit.UI.ResultsBuilder.Provider
{
    [TransactionAttribute(TransactionMode.Manual)]
    [RegenerationAttribute(RegenerationOption.Manual)]
    [JournalingAttribute(JournalingMode.NoCommandData)]
    public class Application : IExternalApplication
    {
        /// <summary>
        /// Implements the OnShutdown event
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// Implements the OnStartup event
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            // These four calls run in this order on every startup. Their results are not checked,
            // so startup reports Succeeded whenever none of them throws.
            RemoteResultsAccess.InitializeExternalEvent();
            ResultsBuilderApplication.InitializeUpdaterExternalEvent();
            ResultsProviderService.RegisterService();
            ResultsBuilderResolver.Initialize();
            return Result.Succeeded;
        }
    }
}
