// The stand-in host's opening of cloud models, done as the host does it through the model data services
// of the extended API: the central's data is downloaded into a local copy (with the worksharing progress
// of creating that copy), then the local copy is loaded (with load progress) and opened as the
// document of the cloud model. A cloud model's stand-in model file is its resource "model.json".
// Also the host's utilities on cloud models that work the same way: the single-user session owner,
// and a local file made from a version of the central.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudServices;
using Autodesk.Revit.CloudWorksharing.ModelData.DataContracts;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;

namespace Autodesk.Revit.DB
{
    internal static class CloudModelOpening
    {
        internal const string ModelFileResource = "model.json";

        internal static LocalDocumentMetadata Metadata(ModelPath cloud, int version = 0) =>
            new LocalDocumentMetadata { Region = cloud.Region, ProjectGuid = cloud.GetProjectGUID(), CentralModelGuid = cloud.GetModelGUID(), LatestVersionNumber = version };

        /// <summary>The model's name as the cloud lists it, else its GUID.</summary>
        private static string ModelName(Application app, ModelPath cloud)
        {
            string data = app.GetExtendedApiService<CloudConfigurationProvider>()?.LocalServiceData;
            string name = data == null ? null : LocalCloudService.Open(data).Models(cloud.GetProjectGUID())?.FirstOrDefault(m => m.Id == cloud.GetModelGUID())?.Name;
            return name ?? cloud.GetModelGUID().ToString();
        }

        /// <summary>The host's exception for a failure of the cloud services.</summary>
        internal static Exception HostException(Exception e)
        {
            switch (e)
            {
                case FaultException<ModelMissingFault> _:
                    return new CentralModelMissingException();
                case FaultException<ModelAccessContentionFault> _:
                case FaultException<ModelAccessContentionRetryDismissedFault> _:
                    return new CentralModelContentionException();
                case CommunicationException _:
                case DataStorageClient.Exceptions.ServerCommunicationException _:
                case System.InvalidOperationException _:
                    return new RevitServerCommunicationException(e.Message);
                default:
                    return e;
            }
        }

