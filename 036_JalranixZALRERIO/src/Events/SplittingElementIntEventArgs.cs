/*
 * Tells internal event handlers that a parent part is about to be split along the given division
 * curves. Although it is raised before the split, it cannot stop the split, because Cancel reads
 * false and throws when set.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Events
{
    class SplittingElementIntEventArgs : EventArgs, IInternalEventArgs
    {
        #region Properties

        public bool IsCancelable { get; }

        public Document Document { get; }

        public ElementId ParentPartId { get; }

        public ProductType ProductType { get; }

        /// <summary>
        /// This is the caller's list itself, not a copy, so a handler that edits it also changes
        /// the curves the caller holds.
        /// </summary>
        public IList<Curve> DivisionCurves { get; }

        /// <summary>
        /// Not Implemented;
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public bool Cancel
        {
            get { return false; }
            set { throw new InvalidOperationException(); }
        }

        #endregion

        #region Constructors

        public SplittingElementIntEventArgs(Document document, ElementId parentPartId, ProductType productType, IList<Curve> divisionCurves)
        {
            Document = document;
            ParentPartId = parentPartId;
            ProductType = productType;
            DivisionCurves = divisionCurves;
        }
        #endregion
    }
}
