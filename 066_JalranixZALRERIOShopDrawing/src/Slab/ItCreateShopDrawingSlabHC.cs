using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Linq;

namespace Jalranix.ZALRERIO.ShopDrawing.Slab
{
    /// <summary>
    /// Create and instantiate Precast shop drawing sheets.
    /// </summary>
    internal class ItCreateShopDrawingSlabHC : ItCreateShopDrawingSlab
    {
        public ItCreateShopDrawingSlabHC(AssemblyInstance instance) : base(instance, ProductType.HollowCore)
        {
        }

        protected override void saveSheetData(ViewSheet sheet)
        {
            if (sheet.isNull())
            {
                return;
            }

            var sdData = new ItShopDrawingSlabHC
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
        /// Picks the failure reported when no template is found for a hollow-core sheet.
        /// </summary>
        protected override FailureDefinitionId GetTemplateNotFoundFailure(IShopDrawingOptions options)
        {
            return ItFailures.TemplateNotFoundShopDwgHC;
        }

        const string _sIdatTemplate = "IdatTemplate ";

        protected override View handleMissingTemplate(ViewportData data)
        {
            // Find an example template of the same type
            var coll = new FilteredElementCollector(doc);
            // OfClass matches the exact runtime type, so a template of a base or sibling view
            // class is not picked up.
            coll.OfClass(data?.mView?.GetType() ?? typeof(View)); // Types must match exactly
            coll.WhereElementIsNotElementType();
            var view = coll.ToElements().OfType<View>().FirstOrDefault(v => v.IsTemplate);
            if (view == null) 
            {
                return null;
            }

            // The copy is placed at the origin so the new template is not offset.
            var newViewIds = ElementTransformUtils.CopyElements(doc, [view.Id], XYZ.Zero);
            var newView = newViewIds.Select(doc.GetElement).FirstOrDefault(e => e is View) as View;

            if (newView == null) 
            {
                return null;
            }

            // Don't forward templates to a view, it causes the view to get missing items.  Forwarded templates are designed for view ducplication, not appplication
            var parameterIds = newView.GetTemplateParameterIds();
            // The forwarding parameters are left uncontrolled, so applying this template does not
            // forward another template onto the view.
            var forwardIds = new[] { new ElementId(BuiltInParameter.VIEW_TEMPLATE_FORWARD_PARAM), new ElementId(BuiltInParameter.VIEW_TEMPLATE_APPLY_VIEW_TEMPLATE) };
            var nonControlledIds = newView.GetNonControlledTemplateParameterIds();
            newView.SetNonControlledTemplateParameterIds(parameterIds.Where(id => forwardIds.Contains(id) || nonControlledIds.Contains(id)).ToList());
            newView.DisplayStyle = DisplayStyle.Wireframe;
            
            // Set areas not listed in template 
            newView.SetCategoryHidden(CategoryExtensions.getCategory(BuiltInCategory.OST_Views, doc).Id, false);
            newView.SetCategoryHidden(CategoryExtensions.getCategory(BuiltInCategory.OST_IOSModelGroups, doc).Id, false);

            if (data != null)
            {
                try
                {
                    // Naming after the requested template lets later lookups by that name find the
                    // copy.
                    newView.Name = data.mTemplate;
                }
                catch (ApplicationException) // Duplicate view name
                {
                    // When that name is taken, the prefix gives a second name; a clash on this
                    // name too is not caught.
                    newView.Name = _sIdatTemplate + data.mTemplate;
                }
            }

            return newView;
        }

    }
}
