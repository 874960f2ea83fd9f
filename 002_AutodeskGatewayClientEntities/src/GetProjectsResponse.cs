/*
 * Exposes one page of projects from a marshalled JSON:API document. Setting Document copies its
 * data into Projects and derives the previous and next page parameters from the document's links.
 */
using System.Collections.Generic;
using Autodesk.Extensions;
using Autodesk.Gateway.Client.Entities.Generic;
using Autodesk.Http;
using JsonApiSerializer.JsonApi;
using MarshalTarget = Autodesk.Http.Reflection.MarshalTargetAttribute;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetProjectsResponse : RestResponse
    {
        private DocumentRoot<IEnumerable<Project>> _document;

        [MarshalTarget]
        public DocumentRoot<IEnumerable<Project>> Document
        {
            get => _document;
            set
            {
                _document = value;
                // Projects takes the document's own data sequence as is, with no filtering or
                // enrichment.
                Projects = _document.Data;

                // When links are absent, this assignment leaves the page properties unset.
                if (_document.Links != null)
                {
                    PreviousPage = PageParams.FromDocumentLinks(_document.Links, "prev");
                    NextPage = PageParams.FromDocumentLinks(_document.Links, "next");
                }
            }

        }
        public IEnumerable<Project> Projects { get; private set; }

        public Maybe<PageParams> PreviousPage { get; private set; }
        public Maybe<PageParams> NextPage { get; private set; }
    }
}
