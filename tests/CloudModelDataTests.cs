using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Autodesk.Revit;
using Autodesk.Revit.CloudServices;
using Autodesk.Revit.CloudWorksharing.ModelData;
using Autodesk.Revit.CloudWorksharing.ModelData.DataContracts;
using Autodesk.Revit.CloudWorksharing.ModelData.ModelService;
using Autodesk.Revit.CloudWorksharing.ModelData.PacCache;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.ModelAccess;
using DataStorageClient.Exceptions;
using Xunit;
using ModelDataAccessToken = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ModelDataAccessToken;
using ModelDataResource = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ModelDataResource;
using ModelDataResourceId = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ModelDataResourceId;
using ModelDataResourceInfo = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ModelDataResourceInfo;
using ModelDataResourceMetadata = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ModelDataResourceMetadata;
using ModelDataResourceType = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ModelDataResourceType;
using ModelDataResourceWriteAction = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ModelDataResourceWriteAction;
using ReadDataOption = Autodesk.Revit.CloudWorksharing.ModelData.DataContracts.ReadDataOption;

namespace Tests
{
    /// <summary>
    /// Each test changes process-wide state (an environment variable, a static retry interval, the
    /// login), and Dispose puts all of it back. Every test works on its own temp copy of
    /// cloud.json, so writes never reach the shared test data.
    /// </summary>
    public class CloudModelDataTests : IDisposable
    {
        /// <summary>
        /// The single-user model in the test data. At the start it is held by other.user.
        /// CloudOpenModelTests uses the same value for the same model.
        /// </summary>
        private static readonly Guid SingleUserModel = new Guid("aaaaaaaa-0000-0000-0000-000000000003");

        private readonly string m_data;
        private readonly string m_folder;
        private readonly ExampleHost.Session m_session;
        /// <summary>
        /// Field initializers run before the constructor body, so these hold the values from before
        /// the test changed them.
        /// </summary>
        private readonly string m_savedSetting = Environment.GetEnvironmentVariable("HOST_CLOUD_DATA");
        private readonly TimeSpan m_savedInterval = PatientModelAccessService.RetryInterval;

        /// <summary>Counts the waits for a busy model and answers whether to go on waiting.</summary>
        private class CentralLocked : ICentralLockedCallBackWrapper
        {
            public int Waits;
            public int GiveUpAfter = int.MaxValue;
            /// <summary>
            /// The count rises before the comparison, so GiveUpAfter = 3 answers true, true, false
            /// and leaves Waits at 3. The default int.MaxValue never gives up.
            /// </summary>
            public bool ContinueWaiting(string accessDescription, int attempt) => ++Waits < GiveUpAfter;
        }

        public CloudModelDataTests()
        {
            // Each test gets its own copy of the cloud data, so the model server starts from the file.
            m_folder = Path.Combine(Path.GetTempPath(), "cloud-model-" + Guid.NewGuid());
            Directory.CreateDirectory(m_folder);
            m_data = Path.Combine(m_folder, "cloud.json");
            File.Copy(HostStartTests.Data(Path.Combine("cloud", "cloud.json")), m_data);
            // This is set before Program.Start so the new session uses this copy of the data.
            Environment.SetEnvironmentVariable("HOST_CLOUD_DATA", m_data);
            // Busy-model tests wait through several retries, and 10 ms keeps them short. The
            // interval is static, so Dispose restores it.
            PatientModelAccessService.RetryInterval = TimeSpan.FromMilliseconds(10);
            // Expected results below carry this name, such as "owner: local.user" and the
            // single-user session owner.
            AdWebServicesBase.GetInstance().Login("local.user", TimeSpan.FromHours(1));
            m_session = ExampleHost.Program.Start(new StringWriter());
        }

        public void Dispose()
        {
            AdWebServicesBase.GetInstance().Logout();
            PatientModelAccessService.RetryInterval = m_savedInterval;
            Environment.SetEnvironmentVariable("HOST_CLOUD_DATA", m_savedSetting);
            Directory.Delete(m_folder, true);
        }

        private T Service<T>() => m_session.Application.GetExtendedApiService<T>();

        /// <summary>
        /// Version 0 means no version is held locally, so a read lists every resource of the model.
        /// </summary>
        private static LocalDocumentMetadata Document(Guid model, int version = 0) =>
            new LocalDocumentMetadata { Region = "US", ProjectGuid = CloudDocumentManagementTests.TowerProject, CentralModelGuid = model, LatestVersionNumber = version };

