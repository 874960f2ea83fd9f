/*
 * Carries the details of a connection that has just been created to internal event handlers: the
 * document, the ids of the joined parts, the ids of the connection elements, and the product and
 * connection types. Handlers can only read it, because IsCancelable stays false, Cancel reads
 * false and setting Cancel throws.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Events
{
    class CreatedConnectionIntEventArgs : EventArgs, IInternalEventArgs
    {
        #region Properties

        public bool IsCancelable { get; }

        public Document Document { get; }

        /// <summary>
        /// Stored as passed, without copying, so later changes to the caller's sequence show
        /// through here.
        /// </summary>
        public IEnumerable<ElementId> PartIds { get; }

        public IEnumerable<ElementId> ConnectionElementIds { get; }

        public ProductType ProductType { get; }

        public ConnectionType ConnectionType { get; }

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

        public CreatedConnectionIntEventArgs(Document document, IEnumerable<ElementId> partIds, ProductType productType,
                                             ConnectionType connectionType, IEnumerable<ElementId> connectionElementIds)
        {
            Document = document;
            PartIds = partIds;
            ConnectionElementIds = connectionElementIds;
            ProductType = productType;
            ConnectionType = connectionType;
        }
        #endregion
    }
}
