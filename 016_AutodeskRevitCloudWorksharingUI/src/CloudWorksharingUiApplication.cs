using System;
using Autodesk.Revit.CloudWorksharing.UI.DataOperations;
using Autodesk.Revit.CloudWorksharing.UI.Views;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Microsoft.Extensions.DependencyInjection;

namespace Autodesk.Revit.CloudWorksharing.UI
{
    /// <summary>
    /// Starts the cloud worksharing user interface: the open dialog's host, the services that open cloud
    /// models from the user interface, the sign-in observer, and, once the host is initialized, the
    /// observer of model openings and the activity indicator (through an external event, which gives the
    /// running UIApplication).
    /// </summary>
    public class CloudWorksharingUiApplication : IExternalApplication
    {
        private ExternalEvent mFinishInitEvent;
        private CollaborateLoginObserver mLoginObserver;
        private UIApplication mUIApplication;

        public Result OnStartup(UIControlledApplication application)
        {
            if (application.MainWindowHandle != IntPtr.Zero)
            {
                CollaborationOpenDialog.register(application);
            }

            mFinishInitEvent = ExternalEvent.Create(new ExternalEventFinishInitNotificationHandler { collabApp = this });
            application.ControlledApplication.ExtendedApiToConfigure += ConfigureExtendedApi;
            application.ControlledApplication.ApplicationInitialized += HandleApplicationInitialized;

            AdWebServicesBase signIn = AdWebServicesBase.GetInstance();
            mLoginObserver = new CollaborateLoginObserver(signIn.IsLoggedIn());
            signIn.AddObserver(mLoginObserver);
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            OpenModelObserver.unregisterSingleton();
            AdWebServicesBase.GetInstance().RemoveObserver(mLoginObserver);
            mFinishInitEvent?.Dispose();
            mFinishInitEvent = null;
            return Result.Succeeded;
        }

        /// <summary>
        /// Whether the user is signed in, as the sign-in observer last heard.
        /// </summary>
        internal bool IsLoginValid => mLoginObserver?.GetIsLoginValid() ?? false;

        private void ConfigureExtendedApi(object sender, ExtendedApiToConfigureEventArgs args)
        {
            args.Services.AddSingleton<IInPlaceUpgradeDetection, InPlaceUpgradeDetection>();
            // The UI service needs the running UIApplication, which the external event gives once the
            // host is initialized; it is made when first asked for.
            args.Services.AddSingleton<ICloudWorksharingDataOperationsUiService>(services =>
                new CloudWorksharingDataOperationsUiService(mUIApplication, services.GetService<IInPlaceUpgradeDetection>()));
        }

        private void HandleApplicationInitialized(object sender, ApplicationInitializedEventArgs args)
        {
            mFinishInitEvent.Raise();
        }

        /// <summary>
        /// Called on the host's API thread by the finish-init external event.
        /// </summary>
        internal void SetupNotification(UIApplication app)
        {
            mUIApplication = app;
            OpenModelObserver.registerSingleton(app);
        }
    }
}
