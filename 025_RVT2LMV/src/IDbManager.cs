using System;
using System.Collections.Generic;
using Autodesk.ExtractorUtility;

namespace RVT2LMV
{
    /// <summary>
    /// The property database of one exported document, as the exporter and the worker use it.
    /// </summary>
    public interface IDbManager
    {
        void BeginTransaction();
        void CommitTransaction();
        void FreeUnmanagedMemory();
        string GetMetricsReport();
        void OnExportViewableIdToDb(string elemUniqueId, string viewUniqueId);
        String DBPath { get; }
        List<ModelInformation> LinkedDocInfo { get; }
        Dictionary<string, object> AnalyticalMetrics { get; }
        List<string> FailedElementInfo { get; }

        /// <summary>Exports the properties of the document's elements (and its linked models).</summary>
        void Export();
        /// <summary>Writes the database to DBPath.</summary>
        void Save();
        /// <summary>The entity id of the element with this (global) unique id; 0 when it is not in the database.</summary>
        Int64 FindEntityId(string uniqueId);
        void AddViewableToElement(string viewUniqueId, string elemUniqueId);
    }
}
