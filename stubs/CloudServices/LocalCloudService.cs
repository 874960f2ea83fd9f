// Local replacement of the cloud services (data management gateway, project management, models
// service) for the stand-in: no network; it answers from a JSON data file on this machine, named by
// the setting HOST_CLOUD_DATA (CloudConfigurationProvider.LocalServiceData). The file holds
//   "regions": the regions served;
//   "gateway": JSON:API answers by request path ("hubs", "hubs/{hub}/projects", ...): a list of
//              resources, or {"data": [...], "included": [...]}; lists are paged by page[size] and
//              page[cursor] with prev/next links;
//   "permissions": the actions the user may take on each folder;
//   "projects": the management projects; "models": the models of each project (by project GUID);
//   "modelData": the models the model server holds (see LocalModelService).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.Management.Client.Entities.Projects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.CloudServices
{
    public class LocalCloudService
    {
        private static readonly Dictionary<string, LocalCloudService> s_opened = new Dictionary<string, LocalCloudService>(StringComparer.OrdinalIgnoreCase);

        private readonly JObject m_data;
        private readonly object m_lock = new object();

        private LocalCloudService(JObject data) { m_data = data; }

        /// <summary>The service of the given data file, read once per session.</summary>
        public static LocalCloudService Open(string dataFile)
        {
            if (string.IsNullOrEmpty(dataFile))
                throw new InvalidOperationException("No local cloud service data: set HOST_CLOUD_DATA to its file.");
            string path = Path.GetFullPath(dataFile);
            lock (s_opened)
            {
                if (!s_opened.TryGetValue(path, out LocalCloudService service))
                    s_opened[path] = service = new LocalCloudService(JObject.Parse(File.ReadAllText(path)));
                return service;
            }
        }

        /// <summary>A section of the data as it is in the file (for the other local services).</summary>
        internal JToken Section(string name) => m_data[name];

        /// <summary>Whether the service serves the region (every region when the file names none).</summary>
        public bool ServesRegion(string region) =>
            !(m_data["regions"] is JArray regions) || regions.Any(r => string.Equals((string)r, region, StringComparison.OrdinalIgnoreCase));

        /// <summary>The JSON:API answer for a gateway path, one page of it when paging is asked for.</summary>
        public string Gateway(string path, int? pageSize, string pageCursor, out HttpStatusCode status)
        {
            JToken entry = m_data["gateway"]?[path];
            if (entry == null)
            {
                status = HttpStatusCode.NotFound;
                return null;
            }
            status = HttpStatusCode.OK;
            JToken data = entry is JObject document && document["data"] != null ? document["data"] : entry;
            var answer = new JObject();
            if (entry is JObject withIncluded && withIncluded["included"] != null)
                answer["included"] = withIncluded["included"].DeepClone();
            if (data is JArray list && (pageSize.HasValue || !string.IsNullOrEmpty(pageCursor)))
            {
                int offset = 0, size = pageSize ?? 0;
                if (!string.IsNullOrEmpty(pageCursor))
                {
                    string[] parts = pageCursor.Split('.');
                    offset = int.Parse(parts[0]);
                    size = int.Parse(parts[1]);
                }
                if (size <= 0)
                    size = list.Count;
                answer["data"] = new JArray(list.Skip(offset).Take(size).Select(t => t.DeepClone()));
                var links = new JObject();
                if (offset > 0)
                    links["prev"] = new JObject { ["href"] = PageLink(path, Math.Max(0, offset - size), size) };
                if (offset + size < list.Count)
                    links["next"] = new JObject { ["href"] = PageLink(path, offset + size, size) };
                answer["links"] = links;
            }
            else
                answer["data"] = data.DeepClone();
            return answer.ToString(Formatting.None);
        }

        private static string PageLink(string path, int offset, int size) =>
            "local://gateway/" + path + "?page%5Bcursor%5D=" + offset + "." + size;

        /// <summary>A permission-check command answer: for each resource, whether the user may take any of the actions.</summary>
        public string CheckPermission(string projectId, IList<string> resourceIds, IList<string> requiredActions)
        {
            var permissions = new JArray();
            foreach (string id in resourceIds)
            {
                var allowed = (m_data["permissions"]?[id] as JArray)?.Select(a => (string)a) ?? Enumerable.Empty<string>();
                permissions.Add(new JObject { ["type"] = "folders", ["id"] = id, ["permission"] = allowed.Intersect(requiredActions).Any() });
            }
            var answer = new JObject
            {
                ["data"] = new JObject
                {
                    ["type"] = "commands",
                    ["id"] = Guid.NewGuid().ToString(),
                    ["attributes"] = new JObject
                    {
                        ["status"] = "committed",
                        ["extension"] = new JObject
                        {
                            ["type"] = "commands:autodesk.core:CheckPermission",
                            ["version"] = "1.0.0",
                            ["data"] = new JObject { ["requiredActions"] = new JArray(requiredActions), ["permissions"] = permissions },
                        },
                    },
                },
            };
            return answer.ToString(Formatting.None);
        }

        public List<Project> ManagementProjects()
        {
            lock (m_lock)
                return (m_data["projects"] as JArray)?.ToObject<List<Project>>() ?? new List<Project>();
        }

        public Project ManagementProject(Guid id) => ManagementProjects().FirstOrDefault(p => p.Id == id);

        public Project AddManagementProject(Project project)
        {
            lock (m_lock)
            {
                if (project.Id == Guid.Empty)
                    project.Id = Guid.NewGuid();
                if (!(m_data["projects"] is JArray projects))
                    m_data["projects"] = projects = new JArray();
                projects.Add(JObject.FromObject(project));
                return project;
            }
        }

        /// <summary>The models of a project, or null when the service holds no such project.</summary>
        public List<Model> Models(Guid projectId) => (m_data["models"]?[projectId.ToString()] as JArray)?.ToObject<List<Model>>();

        /// <summary>One model; 404 when project or model is unknown, 403 when the model is marked forbidden.</summary>
        public Model Model(Guid projectId, Guid modelId, out HttpStatusCode status)
        {
            JObject model = (m_data["models"]?[projectId.ToString()] as JArray)?.OfType<JObject>().FirstOrDefault(m => Guid.TryParse((string)m["id"], out Guid id) && id == modelId);
            if (model == null)
            {
                status = HttpStatusCode.NotFound;
                return null;
            }
            if ((bool?)model["forbidden"] == true)
            {
                status = HttpStatusCode.Forbidden;
                return null;
            }
            status = HttpStatusCode.OK;
            return model.ToObject<Model>();
        }
    }
}
