/*
 * Registers a Revit database-level add-in that does its work by subscribing to two application
 * events at startup. In the ExtendedApiToConfigure handler it adds the cloud worksharing
 * model-data, cache and retry services to the extended API's service collection as singletons. In
 * the ApplicationInitialized handler it fetches a logger from that API and installs an accessor,
 * so that RSCloudClientInterop code can resolve services through the running Application.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.CloudWorksharing.ModelData.CollaborationCache;
using Autodesk.Revit.CloudWorksharing.ModelData.PacCache;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.CloudWorksharing.ModelData;
using Autodesk.Revit.CloudWorksharing.ModelData.Retries;
using Autodesk.Revit.CloudWorksharing.Shared;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using RSCloudClientInterop;
using Application = Autodesk.Revit.ApplicationServices.Application;
using ExtendedRevitApiAccessor = RSCloudClientInterop.ExtendedRevitApiAccessor;

namespace Autodesk.Revit.CloudWorksharing.ModelData
{
    public class CloudWorksharingModelDataApplication : IExternalDBApplication
    {
        /// <summary>
        /// Stays null until ApplicationInitialized fires, and is static, so every user of it shares
        /// the one logger.
        /// </summary>
        public static ILogger Logger { get; private set; }

        // Method invoked on Revit start up
        public ExternalDBApplicationResult OnStartup(ControlledApplication application)
        {
            // Startup only subscribes; service registration and accessor setup happen later, in
            // the two handlers.
            application.ExtendedApiToConfigure += ConfigureExtendedApi;
            application.ApplicationInitialized += HandleApplicationInitialized;

            return ExternalDBApplicationResult.Succeeded;
        }

        // Method invoked on Revit Shut down
        public ExternalDBApplicationResult OnShutdown(ControlledApplication application)
        {
            return ExternalDBApplicationResult.Succeeded;
        }

        private void ConfigureExtendedApi(object sender, ExtendedApiToConfigureEventArgs args)
        {
            // Each registration is a singleton, so every resolver of one of these interfaces gets
            // the same instance from this container.
            args.Services.AddSingleton<ICollaborationCacheService, CollaborationCacheService>();
            args.Services.AddSingleton<IPacCacheService, PacCacheService>();
            args.Services.AddSingleton<IModelDataReadService, ModelDataReadService>();
            args.Services.AddSingleton<IModelDataWriteService, ModelDataWriteService>();
            args.Services.AddSingleton<ISingleUserCloudModelService, SingleUserCloudModelService>();
            args.Services.AddSingleton<IModelAccessRetryAlgorithmFactory, ModelAccessRetryAlgorithmFactory>();
            args.Services.AddSingleton<IModelAccessRetrier, ModelAccessRetrier>();
        }

        private void HandleApplicationInitialized(object sender, ApplicationInitializedEventArgs args)
        {
            Logger = (sender as Application).GetExtendedApiService<ILogger>();
            // Replaces the static Instance, so later GetExtendedApiService calls made through
            // ExtendedRevitApiAccessor go to this Application.
            ExtendedRevitApiAccessor.Instance = new ExtendedRevitApiAccessorImpl(sender as Application);
        }
    }

    /// <summary>
    /// Adapter that forwards every service lookup to the Application it was built with.
    /// </summary>
    internal class ExtendedRevitApiAccessorImpl : ExtendedRevitApiAccessor
    {
        private readonly Application _app;

        public ExtendedRevitApiAccessorImpl(Application app)
        {
            _app = app;
        }

        public ServiceType GetExtendedApiService<ServiceType>()
        {
            return _app.GetExtendedApiService<ServiceType>();
        }
    }
}
