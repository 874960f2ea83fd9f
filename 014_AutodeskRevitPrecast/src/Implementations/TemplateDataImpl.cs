/*
 * Builds a public TemplateData from an internal template data object. It copies the name, makes a
 * per-key copy of the parameter lists, and wraps each viewport in a ViewportDataImpl. All of these
 * go to the private constructor and are exposed through get-only overrides.
 */
using System.Linq;
using System.Collections.Generic;

using Jalranix.ZALRERIO;
using Autodesk.Revit.DB;
using Autodesk.RevitPrecast.ShopDrawing;

namespace Autodesk.RevitPrecast.Implementations
{
    /// <summary>
    /// Wrapper class for internal TemplateData
    /// </summary>
    internal sealed class TemplateDataImpl : TemplateData
    {
        /// <summary>
        /// Core ctor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parameters"></param>
        /// <param name="viewports"></param>
        private TemplateDataImpl(
            string name,
            Dictionary<string, IEnumerable<string>> parameters,
            IEnumerable<ViewportData> viewports
            )
        {
            Name = name;
            Parameters = parameters;
            Viewports = viewports;
        }

        #region TemplateData members

        public override string Name { get; }

        public override IEnumerable<ViewportData> Viewports { get; }

        public override IDictionary<string, IEnumerable<string>> Parameters { get; }

        #endregion



        /// <summary>
        /// Create new instance of <see cref="TemplateData"/>
        /// </summary>
        /// <param name="document"></param>
        /// <param name="templateData"></param>
        /// <returns></returns>
        internal static TemplateData Create(
            Document document,
            Jalranix.ZALRERIO.ShopDrawing.TemplateData templateData,
            ViewportDataImpl.ViewportDataStatus viewportDataStatus
            )
        {
            ItDebug.assert(templateData.isNotNull(), "templateData can not be null");
            // Besides the debug assertion, a null source makes this method return null instead of
            // failing further down.
            if (templateData.isNull()) return null;

            var name = templateData.Name;
            // The capacity is set from the source count. Each value list is copied into a new
            // List, so later changes to the source lists do not show up in this instance.
            var parameters = new Dictionary<string, IEnumerable<string>>(templateData.Parameters.Count);
            foreach (var kvp in templateData.Parameters)
            {
                parameters.Add(
                    kvp.Key,
                    new List<string>(kvp.Value)
                );
            }

            var viewports = new List<ViewportData>(templateData.Viewports.Count);
            foreach (var viewportData in templateData.Viewports)
            {
                // ViewportDataImpl.Create returns null when document or viewportData is null, so
                // the list can hold null entries. viewportDataStatus decides whether each
                // wrapper's ViewId setter is allowed, which is only the case for CreatingView,
                // also named Init.
                var viewport = ViewportDataImpl.Create(
                    document,
                    viewportData,
                    viewportDataStatus
                );
                viewports.Add(viewport);
            }
            return new TemplateDataImpl(name, parameters, viewports);
        }   
    }
}
