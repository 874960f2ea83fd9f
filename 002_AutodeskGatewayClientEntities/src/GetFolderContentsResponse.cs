/*
 * Turns a marshalled JSON:API document of folder contents into ready-to-use lists. Setting
 * Document drives everything. It first maps the included resources to Versions. It then splits the
 * data entries into folders and items, passing each item through EntitiesHelpers.UpdateItem with
 * those versions. Finally it reads the previous and next paging cursors from the document links.
 * The derived properties have private setters, so they change only when Document is assigned
 * again.
 */
using Autodesk.Extensions;
using Autodesk.Gateway.Client.Entities.Generic;
using Autodesk.Http;
using JsonApiSerializer.JsonApi;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Gateway.Client.Entities
{
    public class GetFolderContentsResponse : RestResponse
    {
        private DocumentRoot<IEnumerable<UrnEntity>> _document;

        [Http.Reflection.MarshalTarget]
        public DocumentRoot<IEnumerable<UrnEntity>> Document
        {
            get => _document;
            set
            {
                _document = value;

                // Versions must be built before the contents, because updating an item looks up
                // its tip in this list.
                Versions = MapVersions(_document);
                (var folderContents, var folders, var items) = MapFolderContents(_document, Versions);

                FolderContents = folderContents;
                Folders = folders;
                FolderItems = items;

                // Without links, this setter leaves PreviousPage and NextPage unassigned.
                if (_document.Links != null)
                {
                    PreviousPage = PageParams.FromDocumentLinks(_document.Links, "prev");
                    NextPage = PageParams.FromDocumentLinks(_document.Links, "next");
                }
            }
            
        }
        [Obsolete("Please use property Folders or property FolderItems directly.")]
        public IEnumerable<FolderContents> FolderContents { get; private set; }
        public IEnumerable<Folder> Folders { get; private set; }
        public IEnumerable<Item> FolderItems { get; private set; }
        public IEnumerable<Version> Versions { get; private set; }

        public Maybe<PageParams> PreviousPage { get; private set; }
        public Maybe<PageParams> NextPage { get; private set; }

        /// <summary>
        /// Reads each included resource's attributes as a Version and copies in the resource's
        /// top-level id. A resource without attributes yields a null entry, and with no document or
        /// no included section the result is null.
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
            })?.ToList();

        private static (IEnumerable<FolderContents>, IEnumerable<Folder>, IEnumerable<Item>) MapFolderContents(DocumentRoot<IEnumerable<UrnEntity>> document, IEnumerable<Version> versions)
        {
            // Wraps each data entry by its runtime type; entries that are neither Folder nor Item
            // become Unknown and appear only in the combined list.
            var folderContentsList = document?.Data?.Select(x =>
            {
                switch (x)
                {
                    case Folder folder:
                        return new FolderContents
                        {
                            Folder = folder,
                            Type = FolderContentsType.Folders
                        };

                    case Item item:
                        return new FolderContents
                        {
                            Item = item,
                            Type = FolderContentsType.Items
                        };

                    default:
                        return new FolderContents
                        {
                            Type = FolderContentsType.Unknown
                        };
                }
            })?.ToList();

            var folders = folderContentsList?.Where(x => x.Type == FolderContentsType.Folders)
                .Select(x => x.Folder)?
                .ToList();

            // Unlike folders, items pass through UpdateItem, so an entry may come back as a
            // C4RModelItem.
            var items = folderContentsList?.Where(x => x.Type == FolderContentsType.Items)
                .Select(x => EntitiesHelpers.UpdateItem(x.Item, versions))?
                .ToList();
            return (folderContentsList, folders, items);
        }
    }
}
