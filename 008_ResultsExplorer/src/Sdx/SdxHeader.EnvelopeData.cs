/*
 * Builds the result layout for envelope data from a Revit results package. It adds per-result
 * entries to model items held in the header's Element list. SetDataForEnvelopes is the entry
 * point, with one overload for a local ResultsPackage and one for a ResultsPackageDescriptor, and
 * both follow the same steps. It sorts measurements with results into node, bar and surface groups
 * by result type and name. Node entries go onto Element[0], bar and surface model items are added
 * next, and the header-level result lists are built last, in node, bar, surface order.
 * SetHeaderElementsSurfaces appends one model item per accepted surface-like element.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using static ResultsExplorer.Sdx.SdxData;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace ResultsExplorer.Sdx
{
  public partial class SdxHeader : SdxMultiFormatItem
  {
    /// <summary>
    /// Appends one SdxModelItem to Element for each accepted element, giving it an identity local
    /// frame and one result entry per measurement, plus a deformation entry when one applies.
    /// Elements the document cannot resolve, and elements outside the accepted categories, are
    /// skipped. The method returns true on every path, including when every element is skipped.
    /// </summary>
    protected bool SetHeaderElementsSurfaces(ICollection<ElementId> elements, Document revitDoc, List<MeasurementDescription> measurements)
    {
      foreach (ElementId elementId in elements)
      {
        Autodesk.Revit.DB.Element el = revitDoc.GetElement(elementId);
        if (el == null)
          continue;
        // Reads the category as a BuiltInCategory so it can be compared both with named members
        // and with the raw numeric ids below.
        BuiltInCategory catId = (BuiltInCategory)el.Category.Id.Value;
        // Accepts exactly eight categories: floors, walls and six given by numeric id. Anything
        // else is skipped before a model item is created.
        if((catId != (BuiltInCategory)(-2009664)) && (catId != (BuiltInCategory)(-2009643)) &&
           (catId != (BuiltInCategory)(-2009640)) && (catId != (BuiltInCategory)(-2009639)) &&
           (catId != (BuiltInCategory)(-2000546)) && (catId != (BuiltInCategory)(-2000545)) &&
           (catId != BuiltInCategory.OST_Floors) && (catId != BuiltInCategory.OST_Walls))
          continue;
        // Walls and two of the numeric categories count as envelope items. The flag goes to
        // SetModelItemResultInfo for every measurement entry, but not for the deformation entry.
        bool isEnvelope = (catId == BuiltInCategory.OST_Walls) || (catId == (BuiltInCategory)(-2009640)) || (catId == (BuiltInCategory)(-2000545));
        {
          SdxModelItem modelItem = SdxModelItem.Create(this);
          // Only floors, walls and the category -2009664 get their Revit id stored on the item.
          // Items for the other five accepted categories keep whatever IdRevit and IdRevitMy
          // values SdxModelItem.Create gave them.
          if((catId != (BuiltInCategory)(-2009639)) && (catId != (BuiltInCategory)(-2000546)) && 
             (catId != (BuiltInCategory)(-2009640)) && (catId != (BuiltInCategory)(-2009643)) && (catId != (BuiltInCategory)(-2000545)))
          {
            modelItem.IdRevit = elementId.Value;
            modelItem.IdRevitMy = elementId;
          }
          // The local coordinate system is always the global identity axes, whatever the element's
          // orientation.
          modelItem.Lcs = SdxLcs.Create(modelItem);
          modelItem.Lcs.BasisX.Set(1, 0, 0);
          modelItem.Lcs.BasisY.Set(0, 1, 0);
          modelItem.Lcs.BasisZ.Set(0, 0, 1);

          // Counts measurements that have no ResultSurfaceToPhysical entry, so that each one gets
          // its own IdPhysical. It restarts at zero for each element.
          int idNotInSdx = 0;

          foreach (MeasurementDescription md in measurements)
          {
            // Names found in ResultSurfaceToPhysical map to a known physical with its PhysicaName
            // label. Any other name becomes a generic surface result labelled with the measurement
            // name itself.
            if (ResultSurfaceToPhysical.Keys.Contains(md.Name))
            {
              SdxResultItemInfo resultItemInfo = SdxResultItemInfo.Create(modelItem);
              EPhysical physical = ResultSurfaceToPhysical[md.Name];
              resultItemInfo.Physical = physical;
              resultItemInfo.IdPhysical = (int)physical;
              resultItemInfo.PhysicalName = PhysicaName[physical];
              resultItemInfo.Direction.Set(0, 0, 1);
              resultItemInfo.IsVector = false;
              SetModelItemResultInfo(modelItem, resultItemInfo, isEnvelope);
              // Scalar maps to MAP, Vector to VECTOR and Tensor to DIAGRAM. Other result types
              // leave DisplayType as SdxResultItemInfo.Create set it.
              switch (md.ResultType)
              {
                case MeasurementResultType.Scalar:
                  resultItemInfo.DisplayType = EDisplaType.MAP;
                  break;
                case MeasurementResultType.Vector:
                  resultItemInfo.DisplayType = EDisplaType.VECTOR;
                  break;
                case MeasurementResultType.Tensor:
                  resultItemInfo.DisplayType = EDisplaType.DIAGRAM;
                  break;
              }
              modelItem.Result.Add(resultItemInfo);
            }
            else
            {
              SdxResultItemInfo resultItemInfo = SdxResultItemInfo.Create(modelItem);
              resultItemInfo.Physical = SdxData.EPhysical.I_RES_OTHER_SURF;
              resultItemInfo.PhysicalName = md.Name;
              // Offsets the base id by the count of earlier unmapped measurements. For example,
              // the first unmapped name gets I_RES_OTHER_SURF + 0 and the second gets
              // I_RES_OTHER_SURF + 1, so their ids stay distinct.
              resultItemInfo.IdPhysical = (int)resultItemInfo.Physical + idNotInSdx;
              resultItemInfo.Direction.Set(0, 0, 1);
              resultItemInfo.IsVector = false;
              SetModelItemResultInfo(modelItem, resultItemInfo, isEnvelope);
              switch (md.ResultType)
              {
                case MeasurementResultType.Scalar:
                  resultItemInfo.DisplayType = EDisplaType.MAP;
                  break;
                case MeasurementResultType.Vector:
                  resultItemInfo.DisplayType = EDisplaType.VECTOR;
                  break;
                case MeasurementResultType.Tensor:
                  resultItemInfo.DisplayType = EDisplaType.DIAGRAM;
                  break;
              }
              modelItem.Result.Add(resultItemInfo);
              idNotInSdx++;
            }
          }
          // One deformation entry is added when any measurement with results is named
          // TrueDisplacement, Normal or Deformations. It is added only once, even if several of
          // those names appear.
          if(measurements.Where(m => (m.HasResults) && (m.Name == SurfaceResultType.TrueDisplacement.ToString() || m.Name == SurfaceResultType.Normal.ToString() || m.Name == SurfaceResultType.Deformations.ToString())).ToList().Count > 0)
          {
            SdxResultItemInfo resultItemInfo = SdxResultItemInfo.Create(modelItem);
            resultItemInfo.Physical = SdxData.EPhysical.I_RES_DEFORMATION;
            resultItemInfo.IdPhysical = 3500;
            resultItemInfo.PhysicalName = "Deformation";
            resultItemInfo.DisplayType = EDisplaType.DEFORMATION;
            SetModelItemResultInfo(modelItem, resultItemInfo, false);
            modelItem.Result.Add(resultItemInfo);
          }
          // The item is added to Element only after all its result entries are in place.
          Element.Add(modelItem);
        }
      }
      bool ret = true;
      return ret;
    }

    /// <summary>
    /// Fills envelope results from a local ResultsPackage. It runs in this order: node entries on
    /// the first model item, then bar and surface model items, then the header result lists for
    /// node, bar and surface.
    /// </summary>
    public void SetDataForEnvelopes(ResultsPackage package, Document revitDoc)
    {
      // Each flag is true when at least one measurement with results has the given type: Force for
      // isLoadCases, LinearForce for isCombinations and Scalar for isGlobal. A flag can be true
      // while its filtered list below is empty, because the lists also filter by name.
      bool isLoadCases = package.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.Force).ToList().Count > 0;
      bool isCombinations = package.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.LinearForce).ToList().Count > 0;
      bool isGlobal = package.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.Scalar).ToList().Count > 0;
      // Bar and surface measurements are kept only when their name equals an enum member name of
      // LinearResultType or SurfaceResultType. Node measurements must use one of the four fixed
      // names.
      string[] arrayResBar = Enum.GetNames(typeof(LinearResultType));
      string[] arrayResSurf = Enum.GetNames(typeof(SurfaceResultType));
      string[] arrayResNode = new string[] { "Force", "Moment", "Displacement", "Rotation" };
      List<MeasurementDescription> nodeEnvMD = package.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.Force 
          && arrayResNode.Contains(m.Name)).ToList();
      List<MeasurementDescription> barsEnvMD = package.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.LinearForce
          && arrayResBar.Contains(m.Name)).ToList();
      List<MeasurementDescription> surfEnvMD = package.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.Scalar
          && arrayResSurf.Contains(m.Name)).ToList();

      if(isLoadCases)
      {
        // Requires Element to already hold at least one item, because node envelope entries always
        // attach to Element[0].
        SdxModelItem modelItem = Element[0];
        foreach (MeasurementDescription md in nodeEnvMD)
        {
          // Each accepted node name expands to six physicals, a bottom and a top for each of the
          // three axes. For example, "Force" gives FX, FY and FZ, each as BOTTOM and TOP.
          List<EPhysical> listPhysical = new List<EPhysical>();
          switch (md.Name)
          {
            case "Force":
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FX_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FX_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FY_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FY_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FZ_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FZ_TOP);
              break;
            case "Moment":
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MX_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MX_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MY_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MY_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MZ_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MZ_TOP);
              break;
            case "Displacement":
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_TOP);
              break;
            case "Rotation":
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_TOP);
              break;
          }
          foreach (EPhysical physical in listPhysical)
          {
            int idPhysical = (int)physical;
            // The check on Result.Keys by integer id keeps each physical on the item only once,
            // even when two measurements share a name or this method runs again on the same
            // header.
            if (!modelItem.Result.Keys.Contains(idPhysical))
            {
              SdxResultItemInfo resultItemInfo = SdxResultItemInfo.Create(modelItem);
              resultItemInfo.Physical = physical;
              resultItemInfo.IdPhysical = idPhysical;
              resultItemInfo.PhysicalName = PhysicaName[physical];
              SetModelItemResultInfo(modelItem, resultItemInfo, false);
              modelItem.Result.Add(resultItemInfo);
            }
          }
        }
      }

      // Bar and surface model items are created from every element id in the package. Each helper
      // receives only its own filtered measurement list.
      if (isCombinations)
      {
        SetHeaderElementsBarsEnvelope(package.ElementIds, revitDoc, barsEnvMD);
      }

      if (isGlobal)
      {
        SetHeaderElementsSurfacesEnvelope(package.ElementIds, revitDoc, surfEnvMD);
      }

      // The header result lists are built only after every model item above has been added.
      if(isLoadCases)
      {
        SetHeaderResultsForNodeEnvelope(nodeEnvMD);
      }
      
      if(isCombinations)
      {
        SetHeaderResultsForEnvelope(barsEnvMD);
      }

      // The surface list goes through the same SetHeaderResultsForEnvelope routine as the bar
      // list.
      if (isGlobal)
        SetHeaderResultsForEnvelope(surfEnvMD);
    }

    /// <summary>
    /// Does the same steps as the ResultsPackage overload for a ResultsPackageDescriptor. The
    /// element ids come from its Elements collection instead of ElementIds.
    /// </summary>
    public void SetDataForEnvelopes(ResultsPackageDescriptor packageCloud, Document revitDoc)
    {
      // The flags use the same test as the other overload: at least one measurement with results
      // of type Force, LinearForce or Scalar.
      bool isLoadCases = packageCloud.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.Force).ToList().Count > 0;
      bool isCombinations = packageCloud.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.LinearForce).ToList().Count > 0;
      bool isGlobal = packageCloud.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.Scalar).ToList().Count > 0;
      string[] arrayResBar = Enum.GetNames(typeof(LinearResultType));
      string[] arrayResSurf = Enum.GetNames(typeof(SurfaceResultType));
      string[] arrayResNode = new string[] { "Force", "Moment", "Displacement", "Rotation" };
      List<MeasurementDescription> nodeEnvMD = packageCloud.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.Force
          && arrayResNode.Contains(m.Name)).ToList();
      List<MeasurementDescription> barsEnvMD = packageCloud.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.LinearForce
          && arrayResBar.Contains(m.Name)).ToList();
      List<MeasurementDescription> surfEnvMD = packageCloud.Measurements.Where(m => m.HasResults && m.ResultType == MeasurementResultType.Scalar
          && arrayResSurf.Contains(m.Name)).ToList();

      if (isLoadCases)
      {
        // As in the other overload, this needs at least one existing item in Element, and node
        // entries attach to the first one.
        SdxModelItem modelItem = Element[0];
        foreach (MeasurementDescription md in nodeEnvMD)
        {
          List<EPhysical> listPhysical = new List<EPhysical>();
          switch (md.Name)
          {
            case "Force":
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FX_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FX_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FY_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FY_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FZ_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_FZ_TOP);
              break;
            case "Moment":
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MX_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MX_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MY_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MY_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MZ_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_REACTION_MZ_TOP);
              break;
            case "Displacement":
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UX_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UY_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_TOP);
              break;
            case "Rotation":
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RX_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RY_TOP);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_BOTTOM);
              listPhysical.Add(SdxData.EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_TOP);
              break;
          }
          foreach (EPhysical physical in listPhysical)
          {
            int idPhysical = (int)physical;
            // Physicals already on the first item are skipped, so repeated names do not add
            // duplicates.
            if (!modelItem.Result.Keys.Contains(idPhysical))
            {
              SdxResultItemInfo resultItemInfo = SdxResultItemInfo.Create(modelItem);
              resultItemInfo.Physical = physical;
              resultItemInfo.IdPhysical = idPhysical;
              resultItemInfo.PhysicalName = PhysicaName[physical];
              SetModelItemResultInfo(modelItem, resultItemInfo, false);
              modelItem.Result.Add(resultItemInfo);
            }
          }
        }
      }

      if (isCombinations)
      {
        // Uses packageCloud.Elements as the element source for both the bar and surface model
        // items.
        SetHeaderElementsBarsEnvelope(packageCloud.Elements, revitDoc, barsEnvMD);
      }

      if (isGlobal)
      {
        SetHeaderElementsSurfacesEnvelope(packageCloud.Elements, revitDoc, surfEnvMD);
      }

      // Header results come after the model items here too, in node, bar, surface order.
      if (isLoadCases)
      {
        SetHeaderResultsForNodeEnvelope(nodeEnvMD);
      }

      if (isCombinations)
      {
        SetHeaderResultsForEnvelope(barsEnvMD);
      }

      if (isGlobal)
        SetHeaderResultsForEnvelope(surfEnvMD);
    }
  }
}
