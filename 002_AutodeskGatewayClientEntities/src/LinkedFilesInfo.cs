/*
 * One page of linked files: the results plus offset-based pagination details.
 */
using System.Collections.Generic;

namespace Autodesk.Gateway.Client.Entities
{
    public class LinkedFilesInfo
    {
        public PaginationInfo Pagination { get; set; }
        public List<FileInfo> Results { get; set; }
    }
}
