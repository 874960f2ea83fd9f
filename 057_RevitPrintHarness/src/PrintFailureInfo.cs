/*
 * Keeps a compressed XML history of views that failed to print, used to decide whether a view can
 * be printed with the memory now available. PrintFailureInfo holds documents in most-recent-first
 * order, capped at about 100. It loads and saves through a static StorageManager that
 * GetPrintFailureInfo must create before Save is called. Each DocumentFailureInfo holds one
 * ViewFailureInfo per view UniqueId, with a failure count capped at three and a memory figure that
 * failures raise and lower-memory successes lower. IsDirty flags, not serialized, mark unsaved
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Revit.PrintHarness.PHUtility;
using Revit.PrintHarness.PHUtility.XmlStorage;

namespace Revit.PrintHarness
{
    public class DocumentFailureInfo
    {
        /// <summary>
        /// Cap on a view's failure count; a view can be judged unprintable only once its count
        /// reaches this.
        /// </summary>
        private const int ViewFailureMaxCount = 3;
        private String m_documentName;
        private String m_UniqueId;
        private List<ViewFailureInfo> m_FailedViews = new List<ViewFailureInfo>();
        private Boolean m_isDirty;

        public String DocumentName
        {
            get { return m_documentName; }
            set { m_documentName = value; }
        }

        public String UniqueId
        {
            get { return m_UniqueId; }
            set { m_UniqueId = value; }
        }

        public List<ViewFailureInfo> FailedViews
        {
            get { return m_FailedViews; }
            set { m_FailedViews = value; }
        }

        [XmlIgnore()]
        public Boolean IsDirty
        {
            get { return m_isDirty; }
            set
            {
                if (value != m_isDirty)
                {
                    m_isDirty = value;
                }
            }
        }

        public DocumentFailureInfo()
        {
            
        }

        public DocumentFailureInfo(String name, String id)
        {
            m_documentName = name;
            m_UniqueId = id;
        }

        /// <summary>
        /// Example: stored FailedTimes 1 and memory 500; a failure at 800 gives 2 and 800, then a
        /// success at 600 gives 1 and 600. A success at 900 changes only DateTime. An unknown
        /// failed view is added as the passed object itself.
        /// </summary>
        public void Update(ViewFailureInfo vfInfo, Boolean succeeded)
        {
            // A success of a view with no stored entry leaves the history as it is. Entries are
            // matched by UniqueId, as below, since each print reports a new record.
            if(!m_FailedViews.Exists(info => info.UniqueId == vfInfo.UniqueId) & succeeded)
            {
                return;
            }

            Boolean viewFound = false;
            for (int i = 0; i < m_FailedViews.Count; i++)
            {
                if(vfInfo.UniqueId == m_FailedViews[i].UniqueId)
                {
                    ViewFailureInfo info = m_FailedViews[i];
                    info.DateTime = vfInfo.DateTime;
                    if (succeeded)
                    {
                        if (info.AvailableMemory > vfInfo.AvailableMemory)
                        {
                            info.AvailableMemory = vfInfo.AvailableMemory;
                            // The count drops by one, never below zero, only when success came
                            // with less memory than stored.
                            info.FailedTimes = info.FailedTimes > 0 ? info.FailedTimes - 1 : 0;
                        }
                    }
                    else
                    {
                        // The ++ on the property already stores the new value and the assignment
                        // writes it again, so the count rises by one, to at most three.
                        info.FailedTimes = info.FailedTimes < ViewFailureMaxCount ? 
                            ++info.FailedTimes : ViewFailureMaxCount;

                        if (vfInfo.AvailableMemory > info.AvailableMemory)
                        {
                            info.AvailableMemory = vfInfo.AvailableMemory;
                        }
                    }
                    viewFound = true;
                    break;
                }
            }

            if(!viewFound)
            {
                m_FailedViews.Add(vfInfo);
            }

            // Set on every change, including one that only updates DateTime.
            IsDirty = true;
        }

        /// <summary>
        /// Returns false only for a view with three failures whose stored memory exceeds
        /// availableVM. Example: stored 800 with three failures gives false for 700 and true for
        /// 800 or 900. Fewer failures, or no record, gives true.
        /// </summary>
        public Boolean CanBeWithoutFailure(String viewId, Int64 availableVM)
        {
            foreach (ViewFailureInfo vfInfo in m_FailedViews)
            {
                if (vfInfo.UniqueId == viewId)
                {
                    if (vfInfo.FailedTimes < ViewFailureMaxCount)
                    {
                        return true;
                    }
                    else if(vfInfo.AvailableMemory > availableVM)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public class PrintFailureInfo
    {
        private List<DocumentFailureInfo> m_FailedDocuments = new List<DocumentFailureInfo>();
        private Boolean m_isDirty;
        /// <summary>
        /// Shared by all instances and created by GetPrintFailureInfo; Save depends on it.
        /// </summary>
        private static StorageManager<PrintFailureInfo> m_storageManager = null;
        private const int MaxDocCount = 100;

        public List<DocumentFailureInfo> FailedDocuments
        {
            get { return m_FailedDocuments; }
            set { m_FailedDocuments = value; }
        }

        [XmlIgnore()]
        public Boolean IsDirty
        {
            // True when this list changed or any document did; Save clears only this object's
            // flag, so a document still flagged keeps this true.
            get 
            {
                if(m_isDirty)
                {
                    return m_isDirty;
                }
                
                Boolean returnValue = m_isDirty;
                foreach (DocumentFailureInfo dfInfo in m_FailedDocuments)
                {
                    returnValue |= dfInfo.IsDirty;
                    if (returnValue)
                    {
                        break;
                    }
                }
                return returnValue;
            }
            set
            {
                if (value != m_isDirty)
                {
                    m_isDirty = value;
                }
            }
        }

        public PrintFailureInfo()
        {
            m_isDirty = false;
        }

        /// <summary>
        /// Each call loads a new instance from the file; a missing file or a null load gives an
        /// empty history.
        /// </summary>
        public static PrintFailureInfo GetPrintFailureInfo()
        {
            if (null == m_storageManager)
            {
                m_storageManager = new StorageManager<PrintFailureInfo>(PHAppInfo.HistFailureDataFullName, new GZipXmlStorage<PrintFailureInfo>());
            }
        
                PrintFailureInfo printFailureInfo = null;
                if (File.Exists(PHAppInfo.HistFailureDataFullName))
                {
                    printFailureInfo = m_storageManager.Load();
                }
                if (null == printFailureInfo)
                {
                    printFailureInfo = new PrintFailureInfo();
                }
                return printFailureInfo;
        }

        public bool Save()
        {
            // Cleared before saving, so the flag stays false even when Save returns false.
            m_isDirty = false;
            return m_storageManager.Save(this);
        }

        /// <summary>
        /// Lookup also moves the found document to the front, marking the list dirty if it moved;
        /// an unknown id gives null.
        /// </summary>
        public DocumentFailureInfo this[String docId]
        {
            get 
            {
                return FindAndMoveFront(docId);
            }
        }

        public void InsertFront(DocumentFailureInfo dfInfo)
        {
            //prevent the xml file so large
            if(m_FailedDocuments.Count > MaxDocCount)
            {
                // Example: 101 documents give delCount 2, and indices 99 and 100 are removed,
                // leaving 99 before the insert; at exactly 100 nothing is removed, so the list can
                // reach 101.
                int delCount = m_FailedDocuments.Count - MaxDocCount + 1;
                m_FailedDocuments.RemoveRange(MaxDocCount - 1, delCount);
            }

            // Trimming runs first, so a trimmed document is added anew; a document still present
            // is moved to the front and replaced there by dfInfo.
            if (null != FindAndMoveFront(dfInfo.UniqueId))
            {
                m_FailedDocuments[0] = dfInfo;
            }
            else
            {
                m_FailedDocuments.Insert(0, dfInfo);
            }
            m_isDirty = true;
        }
  
        /// <summary>
        /// Example: searching C in [A, B, C] shifts A and B down one slot, giving [C, A, B]; the
        /// list is marked dirty only when the entry was not already first.
        /// </summary>
        private DocumentFailureInfo FindAndMoveFront(String docId)
        {
            int searchIndex = 0;
            foreach (DocumentFailureInfo info in m_FailedDocuments)
            {
                if (info.UniqueId == docId)
                {
                    break;
                }
                searchIndex++;
            }

            if (searchIndex < m_FailedDocuments.Count)
            {
                DocumentFailureInfo found = m_FailedDocuments[searchIndex];
                while (0 < searchIndex )
                {
                    m_FailedDocuments[searchIndex] = m_FailedDocuments[searchIndex - 1];
                    m_isDirty = true;
                    searchIndex--;
                }
                m_FailedDocuments[searchIndex] = found;
                return found;
            }
            return null;
        }
    }

    public class ViewFailureInfo
    {
        private String m_viewName;
        private String m_UniqueId;
        private Int64 m_availableMemory;
        private DateTime m_DateTime;
        private Int32 m_failedTimes;

        public String ViewName
        {
           get { return m_viewName; }
           set { m_viewName = value; }
        }

        public String UniqueId
        {
            get { return m_UniqueId; }
            set { m_UniqueId = value; }
        }

        public Int64 AvailableMemory
        {
            get { return m_availableMemory; }
            set { m_availableMemory = value;}
        }

        public DateTime DateTime
        {
            get { return m_DateTime; }
            set { m_DateTime = value; }
        }

        public Int32 FailedTimes
        {
            get { return m_failedTimes; }
            set { m_failedTimes = value; }
        }

        /// <summary>
        /// XML deserialization needs this constructor; it fills the properties afterwards.
        /// </summary>
        public ViewFailureInfo()
        {
            
        }

        /// <summary>
        /// A new record counts one failure and is stamped with the current time.
        /// </summary>
        public ViewFailureInfo(String name, String id, Int64 am)
        {
            m_viewName = name;
            m_UniqueId = id;
            m_availableMemory = am;
            m_DateTime = DateTime.Now;
            m_failedTimes = 1;
        }

        /// <summary>
        /// Copies all five fields from vfInfo; the string fields then refer to the same strings.
        /// </summary>
        public void CopyFrom(ViewFailureInfo vfInfo)
        {
            m_viewName = vfInfo.m_viewName;
            m_UniqueId = vfInfo.m_UniqueId;
            m_availableMemory = vfInfo.m_availableMemory;
            m_DateTime = vfInfo.m_DateTime;
            m_failedTimes = vfInfo.m_failedTimes;
        }
    }
}
