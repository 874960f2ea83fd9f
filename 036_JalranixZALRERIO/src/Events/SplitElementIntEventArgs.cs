/*
 * Reports to internal event handlers that a parent part was split, along with its product type and
 * the ids of the parts generated from it. Handlers can only read it: IsCancelable is never set and
 * stays false, Cancel reads false and throws when set.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Events
{
    class SplitElementIntEventArgs : EventArgs, IInternalEventArgs
    {
        #region Properties

        public bool IsCancelable { get; }

        public Document Document { get; }

        public ElementId ParentPartId { get; }

        public ProductType ProductType { get; }

        /// <summary>
        /// Held as the caller's sequence without copying, so it yields whatever that sequence
        /// yields at the time it is enumerated.
        /// </summary>
        public IEnumerable<ElementId> GeneratedPartIds { get; }

        /// <summary>
        /// Not Implemented;
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public bool Cancel
        {
            get
            {
                return false;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        #endregion

        #region Constructors

        public SplitElementIntEventArgs(Document document, ElementId parentPartId, ProductType productType, IEnumerable<ElementId> generatedPartIds)
        {
            Document = document;
            ParentPartId = parentPartId;
            ProductType = productType;
            GeneratedPartIds = generatedPartIds;
        }
        #endregion
    }
}
