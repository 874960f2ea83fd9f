using System;
using Autodesk.Gateway.Client.Entities;
using Autodesk.Gateway.Client.Entities.Generic;
using JsonApiSerializer.JsonApi;
using Xunit;

namespace Tests
{
    public class GatewayEntitiesTests
    {
        [Fact]
        public void PagesComeFromQueryAndLinksWithTheCursorWinningOverTheSize()
        {
            // When a cursor is present the size is dropped.
            PageParams later = PageParams.FromQueryString("page[size]=50&page[cursor]=abc").Value;
            Assert.Equal(("abc", (int?)null), (later.Cursor, later.Size));
            // A leading "?" and percent-encoded brackets are accepted. A first page has an empty
            // cursor.
            PageParams first = PageParams.FromQueryString("?page%5Bsize%5D=50").Value;
            Assert.Equal((string.Empty, (int?)50), (first.Cursor, first.Size));
            // A non-numeric size or an empty query gives no page.
            Assert.False(PageParams.FromQueryString("page[size]=many").HasValue);
            Assert.False(PageParams.FromQueryString("").HasValue);
            // A size of 0 throws instead.
            Assert.Throws<ArgumentOutOfRangeException>(() => PageParams.FromQueryString("page[size]=0"));
            // A non-first page needs a non-empty cursor.
            Assert.Throws<ArgumentException>(() => PageParams.CreateNonFirstPage(""));

            // The cursor is read from the link's query. An empty href or an absent link name gives
            // no page.
            var links = new Links { ["next"] = new Link { Href = "local://gateway/hubs/b.x/projects?page%5Bcursor%5D=200.200" }, ["prev"] = new Link { Href = "" } };
            Assert.Equal("200.200", PageParams.FromDocumentLinks(links, "next").Value.Cursor);
            Assert.False(PageParams.FromDocumentLinks(links, "prev").HasValue);
            Assert.False(PageParams.FromDocumentLinks(links, "last").HasValue);
        }

        [Fact]
        public void AnItemGetsItsTipVersionAndBecomesAModelItemOnlyWithTheModelExtension()
        {
            var tip = new Autodesk.Gateway.Client.Entities.Version { Id = "urn:v1", Name = "A.rvt", Extension = Newtonsoft.Json.Linq.JObject.Parse("{\"data\":{\"modelGuid\":\"aaaaaaaa-0000-0000-0000-000000000009\"}}") };
            var plain = new Item { Id = "urn:i1", DisplayName = "A.rvt", Tip = new ItemTip { Id = "urn:v1" }, Extension = new ItemExtension { Type = "items:autodesk.core:File" } };
            var model = new Item { Id = "urn:i2", DisplayName = "A.rvt", Tip = new ItemTip { Id = "urn:v1" }, Extension = new ItemExtension { Type = C4RModelItem.C4RModelExtensionType } };

            // The tip version is resolved from the included resources by its id, "urn:v1".
            var response = new GetItemResponse { Document = new DocumentRoot<System.Collections.Generic.IEnumerable<UrnEntity>> { Data = new[] { plain }, Included = new System.Collections.Generic.List<Newtonsoft.Json.Linq.JObject> { Newtonsoft.Json.Linq.JObject.FromObject(new { id = "urn:v1", attributes = new { name = "A.rvt", extension = tip.Extension } }) } } };
            Assert.IsType<Item>(response.Item);
            Assert.Equal("A.rvt", response.Item.Tip.Version.Name);

            // Only the item's extension type differs from the first response. With the model type,
            // the item becomes a model item whose GUID comes from the tip version's extension
            // data.
            response.Document = new DocumentRoot<System.Collections.Generic.IEnumerable<UrnEntity>> { Data = new[] { model }, Included = response.Document.Included };
            var modelItem = Assert.IsType<C4RModelItem>(response.Item);
            Assert.Equal(new Guid("aaaaaaaa-0000-0000-0000-000000000009"), modelItem.ModelGuid);
            Assert.Equal("urn:i2", modelItem.Id);
        }
    }
}
