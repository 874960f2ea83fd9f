// Stand-in for opening a host model: reads the stand-in's plain model file, a JSON object
//   { "title": "...", "activeView": <id>, "workshared": true, "elements": [ { "id": 30, "class": "Wall",
//     "category": "OST_Walls", "name": "W1", "type": 20, "ownerView": 10, "level": 5,
//     "parameters": { "Comments": "text", "Length": 12.5, "Count": 3, "Host": { "id": 7 } },
//     "<property>": <value>, ... } ] }
// "class" names a class of Autodesk.Revit.DB or of its Structure namespace (Element when absent); any other field sets the
// element's property of that name (numbers, strings, booleans, [x, y, z] points, ids).
// A parameter's storage type follows its JSON value: text, real number, integer, or { "id": n }.
// "entities": [ { "schema": "<guid>", "name": "SchemaName", "fields": { "Field": value } } ] stores
// extensible-storage entities on the element (simple text, real, integer or boolean fields; an object
// value is stored as its JSON text); a schema not yet known is built from the fields given.
// A wall without "solidMin"/"solidMax" gets a solid from its start, end, orientation, width (or its
// type's) and height; a wall or floor type's "layers" give its compound structure.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    internal static class ModelFile
    {
        private static readonly string[] s_known = { "id", "class", "category", "name", "type", "ownerView", "level", "parameters", "entities" };

        internal static Document Read(Autodesk.Revit.ApplicationServices.Application application, string path)
        {
            if (!File.Exists(path))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The model file does not exist: " + path, "modelPathName");
            JObject model = JObject.Parse(File.ReadAllText(path));
            var document = new Document(application, (string)model["title"] ?? Path.GetFileNameWithoutExtension(path), Path.GetFullPath(path));
            foreach (JObject item in (model["elements"] as JArray ?? new JArray()).OfType<JObject>())
                document.AddElement(ReadElement(document, item), (long?)item["id"] ?? 0);
            document.ActiveView = model["activeView"] != null
                ? document.GetElement(new ElementId((long)model["activeView"])) as View
                : document.Elements.OfType<View>().FirstOrDefault();
            // Every document has its project information element; a model that lists none gets one.
            document.ProjectInformation = document.Elements.OfType<ProjectInfo>().FirstOrDefault() ?? document.AddElement(new ProjectInfo { Name = "Project Information" });
            document.IsWorkshared = (bool?)model["workshared"] ?? false;
            // A wall the model gives no solid gets the box along its location line: its width
            // (of the wall or its type) across, its height up.
            foreach (Wall wall in document.Elements.OfType<Wall>().Where(w => !w.HasGeometry && w.Start.DistanceTo(w.End) > 1e-9).ToList())
            {
                double width = wall.Width;
                if (width <= 0 || wall.Height <= 0) continue;
                XYZ side = wall.Orientation.Normalize() * (width / 2);
                var loop = new System.Collections.Generic.List<XYZ> { wall.Start - side, wall.End - side, wall.End + side, wall.Start + side };
                wall.AddSolid(GeometryCreationUtilities.Extrude(new System.Collections.Generic.List<System.Collections.Generic.List<XYZ>> { loop }, XYZ.BasisZ, wall.Height));
            }
            document.RunLog.Added.Clear();
            return document;
        }

        private static Element ReadElement(Document document, JObject item)
        {
            string className = (string)item["class"] ?? "Element";
            Type type = typeof(Element).Assembly.GetType("Autodesk.Revit.DB." + className)
                ?? typeof(Element).Assembly.GetType("Autodesk.Revit.DB.Structure." + className)
                ?? throw new InvalidDataException("Unknown element class in the model: " + className);
            var element = (Element)Activator.CreateInstance(type, true);
            element.Document = document;
            element.Name = (string)item["name"] ?? string.Empty;
            if (item["category"] != null)
                element.Category = document.GetCategory((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), (string)item["category"]));
            if (item["type"] != null) element.TypeId = new ElementId((long)item["type"]);
            if (item["ownerView"] != null) element.OwnerViewId = new ElementId((long)item["ownerView"]);
            if (item["level"] != null) element.LevelId = new ElementId((long)item["level"]);
            foreach (JProperty p in (item["parameters"] as JObject ?? new JObject()).Properties())
                ReadParameter(element, p);
            foreach (JProperty p in item.Properties().Where(p => !s_known.Contains(p.Name)))
                SetProperty(element, p);
            foreach (JObject entity in (item["entities"] as JArray ?? new JArray()).OfType<JObject>())
                ReadEntity(element, entity);
            return element;
        }

        private static void ReadEntity(Element element, JObject item)
        {
            var fields = (JObject)item["fields"];
            Guid guid = new Guid((string)item["schema"]);
            ExtensibleStorage.Schema schema = ExtensibleStorage.Schema.Lookup(guid);
            if (schema == null)
            {
                var builder = new ExtensibleStorage.SchemaBuilder(guid).SetSchemaName((string)item["name"] ?? "Schema" + guid.ToString("N"));
                foreach (JProperty f in fields.Properties())
                    builder.AddSimpleField(f.Name, FieldType(f.Value));
                schema = builder.Finish();
            }
            var entity = new ExtensibleStorage.Entity(schema);
            foreach (JProperty f in fields.Properties())
            {
                Type type = schema.GetField(f.Name)?.ValueType ?? throw new InvalidDataException($"Schema {schema.SchemaName} has no field {f.Name}");
                object value = type == typeof(string) && f.Value.Type == JTokenType.Object ? f.Value.ToString(Newtonsoft.Json.Formatting.None) : f.Value.ToObject(type);
                typeof(ExtensibleStorage.Entity).GetMethods().First(m => m.Name == "Set" && m.GetParameters().Length == 2 && m.GetParameters()[0].ParameterType == typeof(string))
                    .MakeGenericMethod(type).Invoke(entity, new[] { f.Name, value });
            }
            element.InitEntity(entity);
        }

        private static Type FieldType(JToken value)
        {
            switch (value.Type)
            {
                case JTokenType.Integer: return typeof(int);
                case JTokenType.Float: return typeof(double);
                case JTokenType.Boolean: return typeof(bool);
                default: return typeof(string);
            }
        }

        private static void ReadParameter(Element element, JProperty p)
        {
            switch (p.Value.Type)
            {
                case JTokenType.String: element.AddParameter(p.Name, StorageType.String).Init((string)p.Value); break;
                case JTokenType.Integer: element.AddParameter(p.Name, StorageType.Integer).Init((int)p.Value); break;
                case JTokenType.Float: element.AddParameter(p.Name, StorageType.Double).Init((double)p.Value); break;
                case JTokenType.Object: element.AddParameter(p.Name, StorageType.ElementId).Init(new ElementId((long)p.Value["id"])); break;
                default: throw new InvalidDataException("Unsupported value of parameter " + p.Name);
            }
        }

        private static void SetProperty(Element element, JProperty p)
        {
            PropertyInfo property = element.GetType().GetProperty(p.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase)
                ?? throw new InvalidDataException($"{element.GetType().Name} has no field '{p.Name}' in the model");
            property.SetValue(element, ToValue(p.Value, property.PropertyType), BindingFlags.NonPublic | BindingFlags.Public, null, null, null);
        }

        internal static object ToValue(JToken token, Type type)
        {
            if (type == typeof(XYZ))
                return new XYZ((double)token[0], (double)token[1], (double)token[2]);
            if (type == typeof(ElementId))
                return new ElementId((long)token);
            if (type.IsEnum)
                return Enum.Parse(type, (string)token);
            return token.ToObject(type);
        }
    }
}
