using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Linq;
using RalraNia;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO
{
    /// <summary>
    /// Extension class for Level objects
    /// </summary>
    public static class LevelExtensions
    {
        /// <summary>
        /// Family name for the elements to define the level, to store the level.
        /// This element will be used in Revit to have the start number per level and mark the corresponding level
        /// The element is a generic model family with the filter GeneralModel.PrecastLevelMarkIdentifier added
        /// The element itself will be created in Revit via Revit command
        /// </summary>
        private static readonly string _lclPrecastFamilyName = Localisation.Localise("PrecastFamilyNameForLevel");

        /// <summary>
        /// Get the family symbol name of Revit element, that should be created as dummy per level.
        /// </summary>
        /// <param name="level">Revit level object</param>
        /// <returns>dummy element name for the given General Model family</returns>
        public static string getDummyName(this Level level)
        {
            // A null level yields an empty name rather than a bare family prefix, so callers never
            // look up a symbol that matches every level.
            if (level == null)
                return string.Empty;

            // The symbol name is the localised family name followed directly by the level name,
            // with no separator; renaming a level therefore changes the symbol that will be looked
            // up.
            string name = _lclPrecastFamilyName + level.Name;
            return name;
        }

        /// <summary>
        /// Get the element in Revit that is linked to the current level,
        /// so for each level this will find/create one dummy family (the general model element)
        /// This element is used for both, the start number and the correct mark of Precast elements
        /// </summary>
        /// <param name="level">Revit level</param>
        /// <param name="assembly">Revit assembly for searching a high point on top of it</param>
        /// <returns>Revit element</returns>
        public static FamilyInstance getDummyElement(this Level level, AssemblyInstance assembly)
        {
            // No null check on level or assembly here; both are dereferenced before anything else,
            // so callers must pass existing objects.
            Document doc = level.Document;
            //get the name of the dummy element for the given level
            string dummyName = level.getDummyName();
            // find the FamilySymbol of given dummy name
            FamilySymbol symbol = doc.getDummyFamilySymbol(dummyName);

            // Get the highest point of the first element of a given assembly to position the dummy element of current level
            string mainId = assembly.getMainMemberId();
            // get the element of of main element of the assembly
            Element assemblyMainElement = doc.GetElement(mainId);
            // get the geometry information of the current assembly main element
            ItGeMatrix3d ecs = assembly.ecs();
            // get the solid (polygon) of the given assembly main element
            ItSolid solid = ItSolid.getSolid(assemblyMainElement, ecs);
            // calc center of the solid
            ItGePoint3d ptMain = solid.WorldCentroid;
            // get visible faces, sort them downward
            List<ItFace> faces = solid.getVisibleFaces(Position.TOP, false);
            // find the highest face to place the dummy model on
            ItFace highestFace = null;
            // Starts below any real height so the first face with a centre always wins; if every
            // face lacks a centre, highestFace stays null and the instance creation below receives
            // a null face.
            double maxHeight = double.MinValue;
            foreach (ItFace face in faces) {
                // Faces without a world centre cannot be ranked by height and are skipped instead
                // of counted as zero.
                if (face.WorldCenter == null)
                    continue;
                // Strictly greater keeps the first of several faces at equal height.
                if (face.WorldCenter.z > maxHeight) {
                    highestFace = face;
                    maxHeight = face.WorldCenter.z;
                }
            }

            // generate 3d matrix to define dummy face normal vector
            ItGeVector3d normal = ecs * ItGeVector3d.kXAxis;
            // create new dummy element using family symbol in Revit
            FamilyInstance dummyElement = doc.createNewFamilyInstance(highestFace.FaceForRevitFunctions,
                                                                  ptMain.asXYZ(),
                                                                  normal.asXYZ(),
                                                                  symbol);
            // The instance is placed at the solid's centroid projected onto the highest face,
            // oriented along the assembly's local X axis.
            return dummyElement;
        }

        /// <summary>
        /// This extension will find the two levels that are equal or closest to the current level in both direction,
        /// this is needed, to sort out the object where no start number is added, because this level is out of the range of
        /// the given levels.
        /// </summary>
        /// <param name="list">all given levels with start numbers (level will be taken from height in format "LXXX +YYY mm")</param>
        /// <param name="level">current level in Revit</param>
        /// <param name="lowerLevel">lower level as upper limit, will be set, could be null</param>
        /// <param name="upperLevel">upper level as lower limit, will be set, could be null</param>
        public static void forProjectLevel(this List<Tuple<string, double, int, bool>> list, Level level, out Level lowerLevel, out Level upperLevel)
        {
            // Both outs are cleared first so every early return leaves them null.
            lowerLevel = null;
            upperLevel = null;
            if (list.none())
                return;
            if (level.isInvalid())
                return;
            // get level data from current level
            string levelName = level.Name;
            Document doc = level.Document;
            // An exact name match takes priority over any elevation match, even if its stored
            // elevation differs from the Revit level.
            Tuple<string, double, int, bool> lowerRow = list.FirstOrDefault(t => t.level() == levelName);   // get the level by name
            double elevation = level.Elevation;
            // Without a name match, the last row at or below the elevation is used; this relies on
            // the list being ordered by ascending elevation, as it is not sorted here.
            if (lowerRow == null) {
                // get the lower level, that only the below level, not every level between the given levels will be used
                lowerRow = list.LastOrDefault(t => t.elevation().Le(elevation));
                // The level lies below every row, so no numbering range applies and both outs stay
                // null.
                if (lowerRow == null)
                    // no level found, finish method
                    return;
            }
            // get the upper level
            Tuple<string, double, int, bool> upperRow = list.FirstOrDefault(t => t.elevation().Gt(elevation));
            // write the level results to the out return parameter
            lowerLevel = getLevel(lowerRow, doc);
            // No row above means the range is open upward and upperLevel stays null.
            if (upperRow != null)
                upperLevel = getLevel(upperRow, doc);
        }

        /// <summary>
        /// Get the Revit level by a given (name of a) level without any other level in Revit.<br />
        /// For example the defined levels in the 3d view in the precast settings dialog
        /// </summary>
        /// <param name="levelName">name of the level</param>
        /// <param name="doc">Revit document</param>
        /// <returns>level object or null, if no safe result could be given</returns>
        public static Level getLevel(string levelName, Document doc)
        {
            // Returns the first level with this exact, case-sensitive name, or null; no elevation
            // fallback is tried.
            return new FilteredElementCollector(doc)
                .WhereElementIsNotElementType()
                .OfClass(typeof(Level))
                .OfType<Level>()
                .FirstOrDefault(l => l.Name == levelName);
        }

        /// <summary>
        /// Tuple with information
        /// <code>
        /// Item1: string:   LevelName (i.e. "L380")
        /// Item2: double:   Level height in mm (i.e. 12345.6)
        /// Item3: int:      Start number for this level (i.e. 123)
        /// </code>
        /// This extension method is used for the result of the dialog where the user could set the start number,
        /// the user could also set a start number for a level while this level isn't part of the Revit document,
        /// this means, there is no Revit level with this level height in Revit.<br />
        /// To get a level object that is defined already in the Revit document, the extension is used without positive result
        /// </summary>
        /// <param name="levelStartNummer">tuple of level name, the height of the level and the start number of this level, defined by the user</param>
        /// <param name="doc">Revit document</param>
        /// <returns>level object from Revit or null</returns>
        public static Level getLevel(this Tuple<string, double, int> levelStartNummer, Document doc)
        {
            // A null tuple returns null without querying the document.
            if (levelStartNummer == null)
                return null;

            List<Level> lstLevels = new FilteredElementCollector(doc)
                .WhereElementIsNotElementType()
                .OfClass(typeof(Level))
                .OfType<Level>()
                .ToList();
            // try to find the level by name
            Level level = lstLevels.FirstOrDefault(l => l.Name == levelStartNummer.level());
            // A name match wins over elevation, so a row whose name exists in Revit maps to that
            // level regardless of its stored height.
            if (level != null)
                return level;

            // Le keeps levels at or just below the row's elevation; for a row at 12345.6 with
            // levels at 9000 and 12000, the level at 12000 is returned.
            List<Level> lstLevelBelow = lstLevels
                        .Where(l => l.Elevation.Le(levelStartNummer.elevation()))
                        .ToList();
            // if no level below current level was found, current level doesn't exist
            if (lstLevelBelow.none())
                return null;

            // sort the levels for elevation
            lstLevelBelow.Sort((level1, level2) => level1.Elevation.CompareTo(level2.Elevation));
            // return the last element, as the highest level below the current level
            return lstLevelBelow.LastOrDefault();
        }


        /// <summary>
        /// Tuple with information
        /// <code>
        /// Item1: string:   LevelName (i.e. "L380")
        /// Item2: double:   Level height in mm (i.e. 12345.6)
        /// Item3: int:      Start number for this level (i.e. 123)
        /// Item4: bool:     flag of deleted information (row)
        /// </code>
        /// This extension method is used for the result of the dialog where the user could set the start number,
        /// the user could also set a start number for a level while this level isn't part of the Revit document,
        /// this means, there is no Revit level with this level height in Revit.<br />
        /// To get a level object that is defined already in the Revit document, the extension is used without positive result
        /// </summary>
        /// <param name="levelStartNummer">tuple of level name, the height of the level and the start number of this level, defined by the user</param>
        /// <param name="doc">Revit document</param>
        /// <returns>level object from Revit or null</returns>
        public static Level getLevel(this Tuple<string, double, int, bool> levelStartNummer, Document doc)
        {
            // Drops the deleted flag and delegates to the three-item overload, so deleted rows
            // resolve to levels the same way.
            if (levelStartNummer == null)
                return null;
            return getLevel(new Tuple<string, double, int>(levelStartNummer.level(),
                                                           levelStartNummer.elevation(),
                                                           levelStartNummer.startPosNo()),
                            doc);
        }


        /// <summary>
        /// Get all existing Revit levels between a lower and an upper bound.<br />
        /// Both bounds are provided as a tuple like Tuple[string, double, int].<br />
        /// The resulting list contains Revit Level objects found in the document.
        /// </summary>
        /// <param name="lower">Lower bound info (level name, elevation, start number)</param>
        /// <param name="upper">Upper bound info (same structure as lower). Might be null.</param>
        /// <param name="doc">Revit document</param>
        /// <returns>List of Revit levels within the given range (maybe empty, never null)</returns>
        public static List<Level> getAllLevel(this Tuple<string, double, int, bool> lower, Tuple<string, double, int, bool> upper, Document doc)
        {
            // Start collector in the current document and only look for Level elements
            List<Level> lstLevels = new FilteredElementCollector(doc)
                                        .WhereElementIsNotElementType()
                                        .OfClass(typeof(Level))
                                        .OfType<Level>()
                                        .ToList();
            // Sort all existing levels by elevation (height above project base)
            lstLevels.Sort((l1, l2) => l1.Elevation.CompareTo(l2.Elevation));

            // Special case: if upper and lower are the same object,
            // then we don't have a real upper boundary
            if (upper == lower)
                upper = null;

            // Keep only those levels that fall inside the requested range:
            // >= lower elevation
            // and < upper elevation (if an upper bound is defined)
            List<Level> res = lstLevels.Where(l => l.Elevation.Ge(lower.elevation()) &&
                                                   (upper == null || l.Elevation.Lt(upper.elevation())))
                                       .ToList();
            // The range is half-open: a level exactly at the upper row's elevation belongs to the
            // next range, not this one.
            return res;
        }

        /// <summary>
        /// Find an appropiate entry of the given list of start numbers per level to be represetented by the given level.
        /// If the list has no level in its given level rows, the upper or lower level will be selected from this list.
        /// If there is no valid row to be used for this level in the dialog, the function returns null.
        /// </summary>
        /// <param name="level">current Revit level, if null, the last level of the given list will be used as a result (with acceptance of the deleted flag)</param>
        /// <param name="startNumber">list of start number per (precast project) level</param>
        /// <returns>row with start number information or null, in case there is no matching level or lower or upper level available, only deleted rows or empty list</returns>
        public static Tuple<string, double, int, bool> getStartNumber(this Level level, List<Tuple<string, double, int, bool>> startNumber)
        {
            // An empty or null list has no row to offer.
            if (startNumber.none())
                return null;
            // With no level, the first row is returned, which is the lowest only when the list is
            // sorted by elevation.
            if (level == null)
                return startNumber.FirstOrDefault();
            // The exact name match is taken even when a higher row sits closer to the level's
            // elevation.
            Tuple<string, double, int, bool> levelBelow = startNumber.FirstOrDefault(t => t.level() == level.Name);
            if (levelBelow == null) {
                // Collects rows at or below the level; a level under every row gets null rather
                // than a fallback.
                List<Tuple<string, double, int, bool>> lstSns = startNumber.Where(t => t.elevation().Le(level.Elevation)).ToList();
                if (lstSns.none())
                    return null;
                // Sorting a copy by elevation makes the last element the nearest row below without
                // reordering the caller's list.
                lstSns.Sort((t1, t2) => t1.elevation().CompareTo(t2.elevation()));
                levelBelow = lstSns.LastOrDefault();
            }
            // if no lower level was found, use the first level of the list
            if (levelBelow == null)
                levelBelow = startNumber.FirstOrDefault();
            // The fallback above never triggers, because a non-empty sorted copy always has a last
            // element.
            return levelBelow;
        }

        /// <summary>
        /// Find the lower and upper bound for an appropiate entry of the given list of start numbers per level to be represetented by the given level.
        /// If the list has no level in its given level rows, the upper or lower level will be selected from this list.
        /// If there is no valid row to be used for this level in the dialog, the function returns null.
        /// </summary>
        /// <param name="level">current Revit level, if null, the last level of the given list will be used as a result (with acceptance of the deleted flag)</param>
        /// <param name="startNumber">list of start number per (precast project) level</param>
        /// <param name="levelBelow">Return parameter for the next lower level</param>
        /// <param name="levelAbove">Return parameter for the next upper level</param>
        public static void getStartNumber(this Level level, List<Tuple<string, double, int, bool>> startNumber, out Tuple<string, double, int, bool> levelBelow, out Tuple<string, double, int, bool> levelAbove)
        {
            // Both outs are cleared first so every early return leaves them null.
            levelBelow = null;
            levelAbove = null;
            if (startNumber.none())
                return;
            // With no level, only levelBelow is set and levelAbove stays null.
            if (level == null) {
                levelBelow = startNumber.FirstOrDefault();
                return;
            }
            // A name match takes the following list entry as the upper limit, so the caller's list
            // must be ordered by elevation for that entry to lie above.
            for (int i = 0; i < startNumber.Count; i++) {
                var current = startNumber[i];
                if (current.level() == level.Name) {
                    levelBelow = current;
                    // take the next level as the upper limit, if present
                    if (i + 1 < startNumber.Count)
                        levelAbove = startNumber[i + 1];
                    return;
                }
            }
            // If no row lies at or below the level, both outs stay null.
            List<Tuple<string, double, int, bool>> lstSns = startNumber.Where(t => t.elevation().Le(level.Elevation)).ToList();
            if (lstSns.none())
                return;
            // Sorting this copy does not affect the backward scan below, which walks the unsorted
            // original list.
            lstSns.Sort((t1, t2) => t1.elevation().CompareTo(t2.elevation()));
            // search backwards for the last entry below the current level, the following entry is the upper limit
            for (int i = startNumber.Count - 1; i >= 0; i--) {
                // Scanning from the end finds the last list entry at or below the level; with an
                // ascending list that is the nearest row below, and the next index is the upper
                // limit.
                var current = startNumber[i];
                if (current.elevation().Le(level.Elevation)) {
                    levelBelow = current;
                    if (i + 1 < startNumber.Count)
                        levelAbove = startNumber[i + 1];
                    return;
                }
            }
            // Fallback: take the first entry if nothing else matched
            levelBelow = startNumber.FirstOrDefault();
        }

        /// <summary>
        /// Check if a given level exists and if so, check the given level is in the range of the lower and the upper level
        /// <code>
        /// true      if a null reference level was given
        ///   false   if the lower level is given, but the instance level is lower
        ///   false   if the upper level is given, but the instance level is higher
        ///   true    in every other case
        /// </code>
        /// </summary>
        /// <param name="instanceLevel">the level to be compared</param>
        /// <param name="lowerLevel">the lower level to limit the checked level</param>
        /// <param name="upperLevel">the upper level to limit the checked level</param>
        /// <returns></returns>
        public static bool isInLevelRange(this Autodesk.Revit.DB.Level instanceLevel, Autodesk.Revit.DB.Level lowerLevel, Autodesk.Revit.DB.Level upperLevel)
        {
            // A missing level or a missing lower bound counts as in range, so elements without
            // level data are never filtered out.
            if (instanceLevel == null)
                return true;
            if (lowerLevel == null)
                return true;
            // The lower bound is inclusive: a level at exactly the lower elevation is in range.
            if (instanceLevel.Elevation.Lt(lowerLevel.Elevation))
                return false;
            if (upperLevel == null)
                return true;
            // The upper bound is exclusive, matching the half-open range used by getAllLevel.
            return instanceLevel.Elevation.Lt(upperLevel.Elevation);
        }
    }
}
