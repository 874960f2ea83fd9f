namespace Autodesk.Gateway.Client.Entities.Generic
{
    /// <summary>
    /// Kind of a folder entry; the singular and plural names are the same kind.
    /// </summary>
    public enum FolderContentsType
    {
        Unknown,
        Folders,
        Items,
        Folder = Folders,
        Item = Items,
    }

    /// <summary>
    /// One entry of a folder: a folder or an item.
    /// </summary>
    public class FolderContents
    {
        public FolderContentsType Type { get; set; }
        public Folder Folder { get; set; }
        public Item Item { get; set; }
    }
}
