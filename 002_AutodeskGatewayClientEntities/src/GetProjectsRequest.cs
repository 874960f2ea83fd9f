/*
 * Hub-scoped project listing whose page size and cursor are filled only through the write-only
 * PageParams property, which copies both values.
 */
using Autodesk.Gateway.Client.Entities.Generic;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetProjectsRequest : HubBasedRequest
    {
        public int? PageSize { get; private set; }
        public string PageCursor { get; private set; }

        public PageParams PageParams
        {
            set
            {
                PageSize = value.Size;
                PageCursor = value.Cursor;
            }
        }
    }
}
