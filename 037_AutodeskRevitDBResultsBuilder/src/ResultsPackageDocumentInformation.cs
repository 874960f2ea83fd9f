/*
 * Keeps per-document state about results packages: full and filtered descriptor lists, and the
 * providers already asked. The state is stored in a dictionary keyed by document unique-id
 * strings. The lists are created on first access, so their getters never return null. Lookups scan
 * the keys with ordinal string equality and return null or false when the id is missing.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;

namespace Autodesk.Revit.DB.ResultsBuilder
{
    class ResultsPackageDocumentInformation
    {
        public ResultsPackageDocumentInformation()
        {
            // A new entry starts with a known status.
            IsUnknownStatus = false;
        }
        
        /// <summary>
        /// Created on first read and then the same list is returned each time, so callers change
        /// the stored list in place.
        /// </summary>
        public List<ResultsPackageDescriptor> Descriptors
        {
            get
            {
                if (descriptors == null)
                    descriptors = new List<ResultsPackageDescriptor>();
                return descriptors;
            }
        }

        public List<ResultsPackageDescriptor> FilteredDescriptors
        {
            get
            {
                if (fdescriptors == null)
                    fdescriptors = new List<ResultsPackageDescriptor>();
                return fdescriptors;
            }
        }

        public List<Guid> AskedProviders
        {
            get
            {
                if (askedProviders == null)
                    askedProviders = new List<Guid>();
                return askedProviders;
            }
        }
        public bool IsUnknownStatus { get; set; }


        List<ResultsPackageDescriptor> descriptors = null;
        List<ResultsPackageDescriptor> fdescriptors = null;
        List<Guid> askedProviders = null;
    }

    class ResultsPackageDocumentsInformation : Dictionary<string, ResultsPackageDocumentInformation>
    {
        public ResultsPackageDocumentInformation GetDocumentInformation(string documentUniqueId)
        {
            // A linear scan over the keys, comparing with ordinal ==. Each lookup takes time
            // proportional to the number of documents held.
            foreach (string docId in this.Keys)
            {
                if (docId == documentUniqueId)
                {
                    return this[docId];
                }
            }
            return null;
        }

        public ResultsPackageDocumentInformation GetDocumentInformation(Document document)
        {
            // The Document overload resolves the id string through ResultsAccess and then matches
            // it the same way.
            string docID = ResultsAccess.GetDocumentUniqueId(document);
            foreach (string docId in this.Keys)
            {
                if (docId == docID)
                {
                    return this[docId];
                }
            }
            return null;
        }

        public bool RemoveDocumentInformation(string documentUniqueId)
        {
            string docID = null;
            foreach (string docId in this.Keys)
            {
                if (docId == documentUniqueId)
                {
                    docID = docId;
                    break;
                }
            }

            // The lists are cleared before the entry is removed, so any caller still holding one
            // of them sees it empty. Because the getters create missing lists, these null checks
            // always pass.
            if (docID != null)
            {
                if (this[docID].Descriptors != null)
                    this[docID].Descriptors.Clear();
                if (this[docID].FilteredDescriptors != null)
                    this[docID].FilteredDescriptors.Clear();
                if (this[docID].AskedProviders != null)
                    this[docID].AskedProviders.Clear();
                this.Remove(docID);
                return true;
            }
            return false;
        }

        public bool ContainsDocumentInformation(string documentUniqueId)
        {
            foreach (string docId in this.Keys)
            {
                if (docId == documentUniqueId)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
