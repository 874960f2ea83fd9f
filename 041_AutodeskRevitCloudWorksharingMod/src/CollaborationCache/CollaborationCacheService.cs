namespace Autodesk.Revit.CloudWorksharing.ModelData.CollaborationCache
{
    /// <summary>
    /// The cache of collaboration data shared by the documents of a session.
    /// </summary>
    public interface ICollaborationCacheService
    {
    }

    public class CollaborationCacheService : ICollaborationCacheService
    {
    }
}