        /// <summary>
        /// Every access opens the file again, so it sees what the services have written, such as a
        /// committed version.
        /// </summary>
        private LocalModelService Server => LocalModelService.Open(m_data);

        [Fact]
        public void StartRegistersTheModelDataServicesAndInstallsLoggerAndAccessor()
        {
            var output = new StringWriter();
            // A second session is started only to capture its start output. The session from the
            // constructor writes to a discarded writer.
            ExampleHost.Session session = ExampleHost.Program.Start(output);
            Assert.Equal("Succeeded", session.Started[typeof(CloudWorksharingModelDataApplication).FullName]);
            foreach (string service in new[] { "ICollaborationCacheService", "IPacCacheService", "IModelDataReadService", "IModelDataWriteService", "ISingleUserCloudModelService", "IModelAccessRetryAlgorithmFactory", "IModelAccessRetrier" })
                Assert.Contains("." + service + " -> ", output.ToString());
            Assert.IsType<ModelDataReadService>(session.Application.GetExtendedApiService<IModelDataReadService>());
            // The PAC cache service is one instance shared across lookups.
            Assert.Same(session.Application.GetExtendedApiService<IPacCacheService>(), session.Application.GetExtendedApiService<IPacCacheService>());
            Assert.NotNull(CloudWorksharingModelDataApplication.Logger);
            Assert.IsType<ExtendedRevitApiAccessorImpl>(RSCloudClientInterop.ExtendedRevitApiAccessor.Instance);
        }

        [Fact]
        public void ModelDataIsReadThroughTheReadServiceAfterWaitingForTheBusyModel()
        {
            var read = Service<IModelDataReadService>();
            LocalDocumentMetadata document = Document(CloudDocumentManagementTests.TowerModel);
            // The model reports busy for two checks, so the reader waits twice before it gets in.
            Server.SetBusy(document.CentralModelGuid, 2);
            var locked = new CentralLocked();

            var (resources, token, reset) = read.BeginReadData(locked, document, ReadDataOption.Default);

            Assert.Equal(2, locked.Waits);
            Assert.False(reset);
            Assert.Equal(new[] { "elements.dat", "model.json", "permissions.dat" }, resources.Select(r => r.Item1.ResourceFileName));
            var helper = read.CreateResourceDownloadHelper(resources, token);
            foreach (var resource in resources)
                read.ReadData(document, token, resource.Item1, Path.Combine(m_folder, resource.Item1.ResourceFileName), helper);
            read.EndReadData(locked, document, token, document.LocalModelGuid);
            Assert.Equal("walls: 12; doors: 4", File.ReadAllText(Path.Combine(m_folder, "elements.dat")));
            Assert.Equal("owner: local.user", File.ReadAllText(Path.Combine(m_folder, "permissions.dat")));

            // The server holds version 3, so a local copy at 3 counts as up to date.
            document.LatestVersionNumber = 3;
            Assert.True(read.IsUpToDate(document));
            Assert.True(read.ModelExists(document));
        }

        [Fact]
        public void ModelDataIsWrittenAndCommittedAsANewVersion()
        {
            var write = Service<IModelDataWriteService>();
            LocalDocumentMetadata document = Document(CloudDocumentManagementTests.TowerModel, 3);
            var locked = new CentralLocked();
            // One busy check means one wait before the write can begin.
            Server.SetBusy(document.CentralModelGuid, 1);

            // The version being written, one above the local version 3.
            ModelDataAccessToken token = write.BeginWriteData(locked, document, 4);
            Assert.Equal(1, locked.Waits);
            var credentials = write.GetWriteDataCredentials(document);
            string local = Path.Combine(m_folder, "elements.new");
            File.WriteAllText(local, "walls: 13; doors: 4");
            // Stream id 1 is the resource read back from the server below. Version 4 matches the
            // version being written.
            var resource = new ModelDataResource { Id = new ModelDataResourceId(ModelDataResourceType.Stream, 1), Name = "elements.dat", Version = 4, Operation = ModelDataResourceWriteAction.Update };
            // The upload must finish before the commit.
            write.GetWriteDataTask(document, credentials, resource, local, new CancellationTokenSource()).Wait();
            Assert.False(write.CheckForPreemptiveCommit(document, token));
            Guid episode = Guid.NewGuid();

            Guid committed = write.CommitWriteData(locked, document, token, new List<ModelDataResource> { resource }, 4, episode, true, "urn:adsk.wipprod:fs.folder:co.pf", "Tower", "walls");

            Assert.Equal(document.CentralModelGuid, committed);
            Assert.Equal(4, Server.Version(committed));
            // The server side uses its own ModelDataResourceType, not the client's DataContracts
            // one.
            Assert.Equal("walls: 13; doors: 4", Server.ResourceText(committed, Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelDataResourceType.Stream, 1));
            // The document still says 3 while the server now holds 4.
            Assert.False(Service<IModelDataReadService>().IsUpToDate(document));
        }

