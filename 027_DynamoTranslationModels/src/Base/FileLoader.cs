using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dynamo.Proxy;
using Newtonsoft.Json.Linq;

namespace Dynamo.Translation.Base
{
    /// <summary>
    /// Reads the objects of a CAD exchange file. The file is JSON: an "objects" array whose items
    /// have a "type" (Layer, Part, Assembly, Instance, RenderStyle), an "id", a "name", optional
    /// "definition" and "properties" (property name to a value or an array of values), and by type
    /// "items" (ids), "vertices" and "triangles", "child" and "translation".
    /// </summary>
    public class FileLoader
    {
        private readonly List<ImportedObject> objects = new List<ImportedObject>();

        public FileLoader(string path)
        {
            Path = path;
            JObject root = JObject.Parse(File.ReadAllText(path));
            foreach (JObject item in (root["objects"] as JArray ?? new JArray()).OfType<JObject>())
            {
                ImportedObject importedObject = Read(item);
                importedObject.Loader = this;
                objects.Add(importedObject);
            }
        }

        public string Path { get; }

        /// <summary>
        /// The objects of the file; definitions only when asked for.
        /// </summary>
        public IEnumerable<ImportedObject> GetImportedObjects(bool includeDefinitions)
        {
            return objects.Where(o => includeDefinitions || !o.IsDefinition).ToList();
        }

        /// <summary>
        /// The object of that id, or null; a definition only when asked for.
        /// </summary>
        public ImportedObject GetObjectFromIds(string id, bool includeDefinitions)
        {
            return objects.FirstOrDefault(o => o.Id == id && (includeDefinitions || !o.IsDefinition));
        }

        private static ImportedObject Read(JObject item)
        {
            string id = (string)item["id"] ?? throw new InvalidDataException("An object has no id.");
            string name = (string)item["name"];
            bool isDefinition = (bool?)item["definition"] ?? false;
            ImportedObject importedObject;
            switch ((string)item["type"])
            {
                case nameof(Layer):
                    importedObject = new Layer(id, name, Strings(item["items"]));
                    break;
                case nameof(Part):
                    importedObject = new Part(id, name, isDefinition,
                        (item["vertices"] as JArray ?? new JArray()).Select(v => v.ToObject<double[]>()),
                        (item["triangles"] as JArray ?? new JArray()).Select(t => t.ToObject<int[]>()));
                    break;
                case nameof(Assembly):
                    importedObject = new Assembly(id, name, isDefinition, Strings(item["items"]));
                    break;
                case nameof(Instance):
                    importedObject = new Instance(id, name, (string)item["child"], item["translation"]?.ToObject<double[]>());
                    break;
                case nameof(RenderStyle):
                    importedObject = new RenderStyle(id, name);
                    break;
                default:
                    throw new InvalidDataException("Unknown object type " + (string)item["type"] + " of " + id + ".");
            }

            foreach (JProperty property in (item["properties"] as JObject ?? new JObject()).Properties())
            {
                if (Enum.TryParse(property.Name, out PropertyName propertyName))
                {
                    importedObject.SetProperty(propertyName, Strings(property.Value).ToArray());
                }
            }
            return importedObject;
        }

        private static IEnumerable<string> Strings(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
            {
                return Enumerable.Empty<string>();
            }
            return token is JArray array ? array.Select(t => (string)t).ToList() : new List<string> { (string)token };
        }
    }
}
