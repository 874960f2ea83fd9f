// Stand-in for the host's native modules that start with the application and stop at shutdown:
// the fitting-and-accessory calculation module hands the application to 063's AppServices (and
// notes its start in the journal through it); the coordination-model reader registers 064's
// token provider; the bridge layer registers its bridge and wrapper creators (Native.NativeBridges).
using Autodesk.CoordinationModelDB;
using FittingAndAccessoryCalculationManaged;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class ControlledApplication
    {
        partial void StartNativeModules()
        {
            global::Native.NativeBridges.Start();
            AppServices.onStartup(this);
            AppServices.writeJournalComment("FittingAndAccessoryCalculation: started");
            AuthenticationProviderImpl.Initialize();
        }

        partial void StopNativeModules() => AppServices.onShutdown(this);
    }
}
