using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.FilterElements;
using Jalranix.ZALRERIO.RebarConversion.CompareElements;
using Jalranix.ZALRERIO.Reinforcement;
using RalraNia;
using Localisation = RalraNia.Localisation;
using XYZExtension = Jalranix.ZALRERIO.Geometry.XYZExtension;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.RebarConversion
{
  using MivoVel;    // Getting Precast::RevitUI included

  public class RebarConversionHelper
  {
    #region Local Static fields ------------------------------------------

    private static readonly string _lclError = Localisation.Localise("error");
    private static readonly string _errNonParallelRebars = Localisation.Localise("errorCFSNonParallelRebars");
    private static readonly string _errNoRebarInSecondaryDirection = Localisation.Localise("errorCFSNoBarsInSecDirection");
    private static readonly string _lclWarningFailedCFSConversion = Localisation.Localise("warningFailedCFSConversion");

    #endregion

    #region Rebar Set Properties ------------------------------------------

    private IList<RebarDescriptor> FirstRebarSet { get; set; }
    private IList<RebarDescriptor> SecondRebarSet { get; set; }

    #endregion

    #region Rebar Validation ----------------------------------------------
    private CmdResult ValidateRebarList(Document doc, IList<RebarDescriptor> rebarDescriptors, ItGeVector3d normal)
    {
      #region Split And Check The Rebar Set AND Combinations 
      var cfsRebarValidations = new CFSRebarValidations(doc, rebarDescriptors, normal);

      bool status = cfsRebarValidations.Execute();
      if (!status)
      {
        return CmdResult.Failed;
      }

      IList<RebarDescriptor> firstRebarSet;
      IList<RebarDescriptor> secondRebarSet;
      cfsRebarValidations.GetSplittedSets(out firstRebarSet, out secondRebarSet);

      FirstRebarSet = firstRebarSet;
      SecondRebarSet = secondRebarSet;
      // All Checks are a pass
      return CmdResult.Succeeded;
      #endregion
    }
    #endregion

    public List<ElementId> ConvertFabricSheetToRebar(List<Element> elements)
    {
      if (elements.none())
      {
        return null;
      }

      if (!(elements.First() is FabricSheet))
      {
        return null;
      }

      var doc = elements.First().Document;
      var conversionDone = false;
      //
      // Preload rebar types, avoids continuing to doc.GetElement in the loop
      //
      var rebarTypesFilter = new FilteredElementCollector(doc);
      rebarTypesFilter.OfClass(typeof(RebarBarType));
      IEnumerable<RebarBarType> rebarTypes = rebarTypesFilter.ToElements().OfType<RebarBarType>();

      // Create cache of diameter to rebar type that has been used or created.
      // This is used to persist the same rebar types when converting multiple
      // CFS at once.
      var rebarTypeCache = new Dictionary<double, ElementId>(ItComparerFactory.getDoubleEqualityComparer(CFSGenerator.Epsilon));

      // Utility function to get a rebar type that matches a diameter
      // or create it if not existing already
      Func<double, RebarBarType> getOrCreateRebarType = (diameter) =>
      {
        RebarBarType rebarType = null;

        // Find in cache
        ElementId existingId = ElementId.InvalidElementId;
        // A cached id is used only if the document still resolves it to a RebarBarType; otherwise
        // the lookup falls through to a search or a new type.
        if (rebarTypeCache.TryGetValue(diameter, out existingId) && doc.GetElement<RebarBarType>(existingId, out rebarType))
        {
          return rebarType;
        }

        // Find diameter which is closest to fabric wire diameter
        // These are not many so iterating should be easy on the CPU.
        var closestRebarType = from RebarBarType thisRebarType in rebarTypes
                               where thisRebarType.BarModelDiameter.Eq(diameter, CFSGenerator.Epsilon)
                               select thisRebarType;

        if (closestRebarType.any())
        {
          rebarType = closestRebarType.First();

          if (rebarType.isNotNull())
          {
            // Only reached on a cache miss, so Add cannot hit a duplicate key for a diameter
            // already compared equal within Epsilon.
            rebarTypeCache.Add(diameter, rebarType.Id);
            return rebarType;
          }
        }


        // Nothing found: Create a dynamic rebar type, set its diameter, retrieve and return it.
        if (!doc.GetElement(RebarBarType.CreateDefaultRebarBarType(doc), out rebarType))
        {
          return null;
        }
        // A fresh default type is given the wire diameter so later sheets with the same wire reuse
        // it through the cache rather than creating another.
        rebarType.BarModelDiameter = diameter;

        rebarTypeCache.Add(diameter, rebarType.Id);

        return rebarType;
      };

      // Go through all selected CFS
      List<ElementId> outElements = new List<ElementId>();
      foreach (var element in elements)
      {
        FabricSheet fs = element as FabricSheet;
        if (fs.isInvalid())
        {
          continue;
        }

        if (fs.IsBent)
        {
          ItFailures.PostFailure(ItFailures.ValidationBentCFS, fs.Id);
          continue;
        }

        FabricSheetType fsType = doc.GetElement(fs.GetTypeId()) as FabricSheetType;

        if (fsType.isNull() || !fsType.IsCustom())
        {
          continue;
        }

        // Get Host
        Element host = fs.getHost();
        if (host.isNull())
        {
          continue;
        }

        List<ElementId> rebarElements = new List<ElementId>();

        // Go over major wires and convert these to rebar
        var centerLines = fs.GetWireCenterlines(WireDistributionDirection.Major);

        for (var i = 0; i < centerLines.Count; i++)
        {
          FabricWireItem wireItem = fsType.GetWireItem(i, WireDistributionDirection.Major);
          FabricWireType wireType = null;
          if (doc.GetElement(wireItem.WireType, out wireType))
          {
            double wireDiameter = wireType.WireDiameter;

            RebarBarType rebarType = getOrCreateRebarType(wireDiameter);

            var trf = fs.GetSheetLocation();
            BarTerminationsData barTerminationsData = new BarTerminationsData(doc);
            barTerminationsData.TerminationOrientationAtStart = RebarTerminationOrientation.Left;
            barTerminationsData.TerminationOrientationAtEnd = RebarTerminationOrientation.Right;
            // Each major wire becomes one standard bar along its centerline, with the sheet's
            // local Z as the bar normal. Wire index i is assumed to match wire item i of the
            // custom sheet type.
            Rebar createdRebar = Rebar.CreateFromCurves(doc, RebarStyle.Standard, rebarType, host, trf.BasisZ, new List<Curve> { centerLines[i] }, barTerminationsData, true, true);

            rebarElements.Add(createdRebar.Id);
          }
        }

        //Go over minor wires
        var minorCenterLines = fs.GetWireCenterlines(WireDistributionDirection.Minor);

        for (var i = 0; i < minorCenterLines.Count; i++)
        {
          FabricWireItem wireItem = fsType.GetWireItem(i, WireDistributionDirection.Minor);
          FabricWireType wireType = null;
          if (doc.GetElement(wireItem.WireType, out wireType))
          {
            double wireDiameter = wireType.WireDiameter;

            RebarBarType rebarType = getOrCreateRebarType(wireDiameter);

            var trf = fs.GetSheetLocation();
            BarTerminationsData barTerminationsData = new BarTerminationsData(host.Document);
            barTerminationsData.TerminationOrientationAtStart = RebarTerminationOrientation.Left;
            barTerminationsData.TerminationOrientationAtEnd = RebarTerminationOrientation.Right;
            Rebar createdReBar = Rebar.CreateFromCurves(doc, RebarStyle.Standard, rebarType, host, trf.BasisZ, new List<Curve> { minorCenterLines[i] }, barTerminationsData, true, true);

            rebarElements.Add(createdReBar.Id);
          }
        }

        // The flag is set when any one sheet converts every wire. A later sheet that fails does
        // not clear it, so the result is null only when no sheet fully converted.
        if (rebarElements.Count == (minorCenterLines.Count + centerLines.Count))
        {
          conversionDone = true;
        }

        // Let Revit Commit all elements to DB
        doc.regenerate();

        // Create Rebar Set
        Rebar hostRebar = doc.GetElement(rebarElements.FirstOrDefault()) as Rebar;
        // The assembly takes the category of the first created bar, so this step expects at least
        // one bar from the sheet.
        AssemblyInstance rebarAssemblyBarSet = AssemblyInstance.Create(doc, rebarElements, hostRebar.Category.Id);

        //
        // Delete the old CFS and store created Ids
        //
        doc.Delete(fs.Id);
        outElements.AddRange(rebarElements);
      }

      // If no sheet converted fully, the caller gets null even when some bars were created and
      // sheets deleted.
      if (!conversionDone)
      {
        return null;
      }

      return outElements;
    }

    public List<ElementId> ConvertAssemblyToRebarSets(List<Element> elements)
    {
      if (elements.none())
      {
        return null;
      }

      var doc = elements.First().Document;
      var failed = false;
      var outElements = new List<ElementId>();
      var cfsConstrRules = GetConstructabilityRules(doc);

      foreach (var element in elements)
      {
        AssemblyInstance ai = element as AssemblyInstance;
        if (ai.isNull())
          continue;
        // Each assembly runs in its own transaction, so one failed conversion is rolled back
        // without undoing assemblies already committed.
        using (ItTransaction tr = ItTransactionManager.Instance.start(doc, "Converting assembly to CFS: " + ai.Name))
        {
          // Get Elements in Assembly
          var rebarList = new List<Rebar>();

          var memberElementIds = ai.GetMemberIds();

          foreach (ElementId memId in memberElementIds)
          {
            Rebar rebar;
            if (doc.GetElement(memId, out rebar))
            {
              rebarList.Add(rebar);
            }
          }

          if (rebarList.none())
          {
            // An assembly with no bar members is skipped. Its transaction is disposed without a
            // commit.
            continue;
          }

          var cfsID = ConvertRebarSetsToCFS(doc, rebarList, cfsConstrRules, false, element.Id);
          if (cfsID.isValid())
          {
            // The assembly is removed only after a valid sheet id comes back, in the same
            // transaction, so a failure leaves it in place.
            doc.Delete(ai.Id);

            outElements.Add(cfsID);

            tr.commit();
          }
          else
          {
            failed = true;

            //Abort CFS transaction
            tr.rollback();
          }
        }
      }

      // The generic dialog is shown only when a failure happened and no Revit warning was already
      // posted, so the user is not told twice.
      if (failed && ItFailures.PostedWarnings.none())  //Only throw an error dialog if no instances of RevitWarning were thrown on a previous error step
      {
        ModalDialog.Show(_lclError, _lclWarningFailedCFSConversion, ModalDialogButtons.Ok, ModalDialogResult.Ok);
      }

      return outElements;
    }

    /// <summary>
    /// Converts a RebarDescriptor-lists to a CFS.
    /// The methods validates if the given list can be converted to a CFS. If yes, a CFS is created.
    /// </summary>
    /// This method needs to evaluate if all bars are converted to CFS without splitting the CFS into
    /// multiple bundle of CFS
    /// <returns>The id of the created fabricsheet</returns>
    public ElementId ConvertRebarToCFS(Document doc, IList<RebarDescriptor> rebarDescriptors, CFSConstraints cfsConstructRules, ItGeVector3d cfsNormal, ItGePoint3d cfsOrigin, bool fromAreaReinforcement = false, ElementId assemblyId = null, Dictionary<ElementId, ElementId> individualToOriginal = null, bool majorDistributionAtCover = true)
    {
      // Check the validity of the given set
      if (rebarDescriptors.none())
      {
        return ElementId.InvalidElementId;
      }

      // Run the CFS Validation to get the Extended set
      CmdResult bRet = ValidateRebarList(doc, rebarDescriptors, cfsNormal);

      if (bRet != CmdResult.Succeeded)
      {
        return ElementId.InvalidElementId;
      }

      // The RebarDescriptors are available as member 
      // Create a CFSGenerator instance 
      CFSGenerator cfsGenerator = CFSGenerator.Create(doc, FirstRebarSet, SecondRebarSet, cfsNormal, cfsOrigin);
      if (cfsGenerator.isNull())
      {
        return ElementId.InvalidElementId;
      }

      // We know the parameters that are used for the CFS constraints 
      cfsGenerator.CfsConstrRules = cfsConstructRules;

      // Check detailed constructability validation
      if (!cfsGenerator.CheckConstructability() && !fromAreaReinforcement)
      {
        cfsGenerator.PostFailures(individualToOriginal, false);
        return ElementId.InvalidElementId;
      }

      // Needed to get the host
      Rebar rebarFromList = doc.GetElement(rebarDescriptors.First().RebarId) as Rebar;
      if (rebarFromList.isNull())
      {
        return ElementId.InvalidElementId;
      }

      // Get the RebarDescriptor to CFSDescriptor and check the Extended Set
      CFSDescriptor cfsDesc;
      if (!cfsGenerator.GetCFSDescriptor(out cfsDesc))
      {
        return ElementId.InvalidElementId;
      }

      var barType = doc.GetElement(rebarFromList.GetTypeId()) as Autodesk.Revit.DB.Structure.RebarBarType;
      if (barType.isNotNull())
      {
        // The sheet takes the material of the first bar's type.
        cfsDesc.MaterialId = barType.get_Parameter(BuiltInParameter.ALL_MODEL_MATERIAL).AsElementId();
      }

      //Get or create a type then create the cfs.

      FabricSheetType fabType = cfsGenerator.GetOrCreateCFSType(doc, cfsDesc);

      if (fabType.isNull())
      {
        return ElementId.InvalidElementId;
      }

      Element thisHost = rebarFromList.getHost();

      var cfs = FabricSheet.Create(doc, thisHost, fabType.Id);

      if (cfs.isNull())
      {
        return ElementId.InvalidElementId;
      }

      // Check the CFS special cases (stagger...)
      cfsGenerator.PostFailures(null, true, cfs.Id);

      cfs.FabricLocation = cfsDesc.Location;
      cfs.CoverOffset = cfsDesc.OffsetToCover;

      if (!majorDistributionAtCover)
      {
        cfs.DistributionOfWiresAtCover = WireDistributionDirection.Minor;
      }

      Transform trf = Transform.CreateTranslation(cfsDesc.Origin);
      trf.BasisX = cfsDesc.AxisX.direction();
      trf.BasisY = cfsDesc.AxisY.direction();
      // Z is X cross Y, so the sheet frame is right-handed from the descriptor axes.
      var orientation = cfsDesc.AxisX.direction().crossProduct(cfsDesc.AxisY.direction());
      trf.BasisZ = orientation;

      // Regeneration comes before the host-fit check so the new sheet's location and cover
      // settings apply.
      doc.Regenerate(); //forces Revit to regenerate

      // Check if the CFS is place within the host completely
      if (!cfs.IsSingleFabricSheetWithinHost(thisHost, trf))
      {
        ItFailures.PostFailure(ItFailures.CFSAssemblyOutsideTheHostError, assemblyId.isValid() ? assemblyId : ElementId.InvalidElementId);
        return ElementId.InvalidElementId;
      }
      cfs.PlaceInHost(thisHost, trf);

      // Check if the host was a part and set the corresponding CFS Shell type
      if (thisHost is Part)
      {
        cfs.setShellType(thisHost as Part);
      }

      return cfs.Id;
    }

    private CFSConstraints GetConstructabilityRules(Document doc)
    {
      var ret = new List<CFSConstraints>();

      //
      // Read in via Config file
      //
      ItCfgNode nodeMarkParams = ItConfig.getNode(doc, ItConfig.formatConfigNodePath("CFSTypesParameters"));

      // With no config node or no children, the built-in type 1 defaults are used so conversion
      // can still run.
      if (nodeMarkParams.isNull() || nodeMarkParams.childCount == 0)
      {
        //Assert, Revit <= 2015 version submitted without default config so use materials from method ItConfigCFSDefaults
        ItDebug.assert(false, "Configuration update failed! Using default Config.");

        CFSConstraints cfsConstrDefaults = ItConfigCFSDefaults.GetCFSType1();
        ret.Add(cfsConstrDefaults);
      }
      else
      {
        // iterate over all types (children)
        var children = nodeMarkParams.children();
        foreach (ItCfgNode node in children)
        {
          var cfsConstr = new CFSConstraints();

          // Read the constraints from the config node
          cfsConstr.ReadFrom(node);
          ret.Add(cfsConstr);
        }
      }
      // Only the first configured constraint set is used, even when the config lists several
      // types.
      return ret.First();
    }

    private bool ComputeNormalForRebars(IList<RebarDescriptor> rebars, out ItGeVector3d normal, out ItGePoint3d origin)
    {
      normal = null;
      origin = null;

      if (rebars == null)
      {
        return false;
      }

      // Starting at double.MinValue means the first bar always wins, and later bars replace it
      // only when larger. This picks the widest bar as the reference.
      var firstRebarDiameter = double.MinValue;
      RebarDescriptor firstRebarDescriptor = null;

      foreach (var reb in rebars)
      {
        if (reb.RebarDiameter.Gt(firstRebarDiameter, -1.0))
        {
          firstRebarDescriptor = reb;
          firstRebarDiameter = reb.RebarDiameter;
        }
      }

      if (firstRebarDescriptor == null)
      {
        return false;
      }

      var curveList = firstRebarDescriptor.RebarCurves;

      // Only the first curve of the first curve list is looked at. A bar whose leading segment is
      // not a straight line gives no reference direction.
      var curve = curveList.First().First() as Line;
      if (curve == null)
      {
        return false;
      }

      origin = curve.GetEndPoint(0).asPoint();

      var firstDir = curve.Direction.asVector();

      foreach (var reb in rebars)
      {
        curveList = reb.RebarCurves;

        curve = curveList.First().First() as Line;
        if (curve == null)
        {
          continue;
        }

        var nextDir = curve.Direction.asVector();

        // A bar whose direction is perpendicular to the reference gives the normal as their cross
        // product; the first such bar decides it. If every bar is parallel, the method returns
        // false.
        if (nextDir.dotProduct(firstDir).Eq(0.0, -1.0))
        {
          normal = nextDir.crossProduct(firstDir);
          return true;
        }
      }

      return false;
    }

    private void ConvertRebarSetsToSingleRebar(ref List<Rebar> rebars, out Dictionary<ElementId, ElementId> singleBarToOriginalSet)
    {
      singleBarToOriginalSet = new Dictionary<ElementId, ElementId>();

      // Check for no rebar sets in input
      if (rebars.none())
      {
        return;
      }

      // Instantiate a RebarSetToRebarConversion instance
      RebarSetToRebarConversion rebarSetToRebarConversion = new RebarSetToRebarConversion();

      // Filter out sets with more than one bar (or group) into a new list
      IList<Rebar> setsWithMoreThanOneBar = rebarSetToRebarConversion.Filter(rebars);

      if (setsWithMoreThanOneBar.any())
      {
        // Sets with more than one bar are taken out of the list here and added back as single bars
        // after conversion, so the list ends up holding single bars only.
        rebars = rebars.Except(setsWithMoreThanOneBar, RevitElementComparers.GetElementEqualityComparer<Rebar>()).ToList();
      }

      // Add all single bars (not converted and won't be converted) 
      foreach (var thisRebar in rebars)
      {
        // Bars that were already single map to themselves, so failures can always be traced back
        // to an element that exists.
        singleBarToOriginalSet.Add(thisRebar.Id, thisRebar.Id);
      }

      // Convert sets &  add them to bars to the output list
      var convertedSetsToBars = rebarSetToRebarConversion.Convert(setsWithMoreThanOneBar, singleBarToOriginalSet);

      if (convertedSetsToBars.any())
      {
        rebars.AddRange(convertedSetsToBars);
      }
    }

    private bool IsMajorDistributionAtCover(Document doc, Dictionary<ItReinfLayerBars.IronsPositionInLayer, IEnumerable<ElementId>> areaReinforcementIds)
    {
      // This assumes an outside layer key exists and holds at least one element; an empty or
      // missing layer throws here.
      var ars = areaReinforcementIds[ItReinfLayerBars.IronsPositionInLayer.IronsOutside].ToElements(doc);
      // Nothing outside (should not happen since there are no PCs where the bars are not multilayer)
      var firstAr = ars.First();
      var part = firstAr.getHost() as Part;

      if (part.isNull())
      {
        // A host that is not a part keeps major wires at the cover.
        return true;
      }

      var localizedPart = new RevitElement<Part>(part);

      Element mainPart = localizedPart.getMainElement();
      bool mainPartIsWall = mainPart.Category.BuiltInCategory == BuiltInCategory.OST_Walls;

      // A top or left location flag keeps major wires at the cover for walls. Otherwise non-wall
      // parts keep them, so walls and slabs are mirrored.
      var topEdge = ItParameter.asBool(ars.First().get_Parameter(BuiltInParameter.REBAR_ELEM_REBAR_LOCATION_TOP)) || ItParameter.asBool(ars.First().get_Parameter(BuiltInParameter.REBAR_ELEM_REBAR_LOCATION_LEFT));

      if (topEdge)
      {
        return mainPartIsWall;
      }

      return !mainPartIsWall;
    }

    /// <summary>
    /// Converts a given Area Reinforcement to a CFS.
    /// The methods validates if the given list can be converted to a CFS too. If yes, a CFS is created.
    /// The Area Reinforcement is deleted.
    /// </summary>
    /// <returns>The id of the created fabricsheet</returns>
    public ElementId ConvertAreaReinforcementToCFS(Document doc, Dictionary<ItReinfLayerBars.IronsPositionInLayer, IEnumerable<ElementId>> areaReinforcementIds)
    {
      // Use the Revit API to convert an AreaReinforcement to rebar sets
      // Use internal methods to convert the rebar sets to CFS
      if (doc == null || areaReinforcementIds.none())
      {
        return null;
      }

      ElementId cfsId = ElementId.InvalidElementId;

      // This must run before the area reinforcement systems are removed below, because it reads
      // their host and location parameters.
      var majorDistrAtCover = IsMajorDistributionAtCover(doc, areaReinforcementIds);

      var rebars = new List<Rebar>();
      var ars = areaReinforcementIds.ToElements(doc);
      foreach (AreaReinforcement ar in ars)
      {
        // Removing the system turns each area reinforcement into plain bar sets. These are deleted
        // again later whether or not the sheet is made.
        var rebarSets = AreaReinforcement.RemoveAreaReinforcementSystem(doc, ar);
        rebars.AddRange(rebarSets.Select(doc.GetElement).OfType<Rebar>().ToList());
      }

      return ConvertRebarSetsToCFS(doc, rebars, GetConstructabilityRules(doc), true, majorDistributionAtCover: majorDistrAtCover);
    }

    /// <summary>
    /// Converts given list of rebar sets to a CFS.
    /// </summary>
    /// This is the main method for the conversion of rebar to CFS.
    /// It encapsulates the sub methods to split conversion in different steps.
    /// <param name="doc">The current document.</param>
    /// <param name="rebars">List of Rebars.</param>
    /// <param name="fromAreaReinforcement">Whether conversion is catalyzed by Area Reinforcement to CFS conversion or not.</param>
    /// <returns>The id of the create fabricsheet</returns>
    private ElementId ConvertRebarSetsToCFS(Document doc, List<Rebar> rebars, CFSConstraints cfsRules = null, bool fromAreaReinforcement = false, ElementId assemblyId = null, bool majorDistributionAtCover = true)
    {
      if (doc.isNull() || rebars.none())
      {
        return null;
      }

      ElementId cfsElementId = null;

      // Hooks warning failure should be posted only in the case that it the only warning. However, all errors should be posted in the same user warning box despite error is relevant or not for CFS
      var hasHooksOrCouplers = CheckForHooksAndCouplers(rebars);

      // Convert all rebar sets to single rebar to be able to convert it to rebar descriptors. 
      Dictionary<ElementId, ElementId> singleBarToOriginalSet;  // Dictionary of each bar to its original rebar set
      ConvertRebarSetsToSingleRebar(ref rebars, out singleBarToOriginalSet);

      // RebarDescriptors for each rebar curve
      var rebarDescriptors = RebarDescriptor.GetDescriptors(rebars);

      if (rebarDescriptors == null)
      {
        return null;
      }
      // Pass the rebar list to CFSGenerator which generates the bigger list and validates it
      ItGeVector3d normal;
      ItGePoint3d origin;
      if (!ComputeNormalForRebars(rebarDescriptors, out normal, out origin))
      {
        // If no perpendicular pair of bars is found, a failure is posted for every bar and no
        // sheet is created.
        ItFailures.postFailure(ItFailures.RuleCFSAllBarsOrthogonal, rebarDescriptors.Select(desc => desc.RebarId).ToList());
      }
      else
      {
        cfsElementId = ConvertRebarToCFS(doc, rebarDescriptors, cfsRules, normal, origin, fromAreaReinforcement, assemblyId, singleBarToOriginalSet, majorDistributionAtCover);
      }

      // If we get here we are done with the rebar sets, so delete them
      if (fromAreaReinforcement)
      {
        // For area reinforcement the bars are always deleted, even on failure, because the area
        // system no longer exists to restore them.
        doc.Delete(rebars.Select(rebar => rebar.Id).ToList());
      }

      // We only update user about the hook warning if CFS is created
      if (hasHooksOrCouplers && cfsElementId.isValid())
      {
        ItFailures.PostFailure(ItFailures.ConvertToCFSHookOrCouplersWarning, ElementId.InvalidElementId);
      }

      return cfsElementId;
    }

    private bool CheckForHooksAndCouplers(List<Rebar> rebars)
    {
      var allInstancesWithHookOrCouplers = rebars.Where(rebar => rebar.GetHookTypeId(0) != ElementId.InvalidElementId || rebar.GetHookTypeId(1) != ElementId.InvalidElementId || rebar.GetCouplerId(0) != ElementId.InvalidElementId || rebar.GetCouplerId(1) != ElementId.InvalidElementId);

      if (allInstancesWithHookOrCouplers.any())
      {
        return true;
      }

      return false;
    }
  } // class RebarConversionHelper
}
