/*
 * Holds the per-document project data that is serialised into a data store: a list of
 * product-specific entries plus a version string. Instance caches one object and rebuilds it when
 * a different document is asked for, and setting doc pushes the document down to every entry.
 * update brings older stored data up to ItProjDataVersion.currentVersion, and removeOldProjectData
 * deletes data stored under an older id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.ProjectData
{
  [DataContract]
  public class ItProjectData : ItBase
  {
    public static Guid guid { get; } = new Guid("{8AEB2AE0-4013-43E3-854A-17AEB91F7DB6}"); // DataStore GUID

    [IgnoreDataMember]
    private Document mDoc;

    // Singleton instance
    private static ItProjectData _projDataInstance = null;

    [DataMember]
    public List<ItProjDataBase> listProjData { get; set; }

    [DataMember]
    public string versionProjData { get; set; }

    [IgnoreDataMember]
    public Document doc
    {
      get { return mDoc; }
      set
      {
        // Every entry in listProjData receives the same document, so the list must already exist
        // when doc is set.
        ItDebug.assert(value.isNotNull(), "Failure in: ");
        mDoc = value;
        listProjData.ForEach(data => data.doc = mDoc);
      }
    }

    public ItProjectData()
    {
    }

    private ItProjectData(Document doc)
    {
      versionProjData = ItProjDataVersion.currentVersion.ToString();
      initValues(doc);
      mDoc = doc;
    }

    public static ItProjectData Instance(Document doc)
    {
      // Only one instance is cached, so asking for another document replaces it, and switching
      // back builds a fresh instance with default values.
      if (_projDataInstance.isNull() || _projDataInstance.doc != doc)
      {
        _projDataInstance = new ItProjectData(doc);
      }

      return _projDataInstance;
    }

    private void initValues(Document doc)
    {
      // new instance of ProjDataBase, no default ctor, set up all specific ProjData
      if (listProjData == null)
        listProjData = new List<ItProjDataBase>();
      else
        listProjData.Clear();

      // Eight entries are built, one per product; the plain slab and wall entries come last.
      listProjData.Add(new ItProjDataSlabHC(doc));
      listProjData.Add(new ItProjDataWallSD(doc));
      listProjData.Add(new ItProjDataWallSW(doc));
      listProjData.Add(new ItProjDataWallDB(doc));
      listProjData.Add(new ItProjDataSlabSD(doc));
      listProjData.Add(new ItProjDataSlabGD(doc));

      listProjData.Add(new ItProjDataSlab(doc));
      listProjData.Add(new ItProjDataWall(doc));
    }

    public ItProjDataBase getProjData(ProductType productType)
    {
      foreach (ItProjDataBase projData in listProjData)
      {
        if (projData.productType == productType)
        {
          // An entry that has no document of its own receives the document of this container
          // before it is returned.
          projData.doc = projData.doc ?? doc;
          return projData;
        }
      }
      return null;
    }
    public ItProjDataBase getProjData(ElementType art)
    {
      Type dataType;
      switch (art)
      {
        case ElementType.Slab:
          dataType = typeof (ItProjDataSlab);
          break;
        case ElementType.Wall:
          dataType = typeof (ItProjDataWall);
          break;
        default:
          dataType = null;
          break;
      }
      if (dataType == null)
        return null;

      // The match is on the exact runtime type, so ElementType.Wall finds the ItProjDataWall entry
      // and never a subclass such as ItProjDataWallSD.
      var projData = listProjData.FirstOrDefault(p => p.GetType() == dataType);
      return projData;
    }

    [OnDeserializing]
    private void onDeserializing(StreamingContext context)
    {
    }

    [OnDeserialized]
    private void onDeserialized(StreamingContext context)
    {
      // Data stored without a version string is treated as version 1.1, so update will upgrade it.
      if (string.IsNullOrWhiteSpace(versionProjData))
      {
        versionProjData = new ItProjDataVersion(1, 1).ToString();
      }
    }

    public bool update(Document doc)
    {
      bool res = false;
      this.doc = doc;
      ItProjDataVersion pdVersion = new ItProjDataVersion(versionProjData);
      // Entries are updated only when the stored version is older. res becomes true if any entry
      // reports true, and the version string is set to current in every case.
      if (pdVersion < ItProjDataVersion.currentVersion)
      {
        foreach (var data in listProjData)
        {
          res |= data.update(doc, pdVersion);
        }
      }
      versionProjData = ItProjDataVersion.currentVersion.ToString();
      return res;
    }

    public bool removeOldProjectData(Document doc)
    {
      // Without an open transaction the data store is left untouched and false is returned.
      if (!ItTransactionManager.Instance.hasTransactions(doc))
        return false;

      var oldGuid = new Guid("{6AECE51E-E3C2-4C75-A985-72D6EC6DF625}");
      var oldProjData = DataStoreExtensions.load<ItProjectData>(doc.ProjectInformation, oldGuid);
      if (oldProjData.isNotNull())
      {
        DataStoreExtensions.deleteData(doc.ProjectInformation, oldGuid);
        return true;
      }
      return false;
    }
  }
}