        [Fact]
        public void WaitingForABusyModelEndsWhenTheUserStopsWaiting()
        {
            LocalDocumentMetadata document = Document(CloudDocumentManagementTests.TowerModel, 3);
            Server.SetBusy(document.CentralModelGuid, 10);
            // The model stays busy for longer than the callback will wait, so the third answer
            // ends the wait first.
            var locked = new CentralLocked { GiveUpAfter = 3 };

            // Dismissing the wait gives a different fault from the plain contention fault that a
            // null callback gets.
            var e = Assert.Throws<FaultException<ModelAccessContentionRetryDismissedFault>>(() => Service<IModelDataWriteService>().BeginWriteData(locked, document, 4));
            Assert.Equal(3, locked.Waits);
            Assert.Contains("in use", e.Message);
            // Without a callback nothing waits: the busy model fails the call at once.
            Assert.Throws<FaultException<ModelAccessContentionFault>>(() => Service<IModelDataReadService>().BeginReadData(null, document, ReadDataOption.Default));
        }

        [Fact]
        public void RetrierRetriesServiceFaultsButNotAMissingModelAndGivesBackOutArguments()
        {
            var retrier = Service<IModelAccessRetrier>();
            var algorithm = Service<IModelAccessRetryAlgorithmFactory>().CreateModelAccessContentionRetryAlgo(Document(CloudDocumentManagementTests.TowerModel), new CentralLocked(), "test");
            int calls = 0;
            // The out value is set before the first call throws, but the result comes from the
            // second, successful call.
            Autodesk.Revit.CloudWorksharing.ModelData.Retries.Retry.delBoolSTio<string, int> flaky = (string s, out int length) =>
            {
                length = s.Length;
                if (++calls == 1)
                    throw new FaultException("service hiccup");
                return true;
            };
            // The result lists the return value, then the arguments with out values filled in. The
            // 0 is only the initial out value.
            List<object> result = retrier.Retry(algorithm, flaky, "abcd", 0);
            Assert.Equal(new object[] { true, "abcd", 4 }, result);
            Assert.Equal(2, calls);

            calls = 0;
            // A missing model is never retried, so the delegate runs exactly once.
            Func<int> missing = () => { calls++; throw new FaultException<Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelMissingFault>(new Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelMissingFault()); };
            Assert.Throws<FaultException<Autodesk.Revit.RS.Common.ClientServer.DataContract.Model.ModelMissingFault>>(() => retrier.Retry(algorithm, missing));
            Assert.Equal(1, calls);
        }

        [Fact]
        public void NoServerCallIsMadeWhileServerOperationsAreNotAllowed()
        {
            // This switch is static. The finally restores it so later tests can reach the server
            // again.
            DataStorageServices.RevitDBService.ServerBasedOperationsAllowed = false;
            try
            {
                Assert.Throws<ServerCommandSkippedException>(() => Service<IModelDataReadService>().IsUpToDate(Document(CloudDocumentManagementTests.TowerModel, 3)));
            }
            finally
            {
                DataStorageServices.RevitDBService.ServerBasedOperationsAllowed = true;
            }
        }

        [Fact]
        public void AStreamFileInTheLocalCacheIsCopiedInsteadOfDownloadedUnlessStillBeingWritten()
        {
            var read = Service<IModelDataReadService>();
            LocalDocumentMetadata document = Document(CloudDocumentManagementTests.TowerModel);
            // A fresh project id gives this test its own folder under the shared cache root, and
            // the finally deletes that folder whole.
            document.ProjectGuid = Guid.NewGuid();
            var (resources, token, _) = read.BeginReadData(null, document, ReadDataOption.Default);
            ModelDataResourceInfo elements = resources[0].Item1;
            // Cache layout: root / project / PAC / model / version episode / file name.
            string cached = Path.Combine(LocalCloudCache.getDefaultRootPath(), document.ProjectGuid.ToString(), "PAC", document.CentralModelGuid.ToString(), elements.VersionEpisodeGuid.ToString(), elements.ResourceFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(cached));
            try
            {
                File.WriteAllText(cached, "from the cache");
                // A .tmp file beside the cached file marks it as still being written, so the
                // reader downloads from the server instead.
                File.WriteAllText(cached + ".tmp", "");
                string target = Path.Combine(m_folder, "elements.dat");
                read.ReadData(document, token, elements, target, null);
                Assert.Equal("walls: 12; doors: 4", File.ReadAllText(target));

                // Once the marker is gone, the cached copy is used as-is.
                File.Delete(cached + ".tmp");
                read.ReadData(document, token, elements, target, null);
                Assert.Equal("from the cache", File.ReadAllText(target));
            }
            finally
            {
                Directory.Delete(Path.Combine(LocalCloudCache.getDefaultRootPath(), document.ProjectGuid.ToString()), true);
            }
        }

