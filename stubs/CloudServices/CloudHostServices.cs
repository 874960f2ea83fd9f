// The stand-in host's own services of cloud collaboration, as it puts them in its extended API
// container before the add-ins add theirs: the cloud configuration, the providers of cloud clients (the
// local replacement of the services), the signed-in user and the product, the blocking management
// access, and a logger that writes to the journal; and the host opens cloud models from then on. LocalDocumentMetadata is the cloud identity of an
// open document, as the host keeps it for a cloud model.
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.CloudConfiguration;
using Autodesk.Revit.CloudWorksharing.DocumentManagement;
using Autodesk.Revit.CloudWorksharing.DocumentManagement.ManagementClientWrappers;
using Autodesk.Revit.CloudWorksharing.Shared;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.Model;
using Autodesk.Revit.RS.Common.ClientServer.DataContract.SessionToken;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Autodesk.Revit.CloudServices
{
    public static class CloudHostServices
    {
        public static void Register(IServiceCollection services, ControlledApplication application, CloudConfigurationProvider configuration = null)
        {
            configuration = configuration ?? new CloudConfigurationProvider();
            services.AddSingleton(application);
            services.AddSingleton(configuration);
            services.AddSingleton<ICloudConfigurationProvider>(configuration);
            services.AddSingleton(typeof(ICloudWorksharingClientProvider<>), typeof(LocalCloudClientProvider<>));
            services.AddSingleton<IUserInfoProvider, SignedInUserInfoProvider>();
            services.AddSingleton<IProductInfoProvider>(new HostProductInfoProvider(application));
            services.AddSingleton<ISynchronousManagementClientAccess, SynchronousManagementClientAccess>();
            services.AddSingleton<ILogger>(new JournalLogger(application));
            Application.OpenCloudModel = Autodesk.Revit.DB.CloudModelOpening.Open;
        }
    }

    /// <summary>The user signed in to the local sign-in stand-in.</summary>
    public class SignedInUserInfoProvider : IUserInfoProvider
    {
        public string GetUserName() => AdWebServicesBase.GetInstance().GetLoginUserName();
    }

    public class HostProductInfoProvider : IProductInfoProvider
    {
        private readonly ControlledApplication m_application;

        public HostProductInfoProvider(ControlledApplication application) { m_application = application; }

        public string GetProductName() => m_application.VersionName;
        public int GetReleaseVersionYear() => int.TryParse(m_application.VersionNumber, out int year) ? year : 0;
    }

    /// <summary>A logger of the host that writes what is logged to the journal.</summary>
    public class JournalLogger : ILogger
    {
        private readonly ControlledApplication m_application;

        public JournalLogger(ControlledApplication application) { m_application = application; }

        public IDisposable BeginScope<TState>(TState state) => null;
        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (IsEnabled(logLevel))
                m_application.WriteJournalComment($"[{logLevel}] {formatter(state, exception)}{(exception == null ? "" : " " + exception.Message)}", false);
        }
    }

    /// <summary>The cloud identity of an open document and the version of its central that it holds.</summary>
    public class LocalDocumentMetadata : ILocalDocumentMetadataAccessor
    {
        public string Region { get; set; }
        public Guid ProjectGuid { get; set; }
        public Guid CentralModelGuid { get; set; }
        public Guid LocalModelGuid { get; set; } = Guid.NewGuid();
        public int LatestVersionNumber { get; set; }
        public Guid LatestEpisodeGuid { get; set; }

        public ServiceModelSessionToken GenerateServiceModelSessionToken(IUserInfoProvider userInfoProvider, IProductInfoProvider productInfoProvider) =>
            new ServiceModelSessionToken
            {
                UserName = userInfoProvider?.GetUserName(),
                Product = productInfoProvider?.GetProductName(),
                Region = Region,
                ProjectGuid = ProjectGuid,
                ModelGuid = CentralModelGuid,
                ClientModelGuid = LocalModelGuid,
            };

        public ModelVersion GenerateModelVersion() =>
            new ModelVersion(new VersionNumber(LatestVersionNumber), new ModelHistoryCheckInfo(new EpisodeGuid(new GUIDValue(LatestEpisodeGuid)), new GUIDValue(LocalModelGuid)));
    }
}
