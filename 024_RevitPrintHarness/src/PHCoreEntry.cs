using Autodesk.Revit.UI;

namespace Revit.PrintHarness
{
    class PHCoreEntry
    {
        /// <summary>
        /// Exceptions from printing are swallowed, so Revit always gets Succeeded from here.
        /// </summary>
        public Result Execute(UIApplication uiApp,ref string message)
        {
            try
            {
                PrintHarnessCore core = new PrintHarnessCore(uiApp);
                core.PrintViews();
            }
            catch
            {
            }
            return Result.Succeeded;
        }   
    }
}
