// Stand-in for the cloud model client's models API (Autodesk.C4R.Model.Client.IModelsDataClient):
// the models of a project. ModelsDataClient answers from the local replacement of the services; a
// project or model it does not hold answers 404.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.Http;
using Autodesk.Revit.CloudServices;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public class Model
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string LogicalPath { get; set; }
        public string ParentURN { get; set; }
        public string LineageURN { get; set; }
        public int? LastRevitVersion { get; set; }
    }

    public class GetAllModelsRequest : RestRequest { public string ProjectId { get; set; } }
    public class GetAllModelsResponse : RestResponse { public List<Model> Models { get; set; } }
    public class GetModelRequest : RestRequest { public Guid ProjectId { get; set; } public Guid ModelId { get; set; } }
    public class GetModelResponse : RestResponse { public Model Model { get; set; } }
}

namespace Autodesk.C4R.Model.Client
{
    public interface IModelsDataClient
    {
        Task<GetAllModelsResponse> GetAllModelsAsync(GetAllModelsRequest request, CancellationToken cancellationToken);
        Task<GetModelResponse> GetModelAsync(GetModelRequest request, CancellationToken cancellationToken);
    }

    public class ModelsDataClient : IModelsDataClient
    {
        private readonly LocalCloudService m_service;

        public ModelsDataClient(LocalCloudService service) { m_service = service; }

        public Task<GetAllModelsResponse> GetAllModelsAsync(GetAllModelsRequest request, CancellationToken cancellationToken) =>
            Task.Run(() =>
            {
                List<DataContracts.Model> models = Guid.TryParse(request.ProjectId, out Guid projectId) ? m_service.Models(projectId) : null;
                return new GetAllModelsResponse { Models = models ?? new List<DataContracts.Model>(), StatusCode = models == null ? HttpStatusCode.NotFound : HttpStatusCode.OK };
            }, cancellationToken);

        public Task<GetModelResponse> GetModelAsync(GetModelRequest request, CancellationToken cancellationToken) =>
            Task.Run(() =>
            {
                DataContracts.Model model = m_service.Model(request.ProjectId, request.ModelId, out HttpStatusCode status);
                return new GetModelResponse { Model = model, StatusCode = status };
            }, cancellationToken);
    }
}
