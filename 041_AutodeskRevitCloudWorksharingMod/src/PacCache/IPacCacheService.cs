using System;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;

namespace Autodesk.Revit.CloudWorksharing.ModelData.PacCache
{
    /// <summary>
    /// The local cache of cloud model data: tells the local cache service what the host does with a
    /// model, and copies cached stream files.
    /// </summary>
    public interface IPacCacheService
    {
        void SendTouchActivity(string region, Guid projectGuid, Guid modelGuid, string targetVersionUrn);
        void SendBeginSyncActivity(string region, Guid projectGuid, Guid modelGuid, Guid clientModelGuid,
            Guid localVersionEpisodeGuid, int localVersionNumber, string targetVersionUrn, ReadDataOption readDataOption);
        void SendDownloadStreamFileActivity(string region, Guid projectGuid, Guid modelGuid, string streamFileName);
        bool CopyStreamFile(Guid projectGuid, Guid modelGuid, Guid versionEpisodeGuid, string streamFileName, string destinationFilePath);
    }
}
