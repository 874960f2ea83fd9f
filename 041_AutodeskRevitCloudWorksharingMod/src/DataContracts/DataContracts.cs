using System;
using Autodesk.C4R.Model.Client.DataContracts;
using RsModelDataResourceType = Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelDataResourceType;

namespace Autodesk.Revit.CloudWorksharing.ModelData.DataContracts
{
    /// <summary>
    /// The service's view of a model: its data against the local copy, and whether someone holds it.
    /// </summary>
    public class ModelStates
    {
        public ModelDataState DataState { get; set; }
        public ModelState RuntimeState { get; set; }
    }

    /// <summary>
    /// Same values as the server contract's option.
    /// </summary>
    public enum ReadDataOption { Default = 0, FullDownload = 1, Incremental = 2 }

    /// <summary>
    /// Same values as the server contract's resource type.
    /// </summary>
    public enum ModelDataResourceType { Unknown = 0, Stream = 1, ElementData = 2, Permissions = 3 }

    /// <summary>
    /// Same values as the server contract's write action.
    /// </summary>
    public enum ModelDataResourceWriteAction { Add = 0, Update = 1, Delete = 2 }

    /// <summary>
    /// A resource's type and number; the type is kept as the server contract's type it maps to.
    /// </summary>
    public class ModelDataResourceId
    {
        public ModelDataResourceId(ModelDataResourceType resourceType, int resourceNumber)
        {
            ResourceType = (RsModelDataResourceType)resourceType;
            ResourceNumber = resourceNumber;
        }

        public RsModelDataResourceType ResourceType { get; }
        public int ResourceNumber { get; }
    }

    public class ModelDataResourceInfo
    {
        public ModelDataResourceId ResourceId { get; set; }
        public int Revision { get; set; }
        public string ResourceFileName { get; set; }
        public int TimelineVersion { get; set; }
        public Guid VersionEpisodeGuid { get; set; }
    }

    public class ModelDataResourceMetadata
    {
        public long ResourceSize { get; set; }
    }

    public class ModelDataAccessToken
    {
        public Guid AccessGuid { get; set; }
        public Guid CreationDate { get; set; }
    }

    public class DataWritingCredentials
    {
        public string Path { get; set; }
        public string AccessKey { get; set; }
        public string SecretAccessKey { get; set; }
        public string SessionToken { get; set; }
        public DateTime Expiration { get; set; }
    }

    public class ModelDataResource
    {
        public ModelDataResourceId Id { get; set; }
        public int Revision { get; set; }
        public string Name { get; set; }
        public int Version { get; set; }
        public ModelDataResourceWriteAction Operation { get; set; }
        public object ResourceObject { get; set; }
        public long Size { get; set; }
    }
}
