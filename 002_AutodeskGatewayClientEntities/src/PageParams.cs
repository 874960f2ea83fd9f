/*
 * Represents cursor paging: a first page carries a size and an empty cursor, and a later page
 * carries only a cursor. The private constructor forces creation through the factories, which
 * validate their input. FromQueryString and FromDocumentLinks turn a prev or next link into a
 * PageParams or an empty Maybe.
 */
using Autodesk.Extensions;
using JsonApiSerializer.JsonApi;
using System.Collections.Specialized;
using System.Web;

namespace Autodesk.Gateway.Client.Entities
{
    public class PageParams
    {
        public int? Size { get; private set; }
        public string Cursor { get; private set; }

        private PageParams()
        {
            
        }

        public static PageParams CreateFirstPage(int size)
        {
            Check.IsPositive(size, nameof(size));
            
            return new PageParams
            {
                Size = size, 
                Cursor = string.Empty
            };
        }

        public static PageParams CreateNonFirstPage(string cursor)
        {
            Check.IsFalse(string.IsNullOrEmpty(cursor), nameof(cursor));

            return new PageParams
            {
                Size = null, 
                Cursor = cursor
            };
        }

        public static Maybe<PageParams> FromQueryString(string queryString)
        {
            if (string.IsNullOrEmpty(queryString))
            {
                // Casting null to PageParams lets it convert to the Maybe return type.
                return (PageParams)null;
            }

            NameValueCollection query = HttpUtility.ParseQueryString(queryString);
            var cursor = query.Get("page[cursor]");

            // A cursor takes precedence over a size: "page[cursor]=abc&page[size]=50" gives a
            // non-first page with cursor abc and no size.
            if (!string.IsNullOrEmpty(cursor))
            {
                return CreateNonFirstPage(cursor);
            }

            var size = query.Get("page[size]");

            // A size that is not an integer yields no page, while a zero or negative size reaches
            // CreateFirstPage and fails its positive check.
            if (!string.IsNullOrEmpty(size) && int.TryParse(size, out var parsedSize))
            {
                return CreateFirstPage(parsedSize);
            }

            return (PageParams)null;
        }

        public static Maybe<PageParams> FromDocumentLinks(Links links, string linkKey)
        {
            if (!links.ContainsKey(linkKey))
            {
                return (PageParams)null;
            }

            var valueHref = links[linkKey].Href;
            if (string.IsNullOrEmpty(valueHref))
            {
                return (PageParams)null;
            }

            return PageParams.FromQueryString(new System.Uri(valueHref).Query);
        }
    }
}
