namespace Autodesk.Revit.CloudWorksharing.ModelData
{
    /// <summary>
    /// Told while an access waits because another user holds the central model; answers whether to
    /// keep waiting.
    /// </summary>
    public interface ICentralLockedCallBackWrapper
    {
        bool ContinueWaiting(string accessDescription, int attempt);
    }
}
