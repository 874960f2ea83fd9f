// Stand-in for the JSON:API serializer library (JsonApiSerializer.JsonApi): a JSON:API document
// with its primary data, the included resources as they came, and the document links.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace JsonApiSerializer.JsonApi
{
    public class DocumentRoot<TData>
    {
        public TData Data { get; set; }
        public List<JObject> Included { get; set; }
        public Links Links { get; set; }
    }

    public class Links : Dictionary<string, Link>
    {
    }

    public class Link
    {
        public string Href { get; set; }
    }
}
