// Stand-in for the cloud model client's model data API (Autodesk.C4R.Model.Client.IModelDataClient):
// the data and runtime state of a model as the server sees it against the local copy. ModelDataClient
// asks the local replacement of the model server.
using System;
using System.Threading.Tasks;
using Autodesk.C4R.Model.Client.DataContracts;
using Autodesk.Http;
using Autodesk.Revit.CloudServices;

namespace Autodesk.C4R.Model.Client.DataContracts
{
    public enum ModelDataState { Unknown = 0, UpToDate = 1, Outdated = 2, Missing = 3 }
    public enum ModelState { Unknown = 0, Available = 1, InUse = 2 }

    public class ModelBasedRequest : RestRequest
    {
        public Guid ProjectGuid { get; set; }
        public Guid ModelGuid { get; set; }
        public Guid ClientModelGuid { get; set; }
        public string LocalMachineName { get; set; }
        public int LocalModelVersion { get; set; }
        public Guid LatestEpisodeGuid { get; set; }
    }

    public class GetModelStatesResponse : RestResponse
    {
        public ModelDataState DataState { get; set; }
        public ModelState RuntimeState { get; set; }
    }

    // Contract types the clients name but whose members nothing reads.
    public class GUIDValue { }
    public class ModelAccessResponse : RestResponse { }
    public class GetModelDataResponse : RestResponse { }
    public enum ModelDataResponseState { Unknown = 0 }
    public class ModelDataSignedUri { }
    public class ModelMetadata { }
    public class ModelFileInfo { }
    public class ReferencedFileInfo { }
    public class RegisterClientModelResponse : RestResponse { }
    public class RequestModelDataResponse : RestResponse { }
    public class RevisionInfo { }
    public enum ModelAccessType { Unknown = 0 }
    public class ModelDataResourceInfo { }
}

namespace Autodesk.C4R.Model.Client
{
    public interface IModelDataClient
    {
        Task<GetModelStatesResponse> GetModelStatesAsync(ModelBasedRequest request);
    }

    public class ModelDataClient : IModelDataClient
    {
        private readonly LocalModelService m_server;

        public ModelDataClient(LocalModelService server) { m_server = server; }

        public Task<GetModelStatesResponse> GetModelStatesAsync(ModelBasedRequest request) =>
            Task.Run(() =>
            {
                var response = new GetModelStatesResponse();
                if (!m_server.GetModelStates(request.ModelGuid, request.LocalModelVersion, request.LatestEpisodeGuid, out ModelDataState dataState, out ModelState runtimeState))
                    response.StatusCode = System.Net.HttpStatusCode.NotFound;
                response.DataState = dataState;
                response.RuntimeState = runtimeState;
                return response;
            });
    }
}
