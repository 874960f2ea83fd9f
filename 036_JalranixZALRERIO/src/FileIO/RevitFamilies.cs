/*
 * Loads Revit family files from a folder into the active document and wraps families, their types
 * and their parameters in objects whose properties are filled once, at creation.
 * SynchroniseContent first splits the folder's family files into those whose name matches a family
 * already in the document and those that do not. Only the unmatched files are then loaded, inside
 * one transaction and with a progress bar. The first time files are missing, a dialog is shown,
 * and afterwards the families path is read again from FamiliesProvider; if it differs, the files
 * of that new folder are loaded instead. RevitFamily.Create wraps each loaded Family, building a
 * RevitSymbol per family type, which in turn builds a RevitParameter for each parameter of the
 * type and of its family.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Jalranix.ZALRERIO.FileIO
{
    public static class RevitFamilies
    {
        /// <summary>
        /// These localised strings are looked up once, when the class is first used.
        /// </summary>
        private static readonly string _lclSynchroniseLabel = RalraNia.Localisation.Localise("idFamiliesSynchronisation");
        private static readonly string _lclLoadFamiliesMessage = RalraNia.Localisation.Localise("warnLoadFamilies");
        private static readonly string _lclMessageTitle = RalraNia.Localisation.Localise("messageTitleWarning");

        /// <summary>
        /// Static, so the dialog in SynchroniseContent appears at most once while this class stays
        /// loaded, however many times synchronisation runs.
        /// </summary>
        static bool _showMsg = true;
        /// <summary>
        /// Matches each family file to a family in the active document by comparing the file name
        /// without its extension to the family name with ==, which is exact and case-sensitive; for
        /// example, Beam.rfa matches a loaded family named Beam but not one named beam. Matches are
        /// wrapped as RevitFamily, and the rest are returned as the full file paths given by
        /// GetFamiliesInFolder.
        /// </summary>
        private static void ClassifyFamilies(string folderPath, out List<string> unloadedFamilies, out List<RevitFamily> loadedFamilies)
        {
            var collector = new FilteredElementCollector(ItGlobals.ActiveDocument);
            collector.OfClass(typeof(Family));
            var loadedRevitFamilies = collector.OfType<Family>().ToList();
            var fileNames = GetFamiliesInFolder(folderPath);
            unloadedFamilies = new List<string>();
            loadedFamilies = new List<RevitFamily>();
            foreach (var filename in fileNames)
            {
                string familyName = Path.GetFileNameWithoutExtension(new FileInfo(filename).Name);
                // If several families share the name, the first one is taken; if none has it,
                // loadedF is null and the file goes to the unloaded list.
                var loadedF = loadedRevitFamilies.FirstOrDefault(loadedFamily => loadedFamily.Name == familyName);
                if (loadedF.isNotNull())
                    loadedFamilies.Add(RevitFamily.Create(loadedF));
                else
                    unloadedFamilies.Add(filename);
            }
        }

        /// <summary>
        /// Indicate whether or not dirA and dirB point to the same path. 
        /// Ignores any extraneous path separators at the end of either argument, 
        /// and also ignores any difference in case on Windows OS
        /// </summary>
        private static bool AreEqualDirs(string dirA, string dirB)
        {
            // Same string? I.E. null == null
            if (dirA == dirB)
                return true;
            // Only one is null?
            if (dirA == null || dirB == null)
                return false;

            // Trailing backslashes are trimmed before GetFullPath, so C:\Fam\ and c:\fam compare
            // equal; relative paths are resolved against the current directory, and
            // OrdinalIgnoreCase ignores case on every OS.
            return string.Compare(Path.GetFullPath(dirA.TrimEnd('\\')), Path.GetFullPath(dirB.TrimEnd('\\')), StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Load missing families available in the Families folder
        /// </summary>
        public static List<RevitFamily> SynchroniseContent(string folderPath)
        {
            List<RevitFamily> loadedFamilies = new List<RevitFamily>();
            // A missing folder gives an empty list rather than null.
            if (!Directory.Exists(folderPath))
                return loadedFamilies;

            List<string> unloadedFamiliesPath;            
            // The out list replaces loadedFamilies, so families already present in the document
            // are part of the result even when nothing needs loading.
            ClassifyFamilies(folderPath, out unloadedFamiliesPath, out loadedFamilies);
            if (!unloadedFamiliesPath.Any())
                //There are not missing families
                return loadedFamilies;

            if (_showMsg)
            {
                // The dialog gets the folder path, but the path used afterwards is read back from
                // FamiliesProvider.GetFamiliesPath, not taken from the dialog object.
                var dlgbox = new DlgSyncFamilies(_lclMessageTitle, _lclLoadFamiliesMessage, folderPath);
                dlgbox.ShowDialog();
                // Cleared straight after showing, so later calls skip both the dialog and the path
                // re-read.
                _showMsg = false;
                string newFolder = FamiliesProvider.GetFamiliesPath(FamilyGroup.None);
                if(!AreEqualDirs(folderPath,newFolder))
                {
                    folderPath = newFolder;
                    // When the path differs, every family file of the new folder is queued for
                    // loading without checking which ones are already in the document, while
                    // loadedFamilies keeps the matches found in the first folder.
                    unloadedFamiliesPath = GetFamiliesInFolder(newFolder);
                    if(! unloadedFamiliesPath.Any())
                        //There are not missing families
                        return loadedFamilies;
                }            
            }            

            // All loads share one transaction, which is committed only after every file has been
            // tried, because loading a family changes the document.
            using (var transact = ItTransactionManager.Instance.start(ItGlobals.ActiveDocument,RalraNia.Localisation.Localise("transactionNameLoadFamily")))
            {        
                //Show the synchronisation progress bar
                CommandProgressScope.Start(_lclSynchroniseLabel, unloadedFamiliesPath.Count);
                foreach (var file in unloadedFamiliesPath)
                {
                    var fileName = new FileInfo(file).Name;
                    var recFamily = RevitFamily.Create(file);
                    // A file that is missing or fails to load yields null and is skipped, and the
                    // progress bar only advances for files that loaded.
                    if (!recFamily.isNull())
                    {
                        loadedFamilies.Add(recFamily);
                        CommandProgressScope.NotifyProgress(true, fileName,1);
                        
                    }                
                }
                //Hide the progress bar
                CommandProgressScope.Finish();
                transact.commit();
            }

            return loadedFamilies;
        }

        /// <summary>
        /// Return all the families available in a specific folder
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns>A list containing the paths of the family files</returns>
        public static List<string> GetFamiliesInFolder(string folderPath)
        {
            // A missing folder gives an empty list, so callers can enumerate the result without a
            // null check.
            List<string> familiesInFolder = new List<string>();
            if(!Directory.Exists(folderPath))
                return familiesInFolder;

            var pattern = String.Format("*{0}", FamiliesProvider.RevitFamilyExtension);
            // The search goes into every subfolder, so families in nested folders are included
            // too.
            var files = Directory.EnumerateFiles(folderPath, pattern, SearchOption.AllDirectories);
            foreach (var file in files)
            {
                var filename = new FileInfo(file);
                // The extension is compared again after lowercasing, so a file is kept only when
                // its lowercased extension equals FamiliesProvider.RevitFamilyExtension exactly.
                if (filename.Exists && filename.Extension.ToLower().CompareTo(FamiliesProvider.RevitFamilyExtension) == 0)
                {
                    //ignore any backup (family file name ending with a four-digit number before .rfa)
                    string fileName = filename.Name;
                    // For example, Beam.0003.rfa matches and is skipped, while Beam.rfa and
                    // Beam.12.rfa do not match and are kept; the rfa part of the pattern is
                    // matched case-sensitively.
                    var regex = new Regex(".*[.]\\d{4}[.]rfa");
                    if (!regex.IsMatch(fileName))
                        familiesInFolder.Add(file);
                }
            }
            return familiesInFolder;
        }

        /// <summary>
        /// Collects all families of the active document on every call and returns the first whose
        /// name equals name exactly, or null when there is none.
        /// </summary>
        public static Family FamilyLoaded(string name)
        {
            var collector = new FilteredElementCollector(ItGlobals.ActiveDocument);
            collector.OfClass(typeof(Family));
            var loadedRevitFamilies = collector.OfType<Family>().ToList();
            return loadedRevitFamilies.FirstOrDefault(loadedFamily => loadedFamily.Name == name);          
        }

    }

    /// <summary>
    /// Family wrapper made only through the two Create methods; its type list and properties are
    /// not updated if the family changes later.
    /// </summary>
    public sealed class RevitFamily : RevitBase
    {
        /// <summary>
        /// This is a localisation key, not the message text; LocaliseFormat fills in the file name.
        /// </summary>
        private const string _lclErrorFileNotFound = "errorMessageFileNotFound";

        /// <summary>
        /// False when reading the family threw in Create(Family); the other properties may then be
        /// partly filled.
        /// </summary>
        public bool Valid { get; private set; }
        /// <summary>
        /// Set only by Create(string); a family wrapped straight from a Family object keeps it
        /// null.
        /// </summary>
        public string FileName { get; private set; }
        public FamilyHostingBehavior HostingBehavior { get; private set; }
        public string Category { get; private set; }
        public ReadOnlyCollection<RevitSymbol> ElementTypes { get; private set; }
        public FamilyPlacementType FamilyPlacementType { get; private set; }

        private RevitFamily() { }

        /// <summary>
        /// Shows a message box and returns null when the file does not exist; otherwise it loads
        /// the file into the active document with the LoadMethod flags shown and returns null
        /// unless the load reports ok and yields a family.
        /// </summary>
        public static RevitFamily Create(string filename)
        {                        
            FileInfo fi = new FileInfo(filename);            
            if (!fi.Exists)
            {
                MessageBox.Show(RalraNia.Localisation.LocaliseFormat(_lclErrorFileNotFound, new string[] { fi.Name }));
                return null;
            }
            Family precastFamily = null;
            var result = FamiliesProvider.LoadFamilyFile(ItGlobals.ActiveDocument,filename, LoadMethod.methodKeepSharedFamily | LoadMethod.methodOverwriteFamilyWithParam, out precastFamily);
            if (result == FamiliesProvider.LoadFamilyResult.ok && precastFamily.isNotNull())
            {
                RevitFamily out_RevitFamily = RevitFamily.Create(precastFamily);
                // Strips the extension: for Column.rfa, Extension is .rfa and is found at index 6,
                // so FileName becomes Column.
                out_RevitFamily.FileName = fi.Name.Substring(0, fi.Name.IndexOf(fi.Extension));
                return out_RevitFamily;
            }

            return null;
        }

        /// <summary>
        /// Never returns null. If any read throws, the catch marks the wrapper invalid and leaves
        /// the rest of it as it was at the failure, for example Name set but ElementTypes null.
        /// </summary>
        public static RevitFamily Create(Family family)
        {
            RevitFamily out_revFamily = new RevitFamily();
            try
            {            
                out_revFamily.Name = family.Name;
                out_revFamily.HostingBehavior = family.getHostingBehavior();
                out_revFamily.Category = family.FamilyCategory.Name;
                var types = family.GetFamilySymbolIds();
                var symbols = new List<RevitSymbol>();
                foreach (var item in types)
                {                
                    // Each RevitSymbol looks up its own element and reads all its parameters, so
                    // this loop does most of the work for families with many types.
                    symbols.Add(new RevitSymbol(item));
                }
                out_revFamily.ElementTypes = symbols.AsReadOnly();
                out_revFamily.Valid = true;
                out_revFamily.EntityId = family.Id;
                out_revFamily.FamilyPlacementType = family.FamilyPlacementType;
            }
            catch
            {                
                out_revFamily.Valid = false;                
            }

            return out_revFamily;
        }
    }

    /// <summary>
    /// Copies a parameter's definition, storage type and value at construction, so later edits to
    /// the parameter are not reflected.
    /// </summary>
    public sealed class RevitParameter : RevitBase
    {
        public ForgeTypeId Type { get; private set; }
        public bool Shared { get; private set; }
        public Guid GUID { get; private set; }
        public ForgeTypeId Units { get; private set; }
        public Autodesk.Revit.DB.ForgeTypeId UnitType { get; private set; }
        public string Value { get; private set; }
        public Autodesk.Revit.DB.StorageType ValueType { get; private set; }

        public RevitParameter(Autodesk.Revit.DB.Parameter param)
        {
            Name = param.Definition.Name;
            Type = param.Definition.GetDataType();
            Shared = param.IsShared;
            // GUID stays Guid.Empty unless the parameter is shared, and Units stays null unless
            // the parameter has a display unit type.
            if (Shared)
                GUID = param.GUID;
            if(param.HasDisplayUnitType())
                Units = param.GetUnitTypeId();

            // Taken from the same GetDataType call as Type, so both properties hold the same
            // ForgeTypeId.
            UnitType = param.Definition.GetDataType();
            ValueType = param.StorageType;

            // Value stays null when the parameter has no value.
            if (param.HasValue)
                Value = param.GetValue();

            if(param.HasValue)
                ItDebug.assert(Value != null, "Failure in: " );
            // Parent is the element that owns the parameter.
            Parent = param.Element;
        }
    }

    public class RevitSymbol : RevitBase
    {
        //User-defined parameters                
        public ReadOnlyCollection<RevitParameter>  Parameters { get; private set; }
        
        /// <summary>
        /// When the id does not resolve to a FamilySymbol, the constructor returns early and Name,
        /// EntityId, Parameters and Parent stay null.
        /// </summary>
        public RevitSymbol(Autodesk.Revit.DB.ElementId symbolId)
        {
            FamilySymbol symbol;
            var doc = ItGlobals.ActiveDocument;
            if (!doc.GetElement(symbolId, out symbol))
                return;

            EntityId = symbolId;
            Name = symbol.Name;
            var param = symbol.Parameters;
            // Parameters of the type and of its family are collected into one set, each wrapped in
            // a new RevitParameter.
            var revParamList = new HashSet<RevitParameter>();
            foreach (Autodesk.Revit.DB.Parameter item in param)
            {
                revParamList.Add(new RevitParameter(item));
            }

            foreach (Autodesk.Revit.DB.Parameter item in symbol.Family.Parameters)
            {
                revParamList.Add(new RevitParameter(item));
            }

            Parameters = revParamList.GetList<RevitParameter>().AsReadOnly();            

            //Parent
            Parent = symbol.Family;
        }
    }
}
