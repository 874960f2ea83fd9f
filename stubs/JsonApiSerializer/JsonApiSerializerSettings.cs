// Stand-in for the JSON:API serializer library's settings (JsonApiSerializer.JsonApiSerializerSettings):
// Newtonsoft settings whose converter reads a JSON:API document into DocumentRoot<T>. A resource
// object {type, id, attributes, relationships} becomes an object of the target class, or of the
// subclass named by its type ("folders" -> Folder); attributes fill the properties, id and type fill
// Id and Type, and each relationship's data fills the property of the relationship's name.
using System;
using System.Collections.Generic;
using System.Linq;
using JsonApiSerializer.JsonApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonApiSerializer
{
    public class JsonApiSerializerSettings : JsonSerializerSettings
    {
        public JsonApiSerializerSettings()
        {
            Converters.Add(new DocumentRootConverter());
        }
    }

    internal class DocumentRootConverter : JsonConverter
    {
        /// <summary>
        /// Reading only, in this stub: with CanWrite false, Newtonsoft skips this converter when
        /// writing, so a DocumentRoot is not written as a JSON:API document, unlike
        /// JsonApiSerializer, which also writes JSON:API documents.
        /// </summary>
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) =>
            objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(DocumentRoot<>);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            JObject document = JObject.Load(reader);
            object root = Activator.CreateInstance(objectType);
            Type dataType = objectType.GetGenericArguments()[0];
            JToken data = document["data"];
            if (data != null && data.Type != JTokenType.Null)
                objectType.GetProperty("Data").SetValue(root, ReadData(data, dataType));
            if (document["included"] is JArray included)
                objectType.GetProperty("Included").SetValue(root, included.OfType<JObject>().ToList());
            if (document["links"] is JObject links)
            {
                var rootLinks = new Links();
                foreach (JProperty link in links.Properties())
                    rootLinks[link.Name] = new Link { Href = link.Value.Type == JTokenType.Object ? (string)link.Value["href"] : (string)link.Value };
                objectType.GetProperty("Links").SetValue(root, rootLinks);
            }
            return root;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

        private static object ReadData(JToken data, Type dataType)
        {
            Type elementType = ElementType(dataType);
            if (elementType == null)
                return ReadResource((JObject)data, dataType);
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (JObject resource in ((JArray)data).OfType<JObject>())
                list.Add(ReadResource(resource, elementType));
            return list;
        }

        private static Type ElementType(Type dataType)
        {
            if (dataType == typeof(string))
                return null;
            if (dataType.IsGenericType && dataType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                return dataType.GetGenericArguments()[0];
            return dataType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0];
        }

        internal static object ReadResource(JObject resource, Type targetType)
        {
            var flat = new JObject();
            if (resource["attributes"] is JObject attributes)
                foreach (JProperty attribute in attributes.Properties())
                    flat[attribute.Name] = attribute.Value.DeepClone();
            foreach (string key in new[] { "id", "type" })
                if (resource[key] != null && flat[key] == null)
                    flat[key] = resource[key].DeepClone();
            if (resource["relationships"] is JObject relationships)
                foreach (JProperty relationship in relationships.Properties())
                    if (relationship.Value is JObject r && r["data"] != null && flat[relationship.Name] == null)
                        flat[relationship.Name] = r["data"].DeepClone();
            return flat.ToObject(ResourceType(targetType, (string)resource["type"]));
        }

        /// <summary>The target class or, when the resource names its type, the subclass of that name.</summary>
        private static Type ResourceType(Type targetType, string resourceType)
        {
            if (string.IsNullOrEmpty(resourceType))
                return targetType;
            Type match = LoadableTypes.Of(targetType.Assembly).FirstOrDefault(t => targetType.IsAssignableFrom(t) && !t.IsAbstract
                && string.Equals(t.Name + "s", resourceType, StringComparison.OrdinalIgnoreCase));
            return match ?? targetType;
        }
    }
}
