// Stand-in for the host API's macro entry point interface (Autodesk.Revit.DB.Macros.IEntryPoint):
// what the macro manager calls on a macro module.
namespace Autodesk.Revit.DB.Macros
{
    public interface IEntryPoint
    {
        void Initialize(object application, string addinFolder);
        void FinishInitialization();
        void OnShutdown();
    }
}
