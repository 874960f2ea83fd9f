using System;
using System.IO;

namespace Autodesk.Precast.UI
{
    /// <summary>
    /// Runs code that needs the host's API assembly; where that assembly cannot be loaded (the forms
    /// designer) the call is skipped.
    /// </summary>
    public static class VSDesignerHelper
    {
        public static bool TryCallAssemblyDependendMethod(Action method, string assemblyName)
        {
            try
            {
                method();
                return true;
            }
            catch (FileNotFoundException ex) when (ex.FileName != null && ex.FileName.IndexOf(assemblyName, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return false;
            }
        }
    }
}
