using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Jalranix.ZALRERIO.ShopDrawing.Slab
{
    /// <summary>
    /// Create and instantiate Precast shop drawing ground rebar sheets.
    /// </summary>
    internal class ItCreateShopDrawingSlabGD : ItCreateShopDrawingSlab
    {
        public ItCreateShopDrawingSlabGD(AssemblyInstance instance) : base(instance, ProductType.Deck)
        {
        }

        protected override void saveSheetData(ViewSheet sheet)
        {
            // A null sheet saves nothing and writes no parameters.
            if (sheet.isNull())
            {
                return;
            }

            var sdData = new ItShopDrawingSlabGD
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
        /// Picks the failure reported when no template is found for a ground slab sheet.
        /// </summary>
        protected override FailureDefinitionId GetTemplateNotFoundFailure(IShopDrawingOptions options)
        {
            return ItFailures.TemplateNotFoundShopDwgGD;
        }
    }
}
