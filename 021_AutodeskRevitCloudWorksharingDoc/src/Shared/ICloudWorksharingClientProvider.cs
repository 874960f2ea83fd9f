namespace Autodesk.Revit.CloudWorksharing.Shared
{
    /// <summary>
    /// Hands out the client of a cloud service for a region; null when the region has none.
    /// </summary>
    public interface ICloudWorksharingClientProvider<TClient>
    {
        TClient GetClient(string region);
    }
}
