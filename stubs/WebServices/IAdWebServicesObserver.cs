// Stand-in for the host's sign-in observer interface (Autodesk.Revit.SSONET.IAdWebServicesObserver):
// what the sign-in service tells its observers.
using System;

namespace Autodesk.Revit.SSONET
{
    public interface IAdWebServicesObserver
    {
        Guid GetId();
        void LoggedIn();
        void LoggedOut();
        void LoggingOut();
        void ServerChanged();
        void TokenRefreshed();
        void AccountCreated();
        bool AboutToLogout();
    }
}
