/*
 * Carries a connection that is about to be created to internal event handlers, which may veto it
 * by setting Cancel to true. EventHelper.Invoke reads Cancel after each handler and stops at the
 * first veto that its post-condition accepts.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Events
{
    class CreatingConnectionIntEventArgs : EventArgs, IInternalEventArgs, ICancelableIntEventArgs
    {
        #region Properties

        /// <summary>
        /// Unlike the Created argument types, this one reports itself as cancelable.
        /// </summary>
        public bool IsCancelable { get; } = true;

        public Document Document { get; }

        public IEnumerable<ElementId> PartIds { get; }

        public ProductType ProductType { get; }

        public ConnectionType ConnectionType { get; }

        public bool Cancel { get; set; }

        #endregion

        #region Constructors

        public CreatingConnectionIntEventArgs(Document document, IEnumerable<ElementId> partIds, ProductType productType, ConnectionType connectionType)
        {
            Document = document;
            PartIds = partIds;
            ProductType = productType;
            ConnectionType = connectionType;

            Cancel = false;
        }
        #endregion
    }
}
