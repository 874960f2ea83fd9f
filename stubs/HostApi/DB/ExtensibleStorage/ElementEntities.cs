// Stand-in for the extensible-storage members of the host API's Element (GetEntity, SetEntity,
// DeleteEntity, GetEntitySchemaGuids) and for ExtensibleStorageFilter: each element keeps a copy
// of the entity last set on it for each schema.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        private readonly Dictionary<Guid, Entity> m_entities = new Dictionary<Guid, Entity>();

        public Entity GetEntity(Schema schema)
        {
            if (schema == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("schema");
            return m_entities.TryGetValue(schema.GUID, out Entity e) ? e.Copy() : new Entity();
        }

        public void SetEntity(Entity entity)
        {
            if (entity == null || !entity.IsValid())
                throw new Autodesk.Revit.Exceptions.ArgumentException("The entity is not valid.", "entity");
            Document?.CheckModifiable();
            m_entities[entity.SchemaGUID] = entity.Copy();
            Document?.NoteStorageModified(Id);
        }

        public bool DeleteEntity(Schema schema)
        {
            Document?.CheckModifiable();
            bool removed = m_entities.Remove(schema.GUID);
            if (removed)
                Document?.NoteStorageModified(Id);
            return removed;
        }

        public IList<Guid> GetEntitySchemaGuids() => m_entities.Keys.ToList();

        /// <summary>Sets an entity without the transaction check, as the model reader does.</summary>
        internal void InitEntity(Entity entity) => m_entities[entity.SchemaGUID] = entity.Copy();
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class ExtensibleStorageFilter : ElementFilter
    {
        private readonly Guid m_schemaGuid;
        public ExtensibleStorageFilter(Guid schemaGuid) { m_schemaGuid = schemaGuid; }
        internal override bool Matches(Element element) => element.GetEntitySchemaGuids().Contains(m_schemaGuid);
    }
}
