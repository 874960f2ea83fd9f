/*
 * Passes element ids and related assembly instance ids to internal event handlers as fixed
 * snapshots of the given sequences. The event cannot be cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Events
{
    class SplittingIntEventArgs : EventArgs, IInternalEventArgs
    {
        #region Properties

        public bool IsCancelable { get; }

        public Document Document { get; }

        public IEnumerable<ElementId> AssemblyInstanceIds { get; }

        public IEnumerable<ElementId> ElementIds { get; }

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

        public SplittingIntEventArgs(Document document, IEnumerable<ElementId> elementIds, IEnumerable<ElementId> assemblyInstanceIds)
        {
            Document = document;

            // Copied into new lists, so later changes to the caller's collections are not seen
            // here. elementIds must not be null, because the List constructor throws
            // ArgumentNullException on null.
            ElementIds = new List<ElementId>(elementIds);
            // Null is accepted here and becomes an empty list.
            AssemblyInstanceIds = new List<ElementId>(assemblyInstanceIds ?? Enumerable.Empty<ElementId>());
        }

        #endregion
    }
}
