/*
 * Collects the name and parameter values of a sheet template family instance. Create takes the
 * name from the instance's symbol and fills Parameters from the instance first and then from its
 * symbol, both into one map keyed by parameter name. Viewports starts as an empty list and Create
 * does not fill it.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.ShopDrawing
{
   /// <exclude />
   /// <summary>
   /// This class is responsible for gathering the template information.
   /// </summary>
   class TemplateData
   {
      #region Props
      public string Name { get; internal set; }
      public Dictionary<string, List<string>> Parameters { get; internal set; } = new Dictionary<string, List<string>>();
      public List<ViewportData> Viewports { get; set; } = new List<ViewportData>();
      #endregion

      #region CTOR
      private TemplateData() { }
      #endregion

      #region Methods

      public static TemplateData Create(FamilyInstance templateInstance)
      {
         ItDebug.assert(templateInstance != null, "templateInstance can not be null");

         // The assert and this check both cover a null argument, so a null instance still gives
         // null instead of an exception on the Symbol access below.
         if (templateInstance == null)
            return null;

         TemplateData d = new TemplateData();
         d.Name = templateInstance.Symbol.Name;
         ItParameter.FillParameterMap(d.Parameters, templateInstance);
         ItParameter.FillParameterMap(d.Parameters, templateInstance.Symbol);

         return d;
      }
      #endregion
   }
}
