using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.ExtractorUtility
{
    /// <summary>
    /// Read-only view over a parsed index.json. Every setting is re-queried from the JSON on each
    /// access, so callers that loop should cache values they reuse.
    /// </summary>
    public class IndexJson
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #region Parsed from index.json

        public string FilePath { get; private set; }

        /// <summary>
        /// The parsed xref map.
        /// </summary>
        public Dictionary<string, string> XrefMap
        {
            get => m_xrefMap.Value;
        }

        /// <summary>
        /// The parsed property about whether to generate xref.
        /// </summary>
        public bool DefinedXref => Index.SelectToken("metadata.parameters.derivative_type.xref") != null;

        /// <summary>
        /// The parsed property about whether to suppress the generation of xref data.
        /// </summary>
        public bool SuppressedXref => Index.SelectToken("metadata.parameters.derivative_type.xref.suppressed")?.Value<bool>() ?? false;

        /// <summary>
        /// Check whether to generate xref data.
        /// </summary>
        public bool GenerateXref => !DefinedXref ? Has2DViewing || Has3DViewing : !SuppressedXref;

        /// <summary>
        /// The parsed property about whether to generate master 3d view.
        /// </summary>
        /// <returns>Default to False</returns>
        public bool GenerateMaster3DViews => Index.SelectToken("metadata.parameters.derivative_type.3dviewing.generate_master_views")?.Value<bool>() ?? false;

        /// <summary>
        /// True when derivative_type is missing or empty, or when a 2dviewing entry exists under
        /// it, even if that entry is empty.
        /// </summary>
        public bool Has2DViewing => this.HasAllViewing || Index.SelectToken("metadata.parameters.derivative_type.2dviewing") != null;

        public bool Has3DViewing => this.HasAllViewing || Index.SelectToken("metadata.parameters.derivative_type.3dviewing") != null;

        /// <summary>
        /// An absent or empty derivative_type means "produce every output", so both viewing checks
        /// and the xref default follow from it.
        /// </summary>
        public bool HasAllViewing
        {
            get
            {
                var token = Index.SelectToken("metadata.parameters.derivative_type");
                // return true by default
                return token == null || JToken.DeepEquals(token, new JObject());
            }
        }

        /// <summary>
        /// Unlike most flags here, this one defaults to true when the key is absent.
        /// </summary>
        public bool GenerateAECModelData => Index.SelectToken("metadata.parameters.derivative_type.3dviewing.aec_model_data")?.Value<bool>() ?? true;

        public bool GenerateDesignDescription => Index.SelectToken("metadata.parameters.derivative_type.3dviewing.design_description")?.Value<bool>() ?? true;

        public bool GeneratePropertyDB
        {
            get
            {
                return PropertyDbStorageType == PropertyDbStorageType.Sqlite;
            }
        }

        /// <summary>
        /// Only honoured for AIM storage. The 3dviewing setting wins over the property_db one, so
        /// an explicit false under 3dviewing overrides true under property_db.
        /// </summary>
        public bool ForceFullPropertyDbExport
        {
            get
            {
                bool isAIM = PropertyDbStorageType == PropertyDbStorageType.AIM;

                if (isAIM)
                {
                    var option_a = Index.SelectToken("metadata.parameters.derivative_type.3dviewing.force_full_export")?.Value<bool>();
                    var option_b = Index.SelectToken("metadata.parameters.derivative_type.property_db.force_full_export")?.Value<bool>();

                    return option_a ?? option_b ?? false;
                }

                return false;
            }
        }

        /// <summary>
        /// The __defaults__ camel-case key takes precedence. The lower-case hubid key is read only
        /// when the first is missing or null.
        /// </summary>
        public string HubId => Index.SelectToken("metadata.parameters.derivative_type.__defaults__.hubId")?.Value<string>() ?? Index.SelectToken("metadata.parameters.derivative_type.hubid")?.Value<string>();

        public string ProjectId => Index.SelectToken("metadata.parameters.derivative_type.__defaults__.projectId")?.Value<string>() ?? Index.SelectToken("metadata.parameters.derivative_type.projectid")?.Value<string>();

        public string LineageUrn
        {
            get
            {
                // The root id is matched against the id of each designObject, compared as text.
                // When no root id is given, the first design object's lineage is used.
                var rootId = Index.SelectToken("metadata.parameters.from.designDescription.designGraphs[0].rootIds[0]")?.Value<string>();
                if (string.IsNullOrEmpty(rootId)) return Index.SelectToken("metadata.parameters.from.designDescription.designGraphs[0].designObjects[0].lineage")?.Value<string>();
                var result = (Index.SelectToken("metadata.parameters.from.designDescription.designGraphs[0].designObjects") as JArray)?
                    .FirstOrDefault(o => o.SelectToken("id")?.Value<string>() == rootId)?.SelectToken("lineage")?.Value<string>();
                return result;
            }
        }

        public string Region => Index.SelectToken("metadata.parameters.upload.region")?.Value<string>();

        /// <summary>
        /// The full version URN of the source model.
        /// </summary>
        public string VersionUrn => Index.SelectToken("metadata.parameters.from.designDescription.designGraphs[0].designObjects[0].about")?.Value<string>();

        /// <summary>
        /// The version of the source model, or null if it is not set.
        /// </summary>
        public int? Version => Index.SelectToken("metadata.parameters.from.designDescription.designGraphs[0].designObjects[0].version")?.Value<int>();

        /// <summary>
        /// This value specifies whether the source file was a zip file or not, or null if it is not set.
        /// </summary>
        public bool? IsZipped => Index.SelectToken("metadata.parameters.from.designDescription.designGraphs[0].designObjects[0].zipped")?.Value<bool>();

        /// <summary>
        /// Allowed lineage URN prefixes per environment. GetModelId returns null for any
        /// environment not listed here.
        /// </summary>
        private static readonly Dictionary<EnvironmentCode, string[]> LineageUrnPrefixMap = new Dictionary<EnvironmentCode, string[]>()
        {
             { EnvironmentCode.Stg, new string[] { "urn:jalranix.wipstg:dm.lineage", "urn:jalranix.wipbimemeastg:dm.lineage"} },
             { EnvironmentCode.Prod, new string[] { "urn:jalranix.wipprod:dm.lineage", "urn:jalranix.wipemea:dm.lineage"} }
        };

        /// <summary>
        /// Returns the text after the last ':' of the lineage URN, and only when the part before it
        /// matches an allowed prefix, ignoring case. For example, "urn:jalranix.wipprod:dm.lineage:abc"
        /// under Prod gives "abc".
        /// </summary>
        public string GetModelId(EnvironmentCode env)
        {
            if (string.IsNullOrEmpty(LineageUrn) || !LineageUrnPrefixMap.ContainsKey(env))
            {
                return null;
            }

            var lineageUrn = LineageUrn;
            // A lineage URN with no ':' gives -1 here, and the Substring call below would then
            // throw.
            var lastSplitPosition = lineageUrn.LastIndexOf(':');
            var lineageUrnPrefix = lineageUrn.Substring(0, lastSplitPosition);
            if (!LineageUrnPrefixMap[env].Contains(lineageUrnPrefix, StringComparer.InvariantCultureIgnoreCase))
            {
                return null;
            }

            return lineageUrn.Substring(lastSplitPosition + 1);
        }

        /// <summary>
        /// The parsed storage type of the property database.
        /// </summary>
        public PropertyDbStorageType PropertyDbStorageType
        {
            get
            {
                // pdb defaults to true and aim to false, so a missing properties_data gives
                // Sqlite. When both are true, AIM wins.
                var pdb = Index.SelectToken("metadata.parameters.derivative_type.properties_data.pdb")?.Value<bool>() ?? true;
                var aim = Index.SelectToken("metadata.parameters.derivative_type.properties_data.aim")?.Value<bool>() ?? false;

                if (!pdb && !aim)
                {
                    return PropertyDbStorageType.None;
                }
                if (aim)
                {
                    return PropertyDbStorageType.AIM;
                }

                return PropertyDbStorageType.Sqlite;
            }
        }

        /// <summary>
        /// The parsed seed file setting.
        /// </summary>
        public string Seed => Index.SelectToken("metadata.parameters.seed")?.Value<string>();

        /// <summary>
        /// The parsed property about whether to generate extended Revit property database.
        /// </summary>
        public bool GenerateExtendedPropertyDB => Index.SelectToken("metadata.parameters.derivative_type.metadata.extended_properties")?.Value<bool>() ?? false;

        /// <summary>
        /// The parsed property about whether to generate extensible Revit AECDM geometry.
        /// </summary>
        public bool ExtractAECDMGeometry => Index.SelectToken("metadata.parameters.derivative_type.properties_data.geometry")?.Value<bool>() ?? false;

        /// <summary>
        /// The parsed property about whether to generate extended IFC AECDM geometry.
        /// </summary>
        public bool ExtractAECDMGeometryIfc => Index.SelectToken("metadata.parameters.derivative_type.properties_data.ifc-geometry")?.Value<bool>() ?? false;

        /// <summary>
        /// The parsed property about whether to generate topology metadata.
        /// </summary>
        public bool GenerateTopologyMetadata => Index.SelectToken("metadata.parameters.derivative_type.3dviewing.topology_metadata")?.Value<bool>() ?? false;

        /// <summary>
        /// Parse view Ids from a path. The view Ids are either in the form of Element Ids, or Unique Ids.
        /// </summary>
        /// <param name="path">The JSon path to the array of the view Ids.</param>
        /// <param name="isUniqueId">True if the parse is for unique ids; false if parse for element ids.</param>
        /// <returns>The parsed view Ids.</returns>
        private IEnumerable<ElementIdOrUniqueId> ParseViewIds(string path, bool isUniqueId)
        {
            // Returns null, not an empty sequence, when the path does not point to an array.
            // MergeIds relies on this to tell "not specified" apart from "empty".
            Check.IsNotNull(path, nameof(path));

            if (Index.SelectToken(path) is JArray tokens)
            {
                Check.IsNotNull(tokens, nameof(tokens));
                IList<ElementIdOrUniqueId> viewIds = new List<ElementIdOrUniqueId>();
                foreach (var token in tokens)
                {
                    ElementIdOrUniqueId id = null;
                    // A unique-id parse accepts only strings, and an element-id parse accepts only
                    // integers or [high, low] pairs. Any other token is logged and skipped.
                    if (isUniqueId && token.Type == JTokenType.String)
                    {
                        id = new ElementIdOrUniqueId(token.Value<string>());
                    }
                    else if (!isUniqueId)
                    {
                        // check whether it is a int64 or int32.
                        if (token.Type == JTokenType.Array)
                        {
                            var array = token as JArray;
                            Check.AreEqual(array.Count, 2, "Invalid int64 format, should be an array with 2 int32.");
                            // Joins two 32-bit halves into one 64-bit id. For example, [1, 5]
                            // gives (1 << 32) | 5 = 4294967301. A negative low half would
                            // sign-extend and overwrite the high bits.
                            id = new ElementIdOrUniqueId((((long)array[0].Value<long>()) << 32) | array[1].Value<long>());
                        }
                        else if (token.Type == JTokenType.Integer)
                        {
                            id = new ElementIdOrUniqueId(token.Value<long>());
                        }
                    }

                    if (id != null)
                    {
                        viewIds.Add(id);
                    }
                    else
                    {
                        log.Error(string.Format("Invalid view {0}id: {1}", isUniqueId ? "unique " : "", token));
                    }

                }
                // Duplicates are removed using ElementIdOrUniqueId's own equality.
                return viewIds.Distinct();
            }

            return null;
        }

        /// <summary>
        /// Merge two collections of ID's.
        /// </summary>
        /// <param name="idListA">One collection.</param>
        /// <param name="idListB">The other collection.</param>
        /// <returns>A new collection with the unique ID's merged.</returns>
        private IEnumerable<ElementIdOrUniqueId> MergeIds(IEnumerable<ElementIdOrUniqueId> idListA, IEnumerable<ElementIdOrUniqueId> idListB)
        {
            // Null only when neither list was specified. A single present list, even an empty one,
            // yields a non-null result.
            if (idListA == null && idListB == null) return null;
            IEnumerable<ElementIdOrUniqueId> idList = new List<ElementIdOrUniqueId>();
            if (idListA != null) idList = idList.Concat(idListA);
            if (idListB != null) idList = idList.Concat(idListB);
            return idList.Distinct();
        }

        /// <summary>
        /// Get all the selected View 3d Ids to export. The Ids are specified by element id and/or element unique id.
        /// </summary>
        public IEnumerable<ElementIdOrUniqueId> Selected3DViewIdsToExport
        {
            get
            {
                var viewIds = ParseViewIds("metadata.parameters.derivative_type.3dviewing.view_ids", false);
                var viewUniqueIds = ParseViewIds("metadata.parameters.derivative_type.3dviewing.view_unique_ids", true);

                return MergeIds(viewIds, viewUniqueIds);
            }
        }

        public IEnumerable<ElementIdOrUniqueId> Selected2DViewIdsToExport
        {
            get
            {
                var viewIds = ParseViewIds("metadata.parameters.derivative_type.2dviewing.view_ids", false);
                var viewUniqueIds = ParseViewIds("metadata.parameters.derivative_type.2dviewing.view_unique_ids", true);

                return MergeIds(viewIds, viewUniqueIds);
            }
        }

        public bool F2D => Index.SelectToken("metadata.parameters.derivative_type.2dviewing.f2d")?.Value<bool>() ?? false;

        public string UserId => Index.SelectToken("metadata.parameters.derivative_type.__defaults__.context.user")?.Value<string>()
                                    ?? Index.SelectToken("owner.user")?.Value<string>();

        public string ServiceId => Index.SelectToken("metadata.parameters.derivative_type.__defaults__.context.service")?.Value<string>()
                                    ?? Index.SelectToken("owner.service")?.Value<string>();

        #endregion

        #region Loaded in constructors

        private JToken Index { get; }
        private readonly Lazy<Dictionary<string, string>> m_xrefMap;

        /// <summary>
        /// Load and parse the index.json file.
        /// </summary>
        /// <param name="path">The path of the index.json file.</param>
        /// <returns>A newly created IndexJson instance.</returns>
        public static IndexJson LoadFrom(string path)
        {
            // A missing file or an empty path yields an empty index, so every setting falls back
            // to its default instead of throwing.
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return new IndexJson();

            using (var reader = new StreamReader(path))
            {
                using (var jsonReader = new JsonTextReader(reader))
                {
                    // A JSON root that is not an object becomes null through the "as" cast, and
                    // the constructor then replaces it with an empty object.
                    return new IndexJson(JToken.Load(jsonReader) as JObject)
                    {
                        FilePath = path
                    };
                }
            }
        }

        /// <summary>
        /// Parse the json content passed in.
        /// </summary>
        /// <param name="json">The json content string.</param>
        /// <returns>A newly created IndexJson instance.</returns>
        public static IndexJson Parse(string json)
        {
            if (string.IsNullOrEmpty(json)) return new IndexJson();

            return new IndexJson(JToken.Parse(json) as JObject);
        }

        /// <summary>
        /// Constructor with no parameters.
        /// </summary>
        public IndexJson()
        {
            Index = new JObject();
            // The xref map is built on first access. It reads Index at that time, so it sees the
            // value the derived constructor assigns.
            m_xrefMap = new Lazy<Dictionary<string, string>>(TransformXrefMap);
        }

        /// <summary>
        /// Constructor takes a JObject constructed from the json content.
        /// </summary>
        /// <param name="index">The JObject constructed from a json file.</param>
        public IndexJson(JObject index) : this()
        {
            Index = index ?? new JObject();
        }

        #endregion

        /// <summary>
        /// Check whether the export format is enabled.
        /// </summary>
        /// <param name="exportFormat">The export format, e.g. directModel.</param>
        /// <returns>Return true if it is enabled; false is not.</returns>
        public bool IsExportFormatEnabled(string exportFormat)
        {
            var enabled = false;
            // Entries of export.to may be objects with a "type" or bare strings. Both forms are
            // matched case-insensitively.
            if (Index.SelectToken("metadata.parameters.derivative_type.export.to") is JArray jToken)
            {
                enabled = jToken
                    .Any(token => token.SelectToken("type") != null && string.Equals(token.SelectToken("type").Value<string>(), exportFormat, StringComparison.OrdinalIgnoreCase));
                if (!enabled)
                {
                    enabled = jToken.Any(token => token.Type == JTokenType.String
                                                             && string.Equals(token.Value<string>(), exportFormat, StringComparison.OrdinalIgnoreCase));
                }
            }

            return enabled;
        }

        /// <summary>
        /// Gets the export option.
        /// </summary>
        /// <param name="exportOptionKey">The export option key.</param>
        /// <returns>The option value, or null if it is not set.</returns>
        public string ExportOption(string exportOptionKey)
        {
            string exportOption = null;
            if (Index.SelectToken("metadata.parameters.derivative_type.export.to") is JArray jToken && jToken.Count > 0)
            {
                for (int i = 0; i < jToken.Count; i++)
                {
                    // The first export.to entry that has this advanced option wins. direct_params
                    // is consulted only if no entry has it, and only when its value is a string.
                    if (jToken[i]?.SelectToken($"advanced.{exportOptionKey}") is JToken exportOptionToken)
                    {
                        exportOption = exportOptionToken.Value<string>();
                        break;
                    }
                }
            }

            if (exportOption == null &&
                Index.SelectToken($"metadata.parameters.direct_params.{exportOptionKey}") is JToken paramToken &&
                paramToken.Type == JTokenType.String)
            {
                exportOption = paramToken.Value<string>();
            }

            return exportOption;
        }

        #region XrefMap related

        private JToken GetXrefMapToken()
        {
            return Index.SelectToken("metadata.xrefMap");
        }

        private Dictionary<string, string> TransformXrefMap()
        {
            var result = new Dictionary<string, string>();
            var xrefMapToken = GetXrefMapToken();
            if (xrefMapToken == null) return result;

            // Only scalar properties are kept. A duplicate name throws inside Add, is logged, and
            // the first value is kept.
            foreach (var token in xrefMapToken)
            {
                if (token is JProperty p)
                {
                    try
                    {
                        if (p?.Value is JValue v)
                        {
                            result.Add(p.Name, v.Value<string>());
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Warn($"Failed to get the JProperty with name: {p?.Name}.", ex);
                    }
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Creates a readonly JSON text representation from the loaded JSON file
        /// </summary>
        /// <returns>Returns a json string of the loaded index.json after preparsing</returns>
        public override string ToString()
        {
            return Index.ToString(Formatting.None);
        }
    }
}
