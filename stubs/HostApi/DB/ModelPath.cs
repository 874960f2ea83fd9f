// Stand-in for the host API's model paths (Autodesk.Revit.DB): a file path, or a cloud path that names
// a model by region, project GUID and model GUID; ModelPathUtils converts between them and the
// user-visible text ("cloud://REGION/PROJECT/MODEL" for a cloud model).
using System;

namespace Autodesk.Revit.DB
{
    public abstract class ModelPath
    {
        public bool CloudPath => IsCloud;
        internal abstract bool IsCloud { get; }
        public virtual string Region => null;
        public virtual Guid GetProjectGUID() => Guid.Empty;
        public virtual Guid GetModelGUID() => Guid.Empty;
        internal abstract string UserVisiblePath { get; }

        /// <summary>The path as the user sees it.</summary>
        public string GetPath() => UserVisiblePath;
    }

    public class FilePath : ModelPath
    {
        private readonly string m_path;

        public FilePath(string path) { m_path = path; }

        internal override bool IsCloud => false;
        internal override string UserVisiblePath => m_path;
    }

    public class CloudPath : ModelPath
    {
        private readonly string m_region;
        private readonly Guid m_project;
        private readonly Guid m_model;

        public CloudPath(string region, Guid projectGuid, Guid modelGuid)
        {
            m_region = region; m_project = projectGuid; m_model = modelGuid;
        }

        internal override bool IsCloud => true;
        public override string Region => m_region;
        public override Guid GetProjectGUID() => m_project;
        public override Guid GetModelGUID() => m_model;
        internal override string UserVisiblePath => $"{ModelPathUtils.CloudPrefix}{m_region}/{m_project}/{m_model}";
    }

    public static class ModelPathUtils
    {
        internal const string CloudPrefix = "cloud://";

        public static ModelPath ConvertUserVisiblePathToModelPath(string path)
        {
            if (path != null && path.StartsWith(CloudPrefix, StringComparison.OrdinalIgnoreCase))
            {
                string[] parts = path.Substring(CloudPrefix.Length).Split('/');
                if (parts.Length == 3 && Guid.TryParse(parts[1], out Guid project) && Guid.TryParse(parts[2], out Guid model))
                    return new CloudPath(parts[0], project, model);
            }
            // In this stub a null path gives a FilePath holding null, where Revit throws an
            // ArgumentNullException.
            return new FilePath(path);
        }

        public static string ConvertModelPathToUserVisiblePath(ModelPath path) => path.UserVisiblePath;

        public static ModelPath ConvertCloudGUIDsToCloudPath(string region, Guid projectGuid, Guid modelGuid) => new CloudPath(region, projectGuid, modelGuid);
    }
}
