using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Finds the precast families in the content folder (one subfolder a FamilyGroup, the
    /// configuration in its Config subfolder) and loads them into a document.
    /// </summary>
    public static class FamiliesProvider
    {
        public const string RevitFamilyExtension = ".rfa";
        public const string DirectoryPrecastFamilies = "Precast";
        private const string DirectoryConfig = "Config";

        public enum LoadFamilyResult
        {
            ok,
            fileNotFound,
            notLoaded
        }

        /// <summary>
        /// The folder of a family group in the content folder, ending with a separator; the content
        /// folder itself for FamilyGroup.None. Empty when no content folder is set.
        /// </summary>
        public static string GetFamiliesPath(FamilyGroup group)
        {
            string root = ItGlobals.getPrerequisitesPath();
            if (string.IsNullOrEmpty(root))
                return string.Empty;
            if (!root.EndsWith(string.Empty + Path.DirectorySeparatorChar))
                root += Path.DirectorySeparatorChar;
            if (group == FamilyGroup.None)
                return root;
            return Path.Combine(root, group.ToString()) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// A content folder exists and holds the Config folder with the precast configuration.
        /// </summary>
        public static bool ValidateContentFolder(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !Directory.Exists(path))
                return false;
            return Directory.Exists(Path.Combine(path, DirectoryConfig));
        }

        public static LoadFamilyResult LoadFamilyFile(Document doc, string filename, LoadMethod method, out Family family)
        {
            family = null;
            if (!File.Exists(filename))
                return LoadFamilyResult.fileNotFound;
            string familyName = Path.GetFileNameWithoutExtension(filename);
            if (!doc.LoadFamily(filename, new FamilyLoadOptions(method, familyName), out family))
            {
                // A family that is already in the model and kept is found by its name.
                family = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>()
                                                          .FirstOrDefault(f => f.Name == familyName);
            }
            return family != null ? LoadFamilyResult.ok : LoadFamilyResult.notLoaded;
        }

        /// <summary>
        /// The type names of a family file, from the type catalog (the text file of the same name
        /// next to it: a header line, then one line a type, its name first).
        /// </summary>
        public static List<string> GetTypesFromSpecificFamily(string fileName)
        {
            var result = new List<string>();
            string catalog = Path.ChangeExtension(fileName, ".txt");
            if (!File.Exists(catalog))
                return result;
            foreach (string line in File.ReadAllLines(catalog).Skip(1))
            {
                string name = line.Split(',')[0].Trim().Trim('"');
                if (name.Length > 0)
                    result.Add(name);
            }
            return result;
        }
    }
}
