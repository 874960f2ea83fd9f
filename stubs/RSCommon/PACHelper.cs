// Stand-in for the model server client's helpers (Autodesk.Revit.RS.Common.Client.Helper): the folder
// of a model in the local cache of a project.
using System;
using System.IO;

namespace Autodesk.Revit.RS.Common.Client.Helper
{
    public static class PACHelper
    {
        public static string GetPACCacheDir(string projectCacheDir, Guid modelGuid) => Path.Combine(projectCacheDir, "PAC", modelGuid.ToString());
    }
}
