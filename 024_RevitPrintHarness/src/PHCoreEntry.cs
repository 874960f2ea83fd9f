using Autodesk.Revit.UI;

namespace Revit.PrintHarness
{
    class PHCoreEntry
    {
        /// <summary>
        /// An exception from printing is reported to Revit as a failure, with its message.
        /// </summary>
        public Result Execute(UIApplication uiApp,ref string message)
        {
            try
            {
                PrintHarnessCore core = new PrintHarnessCore(uiApp);
                core.PrintViews();
            }
            catch (System.Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }
            return Result.Succeeded;
        }   
    }
}