        internal static Document Open(Application app, CloudPath cloud, OpenOptions options)
        {
            string name = ModelName(app, cloud);
            string userVisible = ModelPathUtils.ConvertModelPathToUserVisiblePath(cloud);
            // The local copy goes into a folder under the system temp path, one folder per model
            // GUID, rather than into the collaboration cache under the user's local application
            // data, where Revit keeps its local copies of cloud models.
            string folder = Path.Combine(Path.GetTempPath(), "host-cloud-locals", cloud.GetModelGUID().ToString());
            string location = Path.Combine(folder, name + ".rvt");
            LocalDocumentMetadata metadata = Metadata(cloud);
            var progress = new CreateRelatedFileProgressChangedEventArgs { CreatingCloudSharedLocal = true, FullDownload = true, Location = location, Status = RevitAPIEventStatus.Succeeded };
            try
            {
                var read = app.GetExtendedApiService<IModelDataReadService>();
                var (resources, token, _) = read.BeginReadData(null, metadata, Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ReadDataOption.FullDownload);
                progress.TotalSize = resources.Sum(r => (double)r.Item2.ResourceSize);
                app.RaiseWorksharedOperationProgressChanged(progress);
                Directory.CreateDirectory(folder);
                var helper = read.CreateResourceDownloadHelper(resources, token);
                Stopwatch watch = Stopwatch.StartNew();
                foreach (var resource in resources)
                {
                    read.ReadData(metadata, token, resource.Item1, Path.Combine(folder, resource.Item1.ResourceFileName), helper);
                    progress = new CreateRelatedFileProgressChangedEventArgs
                    {
                        CreatingCloudSharedLocal = true, FullDownload = true, Location = location, Status = RevitAPIEventStatus.Succeeded,
                        TotalSize = progress.TotalSize, FinishedSize = progress.FinishedSize + resource.Item2.ResourceSize,
                    };
                    progress.Speed = progress.FinishedSize / Math.Max(watch.Elapsed.TotalSeconds, 0.001);
                    app.RaiseWorksharedOperationProgressChanged(progress);
                }
                read.EndReadData(null, metadata, token, metadata.LocalModelGuid);
                // The file written at location holds only the user-visible cloud path as text,
                // while Revit's local copy of a cloud model is a full model file; here the
                // document's content is read from the downloaded model.json resource instead.
                File.WriteAllText(location, userVisible);
            }
            catch (Exception e)
            {
                // A download that had started reports its failure.
                if (progress.TotalSize > 0 || progress.FinishedSize > 0)
                    app.RaiseWorksharedOperationProgressChanged(new CreateRelatedFileProgressChangedEventArgs
                    {
                        CreatingCloudSharedLocal = true, FullDownload = true, Location = location, Status = RevitAPIEventStatus.Failed,
                        TotalSize = progress.TotalSize, FinishedSize = progress.FinishedSize,
                    });
                Exception hostException = HostException(e);
                if (hostException == e)
                    throw;
                throw hostException;
            }

            app.RaiseDocumentOpening(userVisible);
            string caption = "Load " + userVisible;
            Document document;
            try
            {
                app.RaiseProgressChanged(caption, ProgressStage.Started, 0, 100);
                string modelFile = Path.Combine(folder, ModelFileResource);
                document = File.Exists(modelFile) ? ModelFile.Read(app, modelFile) : new Document(app, name, userVisible);
                app.RaiseProgressChanged(caption, ProgressStage.PositionChanged, 50, 100);
                document.SourceFile = File.Exists(modelFile) ? modelFile : null;
                document.Title = name;
                document.PathName = userVisible;
                document.CloudModelPath = cloud;
                app.RaiseProgressChanged(caption, ProgressStage.PositionChanged, 100, 100);
                app.RaiseProgressChanged(caption, ProgressStage.Finished, 100, 100);
            }
            catch
            {
                app.RaiseDocumentOpened(null, RevitAPIEventStatus.Failed);
                throw;
            }
            app.AddDocument(document);
            app.RaiseDocumentOpened(document, RevitAPIEventStatus.Succeeded);
            return document;
        }
    }

    public static class ModelUtils
    {
        /// <summary>The user who holds the single-user session of the cloud model; empty when nobody does.</summary>
        public static string GetSingleUserModelCurrentSessionOwner(ModelPath path)
        {
            try
            {
                return Application.Current.GetExtendedApiService<ISingleUserCloudModelService>().CheckSingleUserModelSessionOwner(CloudModelOpening.Metadata(path));
            }
            catch (Exception e) when (CloudModelOpening.HostException(e) != e)
            {
                throw CloudModelOpening.HostException(e);
            }
        }
    }

    public enum RelatedFileResult { RelatedFileResult_OK, RelatedFileResult_Failed }

    public static class RelatedFileUtils
    {
        /// <summary>Writes the model file of a version of the cloud model to a local path; only the latest version is kept in the cloud here.</summary>
        public static RelatedFileResult CreateFileFromCloudVersion(ModelPath cloudPath, ModelPath localPath, int modelVersion = 0)
        {
            var read = Application.Current.GetExtendedApiService<IModelDataReadService>();
            if (modelVersion > 0 && !read.IsUpToDate(CloudModelOpening.Metadata(cloudPath, modelVersion)))
                return RelatedFileResult.RelatedFileResult_Failed;
            LocalDocumentMetadata metadata = CloudModelOpening.Metadata(cloudPath);
            var (resources, token, _) = read.BeginReadData(null, metadata, Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ReadDataOption.FullDownload);
            var model = resources.FirstOrDefault(r => r.Item1.ResourceFileName == CloudModelOpening.ModelFileResource);
            if (model == null)
                return RelatedFileResult.RelatedFileResult_Failed;
            read.ReadData(metadata, token, model.Item1, localPath.GetPath(), read.CreateResourceDownloadHelper(resources, token));
            read.EndReadData(null, metadata, token, metadata.LocalModelGuid);
            return RelatedFileResult.RelatedFileResult_OK;
        }
    }
}
