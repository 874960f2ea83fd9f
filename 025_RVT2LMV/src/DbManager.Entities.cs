using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.ExtractorUtility;
using Autodesk.RevitExtractor.Data;
using pdb;

namespace RVT2LMV
{
    unsafe public partial class DbManager
    {
        // Element flags kept in m_elementFlagMap until ExportElementsFlags writes them.
        private const int efElementType = 1;
        /// <summary>
        /// A bitmask: a view-specific type gets 1 | 2 = 3.
        /// </summary>
        private const int efViewSpecific = 2;

        /// <summary>
        /// A property database for doc, written to dbPath. A null filter exports every element.
        /// </summary>
        public DbManager(Document doc, string rvtPath, string dbPath, string indexJsonPath,
            IParamDefManager paramDefManager, IPropertyProvider propertyProvider,
            ElementFilter filter, bool exportInstanceofAttr, bool extendedProperties)
        {
            // Only doc and paramDefManager are required. propertyProvider and filter may be null,
            // as the shorter constructor passes.
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }
            if (paramDefManager == null)
            {
                throw new ArgumentNullException("paramDefManager");
            }

            m_doc = doc;
            m_rvtPath = rvtPath;
            m_dbPath = dbPath;
            m_indexJsonPath = indexJsonPath;
            m_paramDefManager = paramDefManager;
            m_propertyProvider = propertyProvider;
            m_filter = filter;
            m_exportInstanceofAttr = exportInstanceofAttr;
            m_extendedProperties = extendedProperties;
            // Units are read once here and used for the whole export.
            m_units = doc.GetUnits();
            m_childParentMap = new Dictionary<ElementId, ElementId>();
            m_reInst = new RvtExtractorUtils.REUtils();

            // The table is built over m_pDB, so the database has to exist first.
            m_pDB = Module1.ConstructPropertyDatabase((PropertyDatabase*)Module1.@new(8UL));
            m_pTable = Module1.ConstructPropertyTable((PropertyTable*)Module1.@new(96UL), m_pDB);
            m_elemCategoryTb = Module1.NewTable<std.StringTable>();
            m_famNameTb = Module1.NewTable<std.StringTable>();
            m_propKeyMap = Module1.NewTable<std.PropertyKeyMap>();
            m_linkedDocMap = Module1.NewTable<std.LinkedDocumentMap>();
            m_elementFlagMap = Module1.NewTable<std.ElementFlagMap>();
        }

        /// <summary>
        /// Defaults: no property provider, no filter, instanceof links on, extended properties off.
        /// </summary>
        public DbManager(Document doc, string rvtPath, string dbPath, string indexJsonPath, IParamDefManager paramDefManager)
            : this(doc, rvtPath, dbPath, indexJsonPath, paramDefManager, null, null, true, false)
        {
        }

        /// <summary>
        /// Exports the document's elements, then the elements of each loaded linked model under the
        /// link instance that places it, in one transaction.
        /// </summary>
        public virtual void Export()
        {
            BeginTransaction();
            // The finally block commits even when export throws, and the exception still
            // propagates.
            try
            {
                ExportDataFromDoc(m_doc);

                // ToList takes a snapshot of the link instances before any export work begins.
                foreach (RevitLinkInstance link in new FilteredElementCollector(m_doc).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>().ToList())
                {
                    Document linkDocument = link.GetLinkDocument();
                    // A link that is not loaded has no document. It is skipped and added to
                    // neither link list.
                    if (linkDocument == null)
                    {
                        continue;
                    }

                    // Set only while this link's elements are being exported.
                    m_RevitLinkInstance = link;
                    m_linkedDocs.Add(link);
                    m_linkedDocInfo.Add(new ModelInformation { ModelName = linkDocument.Title });
                    // ElementIds are per document, so each link starts with a fresh nesting map.
                    // This keeps entries from the host or an earlier link from matching.
                    m_childParentMap = new Dictionary<ElementId, ElementId>();
                    ExportLinkedModelData(linkDocument);
                    m_RevitLinkInstance = null;
                }
            }
            finally
            {
                CommitTransaction();
            }
            // Keeps this object reachable until the native calls above return, since they are
            // given only raw pointers from its fields.
            GC.KeepAlive(this);
        }

        public virtual void Save()
        {
            Module1.SavePropertyDatabase(m_pDB, m_dbPath);
            GC.KeepAlive(this);
        }

        public virtual Int64 FindEntityId(string uniqueId)
        {
            // 0 means the unique id has no entity. Every caller here treats it that way.
            Int64 entId = Module1.PropertyTable_FindEntity(m_pTable, uniqueId);
            GC.KeepAlive(this);
            return entId;
        }

