using System;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB.Infrastructure
{
  /// <summary>
  /// The alignment data stored on the alignment element in extensible storage: the engine's JSON,
  /// the alignment GUID and the stationing units the geometry was built with. A value that was
  /// never stored reads as an empty string.
  /// </summary>
  internal static class AlignmentSchema
  {
    internal static readonly Guid SchemaGuid = new Guid("5a3e4c1b-7d2f-4e8a-9b61-2c0f3d9e7a14");
    private const string JSONField = "JSON";
    private const string GUIDField = "GUID";
    private const string StationingUnitsField = "GeometryStationingUnits";

    private static Schema GetSchema()
    {
      Schema schema = Schema.Lookup(SchemaGuid);
      if (schema != null)
        return schema;
      var builder = new SchemaBuilder(SchemaGuid);
      builder.SetSchemaName("AlignmentSchema");
      builder.AddSimpleField(JSONField, typeof(string));
      builder.AddSimpleField(GUIDField, typeof(string));
      builder.AddSimpleField(StationingUnitsField, typeof(string));
      return builder.Finish();
    }

    private static string Get(Element element, string field)
    {
      Entity entity = element.GetEntity(GetSchema());
      if (!entity.IsValid())
        return string.Empty;
      return entity.Get<string>(field) ?? string.Empty;
    }

    private static void Set(Element element, string field, string value)
    {
      Schema schema = GetSchema();
      Entity entity = element.GetEntity(schema);
      if (!entity.IsValid())
        entity = new Entity(schema);
      entity.Set(field, value ?? string.Empty);
      element.SetEntity(entity);
    }

    internal static string GetJSON(Element element) => Get(element, JSONField);
    internal static void SetJSON(Element element, string json) => Set(element, JSONField, json);
    internal static string GetGUID(Element element) => Get(element, GUIDField);
    internal static void SetGUID(Element element, string guid) => Set(element, GUIDField, guid);
    internal static string GetGeometryStationingUnits(Element element) => Get(element, StationingUnitsField);
    internal static void SetGeometryStationingUnits(Element element, string unitTypeId) => Set(element, StationingUnitsField, unitTypeId);
  }
}
