/*
 * Locates the HTML help file in the folder of the executing assembly and opens it through Windows
 * Forms Help, or shows an error box naming the expected path when the file is absent.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>   
    ///  help file  
    /// </summary>
    public static class HelpManager
    {
        /// <summary>   
        ///  This method will be invoked by associated application.    
        /// </summary>
        /// <param name="control"></param>
        [System.Obsolete("This class is deprecated since the content help is using by url or content help API.")]
        public static void ShowHelp(Control control)
        {
            // HelpFilePathName is rebuilt on every read, so the existence check and the open each
            // compute the same path from the assembly location.
            if (File.Exists(HelpFilePathName))
            {
                Help.ShowHelp(control, HelpFilePathName);
                return;
            }

            // The full expected path is passed as argument 0 of the resource format string, so the
            // user sees where the file was looked for.
            String info = String.Format(Revit.PrintHarness.PHUtility.PHUtilityResource.HelpFileNotFound, HelpFilePathName);
            Revit.PrintHarness.PHUtility.PHMessageBox.ShowError(info, MessageBoxButtons.OK);
        }

        /// <summary>
        /// get HTML help file path
        /// </summary>
        public static string HelpFilePathName
        {
            get
            {
                Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                FileInfo fileInfo = new FileInfo(asm.Location);
                // The folder is taken from the assembly's own location, not the working directory;
                // e.g. an assembly at C:\App\x.dll with HelpFileName h gives C:\App\h.
                String filePath = fileInfo.DirectoryName + "\\" + PHUtilityResource.HelpFileName;
                return filePath;
            }
        }
    }
}