        [Fact]
        public void ANewModelIsCreatedSavedFileByFileAndCommittedAsItsFirstVersion()
        {
            var write = Service<IModelDataWriteService>();
            var read = Service<IModelDataReadService>();
            // A new id is not in the cloud data, so the model does not exist yet.
            LocalDocumentMetadata document = Document(Guid.NewGuid());
            Assert.False(read.ModelExists(document));

            Assert.Equal(document.CentralModelGuid, write.CreateModel(document, false));
            ModelDataAccessToken token = write.BeginSave(document, 1, true);
            string local = Path.Combine(m_folder, "new.dat");
            File.WriteAllText(local, "first save");
            Assert.True(write.UploadFile(document, token, local, "Elements.dat"));
            // A missing local file makes the upload return false rather than throw. It is also
            // left out of the committed resources.
            Assert.False(write.UploadFile(document, token, Path.Combine(m_folder, "missing.dat"), "Missing.dat"));
            Guid episode = Guid.NewGuid();
            Assert.Equal(document.CentralModelGuid, write.CommitSave(document, token, 1, episode, "urn:adsk.wipprod:fs.folder:co.pf", "New", "first", true));

            Assert.True(read.ModelExists(document));
            document.LatestVersionNumber = 1;
            Assert.True(read.IsUpToDate(document));
            // At the latest version there is nothing to read.
            var (resources, readToken, _) = read.BeginReadData(null, document, ReadDataOption.Default);
            Assert.Empty(resources);
            // Dropping back to version 0 lists everything. The one uploaded file carries the
            // episode given to the commit.
            document.LatestVersionNumber = 0;
            (resources, readToken, _) = read.BeginReadData(null, document, ReadDataOption.Default);
            Assert.Equal(new[] { "Elements.dat" }, resources.Select(r => r.Item1.ResourceFileName));
            Assert.Equal(episode, resources[0].Item1.VersionEpisodeGuid);
        }

        [Fact]
        public void ModelStatesTellOutdatedCopiesAndModelsInUse()
        {
            var read = Service<IModelDataReadService>();
            LocalDocumentMetadata document = Document(CloudDocumentManagementTests.TowerModel, 3);
            ModelStates states = read.GetModelStates(document);
            Assert.Equal((Autodesk.C4R.Model.Client.DataContracts.ModelDataState.UpToDate, Autodesk.C4R.Model.Client.DataContracts.ModelState.Available), (states.DataState, states.RuntimeState));
            document.LatestVersionNumber = 2;
            // Both states change in one call: the local copy falls behind and the model is marked
            // busy.
            Server.SetBusy(document.CentralModelGuid, 1);
            states = read.GetModelStates(document);
            Assert.Equal((Autodesk.C4R.Model.Client.DataContracts.ModelDataState.Outdated, Autodesk.C4R.Model.Client.DataContracts.ModelState.InUse), (states.DataState, states.RuntimeState));
        }

        [Fact]
        public void SingleUserSessionBelongsToOneUserAtATime()
        {
            var singleUser = Service<ISingleUserCloudModelService>();
            LocalDocumentMetadata document = Document(SingleUserModel, 1);
            // The session has to be taken away from other.user before local.user can begin one.
            // Invalidate returns the owner it removed.
            Assert.Equal("other.user", singleUser.CheckSingleUserModelSessionOwner(document));
            Assert.Throws<FaultException<ModelAccessContentionFault>>(() => singleUser.BeginSingleUserModelSession(document));
            Assert.Equal("other.user", singleUser.InvalidateSingleUserModelSession(document));
            singleUser.BeginSingleUserModelSession(document);
            Assert.Equal("local.user", singleUser.CheckSingleUserModelSessionOwner(document));
            singleUser.EndSingleUserModelSession(document);
            // After the session ends, no owner is reported.
            Assert.Equal("", singleUser.CheckSingleUserModelSessionOwner(document));
        }
    }
}
