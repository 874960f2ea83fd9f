// Stand-in for the model server's client-server data contracts
// (Autodesk.Revit.RS.Common.ClientServer.DataContract.Model): identities, versions, episodes and the
// model data resources that a model is stored as.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.RS.Common.ClientServer.DataContract.Model
{
    public class GUIDValue
    {
        public GUIDValue(Guid guid) { GUID = guid; }
        public Guid GUID { get; }
        public override bool Equals(object obj) => obj is GUIDValue other && other.GUID == GUID;
        public override int GetHashCode() => GUID.GetHashCode();
        public override string ToString() => GUID.ToString();
    }

    public class EpisodeGuid
    {
        public EpisodeGuid(GUIDValue guidValue) { GUIDValue = guidValue; }
        public GUIDValue GUIDValue { get; }
    }

    public class VersionNumber
    {
        public VersionNumber(int number) { Number = number; }
        public int Number { get; }
    }

    public class ModelHistoryCheckInfo
    {
        public ModelHistoryCheckInfo(EpisodeGuid episodeGuid, GUIDValue localModelGuid) { EpisodeGuid = episodeGuid; LocalModelGuid = localModelGuid; }
        public EpisodeGuid EpisodeGuid { get; }
        public GUIDValue LocalModelGuid { get; }
    }

    public class ModelVersion
    {
        public ModelVersion(VersionNumber versionNumber, ModelHistoryCheckInfo historyCheckInfo) { VersionNumber = versionNumber; HistoryCheckInfo = historyCheckInfo; }
        public VersionNumber VersionNumber { get; }
        public ModelHistoryCheckInfo HistoryCheckInfo { get; }
    }

    public class ModelIdentity
    {
        public ModelIdentity(GUIDValue identityGuid) { IdentityGUID = identityGuid; }
        public GUIDValue IdentityGUID { get; }
    }

    public enum ModelDataResourceType { Unknown = 0, Stream = 1, ElementData = 2, Permissions = 3 }

    public enum ModelDataResourceWriteAction { Add = 0, Update = 1, Delete = 2 }

    public class ModelDataResourceId
    {
        public ModelDataResourceId(ModelDataResourceType resourceType, int resourceNumber) { ResourceType = resourceType; ResourceNumber = resourceNumber; }
        public ModelDataResourceType ResourceType { get; }
        public int ResourceNumber { get; }
        public override bool Equals(object obj) => obj is ModelDataResourceId other && other.ResourceType == ResourceType && other.ResourceNumber == ResourceNumber;
        public override int GetHashCode() => ((int)ResourceType * 397) ^ ResourceNumber;
    }

    public class ModelDataResourceInfo
    {
        public ModelDataResourceInfo(ModelDataResourceId resourceId, int revision) { ResourceId = resourceId; Revision = revision; }
        public ModelDataResourceId ResourceId { get; }
        public int Revision { get; }
        public string ResourceFileName { get; set; }
        public int TimelineVersion { get; set; }
    }

    public class ModelDataResourceMetadata
    {
        public ModelDataResourceMetadata(long resourceSize) { ResourceSize = resourceSize; }
        public long ResourceSize { get; }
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

    /// <summary>Resources of a model by their info.</summary>
    public class ModelDataResourceMap : Dictionary<ModelDataResourceInfo, ModelDataResourceMetadata> { }

    public enum ProductReleaseVersion { CurrentRelease = 2026 }
    public enum DataFormatVersion { CurrentDataFormat = 1 }
    public enum PermissionsFormatVersion { CurrentPermissionsFormat = 1 }
    public enum ModelProperties { NoSessionActive = 0, SingleUserSessionActive = 1 }

    /// <summary>The fault the model server sends for a model it does not hold.</summary>
    public class ModelMissingFault { }

    // Contract types the clients name but whose members nothing reads.
    public class ModelState { }
    public class ModelData { }
    public class ModelDataResourceLimitedInfo { }
    public class AccessProperties { }
    public class ReferencedFile { }
    public class VersioningProperties { }
    public class ModelPtr { }
    public class DocumentHistoryId { }
}
