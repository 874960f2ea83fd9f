// Stand-in for the host API's extended API service container and the start-up events around it
// (Autodesk.Revit.ApplicationServices): at start-up the host hands its service collection to the
// add-ins (ExtendedApiToConfigure), builds the container from it, and then raises
// ApplicationInitialized; GetExtendedApiService resolves from that container.
using System;
using Autodesk.Revit.DB.Events;
using Microsoft.Extensions.DependencyInjection;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        private IServiceProvider m_extendedApi;

        public ServiceType GetExtendedApiService<ServiceType>()
        {
            if (m_extendedApi == null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The extended API is not configured yet.");
            return m_extendedApi.GetService<ServiceType>();
        }

        internal bool ExtendedApiConfigured => m_extendedApi != null;
        internal void SetExtendedApi(IServiceProvider services) => m_extendedApi = services;
    }

    public partial class ControlledApplication
    {
        public event EventHandler<ExtendedApiToConfigureEventArgs> ExtendedApiToConfigure;
        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized;

        /// <summary>
        /// What the host does once the add-in applications have started: lets them add their services to
        /// the host's, builds the container, and tells them the application is initialized.
        /// </summary>
        internal void InitializeExtendedApi(IServiceCollection hostServices)
        {
            ExtendedApiToConfigure?.Invoke(this, new ExtendedApiToConfigureEventArgs(hostServices));
            Application.SetExtendedApi(hostServices.BuildServiceProvider());
            ApplicationInitialized?.Invoke(Application, new ApplicationInitializedEventArgs());
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class ExtendedApiToConfigureEventArgs : RevitAPIEventArgs
    {
        internal ExtendedApiToConfigureEventArgs(IServiceCollection services) { Services = services; }
        public IServiceCollection Services { get; }
    }

    public class ApplicationInitializedEventArgs : RevitAPIEventArgs
    {
    }
}
