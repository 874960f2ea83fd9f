using System;
using System.IO;

namespace Autodesk.Revit.CloudWorksharing.ModelData.ModelService
{
    /// <summary>
    /// Where the local cache of cloud model data lives on this machine.
    /// </summary>
    public static class LocalCloudCache
    {
        public static string getDefaultRootPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CollaborationCache");
        }
    }
}
