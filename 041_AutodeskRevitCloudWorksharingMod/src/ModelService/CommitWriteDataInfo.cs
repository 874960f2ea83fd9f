namespace Autodesk.Revit.CloudWorksharing.ModelData.ModelService
{
    /// <summary>
    /// Where a committed model goes and what the commit says.
    /// </summary>
    public class CommitWriteDataInfo
    {
        public string FolderId { get; set; }
        public string ModelName { get; set; }
        public string Comment { get; set; }
    }
}
