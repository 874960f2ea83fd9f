using Autodesk.Revit;

namespace Autodesk.CoordinationModelDB
{
    public interface IAuthUIProxy
    {
        public bool Login();
    }

    public class Authenticator
    {
        public static bool ShowLoginUI { get; set; } = true;
        /// <summary>
        /// Null means EnsureValidToken never prompts the user.
        /// </summary>
        public static IAuthUIProxy AuthUIProxy { get; set; } = null;

        public static AdWebServicesBase Instance
        {
            get
            {
                return AdWebServicesBase.GetInstance();
            }
        }

        /// <summary>
        /// Each call returns a new Authenticator with no state; all members are static.
        /// </summary>
        public static Authenticator GetInstance()
        {
            return new Authenticator();
        }

        public static string GetToken()
        {
            return Instance.GetOAuth2AccessToken();
        }

        public static string GetUserId()
        {
            return Instance.GetLoginUserName(); ;
        }

        /// <summary>
        /// Returns true if the user is logged in AND the token is not expired, without attempting a re-logon or showing the login UI. 
        /// </summary>
        public static bool IsLoginValid()
        {
            // Being logged in is not enough: an expired login also counts as invalid.
            if (!Instance.IsLoggedIn() || Instance.IsLoginExpired())
                return false;

            return true;
        }

        /// <summary>
        /// Ensures the user is logged in and the token is valid.  First it checks if the user is logged in and the token is valid.
        /// If not, it shows the login UI to prompt the user to log in. Then, it checks the login status again to confirm if the login was successful and the token is valid.
        /// </summary>
        public static bool EnsureValidToken()
        {
            if (!IsLoginValid())
            {
                // Login UI is shown only when ShowLoginUI is true and a proxy is set; otherwise
                // the step is skipped and the second check alone decides. A failed Login returns
                // false at once.
                if (ShowLoginUI && AuthUIProxy != null && !AuthUIProxy.Login())
                {
                    return false;
                }
                // A successful Login does not prove a usable token, so validity is checked again
                // before returning true.
                if (!IsLoginValid())
                {
                    return false;
                }
            }
            return true;
        }
    }

}
