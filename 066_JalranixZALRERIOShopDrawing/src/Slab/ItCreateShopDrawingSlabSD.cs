using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.ShopDrawing.Slab
{
    /// <summary>
    /// Create and instantiate Precast shop drawing sheets.
    /// </summary>
    internal class ItCreateShopDrawingSlabSD : ItCreateShopDrawingSlab
    {
        public ItCreateShopDrawingSlabSD(AssemblyInstance instance) : base(instance, ProductType.Slab)
        {
        }

        /// <summary>
        /// A null sheet saves nothing and writes no parameters.
        /// </summary>
        protected override void saveSheetData(ViewSheet sheet)
        {
            if (sheet.isNull())
            {
                return;
            }

            var sdData = new ItShopDrawingSlabSD
            {
                shopDwgId = sheet.UniqueId,
                sheetType = ItShopDrawing.SheetType.Layout,
            };

            // Save shop dwg object to sheet
            sheet.save(sdData, ItBase.guid);

            // Write shop dwg prameters to ViewSheet
            sdData.writeParametersToShopDwg(doc);
        }

        /// <summary>
        /// Reports the same template-not-found failure as hollow-core sheets.
        /// </summary>
        protected override FailureDefinitionId GetTemplateNotFoundFailure(IShopDrawingOptions options)
        {
            return ItFailures.TemplateNotFoundShopDwgHC;
        }
    }
}
