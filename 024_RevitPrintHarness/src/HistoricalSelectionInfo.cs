using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Revit.PrintHarness.PHUtility;
using Revit.PrintHarness.PHUtility.XmlStorage;

namespace Revit.PrintHarness.HistoricalSelection
{
    /// <summary>
    /// One view or sheet the user picked: its unique id and the key of the tree node it was picked
    /// under (null for All Model Views and All Sheets, a sheet set's unique id, or a view group's text).
    /// </summary>
    public class SelectedViewInfo
    {
        public string ViewId { get; set; }
        public string Tag { get; set; }

        public SelectedViewInfo()
        {
        }

        public SelectedViewInfo(string viewId, string tag)
        {
            ViewId = viewId;
            Tag = tag;
        }
    }

    /// <summary>
    /// The views last picked in one project, in print order.
    /// </summary>
    public class DocSelectionInfo
    {
        public string DocumentPath { get; set; }
        public List<SelectedViewInfo> SelectedViews { get; set; } = new List<SelectedViewInfo>();

        public DocSelectionInfo()
        {
        }

        public DocSelectionInfo(string documentPath, List<SelectedViewInfo> selectedViews)
        {
            DocumentPath = documentPath;
            SelectedViews = selectedViews;
        }
    }

    /// <summary>
    /// The picks of the projects printed before, most recent first, kept as gzip-compressed XML in
    /// HistoricalSelection.dat.
    /// </summary>
    public class HistoricalSelectionInfo
    {
        private const int MaxDocCount = 100;
        private static StorageManager<HistoricalSelectionInfo> s_storageManager;

        public List<DocSelectionInfo> Documents { get; set; } = new List<DocSelectionInfo>();

        /// <summary>The stored history; an empty one when there is none or it cannot be read.</summary>
        public static HistoricalSelectionInfo GetHistoricalSelection()
        {
            if (s_storageManager == null)
            {
                s_storageManager = new StorageManager<HistoricalSelectionInfo>(PHAppInfo.HistSelectionDataFullName, new GZipXmlStorage<HistoricalSelectionInfo>());
            }
            HistoricalSelectionInfo info = null;
            if (File.Exists(PHAppInfo.HistSelectionDataFullName))
            {
                info = s_storageManager.Load();
            }
            return info ?? new HistoricalSelectionInfo();
        }

        public bool Save()
        {
            return s_storageManager.Save(this);
        }

        /// <summary>The last picks in the project of that path; null when it has none.</summary>
        [XmlIgnore]
        public DocSelectionInfo this[string documentPath]
        {
            get { return Documents.Find(d => d.DocumentPath == documentPath); }
        }

        /// <summary>Puts the project's picks first, in place of its earlier ones; the oldest beyond 100 are dropped.</summary>
        public void InsertFront(DocSelectionInfo docSelection)
        {
            Documents.RemoveAll(d => d.DocumentPath == docSelection.DocumentPath);
            Documents.Insert(0, docSelection);
            if (Documents.Count > MaxDocCount)
            {
                Documents.RemoveRange(MaxDocCount, Documents.Count - MaxDocCount);
            }
        }
    }
}
