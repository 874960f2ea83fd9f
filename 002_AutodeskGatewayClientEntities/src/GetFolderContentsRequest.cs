/*
 * Folder contents request whose paging values can only be set together through the write-only
 * PageParams property, which copies Size and Cursor.
 */
using Autodesk.Gateway.Client.Entities.Generic;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetFolderContentsRequest : FolderBasedRequest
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
