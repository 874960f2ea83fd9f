// Stand-in for the host API's set of documents (Autodesk.Revit.DB.DocumentSet).
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class DocumentSet : IEnumerable<Document>
    {
        private readonly List<Document> m_documents;

        internal DocumentSet(IEnumerable<Document> documents) { m_documents = new List<Document>(documents); }

        public int Size => m_documents.Count;
        public bool IsEmpty => m_documents.Count == 0;
        public bool Contains(Document document) => m_documents.Contains(document);
        public IEnumerator<Document> GetEnumerator() => m_documents.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
