// Stand-in for the internal REST library's marshalling of an answer into a response object
// (Autodesk.Http): the status goes to the response; a JSON:API body fills the property marked
// [MarshalTarget] (a DocumentRoot, or the primary data alone), a plain body fills the response's
// own properties.
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using JsonApiSerializer;
using Newtonsoft.Json;

namespace Autodesk.Http
{
    internal static class RestMarshaller
    {
        public static T Read<T>(string body, HttpStatusCode status) where T : RestResponse, new()
        {
            var response = new T();
            if (!string.IsNullOrEmpty(body) && (int)status >= 200 && (int)status <= 299)
            {
                PropertyInfo target = typeof(T).GetProperties().FirstOrDefault(p => p.GetCustomAttribute<Reflection.MarshalTargetAttribute>() != null);
                if (target == null)
                    JsonConvert.PopulateObject(body, response);
                else if (target.PropertyType.IsGenericType && target.PropertyType.GetGenericTypeDefinition() == typeof(JsonApiSerializer.JsonApi.DocumentRoot<>))
                    target.SetValue(response, JsonConvert.DeserializeObject(body, target.PropertyType, new JsonApiSerializerSettings()));
                else
                {
                    Type rootType = typeof(JsonApiSerializer.JsonApi.DocumentRoot<>).MakeGenericType(target.PropertyType);
                    object root = JsonConvert.DeserializeObject(body, rootType, new JsonApiSerializerSettings());
                    target.SetValue(response, rootType.GetProperty("Data").GetValue(root));
                }
            }
            response.StatusCode = status;
            return response;
        }
    }
}
