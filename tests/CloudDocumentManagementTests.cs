using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.C4R.Model.Client;
using Autodesk.Gateway.Client.Entities.Generic;
using Autodesk.Gateway.Client.Forge;
using Autodesk.Management.Client;
using Autodesk.Revit;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudServices;
using Autodesk.Revit.CloudWorksharing.DocumentManagement;
using Autodesk.Revit.CloudWorksharing.DocumentManagement.ManagementClientWrappers;
using Autodesk.Revit.CloudWorksharing.Shared;
using DataStorageClient.Exceptions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class CloudDocumentManagementTests
    {
        /// <summary>
        /// These ids must match the local service data: the lookups below return results only for
        /// them.
        /// </summary>
        internal static readonly Guid TowerProject = new Guid("11111111-1111-1111-1111-111111111111");
        internal static readonly Guid TowerModel = new Guid("aaaaaaaa-0000-0000-0000-000000000001");
        internal static readonly Guid AnnexModel = new Guid("aaaaaaaa-0000-0000-0000-000000000002");

        /// <summary>
        /// US is the default region; a test may point LocalServiceData at a generated file instead.
        /// </summary>
        internal static CloudConfigurationProvider Configuration(string data = null) =>
            new CloudConfigurationProvider { DefaultRegion = "US", LocalServiceData = data ?? HostStartTests.Data(Path.Combine("cloud", "cloud.json")) };

        private static CloudResourceManager Manager(ExampleHost.Session session, CloudConfigurationProvider config) =>
            new CloudResourceManager(session.ControlledApplication, config, new LocalCloudClientProvider<IForgeDmClient>(config),
                new LocalCloudClientProvider<IManagementClient>(config), new LocalCloudClientProvider<IModelsDataClient>(config), null);

        private static ManagementClientWrapper Wrapper(ExampleHost.Session session, CloudConfigurationProvider config) =>
            new ManagementClientWrapper(session.ControlledApplication, config, new LocalCloudClientProvider<IManagementClient>(config), new LocalCloudClientProvider<IModelsDataClient>(config));

        [Fact]
        public void HubsProjectsAndFolderContentsAreListedFromTheLocalService()
        {
            CloudResourceManager manager = Manager(new ExampleHost.Session(), Configuration());

            Assert.Equal(new[] { "Alpha team", "beta Hub" }, manager.GetHubs().Select(h => h.Name));
            Assert.Equal(new[] { "Annex", "Bridge", "Tower" }, manager.GetProjects("b.hub-one", "US").Select(p => p.Name));
            List<FolderContents> top = manager.GetTopFolderContents("b.hub-one", "US", "b.proj-tower", null);
            Assert.Equal(new[] { "Plans", "Project Files" }, top.Select(c => c.Folder.Name));

            // top[1] is Project Files, since the top folders come back sorted by name.
            List<FolderContents> contents = manager.GetFolderContents("US", "b.proj-tower", Urn.FromString(top[1].Folder.Id), false);
            Assert.Equal(new[] { "Models" }, manager.GetFolders(contents).Select(f => f.Name));
            List<Item> items = manager.GetItems(contents);
            // Sorted by the tip version's name, which is not the display name for the notes.
            Assert.Equal(new[] { "notes.pdf", "Tower.rvt" }, items.Select(i => i.DisplayName));
            var model = Assert.IsType<C4RModelItem>(items[1]);
            Assert.Equal(TowerModel, model.ModelGuid);
            // The model item's tip is version 3.
            Assert.Equal(3, model.Tip.Version.VersionNumber);
            Assert.True(manager.IsModelItemOriginal("US", model));
            Assert.IsType<Item>(items[0]);
        }

        [Fact]
        public void ProjectsArePagedUntilNoNextPageAndSortedAfterAllPages()
        {
            // Built in reverse with names zero-padded to three digits: P009 sorts before P010,
            // which unpadded P9 and P10 would not. The reversed input comes out in order only if
            // sorting runs over all pages together.
            var projects = new JArray(Enumerable.Range(0, 205).Reverse().Select(i => new JObject { ["type"] = "projects", ["id"] = "b.p" + i, ["attributes"] = new JObject { ["name"] = $"P{i:D3}" } }));
            string file = Path.Combine(Path.GetTempPath(), "cloud-paging-" + Guid.NewGuid() + ".json");
            File.WriteAllText(file, new JObject { ["gateway"] = new JObject { ["hubs/b.big/projects"] = projects } }.ToString());
            // The generated file is deleted even when an assertion fails.
            try
            {
                List<Project> listed = Manager(new ExampleHost.Session(), Configuration(file)).GetProjects("b.big", "US");
                Assert.Equal(205, listed.Count);
                Assert.Equal("P000", listed[0].Name);
                Assert.Equal("P204", listed[204].Name);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void UnknownRegionOrFailedRequestGivesEmptyResults()
        {
            CloudResourceManager manager = Manager(new ExampleHost.Session(), Configuration());
            // A region the configuration lacks gives an empty list, not an error.
            Assert.Empty(manager.GetProjects("b.hub-one", "EMEA"));
            // The gateway answers 404 for a hub it does not hold: no projects rather than an exception.
            Assert.Empty(manager.GetProjects("b.unknown", "US"));
            // A folder urn that matches nothing also gives an empty list.
            Assert.Empty(manager.GetFolderContents("US", "b.proj-tower", Urn.FromString("urn:adsk.wipprod:fs.folder:co.none"), true));
        }

        [Fact]
        public void FolderPermissionHoldsWhenAnyAskedActionIsAllowed()
        {
            CloudResourceManager manager = Manager(new ExampleHost.Session(), Configuration());
            Urn plans = Urn.FromString("urn:adsk.wipprod:fs.folder:co.plans");
            // True when any one listed action is allowed: view is, create is not.
            Assert.True(manager.CheckFolderPermissionsAsync("US", "b.proj-tower", plans, "create", "view").Result);
            Assert.False(manager.CheckFolderPermissionsAsync("US", "b.proj-tower", plans, "create").Result);
            Assert.False(manager.CheckFolderPermissionsAsync("EMEA", "b.proj-tower", plans, "view").Result);
        }

        [Fact]
        public void ModelInfoIsReadDirectlyOrFoundByWalkingTheProjectWhenTheModelIsForbidden()
        {
            CloudResourceManager manager = Manager(new ExampleHost.Session(), Configuration());
            var direct = manager.GetModelInfo("US", TowerProject, TowerModel);
            // Item1 is the hub, Item2 the project id and name, Item3 the folder urn, Item4 the
            // lineage urn with the item name.
            Assert.Equal("b.hub-one", direct.Item1);
            Assert.Equal(new KeyValuePair<string, string>("b.proj-tower", "Tower"), direct.Item2);
            Assert.Equal("urn:adsk.wipprod:fs.folder:co.pf", direct.Item3);
            Assert.Equal("urn:adsk.wipprod:dm.lineage:tower", direct.Item4.Key);

            // 403 on the model: the project's folders are walked until the original model item turns up.
            var walked = manager.GetModelInfo("US", TowerProject, AnnexModel);
            Assert.Equal("urn:adsk.wipprod:fs.folder:co.models", walked.Item3);
            Assert.Equal(new KeyValuePair<string, string>("urn:adsk.wipprod:dm.lineage:annexmodel", "Annex.rvt"), walked.Item4);

            // A project id the service does not hold throws; any exception type is accepted.
            Assert.ThrowsAny<Exception>(() => manager.GetModelInfo("US", Guid.NewGuid(), TowerModel));
        }

        [Fact]
        public void EntitlementQueryIsRefusedAndNeedsASignedInUser()
        {
            var session = new ExampleHost.Session();
            ManagementClientWrapper wrapper = Wrapper(session, Configuration());
            AdWebServicesBase signIn = AdWebServicesBase.GetInstance();
            // The sign-in is a shared instance; logging out first keeps a sign-in left by another
            // test from leaking in.
            signIn.Logout();
            // Wait wraps the task's failure in an AggregateException; the real cause is the inner
            // one.
            var e = Assert.Throws<AggregateException>(() => wrapper.GetEntitlementsAsync().Wait());
            Assert.IsType<UnauthenticatedClientUserException>(e.InnerException);

            signIn.Login("local.user", TimeSpan.FromHours(1));
            try
            {
                Assert.Equal(Entitlements.None, wrapper.GetEntitlementsAsync().Result);
            }
            finally
            {
                // Logged out again so later tests start signed out.
                signIn.Logout();
            }
        }

        [Fact]
        public void SynchronousAccessReadsProjectsAndModelsAndTreatsAMissingModelAsNoAccess()
        {
            var config = Configuration();
            var access = new SynchronousManagementClientAccess(new ExampleHost.Session().ControlledApplication, new LocalCloudClientProvider<IManagementClient>(config),
                new LocalCloudClientProvider<IModelsDataClient>(config), config);
            AdWebServicesBase.GetInstance().Login("local.user", TimeSpan.FromHours(1));
            try
            {
                access.GetHubIdAndProjectId("US", TowerProject, out string hubId, out string projectId);
                Assert.Equal(("b.hub-one", "b.proj-tower"), (hubId, projectId));
                Assert.Equal(TowerModel, access.GetModelId("US", TowerProject, "Tower"));
                // The model name is matched case-sensitively; no match gives Guid.Empty.
                Assert.Equal(Guid.Empty, access.GetModelId("US", TowerProject, "tower"));
                Assert.True(access.HasModelAccess("US", TowerProject, TowerModel));
                // An unknown model gives false rather than an exception.
                Assert.False(access.HasModelAccess("US", TowerProject, Guid.NewGuid()));
                Assert.Equal("2026", access.GetStringFromProjectVersion(access.GetProjectVersion("US", TowerProject)));
            }
            finally
            {
                AdWebServicesBase.GetInstance().Logout();
            }
        }
    }
}
