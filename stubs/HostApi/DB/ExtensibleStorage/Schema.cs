// Stand-in for the host API's extensible-storage schemas (Autodesk.Revit.DB.ExtensibleStorage):
// Schema (kept in a registry for the session, looked up by GUID), SchemaBuilder, FieldBuilder,
// Field, ContainerType and AccessLevel.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum ContainerType { Simple, Array, Map }

    public enum AccessLevel { Public, Vendor, Application }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> s_registry = new Dictionary<Guid, Schema>();
        internal readonly List<Field> m_fields = new List<Field>();

        internal Schema(Guid guid) { GUID = guid; }

        public Guid GUID { get; }
        public string SchemaName { get; internal set; } = string.Empty;
        public string VendorId { get; internal set; } = string.Empty;
        public Guid ApplicationGUID { get; internal set; }
        public string Documentation { get; internal set; } = string.Empty;
        public AccessLevel ReadAccessLevel { get; internal set; } = AccessLevel.Public;
        public AccessLevel WriteAccessLevel { get; internal set; } = AccessLevel.Public;
        public bool IsValidObject => s_registry.ContainsKey(GUID);

        public static Schema Lookup(Guid guid) { lock (s_registry) return s_registry.TryGetValue(guid, out Schema s) ? s : null; }
        public static IList<Schema> ListSchemas() { lock (s_registry) return s_registry.Values.ToList(); }

        public IList<Field> ListFields() => m_fields.ToList();
        public Field GetField(string fieldName) => m_fields.FirstOrDefault(f => f.FieldName == fieldName);
        /// <summary>
        /// Access is always granted in this stub, whereas Revit refuses it when the schema's vendor
        /// or application access level does not match the calling add-in.
        /// </summary>
        public bool ReadAccessGranted() => true;
        public bool WriteAccessGranted() => true;

        /// <summary>Removes the schema from the session and its entities from every open document.</summary>
        public static void EraseSchemaAndAllEntities(Schema schema, bool overrideWriteAccessWithUserPermission)
        {
            // This stub only drops the schema from the registry and ignores the flag; Revit also
            // erases the schema's entities from the open documents.
            lock (s_registry) s_registry.Remove(schema.GUID);
        }

        internal static void Register(Schema schema)
        {
            lock (s_registry)
            {
                if (s_registry.ContainsKey(schema.GUID))
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException("A schema with this GUID already exists.");
                s_registry[schema.GUID] = schema;
            }
        }
    }

    public class Field
    {
        internal Field(Schema schema, string name, ContainerType container, Type keyType, Type valueType)
        {
            Schema = schema; FieldName = name; ContainerType = container; KeyType = keyType; ValueType = valueType;
        }

        public Schema Schema { get; }
        public string FieldName { get; }
        public ContainerType ContainerType { get; }
        public Type KeyType { get; }
        public Type ValueType { get; }
        public Guid SubSchemaGUID { get; internal set; }
        public Schema SubSchema => SubSchemaGUID == Guid.Empty ? null : Schema.Lookup(SubSchemaGUID);
        public string Documentation { get; internal set; } = string.Empty;
        internal ForgeTypeId Spec { get; set; } = new ForgeTypeId();

        public ForgeTypeId GetSpecTypeId() => Spec;

        /// <summary>Whether values of this field can be read or written in the unit (a unit of the field's kind).</summary>
        public bool CompatibleUnit(ForgeTypeId unitTypeId) =>
            HasUnits && UnitUtils.IsUnit(unitTypeId) && UnitTypeId.Dimension.TryGetValue(unitTypeId, out double dimension) && SpecDimension(Spec) == dimension;

        private static double SpecDimension(ForgeTypeId spec)
        {
            const double Ft = 0.3048;
            if (spec == SpecTypeId.Length || spec == SpecTypeId.Displacement || spec == SpecTypeId.ReinforcementAreaPerUnitLength) return Ft;
            if (spec == SpecTypeId.Area || spec == SpecTypeId.ReinforcementArea) return Ft * Ft;
            if (spec == SpecTypeId.Volume) return Ft * Ft * Ft;
            if (spec == SpecTypeId.Force) return Ft;
            if (spec == SpecTypeId.LinearForce) return 1.0;
            if (spec == SpecTypeId.Moment) return Ft * Ft;
            if (spec == SpecTypeId.LinearMoment) return Ft;
            if (spec == SpecTypeId.Stress || spec == SpecTypeId.AreaForce) return 1.0 / Ft;
            return 1.0;
        }

        /// <summary>Whether the values of this field carry units (real numbers and points with a spec).</summary>
        internal bool HasUnits => (ValueType == typeof(double) || ValueType == typeof(XYZ) || ValueType == typeof(UV)) && !Spec.Empty();
    }

    public class FieldBuilder
    {
        internal FieldBuilder(Field field) { Field = field; }
        internal Field Field { get; }

        public FieldBuilder SetSubSchemaGUID(Guid guid) { Field.SubSchemaGUID = guid; return this; }
        public FieldBuilder SetSpec(ForgeTypeId specTypeId) { Field.Spec = specTypeId ?? new ForgeTypeId(); return this; }
        public FieldBuilder SetDocumentation(string documentation) { Field.Documentation = documentation; return this; }
        public bool NeedsUnits() => Field.ValueType == typeof(double) || Field.ValueType == typeof(XYZ) || Field.ValueType == typeof(UV);
    }

    public class SchemaBuilder
    {
        private static readonly Type[] s_valueTypes = { typeof(bool), typeof(short), typeof(int), typeof(float), typeof(double), typeof(ElementId), typeof(Guid), typeof(string), typeof(XYZ), typeof(UV), typeof(Entity) };
        private readonly Schema m_schema;
        private bool m_finished;

        public SchemaBuilder(Guid guid) { m_schema = new Schema(guid); }

        public bool Ready() => !m_finished && !string.IsNullOrEmpty(m_schema.SchemaName);

        public SchemaBuilder SetSchemaName(string name) { m_schema.SchemaName = name; return this; }
        public SchemaBuilder SetVendorId(string vendorId) { m_schema.VendorId = vendorId; return this; }
        public SchemaBuilder SetApplicationGUID(Guid guid) { m_schema.ApplicationGUID = guid; return this; }
        public SchemaBuilder SetDocumentation(string documentation) { m_schema.Documentation = documentation; return this; }
        public SchemaBuilder SetReadAccessLevel(AccessLevel level) { m_schema.ReadAccessLevel = level; return this; }
        public SchemaBuilder SetWriteAccessLevel(AccessLevel level) { m_schema.WriteAccessLevel = level; return this; }

        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => Add(fieldName, ContainerType.Simple, null, fieldType);
        public FieldBuilder AddArrayField(string fieldName, Type fieldType) => Add(fieldName, ContainerType.Array, null, fieldType);
        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => Add(fieldName, ContainerType.Map, keyType, valueType);

        private FieldBuilder Add(string name, ContainerType container, Type keyType, Type valueType)
        {
            // Only empty and duplicate names are rejected in this stub; Revit also rejects field
            // names that are not valid identifiers.
            if (string.IsNullOrEmpty(name) || m_schema.GetField(name) != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The field name is empty or already used in this schema.", "fieldName");
            if (!s_valueTypes.Contains(valueType) || (keyType != null && !s_valueTypes.Contains(keyType)))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The field type is not supported by extensible storage.", "fieldType");
            var field = new Field(m_schema, name, container, keyType, valueType);
            m_schema.m_fields.Add(field);
            return new FieldBuilder(field);
        }

        public Schema Finish()
        {
            if (m_finished)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The schema has already been built.");
            if (string.IsNullOrEmpty(m_schema.SchemaName))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The schema has no name.");
            Schema.Register(m_schema);
            m_finished = true;
            return m_schema;
        }
    }
}
