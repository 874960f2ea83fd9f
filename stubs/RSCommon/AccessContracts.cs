// Stand-in for the model server's access contracts (Autodesk.Revit.RS.Common.ClientServer.DataContract
// .ModelAccess, .SessionToken, .Locks): the token of a read or write, the credentials to write data,
// the session token that names user, product and model, the busy-model faults and lock states.
using System;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;

namespace Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess
{
    public class ModelDataAccessToken
    {
        public ModelDataAccessToken(GUIDValue accessGuid, EpisodeGuid creationDate) { AccessGuid = accessGuid; CreationDate = creationDate; }
        public GUIDValue AccessGuid { get; }
        public EpisodeGuid CreationDate { get; }
    }

    public class DataWritingCredentials
    {
        public DataWritingCredentials(string path, string accessKey, string secretAccessKey, string sessionToken, DateTime expiration)
        {
            Path = path; AccessKey = accessKey; SecretAccessKey = secretAccessKey; SessionToken = sessionToken; Expiration = expiration;
        }
        public string Path { get; }
        public string AccessKey { get; }
        public string SecretAccessKey { get; }
        public string SessionToken { get; }
        public DateTime Expiration { get; }
    }

    public enum ReadDataOption { Default = 0, FullDownload = 1, Incremental = 2 }

    /// <summary>One resource to write and the local file that holds its data.</summary>
    public class WriteDataRecord
    {
        public WriteDataRecord(ModelDataResource resource, string localFileName) { Resource = resource; LocalFileName = localFileName; }
        public ModelDataResource Resource { get; }
        public string LocalFileName { get; }
    }

    /// <summary>The fault the model server sends while another user holds the model.</summary>
    public class ModelAccessContentionFault { }

    /// <summary>The fault a client raises when it gave up waiting for a busy model.</summary>
    public class ModelAccessContentionRetryDismissedFault { }
}

namespace Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken
{
    public class ServiceSessionToken
    {
        public string OperationGUID { get; set; }
        public string UserName { get; set; }
        public string Product { get; set; }
    }

    public class ServiceModelSessionToken : ServiceSessionToken
    {
        public string Region { get; set; }
        public Guid ProjectGuid { get; set; }
        public Guid ModelGuid { get; set; }
        public Guid ClientModelGuid { get; set; }
    }
}

namespace Autodesk.Revit.RS.Common.ClientServer.DataContract.Locks
{
    public enum LockStatus { Unlocked = 0, Locked = 1, LockedByOther = 2 }
}
