using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    /// <summary>
    /// Provides event information indicating a global modifications of packages.
    /// </summary>
    public class PackagesDeletedEventArgs: EventArgs
    {
        private List<Guid> deletedPackages;
        private Document document;

        internal PackagesDeletedEventArgs(IEnumerable<Guid> guids, Document document)
        {
            // The guids are copied into a new list, so the sequence is read once and later changes
            // to it are not seen.
            deletedPackages = new List<Guid>(guids);
            this.document = document;
        }

        /// <summary>
        /// Gets the collection of removed packages.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<Guid> DeletedPackages
        {
            // Returns a new read-only view on each call; handlers cannot alter the list.
            get
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<Guid>(deletedPackages);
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
