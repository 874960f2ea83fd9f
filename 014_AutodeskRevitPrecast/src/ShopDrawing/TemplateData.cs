using System.Collections.Generic;

namespace Autodesk.RevitPrecast.ShopDrawing
{
    /// <summary>
    /// Interface that will describe a Template that is defined for a particular product type
    /// </summary>
    public abstract class TemplateData
    {
        /// <summary>
        /// Name of the Template
        /// </summary>
        public abstract string Name { get; }


        /// <summary>
        /// List of View/Viewport pairs for the Viewports Defined in the template
        /// </summary>
        public abstract IEnumerable<ViewportData> Viewports { get; }

        /// <summary>
        /// Custom Data that is supplied by the Template.
        /// </summary>
        public abstract IDictionary<string, IEnumerable<string>> Parameters { get; }
    }
}
