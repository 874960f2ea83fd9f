using System;
using System.IO;
using System.Linq;
using Autodesk.Revit;
using Autodesk.Revit.CloudWorksharing.UI;
using Autodesk.Revit.CloudWorksharing.UI.Activities;
using Autodesk.Revit.CloudWorksharing.UI.DataOperations;
using Autodesk.Revit.DB;
using Xunit;

namespace Tests
{
    public class CloudOpenModelTests : IDisposable
    {
        /// <summary>
        /// The same single-user model as in CloudModelDataTests, held by other.user in the test
        /// data.
        /// </summary>
        private static readonly Guid SingleUserModel = new Guid("aaaaaaaa-0000-0000-0000-000000000003");

        private readonly string m_folder;
        private readonly ExampleHost.Session m_session;
        private readonly string m_savedSetting = Environment.GetEnvironmentVariable("HOST_CLOUD_DATA");

        public CloudOpenModelTests()
        {
            m_folder = Path.Combine(Path.GetTempPath(), "cloud-open-" + Guid.NewGuid());
            Directory.CreateDirectory(m_folder);
            string data = Path.Combine(m_folder, "cloud.json");
            File.Copy(HostStartTests.Data(Path.Combine("cloud", "cloud.json")), data);
            Environment.SetEnvironmentVariable("HOST_CLOUD_DATA", data);
            AdWebServicesBase.GetInstance().Login("local.user", TimeSpan.FromHours(1));
            m_session = ExampleHost.Program.Start(new StringWriter());
            // The host is idle after start: the application's finish-init event runs.
            ExampleHost.Program.RunIdle(m_session);
        }

        public void Dispose()
        {
            AdWebServicesBase.GetInstance().Logout();
            Environment.SetEnvironmentVariable("HOST_CLOUD_DATA", m_savedSetting);
            Directory.Delete(m_folder, true);
        }

        private ICloudWorksharingDataOperationsUiService Service => m_session.Application.GetExtendedApiService<ICloudWorksharingDataOperationsUiService>();

        private string[] Journal(string prefix) => m_session.Application.JournalLines.Where(l => l.StartsWith(prefix)).ToArray();

        [Fact]
        public void StartSetsUpTheOpenServicesAndAfterInitTheActivityIndicator()
        {
            Assert.Equal("Succeeded", m_session.Started[typeof(CloudWorksharingUiApplication).FullName]);
            Assert.IsType<CloudWorksharingDataOperationsUiService>(Service);
            Assert.IsType<InPlaceUpgradeDetection>(m_session.Application.GetExtendedApiService<IInPlaceUpgradeDetection>());
            // Monitoring starts only after finish-init, which the constructor's idle pass runs.
            Assert.True(WorksharingActivityIndicator.GetInstance().IsMonitoringActiveModel);
        }

        [Fact]
        public void OpenModelDownloadsAndLoadsTheCloudModelToItsFullProgress()
        {
            var options = new OpenOptions();
            // The name is passed without an extension, and the journal shows it with .rvt
            // appended.
            Service.OpenModel("US", CloudDocumentManagementTests.TowerProject, CloudDocumentManagementTests.TowerModel, "multiuser", "Tower", options);

            Document opened = m_session.UIApplication.ActiveUIDocument.Document;
            Assert.True(opened.IsModelInCloud);
            Assert.Equal(CloudDocumentManagementTests.TowerModel, opened.GetCloudModelPath().GetModelGUID());
            Assert.Equal("north", opened.GetElement(new ElementId(30L)).LookupParameter("Comments").AsString());
            Assert.Equal(new[] { "CloudWorksharingUI: Tower.rvt opened (100%)" }, Journal("CloudWorksharingUI:"));
            // Last saved by 2024 while 2026 runs: opened through the in-place upgrade.
            Assert.True(options.ToOpenCloudCentralModel);

            // Opening it again only activates the open document.
            Service.OpenModel("US", CloudDocumentManagementTests.TowerProject, CloudDocumentManagementTests.TowerModel, "multiuser", "Tower", new OpenOptions());
            // A second open adds no document, so only one cloud document exists.
            Assert.Single(m_session.Application.Documents.Where(d => d.IsModelInCloud));
        }

        [Fact]
        public void AFailedOpenShowsItsMessageInTheOpenUI()
        {
            // A random id is not in the cloud data, so the open fails with the
            // no-longer-in-the-cloud message.
            Service.OpenModel("US", CloudDocumentManagementTests.TowerProject, Guid.NewGuid(), "multiuser", "Gone", new OpenOptions());
            Assert.Null(m_session.UIApplication.ActiveUIDocument);
            Assert.Equal(new[] { "CloudWorksharingUI: Gone.rvt failed (StandardException): Gone.rvt could not be opened because it is no longer in the cloud." }, Journal("CloudWorksharingUI:"));
        }

        [Fact]
        public void ASingleUserModelHeldByAnotherUserIsNotOpened()
        {
            // Another user's single-user session blocks the open, and the message names that user.
            Service.OpenModel("US", CloudDocumentManagementTests.TowerProject, SingleUserModel, "singleuser", "Slab", new OpenOptions());
            Assert.Null(m_session.UIApplication.ActiveUIDocument);
            Assert.Equal(new[] { "CloudWorksharingUI: Slab.rvt failed (StandardException): other.user is using Slab.rvt." }, Journal("CloudWorksharingUI:"));
        }

        [Fact]
        public void UpgradeCandidatesAreModelsLastSavedByAnOlderRelease()
        {
            Assert.True(InPlaceUpgradeDetection.IsOlderRelease(2024, 2026));
            Assert.False(InPlaceUpgradeDetection.IsOlderRelease(2026, 2026));
            // An unknown saving release never counts as older.
            Assert.False(InPlaceUpgradeDetection.IsOlderRelease(null, 2026));
            var detection = m_session.Application.GetExtendedApiService<IInPlaceUpgradeDetection>();
            // Neither an empty id nor an id missing from the cloud is an upgrade candidate.
            Assert.False(detection.IsInPlaceUpgradeCandidate("US", CloudDocumentManagementTests.TowerProject, Guid.Empty));
            Assert.False(detection.IsInPlaceUpgradeCandidate("US", CloudDocumentManagementTests.TowerProject, Guid.NewGuid()));
        }
    }
}
