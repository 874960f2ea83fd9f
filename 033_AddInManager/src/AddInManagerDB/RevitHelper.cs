using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AddInManagerDB.Utilities
{
    /// <summary>
    /// Facts about the host this manager belongs to: its version, and the folders its add-in
    /// manifests (*.addin) are loaded from (all users' and this user's).
    /// </summary>
    public static class RevitHelper
    {
        private const string Version = "2026";

        public static string GetRevitVersion() => Version;

        public static IList<string> GetAddinFolders()
        {
            return new[] { Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolder.ApplicationData }
                .Select(f => Path.Combine(Environment.GetFolderPath(f), "Autodesk", "Revit", "Addins", Version))
                .ToList();
        }

        /// <summary>The add-in manifests found in the add-in folders.</summary>
        public static IList<string> GetAddinManifests()
        {
            return GetAddinFolders().Where(Directory.Exists)
                .SelectMany(d => Directory.GetFiles(d, "*.addin"))
                .OrderBy(Path.GetFileName, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }
    }
}
