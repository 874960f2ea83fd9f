/*
 * Stores ItBase objects on Revit elements through Extensible Storage and reads them back. save
 * serializes the object with DataContractSerializer into XML, usually gzipped and base64-encoded.
 * It writes that string, a version number and a zip flag into an entity whose schema GUID comes
 * from the object's class. It then drops entities under that class's old GUIDs and caches the
 * object. load checks the cache first, then the current schema, then the old schemas, and caches
 * what it decodes. The static cache is shared by all calls, so cached objects are returned until
 * resetCache drops that document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Reflection;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Serializable;

// elements boolean version value
// element version number
// element data string value
namespace Jalranix.ZALRERIO
{
  public static class DataStoreExtensions
  {
    // version 1 - old version with ProjectData magic etc.
    // version 2
    // version 3 - line / plane rp z offsets
    // version 4 - line / plane rp z offsets, wall
    // version 5 - single object with xml cycle, layered
    private const int VERSION = 5;
    private const string VERSIONFIELD = "VersionNumber";
    private const string DATAFIELD = "TheData";
    private const string ZIPFIELD = "IsZipped";
    /// <summary>
    /// Exposes the private VERSION constant, which is written into every saved entity and also
    /// forms part of the names of newly created schemas.
    /// </summary>
    public static int actualVersion
    {
      get { return VERSION; }
    }

    /// <summary>
    /// A null guid is resolved from the data's class through its static guid property. forceSave
    /// only matters for the project data on the ProjectInfo element.
    /// </summary>
    public static void save(this Element element, ItBase data, Guid? guid = null, bool forceSave = false)
    {
      if (element.isNull() || data.isNull())
        return;

      if (!guid.HasValue)
        guid = getGuidFromClass(data.GetType());

      // The project data on ProjectInfo is normally not written here. Unless forceSave is set, the
      // call hands off to ItProjectData.Instance and returns without touching storage or the
      // cache.
      if(element is ProjectInfo)
      {
        if(guid == ItProjectData.guid && !forceSave)
        {
          ItProjectData.Instance(element.Document);
          return;
        }
      }

      // The current schema is created on demand. Old-schema entities are then deleted, so
      // afterwards the element holds this object only under the current GUID, which load reads
      // first.
      var schema = getSchemaSingleObject(guid.Value, true);
      updateOldEntity(element, guid);

      // zip starts true and is passed by reference, so the flag stored beside the string is
      // whatever value serialization leaves in it.
      bool zip = true;
      var datastring = data.saveToString(ref zip);
      SetEntity(element, zip, datastring, schema);

      //save to cache
      putIntoCache(element, guid.Value, data);
    }

    /// <summary>
    /// Lookup order is the project-data singleton, the cache (unless ignoreCache is set), the
    /// current schema, then the old schemas. Returns null for a null element, an unresolvable guid,
    /// unreadable data or an object of another type. Only successful results are cached, and later
    /// calls return that same cached instance, so changes made to it are seen by every caller.
    /// </summary>
    public static T load<T>(this Element element, Guid? guid = null, bool ignoreCache = false) where T : ItBase, IExtensibleDataObject, new()
    {
      if (element.isNull())
        return null;

      if (!guid.HasValue)
        guid = getGuidFromClass(typeof(T));

      if (guid == Guid.Empty)
        return null;

      if (element is ProjectInfo)
      {
        if (guid == ItProjectData.guid)
        {
          return ItProjectData.Instance(element.Document) as T;
        }
      }

      if (!ignoreCache)
      {
        T retval = getFromCache<T>(element, guid.Value);
        if (retval != null)
          return retval;
      }

      var schema = getSchemaSingleObject(guid.Value);
      // Without a current schema, or without a valid entity under it, the data may still sit under
      // one of the class's old schema GUIDs.
      if(schema == null)
        return tryLoadOldObject<T>(element, guid);

      bool zip;
      var data = getDataFromElement(element, schema, out zip);
      if (data == null)
        return tryLoadOldObject<T>(element, guid);

      var obj = loadFromString(data, zip);

      // A failed deserialization gives null, and an object of another type also casts to null;
      // neither is put into the cache.
      var T_retval = obj as T;
      if (T_retval != null)
        putIntoCache(element, guid.Value, T_retval);

      return T_retval;
    }

    /// <summary>
    /// Removes only the entity under this exact GUID; entities under old GUIDs for the same class
    /// stay on the element.
    /// </summary>
    public static void deleteData(this Element element, Guid guid)
    {
      CheckHelper.notNull(element);
      var schema = Schema.Lookup(guid);
      if (schema != null)
        element.DeleteEntity(schema);
    }


    #region CACHING

    /// <summary>
    /// Counters for cache lookups and cache hits across all documents. resetCache zeroes both even
    /// though it clears only one document's entries.
    /// </summary>
    public static int loads = 0;
    public static int hits = 0;
    /// <summary>
    /// Per-document map from (element id, schema GUID) to the object last loaded or saved.
    /// Documents are matched with RvtComparer.DocumentEqualityComparer.
    /// </summary>
    private static readonly Dictionary<Document, Dictionary<Tuple<ElementId, Guid>, ItBase>> m_cache = new Dictionary<Document, Dictionary<Tuple<ElementId, Guid>, ItBase>>(RvtComparer.DocumentEqualityComparer);

    /// <summary>
    /// Every call counts as a load. A hit is counted whenever the key exists, even when the stored
    /// object is of another type and null is returned.
    /// </summary>
    private static T getFromCache<T>(Element element, Guid guid) where T : ItBase, IExtensibleDataObject, new()
    {
      loads++;
      if (element.isInvalid())
        return null;

      if (guid.Equals(Guid.Empty))
        return null;

      var document = element.Document;
      // Entries of a document that is no longer valid are not read.
      if (!document.IsValidObject)
        return null;

      Dictionary<Tuple<ElementId, Guid>, ItBase> idGuidToType;
      if (!m_cache.TryGetValue(document, out idGuidToType))
        return null;

      ItBase type;
      var key = new Tuple<ElementId, Guid>(element.Id, guid);
      if (idGuidToType.TryGetValue(key, out type))
      {
        hits++;
        return type as T;
      }

      return null;
    }

    private static IEqualityComparer<Tuple<ElementId, Guid>> getIdGuidComparer()
    {
      // Keys match when both the ElementId and the GUID are equal. The hash is id*33 XOR the GUID
      // hash, because + binds tighter than ^. For example, id 10 gives (10<<5)+10 = 330 before the
      // XOR.
      return ItComparerFactory.getEqualComparer<Tuple<ElementId, Guid>>((t1, t2) => t1.Item1 == t2.Item1 && t1.Item2.Equals(t2.Item2),
                            tuple => ((int)tuple.Item1.Value << 5) + (int)(tuple.Item1.Value) ^ tuple.Item2.GetHashCode());
    }

    private static void putIntoCache(Element element, Guid guid, ItBase data)
    {
      if (element.isInvalid())
        return;

      if (guid.Equals(Guid.Empty))
        return;

      var document = element.Document;

      Dictionary<Tuple<ElementId, Guid>, ItBase> idGuidToType;
      if (!m_cache.TryGetValue(document, out idGuidToType))
      {
        // Each document's inner map is created lazily with the id/GUID comparer on the first store
        // for that document.
        idGuidToType = new Dictionary<Tuple<ElementId, Guid>, ItBase>(getIdGuidComparer());
        m_cache[document] = idGuidToType;
      }

      var key = new Tuple<ElementId, Guid>(element.Id, guid);
      idGuidToType[key] = data;
    }

    public static void resetCache(this Document doc)
    {
      // An invalid document is skipped, so its cache entry and the counters stay as they are.
      if (!doc.IsValidObject)
        return;

      m_cache.Remove(doc);
      hits = 0;
      loads = 0;
    }

    #endregion

    #region STORE / LOAD

    private static void SetEntity(Element element, bool zip, string datastring, Schema schema)
    {
      // Builds a fresh entity holding all three fields and sets it on the element, replacing any
      // earlier entity of this schema there.
      var entity = new Entity(schema);
      var versionField = schema.GetField(VERSIONFIELD);
      var dataField = schema.GetField(DATAFIELD);
      var zipField = schema.GetField(ZIPFIELD);

      entity.Set(versionField, VERSION);
      entity.Set(dataField, datastring);
      entity.Set(zipField, zip);

      element.SetEntity(entity);
    }

    #endregion

    #region HELPER

    /// <summary>
    /// Maps each current schema GUID to earlier GUIDs for the same class. Loading searches them in
    /// array order, and saving deletes entities under all of them.
    /// </summary>
    static Dictionary<Guid, Guid[]> mapLatestSchemaGuidToOldSchemaGuids = new Dictionary<Guid, Guid[]>()
    {
      { ItProjectData.guid,
        new Guid[] { new Guid("FAE93AA9-468B-4F85-9617-B4573D84C954"), new Guid("83F4BFCF-373B-4C70-B830-31CA625FA8D0")} },
      { ItBase.guid,
        new Guid[] { new Guid("0FD0EE7E-AC32-4A51-B950-62DB5EEB7BB6"), new Guid("8F0262A1-4857-4A02-B3E4-F146E3284E19")} },
      { ItGeometryStorage.guid,
        new Guid[] { new Guid("00D7F780-B1EA-4CB2-A970-7A1F2FD6A30B"), new Guid("33166ADB-8F1F-4E50-B713-57CB3F2A536C")} },
      { ItConfigData.guid,
        new Guid[] { new Guid("F4C29204-8690-4B24-9AF3-25C2E22F4701"), new Guid("5E9DE7F8-0558-41F9-8830-1CAE46EA72E1")} },
      { WallPartDescriptor.guid,
        new Guid[] { new Guid("6DF788B1-26E7-43B8-A02B-1409C75F28E2"), new Guid("BF1EA47B-FE11-455E-BEA9-DB0870C93230")} },
      { FloorPartDescriptor.guid,
        new Guid[] { new Guid("B69A5F45-B5C2-4795-BE0E-CE9FB318EEF4"), new Guid("A257262E-641F-4F49-9BC3-260C5412A69B")} },
    };

    private static void updateOldEntity(Element element, Guid? guid)
    {
      removeOldEntity_internal(element, guid);
    }

    /// <summary>
    /// Looks for a public static guid property declared on the type itself, then walks up the base
    /// types. A subclass without its own property resolves to the nearest ancestor's non-empty
    /// GUID. Going past System.Object yields Guid.Empty.
    /// </summary>
    private static Guid getGuidFromClass(Type type)
    {
      if (type == null)
        return Guid.Empty;

      var staticProperty = type.GetProperty("guid", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public);
      Guid guid = Guid.Empty;
      if (staticProperty != null)
        guid = (Guid)(staticProperty.GetValue(null, null));
      if (guid == Guid.Empty)
      {
        var baseType = type.BaseType;
        guid = getGuidFromClass(baseType);
      }

      return guid;
    }

    /// <summary>
    /// Finds a schema already in memory by GUID and builds a missing one only when create is set.
    /// The name embeds the current version, e.g. InternalSchema_Data_Version_5, and is only used
    /// for new schemas.
    /// </summary>
    static Schema getSchemaSingleObject(Guid guid, bool create = false)
    {
      string name = "InternalSchema_Data_Version_" + actualVersion.ToString();

      Schema ret = Schema.ListSchemas().FirstOrDefault(temp => temp.GUID == guid);
      if (create)
        ret = ret ?? createSingleObjectSchema(guid, name);

      return ret;
    }

    
    static Schema createSingleObjectSchema(Guid guid, string name)
    {
      var schemaBuilder = getSchemaBuilder(guid, name);
      schemaBuilder.SetDocumentation("NORVIDORSingleObject");

      var retval = schemaBuilder.Finish();

      return retval;
    }

    static SchemaBuilder getSchemaBuilder(Guid guid, string name)
    {
      // Config and project-data schemas allow writing only at vendor level; all other schemas
      // allow public writing. Reading is public for every schema.
      bool specialSchema = guid == ItConfigData.guid || guid == ItProjectData.guid;
      var writeLevel = specialSchema ? AccessLevel.Vendor : AccessLevel.Public;
      var schemaBuilder = new SchemaBuilder(guid);
      schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
      schemaBuilder.SetWriteAccessLevel(writeLevel);
      schemaBuilder.SetVendorId("ZALRERIO");
      schemaBuilder.SetSchemaName(name);
      schemaBuilder.AddSimpleField(VERSIONFIELD, typeof(Int32))
                   ?.SetDocumentation("The version number of the schema of the stored data.");
      schemaBuilder.AddSimpleField(DATAFIELD, typeof(String))
                   ?.SetDocumentation("The data as XML serialized, possibly zipped and base64 coded string.");
      schemaBuilder.AddSimpleField(ZIPFIELD, typeof(bool))
                   ?.SetDocumentation("Whether or not the stored data has been zipped.");

      return schemaBuilder;
    }

    /// <summary>
    /// Returns null with zip false when the element has no valid entity of this schema, and callers
    /// treat that as no stored data.
    /// </summary>
    static string getDataFromElement(Element element, Schema schema, out bool zip)
    {
      zip = false;
      string data = null;
      var entity = element.GetEntity(schema);
      if (entity.IsValid())
      {
        var dataField = schema.GetField(DATAFIELD);
        var zipProp = schema.GetField(ZIPFIELD);

        data = entity.Get<string>(dataField);
        zip = entity.Get<bool>(zipProp);
      }

      return data;
    }

    /// <summary>
    /// Caches the result under the current GUID. The next load therefore skips the old schemas,
    /// although the entity stays under the old GUID until the next save.
    /// </summary>
    static T tryLoadOldObject<T>(Element element, Guid? guid) where T : ItBase, new()
    {
      T retval = tryLoadOldObject_internal<T>(element, guid);
      if (retval != null)
      {
        putIntoCache(element, guid.Value, retval);
      }

      return retval;
    }

    public static T tryLoadOldObject_internal<T>(this Element element, Guid? guid) where T : ItBase, new()
    {
      if (element == null)
        return null;

      if (!guid.HasValue)
        return null;

      Guid[] oldGuids;
      if (!mapLatestSchemaGuidToOldSchemaGuids.TryGetValue(guid.Value, out oldGuids))
        return null;

      Schema schema = null;
      Entity entity = null;
      // Old GUIDs are tried in order and the first schema with a valid entity wins; schema still
      // refers to that match when the fields are read below.
      foreach (var oldGuid in oldGuids)
      {
        schema = Schema.Lookup(oldGuid);
        if (schema != null)
        {
          entity = element.GetEntity(schema);
          if (entity != null)
          {
            if (entity.IsValid())
              break;
          }
        }
      }

      // If no old schema matched, entity may hold an invalid entity from a later schema, so its
      // validity is checked again here.
      if (entity == null || !entity.IsValid())
        return null;

      bool zip;
      var data = getDataFromElement(element, schema, out zip);
      if (data == null)
        return null;

      var obj = loadFromString(data, zip);

      var retval = obj as T;
      return retval;
    }

    private static void removeOldEntity_internal(Element element, Guid? guid)
    {
      if (element == null)
        return;

      if (!guid.HasValue)
        return;

      Guid[] oldGuids;
      if (!mapLatestSchemaGuidToOldSchemaGuids.TryGetValue(guid.Value, out oldGuids))
        return;

      foreach (var oldGuid in oldGuids)
      {
        var schema = Schema.Lookup(oldGuid);
        if (schema == null)
          continue;

        // Entities of old schemas without write access for the running add-in cannot be deleted
        // and are skipped.
        if (schema.WriteAccessGranted())
          element.DeleteEntity(schema);
      }
      return;
    }

    /// <summary>
    /// With zip set, the XML passes through a GZip stream and comes out as base64 text; otherwise
    /// the raw XML is read back as a string. The serializer is declared for the interface type, so
    /// concrete types go through ItDataContractResolver on both write and read.
    /// </summary>
    public static string saveToString(this IExtensibleDataObject data, ref bool zip)
    {
      CheckHelper.notNull(data);
      MemoryStream memStm = new MemoryStream();
      GZipStream memStmZip = new GZipStream(memStm, CompressionMode.Compress, false);
      var settings = new DataContractSerializerSettings
      {
        // The list of types that may occur in the object graph.
        KnownTypes = null,
        // The maximum number of complex object that the serializer will traverse.
        // We need to raise it in order to serialize more or larger objects.
        MaxItemsInObjectGraph = Int32.MaxValue,
        // Whether to ignore unknown data that may be found.
        IgnoreExtensionDataObject = false,
        // Whether to preserve references to previously serialized or deserialized object.
        PreserveObjectReferences = false,
        DataContractResolver = new ItDataContractResolver(),
        RootName = null,
        RootNamespace = null,
      };
      DataContractSerializer serializer = new DataContractSerializer(typeof(IExtensibleDataObject), settings); // type is just a dummy to get you started
      serializer.WriteObject(zip ? memStmZip : memStm, data);

      // Closing the GZip stream flushes the compressed data and its footer; without it the base64
      // text would be cut short. Closing it also closes memStm, which ToArray can still read.
      if (zip)
        memStmZip.Close();

      var ret = getStringFromStream(memStm, zip);

      return ret;
    }

		public static IExtensibleDataObject loadFromString(string data, bool zip)
    {
      // Blank input returns null before any serializer is built. The settings mirror saveToString,
      // so the same resolver handles the types.
      if (string.IsNullOrWhiteSpace(data))
        return null;

      // You must use the same Types as when you serialized it!
      var settings = new DataContractSerializerSettings
      {
        DataContractResolver = new ItDataContractResolver(),
        // The maximum number of complex object that the serializer will traverse.
        // We need to raise it in order to serialize more or larger objects.
        MaxItemsInObjectGraph = Int32.MaxValue,
        // Whether to ignore unknown data that may be found.
        IgnoreExtensionDataObject = false,
        // Whether to preserve references to previously serialized or deserialized object.
        PreserveObjectReferences = false,
        RootName = null,
        RootNamespace = null,
      };
      DataContractSerializer ser = new DataContractSerializer(typeof(IExtensibleDataObject), settings);

      var obj = readObject(data, zip, ser);

			var retval = obj as IExtensibleDataObject;

      return retval;
		}

    /// <summary>
    /// Any error while reading, such as bad base64, corrupt gzip data or malformed XML, is caught
    /// and gives null.
    /// </summary>
    static object readObject(string data, bool zip, DataContractSerializer serializer)
    {
      object ret;
      try
      {
        if (zip)
        {
          var stream = getStreamFromZipString(data);
          ret = serializer.ReadObject(stream);
        }
        else
        {
          var reader = getReaderFromString(data);
          ret = serializer.ReadObject(reader);
        }
      }
      catch(Exception ex)
      {
        ex.unused();
        ret = null;
      }

      return ret;
    }

    static Stream getStreamFromZipString(string data)
    {
      byte [] stuff = Convert.FromBase64String(data);
      var memStm = new MemoryStream(stuff);
      Stream stm = new GZipStream(memStm, CompressionMode.Decompress);

      return stm;
    }

    static XmlTextReader getReaderFromString(string data)
    {
      var stringReader = new StringReader(data);
      var reader = new XmlTextReader(stringReader);
      // Stored XML is read with DTDs rejected and no external resolver set.
      reader.DtdProcessing = DtdProcessing.Prohibit;
      reader.XmlResolver = null;

      return reader;
    }

    static string getStringFromStream(MemoryStream stream, bool zip)
    {
      var ret = zip ? getStringFromZipStream(stream) : getStringFromMemoryStream(stream);
      return ret;
    }

    static string getStringFromMemoryStream(MemoryStream stream)
    {
      // Rewinds after writing so the whole XML is read; disposing the reader also disposes the
      // stream.
      stream.Position = 0;
      using (StreamReader reader = new StreamReader(stream))
      {
        return reader.ReadToEnd();
      }
    }

    static string getStringFromZipStream(MemoryStream stream)
    {
      // ToArray copies the whole buffer whatever the position and still works after the stream has
      // been closed.
      var retval = Convert.ToBase64String(stream.ToArray());
      return retval;
    }





    #endregion

    /// <summary>
    /// For every class, erases each old schema found in memory together with all its entities in
    /// the document. Current schemas are left alone, and old schemas not in memory are skipped.
    /// </summary>
    public static void EraseOldSchemaAndAllEntities(this Document document)
    {
      foreach (var kv in mapLatestSchemaGuidToOldSchemaGuids)
      {
        var oldguids = kv.Value;
        foreach (var oldGuid in oldguids)
        {
          var oldschema = getSchemaSingleObject(oldGuid);
          if(oldschema != null)
            document.EraseSchemaAndAllEntities(oldschema);
        }
      }
    }

		//some extension methods to retrieve only the data stored inside the string reversing the storage methods above
		static PropertyInfo membersInfo = null;
		static PropertyInfo extName = null;
		static PropertyInfo extValue = null;
		static PropertyInfo extValueValue = null;
		static MethodInfo removeAt = null;
		/// <summary>
		/// Reads an unknown member that DataContractSerializer kept in an ExtensionDataObject. It
		/// walks the internal Members list, matches the entry whose Name equals name, and unwraps
		/// Value twice to reach the raw value. Returns default(T) when the member is absent, null
		/// or not castable to T. With delete set, the matched entry is removed from the list
		/// through RemoveAt.
		/// </summary>
		public static T getData<T>(this ExtensionDataObject extData, string name, bool delete = false)
		{
			if (membersInfo == null)
			{
				var type = typeof(ExtensionDataObject);
				membersInfo = type.GetProperty("Members", BindingFlags.NonPublic | BindingFlags.Instance);
				if (membersInfo == null)
					return default(T);
			}

			// The reflected property and method handles are cached in static fields after the
			// first successful lookup and reused for later calls; the entry value handle is
			// looked up again when the entry type differs.
			var members = membersInfo.GetValue(extData, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { }, null);
			if (members == null)
				return default(T);

			var enumerable = members as System.Collections.IEnumerable;
			int index = 0;
			foreach (var item in enumerable)
			{
				if (item == null)
					continue;

				var type = item.GetType();
				if (extName == null)
				{
					extName = type.GetProperty("Name", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
					if (extName == null)
						continue;
				}

				var itemName = extName.GetValue(item, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { }, null) as string;
				if (itemName == name)
				{
					if (extValue == null)
					{
						extValue = type.GetProperty("Value", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
						if (extValue == null)
							continue;
					}

					var extEntry = extValue.GetValue(item, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { }, null);
					if (extEntry == null)
						continue;

					if (extValueValue == null || extValueValue.ReflectedType != extEntry.GetType())
					{
						extValueValue = extEntry.GetType().GetProperty("Value", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
						if (extValueValue == null)
							continue;
					}

					var value = extValueValue.GetValue(extEntry, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { }, null);
					if (value == null)
					{
						return default(T);
					}

					try
					{
						// This is a direct cast, so a boxed value of another type, e.g. an int
						// read as long, throws and ends in default(T).
						var retval = (T) value;

						if (delete)
						{
							if (removeAt == null)
								removeAt = members.GetType().GetMethod("RemoveAt", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
							if (removeAt != null)
								removeAt.Invoke(members, new object[] { index });
						}

						return retval;
					}
					catch (Exception ex)
					{
						ex.unused();
					}

					return default(T);
				}

				index++;
			}

			return default(T);
		}

  }
}
