/*
 * Carries an element, its product type and the ids created for its lifter bracing to internal
 * event handlers, with a Cancel flag that handlers may set.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Events
{
    class CreatingLifterBracingIntEventArgs : EventArgs, IInternalEventArgs, ICancelableIntEventArgs
    {
        #region Properties

        /// <summary>
        /// Given by the caller. EventHelper only checks whether the type implements
        /// ICancelableIntEventArgs, so it still reads Cancel even when this is false.
        /// </summary>
        public bool IsCancelable { get; }

        public bool Cancel { get; set; }

        public Document Document { get; }

        public ElementId ElementId { get; }

        public ProductType ProductType { get; }

        public IEnumerable<ElementId> CreatedElementIds { get; }

        #endregion

        #region Constructors

        public CreatingLifterBracingIntEventArgs(Document document, ElementId elementId, ProductType productType, IEnumerable<ElementId> createdElementIds, bool isCancelable)
        {
            Document = document;
            ElementId = elementId;
            ProductType = productType;
            CreatedElementIds = createdElementIds;
            IsCancelable = isCancelable;
            Cancel = false;
        }
        #endregion
    }
}
