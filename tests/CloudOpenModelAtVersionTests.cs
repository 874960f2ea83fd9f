using System;
using System.IO;
using System.Linq;
using Autodesk.Revit;
using Autodesk.Revit.CloudWorksharing.UI.DataOperations;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The setup matches CloudOpenModelTests: a private copy of the cloud data, a login, a started
    /// host, and one idle pass.
    /// </summary>
    public class CloudOpenModelAtVersionTests : IDisposable
    {
        private readonly string m_folder;
        private readonly ExampleHost.Session m_session;
        private readonly string m_savedSetting = Environment.GetEnvironmentVariable("HOST_CLOUD_DATA");

        public CloudOpenModelAtVersionTests()
        {
            m_folder = Path.Combine(Path.GetTempPath(), "cloud-version-" + Guid.NewGuid());
            Directory.CreateDirectory(m_folder);
            string data = Path.Combine(m_folder, "cloud.json");
            File.Copy(HostStartTests.Data(Path.Combine("cloud", "cloud.json")), data);
            Environment.SetEnvironmentVariable("HOST_CLOUD_DATA", data);
            AdWebServicesBase.GetInstance().Login("local.user", TimeSpan.FromHours(1));
            m_session = ExampleHost.Program.Start(new StringWriter());
            // The idle pass lets the application's finish-init event run.
            ExampleHost.Program.RunIdle(m_session);
        }

        public void Dispose()
        {
            AdWebServicesBase.GetInstance().Logout();
            Environment.SetEnvironmentVariable("HOST_CLOUD_DATA", m_savedSetting);
            Directory.Delete(m_folder, true);
        }

        private ICloudWorksharingDataOperationsUiService Service => m_session.Application.GetExtendedApiService<ICloudWorksharingDataOperationsUiService>();

        [Fact]
        public void AVersionIsSavedAsALocalFileAndOpenedDetached()
        {
            string target = Path.Combine(m_folder, "Tower_version_3.rvt");
            // The next save dialog returns this path, and the chosen version is saved there as a
            // local file.
            FileSaveDialog.NextAnswer = target;
            var options = new OpenOptions();

            // The call changes the options it is given: detach with worksets kept, and allow
            // opening by another user.
            Service.OpenModelAtVerison("US", CloudDocumentManagementTests.TowerProject, CloudDocumentManagementTests.TowerModel, "multiuser", 3, "Tower.rvt", "2026-03-05T14:07:00", 3, options);

            Document local = m_session.UIApplication.ActiveUIDocument.Document;
            // PathName is a full path, so the target is compared in its full form.
            Assert.Equal(Path.GetFullPath(target), local.PathName);
            Assert.False(local.IsModelInCloud);
            Assert.Equal("north", local.GetElement(new ElementId(30L)).LookupParameter("Comments").AsString());
            Assert.Equal(DetachFromCentralOption.DetachAndPreserveWorksets, options.DetachFromCentralOption);
            Assert.True(options.AllowOpeningLocalByWrongUser);
            Assert.Contains("CloudWorksharingUI: Tower_version_3.rvt opened (100%)", m_session.Application.JournalLines);
        }

        [Fact]
        public void AVersionNoLongerInTheCloudFailsAndACancelledSaveDialogDoesNothing()
        {
            FileSaveDialog.NextAnswer = Path.Combine(m_folder, "old.rvt");
            // Version 1 is no longer in the cloud. Nothing is opened and nothing is written to the
            // chosen path.
            Service.OpenModelAtVerison("US", CloudDocumentManagementTests.TowerProject, CloudDocumentManagementTests.TowerModel, "multiuser", 1, "Tower.rvt", "2026-03-05T14:07:00", 1, new OpenOptions());
            Assert.Null(m_session.UIApplication.ActiveUIDocument);
            Assert.False(File.Exists(Path.Combine(m_folder, "old.rvt")));
            Assert.Contains(m_session.Application.JournalLines, l => l.StartsWith("CloudWorksharingUI: Tower.rvt failed (StandardException): Tower.rvt could not be opened."));

            // The journal is cleared so the next check sees only the second call's lines.
            m_session.Application.JournalLines.Clear();
            // No answer is set for this dialog, so it is cancelled, and a cancel writes no
            // CloudWorksharingUI line.
            Service.OpenModelAtVerison("US", CloudDocumentManagementTests.TowerProject, CloudDocumentManagementTests.TowerModel, "multiuser", 3, "Tower.rvt", "2026-03-05T14:07:00", 3, new OpenOptions());
            Assert.Empty(m_session.Application.JournalLines.Where(l => l.StartsWith("CloudWorksharingUI:")));
        }
    }
}
