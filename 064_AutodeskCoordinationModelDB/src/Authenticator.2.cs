/*
 * Wraps the shared web-services instance to read the login state, user name and OAuth2 access
 * token. IsLoginValid needs both a logged-in session and an unexpired login, and EnsureValidToken
 * builds on it by optionally running a login UI through AuthUIProxy before checking again.
 */
using Autodesk.Revit;

namespace Autodesk.CoordinationModelDB
{
    public class Authenticator
    {
        public static AdWebServicesBase Instance
        {
            get
            {
                return AdWebServicesBase.GetInstance();
            }
        }

        public static Authenticator GetInstance()
        {
            return new Authenticator();
        }

        public static string GetToken()
        {
            string token = Instance.GetOAuth2AccessToken();
            
            return token;
        }

        public static string GetUserId()
        {
            return Instance.GetLoginUserName();
        }

        public static bool IsLoginValid()
        {
            if (!Instance.IsLoggedIn() || Instance.IsLoginExpired())
            {
                return false;
            }

            return true;
        }

        public static bool ShowLoginUI { get; set; } = true;
        public static IAuthUIProxy AuthUIProxy { get; set; } = null;


        public static bool EnsureValidToken()
        {
            if (!IsLoginValid())
            {
                if (ShowLoginUI && AuthUIProxy != null)
                {
                    if (!AuthUIProxy.Login())
                        return false;
                }

                // This recheck is needed because Login returning true does not by itself prove a
                // valid session; with ShowLoginUI false or no proxy set, it returns false.
                if (!IsLoginValid())
                    return false;
            }

            return true;
        }


    }
}
