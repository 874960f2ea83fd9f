// Stand-in for the host API's steel fabrication layer (Autodesk.Revit.DB.Steel): the host side of
// an attached steel model - which element stands for which steel object and with which material,
// the undo items of steel changes, the temporary geometry of regenerated steel elements and its
// generation history, and the graphics of a steel object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Autodesk.Revit.DB.Steel
{
    /// <summary>The kinds of steel objects the host has default materials for.</summary>
    public enum GeomObjectType { kBeam = 0, kPlate, kBolt, kWeld, kAnchor, kShearStud, kConcrete }

    public class SteelModelManager
    {
        private static readonly SteelModelManager s_instance = new SteelModelManager();
        private readonly ConditionalWeakTable<Document, SteelElementTempGeometryContainer> m_containers = new ConditionalWeakTable<Document, SteelElementTempGeometryContainer>();
        /// <summary>The undo items created for steel changes, per document.</summary>
        public readonly List<(Document doc, Guid item)> UndoItems = new List<(Document, Guid)>();

        public static SteelModelManager GetInstance() => s_instance;

        /// <summary>Whether this process owns the model's data (a stand-alone host always does).</summary>
        public bool IsPrimaryProcess() => true;

        /// <summary>Whether secondary processes still hold steel task data for the document (none here).</summary>
        public bool IsAnySteelTaskSecondaryData(Document doc) => false;

        public void CreateSteelElementsUndoItem(Document doc, Guid undoItemId) => UndoItems.Add((doc, undoItemId));

        public SteelElementTempGeometryContainer GetSteelElementTempGeometryContainer(Document doc) => m_containers.GetValue(doc, d => new SteelElementTempGeometryContainer());
    }

    /// <summary>The fabrication data of a host element: the unique id of its steel object and the external ids it refers to.</summary>
    public partial class SteelElementProperties
    {
        private static readonly ConditionalWeakTable<Element, SteelElementProperties> s_props = new ConditionalWeakTable<Element, SteelElementProperties>();
        private static readonly ConditionalWeakTable<Document, Dictionary<string, ElementId>> s_materials = new ConditionalWeakTable<Document, Dictionary<string, ElementId>>();

        public Guid UniqueID { get; set; }
        /// <summary>The unique ids of other steel objects this element's data refers to.</summary>
        public List<Guid> ExternalUniqueIds { get; } = new List<Guid>();

        /// <summary>The element's fabrication data (null when it has none).</summary>
        public static SteelElementProperties GetSteelElementProperties(Element element) => element != null && s_props.TryGetValue(element, out SteelElementProperties p) ? p : null;

        /// <summary>Gives the element fabrication data for the steel object with the given unique id.</summary>
        public static SteelElementProperties AddFabricationInformationForRevitElements(Element element, Guid uniqueId)
        {
            SteelElementProperties p = s_props.GetValue(element, e => new SteelElementProperties());
            p.UniqueID = uniqueId;
            return p;
        }

        public static Guid GetFabricationUniqueID(Element element) => GetSteelElementProperties(element)?.UniqueID ?? Guid.Empty;

        public void UpdateExternalUniqueIdsAfterPaste(IDictionary<Guid, Guid> oldToNew)
        {
            for (int i = 0; i < ExternalUniqueIds.Count; i++)
                if (oldToNew.TryGetValue(ExternalUniqueIds[i], out Guid n))
                    ExternalUniqueIds[i] = n;
        }

        private static Dictionary<string, ElementId> Materials(Document doc) => s_materials.GetValue(doc, d => new Dictionary<string, ElementId>());

        /// <summary>Registers a host material as one the steel model uses, under its unique id.</summary>
        public static void RegisterMaterial(Document doc, ElementId materialId, string uniqueId) => Materials(doc)[uniqueId] = materialId;

        public static ElementId GetRevitMaterialId(Document doc, string uniqueId) => Materials(doc).TryGetValue(uniqueId ?? "", out ElementId id) ? id : ElementId.InvalidElementId;

        public static IList<ElementId> GetAllRevitMaterialsIds(Document doc) => Materials(doc).Values.Distinct().ToList();

        /// <summary>The steel material name a host material maps to (its name when registered, else "").</summary>
        public static string GetExternalMaterial(Document doc, ElementId materialId)
        {
            if (!Materials(doc).ContainsValue(materialId))
                return "";
            return doc.GetElement(materialId)?.Name ?? "";
        }
    }

    /// <summary>The generation history of a steel element's geometry, as bytes.</summary>
    public class SteelElementGeometryHistoryData
    {
        private readonly Guid m_guid;
        private byte[] m_history = new byte[0];

        public SteelElementGeometryHistoryData(Guid guid) { m_guid = guid; }

        public Guid GetGuid() => m_guid;
        public int GetGeometryGenerationHistorySize() => m_history.Length;
        public void GetGeometryGenerationHistory(IntPtr buffer) => Marshal.Copy(m_history, 0, buffer, m_history.Length);

        public void SetGeometryGenerationHistory(IntPtr buffer, int size)
        {
            m_history = new byte[size];
            Marshal.Copy(buffer, m_history, 0, size);
        }
    }

    /// <summary>The graphics of a steel element at the three detail levels.</summary>
    public class SteelElementGeometryData
    {
        public SteelElementGeometryData(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public IList<GeometryObject> Fine { get; private set; }
        public IList<GeometryObject> Medium { get; private set; }
        public IList<GeometryObject> Coarse { get; private set; }
        public Transform Transform { get; private set; }

        public void SetGraphics(IList<GeometryObject> fine, IList<GeometryObject> medium, IList<GeometryObject> coarse, Transform transform)
        {
            Fine = fine; Medium = medium; Coarse = coarse; Transform = transform;
        }
    }

    /// <summary>The geometry regenerated in one commit, kept until the graphics are refreshed.</summary>
    public class SteelElementTempGeometryContainer
    {
        public Dictionary<Guid, SteelElementGeometryData> Geometry { get; } = new Dictionary<Guid, SteelElementGeometryData>();
        public Dictionary<Guid, SteelElementGeometryHistoryData> History { get; } = new Dictionary<Guid, SteelElementGeometryHistoryData>();

        public void Reset() { Geometry.Clear(); History.Clear(); }
        public SteelElementGeometryData AddGeometryData(Guid guid) => Geometry[guid] = new SteelElementGeometryData(guid);
        public SteelElementGeometryHistoryData AddGeometryHistoryData(Guid guid) => History[guid] = new SteelElementGeometryHistoryData(guid);
    }

    /// <summary>
    /// Graphics of steel objects. The stand-in has no solid modeller: an object has no geometry
    /// objects; its graphical data records the object's handle and unique id.
    /// </summary>
    public static class SteelGraphicsUtilities
    {
        public static GraphicsGenerationDataHistory GetGraphics(Document doc, AdvanceSteel.CADAccess.FilerObject obj, out IList<GeometryObject> fine, out IList<GeometryObject> medium, out IList<GeometryObject> coarse, out Transform transform, GraphicsGenerationDataHistory history)
        {
            fine = new List<GeometryObject>();
            medium = new List<GeometryObject>();
            coarse = new List<GeometryObject>();
            transform = Transform.Identity;
            var result = new GraphicsGenerationDataHistory();
            result.ReferencedIds.Add(obj.GetUniqueId());
            if (history != null)
                result.ReferencedIds.AddRange(history.ReferencedIds.Where(g => g != obj.GetUniqueId()));
            return result;
        }
    }

    /// <summary>The history of how an object's graphics were generated: the unique ids of the objects they were made from.</summary>
    [Serializable]
    public class GraphicsGenerationDataHistory
    {
        public List<Guid> ReferencedIds = new List<Guid>();

        /// <summary>Re-keys the referenced ids to the new ones (ids with no new one are kept).</summary>
        public void Adapt(IDictionary<Guid, Guid> oldToNew)
        {
            ReferencedIds = ReferencedIds.Select(g => oldToNew.TryGetValue(g, out Guid n) ? n : g).ToList();
        }
    }
}
