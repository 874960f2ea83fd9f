/*
 * Assigns position numbers (PosNo) to assembly types and production numbers (ProdNo) to assembly
 * instances of one element type in a Revit document, and can add marker family instances to
 * assemblies. createPosNumbers is the entry point. It loads the configuration, reads the per-level
 * start-number settings and derives the locked levels from them. It can also create identity and
 * section markers, then groups the requested assemblies per field and numbers them inside one
 * transaction. Numbering gathers every taken number in the document as sorted ranges and derives
 * the free gaps above the level's start number. When the first gap is too small, existing numbers
 * are shifted upward before the gap is filled. The caches m_posNumberCache, m_prodNumberCache and
 * m_posNoDict map numbers to elements and are shared by the collecting, shifting and setting
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalraNia;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.ProjectData;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO
{
  /// <summary>
  /// POSNR Hilfsklasse.
  /// Anlegen von Position- und Stuecklistennummern.
  /// </summary>
  public class ItPosNrCreator
  {
    #region Fields

    /// <summary>
    /// Base for the names of the dummy families made by getNewIdentityElement; a fresh GUID is
    /// appended to it for every marker.
    /// </summary>
    private static readonly string _lclPrecastFamilyName = Localisation.Localise("PrecastFamilyName");
    /// <summary>
    /// When null, createPosNumbers returns None without reading or writing anything.
    /// </summary>
    private readonly Document m_doc = null;
    /// <summary>
    /// Only assemblies whose product type maps to this element type are collected as taken numbers;
    /// it also selects the locked-level list used for shifting and for filtering instances per
    /// field.
    /// </summary>
    private readonly ElementType m_elementType;
    private ItProjectData m_projectData;
    /// <summary>
    /// Used both as the transaction name in createIdentityElement and as the trailing part of the
    /// configuration key read in getIdentitiyConfigForProductType.
    /// </summary>
    const string strTransNamePositioning = "Positioning";
    const string strTransNameLevelPos = "NORVIDORLevelPositioning";
    /// <summary>
    /// Set at the start of createPosNumbers; getIdentitiyConfigForProductType reads it, so identity
    /// elements need that call to have happened first.
    /// </summary>
    private ItXmlConfig m_Cfg { get; set; }

    /// <summary>
    /// Per element type (only Slab and Wall are filled), the level start-number settings sorted by
    /// elevation; each tuple is read through elevation(), startPosNo() and locked() and passed to
    /// the LevelExtensions helpers.
    /// </summary>
    private Dictionary<ElementType, List<Tuple<string, double, int, bool>>> m_levelStartNumber;
    /// <summary>
    /// Per element type (Slab and Wall), the ids of every level covered by a locked start-number
    /// setting; assemblies on these levels keep their numbers while others are shifted. Lookups by
    /// m_elementType need it to be Slab or Wall.
    /// </summary>
    private Dictionary<ElementType, List<ElementId>> m_levelLocking;
    private Dictionary<ProductType, FamilySymbol> tagSymbols = new Dictionary<ProductType, FamilySymbol>();

    /// <summary>
    /// ProdNo to the instance holding it; filled by getOccupiedPosNumbers and kept in step by
    /// setProdNumbers and shiftProdNumbers, which both treat a number found here as taken.
    /// </summary>
    private readonly Dictionary<int, AssemblyInstance> m_prodNumberCache = new Dictionary<int, AssemblyInstance>();
    /// <summary>
    /// PosNo to the assembly type holding it; filled and kept current the same way by
    /// getOccupiedPosNumbers, setPosNumbers and shiftPosNumbers.
    /// </summary>
    private readonly Dictionary<int, AssemblyType> m_posNumberCache = new Dictionary<int, AssemblyType>();
    /// <summary>
    /// Assembly type id to its newly assigned PosNo; RenameAssembliesWithPositioning reads it to
    /// append the number to the type name, so only types numbered or shifted through this object
    /// have entries.
    /// </summary>
    private readonly Dictionary<ElementId, int> m_posNoDict = new Dictionary<ElementId, int>( RvtComparer.ElementIdEqualityComparer);

    #endregion Fields

    #region Methods

    /// <summary>
    /// Constructor zur Initialisierung des Dokumentes.
    /// </summary>
    /// <param name="document">active Document</param>
    /// <param name="elementType">Type of the elements which are to be numbered.</param>
    public ItPosNrCreator(Document document, ElementType elementType)
    {
      m_doc = document;
      m_elementType = elementType;
      // Falls back to ItProjectData.Instance when no project data is stored on the project
      // information; the document is then set on the data object.
      m_projectData = document.ProjectInformation.load<ItProjectData>(ItProjectData.guid) ?? ItProjectData.Instance(document);
      m_projectData.doc = document;
    }
    
    /// <summary>
    /// Gets the highest PosNo and ProdNo within a given level.
    /// </summary>
    /// <param name="doc">Actual Document.</param>
    /// <param name="elementType">Type of element which is to be searched for.</param>
    /// <param name="level">Lower bound of the level which is to be searched.</param>
    /// <param name="nextLevel">Lower bound of the next higher level of the level which is to be searched.</param>
    /// <param name="posNo">Highest PosNo on this level.</param>
    /// <param name="prodNo">Highest ProdNo on this level.</param>
    public static void getHighestPosAndProdNo(Document doc, ElementType elementType, Level level, Level nextLevel, out int posNo, out int prodNo)
    {
      // When no assembly matches, or values fail to parse, both results stay 0.
      posNo = 0;
      prodNo = 0;
      var instanceCol = new FilteredElementCollector(doc);
      instanceCol.OfClass(typeof(AssemblyInstance));
      var assemblies = instanceCol.OfType<AssemblyInstance>().ToList();
      
      foreach(var inst in assemblies)
      {
        // Assemblies without stored ItAssembly data are skipped.
        ItAssembly data = inst.load<ItAssembly>(ItBase.guid);
        if (data != null && data.productType.elementType() == elementType)
        {
          Level instLevel = inst.level();
          if (instLevel.isInLevelRange(level, nextLevel))
          {
            Parameter parameter = inst.getParameter(ItGlobals.PRODNUMBERPARAM, true, true);
            int result = 0;
            // A failed parse sets result to 0, so a non-numeric value never raises the maximum.
            if (parameter != null)
              int.TryParse(parameter.AsString(), out result);
            prodNo = Math.Max(prodNo, result);

            result = 0;
            parameter = inst.getParameter(ItGlobals.POSNUMBERPARAM, false, false);
            if (parameter != null)
              int.TryParse(parameter.AsString(), out result);
            posNo = Math.Max(posNo, result);
          }
        }
      }
    }
    
    /// <summary>
    /// Erstellt fortlaufend die Position- und Stueklisten bezogen auf die Felder.
    /// </summary>
    /// <param name="assemblies">The list of assembly ids that are to be numbered</param>
    /// <returns>Result of the numbering.</returns>
    public ItUpdate.Result createPosNumbers(ICollection<ElementId> assemblies)
    {
      if (null == m_doc)
      {
        return ItUpdate.Result.None;
      }

      // Config
      var config = new ItConfig(m_doc);
      // Must come before createIdentityElements, whose configuration lookup reads m_Cfg.
      m_Cfg = config.GetOrCreate();

      // Start- und Endgeschosse, die fortlaufend
      // durchnummeriert werden sollen, werden eingelesen.
      readProjectData();
      // Depends on m_levelStartNumber just filled by readProjectData; the locked levels are used
      // later when grouping instances and when shifting numbers.
      m_levelLocking = getLockedLevels(m_doc, m_levelStartNumber);

      

      // Ids that do not resolve to an AssemblyInstance are dropped here.
      var instances = assemblies.Select(id => m_doc.GetElement(id)).OfType<AssemblyInstance>().ToList();

      // Markers are created and committed in their own transaction before any grouping or
      // numbering starts.
      if (DbgModesContainer.Instance().UniquePositioning)
      {
        using (var transaction = ItTransactionManager.Instance.start(m_doc, Localisation.Localise("ZALRERIOPositionierung")))
        {
          createIdentityElements(instances);                    //UniPositioning over absolute Position inside RevitProject
          transaction.commit();
        }
      }

      //Calculates a list of all assembly instances, sorted pro Feld
      var instancesPerFeld = new List<Tuple<Element, List<AssemblyInstance>>>();
      // AssemblyNumbering selects full renumbering: fields are sorted, their instances ordered,
      // and old numbers cleared before doNumbering. Otherwise each assembly forms its own group in
      // input order and only production numbers are assigned.
      if(DbgModesContainer.Instance().AssemblyNumbering)
      {
        instancesPerFeld = prepareInstancesList(instances);
      }
      else
      {
        instancesPerFeld = createInstancesList(instances);
      }

      using (var transaction = ItTransactionManager.Instance.start(m_doc, Localisation.Localise("ZALRERIOPositionierung")))
      {
        if(DbgModesContainer.Instance().AssemblyNumbering)
        {
          // Clearing comes after prepareInstancesList, whose field filter reads the existing PosNo
          // values, and inside the transaction because it writes parameters.
          deletePosNumbers(instancesPerFeld);
        }

        doNumbering(instancesPerFeld);

        transaction.commit();
      }

      return ItUpdate.Result.Ok;
    }

    private void readProjectData()
    {
      // A new dictionary on every run, so settings changed since an earlier run are picked up.
      m_levelStartNumber = new Dictionary<ElementType, List<Tuple<string, double, int, bool>>>();
      readProjectData(m_doc, m_levelStartNumber);
    }

    /// <summary>
    /// Fills the Slab and Wall entries from stored project data; missing data gives empty lists.
    /// Each list is sorted in place by ascending elevation(), so consecutive entries describe
    /// consecutive numbering sections, as getLockedLevelsForElementType expects.
    /// </summary>
    public static void readProjectData(Document doc, Dictionary<ElementType, List<Tuple<string, double, int, bool>>> levelStartNumber)
    {
      var projectData = doc.ProjectInformation.load<ItProjectData>(ItProjectData.guid);

      levelStartNumber[ElementType.Slab] = getLevelSettingsFromProjData(projectData, ElementType.Slab);
      levelStartNumber[ElementType.Wall] = getLevelSettingsFromProjData(projectData, ElementType.Wall);

      if (!levelStartNumber[ElementType.Slab].none())
        levelStartNumber[ElementType.Slab].Sort((t1, t2) => t1.elevation().CompareTo(t2.elevation()));
      if (!levelStartNumber[ElementType.Wall].none())
        levelStartNumber[ElementType.Wall].Sort((t1, t2) => t1.elevation().CompareTo(t2.elevation()));
    }

    /// <summary>
    /// Returns a dictionary with exactly the keys Slab and Wall, each holding the ids of levels
    /// covered by locked settings.
    /// </summary>
    public static Dictionary<ElementType, List<ElementId>> getLockedLevels(Document doc, Dictionary<ElementType, List<Tuple<string, double, int, bool>>> levelStartNumber)
    {
      var result = new Dictionary<ElementType, List<ElementId>>();
      getLockedLevelsForElementType(doc, result, ElementType.Slab, levelStartNumber);
      getLockedLevelsForElementType(doc, result, ElementType.Wall, levelStartNumber);
      return result;
    }

    public static void getLockedLevelsForElementType(Document doc, Dictionary<ElementType, List<ElementId>> result, ElementType elementType, 
                                                     Dictionary<ElementType, List<Tuple<string, double, int, bool>>> levelStartNumber)
    {
      // The entry is always created, possibly empty, so callers can index it for either type.
      result[elementType] = new List<ElementId>();

      List<Tuple<string, double, int, bool>> elementStartNumbers;
      if (levelStartNumber.TryGetValue(elementType, out elementStartNumbers)
          && !elementStartNumbers.none())
      {
        //First startpoint doesnt have to include every level down => every level starts from 1
        //EG: LvL 1-4: PosNo up to 100
        //    LvL 5-15: PosNo starts from 101
        //only one level locking is correct (number 1 -> 101)
        //BEWARE!! after adding locking levels, the PosNo have to be completely regenerated, according the the line described above

        var lastPositioning = elementStartNumbers[0];
        // Walks consecutive pairs of settings; when the lower one is locked, the levels from it up
        // to the next setting are added. Example: settings A (locked), B, C (locked) add the span
        // A to B in the loop and the open span from C after it.
        for (int i = 1; i < elementStartNumbers.Count; i++)
        {
          var ii = elementStartNumbers[i];
          if (lastPositioning.locked())
          {
            result[elementType].AddRange(LevelExtensions.getAllLevel(lastPositioning, ii, doc).Select(e => e.Id));
          }
          lastPositioning = ii;
        }
        // The last setting's range has no upper bound.
        if (lastPositioning.locked())
          result[elementType].AddRange(LevelExtensions.getAllLevel(lastPositioning, lastPositioning, doc).Select(e => e.Id));
      }
    }

    /// <summary>
    /// Groups are processed in list order, so earlier fields get lower numbers. The taken ranges
    /// are collected once from the whole document and then extended by each group's set and shift
    /// calls, so later groups see the numbers given to earlier ones.
    /// </summary>
    private void doNumbering(List<Tuple<Element, List<AssemblyInstance>>> instancesPerFeld)
    {
      List<Tuple<int, int>> occupiedPosNumbers;
      List<Tuple<int, int>> occupiedProdNumbers;
      // Also fills the number caches that the set and shift steps consult.
      getOccupiedPosNumbers(out occupiedPosNumbers, out occupiedProdNumbers);

      List<ElementId> posNoErrorList = new List<ElementId>();

      foreach (var tuple in instancesPerFeld)
      {
        var field = tuple.Item1;
        var level = ItVersionUpdateHelper.getLevel(field);
        var instances = tuple.Item2;
        var prodType = field.productType();
        var elementType = prodType.elementType();
        // Only types without a positive PosNo; a type already numbered for an earlier group is
        // left out.
        var types = getAssemblyTypes(instances);



        // Merges the ranges added by the previous group before free gaps are derived from them.
        cleanUpFreeSections(occupiedPosNumbers, occupiedProdNumbers);

        List<Tuple<int, int>> freePosNumbers;
        List<Tuple<int, int>> freeProdNumbers;
        int minPosNo;
        int maxPosNo;
        // PosNo gaps begin at the start number of the field's level, and maxPosNo is the last
        // number allowed before the next setting; ProdNo gaps begin at 1 regardless of level.
        getFreeNumbers(elementType, level, occupiedPosNumbers, occupiedProdNumbers,
                       out freePosNumbers, out freeProdNumbers, out minPosNo, out maxPosNo);
        // Copy of the group's instances, extended below with instances of types renumbered by the
        // shift so those get renamed too.
        List<AssemblyInstance> instancesWithoutLockedLevel = new List<AssemblyInstance>(instances);

        if (DbgModesContainer.Instance().AssemblyNumbering)
        {
      
          // Required places
          int requiredPlaces = types.Count;
          // Only the first free gap counts. Example: taken 1-3 and 6-9 with start 1 give gaps 4-5
          // and 10-max; four types need 4 places, 2 are free, so 2 are missing and numbers from 6
          // up get shifted.
          int availablePlaces = freePosNumbers[0].Item2 - freePosNumbers[0].Item1 + 1;
          int posNrPlacesToShift = requiredPlaces - availablePlaces;

          List<AssemblyType> renamedTypes = new List<AssemblyType>();
          if (posNrPlacesToShift > 0)
          {
            // Shifting starts right after the first gap. The moved numbers are removed from the
            // cache, so setPosNumbers can continue past the original end of the gap.
            shiftPosNumbers(occupiedPosNumbers,
                            freePosNumbers[0].Item2 + 1,
                            requiredPlaces,
                            minPosNo,
                            m_posNumberCache,
                            m_posNoDict,
                            renamedTypes,
                            m_levelLocking[m_elementType]);
          }

          instancesWithoutLockedLevel.AddRange(renamedTypes.Select(t => t.anInstance()));

          setPosNumbers(types, freePosNumbers, occupiedPosNumbers, maxPosNo, posNoErrorList);
          // ProdNr: Required places
          requiredPlaces = instances.Count;
          availablePlaces = freeProdNumbers[0].Item2 - freeProdNumbers[0].Item1 + 1;
          var prodNrPlacesToShift = requiredPlaces - availablePlaces;
          if (prodNrPlacesToShift > 0)
          {
            shiftProdNumbers(occupiedProdNumbers,
                             freeProdNumbers[0].Item2 + 1,
                             requiredPlaces,
                             m_levelLocking[m_elementType]);
          }
        }
        // Runs in both modes; without AssemblyNumbering nothing is shifted and numbers go into the
        // existing gaps in order.
        setProdNumbers(instances, freeProdNumbers, occupiedProdNumbers);

        if (DbgModesContainer.Instance().AssemblyNumbering) {
          // Runs after numbering because the new names use the PosNo values stored in m_posNoDict.
          RenameAssembliesWithPositioning(instancesWithoutLockedLevel, m_posNoDict);
        }
      }

      if (posNoErrorList.Any())
      {
        // One failure lists every instance whose type got a PosNo above the level's allowed
        // maximum; those numbers stay assigned.
        ItFailures.postFailure(ItFailures.PosNoOutsideValidRange, posNoErrorList);
      }
    }

    /// <summary>
    /// Each type is handled once, through its first instance in the list. The new name is the
    /// assembly name from ItAssembly data followed by the PosNo, e.g. 'W' and 12 give 'W12'. It is
    /// skipped when that name is empty or the type name already starts with it. posNoDict must hold
    /// the type id when a rename happens, or the lookup throws.
    /// </summary>
    public static void RenameAssembliesWithPositioning(IEnumerable<AssemblyInstance> instances, Dictionary<ElementId, int> posNoDict)
    {
      // Add posNr behind AssemblyName for nice Names
      HashSet<ElementId> renamedAssemblyTypes = new HashSet<ElementId>(RvtComparer.ElementIdEqualityComparer);

      foreach (AssemblyInstance instance in instances)
      {
        if (instance != null)
        {
          ElementId assemblyTypeId = instance.GetTypeId();
          if (renamedAssemblyTypes.Add(assemblyTypeId))
          {
            ItAssembly data = instance.load<ItAssembly>(ItBase.guid);
            if (data.isNotNull())
            {
              string newName;
              string assemblyName = data.getAssemblyName();
              AssemblyType assemblyType = instance.assemblyType();
              string typeName = assemblyType.Name;
              if (assemblyName.isNotNull() && (assemblyName.Length > 0) && !typeName.StartsWith(assemblyName))
              {
                newName = assemblyName + posNoDict[assemblyType.Id].ToString();
                assemblyType.renameAssemblyType(newName);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Setzt die fortlaufenden Positionsnummern.
    /// </summary>
    /// <param name="types">Typen der Element, die eine Positionsnummer bekommen sollen.</param>
    /// <param name="freePosNumbers">Alle freien (nicht belegten) Positionsnummern.</param>
    /// <param name="occupiedPosNumbers">Alle belegten Positionsnummern.</param>
    private void setPosNumbers(List<AssemblyType> types, List<Tuple<int, int>> freePosNumbers, List<Tuple<int, int>> occupiedPosNumbers, int maxPosNo, List<ElementId> posNoErrorList)
    {
      // With no types or no free gap nothing is assigned and no range is added.
      if (types.none() || freePosNumbers.none())
      {
        return;
      }
      int index = 0;
      // Numbers run on from the start of the first gap, moving to the next gap whenever the next
      // number is already in m_posNumberCache.
      int posNo = freePosNumbers[index].Item1;
      foreach (AssemblyType assemblyType in types)
      {
        // Hitting a taken number closes the filled part of the current gap as a taken range.
        // Example: gaps 4-5 and 10-max with 6 taken; three types get 4, 5 and 10, and 4-5 is
        // recorded here.
        if (m_posNumberCache.ContainsKey(posNo))
        {
          var range = new Tuple<int, int>(freePosNumbers[index].Item1, posNo - 1);
          occupiedPosNumbers.Add(range);
          ++index;
          posNo = freePosNumbers[index].Item1;
        }
        // Numbers above the maximum are still assigned; the instances are only collected for the
        // failure report.
        if (posNo > maxPosNo)
        {
          posNoErrorList.AddRange(assemblyType.instances().Select(inst => inst.Id));
        }
        assemblyType.setPosNo(posNo);
        m_posNumberCache[posNo] = assemblyType;
        m_posNoDict[assemblyType.Id] = posNo;
        posNo++;
      }
      {
        // Records the used part of the last gap, 10-10 in the example above, before the list is
        // merged.
        var range = new Tuple<int, int>(freePosNumbers[index].Item1, posNo - 1);
        occupiedPosNumbers.Add(range);
      }
      occupiedPosNumbers.mergeRanges();
    }

    /// <summary>
    /// Setzt die fortlaufenden Stuecklistennummern.
    /// </summary>
    /// <param name="instances">Die Montageelemente, die eine Stuecklistennummer bekommen sollen</param>
    /// <param name="freeProdNumbers">Alle freien (nicht belegten) Stuecklistennummern.</param>
    /// <param name="occupiedProdNumbers">Alle belegten Stuecklistennummern.</param>
    private void setProdNumbers(List<AssemblyInstance> instances, List<Tuple<int, int>> freeProdNumbers, List<Tuple<int, int>> occupiedProdNumbers)
    {
      if (instances.none() || freeProdNumbers.none())
      {
        return;
      }
      int index = 0;
      int prodNo = freeProdNumbers[index].Item1;
      foreach (AssemblyInstance instance in instances)
      {
        // Same move to the next gap as in setPosNumbers, but when no further gap exists the index
        // stays on the last gap and this instance gets no number.
        if (m_prodNumberCache.ContainsKey(prodNo))
        {
          var range = new Tuple<int, int>(freeProdNumbers[index].Item1, prodNo - 1);
          occupiedProdNumbers.Add(range);
          ++index;
          if (index > freeProdNumbers.Count - 1)
          {
            --index;
            continue;
          }
          prodNo = freeProdNumbers[index].Item1;
        }
        instance.setProdNo(prodNo);
        m_prodNumberCache[prodNo] = instance;
        prodNo++;
      }
      {
        var range = new Tuple<int, int>(freeProdNumbers[index].Item1, prodNo - 1);
        occupiedProdNumbers.Add(range);
      }
      occupiedProdNumbers.mergeRanges();
    }

    /// <summary>
    /// Types with posNo() above 0 are excluded, so on the AssemblyNumbering path mainly types
    /// cleared by deletePosNumbers or never numbered reach setPosNumbers.
    /// </summary>
    private List<AssemblyType> getAssemblyTypes(List<AssemblyInstance> instances)
    {
      // AssemblyInstances von dem Feld => es muessen die eindeutigen
      // AssemblyTypes gefunden werden. Pro Feld kann es mehrere
      // AssemblyInstances des gleichen Typs geben.

      // Eindeutige AssemblyTypes vom Feld finden.
      HashSet<AssemblyType> uniqueTypes = new HashSet<AssemblyType>( RvtComparer.ElementEqualityComparer);
      instances.ForEach(inst => uniqueTypes.Add(inst.assemblyType()));
      // Die bereits bearbeiteten entfernen.
      var result = uniqueTypes.WhereNot(typ => typ.posNo() > 0)
        .ToList();
      return result;
    }

    /// <summary>
    /// Opens a block of free numbers just below startNo by moving taken numbers upward. It walks
    /// from the highest number down, so each target number has already been vacated. ranges must be
    /// sorted and merged, and every number inside them needs a posNoCache entry.
    /// </summary>
    public static void shiftPosNumbers(List<Tuple<int, int>> ranges,
                                       int startNo,
                                       int requiredPlaces,
                                       int minPosNo,
                                       Dictionary<int, AssemblyType> posNoCache,
                                       Dictionary<ElementId, int> posNoDict,
                                       List<AssemblyType> typesToRename,
                                       List<ElementId> lockedLevels,
                                       bool shiftSectionsAlso = false)
    {
      // The shift starts at requiredPlaces and is reduced by each free gap above startNo, since
      // those gaps absorb part of the move.
      int movedPlaces = requiredPlaces;
      for (int i = ranges.Count - 1; i > 0; --i)
      {
        if (ranges[i].Item1 < startNo)
        {
          break;
        }
        movedPlaces = movedPlaces - (ranges[i].Item1 - ranges[i - 1].Item2 - 1);
      }

      // Also subtracts the free space between minPosNo and the first range when startNo is not
      // that range's start. Example: ranges 1-3 and 6-9, startNo 6, 4 places, minPosNo 1: gap 4-5
      // reduces 4 to 2, the low space is 0, so the shift is 2.
      if(ranges[0].Item1 != startNo)
      {
         movedPlaces = movedPlaces - (ranges[0].Item1 - minPosNo);
      }

      List<int> lockedBonusShift = new List<int>();
      for (int i = ranges.Count - 1; i >= 0; --i)
      {
        // Shift numbers
        for (int j = ranges[i].Item2; j >= ranges[i].Item1; --j)
        {
          // Numbers below startNo stay put, and so does everything once no shift remains.
          if (movedPlaces <= 0 || j < startNo)
          {
            break;
          }
          var assemblyType = posNoCache[j];
          // A type whose instance lies on a locked level keeps its number. It adds a counter
          // starting at the current shift, and while counters remain each moved type goes one
          // extra place per counter.
          if (isLocked(assemblyType, lockedLevels))
          {
            lockedBonusShift.Add(movedPlaces);
          }
          else
          {
            // Example continued: 9, 8, 7 and 6 become 11, 10, 9 and 8. The new cache key is
            // written before the old one is removed, and the inequality check stops a zero move
            // from deleting the entry just written.
            var newPosNo = j + movedPlaces + lockedBonusShift.Count;
            if (newPosNo != j)
            {
              assemblyType.setPosNo(newPosNo);
              typesToRename.Add(assemblyType);
              posNoCache[newPosNo] = assemblyType;
              posNoCache.Remove(j);
              posNoDict[assemblyType.Id] = newPosNo;
              decrementLockedBonuses(lockedBonusShift);
            }
          }
        }
        // did we reach startNumber?
        if (ranges[i].Item2 < startNo)
        {
          break;
        }
        // shift range
        var rangeShift = new Tuple<int, int>(ranges[i].Item1 + Math.Max(movedPlaces, 0),
                                             ranges[i].Item2 + Math.Max(movedPlaces, 0));
        movedPlaces += ranges[i].Item1 - (i == 0 ? 0 : ranges[i - 1].Item2 + 1);
        ranges[i] = rangeShift;
        // shiftSectionsAlso keeps walking lower ranges even after the full gap is open.
        if (!shiftSectionsAlso && movedPlaces == requiredPlaces)
        {
          break;
        }
      }
      ranges.mergeRanges();
    }
    /// <summary>
    /// Called after each moved type, so a counter recorded by a locked type counts down by one for
    /// every later move.
    /// </summary>
    private static void decrementLockedBonuses(List<int> lockedBonus)
    {
      for(int i=0; i< lockedBonus.Count; i++){
        --lockedBonus[i];
      }
      lockedBonus.RemoveAll(i => i.Le(0));
    }

    /// <summary>
    /// A type's lock state is taken from the level of the instance returned by anInstance.
    /// </summary>
    private static bool isLocked(AssemblyType assemblyType, List<ElementId> lockedLevels)
    {
      AssemblyInstance instance = assemblyType.anInstance();
      var result = isLocked(instance, lockedLevels);
      return result;
    }
    /// <summary>
    /// Instances without a level are never treated as locked.
    /// </summary>
    private static bool isLocked(AssemblyInstance assemblyInstance, List<ElementId> lockedLevels)
    {
      Level level = assemblyInstance.level();
      if (level == null)
        return false;
      var result = lockedLevels.Contains(level.Id);

      return result;
    }

    /// <summary>
    /// Production-number counterpart of shiftPosNumbers working on m_prodNumberCache. Moved
    /// instances are not collected for renaming. The walk does not stop once the gap is complete;
    /// it goes on until a range ends below startNo.
    /// </summary>
    private void shiftProdNumbers(List<Tuple<int, int>> ranges,
                                  int startNo,
                                  int requiredPlaces,
                                  List<ElementId> lockedLevels)
    {
      int movedPlaces = requiredPlaces;
      for (int i = ranges.Count - 1; i > 0; --i)
      {
        if (ranges[i].Item1 < startNo)
        {
          break;
        }
        movedPlaces = movedPlaces - (ranges[i].Item1 - ranges[i - 1].Item2 - 1);
      }

      // The space below the first range is subtracted only when that range starts above 1 and
      // begins exactly at startNo.
      if (ranges[0].Item1 > 1 && ranges[0].Item1 == startNo)
      {
        movedPlaces = movedPlaces - ( + ranges[0].Item1 - 1);
      }

      var lockedBonusShift = new List<int>();
      for (int i = ranges.Count - 1; i >= 0; --i)
      {
        // Shift numbers
        for (int j = ranges[i].Item2; j >= ranges[i].Item1; --j)
        {
          if (movedPlaces <= 0 || j < startNo)
          {
            break;
          }
          var instance = m_prodNumberCache[j];
          if (isLocked(instance, lockedLevels))
          {
            lockedBonusShift.Add(movedPlaces);
          }
          else
          {
            var newProdNo = j + movedPlaces + lockedBonusShift.Count;
            if (newProdNo != j)
            {
              instance.setProdNo(newProdNo);
              m_prodNumberCache[newProdNo] = instance;
              m_prodNumberCache.Remove(j);
              decrementLockedBonuses(lockedBonusShift);
            }
          }
        }
        // did we reach startNumber?
        if (ranges[i].Item2 < startNo)
        {
          break;
        }
        // shift range
        var rangeShift = new Tuple<int, int>(ranges[i].Item1 + Math.Max(movedPlaces, 0),
                                             ranges[i].Item2 + Math.Max(movedPlaces, 0));
        movedPlaces += ranges[i].Item1 - (i == 0 ? 0 : ranges[i - 1].Item2 + 1);
        ranges[i] = rangeShift;
      }
      ranges.mergeRanges();
    }

    private void cleanUpFreeSections(List<Tuple<int, int>> occupiedPosNumbers, List<Tuple<int, int>> occupiedProdNumbers)
    {
      occupiedPosNumbers.mergeRanges();
      occupiedProdNumbers.mergeRanges();
    }

    /// <summary>
    /// Ermittelt die freien Positions- und Stuecklistennummerbereiche.
    /// </summary>
    /// <param name="elementType">Enthaelt den Typ (Wand, Decke, Bauteil) und die dieToGuid</param>
    /// <param name="level">Level</param>
    /// <param name="posnrs">Besetzte Positionsnummern</param>
    /// <param name="prodNumbers">Besetzte Stueklistennummern</param>
    /// <param name="freePosNumbers">Result: Freie Positionsnummerbereiche</param>
    /// <param name="freeProdNumbers">Result: Freie Stueklistennummerbereiche</param>
    /// <param name="minPosNo">Result: Startnummer, ab der die Nummern vergeben werden</param>
    /// <param name="maxPosNo">Result: Hoechste Nummer, die vergeben werden darf</param>
    private void getFreeNumbers(ElementType elementType,
                                Level level,
                                List<Tuple<int, int>> posnrs,
                                List<Tuple<int, int>> prodNumbers,
                                out List<Tuple<int, int>> freePosNumbers,
                                out List<Tuple<int, int>> freeProdNumbers,
                                out int minPosNo,
                                out  int maxPosNo)
    {
      int startPosNo;
      getMinPosNo(elementType, level, out startPosNo, out maxPosNo);
      minPosNo = startPosNo;

      //some sections are larger with old positioning not yet shifted sections and create an error, fix: shift all positioningsections above previous locked sections
      var sortfilteredPosNumbers = posnrs.WhereNot(t => t.Item1.Lt(startPosNo) && t.Item2.Lt(startPosNo)).ToList();
      sortfilteredPosNumbers.Sort((t1, t2) => t1.Item1.CompareTo(t2.Item1));

      freePosNumbers = getListsOfFreeSections(sortfilteredPosNumbers, minPosNo);

      prodNumbers.Sort((t1, t2) => t1.Item1.CompareTo(t2.Item1));
      // ProdNo gaps ignore levels and always start at 1.
      freeProdNumbers = getListsOfFreeSections(prodNumbers, 1);
    }

    /// <summary>
    /// Expects sorted, non-overlapping ranges and returns the gaps between them, the last reaching
    /// Int32.MaxValue. Example: 1-3 and 6-9 with minValue 1 give 4-5 and 10-max; 3-4 with minValue
    /// 1 gives 1-2 and 5-max; no ranges give minValue-max.
    /// </summary>
    private static List<Tuple<int, int>> getListsOfFreeSections(List<Tuple<int, int>> occupiedSections, int minValue)
    {
      List<Tuple<int, int>> result = new List<Tuple<int, int>>();
      if (occupiedSections.none())
      {
        result.Add(new Tuple<int, int>(minValue, Int32.MaxValue));
      }
      else
      {
        var last = occupiedSections[0];
        if (last.Item1 > minValue)
        {
          result.Add(new Tuple<int, int>(minValue, last.Item1 - 1));
        }
        for (int i = 1; i < occupiedSections.Count; ++i)
        {
          var t = occupiedSections[i];
          // Touching ranges such as 1-3 and 4-5 produce the empty gap 4-3, which yields zero
          // available places in doNumbering.
          result.Add(new Tuple<int, int>(last.Item2 + 1, t.Item1 - 1));
          last = t;
        }
        result.Add(new Tuple<int, int>(last.Item2 + 1, Int32.MaxValue));
      }
      return result;
    }

    /// <summary>
    /// Without a start-number setting for the element type or level, the full range 1 to
    /// Int32.MaxValue is used.
    /// </summary>
    private void getMinPosNo(ElementType elementType, Level level,
                             out int minPosNo, out  int maxPosNo)
    {
      if (elementType == ElementType.None)
      {
        minPosNo = 1;
        maxPosNo = Int32.MaxValue;
        return;
      }
      try
      {
        // Element types other than Slab and Wall have no entry, so this throws and the catch leads
        // to the default range.
        var starts = m_levelStartNumber[elementType];
        Tuple<string, double, int, bool> startNumber,
                                         nextStartNumber;
        //Level StartNo bzw NextStart No wird gebraucht
        level.getStartNumber(starts, out startNumber, out nextStartNumber);
        if (startNumber != null)
        {
          minPosNo = startNumber.startPosNo();
          // The allowed range ends just before the next setting's start. Example: settings
          // starting at 1 and 101 give 1-100 for the lower section and 101-max for the upper.
          maxPosNo = (nextStartNumber != null) ? nextStartNumber.startPosNo() - 1 : Int32.MaxValue;
          return;
        }
      }
      catch (Exception)
      {
        ItDebug.assert(false, "Exception by searching the minimal PosNo");
      }

      minPosNo = 1;
      maxPosNo = Int32.MaxValue;
      return;
    }

    /// <summary>
    /// Scans every assembly instance in the document with the element type, not only the requested
    /// ones, and returns the taken numbers as sorted ranges. Entries are added on top of what the
    /// caches already hold.
    /// </summary>
    public Dictionary<int, AssemblyType> getOccupiedPosNumbers(out List<Tuple<int, int>> posNumbers, out List<Tuple<int, int>> prodNumbers)
    {
      FilteredElementCollector col = new FilteredElementCollector(m_doc);
      col.WhereElementIsNotElementType();
      IEnumerable<AssemblyInstance> assemblies = col.OfClass(typeof(AssemblyInstance)).OfType<AssemblyInstance>();
      HashSet<long> visitedAssemblyTypes = new HashSet<long>();
      HashSet<int> posNoSet = new HashSet<int>();
      List<int> prodNoList = new List<int>();
      // filter
      foreach (AssemblyInstance instance in assemblies)
      {
        ProductType prodType = instance.productType();
        ElementType elementType = prodType.elementType();
        // filter ElementType
        if (elementType == m_elementType)
        {
          ElementId assemblyTypeId = instance.GetTypeId();
          // A PosNo belongs to the assembly type, so it is read from the first instance of each
          // type only; any value of 0 or more counts as taken.
          if (visitedAssemblyTypes.Add(assemblyTypeId.Value))
          {
            var posNo = instance.posNo();
            if (posNo > -1)
            {
              posNoSet.Add(posNo);
              m_posNumberCache[posNo] = instance.assemblyType();
            }
          }
          // Production numbers are per instance and parsed from text, so blank or non-numeric
          // values are skipped. A duplicate number appears twice in the list, and the cache keeps
          // the last instance read.
          int prodNo = -1;
          string prodNoStr = instance.prodNo();
          if (!string.IsNullOrWhiteSpace(prodNoStr) &&
              int.TryParse(prodNoStr, out prodNo) &&
              prodNo > -1)
          {
            prodNoList.Add(prodNo);
            m_prodNumberCache[prodNo] = instance;
          }
        }
      }
      // PosNos
      List<int> posNoList = posNoSet.ToList();
      posNoList.Sort();
      posNumbers = posNoList.toRanges().ToList();
      prodNoList.Sort();
      prodNumbers = prodNoList.toRanges().ToList();
      // Tuple sorting orders by start, then end.
      prodNumbers.Sort();
      return m_posNumberCache;
    }

    /// <summary>
    /// Creates a list, which maps fields to instances.
    /// </summary>
    /// <param name="instances">The instances that are to be numbered.</param>
    /// <returns>The sorted instances, grouped per field.</returns>
    [Obsolete("Deprecated, please use createInstancesList instead.")]
    private List<Tuple<Element, List<AssemblyInstance>>> prepareInstancesList(List<AssemblyInstance> instances)
    {
      // Fields come from parts or main members and are narrowed to those holding an assembly
      // without PosNo. They are then sorted by level and location and filled with their instances,
      // which are sorted per field.
      var fields = getFieldsFromInstances(instances);
      var concernedFields = getFieldsWithoutNumberedAssemblies(fields);
      var fieldsSorted = sortFields(concernedFields);
      var instancesPerField = getInstancesPerField(fieldsSorted, instances);
      sortInstancesPerField(instancesPerField);
      return instancesPerField;
    }
    
    /// <summary>
    /// Returns an updated list of assambly instances sorted by their fields. 
    /// </summary>
    /// <param name="assemblies">A list of all assemblies that shall be numbered.</param>
    /// <returns>The instances, each with its field.</returns>
    private List<Tuple<Element, List<AssemblyInstance>>> createInstancesList(List<AssemblyInstance> assemblies)
    {
      // Each assembly gets its own tuple, so a field appears once per assembly and no sorting
      // takes place. Assemblies without a part or without a parent field are left out, and a null
      // list gives an empty result.
      var instancesPerField = new List<Tuple<Element, List<AssemblyInstance>>>();

      if (assemblies.isNull())
      {
        return instancesPerField;
      }

      foreach (var assembly in assemblies)
      {
        var part = assembly.getPart();
        if (part.isNull())
        {
          continue;
        }
        var field = part.getParent();
        if (field.isNull())
        {
          continue;
        }
        var instances = new List<AssemblyInstance>();
        instances.Add(assembly);
        instancesPerField.Add(new Tuple<Element, List<AssemblyInstance>>(field, instances));
      }

      return instancesPerField;
    }



    /// <summary>
    /// Gets all fields, which hold at least one assembly without a position number.
    /// </summary>
    /// <param name="concernedFields">The fields.</param>
    /// <returns></returns>
    private HashSet<Element> getFieldsWithoutNumberedAssemblies(HashSet<Element> concernedFields)
    {
      var result = new HashSet<Element>();
      foreach (var field in concernedFields)
      {
        // posNo() equal to -1 marks an assembly without PosNo.
        var instances = field.getPartAssemblies();
        if (instances.Any(inst => inst.posNo() == -1))
        {
          result.Add(field);
        }
      }

      return result;
    }

    /// <summary>
    /// Clears PosNo once per assembly type, since it is stored on the type, and ProdNo on every
    /// instance. It writes parameters, so it needs the open transaction of createPosNumbers.
    /// </summary>
    private void deletePosNumbers(List<Tuple<Element, List<AssemblyInstance>>> instancesPerField)
    {
      // Alle AssemblyInstances der Felder => PosNr='' und ProdNr = ''
      // Nur eine AssemblyInstance von jedem AssemblyType
      // reicht => deshalb die Kontrolle mit visitedAssemblyTypes
      var visitedAssemblyTypes = new HashSet<long>();
      foreach (var field in instancesPerField)
      {
        foreach (var element in field.Item2)
        {
          var assemblyType = element.GetTypeId();
          if (visitedAssemblyTypes.Add(assemblyType.Value))
          {
            var posParam = element.getParameter(ItGlobals.POSNUMBERPARAM, true, false);
            posParam.Set(string.Empty);
          }
          var param = element.getParameter(ItGlobals.PRODNUMBERPARAM, true, true);
          param.Set(string.Empty);
        }
      }
    }

    private void sortInstancesPerField(List<Tuple<Element, List<AssemblyInstance>>> instancesPerField)
    {
      foreach (var felderInsts in instancesPerField)
      {
        // The comparer depends on the field: for a Part it orders along the part's shifting
        // direction.
        IComparer<AssemblyInstance> comparer = getAssemblyInstanceComparer(felderInsts.Item1);
        felderInsts.Item2.Sort(comparer);
      }
    }

    /// <summary>
    /// Gets all fields, on which at least one of the instances is assembled on.
    /// </summary>
    /// <param name="instances">The instances.</param>
    /// <returns></returns>
    private HashSet<Element> getFieldsFromInstances(IEnumerable<AssemblyInstance> instances)
    {
      var fields = new HashSet<Element>(RvtComparer.ElementEqualityComparer);

      foreach (AssemblyInstance instance in instances)
      {
        RevitElement<Part> part = instance.getPart();
        if (part != null)
        {
          Element field = part.getParent();
          if (field != null)
          {
            fields.Add(field);
            continue;
          }
        }
        // Used when the instance has no part or the part has no parent: the main member element
        // stands in as the field. Instances with neither are not represented.
        Element member = instance.Document.GetElement(instance.getMainMemberId());
        if (member != null)
        {
          fields.Add(member);
          continue;
        }
      }

      return fields;
    }

    /// <summary>
    /// Erhalt eine sortierte Liste der Felder (fields) und der ebenfalls
    /// sortierten AssemblyInstances auf diese Felder.
    /// </summary>
    /// <param name="instances">Die Liste der zu sortierenden Assembly-Instanzen.</param>
    /// <param name="fields">Die Liste der pro Feld zu sortierenden Felder.</param>
    /// <returns>Kopie der gesortierten Liste der Assembly-Instanzen, gruppiert pro Feld. Liste der Felder.</returns>
    private List<Tuple<Element, List<AssemblyInstance>>> getInstancesPerField(List<Element> fields, List<AssemblyInstance> instances)
    {
      // Keeps the order of fields. For each field it first tries the assembly the field itself
      // belongs to, if that already has a PosNo; otherwise it collects the distinct assemblies of
      // the field's parts. Either way, assemblies on locked levels are kept only when they are
      // among the requested instances.
      var result = new List<Tuple<Element, List<AssemblyInstance>>>();
      foreach (Element field in fields)
      {
        List<AssemblyInstance> insts = null;

        var element = getAssemblyInstanceFromElement(field);
        // if fields are wrong -> search by position
        if ((element != null) && element.posNo() > -1)
        {
          insts = new List<AssemblyInstance>(new List<AssemblyInstance>() { element });
          insts.RemoveAll(inst => m_levelLocking[m_elementType].Contains(inst.level().Id) &&
            !instances.Contains(inst, RvtComparer.ElementEqualityComparer));

          if (insts.Any())
          {
            result.Add(new Tuple<Element, List<AssemblyInstance>>(field, insts));
            continue;
          }
        }

        // try to find part assemblies
        var associatedParts = PartUtils.GetAssociatedParts(m_doc, field.Id, false, false);
        var elements = associatedParts.Select(m_doc.GetElement);
        var partElements = elements.Where(p => p.AssemblyInstanceId.isValid());
        var partsAssemblies = partElements.Select(getAssemblyInstanceFromElement);
        var distinctNotNullAssemblies = partsAssemblies.WhereNotNull().Distinct(RvtComparer.ElementEqualityComparer);
        insts = new List<AssemblyInstance>(distinctNotNullAssemblies.Cast<AssemblyInstance>());
        insts.RemoveAll(inst => m_levelLocking[m_elementType].Contains(inst.level().Id) &&
          !instances.Contains(inst, RvtComparer.ElementEqualityComparer));

        if (insts.Any())
        {
          result.Add(new Tuple<Element, List<AssemblyInstance>>(field, insts));
        }
      }
      return result;
    }

    /// <summary>
    /// Returns null for an invalid element or one that belongs to no assembly.
    /// </summary>
    private AssemblyInstance getAssemblyInstanceFromElement(Element element)
    {
      if (element.isInvalid())
      {
        return null;
      }
      if (element.AssemblyInstanceId.isInvalid())
      {
        return null;
      }
      return element.Document.GetElement(element.AssemblyInstanceId) as AssemblyInstance;
    }

    /// <summary>
    /// Sorts the fileds via special comparer.
    /// </summary>
    /// <param name="fields">The concerned fields.</param>
    /// <returns></returns>
    protected virtual List<Element> sortFields(IEnumerable<Element> fields)
    {
      var concernedFieldsList = new List<Element>(fields);
      var comparer = getFieldsComparer();
      concernedFieldsList.Sort(comparer);
      return concernedFieldsList;
    }

    /// <summary>
    /// Overridable, so a derived class can supply another field order; the default orders by level
    /// elevation, then location.
    /// </summary>
    protected virtual IComparer<Element> getFieldsComparer()
    {
      return new ItFelderComparer();
    }

    protected virtual IComparer<AssemblyInstance> getAssemblyInstanceComparer(Element feld)
    {
      return new ItAssemblyInstanceComparer(feld);
    }

    protected virtual void createIdentityElements(IEnumerable<AssemblyInstance> instances)
    {
      // Every product type starts as true. The six listed below are reset to false and then take
      // UniquePositioning from configuration, so only unlisted types always get identity elements.
      var identities = new Dictionary<ProductType, bool>();
      var prodtTypes = Enum.GetValues(typeof(ProductType));
      foreach (ProductType prodType in prodtTypes)
      {
        identities[prodType] = true;
      }

      getIdentitiyConfigForProductType(identities, ProductType.Slab, "");
      getIdentitiyConfigForProductType(identities, ProductType.Stair, "");
      getIdentitiyConfigForProductType(identities, ProductType.Column, "");
      getIdentitiyConfigForProductType(identities, ProductType.Cladding, "");
      getIdentitiyConfigForProductType(identities, ProductType.Wall, "");
      getIdentitiyConfigForProductType(identities, ProductType.Other, "");

      // Section marker first, then identity element, each in its own transaction.
      foreach (var instance in instances)
      {
        setSectionElement(instance, m_levelStartNumber);
        createIdentityElement(instance, identities);
      }
    }

    /// <summary>
    /// Null project data, or no data for the element type, gives an empty list.
    /// </summary>
    private static List<Tuple<string, double, int, bool>> getLevelSettingsFromProjData(ItProjectData projectData, ElementType elemType)
    {
      if (projectData == null)
        return new List<Tuple<string, double, int, bool>>();
      var projData = projectData.getProjData(elemType) as IItProjDataProductType;
      if (projData == null)
        return new List<Tuple<string, double, int, bool>>();
      return projData.startPositionsNumber2;
    }

    /// <summary>
    /// Starts as false; a missing node or any exception while reading leaves it false. The node key
    /// is the product base path, then subkey, then 'Positioning'.
    /// </summary>
    private void getIdentitiyConfigForProductType(Dictionary<ProductType, bool> identities, ProductType prodType, string subkey = "")
    {
      identities[prodType] = false;
      try
      {
        ItCfgNode Node = m_Cfg.rootNode[ItConfig.getBasePathForProduct(prodType) + subkey + strTransNamePositioning];
        if (Node != null)
        {
          identities[prodType] = Node["UniquePositioning"].valueAsBool;
        }
      }
      catch(Exception)
      {
      };
    }

    /// <summary>
    /// Erstellt ein Identity Element (Dummy-FamilyInstance), um in der Zeichnung die Montageelemente eindeutig
    /// von einander zu unterscheiden.
    /// </summary>
    /// <param name="instance">The assembly instance.</param>
    /// <param name="identities">Contains mapping for all product-types to bool, if the assembly shall get an identity element for uni-positioning.</param>
    private bool createIdentityElement(AssemblyInstance instance, Dictionary<ProductType, bool> identities)
    {
      if (instance == null)
        return false;
      Document docOfInst = instance.Document;
      ProductType productType = instance.productType();

      //if setting not set, do not create
      if (identities[productType] == false)
        return false;

      bool ret;

      using (var transaction = ItTransactionManager.Instance.start(docOfInst, strTransNamePositioning))
      {
        ret = false;
        var itInstData = instance.load<ItAssembly>(ItBase.guid);
        var level = instance.level();

        // An existing identity element is reused only when its own data points back to this
        // assembly; otherwise it is deleted and replaced.
        string dummyElementUid = itInstData.identityElementUid ?? "";
        var element = docOfInst.GetElement(dummyElementUid) as FamilyInstance;
        if (element != null)
        {
          var data = element.load<ItIdentityData>(ItBase.guid);
          if (data == null || data.elementUid != instance.UniqueId)
          {
            docOfInst.Delete(element.Id);
            element = null;
          }
        }

        if (element == null)
        {
          element = getNewIdentityElement(instance);
          // When the new element is invalid, the transaction is rolled back and false is returned.
          if (element.isInvalid())
          {
            transaction.rollback();
            return false;
          }

          // The marker joins the assembly, and each side stores the other's unique id, which the
          // reuse check above reads on the next run.
          instance.AddMemberIds(new[] { element.Id });

          var itIdentityData = new ItIdentityData()
          {
            elementUid = instance.UniqueId,
            isIdatCreated = true,
            productType = instance.productType()
          };

          element.save(itIdentityData, ItBase.guid);
          var itInstanceDataNew = instance.load<ItAssembly>(ItBase.guid);
          itInstanceDataNew.identityElementUid = element.UniqueId;
          instance.save(itInstanceDataNew, ItBase.guid);
          ret = true;
          // Bemaung/Remark ändern, damit das FamilyInstance im RebarImport nicht überschrieben wird.
          Parameter p = element.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
          p.Set("ZALRERIOIgnore");
        }
        transaction.commit();
      }
      // True only when a new element was created; a reused element gives false.
      return ret;
    }

    /// <summary>
    /// Get a reference to a new family instance suitable as a positioning element.
    /// </summary>
    /// <param name="instance"></param>
    /// <returns></returns>
    private static FamilyInstance getNewIdentityElement(AssemblyInstance instance)
    {
      Document docOfInst = instance.Document;


      // We create an new, empty Dummy-Familiy, so that we get an new family and symbol which wont ever create a view.
      string dummyFamilyName = _lclPrecastFamilyName + Guid.NewGuid().ToString("P");

      // The GUID-suffixed name gives every marker its own family and symbol.
      var dummyFamilySymbol = docOfInst.getDummyFamilySymbol(dummyFamilyName);

      string mainMemberId = instance.getMainMemberId();
      Element mainMember = docOfInst.GetElement(mainMemberId);
      ItGeMatrix3d ecs = instance.ecs();
      ItSolid solid = ItSolid.getSolid(mainMember, ecs);
      ItGePoint3d c = solid.WorldCentroid;
      // Of the faces returned for Position.YNeg, the one whose center is highest in z becomes the
      // host face.
      List<ItFace> bottomFaces = solid.getVisibleFaces(Position.YNeg);
      ItFace maxFace = null;
      double max = Double.MinValue;
      foreach (ItFace f in bottomFaces)
      {
        var cFace = f.Face.center().z;
        if (cFace > max)
        {
          maxFace = f;
          max = cFace;
        }
      }
      ItGeVector3d xAxis = ecs * ItGeVector3d.kXAxis;

      // Placed on that face at the solid's world centroid, with the assembly's x axis from ecs as
      // orientation.
      FamilyInstance result = docOfInst.createNewFamilyInstance(maxFace.FaceForRevitFunctions,
                                                                    c.asXYZ(),
                                                                    xAxis.asXYZ(),
                                                                    dummyFamilySymbol);
      return result;
    }


    private static bool setSectionElement(AssemblyInstance instance, Dictionary<ElementType, List<Tuple<string, double, int, bool>>> levelStartNumbers)
    {
      if (instance == null)
        return false;
      Document docOfInst = instance.Document;

      ElementType elementType = instance.productType().elementType();

      List<Tuple<string, double, int, bool>> starts;
      if (!levelStartNumbers.TryGetValue(elementType, out starts))
        return false;
      // With fewer than two settings there is only one numbering section, so no marker is made.
      if (starts.none() || starts.Count == 1)
        return false;

      bool ret;
      using (var transaction = ItTransactionManager.Instance.start(docOfInst, strTransNameLevelPos))
      {
        ret = false;
        var itInstData = instance.load<ItAssembly>(ItBase.guid);
        var level = instance.level();
        // Finds the setting covering the instance's level and resolves it to its Level; if that
        // fails, the transaction is rolled back.
        var tuple = LevelExtensions.getStartNumber(level, starts);
        Level xLevel = tuple.getLevel(docOfInst);
        if (xLevel == null)
        {
          transaction.rollback();
          return false;
        }

        string dummyElementUid = itInstData.dummyElementUid ?? string.Empty;
        var element = docOfInst.GetElement(dummyElementUid) as FamilyInstance;
        // A marker is kept when it still refers to the same section level, and its symbol is
        // renamed when the name differs from the level's dummy name; a marker for another level is
        // deleted.
        if (element != null)
        {
          var data = element.load<ItSectionData>(ItBase.guid);
          if (data == null || data.levelUid != xLevel.UniqueId)
          {
            docOfInst.Delete(element.Id);
            element = null;
          }
          else
          {
            string dummyName = LevelExtensions.getDummyName(xLevel);
            if (element.Name != dummyName)
            {
              FamilySymbol symbol = element.Symbol;
              symbol.Name = dummyName;
            }
          }
        }

        if (element  == null)
        {
          // The new marker is linked both ways like identity elements, through dummyElementUid on
          // the assembly and levelUid on the marker.
          element = LevelExtensions.getDummyElement(xLevel, instance);
          instance.AddMemberIds(new[] { element.Id });
          var itSectionDataNew = new ItSectionData()
          {
            levelUid = xLevel.UniqueId,
            isIdatCreated = true,
            productType = instance.productType()
          };
          element.save(itSectionDataNew, ItBase.guid);
          var itInstanceDataNew = instance.load<ItAssembly>(ItBase.guid);
          itInstanceDataNew.dummyElementUid = element.UniqueId;
          instance.save(itInstanceDataNew, ItBase.guid);
          ret = true;
          // Bemaung/Remark ändern, damit das FamilyInstance im RebarImport nicht überschrieben wird.
          Parameter p = element.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
          p.Set("ZALRERIOIgnore");
        }
        transaction.commit();
      }
      return ret;
    }

    #endregion Methods

    #region Comparer

    /// <summary>
    /// Orders fields with invalid elements last, then by whether a level resolves, then by level
    /// elevation ascending, and finally by location compared on X, then Y, then Z without
    /// tolerance.
    /// </summary>
    private class ItFelderComparer : IComparer<Element>
    {
      public int Compare(Element left, Element right)
      {
        // invalid Level check
        int result = validCompare(left, right);
        if (result != 0)
        {
          return result;
        }
        Level leftLevel = ItVersionUpdateHelper.getLevel(left);
        Level rightLevel = ItVersionUpdateHelper.getLevel(right);
        result = validCompare(leftLevel, rightLevel);
        if (result != 0)
        {
          return result;
        }

        // Level
        result = leftLevel.Elevation.CompareTo(rightLevel.Elevation);
        if (result != 0)
        {
          return result;
        }


        // Location
        XYZ leftXYZ = getLocation(left);
        XYZ rightXYZ = getLocation(right);
        result = XYZcompare(leftXYZ, rightXYZ);

        return result;
      }

      private XYZ getLocation(Element element)
      {
        // Point-based elements use their point. Curve-based ones use the lexicographically smaller
        // end, so a curve's direction does not change the result. Others use the bounding box
        // minimum unless the box is a single point, and the origin as a last resort.
        LocationPoint location = element.Location as LocationPoint;
        if (location != null)
        {
          return location.Point;
        }
        LocationCurve curve = element.Location as LocationCurve;
        if (curve != null)
        {
          XYZ S = curve.Curve.GetEndPoint(0);
          XYZ E = curve.Curve.GetEndPoint(1);
          int res = XYZcompare(S, E);
          if (res > 0)
          {
            return E;
          }
          return S;
        }

        var box = element.get_BoundingBox(null);
        if ((box != null) && (box.Min != box.Max))
        {
          return box.Min;
        }
        return XYZ.Zero;
      }

      /// <summary>
      /// Returns -1 when right is invalid, which puts valid elements ahead of invalid ones.
      /// </summary>
      private int validCompare(Element left, Element right)
      {
        if (right.isInvalid())
        {
          return -1;
        }
        if (left.isInvalid())
        {
          return 1;
        }
        return 0;
      }

      private int XYZcompare(XYZ left, XYZ right)
      {
        int result = left.X.CompareTo(right.X);
        if (result == 0)
        {
          result = left.Y.CompareTo(right.Y);
        }
        if (result == 0)
        {
          result = left.Z.CompareTo(right.Z);
        }
        return result;
      }
    }

    /// <summary>
    /// Orders instances within one field. When the field is a Part, the key is the location
    /// projected on the part's shifting direction; otherwise X, then Y, then Z. Equal keys compare
    /// as 0, and List.Sort does not keep their input order.
    /// </summary>
    private class ItAssemblyInstanceComparer : IComparer<AssemblyInstance>
    {
      private Element field { get; set; }
      private Func<ItGeVector3d, ItGeVector3d, int> compareImpl { get; set; }

      public ItAssemblyInstanceComparer(Element field)
      {
        this.field = field;
        RevitElement<Part> part = (RevitElement<Part>)(field as Part);
        if (part != null)
        {
          var shiftDir = part.shiftingDirection();
          compareImpl =
            (left, right) =>
            {
              double lProj = left.projectLength(shiftDir);
              double rProj = right.projectLength(shiftDir);
              return lProj.CompareTo(rProj);
            };
        }
        else
        {
          // lexicographic
          compareImpl = PointCompare;
        }
      }

      public int Compare(AssemblyInstance left, AssemblyInstance right)
      {
        // invalid Level check
        int result = validCompare(left, right);
        if (result != 0)
        {
          return result;
        }

        ItGeVector3d leftXYZ = getLocation(left);
        ItGeVector3d rightXYZ = getLocation(right);

        result = compareImpl(leftXYZ, rightXYZ);

        return result;
      }

      /// <summary>
      /// Uses the location point, else the bounding box minimum unless the box is a single point,
      /// else the origin.
      /// </summary>
      private ItGeVector3d getLocation(AssemblyInstance element)
      {
        LocationPoint location = element.Location as LocationPoint;
        if (location != null)
        {
          return location.Point.asVector();
        }

        var box = element.get_BoundingBox(null);
        if ((box != null) && (box.Min != box.Max))
        {
          return box.Min.asVector();
        }

        return ItGeVector3d.kOrigin;
      }

      private int validCompare(AssemblyInstance left, AssemblyInstance right)
      {
        if (right.isInvalid())
        {
          return -1;
        }
        if (left.isInvalid())
        {
          return 1;
        }
        return 0;
      }

      private int PointCompare(ItGeVector3d left, ItGeVector3d right)
      {
        int result = left.x.CompareTo(right.x);
        if (result == 0)
        {
          result = left.y.CompareTo(right.y);
        }
        if (result == 0)
        {
          result = left.z.CompareTo(right.z);
        }
        return result;
      }
    }

    #endregion Comparer

  } // class ItPosNrCreator
} // namespace Jalranix.ZALRERIO
