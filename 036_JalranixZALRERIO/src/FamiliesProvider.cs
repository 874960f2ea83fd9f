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
        public const string RevitTemplateExtension = ".rte";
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

        /// <summary>
        /// The content folder of a developer's working copy (named by the setting
        /// PRECAST_DEV_CONTENT_DIR), or null outside such an environment; with bExisting only a
        /// folder that exists.
        /// </summary>
        public static string FindContentDirsInDevEnv(bool bExisting)
        {
            string dir = Environment.GetEnvironmentVariable("PRECAST_DEV_CONTENT_DIR");
            if (string.IsNullOrEmpty(dir) || (bExisting && !Directory.Exists(dir)))
                return null;
            return dir;
        }

        /// <summary>
        /// The names of the family files in a group's folder (with or without the extension),
        /// sorted; sError tells when the folder holds none.
        /// </summary>
        public static List<string> GetFamilyNames(ProductType productType, FamilyGroup group, out string sError, bool bWithExtension)
        {
            string folder = GetFamiliesPath(group);
            var names = FileIO.RevitFamilies.GetFamiliesInFolder(folder)
                .Select(file => bWithExtension ? Path.GetFileName(file) : Path.GetFileNameWithoutExtension(file))
                .Distinct().OrderBy(name => name).ToList();
            sError = names.Count == 0 ? string.Format(RalraNia.Localisation.Localise("errorNoFamiliesInFolder"), folder) : null;
            return names;
        }

        /// <summary>
        /// The type names of a family: from the synchronised family files of the content folder,
        /// else from the family loaded in the document. sError tells when the family is found in
        /// neither.
        /// </summary>
        public static List<string> GetFamilyTypes(Document doc, List<FileIO.RevitFamily> families, string familyName, FamilyGroup group,
                                                  out FamilyHostingBehavior hostingBehavior, out string sError)
        {
            hostingBehavior = FamilyHostingBehavior.None;
            sError = null;
            var file = families?.FirstOrDefault(f => f != null && f.Valid && f.Name == familyName);
            if (file != null)
            {
                hostingBehavior = file.HostingBehavior;
                return file.ElementTypes.Select(t => t.Name).ToList();
            }
            var family = doc == null ? null : new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>()
                                                                                .FirstOrDefault(f => f.Name == familyName);
            if (family == null)
            {
                sError = string.Format(RalraNia.Localisation.Localise("errorFamilyNotFound"), familyName, GetFamiliesPath(group));
                return new List<string>();
            }
            return family.GetFamilySymbolIds().Select(id => doc.GetElement(id).Name).OrderBy(name => name).ToList();
        }
    }
}
