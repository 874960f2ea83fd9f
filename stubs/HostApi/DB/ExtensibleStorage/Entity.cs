// Stand-in for the host API's extensible-storage Entity: the values of one schema's fields, kept in
// memory. Values are copied in and out (an entity is a value), real numbers and points of fields
// with a spec are kept in internal units and converted to and from the unit the caller names.
// An entity set on an element is a copy kept by the element (see ElementEntities.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class Entity
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public Entity() { }
        public Entity(Schema schema) { Schema = schema ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("schema"); }
        public Entity(Guid schemaGUID) : this(Schema.Lookup(schemaGUID) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("No schema with this GUID exists.", "schemaGUID")) { }
        public Entity(Entity other) : this(other.Schema) { CopyFrom(other); }

        public Schema Schema { get; }
        public Guid SchemaGUID => Schema?.GUID ?? Guid.Empty;
        public bool IsValid() => Schema != null;
        public bool IsValidObject => true;
        /// <summary>
        /// Both are always true in this stub; Revit checks the schema's read and write access
        /// levels against the calling application.
        /// </summary>
        public bool ReadAccessGranted() => true;
        public bool WriteAccessGranted() => true;

        public T Get<T>(string fieldName) => Get<T>(FieldOf(fieldName), null);
        public T Get<T>(Field field) => Get<T>(field, null);
        public T Get<T>(string fieldName, ForgeTypeId unitTypeId) => Get<T>(FieldOf(fieldName), unitTypeId);
        public T Get<T>(Field field, ForgeTypeId unitTypeId)
        {
            CheckField(field, typeof(T), unitTypeId);
            m_values.TryGetValue(field.FieldName, out object stored);
            return (T)Out(field, stored, unitTypeId);
        }

        public void Set<T>(string fieldName, T value) => Set(FieldOf(fieldName), value, null);
        public void Set<T>(Field field, T value) => Set(field, value, null);
        public void Set<T>(string fieldName, T value, ForgeTypeId unitTypeId) => Set(FieldOf(fieldName), value, unitTypeId);
        public void Set<T>(Field field, T value, ForgeTypeId unitTypeId)
        {
            CheckField(field, typeof(T), unitTypeId);
            if (value == null)
                throw new Autodesk.Revit.Exceptions.ArgumentNullException("value");
            m_values[field.FieldName] = In(field, value, unitTypeId);
        }

        public void Clear(string fieldName) => Clear(FieldOf(fieldName));
        public void Clear(Field field) { CheckField(field, null, null); m_values.Remove(field.FieldName); }

        internal Entity Copy() { var copy = Schema == null ? new Entity() : new Entity(Schema); copy.CopyFrom(this); return copy; }

        private void CopyFrom(Entity other)
        {
            foreach (var pair in other.m_values)
                m_values[pair.Key] = CopyValue(pair.Value);
        }

        private static object CopyValue(object value)
        {
            switch (value)
            {
                case Entity e: return e.Copy();
                case IDictionary d:
                    var map = (IDictionary)Activator.CreateInstance(d.GetType());
                    foreach (DictionaryEntry pair in d) map.Add(pair.Key, CopyValue(pair.Value));
                    return map;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) list.Add(CopyValue(item));
                    return list;
                default: return value;
            }
        }

        private Field FieldOf(string fieldName)
        {
            if (Schema == null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid.");
            return Schema.GetField(fieldName) ?? throw new Autodesk.Revit.Exceptions.ArgumentException($"The schema has no field '{fieldName}'.", "fieldName");
        }

        private void CheckField(Field field, Type requested, ForgeTypeId unit)
        {
            if (Schema == null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid.");
            if (field == null || field.Schema != Schema)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The field does not belong to the schema of this entity.", "field");
            if (requested != null && requested != ValueTypeOf(field))
                throw new Autodesk.Revit.Exceptions.ArgumentException($"The field '{field.FieldName}' holds {ValueTypeOf(field).Name}, not {requested.Name}.", "field");
            if (requested != null && field.HasUnits && unit == null)
                throw new Autodesk.Revit.Exceptions.ArgumentException($"The field '{field.FieldName}' needs a unit.", "unitTypeId");
            if (unit != null && field.HasUnits && !UnitUtils.IsUnit(unit))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The given unit is not a unit.", "unitTypeId");
        }

        /// <summary>The type a caller names to read or write the field: T, IList&lt;T&gt; or IDictionary&lt;K, V&gt;.</summary>
        private static Type ValueTypeOf(Field field)
        {
            switch (field.ContainerType)
            {
                case ContainerType.Array: return typeof(IList<>).MakeGenericType(field.ValueType);
                case ContainerType.Map: return typeof(IDictionary<,>).MakeGenericType(field.KeyType, field.ValueType);
                default: return field.ValueType;
            }
        }

        private object In(Field field, object value, ForgeTypeId unit)
        {
            Func<object, object> one = v => Scalar(field, v, x => field.HasUnits ? UnitUtils.ConvertToInternalUnits(x, unit) : x);
            switch (field.ContainerType)
            {
                case ContainerType.Array:
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(field.ValueType));
                    foreach (object item in (IEnumerable)value) list.Add(one(item));
                    return list;
                case ContainerType.Map:
                    var map = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(field.KeyType, field.ValueType));
                    foreach (DictionaryEntry pair in (IDictionary)value) map.Add(pair.Key, one(pair.Value));
                    return map;
                default:
                    return one(value);
            }
        }

        private object Out(Field field, object stored, ForgeTypeId unit)
        {
            if (stored == null)
            {
                switch (field.ContainerType)
                {
                    case ContainerType.Array: return Activator.CreateInstance(typeof(List<>).MakeGenericType(field.ValueType));
                    case ContainerType.Map: return Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(field.KeyType, field.ValueType));
                    default: return Default(field.ValueType);
                }
            }
            return field.HasUnits ? Convert(field, stored, unit) : CopyValue(stored);
        }

        private object Convert(Field field, object stored, ForgeTypeId unit)
        {
            Func<object, object> one = v => Scalar(field, v, x => UnitUtils.ConvertFromInternalUnits(x, unit));
            switch (field.ContainerType)
            {
                case ContainerType.Array:
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(field.ValueType));
                    foreach (object item in (IList)stored) list.Add(one(item));
                    return list;
                case ContainerType.Map:
                    var map = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(field.KeyType, field.ValueType));
                    foreach (DictionaryEntry pair in (IDictionary)stored) map.Add(pair.Key, one(pair.Value));
                    return map;
                default:
                    return one(stored);
            }
        }

        private static object Scalar(Field field, object value, Func<double, double> convert)
        {
            switch (value)
            {
                case double d: return convert(d);
                case XYZ p: return new XYZ(convert(p.X), convert(p.Y), convert(p.Z));
                case UV p: return new UV(convert(p.U), convert(p.V));
                case Entity e:
                    if (e.IsValid() && field.SubSchemaGUID != Guid.Empty && e.SchemaGUID != field.SubSchemaGUID)
                        throw new Autodesk.Revit.Exceptions.ArgumentException($"The entity's schema does not match the sub-schema of field '{field.FieldName}'.", "value");
                    return e.Copy();
                default: return value;
            }
        }

        private static object Default(Type type)
        {
            if (type == typeof(string)) return string.Empty;
            if (type == typeof(ElementId)) return ElementId.InvalidElementId;
            if (type == typeof(Entity)) return new Entity();
            if (type == typeof(XYZ)) return XYZ.Zero;
            if (type == typeof(UV)) return UV.Zero;
            return Activator.CreateInstance(type);
        }
    }
}
