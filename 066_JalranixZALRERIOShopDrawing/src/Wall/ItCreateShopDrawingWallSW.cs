/*
 * Shop drawing creator for single-wall assemblies. It saves an ItShopDrawingWallSW record on the
 * sheet and dimensions each plain viewport that asks for it.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Dimensioning;
using Jalranix.ZALRERIO.Extensions;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
  internal class ItCreateShopDrawingWallSW : ItCreateShopDrawingWallML
  {
    public ItCreateShopDrawingWallSW(AssemblyInstance instance) : base(instance, ProductType.SingleWall)
    {
    }

    /// <summary>
    /// A null sheet is ignored. The record holds the sheet's UniqueId and the Deep type, and is
    /// saved under ItBase.guid before its parameters go to doc.
    /// </summary>
    protected override void saveSheetData(ViewSheet? sheet)
    {
      if (sheet is null) return;

      var sheetData = new ItShopDrawingWallSW
      {
        shopDwgId = sheet.UniqueId,
        sheetType = ItShopDrawing.SheetType.Deep
      };

      sheet.save(sheetData, ItBase.guid);

      sheetData.writeParametersToShopDwg(doc);
    }

    protected override FailureDefinitionId GetTemplateNotFoundFailure(IShopDrawingOptions options)
    {
      return ItFailures.TemplateNotFoundShopDwgSWW;
    }

    /// <summary>
    /// Returns false only for a null part or solids. 3D views, schedules and viewports without a
    /// view or without mCreateDimensions are skipped, and true comes back even when none remain.
    /// </summary>
    protected override bool createDimensionsInViews(IEnumerable<ItSolid> solids,
      IEnumerable<ItMountingPartDimensionData> listOfMountPartDimData, double left, double right, double top,
      double bottom,
      IShopDrawingAPIOptions options, bool isFinalRun)
    {
      if (part.isNull() || solids.isNull()) return false;

      IEnumerable<ViewportData> dimViews = mapViewLinkedData.Values
        .Where(n => n.mView.isNotNull() && !n.mIs3DView && !n.mIsSchedule && n.mCreateDimensions);

      foreach (var dimView in dimViews)
      {
        CreateDimensionsInSingleView(solids, listOfMountPartDimData, left, right, top, bottom, options, isFinalRun, dimView, true);
      }

      return true;
    }
  }
}
