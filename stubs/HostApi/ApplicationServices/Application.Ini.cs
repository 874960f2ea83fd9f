// Stand-in for the host API's reading of the host's ini settings (Autodesk.Revit.ApplicationServices
// .Application.ReadRevitIniInteger) and of its debug modes (IsDebugModeSet): the stand-in keeps the
// ini values of this process in memory, by section and key; a debug mode is set when its value in
// section [Debug] is not 0.
using System.Collections.Generic;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        private static readonly Dictionary<string, string> s_ini = new Dictionary<string, string>();

        internal static void WriteRevitIni(string section, string key, string value) => s_ini[section + "/" + key] = value;

        public static int ReadRevitIniInteger(string section, string key, int defaultValue) =>
            s_ini.TryGetValue(section + "/" + key, out string value) && int.TryParse(value, out int number) ? number : defaultValue;

        public static bool IsDebugModeSet(string debugMode) => ReadRevitIniInteger("Debug", debugMode, 0) != 0;
    }

    public partial class ControlledApplication
    {
        public void WriteJournalComment(string comment) => Application.WriteJournalComment(comment, false);
    }
}
