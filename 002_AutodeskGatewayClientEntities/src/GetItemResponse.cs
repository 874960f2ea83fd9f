/*
 * Builds a single, version-enriched Item from a marshalled JSON:API document. Assigning Document
 * maps the included resources to Versions. It then picks the lone Item among the data entries and
 * passes it through EntitiesHelpers.UpdateItem with those versions.
 */
using Autodesk.Gateway.Client.Entities.Generic;
using Autodesk.Http;
using JsonApiSerializer.JsonApi;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using MarshalTarget = Autodesk.Http.Reflection.MarshalTargetAttribute;

namespace Autodesk.Gateway.Client.Entities
{
    // ReSharper disable MemberCanBePrivate.Global
    public class GetItemResponse : RestResponse
    {
        private DocumentRoot<IEnumerable<UrnEntity>> _document;
        public Item Item { get; set; }

        [MarshalTarget]
        public DocumentRoot<IEnumerable<UrnEntity>> Document
        {
            get => _document;
            set
            {
                _document = value;

                Versions = MapVersions(_document);
                // OfType skips entries that are not Items; SingleOrDefault then yields null for
                // none and throws for more than one.
                var item = Document?.Data?.OfType<Item>().SingleOrDefault();
                Item = item != null ? EntitiesHelpers.UpdateItem(item, Versions) : null;
            }
        }

        public IEnumerable<Version> Versions { get; private set; }

        /// <summary>
        /// Each included resource's attributes become a Version carrying the resource id; with no
        /// document or included section the result is null.
        /// </summary>
        private static IEnumerable<Version> MapVersions(DocumentRoot<IEnumerable<UrnEntity>> document) =>
            document?.Included?.Select(i =>
            {
                var version = i.GetValue("attributes")?.ToObject<Version>();

                if (version != null)
                {
                    version.Id = i.GetValue("id")?.ToString();
                }

                return version;
            }).ToList();
    }
    // ReSharper restore MemberCanBePrivate.Global
}
