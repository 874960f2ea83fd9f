using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Provides event information indicating a global modifications of packages.
    /// </summary>
    public class PackagesStatusChangedEventArgs: EventArgs
    {
        private List<Guid> changedPackages;
        private Document document;

        internal PackagesStatusChangedEventArgs(IEnumerable<Guid> guids, Document document)
        {
            // The guids are copied into a new list, so the sequence is read once and later changes
            // to it are not seen.
            changedPackages = new List<Guid>(guids);
            this.document = document;
        }

        /// <summary>
        /// Gets the collection of changed packages.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<Guid> ChangedPackages
        {
            // Returns a new read-only view on each call; handlers cannot alter the list.
            get
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<Guid>(changedPackages);
            }
        }

        /// <summary>
        /// Gets the document that owns the ResultsPackage.
        /// </summary>
        public Document Document
        {
            get
            {
                return document;
            }
        }
    }
}
