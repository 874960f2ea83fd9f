// Stand-in for the host's sign-in check of the collaboration layer (Autodesk.Revit.DB.Collaborate.ManageSSO):
// asks the local sign-in stand-in for the user; with nobody signed in it throws the exception the
// caller paired with the native failure.
using Autodesk.Revit.DB.ExceptionHelper;

namespace Autodesk.Revit.DB.Collaborate
{
    public static class ManageSSO
    {
        public static void logIntoA360(ref string userId, NativeExceptionHelper helper)
        {
            AdWebServicesBase signIn = AdWebServicesBase.GetInstance();
            if (!signIn.IsLoggedIn() || signIn.IsLoginExpired())
            {
                helper.Throw("RevitServerUnauthenticatedUserNativeException");
                return;
            }
            userId = signIn.GetLoginUserName();
        }
    }

    /// <summary>The host's debug switches of the collaboration layer; all off unless a test sets them.</summary>
    public static class DebugModeInterface
    {
        internal static bool ManagementClientRandomExceptions { get; set; }

        public static bool getManagementClientRandomExceptions() => ManagementClientRandomExceptions;
    }
}
