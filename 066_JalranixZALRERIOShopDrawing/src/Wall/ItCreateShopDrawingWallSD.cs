/*
 * Shop drawing creator for single-wall double-shell assemblies, saving an ItShopDrawingWallSD
 * record on the sheet.
 */
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Extensions;
using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
  internal class ItCreateShopDrawingWallSD : ItCreateShopDrawingWallLF
  {
    public ItCreateShopDrawingWallSD(AssemblyInstance instance) : base(instance, ProductType.SingleWallDoubleShell)
    {
    }

    /// <summary>
    /// Null sheets are ignored; the record is stored under ItBase.guid before its parameters are
    /// written to doc.
    /// </summary>
    protected override void saveSheetData(ViewSheet? sheet)
    {
      if (sheet is null) return;

      var sheetData = new ItShopDrawingWallSD
      {
        shopDwgId = sheet.UniqueId,
        sheetType = ItShopDrawing.SheetType.Deep
      };

      sheet.save(sheetData, ItBase.guid);

      sheetData.writeParametersToShopDwg(doc);
    }

    /// <summary>
    /// Options are unused; TemplateNotFoundShopDwgSDW is always returned.
    /// </summary>
    protected override FailureDefinitionId GetTemplateNotFoundFailure(IShopDrawingOptions options)
    {
      return ItFailures.TemplateNotFoundShopDwgSDW;
    }
  }
}