        /// <summary>
        /// Records that the element shows in the view; repeating the same pair adds nothing.
        /// </summary>
        public virtual void AddViewableToElement(string viewUniqueId, string elemUniqueId)
        {
            Int64 entId = FindEntityId(elemUniqueId);
            // An element with no entity yet records nothing and is not cached, so a later call can
            // still add the pair.
            if (entId == 0)
            {
                return;
            }

            // The NUL separator keeps pairs such as ("ab","c") and ("a","bc") apart, as long as
            // the ids contain no NUL.
            string key = elemUniqueId + "\0" + viewUniqueId;
            if (m_viewableMapCache.ContainsKey(key))
            {
                return;
            }
            m_viewableMapCache[key] = viewUniqueId;

            Int64 attrId = Module1.PropertyTable_AddAttribute(m_pTable, "__viewable_in__", "viewable_in", "", AttributeType.String, 0);
            Module1.PropertyTable_AddValue(m_pTable, entId, attrId, viewUniqueId);
            GC.KeepAlive(this);
        }

        private bool IsPropertiesAlreadyAdded(string idOfElem)
        {
            return FindEntityId(idOfElem) != 0;
        }

        /// <summary>
        /// The document itself is the root entity: its title and path.
        /// </summary>
        private void ExportExtraMetadata(Document doc)
        {
            m_rootEntId = Module1.PropertyTable_AddEntity(m_pTable, "doc:" + doc.Title);
            AddStringProperty(m_rootEntId, "__name__", "name", doc.Title);
            // Uses the given path first, then the document's path, then an empty string.
            AddStringProperty(m_rootEntId, "__document__", "path", m_rvtPath ?? doc.PathName ?? string.Empty);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Maps each nested family instance to the instance it is nested in.
        /// </summary>
        private void CacheNestedFamilyRelationship(Document doc)
        {
            using (FilteredElementCollector collector = new FilteredElementCollector(doc))
            {
                foreach (FamilyInstance instance in collector.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>())
                {
                    // Only nested instances have a valid SuperComponentId. A top-level instance is
                    // not mapped.
                    if (instance.SuperComponentId != null && instance.SuperComponentId != ElementId.InvalidElementId)
                    {
                        m_childParentMap[instance.Id] = instance.SuperComponentId;
                    }
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// An element of a linked model, stored under its global id.
        /// </summary>
        private void ExportLinkedModelData(Document linkDocument, Element elem)
        {
            AddElementToDB(linkDocument, elem, false);
        }

        /// <summary>
        /// Writes an entity for the element: its name, category, parent, type and parameters.
        /// </summary>
        private void AddElementToDB(Document doc, Element elem, Int64 parentEntId, bool isLinkPrototypeDocument)
        {
            // This same id is the key in the flag map, which lets ExportElementsFlags find the
            // entity again.
            string idOfElem = CalculateElementUqniueIdInPropertyDatabase(elem, isLinkPrototypeDocument);
            Int64 entId = Module1.PropertyTable_AddEntity(m_pTable, idOfElem);

            AddStringProperty(entId, "__name__", "name", elem.Name);
            if (elem.Category != null)
            {
                AddStringProperty(entId, "__category__", "Category", elem.Category.Name);
            }
            // A parentEntId of 0 means no parent, and no parent link is written.
            if (parentEntId != 0)
            {
                Int64 parentAttr = Module1.PropertyTable_AddAttribute(m_pTable, "__parent__", "parent", "", AttributeType.DbKey, 0);
                Module1.PropertyTable_AddValue(m_pTable, entId, parentAttr, parentEntId);
                m_counterRelationship++;
            }

            bool isType = elem is ElementType;
            // The type is exported before the link is written, then looked up under the same id
            // scheme. If no type entity is found, no instanceof link is written.
            if (m_exportInstanceofAttr && !isType && elem.GetTypeId() != ElementId.InvalidElementId)
            {
                Element type = doc.GetElement(elem.GetTypeId());
                if (type != null)
                {
                    AddElementToDB(doc, type, isLinkPrototypeDocument);
                    Int64 typeEntId = FindEntityId(CalculateElementUqniueIdInPropertyDatabase(type, isLinkPrototypeDocument));
                    if (typeEntId != 0)
                    {
                        Int64 typeAttr = Module1.PropertyTable_AddAttribute(m_pTable, "__instanceof__", "instanceof_objid", "", AttributeType.DbKey, 0);
                        Module1.PropertyTable_AddValue(m_pTable, entId, typeAttr, typeEntId);
                    }
                }
            }

            List<KeyValuePair<Parameter, int>> paramAndFlagsList = new List<KeyValuePair<Parameter, int>>();
            // Sorting by definition name with ordinal comparison keeps the attribute order the
            // same across runs and cultures.
            foreach (Parameter param in elem.Parameters.OrderBy(p => p.Definition.Name, StringComparer.Ordinal))
            {
                paramAndFlagsList.Add(new KeyValuePair<Parameter, int>(param, GetParameterFlags(param)));
            }
            ExportProperties(entId, isType ? "Type" : "Instance", paramAndFlagsList);

            // For example, a view-specific instance gives 2, and a model instance gives 0, which
            // is not stored.
            int flags = (isType ? efElementType : 0) | (elem.OwnerViewId != ElementId.InvalidElementId ? efViewSpecific : 0);
            if (flags != 0)
            {
                Module1.TableSet(m_elementFlagMap, idOfElem, flags);
            }

            if (isType)
            {
                m_counterElementType++;
            }
            else
            {
                m_counterElement++;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Writes one parameter's value under its group and English name; a parameter without a
        /// value or definition writes nothing.
        /// </summary>
        private void ExportParameterValue(Int64 entId, Parameter param, DefinitionProxy paramDef, String typeName, int flags)
        {
            // Nothing is written or counted for a missing parameter, a missing definition or an
            // empty value.
            if (param == null || paramDef == null || !param.HasValue)
            {
                return;
            }

            object value;
            AttributeType type;
            switch (param.StorageType)
            {
                case StorageType.Double:
                    value = param.AsDouble();
                    type = AttributeType.Double;
                    break;
                case StorageType.Integer:
                    value = param.AsInteger();
                    type = AttributeType.Integer;
                    break;
                case StorageType.String:
                    // A null string is stored as an empty string.
                    value = param.AsString() ?? string.Empty;
                    type = AttributeType.String;
                    break;
                case StorageType.ElementId:
                    ElementId id = param.AsElementId();
                    // Stored as the referenced element's name when it resolves in the parameter's
                    // own document, otherwise as the id's number in text.
                    Element target = param.Element != null && param.Element.Document != null ? param.Element.Document.GetElement(id) : null;
                    value = target != null ? target.Name : RevitIdUtils.ElementIdToInt64(id).ToString();
                    type = AttributeType.String;
                    break;
                default:
                    // Any other storage type writes nothing and is not counted.
                    return;
            }

            string name = GetEnglishName(param.Id, paramDef);
            string displayName = GetLocalizedName(param.Id, paramDef);
            string group = GetGroupName(param.Id, paramDef);
            // The attribute is keyed by group and English name. The localized name is used only
            // for display.
            Int64 attrId = Module1.PropertyTable_AddAttribute(m_pTable, group, name, displayName, type, flags);
            Module1.PropertyTable_AddValue(m_pTable, entId, attrId, value);

            m_counterParameter++;
            if (IsUserLocalDefinedParameter(param))
            {
                m_counterUserLocalDefinedParameter++;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Links the family instance to the nested instance entId: tagSubName on the host, tagParentName
        /// on the nested one.
        /// </summary>
        private void AddCrossLink(Document doc, ElementId famInstanceId, Int64 entId, string tagSubName, string tagParentName)
        {
            Element host = doc.GetElement(famInstanceId);
            Int64 hostEntId = FindEntityId(GetElementUniqueId(host));
            // If either entity is missing, neither direction of the link is written.
            if (hostEntId == 0 || entId == 0)
            {
                return;
            }

            // The link is written in both directions but counted once.
            Int64 subAttr = Module1.PropertyTable_AddAttribute(m_pTable, "__relationship__", tagSubName, tagSubName, AttributeType.DbKey, 0);
            Module1.PropertyTable_AddValue(m_pTable, hostEntId, subAttr, entId);
            Int64 parentAttr = Module1.PropertyTable_AddAttribute(m_pTable, "__relationship__", tagParentName, tagParentName, AttributeType.DbKey, 0);
            Module1.PropertyTable_AddValue(m_pTable, entId, parentAttr, hostEntId);
            m_counterRelationship++;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Writes the flags gathered for the elements and empties the map.
        /// </summary>
        private void ExportElementsFlags()
        {
            foreach (KeyValuePair<string, object> entry in Module1.TableEntries(m_elementFlagMap))
            {
                // An entry whose entity no longer exists is skipped, and the clear below drops it.
                Int64 entId = FindEntityId(entry.Key);
                if (entId == 0)
                {
                    continue;
                }
                Int64 attrId = Module1.PropertyTable_AddAttribute(m_pTable, "__internal__", "flags", "", AttributeType.Integer, 0);
                Module1.PropertyTable_AddValue(m_pTable, entId, attrId, (int)entry.Value);
            }
            // Cleared so that a later call does not write the same flags again.
            Module1.ClearFlagMap((std.FlagMapBase*)m_elementFlagMap);
            GC.KeepAlive(this);
        }

        private void AddStringProperty(Int64 entId, string category, string name, string value)
        {
            Int64 attrId = Module1.PropertyTable_AddAttribute(m_pTable, category, name, "", AttributeType.String, 0);
            // A null value is stored as an empty string.
            Module1.PropertyTable_AddValue(m_pTable, entId, attrId, value ?? string.Empty);
        }
    }
}
